// Part of the stand-in for the Unity engine (UnityEngine.Debug, LogType): prints to the console and raises Engine.Log.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3
    }

    public sealed class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }

        // Nothing is drawn.
        public static void DrawLine(Vector3 start, Vector3 end) { }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine(type == LogType.Warning ? "Warning: " + text : type == LogType.Error ? "Error: " + text : text);
            Engine.RaiseLog(type, text);
        }
    }
}
