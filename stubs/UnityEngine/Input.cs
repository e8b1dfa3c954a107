// Stand-in for the Unity engine: Input (keys, mouse buttons, pointer position as the host feeds them) and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// This stub's KeyCode holds only these keys, while Unity's also defines others such as the
    /// function keys F1 to F15, Home, End and the mouse and joystick buttons.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        LeftShift = 304, RightShift = 303, LeftControl = 306, RightControl = 305, LeftAlt = 308, RightAlt = 307
    }

    public static class Input
    {
        /// <summary>
        /// Unity reads the devices, but this stub sees only the keys the host adds here, and only
        /// from the next BeginFrame.
        /// </summary>
        internal static readonly HashSet<KeyCode> s_HostKeys = new HashSet<KeyCode>();
        internal static readonly bool[] s_HostMouse = new bool[3];
        internal static Vector3 s_MousePosition;
        static HashSet<KeyCode> s_Now = new HashSet<KeyCode>(), s_Prev = new HashSet<KeyCode>();
        static bool[] s_MouseNow = new bool[3], s_MousePrev = new bool[3];

        public static bool GetKey(KeyCode key) => s_Now.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Now.Contains(key) && !s_Prev.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !s_Now.Contains(key) && s_Prev.Contains(key);

        public static bool GetMouseButton(int button) => button >= 0 && button < 3 && s_MouseNow[button];
        public static bool GetMouseButtonDown(int button) => button >= 0 && button < 3 && s_MouseNow[button] && !s_MousePrev[button];
        public static bool GetMouseButtonUp(int button) => button >= 0 && button < 3 && !s_MouseNow[button] && s_MousePrev[button];

        public static bool anyKey => s_Now.Count > 0 || GetMouseButton(0) || GetMouseButton(1) || GetMouseButton(2);

        public static bool anyKeyDown
        {
            get
            {
                foreach (KeyCode k in s_Now) if (!s_Prev.Contains(k)) return true;
                return GetMouseButtonDown(0) || GetMouseButtonDown(1) || GetMouseButtonDown(2);
            }
        }

        public static Vector3 mousePosition => s_MousePosition;

        // Start of a frame: what the host holds now becomes this frame's state.
        internal static void BeginFrame()
        {
            s_Prev = s_Now;
            s_Now = new HashSet<KeyCode>(s_HostKeys);
            s_MousePrev = s_MouseNow;
            s_MouseNow = (bool[])s_HostMouse.Clone();
        }

        internal static void Reset()
        {
            s_HostKeys.Clear();
            System.Array.Clear(s_HostMouse, 0, 3);
            s_MousePosition = Vector3.zero;
            s_Now = new HashSet<KeyCode>();
            s_Prev = new HashSet<KeyCode>();
            s_MouseNow = new bool[3];
            s_MousePrev = new bool[3];
        }
    }
}
