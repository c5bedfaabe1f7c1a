// Stands in for the Unity engine: UnityEngine.NavMeshPathStatus.
namespace UnityEngine
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }
}
