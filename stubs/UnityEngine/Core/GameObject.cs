// Part of the stand-in for the Unity engine (UnityEngine.GameObject): components, activation, Find, tags and layers.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_isAsset;            // an inert template loaded by Resources: no messages, not in the scene
        internal bool m_dontDestroyOnLoad;
        internal bool m_destroyQueued;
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
        public GameObject gameObject { get { return this; } }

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

        public string tag { get { return m_tag; } set { m_tag = value ?? "Untagged"; } }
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
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType);
                return null;
            }
            if (componentType == typeof(Transform)) return m_transform;
            if (componentType == typeof(RectTransform))
            {
                return EnsureRectTransform();
            }
            AddRequiredComponents(componentType);
            Component c = CreateComponent(componentType);
            Serialization.Materialize(c);
            if (IsLive) Engine.ActivateComponent(c);
            return c;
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

        void AddRequiredComponents(Type componentType)
        {
            // UI components live on RectTransforms, as in Unity.
            if (componentType.Namespace == "UnityEngine.UI") EnsureRectTransform();
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type req in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (req == null) continue;
                    if (req == typeof(RectTransform)) { EnsureRectTransform(); continue; }
                    if (req.IsAbstract || GetComponentOfType(req) != null) continue;
                    AddComponent(req);
                }
            }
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

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            string[] parts = name.TrimStart('/').Split('/');
            bool rooted = name.StartsWith("/");
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                if (MatchesPath(go, parts, rooted)) return go;
            }
            return null;
        }

        static bool MatchesPath(GameObject go, string[] parts, bool rooted)
        {
            Transform t = go.m_transform;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.m_gameObject.name != parts[i]) return false;
                t = t.m_parent;
            }
            return !rooted || t == null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.activeInHierarchy && go.m_tag == tag) return go;
            }
            return null;
        }

        #endregion
    }
}
