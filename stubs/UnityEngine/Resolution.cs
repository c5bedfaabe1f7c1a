// Stands in for the Unity engine: UnityEngine.Resolution, a screen mode.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }
}
