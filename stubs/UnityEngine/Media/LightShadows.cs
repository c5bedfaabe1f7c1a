// Stands in for the Unity engine: UnityEngine.LightShadows.
namespace UnityEngine
{
    public enum LightShadows { None, Hard, Soft }
}
