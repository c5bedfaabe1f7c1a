// Stands in for the Unity engine: UnityEngine.Rigidbody, keeping its settings (no physics is run).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
    }
}
