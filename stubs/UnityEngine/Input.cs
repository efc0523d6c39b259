// Stand-in for the engine's Input: keys, mouse and touches, set by the example or a test before a frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), release = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        public static Vector2 mouseScrollDelta;
        public static bool touchSupported;
        public static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);

        // Stand-in only: the key goes down for the next frame and up the frame after (a tap).
        public static void Press(KeyCode key)
        {
            down.Add(key);
            held.Add(key);
            release.Add(key);
        }
        // Stand-in only: the key is held down, or let go, from the next frame.
        public static void Hold(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key)) down.Add(key);
            else if (!pressed && held.Remove(key)) up.Add(key);
        }
        // Stand-in only: a left click (mouse button 0) at a screen point in the next frame.
        public static void Click(Vector3 screenPosition)
        {
            mousePosition = screenPosition;
            Press(KeyCode.Mouse0);
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            foreach (var k in release)
                if (held.Remove(k)) up.Add(k);
            release.Clear();
            mouseScrollDelta = Vector2.zero;
        }
        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); release.Clear();
            mousePosition = Vector3.zero;
            mouseScrollDelta = Vector2.zero;
            touches = new Touch[0];
            touchSupported = false;
        }
    }
}
