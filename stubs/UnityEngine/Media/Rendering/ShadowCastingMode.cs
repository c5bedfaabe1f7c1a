// Stands in for the Unity engine: UnityEngine.Rendering.ShadowCastingMode.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
