// Stands in for the Unity engine: UnityEngine.NavMeshPath, a path's corners and status.
namespace UnityEngine
{
    public class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;

        public void ClearCorners() { corners = new Vector3[0]; }
    }
}
