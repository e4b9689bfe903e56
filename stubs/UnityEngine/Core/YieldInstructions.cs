// Part of the stand-in for the Unity engine: YieldInstruction, WaitForSeconds, WaitForEndOfFrame, AsyncOperation, Coroutine.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // Done when the work it stands for has run (a scene load at the end of a frame, or at once).
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;

        public bool isDone { get { return m_done; } }
        public float progress { get { return m_done ? 1f : 0f; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator m_routine;
        internal MonoBehaviour m_owner;
        internal bool m_done;
        internal object m_wait;          // what the routine yielded last
        internal float m_resumeTime;     // for WaitForSeconds
        internal int m_yieldFrame;       // frame in which it yielded

        internal Coroutine() { }
    }
}
