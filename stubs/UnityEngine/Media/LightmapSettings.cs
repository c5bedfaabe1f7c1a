// Stands in for the Unity engine: UnityEngine.LightmapSettings, the scene's lightmaps (nothing is drawn).
namespace UnityEngine
{
    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
    }
}
