// Stands in for the Unity engine: UnityEngine.Input; state only, which the host sets for a frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        internal static readonly HashSet<int> s_mouseDown = new HashSet<int>();
        internal static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        internal static Touch[] s_touches = new Touch[0];

        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount { get { return s_touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }

        public static Touch GetTouch(int index) { return s_touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return s_mouseDown.Contains(button); }
        public static float GetAxis(string axisName) { return s_axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

        // Presses last one frame.
        internal static void EndFrame()
        {
            s_keysDown.Clear();
            s_mouseDown.Clear();
        }
    }
}
