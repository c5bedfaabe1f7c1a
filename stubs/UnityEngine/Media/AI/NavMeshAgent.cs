// Stands in for the Unity engine: UnityEngine.NavMeshAgent. It keeps its settings and does not steer;
// Move and Warp place its transform on the flat nav mesh of the NavMesh stand-in.
namespace UnityEngine
{
    public class NavMeshAgent : Behaviour
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float baseOffset { get; set; }
        public int areaMask { get; set; } = NavMesh.AllAreas;
        public int avoidancePriority { get; set; } = 50;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public bool autoRepath { get; set; } = true;

        // An enabled agent stands on the flat nav mesh of the NavMesh stand-in.
        public bool isOnNavMesh { get { return isActiveAndEnabled; } }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            if (!isOnNavMesh) return false;
            return NavMesh.CalculatePath(transform.position, targetPosition, areaMask, path);
        }

        public void Move(Vector3 offset)
        {
            if (isOnNavMesh) transform.position += offset;
        }

        public bool Warp(Vector3 newPosition)
        {
            if (!isActiveAndEnabled) return false;
            transform.position = newPosition;
            return true;
        }
    }
}
