// Stands in for the Unity editor: UnityEditor.EditorApplication. There is no editor.
namespace UnityEditor
{
    public static class EditorApplication
    {
        public static bool isPlaying { get { return false; } }
    }
}
