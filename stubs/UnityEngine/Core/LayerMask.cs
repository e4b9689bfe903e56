// Part of the stand-in for the Unity engine (UnityEngine.LayerMask and the project's layer names).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        [SerializeField] int m_Mask;

        // Index = layer number (up to the last named one). Unity's built-in layers plus the game's own
        // (Particles, Throwable).
        static readonly string[] s_names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Particles", "Throwable"
        };

        internal LayerMask(int mask) { m_Mask = mask; }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < s_names.Length; i++)
            {
                if (s_names[i].Length > 0 && s_names[i] == layerName) return i;
            }
            return -1;
        }

        internal static int GetMask(string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1) mask |= 1 << layer;
                else Debug.LogWarning("Unknown layer name '" + n + "'.");
            }
            return mask;
        }
    }
}
