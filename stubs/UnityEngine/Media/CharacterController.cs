// Stands in for the Unity engine: UnityEngine.CharacterController. Nothing collides: Move moves the transform by the whole motion.
namespace UnityEngine
{
    public class CharacterController : Collider
    {
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; }
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }

        // With no ground to stand on, the controller counts as grounded after any move that goes down or stays level.
        public bool isGrounded { get; private set; } = true;

        internal override Bounds LocalBounds
        {
            get { return new Bounds(center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f)); }
        }

        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled) return CollisionFlags.None;
            transform.position += motion;
            float dt = Time.deltaTime;
            velocity = dt > 0f ? motion / dt : Vector3.zero;
            isGrounded = motion.y <= 0f;
            collisionFlags = CollisionFlags.None;
            return collisionFlags;
        }
    }
}
