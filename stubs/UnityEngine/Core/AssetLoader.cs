// Part of the stand-in for the Unity engine: builds Resources assets (prefab trees, ScriptableObjects, art placeholders) from the JSON files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class AssetLoader
    {
        // The Resources/ folder beside the program.
        static readonly string s_root = Path.Combine(AppContext.BaseDirectory, "Resources");

        // One instance per asset, so references compare equal. Keys: Resources paths.
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> s_placeholders = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
        static Dictionary<string, Type> s_shortNames;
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
                foreach (Component c in go.GetComponentsInChildren<Component>(true))
                {
                    c.m_destroyed = true;
                    c.m_gameObject.m_destroyed = true;
                }
            }
            o.m_destroyed = true;
        }

        // Resources paths of every asset file in the folder and its subfolders, sorted.
        internal static List<string> AssetPathsIn(string folder)
        {
            List<string> result = new List<string>();
            string dir = Path.Combine(s_root, folder);
            if (!Directory.Exists(dir)) return result;
            foreach (string file in Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories))
            {
                string rel = Path.GetRelativePath(s_root, file).Replace('\\', '/');
                result.Add(rel.Substring(0, rel.Length - ".json".Length));
            }
            result.Sort(StringComparer.OrdinalIgnoreCase);
            return result;
        }

        #region Loading

        internal static Object Load(string key)
        {
            Object cached;
            if (s_cache.TryGetValue(key, out cached)) return cached;
            string file = Path.Combine(s_root, key + ".json");
            if (!File.Exists(file)) return null;
            try
            {
                JsonElement root = JsonElement.Parse(File.ReadAllText(file));
                string fileName = Path.GetFileName(key);
                return root.TryGetProperty("type", out _) ? LoadAsset(key, fileName, root) : LoadPrefab(key, fileName, root);
            }
            catch (Exception e)
            {
                Debug.LogError("Resources '" + key + "': " + e);
                s_cache.Remove(key);
                return null;
            }
        }

        static Object LoadAsset(string key, string fileName, JsonElement root)
        {
            string typeName = root.GetProperty("type").GetString();
            Type type = ResolveType(typeName);
            if (type == null) throw new FormatException("unknown asset type '" + typeName + "'");
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = fileName;
            s_cache[key] = asset;
            ApplyFields(asset, root, new Context { path = key }, "type");
            Serialization.Materialize(asset);
            ScriptableObject so = asset as ScriptableObject;
            if (so != null) Engine.ScriptableObjectCreated(so);
            return asset;
        }

        static Object LoadPrefab(string key, string fileName, JsonElement root)
        {
            Context ctx = new Context { path = key };
            List<KeyValuePair<Object, JsonElement>> pending = new List<KeyValuePair<Object, JsonElement>>();
            GameObject go = BuildNode(root, fileName, null, ctx, pending);
            ctx.root = go;
            s_cache[key] = go;
            foreach (KeyValuePair<Object, JsonElement> p in pending)
            {
                ApplyFields(p.Key, p.Value, ctx, "type");
                if (!(p.Key is Transform)) Serialization.Materialize(p.Key);
            }
            return go;
        }

        static GameObject BuildNode(JsonElement node, string defaultName, Transform parent, Context ctx,
            List<KeyValuePair<Object, JsonElement>> pending)
        {
            JsonElement v;
            string name = node.TryGetProperty("name", out v) ? v.GetString() : defaultName;
            GameObject go = new GameObject(name, true, false);
            if (node.TryGetProperty("active", out v)) go.m_activeSelf = v.GetBoolean();
            if (node.TryGetProperty("tag", out v)) go.tag = v.GetString();
            if (node.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
            if (parent != null)
            {
                go.m_transform.m_parent = parent;
                parent.m_children.Add(go.m_transform);
            }

            if (node.TryGetProperty("components", out v))
            {
                foreach (JsonElement comp in v.EnumerateArray())
                {
                    string typeName = comp.GetProperty("type").GetString();
                    Type type = ResolveType(typeName);
                    if (type == null || !typeof(Component).IsAssignableFrom(type))
                    {
                        Debug.LogError("Resources '" + ctx.path + "': unknown component type '" + typeName + "' on '" + name + "'.");
                        continue;
                    }
                    Component c;
                    if (type == typeof(RectTransform)) c = go.EnsureRectTransform();
                    else if (type == typeof(Transform)) c = go.m_transform;
                    else c = go.CreateComponent(type);
                    pending.Add(new KeyValuePair<Object, JsonElement>(c, comp));
                }
            }
            if (node.TryGetProperty("children", out v))
            {
                foreach (JsonElement child in v.EnumerateArray()) BuildNode(child, "GameObject", go.m_transform, ctx, pending);
            }
            return go;
        }

        #endregion

        #region Values

        static void ApplyFields(object target, JsonElement values, Context ctx, string skip)
        {
            Type type = target.GetType();
            foreach (JsonProperty kv in values.EnumerateObject())
            {
                if (kv.Name == skip) continue;
                FieldInfo f = Serialization.FindField(type, kv.Name);
                if (f != null)
                {
                    f.SetValue(target, Convert(kv.Value, f.FieldType, ctx, type.Name + "." + kv.Name));
                    continue;
                }
                PropertyInfo p = Serialization.FindProperty(type, kv.Name);
                if (p != null)
                {
                    p.SetValue(target, Convert(kv.Value, p.PropertyType, ctx, type.Name + "." + kv.Name), null);
                    continue;
                }
                Debug.LogWarning("Resources '" + ctx.path + "': " + type.Name + " has no field '" + kv.Name + "'.");
            }
        }

        // The forms the data uses: strings, numbers, true/false, enums by name, vectors as [x, y(, z)],
        // a LayerMask as its layer names, arrays and lists, references and nested [Serializable] objects.
        static object Convert(JsonElement json, Type t, Context ctx, string where)
        {
            if (t == typeof(string)) return json.GetString();
            if (t == typeof(bool)) return json.GetBoolean();
            if (t.IsEnum) return Enum.Parse(t, json.GetString(), true);
            if (t.IsPrimitive) return System.Convert.ChangeType(json.GetDouble(), t, CultureInfo.InvariantCulture);
            if (t == typeof(Vector2)) return new Vector2(json[0].GetSingle(), json[1].GetSingle());
            if (t == typeof(Vector3)) return new Vector3(json[0].GetSingle(), json[1].GetSingle(), json[2].GetSingle());
            if (t == typeof(LayerMask))
            {
                List<string> names = new List<string>();
                foreach (JsonElement n in json.EnumerateArray()) names.Add(n.GetString());
                return new LayerMask(LayerMask.GetMask(names.ToArray()));
            }
            if (t.IsArray)
            {
                Type et = t.GetElementType();
                Array array = Array.CreateInstance(et, json.GetArrayLength());
                for (int i = 0; i < array.Length; i++) array.SetValue(Convert(json[i], et, ctx, where), i);
                return array;
            }
            if (Serialization.IsList(t))
            {
                Type et = t.GetGenericArguments()[0];
                IList result = (IList)Activator.CreateInstance(t);
                foreach (JsonElement item in json.EnumerateArray()) result.Add(Convert(item, et, ctx, where));
                return result;
            }
            if (typeof(Object).IsAssignableFrom(t)) return ResolveReference(json.GetString(), t, ctx, where);
            object inst = Activator.CreateInstance(t, true);
            ApplyFields(inst, json, ctx, null);
            if (!t.IsValueType) Serialization.Materialize(inst);
            return inst;
        }
        // "@path" = the asset at that Resources path; "#" = the prefab root; "#A/B" = the object at
        // that path below the root. ":Type" at the end names the component type.
        static Object ResolveReference(string s, Type t, Context ctx, string where)
        {
            string body = s.Substring(1);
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
                // A missing art file gives a named blank object here rather than null, whereas
                // Unity reads a reference to a missing asset as null.
                return Placeholder(body, t);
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
            o = (Object)Activator.CreateInstance(t, true);
            o.name = Path.GetFileName(path);
            Serialization.Materialize(o);
            s_placeholders[key] = o;
            return o;
        }

        #endregion

        #region Types

        // A full type name, or a short name that is unique among the UnityEngine.Object types of
        // the loaded assemblies.
        static Type ResolveType(string name)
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
            Type found;
            s_shortNames.TryGetValue(name, out found);
            return found;
        }

        // Short name -> type, for the UnityEngine.Object types; null for a name two types share.
        static void IndexShortNames(Assembly[] assemblies)
        {
            s_shortNames = new Dictionary<string, Type>();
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
                    s_shortNames[t.Name] = s_shortNames.ContainsKey(t.Name) ? null : t;
                }
            }
        }

        // The game's assembly may not be loaded yet when the host loads the first scene.
        static void LoadAssembliesBesideProgram()
        {
            foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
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
