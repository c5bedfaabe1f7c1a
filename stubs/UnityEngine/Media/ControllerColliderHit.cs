// Stands in for the Unity engine: UnityEngine.ControllerColliderHit (never raised, as nothing collides).
namespace UnityEngine
{
    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
    }
}
