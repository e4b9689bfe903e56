// Part of the stand-in for the Unity engine: helpers shared by the modules (messages by name, world-space math).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Messages by name, as Unity's SendMessage finds them: any access level, most-derived first,
    /// no receiver required. Exceptions are logged and do not stop the caller, as in the engine.
    /// </summary>
    internal static class ModuleMessages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string), MethodInfo[]> s_methods = new Dictionary<(Type, string), MethodInfo[]>();

        /// <summary>The components on this object only (not its children), in their order.</summary>
        internal static List<T> ComponentsOn<T>(GameObject go) where T : Component
        {
            var result = new List<T>();
            if (go != null)
            {
                result.AddRange(go.GetComponents<T>());
            }
            return result;
        }

        /// <summary>Methods of that name, most-derived type first.</summary>
        internal static MethodInfo[] Methods(Type type, string name)
        {
            MethodInfo[] found;
            if (s_methods.TryGetValue((type, name), out found))
            {
                return found;
            }
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                    {
                        list.Add(m);
                    }
                }
            }
            found = list.ToArray();
            s_methods[(type, name)] = found;
            return found;
        }

        /// <summary>SendMessage(name, value) to every MonoBehaviour on the object; true if one had the method.</summary>
        internal static bool Send(GameObject go, string method, object value)
        {
            if (go == null)
            {
                return false;
            }
            bool received = false;
            foreach (MonoBehaviour mb in ComponentsOn<MonoBehaviour>(go))
            {
                if (mb == null)
                {
                    continue;
                }
                MethodInfo m = Pick(mb.GetType(), method, value);
                if (m == null)
                {
                    continue;
                }
                received = true;
                Call(mb, m, m.GetParameters().Length == 0 ? null : new object[] { value });
            }
            return received;
        }

        /// <summary>
        /// Calls the named method with a text argument converted to its parameter type (string, int,
        /// float, bool), or with none. False if the target has no such method.
        /// </summary>
        internal static bool CallWithText(object target, string method, string argument)
        {
            MethodInfo m = PickForText(target.GetType(), method, argument);
            if (m == null)
            {
                return false;
            }
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                object value;
                TryConvert(argument, ps[0].ParameterType, out value);
                args = new object[] { value };
            }
            Call(target, m, args);
            return true;
        }

        internal static bool HasTextMethod(Type type, string method)
        {
            return PickForText(type, method, null) != null;
        }

        private static MethodInfo PickForText(Type type, string method, string argument)
        {
            MethodInfo none = null;
            MethodInfo one = null;
            foreach (MethodInfo m in Methods(type, method))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0)
                {
                    if (none == null) none = m;
                }
                else if (IsTextConvertible(ps[0].ParameterType))
                {
                    if (one == null) one = m;
                }
            }
            if (argument != null)
            {
                return one ?? none;
            }
            return none ?? one;
        }

        private static MethodInfo Pick(Type type, string method, object value)
        {
            foreach (MethodInfo m in Methods(type, method))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0)
                {
                    return m;
                }
                Type p = ps[0].ParameterType;
                if (value == null ? !p.IsValueType : p.IsInstanceOfType(value))
                {
                    return m;
                }
            }
            return null;
        }

        private static bool IsTextConvertible(Type t)
        {
            return t == typeof(string) || t == typeof(int) || t == typeof(float) || t == typeof(bool) || t.IsEnum;
        }

        internal static bool TryConvert(string text, Type t, out object value)
        {
            var inv = CultureInfo.InvariantCulture;
            if (t == typeof(string))
            {
                value = text ?? string.Empty;
                return true;
            }
            if (t == typeof(int))
            {
                int i;
                bool ok = int.TryParse(text, NumberStyles.Integer, inv, out i);
                value = i;
                return ok;
            }
            if (t == typeof(float))
            {
                float f;
                bool ok = float.TryParse(text, NumberStyles.Float, inv, out f);
                value = f;
                return ok;
            }
            if (t == typeof(bool))
            {
                bool b;
                bool ok = bool.TryParse(text, out b);
                value = b;
                return ok;
            }
            if (t.IsEnum && text != null && Enum.TryParse(t, text, out value))
            {
                return true;
            }
            value = t.IsValueType ? Activator.CreateInstance(t) : null;
            return false;
        }

        internal static void Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError((e.InnerException ?? e).ToString());
            }
        }
    }

    /// <summary>World-space math on transforms, from their position, rotation and scales.</summary>
    internal static class SpaceMath
    {
        internal static Vector3 LossyScale(Transform t)
        {
            float x = 1f, y = 1f, z = 1f;
            for (; t != null; t = t.parent)
            {
                Vector3 s = t.localScale;
                x *= s.x;
                y *= s.y;
                z *= s.z;
            }
            return new Vector3(x, y, z);
        }

        internal static Vector3 TransformPoint(Transform t, Vector3 local)
        {
            Vector3 s = LossyScale(t);
            return t.position + t.rotation * new Vector3(local.x * s.x, local.y * s.y, local.z * s.z);
        }

        internal static Vector3 InverseTransformPoint(Transform t, Vector3 world)
        {
            Vector3 s = LossyScale(t);
            Vector3 p = Conjugate(t.rotation) * (world - t.position);
            return new Vector3(Div(p.x, s.x), Div(p.y, s.y), Div(p.z, s.z));
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        internal static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        }

        internal static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        internal static Quaternion Conjugate(Quaternion q)
        {
            q.x = -q.x;
            q.y = -q.y;
            q.z = -q.z;
            return q;
        }

        internal static Quaternion Multiply(Quaternion a, Quaternion b)
        {
            Quaternion r = Quaternion.identity;
            r.x = a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y;
            r.y = a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z;
            r.z = a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x;
            r.w = a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z;
            return r;
        }

        /// <summary>Rotation of `radians` about a unit axis.</summary>
        internal static Quaternion AxisAngle(Vector3 axis, float radians)
        {
            float s = (float)Math.Sin(radians * 0.5f);
            Quaternion r = Quaternion.identity;
            r.x = axis.x * s;
            r.y = axis.y * s;
            r.z = axis.z * s;
            r.w = (float)Math.Cos(radians * 0.5f);
            return r;
        }

        internal static Quaternion Normalize(Quaternion q)
        {
            float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            if (n <= 0f)
            {
                return Quaternion.identity;
            }
            q.x /= n;
            q.y /= n;
            q.z /= n;
            q.w /= n;
            return q;
        }
    }
}
