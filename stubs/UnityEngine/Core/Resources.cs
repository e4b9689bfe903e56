// Part of the stand-in for the Unity engine (UnityEngine.Resources): assets from the JSON files under Resources/.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Resources
    {
        public static Object Load(string path)
        {
            return AssetLoader.Load(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            return AssetLoader.Load(path) as T;
        }

        // Every asset of that type in the folder and its subfolders.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            foreach (string p in AssetLoader.AssetPathsIn(path))
            {
                T o = AssetLoader.Load(p) as T;
                if (o != null) list.Add(o);
            }
            return list.ToArray();
        }

        // Loaded assets stay cached (one instance per asset), so there is nothing to release.
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { m_done = true };
        }
    }
}
