// Part of the stand-in for the Unity engine (UnityEngine.Component): the base of everything attached to a GameObject.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;

        // Lifecycle state kept by the engine loop.
        internal bool m_awoken;
        internal bool m_enableSent;
        internal bool m_started;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject == null ? null : m_gameObject.m_transform; } }

        internal override string GetName() { return m_gameObject == null ? base.GetName() : m_gameObject.name; }
        internal override void SetName(string value)
        {
            if (m_gameObject == null) base.SetName(value);
            else m_gameObject.name = value;
        }

        // Plain components count as always enabled; Behaviour has the flag.
        internal virtual bool IsEnabledFlag { get { return true; } }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }

        public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }

        #region Legacy component shortcuts (Unity 4)

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        #endregion
    }
}
