// Stand-in for the Unity engine: Input (mouse, keys, touches) fed by the host through EngineHost.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    /// <summary>No real device: the mouse and keys are what the host set through EngineHost.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>(), s_Held = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        static bool s_Mouse, s_MouseDown, s_MouseUp;

        public static Vector3 mousePosition { get; private set; }
        public static bool mousePresent => true;
        public static bool touchSupported => false;
        public static bool multiTouchEnabled { get; set; }
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int index) => throw new System.IndexOutOfRangeException("No touches in the stand-in.");
        public static bool anyKey => s_Held.Count > 0 || s_Mouse;
        public static bool anyKeyDown => s_Down.Count > 0 || s_MouseDown;
        public static Vector2 mouseScrollDelta => Vector2.zero;

        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);
        public static bool GetKey(string name) => TryKey(name, out var k) && GetKey(k);
        public static bool GetKeyDown(string name) => TryKey(name, out var k) && GetKeyDown(k);
        public static bool GetKeyUp(string name) => TryKey(name, out var k) && GetKeyUp(k);
        static bool TryKey(string name, out KeyCode k) => System.Enum.TryParse(name.Replace(" ", ""), true, out k);
        public static bool GetButton(string name) => false;
        public static bool GetButtonDown(string name) => false;
        public static bool GetButtonUp(string name) => false;
        public static float GetAxis(string name) => 0f;
        public static float GetAxisRaw(string name) => 0f;

        public static bool GetMouseButton(int button) => button == 0 && s_Mouse;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_MouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_MouseUp;

        internal static void SetMouse(Vector2 position, bool held)
        {
            mousePosition = position;
            if (held && !s_Mouse) s_MouseDown = true;
            if (!held && s_Mouse) s_MouseUp = true;
            s_Mouse = held;
        }
        internal static void Press(KeyCode key) { s_Down.Add(key); s_Held.Add(key); }
        internal static void EndFrame()
        {
            foreach (var k in s_Down) s_Up.Add(k);
            s_Held.ExceptWith(s_Down);
            if (s_Down.Count == 0) s_Up.Clear();
            s_Down.Clear();
            s_MouseDown = s_MouseUp = false;
        }
        internal static void Reset()
        {
            s_Down.Clear(); s_Held.Clear(); s_Up.Clear();
            s_Mouse = s_MouseDown = s_MouseUp = false; mousePosition = Vector3.zero;
        }
    }
}
