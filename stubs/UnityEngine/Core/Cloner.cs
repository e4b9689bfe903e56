// Part of the stand-in for the Unity engine: Object.Instantiate (deep copy of a GameObject tree or of an asset).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");

            GameObject go = original as GameObject;
            if (go != null)
            {
                GameObject clone = CloneGameObject(go, go.name + "(Clone)");
                if (place)
                {
                    clone.m_transform.position = position;
                    clone.m_transform.rotation = rotation;
                }
                if (clone.m_activeSelf) Engine.Activate(clone);
                return clone;
            }

            // An asset (the game copies CostumeDefinitions): a new instance with the serialized fields.
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            // A Component passed to this stub gets a bare new instance with its fields copied and
            // no GameObject, unlike Unity, which clones the component's whole GameObject tree and
            // returns the copied component.
            Dictionary<Object, Object> self = new Dictionary<Object, Object>();
            self[original] = copy;
            Serialization.CopyFields(original, copy, self);
            copy.name = original.name + "(Clone)";
            ScriptableObject so = copy as ScriptableObject;
            if (so != null) Engine.ScriptableObjectCreated(so);
            return copy;
        }

        // A scene copy of the tree, not yet activated (no Awake/OnEnable).
        internal static GameObject CloneGameObject(GameObject source, string name)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneNode(source, null, map, pairs);
            clone.name = name;
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                Serialization.CopyFields(p.Key, p.Value, map);
            }
            return clone;
        }

        static GameObject CloneNode(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject clone = new GameObject(source.name, false, source.m_transform is RectTransform);
            clone.m_activeSelf = source.m_activeSelf;
            clone.tag = source.tag;
            clone.layer = source.layer;
            map[source] = clone;
            map[source.m_transform] = clone.m_transform;
            if (parent != null)
            {
                clone.m_transform.m_parent = parent;
                parent.m_children.Add(clone.m_transform);
            }
            clone.m_transform.CopyLocalFrom(source.m_transform);

            foreach (Component c in source.m_components)
            {
                if (c.m_destroyed || c is Transform) continue;
                Component copy = clone.CreateComponent(c.GetType());
                Behaviour b = c as Behaviour;
                if (b != null) ((Behaviour)copy).SetEnabledSilently(b.enabled);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in source.m_transform.m_children)
            {
                CloneNode(child.m_gameObject, clone.m_transform, map, pairs);
            }
            return clone;
        }
    }
}
