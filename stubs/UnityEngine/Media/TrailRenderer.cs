// Stands in for the Unity engine: UnityEngine.TrailRenderer (nothing is drawn).
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
        public void Clear() { }
    }
}
