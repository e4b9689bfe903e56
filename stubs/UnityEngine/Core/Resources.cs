// Part of the stand-in for the Unity engine (UnityEngine.Resources): assets from the JSON files under Resources/.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        static Object Load(string path, Type systemTypeInstance)
        {
            return Pick(AssetLoader.Load(path), systemTypeInstance);
        }

        // Every asset of that type in the folder and its subfolders.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in LoadAll(path, typeof(T))) list.Add((T)o);
            return list.ToArray();
        }

        static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> list = new List<Object>();
            List<string> paths = AssetLoader.AssetPathsIn(path);
            if (paths.Count == 0 && AssetLoader.FindFile(path) != null) paths.Add(path);
            foreach (string p in paths)
            {
                Object o = Pick(AssetLoader.Load(p), systemTypeInstance);
                if (o != null) list.Add(o);
            }
            return list.ToArray();
        }

        // Loaded assets stay cached (one instance per asset), so there is nothing to release.
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.m_done = true;
            return op;
        }

        static Object Pick(Object asset, Type type)
        {
            if (asset == null) return null;
            if (type.IsInstanceOfType(asset)) return asset;
            GameObject go = asset as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponentOfType(type);
            return null;
        }
    }
}
