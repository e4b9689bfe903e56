// Part of the stand-in for the Unity engine (UnityEngine.Transform): hierarchy, sibling order, local and world placement.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition = Vector3.zero;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;

        internal Transform() { }

        #region Local and world placement

        internal virtual Vector3 GetLocalPosition() { return m_localPosition; }
        internal virtual void SetLocalPosition(Vector3 value) { m_localPosition = value; }

        public Vector3 localPosition
        {
            get { return GetLocalPosition(); }
            set { SetLocalPosition(value); }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 position
        {
            get { return m_parent == null ? GetLocalPosition() : m_parent.TransformPoint(GetLocalPosition()); }
            set { SetLocalPosition(m_parent == null ? value : m_parent.InverseTransformPoint(value)); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        internal Vector3 lossyScale
        {
            get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        /// <summary>
        /// This is internal here, like lossyScale and InverseTransformPoint. In Unity these are
        /// public, so scripts that call them do not compile against this stub.
        /// </summary>
        internal Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = m_localRotation * Vector3.Scale(m_localScale, position) + GetLocalPosition();
            return m_parent == null ? p : m_parent.TransformPoint(p);
        }

        internal Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = m_parent == null ? position : m_parent.InverseTransformPoint(position);
            p = Quaternion.Inverse(m_localRotation) * (p - GetLocalPosition());
            return new Vector3(Div(p.x, m_localScale.x), Div(p.y, m_localScale.y), Div(p.z, m_localScale.z));
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        internal virtual void CopyLocalFrom(Transform other)
        {
            m_localPosition = other.GetLocalPosition();
            m_localRotation = other.m_localRotation;
            m_localScale = other.m_localScale;
        }

        #endregion

        #region Hierarchy

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_parent != null) t = t.m_parent;
                return t;
            }
        }

        public int childCount { get { return m_children.Count; } }

        public Transform GetChild(int index) { return m_children[index]; }

        // The world position, rotation and scale stay.
        public void SetParent(Transform parent)
        {
            if (ReferenceEquals(parent, m_parent)) return;
            for (Transform t = parent; t != null; t = t.m_parent)
            {
                if (t == this)
                {
                    Debug.LogError("Cannot make a transform a child of itself or of its children.");
                    return;
                }
            }
            GameObject go = m_gameObject;
            bool wasActive = go.activeInHierarchy;
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;

            if (m_parent != null) m_parent.m_children.Remove(this);
            m_parent = parent;
            if (parent != null) parent.m_children.Add(this);

            rotation = worldRot;
            if (parent != null)
            {
                Vector3 ps = parent.lossyScale;
                m_localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            else
            {
                m_localScale = worldScale;
            }
            position = worldPos;

            // Nothing reaches the engine unless the active state changes. Unity also sends
            // OnTransformParentChanged and OnTransformChildrenChanged on reparenting.
            bool nowActive = go.activeInHierarchy;
            if (!go.m_isAsset && !go.m_destroyed)
            {
                if (!wasActive && nowActive) Engine.Activate(go);
                else if (wasActive && !nowActive) Engine.Deactivate(go);
            }
        }

        // Finds a direct child by name; "a/b" walks down the path.
        public Transform FindChild(string name)
        {
            if (name == null) return null;
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.m_children)
                {
                    if (c.m_gameObject.name == part) { next = c; break; }
                }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place here, in SetAsLastSibling too, whereas Unity
            // reorders the scene's root objects.
            if (m_parent == null) return;
            List<Transform> list = m_parent.m_children;
            list.Remove(this);
            if (index < 0) index = 0;
            if (index > list.Count) index = list.Count;
            list.Insert(index, this);
        }

        public void SetAsLastSibling()
        {
            if (m_parent == null) return;
            m_parent.m_children.Remove(this);
            m_parent.m_children.Add(this);
        }

        /// <summary>
        /// Unity's enumerator reads the live child list by index, so reparenting or destroying
        /// children inside the loop can skip some there. This copy visits every child present at
        /// the start.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            // A copy, so the loop body may reparent or destroy children.
            return new List<Transform>(m_children).GetEnumerator();
        }

        #endregion
    }
}
