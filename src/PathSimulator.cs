/*
 * Predicts where a creature would end up after travelling a given distance along its navmesh path,
 * and computes the horizontal heading toward a target.
 */
using Assets.Script.Engine;
using UnityEngine;

public static class PathSimulator
{
    public static Vector3 Simulate(CreatureScript creature, Vector3 target, float simulateDistance, out float distance)
    {
        Vector3[] pathPoints = creature.CalculatePath(target, true);
        if (pathPoints == null || pathPoints.Length == 0)
        {
            distance = 0f;
            return creature.Position;
        }

        float remain = simulateDistance;
        Vector3 prevPoint = creature.Position;

        // Distances are horizontal and start with the leg from the creature to the first point. If
        // the path is shorter than simulateDistance, the last point and the path length are
        // returned.
        for (int i = 0; i < pathPoints.Length; ++i)
        {
            Vector3 nextPoint = pathPoints[i];
            Vector2 prev = new Vector2(prevPoint.x, prevPoint.z);
            Vector2 next = new Vector2(nextPoint.x, nextPoint.z);
            float dist = (next - prev).magnitude;
            remain -= dist;
            if (remain < 0f)
            {
                // Example: with 3 left and a 4-long segment, remain becomes -1 and lerp is 0.25
                // back from nextPoint, which is three quarters of the way from prevPoint.
                float lerp = -remain/dist;
                distance = simulateDistance;
                return Vector3.Lerp(nextPoint, prevPoint, lerp);
            }
            prevPoint = nextPoint;
        }

        distance = simulateDistance - remain;
        return pathPoints[pathPoints.Length - 1];
    }

    public static float GetRotationY(CreatureScript creature, Vector3 target)
    {
        Vector2 dir = new Vector2(target.x, target.z) - new Vector2(creature.Position.x, creature.Position.z);
        dir.Normalize();
        return CommonMath.ToDegree(dir);
    }

}
