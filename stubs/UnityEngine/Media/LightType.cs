// Stands in for the Unity engine: UnityEngine.LightType.
namespace UnityEngine
{
    public enum LightType { Spot, Directional, Point, Area }
}
