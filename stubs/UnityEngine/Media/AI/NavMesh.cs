// Stands in for the Unity engine: UnityEngine.NavMesh (UnityEngine namespace, as the code names it). No nav mesh is baked:
// the whole world counts as one flat nav mesh whose every point lies in any area the caller asks for (of the areas the
// loaded scene has: every area unless its builder says fewer, Host.NavMeshAreas).
namespace UnityEngine
{
    public static class NavMesh
    {
        public const int AllAreas = -1;

        internal static int s_areas = AllAreas;

        // The area a point reports for a query: the lowest one the mask lets in (area 0, "Walkable", for AllAreas).
        static int AreaOf(int areaMask) { return areaMask & -areaMask; }

        // The point itself is on the nav mesh.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit();
            areaMask &= s_areas;
            if (areaMask == 0)
            {
                hit.position = new Vector3(Mathf.Infinity, Mathf.Infinity, Mathf.Infinity);
                return false;
            }
            hit.position = sourcePosition;
            hit.mask = AreaOf(areaMask);
            return true;
        }

        // On the flat nav mesh the path is the straight line.
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.ClearCorners();
            areaMask &= s_areas;
            if (areaMask == 0)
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
