// Stands in for the Unity engine: UnityEngine.GUILayoutOption, a size hint for GUILayout (nothing is drawn).
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }
}
