// Stands in for the Unity engine: UnityEngine.SphereCollider (no physics is run).
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Bounds LocalBounds { get { return new Bounds(center, Vector3.one * (radius * 2f)); } }
    }
}
