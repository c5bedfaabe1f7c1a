// Stands in for the Unity engine: UnityEngine.Rendering.DefaultReflectionMode.
namespace UnityEngine.Rendering
{
    public enum DefaultReflectionMode { Skybox, Custom }
}
