// Stands in for the Unity engine: UnityEngine.Cubemap (nothing is drawn).
namespace UnityEngine
{
    public class Cubemap : Texture
    {
    }
}
