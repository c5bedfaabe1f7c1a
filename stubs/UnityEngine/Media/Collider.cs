// Stands in for the Unity engine: UnityEngine.Collider, keeping its settings and bounds from the transform (no physics is run).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // The shape's own box, in its transform's space.
        internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.zero); } }

        // The world box around the shape's local box.
        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Bounds local = LocalBounds;
                if (t == null) return local;
                Vector3 c = local.center, e = local.extents;
                Bounds world = new Bounds(t.TransformPoint(c), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                    world.Encapsulate(t.TransformPoint(c + corner));
                }
                return world;
            }
        }
    }
}
