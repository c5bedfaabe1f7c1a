// Stands in for the Unity engine: UnityEngine.FogMode.
namespace UnityEngine
{
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
}
