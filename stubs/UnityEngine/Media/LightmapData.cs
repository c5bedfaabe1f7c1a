// Stands in for the Unity engine: UnityEngine.LightmapData (nothing is drawn).
namespace UnityEngine
{
    public class LightmapData
    {
        public Texture2D lightmapNear;
        public Texture2D lightmapFar;
    }
}
