// Stands in for the Unity engine: UnityEngine.MeshRenderer (nothing is drawn).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
