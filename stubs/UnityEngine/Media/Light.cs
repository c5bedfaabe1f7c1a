// Stands in for the Unity engine: UnityEngine.Light, keeping its settings (nothing is lit).
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public int cullingMask { get; set; } = -1;
    }
}
