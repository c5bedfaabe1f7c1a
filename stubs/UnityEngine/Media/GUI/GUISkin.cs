// Stands in for the Unity engine: UnityEngine.GUISkin, the styles of the immediate-mode GUI (nothing is drawn).
namespace UnityEngine
{
    public class GUISkin : Object
    {
        public GUIStyle label { get; set; } = new GUIStyle { name = "label", wordWrap = true };
        public GUIStyle button { get; set; } = new GUIStyle { name = "button", alignment = TextAnchor.MiddleCenter };
    }
}
