// Part of the stand-in for the Unity engine (UnityEngine.GameObject): components, activation, Find, tags and layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_isAsset;            // an inert template loaded by Resources: no messages, not in the scene
        internal bool m_dontDestroyOnLoad;
        string m_tag = "Untagged";
        int m_layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false, false) { }

        internal GameObject(string name, bool asset, bool rectTransform)
        {
            this.name = name;
            m_isAsset = asset;
            Transform t = rectTransform ? new RectTransform() : new Transform();
            t.m_gameObject = this;
            m_transform = t;
            m_components.Add(t);
            if (!asset)
            {
                Engine.RegisterGameObject(this);
                Engine.RegisterComponent(t);
            }
        }

        public Transform transform { get { return m_transform; } }

        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                {
                    if (!t.m_gameObject.m_activeSelf) return false;
                }
                return true;
            }
        }

        // Live: in the scene, not destroyed, active in the hierarchy. Only live objects get messages.
        internal bool IsLive { get { return !m_isAsset && !m_destroyed && activeInHierarchy; } }

        /// <summary>
        /// Any string is taken as a tag here and null becomes "Untagged", unlike Unity, which
        /// rejects a tag not defined in the tag manager with an error.
        /// </summary>
        public string tag { get { return m_tag; } set { m_tag = value ?? "Untagged"; } }
        /// <summary>
        /// Any int is stored here, unlike Unity, which only accepts layers 0 to 31 and logs an
        /// error otherwise.
        /// </summary>
        public int layer { get { return m_layer; } set { m_layer = value; } }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            bool now = activeInHierarchy;
            if (m_isAsset || m_destroyed) return;
            if (!was && now) Engine.Activate(this);
            else if (was && !now) Engine.Deactivate(this);
        }

        #region Components

        public T AddComponent<T>() where T : Component
        {
            // UI components live on RectTransforms, as in Unity.
            if (typeof(T).Namespace == "UnityEngine.UI") EnsureRectTransform();
            // RequireComponent attributes are not followed here (only the UI namespace check
            // above), unlike Unity, which adds the required components as well.
            Component c = CreateComponent(typeof(T));
            Serialization.Materialize(c);
            if (IsLive) Engine.ActivateComponent(c);
            return (T)c;
        }

        // Creates and attaches a component without any message (used by AddComponent and the loaders).
        internal Component CreateComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_gameObject = this;
            m_components.Add(c);
            if (!m_isAsset) Engine.RegisterComponent(c);
            return c;
        }

        // Replaces a plain Transform by a RectTransform that keeps its place in the hierarchy.
        internal RectTransform EnsureRectTransform()
        {
            RectTransform rt = m_transform as RectTransform;
            if (rt != null) return rt;
            Transform old = m_transform;
            rt = new RectTransform();
            rt.m_gameObject = this;
            rt.m_parent = old.m_parent;
            rt.CopyLocalFrom(old);
            if (old.m_parent != null)
            {
                int i = old.m_parent.m_children.IndexOf(old);
                old.m_parent.m_children[i] = rt;
            }
            foreach (Transform child in old.m_children)
            {
                child.m_parent = rt;
                rt.m_children.Add(child);
            }
            old.m_children.Clear();
            old.m_parent = null;
            m_components[m_components.IndexOf(old)] = rt;
            m_transform = rt;
            old.m_destroyed = true;
            if (!m_isAsset) Engine.RegisterComponent(rt);
            rt.m_awoken = old.m_awoken;
            rt.m_enableSent = old.m_enableSent;
            rt.m_started = old.m_started;
            return rt;
        }

        internal Component GetComponentOfType(Type type)
        {
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && c is T) return (T)(object)c;
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && c is T) list.Add((T)(object)c);
            }
            return list.ToArray();
        }

        // Unity 4.6: only active objects are searched, the object itself first.
        public T GetComponentInChildren<T>()
        {
            return FindInChildren<T>(this);
        }

        static T FindInChildren<T>(GameObject go)
        {
            if (!go.activeInHierarchy) return default(T);
            T c = go.GetComponent<T>();
            if (c != null) return c;
            foreach (Transform child in go.m_transform.m_children)
            {
                T found = FindInChildren<T>(child.m_gameObject);
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(this, includeInactive, list);
            return list.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.m_components)
            {
                if (!c.m_destroyed && c is T) list.Add((T)(object)c);
            }
            foreach (Transform child in go.m_transform.m_children)
                CollectInChildren(child.m_gameObject, includeInactive, list);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                if (!t.m_gameObject.activeInHierarchy) continue;
                T c = t.m_gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        #endregion

        #region Legacy component shortcuts (Unity 4)

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

        #endregion

        #region Messages

        // Calls the method on every MonoBehaviour of an active object; an error when none has it.
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            if (!m_destroyed && activeInHierarchy)
            {
                foreach (Component c in m_components.ToArray())
                {
                    if (c.m_destroyed || !(c is MonoBehaviour)) continue;
                    if (Messages.Send(c, methodName, value, true)) received = true;
                }
            }
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        #endregion

        #region Find

        // The first active object of that name (the game passes plain names).
        public static GameObject Find(string name)
        {
            // A name containing '/' is compared whole against object names, unlike Unity, which
            // walks it as a hierarchy path.
            foreach (GameObject go in FindObjectsOfType<GameObject>())
            {
                if (go.name == name) return go;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that was never defined simply finds nothing here, unlike Unity, which throws
            // for a tag that is not defined.
            foreach (GameObject go in FindObjectsOfType<GameObject>())
            {
                if (go.m_tag == tag) return go;
            }
            return null;
        }

        #endregion
    }
}
