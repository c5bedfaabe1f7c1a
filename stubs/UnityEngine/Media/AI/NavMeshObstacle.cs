// Stands in for the Unity engine: UnityEngine.NavMeshObstacle, keeping its shape (nothing is carved).
namespace UnityEngine
{
    public class NavMeshObstacle : Behaviour
    {
        public bool carving { get; set; }
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 1f;
    }
}
