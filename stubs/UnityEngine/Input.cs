// Stand-in for Unity's engine: Input (mouse, keys), driven by the Set* calls of start/ and tests.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Input, this has no axes, virtual buttons, touches or anyKey, and its state
    /// changes only through the Set calls and BeginFrame.
    /// </summary>
    public static class Input
    {
        static Vector3 s_MousePosition;
        static readonly bool[] s_Buttons = new bool[3];
        static readonly bool[] s_ButtonsLastFrame = new bool[3];
        static readonly bool[] s_ButtonsDown = new bool[3];
        static readonly bool[] s_ButtonsUp = new bool[3];
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_KeysLastFrame = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get { return s_MousePosition; } }

        public static bool GetMouseButton(int button) { return s_Buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return s_ButtonsDown[button]; }
        public static bool GetMouseButtonUp(int button) { return s_ButtonsUp[button]; }

        public static bool GetKey(KeyCode key) { return s_Keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_KeysUp.Contains(key); }

        // ---- simulation (start/ and tests) ----

        public static void SetMousePosition(Vector3 position) { s_MousePosition = position; }
        public static void SetMouseButton(int button, bool pressed) { s_Buttons[button] = pressed; }
        public static void SetKey(KeyCode key, bool pressed) { if (pressed) s_Keys.Add(key); else s_Keys.Remove(key); }

        /// <summary>Called by Host at the start of each frame: Down/Up compare with the last frame.</summary>
        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++)
            {
                s_ButtonsDown[i] = s_Buttons[i] && !s_ButtonsLastFrame[i];
                s_ButtonsUp[i] = !s_Buttons[i] && s_ButtonsLastFrame[i];
                s_ButtonsLastFrame[i] = s_Buttons[i];
            }
            s_KeysDown.Clear();
            s_KeysUp.Clear();
            foreach (KeyCode k in s_Keys) if (!s_KeysLastFrame.Contains(k)) s_KeysDown.Add(k);
            foreach (KeyCode k in s_KeysLastFrame) if (!s_Keys.Contains(k)) s_KeysUp.Add(k);
            s_KeysLastFrame.Clear();
            s_KeysLastFrame.UnionWith(s_Keys);
        }

        internal static void Reset()
        {
            s_MousePosition = Vector3.zero;
            for (int i = 0; i < 3; i++) s_Buttons[i] = s_ButtonsLastFrame[i] = s_ButtonsDown[i] = s_ButtonsUp[i] = false;
            s_Keys.Clear(); s_KeysLastFrame.Clear(); s_KeysDown.Clear(); s_KeysUp.Clear();
            multiTouchEnabled = true;
        }
    }

    /// <summary>
    /// Only three members of Unity's KeyCode are defined here; Unity's enum has one for every key,
    /// mouse button and joystick button.
    /// </summary>
    public enum KeyCode
    {
        Escape = 27, LeftControl = 306, LeftAlt = 308,
    }
}
