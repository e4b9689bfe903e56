// Part of the stand-in for the Unity engine: calls by name with an argument written in data (animation events, persistent listeners).
using System;
using System.Reflection;

namespace UnityEngine
{
    internal static class TextCalls
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// Calls the named method (any access level, most-derived first) with the text argument converted to
        /// its parameter (string, bool or an enum), or with none; a method that fits the argument or its
        /// absence is preferred. Exceptions are logged, as in the engine. False if the target has no such method.
        /// </summary>
        internal static bool Call(object target, string method, string argument)
        {
            MethodInfo none = null;
            MethodInfo one = null;
            for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != method || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0)
                    {
                        if (none == null) none = m;
                    }
                    else if (ps.Length == 1 && IsText(ps[0].ParameterType))
                    {
                        if (one == null) one = m;
                    }
                }
            }
            MethodInfo found = argument != null ? one ?? none : none ?? one;
            if (found == null)
            {
                return false;
            }
            object[] args = found == one ? new object[] { Convert(argument, one.GetParameters()[0].ParameterType) } : null;
            Messages.Call(target, found, args);
            return true;
        }

        private static bool IsText(Type t)
        {
            return t == typeof(string) || t == typeof(bool) || t.IsEnum;
        }

        private static object Convert(string text, Type t)
        {
            if (t == typeof(string))
            {
                return text ?? string.Empty;
            }
            if (t == typeof(bool))
            {
                bool b;
                bool.TryParse(text, out b);
                return b;
            }
            object value;
            return text != null && Enum.TryParse(t, text, out value) ? value : Activator.CreateInstance(t);
        }
    }
}
