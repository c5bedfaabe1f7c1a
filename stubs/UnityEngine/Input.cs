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
        // A finger the host drags: down, moved to its end, held there until its time is up, then lifted.
        static Vector2 s_dragTo;
        static float s_dragLeft;
        static bool s_dragging;

        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount { get { return s_touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }

        public static Touch GetTouch(int index) { return s_touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return s_mouseDown.Contains(button); }
        public static float GetAxis(string axisName) { return s_axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

        internal static void Drag(Vector2 from, Vector2 to, float seconds)
        {
            s_touches = new[] { new Touch { fingerId = 0, position = from, phase = TouchPhase.Began } };
            s_dragTo = to;
            s_dragLeft = seconds;
            s_dragging = true;
        }

        // Presses last one frame; a dragged finger's phase moves on with each frame.
        internal static void EndFrame(float deltaTime)
        {
            s_keysDown.Clear();
            s_mouseDown.Clear();
            if (!s_dragging)
                return;
            Touch touch = s_touches[0];
            if (touch.phase == TouchPhase.Ended)
            {
                s_touches = new Touch[0];
                s_dragging = false;
                return;
            }
            s_dragLeft -= deltaTime;
            touch.deltaPosition = s_dragTo - touch.position;
            touch.phase = s_dragLeft <= 0f ? TouchPhase.Ended : touch.phase == TouchPhase.Began ? TouchPhase.Moved : TouchPhase.Stationary;
            touch.position = s_dragTo;
            s_touches = new[] { touch };
        }
    }
}
