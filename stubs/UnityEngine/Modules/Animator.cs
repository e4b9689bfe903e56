// Part of the stand-in for the Unity engine: Animator without clips (triggers send the animation events that data lists).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// No clips are played. Each trigger in the data names the animation events its clip would call and
    /// when; SetTrigger sends them, after that much animation time, as messages to this GameObject
    /// (SendMessage without a required receiver). A known trigger replaces the events still pending
    /// (the state machine leaves the old clip); unknown triggers do nothing. The trigger named "Entry"
    /// is the default state: it plays each time the Animator becomes enabled and active. Animation
    /// time runs at `speed` (0 pauses it) and only while the Animator is enabled and active. An event
    /// named after a GameObject method no script has (SetActive "false") goes to the GameObject itself.
    /// </summary>
    public class Animator : Behaviour
    {
        [Serializable]
        public class AnimatorTrigger
        {
            public string name;
            public List<AnimationEvent> events = new List<AnimationEvent>();
        }

        [Serializable]
        public class AnimationEvent
        {
            public string method;
            public float time;
            public string argument;
        }

        private class Pending
        {
            public AnimationEvent animationEvent;
            public float timeLeft;
        }

        private const string EntryTrigger = "Entry";

        [SerializeField] private List<AnimatorTrigger> m_triggers = new List<AnimatorTrigger>();

        private float m_speed = 1f;
        private readonly List<Pending> m_pending = new List<Pending>();
        private bool m_ticking;
        private int m_generation;

        protected Animator()
        {
        }

        public float speed
        {
            get { return m_speed; }
            set { m_speed = value; }
        }

        public void SetTrigger(string name)
        {
            AnimatorTrigger trigger = FindTrigger(name);
            if (trigger != null)
            {
                Play(trigger);
            }
        }

        private void OnEnable()
        {
            m_generation++;
            m_pending.Clear();
            AnimatorTrigger entry = FindTrigger(EntryTrigger);
            if (entry != null)
            {
                Play(entry);
            }
        }

        private AnimatorTrigger FindTrigger(string name)
        {
            if (m_triggers == null || name == null)
            {
                return null;
            }
            foreach (AnimatorTrigger t in m_triggers)
            {
                if (t != null && t.name == name)
                {
                    return t;
                }
            }
            return null;
        }

        private void Play(AnimatorTrigger trigger)
        {
            m_generation++;
            m_pending.Clear();
            if (trigger.events != null)
            {
                // OrderBy is stable: events at the same time keep their listed order.
                m_pending.AddRange(trigger.events
                    .Where(e => e != null && !string.IsNullOrEmpty(e.method))
                    .Select(e => new Pending { animationEvent = e, timeLeft = e.time })
                    .OrderBy(p => p.timeLeft));
            }
            if (m_pending.Count > 0 && !m_ticking)
            {
                m_ticking = true;
                Engine.After(0f, Tick);
            }
        }

        /// <summary>Once a frame (coroutine phase) while events are pending.</summary>
        private void Tick()
        {
            m_ticking = false;
            if (this == null || m_pending.Count == 0)
            {
                return;
            }
            if (!gameObject.activeInHierarchy || !enabled)
            {
                // A disabled or deactivated Animator starts over from its default state when enabled again.
                m_pending.Clear();
                return;
            }
            float step = Time.deltaTime * m_speed;
            var due = new List<AnimationEvent>();
            foreach (Pending p in m_pending)
            {
                p.timeLeft -= step;
                if (p.timeLeft <= 0f)
                {
                    due.Add(p.animationEvent);
                }
            }
            m_pending.RemoveAll(p => p.timeLeft <= 0f);
            int generation = m_generation;
            foreach (AnimationEvent e in due)
            {
                if (this == null || !gameObject.activeInHierarchy)
                {
                    break;
                }
                Send(e);
                if (m_generation != generation)
                {
                    // A handler set a trigger: the new clip replaces what was left of this one.
                    return;
                }
            }
            if (m_pending.Count > 0 && !m_ticking)
            {
                m_ticking = true;
                Engine.After(0f, Tick);
            }
        }

        /// <summary>
        /// To every MonoBehaviour on the object that has the method. When none has it, the GameObject's own
        /// method of that name (SetActive "false"), standing for a clip that animates the object's active flag.
        /// </summary>
        private void Send(AnimationEvent e)
        {
            bool received = false;
            foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
            {
                received |= TextCalls.Call(mb, e.method, e.argument);
            }
            if (!received)
            {
                TextCalls.Call(gameObject, e.method, e.argument);
            }
        }
    }
}
