using UnityEngine;
using Assets.Script.Engine;

public static partial class CommonMath
{
	/// <summary>
	/// Ground distance from the creature to the nearest point of the target's collider, so that a
	/// large target is reached at its surface. Without a collider it is the plain distance.
	/// </summary>
	public static float GetDistanceWithCollider(CreatureScript creature, CreatureScript target)
	{
		Collider collider = target.Collider;
		if (collider == null)
			return GetDistance(creature, target);
		Vector3 closest = collider.bounds.ClosestPoint(creature.Position);
		return GetDistance(creature.Position, closest);
	}
}
