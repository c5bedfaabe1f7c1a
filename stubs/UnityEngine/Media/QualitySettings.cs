// Stands in for the Unity engine: UnityEngine.QualitySettings, keeping the chosen settings (nothing is drawn).
namespace UnityEngine
{
    public static class QualitySettings
    {
        static readonly string[] s_names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        static int s_level = 3;

        public static string[] names { get { return (string[])s_names.Clone(); } }
        public static int GetQualityLevel() { return s_level; }
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_level = Mathf.Clamp(index, 0, s_names.Length - 1); }

        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        public static int pixelLightCount { get; set; } = 2;
        public static float shadowDistance { get; set; } = 40f;
        public static int masterTextureLimit { get; set; }
        public static float lodBias { get; set; } = 1f;
    }
}
