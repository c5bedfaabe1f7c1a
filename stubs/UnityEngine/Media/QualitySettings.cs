// Stands in for the Unity engine: UnityEngine.QualitySettings, keeping the chosen settings (nothing is drawn).
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int masterTextureLimit { get; set; }
    }
}
