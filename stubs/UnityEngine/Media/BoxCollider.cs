// Stands in for the Unity engine: UnityEngine.BoxCollider (no physics is run).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds LocalBounds { get { return new Bounds(center, size); } }
    }
}
