// Part of the stand-in for the Unity engine (UnityEngine.Input, KeyCode). The host sets the state for the coming frames.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52,
        Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Menu = 319,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    public sealed class Input
    {
        struct MouseState
        {
            public Vector3 position;
            public bool down;
        }

        static readonly Queue<MouseState> s_pendingMouse = new Queue<MouseState>();
        static readonly HashSet<KeyCode> s_pendingKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        static Vector3 s_mousePosition;
        static bool s_button;
        static bool s_buttonDown;
        static bool s_buttonUp;
        static Vector3 s_acceleration;

        public static Vector3 mousePosition { get { return s_mousePosition; } }
        public static Vector3 acceleration { get { return s_acceleration; } }

        public static bool GetMouseButton(int button) { return button == 0 && s_button; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_buttonDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_buttonUp; }
        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }

        // Stand-in only: the mouse (touch) state for the coming frame. Calls made between two
        // frames are queued, one state per frame, so a press and a release both get their frame.
        public static void SetMouse(Vector3 position, bool buttonDown)
        {
            MouseState s;
            s.position = position;
            s.down = buttonDown;
            s_pendingMouse.Enqueue(s);
        }

        // Stand-in only: GetKeyDown(key) is true during the next frame only.
        public static void PressKey(KeyCode key) { s_pendingKeys.Add(key); }

        // Stand-in only.
        public static void SetAcceleration(Vector3 acceleration) { s_acceleration = acceleration; }

        internal static void BeginFrame()
        {
            bool wasHeld = s_button;
            if (s_pendingMouse.Count > 0)
            {
                MouseState s = s_pendingMouse.Dequeue();
                s_mousePosition = s.position;
                s_button = s.down;
            }
            s_buttonDown = s_button && !wasHeld;
            s_buttonUp = !s_button && wasHeld;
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
            s_buttonUp = false;
            s_acceleration = Vector3.zero;
        }
    }
}
