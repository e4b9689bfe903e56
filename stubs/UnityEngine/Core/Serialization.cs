// Part of the stand-in for the Unity engine: Unity's serialization rules (which fields are copied by Instantiate and filled by the asset loader).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialization
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        /// <summary>
        /// Nested [Serializable] objects stop after 7 levels here. Below that, DeepCopy gives null
        /// and Materialize leaves fields unfilled. Unity's serialization depth limit is 10.
        /// </summary>
        const int MaxDepth = 7;

        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        // Serialized fields, base class first: public or [SerializeField], not static, readonly,
        // const or [NonSerialized], of a type Unity serializes.
        static FieldInfo[] GetFields(Type type)
        {
            FieldInfo[] result;
            if (s_fields.TryGetValue(type, out result)) return result;
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) chain.Insert(0, t);
            List<FieldInfo> list = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (!IsSerializableType(f.FieldType)) continue;
                    list.Add(f);
                }
            }
            result = list.ToArray();
            s_fields[type] = result;
            return result;
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType());
            // A list of lists or of arrays passes this check, and the array case above lets an
            // array of lists through. Such fields are copied and filled here, but Unity serializes
            // no nested container types.
            if (IsList(t)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsPointer || t.IsGenericTypeDefinition || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        // A plain [Serializable] class or struct of the project (copied field by field).
        static bool IsPlainSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsArray || IsList(t)) return false;
            if (typeof(Object).IsAssignableFrom(t)) return false;
            if (t.IsValueType && t.Namespace == "UnityEngine") return false;
            return IsSerializableType(t);
        }

        // Copies the serialized fields of src into dst; references to objects in map are remapped.
        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in GetFields(src.GetType()))
            {
                f.SetValue(dst, DeepCopy(f.GetValue(src), map, depth));
            }
        }

        static object DeepCopy(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            Object o = value as Object;
            if (o != null)
            {
                Object mapped;
                if (map.TryGetValue(o, out mapped)) return mapped;
                return o;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(DeepCopy(array.GetValue(i), map, depth), i);
                return copy;
            }
            if (IsList(t))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) list.Add(DeepCopy(item, map, depth));
                return list;
            }
            if (IsPlainSerializable(t))
            {
                if (depth >= MaxDepth) return null;
                object copy = Activator.CreateInstance(t, true);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }

        // Unity's serializer never leaves a serialized string, array, list or [Serializable]
        // class field null: fills them with "", empty collections and new instances.
        internal static void Materialize(object obj, int depth = 0)
        {
            if (obj == null || depth >= MaxDepth) return;
            foreach (FieldInfo f in GetFields(obj.GetType()))
            {
                Type ft = f.FieldType;
                object v = f.GetValue(obj);
                if (v == null)
                {
                    if (ft == typeof(string)) f.SetValue(obj, "");
                    else if (ft.IsArray) f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (IsList(ft)) f.SetValue(obj, Activator.CreateInstance(ft));
                    else if (IsPlainSerializable(ft) && !ft.IsValueType && depth + 1 < MaxDepth)
                    {
                        object inst = Activator.CreateInstance(ft, true);
                        Materialize(inst, depth + 1);
                        f.SetValue(obj, inst);
                    }
                }
                else if (IsPlainSerializable(ft) && !ft.IsValueType)
                {
                    Materialize(v, depth + 1);
                }
            }
        }

        // Any instance field of that name (the loader fills fields by name, whatever their access).
        internal static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Flags);
                if (f != null && !f.IsStatic && !f.IsLiteral) return f;
            }
            return null;
        }

        internal static PropertyInfo FindProperty(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(name, Flags);
                if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0) return p;
            }
            return null;
        }
    }
}
