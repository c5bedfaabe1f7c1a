// Stands in for the Unity engine: UnityEngine.Physics. No physics world is simulated: rays are tested against the
// bounds of the active colliders, and triggers hear OnTriggerEnter/OnTriggerExit when a moving collider's bounds start
// or stop overlapping theirs (checked at each fixed step, after FixedUpdate).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        // The pairs (trigger, other) that overlapped at the last step.
        static HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();

        // Each collider on the mask's layers whose bounds the ray enters within maxDistance (not one it starts inside).
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Colliders())
            {
                float distance;
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && Enters(ray, c.bounds, out distance) && distance <= maxDistance)
                    hits.Add(new RaycastHit { collider = c });
            }
            return hits.ToArray();
        }

        // The slab test: the distance along the ray at which it enters the box.
        static bool Enters(Ray ray, Bounds box, out float distance)
        {
            float near = 0f, far = Mathf.Infinity;
            Vector3 o = ray.origin, d = ray.direction, min = box.min, max = box.max;
            distance = 0f;
            if (box.Contains(o))
                return false;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1E-06f)
                {
                    if (o[i] < min[i] || o[i] > max[i])
                        return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
                if (near > far)
                    return false;
            }
            distance = near;
            return true;
        }

        static List<Collider> Colliders()
        {
            var colliders = new List<Collider>();
            foreach (GameObject go in EngineLoop.LiveGameObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_components)
                        if (c is Collider collider && collider.enabled && !c.m_destroyed)
                            colliders.Add(collider);
            return colliders;
        }

        // A collider moves (and so meets triggers) when a CharacterController or Rigidbody carries it, as in the engine.
        static bool Moves(Collider c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
                foreach (Component part in t.gameObject.m_components)
                    if (part is CharacterController || part is Rigidbody)
                        return true;
            return false;
        }

        // One physics step's trigger events: enter for each new overlap of a trigger with a moving collider, exit for each
        // that ended while both are still there; each side's scripts hear of the other.
        internal static void Step()
        {
            List<Collider> colliders = Colliders();
            var touching = new HashSet<(Collider, Collider)>();
            foreach (Collider trigger in colliders)
            {
                if (!trigger.isTrigger)
                    continue;
                Bounds zone = trigger.bounds;
                foreach (Collider other in colliders)
                    if (other != trigger && other.gameObject != trigger.gameObject && (Moves(other) || Moves(trigger))
                        && !touching.Contains((other, trigger)) && zone.Intersects(other.bounds))
                        touching.Add((trigger, other));
            }
            foreach ((Collider, Collider) pair in touching)
                if (!s_touching.Contains(pair))
                    Tell(pair, "OnTriggerEnter");
            foreach ((Collider, Collider) pair in s_touching)
                if (!touching.Contains(pair) && colliders.Contains(pair.Item1) && colliders.Contains(pair.Item2))
                    Tell(pair, "OnTriggerExit");
            s_touching = touching;
        }

        static void Tell((Collider, Collider) pair, string message)
        {
            foreach (Component c in pair.Item1.gameObject.m_components.ToArray())
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled && !pair.Item2.m_destroyed)
                    Messages.Send(mb, message, pair.Item2);
            foreach (Component c in pair.Item2.gameObject.m_components.ToArray())
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled && !pair.Item1.m_destroyed)
                    Messages.Send(mb, message, pair.Item1);
        }
    }
}
