// Stands in for the Unity editor: UnityEditor.EditorPrefs. There is no editor, so no preference is set.
namespace UnityEditor
{
    public static class EditorPrefs
    {
        public static bool GetBool(string key) { return false; }
        public static bool GetBool(string key, bool defaultValue) { return defaultValue; }
    }
}
