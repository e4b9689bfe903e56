// Part of the stand-in for the Unity engine: builds Resources assets (prefab trees, ScriptableObjects, art placeholders) from the JSON files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    internal static class AssetLoader
    {
        // One instance per asset, so references compare equal. Keys: normalized Resources paths.
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> s_placeholders = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
        static Dictionary<string, List<Type>> s_shortNames;
        static int s_indexedAssemblies;
        static bool s_scannedFolder;

        // Context for "#..." references: the prefab being built.
        sealed class Context
        {
            public string path;
            public GameObject root;
        }

        internal static void ClearCache()
        {
            foreach (Object o in s_cache.Values) MarkAssetDestroyed(o);
            foreach (Object o in s_placeholders.Values) MarkAssetDestroyed(o);
            s_cache.Clear();
            s_placeholders.Clear();
        }

        static void MarkAssetDestroyed(Object o)
        {
            if (o == null) return;
            GameObject go = o as GameObject;
            if (go != null)
            {
                foreach (Component c in go.GetComponentsInChildren<Component>(true)) c.m_destroyed = true;
                foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) t.m_gameObject.m_destroyed = true;
            }
            o.m_destroyed = true;
        }

        internal static string Normalize(string path)
        {
            return (path ?? "").Replace('\\', '/').Trim('/');
        }

        #region Files

        // The file for a Resources path (case-insensitive, as Unity's paths are), or null.
        internal static string FindFile(string path)
        {
            string rel = Normalize(path);
            if (rel.Length == 0) return null;
            string exact = Path.Combine(Engine.ResourcesPath, rel + ".json");
            if (File.Exists(exact)) return exact;
            string dir = Engine.ResourcesPath;
            string[] parts = rel.Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                if (!Directory.Exists(dir)) return null;
                bool last = i == parts.Length - 1;
                string want = last ? parts[i] + ".json" : parts[i];
                string match = null;
                foreach (string entry in last ? Directory.GetFiles(dir) : Directory.GetDirectories(dir))
                {
                    if (string.Equals(Path.GetFileName(entry), want, StringComparison.OrdinalIgnoreCase)) { match = entry; break; }
                }
                if (match == null) return null;
                dir = match;
            }
            return dir;
        }

        internal static string FindFolder(string path)
        {
            string rel = Normalize(path);
            string dir = Engine.ResourcesPath;
            if (rel.Length == 0) return Directory.Exists(dir) ? dir : null;
            foreach (string part in rel.Split('/'))
            {
                if (!Directory.Exists(dir)) return null;
                string match = null;
                foreach (string entry in Directory.GetDirectories(dir))
                {
                    if (string.Equals(Path.GetFileName(entry), part, StringComparison.OrdinalIgnoreCase)) { match = entry; break; }
                }
                if (match == null) return null;
                dir = match;
            }
            return dir;
        }

        // Resources paths of every asset file in the folder and its subfolders, sorted.
        internal static List<string> AssetPathsIn(string folder)
        {
            List<string> result = new List<string>();
            string dir = FindFolder(folder);
            if (dir == null) return result;
            string rootDir = Path.GetFullPath(Engine.ResourcesPath);
            foreach (string file in Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories))
            {
                string rel = Path.GetRelativePath(rootDir, Path.GetFullPath(file)).Replace('\\', '/');
                result.Add(rel.Substring(0, rel.Length - ".json".Length));
            }
            result.Sort(StringComparer.OrdinalIgnoreCase);
            return result;
        }

        #endregion

        #region Loading

        internal static Object Load(string path)
        {
            string key = Normalize(path);
            Object cached;
            if (s_cache.TryGetValue(key, out cached)) return cached;
            string file = FindFile(key);
            if (file == null) return null;

            object json;
            try
            {
                json = Json.Parse(File.ReadAllText(file));
            }
            catch (Exception e)
            {
                Debug.LogError("Resources '" + key + "': " + e.Message);
                return null;
            }
            Dictionary<string, object> root = json as Dictionary<string, object>;
            if (root == null)
            {
                Debug.LogError("Resources '" + key + "': the file must hold a JSON object.");
                return null;
            }
            string fileName = Path.GetFileNameWithoutExtension(file);
            try
            {
                if (root.ContainsKey("type")) return LoadAsset(key, fileName, root);
                return LoadPrefab(key, fileName, root);
            }
            catch (Exception e)
            {
                Debug.LogError("Resources '" + key + "': " + e);
                s_cache.Remove(key);
                return null;
            }
        }

        static Object LoadAsset(string key, string fileName, Dictionary<string, object> root)
        {
            string typeName = root["type"] as string;
            Type type = ResolveType(typeName);
            if (type == null || !typeof(Object).IsAssignableFrom(type) || typeof(GameObject).IsAssignableFrom(type)
                || typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("Resources '" + key + "': '" + typeName + "' is not an asset type.");
                return null;
            }
            Object asset = (Object)Serialization.NewInstance(type);
            asset.name = fileName;
            s_cache[key] = asset;
            Context ctx = new Context { path = key };
            ApplyFields(asset, root, ctx, "type");
            Serialization.Materialize(asset);
            ScriptableObject so = asset as ScriptableObject;
            if (so != null) Engine.ScriptableObjectCreated(so);
            return asset;
        }

        static Object LoadPrefab(string key, string fileName, Dictionary<string, object> root)
        {
            Context ctx = new Context { path = key };
            List<KeyValuePair<Object, Dictionary<string, object>>> pending = new List<KeyValuePair<Object, Dictionary<string, object>>>();
            GameObject go = BuildNode(root, fileName, null, ctx, pending);
            ctx.root = go;
            s_cache[key] = go;
            foreach (KeyValuePair<Object, Dictionary<string, object>> p in pending)
            {
                ApplyFields(p.Key, p.Value, ctx, "type");
                if (!(p.Key is Transform)) Serialization.Materialize(p.Key);
            }
            return go;
        }

        static readonly HashSet<string> s_nodeKeys = new HashSet<string> { "name", "active", "tag", "layer", "components", "children" };

        static GameObject BuildNode(Dictionary<string, object> node, string defaultName, Transform parent, Context ctx,
            List<KeyValuePair<Object, Dictionary<string, object>>> pending)
        {
            object v;
            string name = node.TryGetValue("name", out v) && v is string ? (string)v : defaultName;
            GameObject go = new GameObject(name, true, false);
            if (node.TryGetValue("active", out v) && v is bool) go.m_activeSelf = (bool)v;
            if (node.TryGetValue("tag", out v) && v is string) go.tag = (string)v;
            if (node.TryGetValue("layer", out v))
            {
                if (v is double) go.layer = (int)(double)v;
                else if (v is string) go.layer = LayerMask.NameToLayer((string)v);
            }
            if (parent != null)
            {
                go.m_transform.m_parent = parent;
                parent.m_children.Add(go.m_transform);
            }
            foreach (string k in node.Keys)
            {
                if (!s_nodeKeys.Contains(k)) Debug.LogWarning("Resources '" + ctx.path + "': unknown key '" + k + "' on object '" + name + "'.");
            }

            if (node.TryGetValue("components", out v) && v is List<object>)
            {
                foreach (object entry in (List<object>)v)
                {
                    Dictionary<string, object> comp = entry as Dictionary<string, object>;
                    string typeName = comp == null ? null : comp.ContainsKey("type") ? comp["type"] as string : null;
                    Type type = typeName == null ? null : ResolveType(typeName);
                    if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                    {
                        Debug.LogError("Resources '" + ctx.path + "': unknown component type '" + typeName + "' on '" + name + "'.");
                        continue;
                    }
                    Component c;
                    if (type == typeof(RectTransform)) c = go.EnsureRectTransform();
                    else if (type == typeof(Transform)) c = go.m_transform;
                    else c = go.CreateComponent(type);
                    pending.Add(new KeyValuePair<Object, Dictionary<string, object>>(c, comp));
                }
            }
            if (node.TryGetValue("children", out v) && v is List<object>)
            {
                foreach (object child in (List<object>)v)
                {
                    Dictionary<string, object> childNode = child as Dictionary<string, object>;
                    if (childNode == null) continue;
                    BuildNode(childNode, "GameObject", go.m_transform, ctx, pending);
                }
            }
            return go;
        }

        #endregion

        #region Values

        static void ApplyFields(object target, Dictionary<string, object> values, Context ctx, string skip)
        {
            Type type = target.GetType();
            foreach (KeyValuePair<string, object> kv in values)
            {
                if (kv.Key == skip) continue;
                FieldInfo f = Serialization.FindField(type, kv.Key);
                if (f != null)
                {
                    f.SetValue(target, Convert(kv.Value, f.FieldType, ctx, type.Name + "." + kv.Key));
                    continue;
                }
                PropertyInfo p = Serialization.FindProperty(type, kv.Key);
                if (p != null)
                {
                    p.SetValue(target, Convert(kv.Value, p.PropertyType, ctx, type.Name + "." + kv.Key), null);
                    continue;
                }
                Debug.LogWarning("Resources '" + ctx.path + "': " + type.Name + " has no field '" + kv.Key + "'.");
            }
        }

        static float F(List<object> list, int i, float fallback)
        {
            if (i >= list.Count || list[i] == null) return fallback;
            return (float)System.Convert.ToDouble(list[i], CultureInfo.InvariantCulture);
        }

        static object Convert(object json, Type t, Context ctx, string where)
        {
            if (json == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            IFormatProvider inv = CultureInfo.InvariantCulture;
            if (t == typeof(string)) return json is string ? json : System.Convert.ToString(json, inv);
            if (t == typeof(bool))
            {
                if (json is bool) return json;
                if (json is double) return (double)json != 0;
                return bool.Parse((string)json);
            }
            if (t.IsEnum)
            {
                if (json is string) return Enum.Parse(t, ((string)json).Replace('|', ','), true);
                return Enum.ToObject(t, System.Convert.ToInt64(json, inv));
            }
            if (t.IsPrimitive) return System.Convert.ChangeType(json, t, inv);

            List<object> list = json as List<object>;
            if (t == typeof(Vector2)) return new Vector2(F(list, 0, 0), F(list, 1, 0));
            if (t == typeof(Vector3)) return new Vector3(F(list, 0, 0), F(list, 1, 0), F(list, 2, 0));
            if (t == typeof(Quaternion)) return Quaternion.Euler(F(list, 0, 0), F(list, 1, 0), F(list, 2, 0));
            if (t == typeof(Color)) return new Color(F(list, 0, 0), F(list, 1, 0), F(list, 2, 0), F(list, 3, 1));
            if (t == typeof(Rect)) return new Rect(F(list, 0, 0), F(list, 1, 0), F(list, 2, 0), F(list, 3, 0));
            if (t == typeof(Bounds)) return new Bounds(new Vector3(F(list, 0, 0), F(list, 1, 0), F(list, 2, 0)), new Vector3(F(list, 3, 0), F(list, 4, 0), F(list, 5, 0)));
            if (t == typeof(LayerMask))
            {
                if (list == null) return new LayerMask(System.Convert.ToInt32(json, inv));
                string[] names = new string[list.Count];
                for (int i = 0; i < list.Count; i++) names[i] = list[i] as string;
                return new LayerMask(LayerMask.GetMask(names));
            }
            if (t.IsArray)
            {
                if (list == null) throw new FormatException(where + ": expected an array");
                Type et = t.GetElementType();
                Array array = Array.CreateInstance(et, list.Count);
                for (int i = 0; i < list.Count; i++) array.SetValue(Convert(list[i], et, ctx, where), i);
                return array;
            }
            if (Serialization.IsList(t))
            {
                if (list == null) throw new FormatException(where + ": expected an array");
                Type et = t.GetGenericArguments()[0];
                IList result = (IList)Activator.CreateInstance(t);
                foreach (object item in list) result.Add(Convert(item, et, ctx, where));
                return result;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                string s = json as string;
                if (s == null) throw new FormatException(where + ": a reference must be a string (\"@path\" or \"#path\")");
                return ResolveReference(s, t, ctx, where);
            }
            Dictionary<string, object> obj = json as Dictionary<string, object>;
            if (obj != null)
            {
                object inst = Serialization.NewInstance(t);
                ApplyFields(inst, obj, ctx, null);
                if (!t.IsValueType) Serialization.Materialize(inst);
                return inst;
            }
            if (t == typeof(object)) return json;
            throw new FormatException(where + ": cannot make a " + t.Name + " from " + json);
        }

        // "@path" = the asset at that Resources path; "#" = the prefab root; "#A/B" = the object at
        // that path below the root. ":Type" at the end names the component type.
        static Object ResolveReference(string s, Type t, Context ctx, string where)
        {
            string body = s.Length > 0 ? s.Substring(1) : "";
            Type explicitType = null;
            int colon = body.LastIndexOf(':');
            if (colon >= 0)
            {
                explicitType = ResolveType(body.Substring(colon + 1));
                if (explicitType == null) Debug.LogWarning("Resources '" + ctx.path + "': " + where + ": unknown type in '" + s + "'.");
                body = body.Substring(0, colon);
            }

            if (s.StartsWith("#"))
            {
                if (ctx.root == null)
                {
                    Debug.LogWarning("Resources '" + ctx.path + "': " + where + ": '" + s + "' has no prefab to point into.");
                    return null;
                }
                Transform tr = body.Length == 0 ? ctx.root.m_transform : ctx.root.m_transform.FindChild(body);
                if (tr == null)
                {
                    Debug.LogWarning("Resources '" + ctx.path + "': " + where + ": no object at '" + s + "'.");
                    return null;
                }
                return Pick(tr.m_gameObject, explicitType, t, ctx, where, s);
            }

            if (s.StartsWith("@"))
            {
                Object asset = Load(body);
                if (asset != null)
                {
                    GameObject go = asset as GameObject;
                    if (go != null) return Pick(go, explicitType, t, ctx, where, s);
                    if (t.IsInstanceOfType(asset)) return asset;
                    Debug.LogWarning("Resources '" + ctx.path + "': " + where + ": '" + s + "' is a " + asset.GetType().Name + ", not a " + t.Name + ".");
                    return null;
                }
                if (t == typeof(Object) || t.IsAbstract || typeof(GameObject).IsAssignableFrom(t) || typeof(Component).IsAssignableFrom(t)
                    || typeof(ScriptableObject).IsAssignableFrom(t))
                {
                    Debug.LogWarning("Resources '" + ctx.path + "': " + where + ": no asset at '" + s + "'.");
                    return null;
                }
                return Placeholder(Normalize(body), t);
            }

            Debug.LogWarning("Resources '" + ctx.path + "': " + where + ": '" + s + "' is not a reference (use \"@path\" or \"#path\").");
            return null;
        }

        static Object Pick(GameObject go, Type explicitType, Type t, Context ctx, string where, string s)
        {
            Object result;
            if (explicitType != null) result = go.GetComponentOfType(explicitType);
            else if (t.IsInstanceOfType(go)) result = go;
            else if (typeof(Component).IsAssignableFrom(t)) result = go.GetComponentOfType(t);
            else result = null;
            if (result == null || !t.IsInstanceOfType(result))
            {
                Debug.LogWarning("Resources '" + ctx.path + "': " + where + ": '" + s + "' has no " + (explicitType ?? t).Name + ".");
                return null;
            }
            return result;
        }

        // Art named in data with no file: a blank object of the field's type carrying the name.
        static Object Placeholder(string path, Type t)
        {
            string key = path + "|" + t.FullName;
            Object o;
            if (s_placeholders.TryGetValue(key, out o)) return o;
            o = (Object)Serialization.NewInstance(t);
            int slash = path.LastIndexOf('/');
            o.name = slash >= 0 ? path.Substring(slash + 1) : path;
            Serialization.Materialize(o);
            s_placeholders[key] = o;
            return o;
        }

        #endregion

        #region Types

        // A full type name, or a short name that is unique among the UnityEngine.Object types of
        // the loaded assemblies (UnityEngine's own wins a tie).
        internal static Type ResolveType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Type t;
            if (s_types.TryGetValue(name, out t)) return t;
            t = Lookup(name);
            if (t == null && !s_scannedFolder)
            {
                s_scannedFolder = true;
                LoadAssembliesBesideProgram();
                t = Lookup(name);
            }
            if (t != null) s_types[name] = t;
            return t;
        }

        static Type Lookup(string name)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly a in assemblies)
            {
                Type t = a.GetType(name, false);
                if (t != null) return t;
            }
            if (s_shortNames == null || s_indexedAssemblies != assemblies.Length) IndexShortNames(assemblies);
            List<Type> candidates;
            if (!s_shortNames.TryGetValue(name, out candidates)) return null;
            if (candidates.Count == 1) return candidates[0];
            Type engine = null;
            int engineCount = 0;
            foreach (Type c in candidates)
            {
                if (c.Namespace != null && c.Namespace.StartsWith("UnityEngine")) { engine = c; engineCount++; }
            }
            if (engineCount == 1) return engine;
            Debug.LogError("Type name '" + name + "' is ambiguous: use the full name.");
            return null;
        }

        static void IndexShortNames(Assembly[] assemblies)
        {
            s_shortNames = new Dictionary<string, List<Type>>();
            s_indexedAssemblies = assemblies.Length;
            foreach (Assembly a in assemblies)
            {
                if (a.IsDynamic) continue;
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                {
                    if (t == null || !typeof(Object).IsAssignableFrom(t)) continue;
                    List<Type> list;
                    if (!s_shortNames.TryGetValue(t.Name, out list)) s_shortNames[t.Name] = list = new List<Type>();
                    if (!list.Contains(t)) list.Add(t);
                }
            }
        }

        // The game's assembly may not be loaded yet when the host loads the first scene.
        static void LoadAssembliesBesideProgram()
        {
            HashSet<string> loaded = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) loaded.Add(a.GetName().Name);
            foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                string n = Path.GetFileNameWithoutExtension(file);
                if (loaded.Contains(n)) continue;
                try
                {
                    Assembly.Load(AssemblyName.GetAssemblyName(file));
                }
                catch (Exception)
                {
                }
            }
        }

        #endregion
    }
}
