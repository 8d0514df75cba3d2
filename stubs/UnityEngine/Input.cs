// Stand-in for the Unity engine's Input: whatever the host set for the frame through Engine (mouse
// position, buttons held and their down/up edges, keys pressed, typed text). No touches.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
    }

    public static class Input
    {
        internal static Vector3 s_mousePosition;
        internal static readonly bool[] s_mouseHeld = new bool[3], s_mouseDown = new bool[3], s_mouseUp = new bool[3];
        internal static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        internal static string s_inputString = "";

        public static Vector3 mousePosition { get { return s_mousePosition; } }
        public static bool GetMouseButton(int button) { return s_mouseHeld[button]; }
        public static bool GetMouseButtonDown(int button) { return s_mouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return s_mouseUp[button]; }
        // A pressed key is down (and held) for the one frame after Engine.PressKey.
        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
        public static string inputString { get { return s_inputString; } }
        public static bool multiTouchEnabled { get; set; }

        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++) s_mouseDown[i] = s_mouseUp[i] = false;
            s_keysDown.Clear();
            s_inputString = "";
        }
        internal static void ResetState()
        {
            EndFrame();
            for (int i = 0; i < 3; i++) s_mouseHeld[i] = false;
            s_mousePosition = Vector3.zero;
            multiTouchEnabled = false;
        }
    }
}
