// Stand-in for the Unity engine: Input (mouse, keys and axes), with nothing pressed unless a test or the
// host sets it, and the immediate-mode GUI, which draws nothing: a GUI.Button is clicked when button 0 is
// released over it.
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
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325,
    }

    /// <summary>The state of the pointer and keys. GetXDown/GetXUp are true in the frame in which the
    /// state changed, as in Unity: the state a frame ends with is compared with the one before.</summary>
    public static class Input
    {
        static readonly bool[] s_buttons = new bool[3];
        static readonly bool[] s_lastButtons = new bool[3];
        static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_lastKeys = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; private set; }

        public static bool anyKey
        {
            get { return s_keys.Count > 0 || s_buttons[0] || s_buttons[1] || s_buttons[2]; }
        }

        public static bool GetMouseButton(int button) { return s_buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return s_buttons[button] && !s_lastButtons[button]; }
        public static bool GetMouseButtonUp(int button) { return !s_buttons[button] && s_lastButtons[button]; }
        public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_keys.Contains(key) && !s_lastKeys.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !s_keys.Contains(key) && s_lastKeys.Contains(key); }

        public static float GetAxis(string axisName)
        {
            float v;
            return s_axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static float GetAxisRaw(string axisName)
        {
            return GetAxis(axisName);
        }

        // ---- not Unity API: what a test or the host sets, as the player's hand would ----

        public static void SetMousePosition(Vector3 position)
        {
            mousePosition = position;
        }

        public static void SetMouseButton(int button, bool pressed)
        {
            s_buttons[button] = pressed;
        }

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed)
                s_keys.Add(key);
            else
                s_keys.Remove(key);
        }

        public static void SetAxis(string axisName, float value)
        {
            s_axes[axisName] = value;
        }

        /// <summary>Called by the engine loop at the end of a frame.</summary>
        internal static void EndFrame()
        {
            s_buttons.CopyTo(s_lastButtons, 0);
            s_lastKeys.Clear();
            s_lastKeys.UnionWith(s_keys);
        }

        /// <summary>Nothing pressed, the pointer at the origin (EngineLoop.Reset).</summary>
        internal static void Clear()
        {
            for (int i = 0; i < s_buttons.Length; i++)
            {
                s_buttons[i] = false;
                s_lastButtons[i] = false;
            }
            s_keys.Clear();
            s_lastKeys.Clear();
            s_axes.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public sealed class GUILayoutOption
    {
        internal readonly string m_kind;
        internal readonly float m_value;

        internal GUILayoutOption(string kind, float value)
        {
            m_kind = kind;
            m_value = value;
        }
    }

    public static class GUI
    {
        /// <summary>True in the frame button 0 is released with the pointer in the button (GUI space: y from the top).</summary>
        public static bool Button(Rect position, string text)
        {
            return Input.GetMouseButtonUp(0) && position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
        }
    }

    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return false;
        }

        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption("Width", width);
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption("Height", height);
        }
    }
}
