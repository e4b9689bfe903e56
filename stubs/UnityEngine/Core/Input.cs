// Part of the stand-in for the Unity engine (UnityEngine.Input, KeyCode). The host sets the state for the coming frames.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    public sealed class Input
    {
        static readonly Queue<(Vector3 position, bool down)> s_pendingMouse = new Queue<(Vector3 position, bool down)>();
        static readonly HashSet<KeyCode> s_pendingKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        static Vector3 s_mousePosition;
        static bool s_button;
        static bool s_buttonDown;

        public static Vector3 mousePosition { get { return s_mousePosition; } }
        // A phone lying still.
        public static Vector3 acceleration { get { return Vector3.zero; } }

        public static bool GetMouseButton(int button) { return button == 0 && s_button; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_buttonDown; }
        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }

        // Stand-in only: the mouse (touch) state for the coming frame. Calls made between two
        // frames are queued, one state per frame, so a press and a release both get their frame.
        public static void SetMouse(Vector3 position, bool buttonDown)
        {
            s_pendingMouse.Enqueue((position, buttonDown));
        }

        // Stand-in only: GetKeyDown(key) is true during the next frame only.
        public static void PressKey(KeyCode key) { s_pendingKeys.Add(key); }

        internal static void BeginFrame()
        {
            bool wasHeld = s_button;
            if (s_pendingMouse.Count > 0)
            {
                (s_mousePosition, s_button) = s_pendingMouse.Dequeue();
            }
            s_buttonDown = s_button && !wasHeld;
            s_keysDown.Clear();
            foreach (KeyCode k in s_pendingKeys) s_keysDown.Add(k);
            s_pendingKeys.Clear();
        }

        internal static void Reset()
        {
            s_pendingMouse.Clear();
            s_pendingKeys.Clear();
            s_keysDown.Clear();
            s_mousePosition = Vector3.zero;
            s_button = false;
            s_buttonDown = false;
        }
    }
}
