// Part of the stand-in for the Unity engine: UnityEngine.Events (UnityEvent with runtime and persistent listeners).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// A listener stored in data: the named method on the target (a component, or for a GameObject the
    /// first MonoBehaviour on it that has the method, else the GameObject itself), with an optional
    /// argument for a method that takes a string, bool or enum.
    /// </summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public string argument;

        internal void Invoke()
        {
            if (target == null || string.IsNullOrEmpty(method))
            {
                return;
            }
            var go = target as GameObject;
            if (go != null)
            {
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                {
                    if (TextCalls.Call(mb, method, argument))
                    {
                        return;
                    }
                }
            }
            if (!TextCalls.Call(target, method, argument))
            {
                Debug.LogWarning("UnityEvent: no method " + method + " on " + target.name);
            }
        }
    }

    [Serializable]
    public class UnityEvent
    {
        [SerializeField] protected List<PersistentCall> m_calls = new List<PersistentCall>();
        private readonly List<UnityAction> m_runtimeCalls = new List<UnityAction>();

        public UnityEvent()
        {
        }

        public void AddListener(UnityAction call)
        {
            m_runtimeCalls.Add(call);
        }

        /// <summary>Persistent listeners first, then the runtime ones, as Unity does.</summary>
        public void Invoke()
        {
            if (m_calls != null)
            {
                foreach (PersistentCall call in m_calls.ToArray())
                {
                    if (call != null)
                    {
                        call.Invoke();
                    }
                }
            }
            foreach (UnityAction call in m_runtimeCalls.ToArray())
            {
                call();
            }
        }
    }
}
