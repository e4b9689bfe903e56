// Part of the stand-in for the Unity engine: AndroidJavaObject/AndroidJavaClass (no Java side: each call is logged and returns a default).
using System;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Stands for a Java object. Every call is logged with Debug.Log ("AndroidJava: class.method(args)")
    /// and returns the default of its type; an object-typed static field gives a new object that stands
    /// for it. Answers from the Java side come from the host (UnitySendMessage through the `native` command).
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        private readonly string m_className;

        internal AndroidJavaObject(string className)
        {
            m_className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Log(methodName, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            Log(fieldName, null);
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(m_className + "." + fieldName);
            }
            return default(T);
        }

        public void Dispose()
        {
        }

        private void Log(string member, object[] args)
        {
            var text = new StringBuilder("AndroidJava: ");
            text.Append(m_className).Append('.').Append(member);
            if (args != null)
            {
                text.Append('(');
                for (int i = 0; i < args.Length; i++)
                {
                    if (i > 0)
                    {
                        text.Append(", ");
                    }
                    object a = args[i];
                    if (a == null)
                    {
                        text.Append("null");
                    }
                    else if (a is string)
                    {
                        text.Append('"').Append((string)a).Append('"');
                    }
                    else
                    {
                        text.Append(Convert.ToString(a, CultureInfo.InvariantCulture));
                    }
                }
                text.Append(')');
            }
            Debug.Log(text.ToString());
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
