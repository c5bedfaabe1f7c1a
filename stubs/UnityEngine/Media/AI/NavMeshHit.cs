// Stands in for the Unity engine: UnityEngine.NavMeshHit, what a nav mesh query found.
namespace UnityEngine
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public int mask { get; set; }
    }
}
