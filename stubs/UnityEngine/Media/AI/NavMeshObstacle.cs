// Stands in for the Unity engine: UnityEngine.NavMeshObstacle (nothing is carved out of the nav mesh stand-in).
namespace UnityEngine
{
    public class NavMeshObstacle : Behaviour
    {
    }
}
