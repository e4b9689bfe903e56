// Part of the stand-in for the Unity engine: engine messages (Awake, Update, ...) found by name, as Unity does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<(Type, string, Type), MethodInfo> s_cache = new Dictionary<(Type, string, Type), MethodInfo>();

        // The engine's own base classes declare no messages; the search stops there.
        static bool IsEngineBase(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
        }

        // The method named `name`, any access level, most-derived type first (a `new` method in a
        // derived class wins). With an argument, a one-parameter method that takes it is preferred,
        // else a parameterless one; without, a parameterless one.
        internal static MethodInfo Find(Type type, string name, bool hasArg, object arg)
        {
            Type argType = !hasArg ? typeof(void) : (arg == null ? typeof(object) : arg.GetType());
            var key = (type, name, argType);
            MethodInfo found;
            if (s_cache.TryGetValue(key, out found)) return found;
            found = null;
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                MethodInfo none = null, one = null;
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0)
                    {
                        if (none == null) none = m;
                    }
                    else if (ps.Length == 1 && hasArg)
                    {
                        Type p = ps[0].ParameterType;
                        bool fits = arg == null ? !p.IsValueType : p.IsAssignableFrom(argType);
                        if (fits && one == null) one = m;
                    }
                }
                found = hasArg ? (one ?? none) : none;
                if (found != null) break;
            }
            s_cache[key] = found;
            return found;
        }

        // Sends the message; true if the target has the method. Exceptions are logged as Unity
        // does and do not reach the caller.
        internal static bool Send(Object target, string name) { return Send(target, name, null, false); }

        internal static bool Send(Object target, string name, object arg, bool hasArg)
        {
            MethodInfo m = Find(target.GetType(), name, hasArg, arg);
            if (m == null) return false;
            Call(target, m, m.GetParameters().Length == 1 ? new object[] { arg } : null);
            return true;
        }

        internal static void Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException ?? e);
            }
        }
    }
}
