// Stands in for the Unity engine: UnityEngine.DepthTextureMode.
namespace UnityEngine
{
    [System.Flags]
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
}
