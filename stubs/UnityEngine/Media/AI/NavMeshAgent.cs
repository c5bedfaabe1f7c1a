// Stands in for the Unity engine: UnityEngine.NavMeshAgent. It keeps its settings and destination and does not steer;
// Move and Warp place its transform, on the flat walkable area of the NavMesh stand-in.
namespace UnityEngine
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 m_destination;
        NavMeshPath m_path = new NavMeshPath();

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float baseOffset { get; set; }
        public int areaMask { get; set; } = NavMesh.AllAreas;
        public int avoidancePriority { get; set; } = 50;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public bool autoRepath { get; set; } = true;
        public bool autoBraking { get; set; } = true;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool isStopped { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 desiredVelocity { get { return Vector3.zero; } }
        public Vector3 nextPosition { get { return transform.position; } set { transform.position = value; } }

        public bool isOnNavMesh { get { return isActiveAndEnabled && (areaMask & NavMesh.WalkableMask) != 0; } }
        public bool hasPath { get; private set; }
        public bool pathPending { get { return false; } }
        public NavMeshPath path { get { return m_path; } set { m_path = value; } }
        public NavMeshPathStatus pathStatus { get { return m_path.status; } }
        public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, m_destination) : 0f; } }

        public Vector3 destination
        {
            get { return hasPath ? m_destination : transform.position; }
            set { SetDestination(value); }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh) return false;
            m_destination = target;
            hasPath = NavMesh.CalculatePath(transform.position, target, areaMask, m_path);
            return hasPath;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            if (!isOnNavMesh) return false;
            return NavMesh.CalculatePath(transform.position, targetPosition, areaMask, path);
        }

        public void ResetPath()
        {
            hasPath = false;
            m_path.ClearCorners();
        }

        public void Stop() { isStopped = true; }
        public void Resume() { isStopped = false; }

        public void Move(Vector3 offset)
        {
            if (isOnNavMesh) transform.position += offset;
        }

        public bool Warp(Vector3 newPosition)
        {
            if (!isActiveAndEnabled) return false;
            transform.position = newPosition;
            ResetPath();
            return true;
        }
    }
}
