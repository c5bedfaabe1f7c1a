// Stands in for the Unity engine: UnityEngine.NavMesh (UnityEngine namespace, as the code names it). No nav mesh is baked:
// the whole world counts as one flat walkable area, area 0 ("Walkable", mask 1).
namespace UnityEngine
{
    public static class NavMesh
    {
        public const int AllAreas = -1;
        internal const int WalkableMask = 1;

        // The point itself is on the walkable area, if the mask lets that area in.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit();
            if ((areaMask & WalkableMask) == 0)
            {
                hit.position = new Vector3(Mathf.Infinity, Mathf.Infinity, Mathf.Infinity);
                hit.distance = Mathf.Infinity;
                return false;
            }
            hit.position = sourcePosition;
            hit.normal = Vector3.up;
            hit.distance = 0f;
            hit.mask = WalkableMask;
            hit.hit = true;
            return true;
        }

        // On the flat walkable area the path is the straight line.
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.ClearCorners();
            if ((areaMask & WalkableMask) == 0)
            {
                path.status = NavMeshPathStatus.PathInvalid;
                return false;
            }
            path.corners = new Vector3[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }
}
