using System.Collections.Generic;
using Assets.Script;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

/// <summary>
/// Searches of the creatures on the field for attacks, buffs, AI and the camera. Enemies are the
/// creatures the searching creature may attack (CreatureScript.IsAttackable); distances are on
/// the ground plane (CommonMath.GetDistance); angles are yaws in degrees.
/// </summary>
public static class TargetFinder
{
	// Two enemies this close count as one group for GetEnemyInBigGroup.
	const float BigGroupRadius = 3.0f;

	static IEnumerable<CreatureScript> Creatures
	{
		get
		{
			CreatureRepository repository = Engine.Instance.CreatureRepository;
			if (repository == null)
				return new CreatureScript[0];
			return repository.ClonedTargets;
		}
	}

	static List<CreatureScript> Enemies(CreatureScript creature)
	{
		var result = new List<CreatureScript>();
		if (Util.IsNull(creature))
			return result;
		foreach (CreatureScript target in Creatures)
		{
			if (creature.IsAttackable(target))
				result.Add(target);
		}
		return result;
	}

	static bool InAngle(CreatureScript creature, ITarget target, float centerRotationY, float angleRange)
	{
		float toTarget = CommonMath.GetRotationY(creature, target);
		return Mathf.Abs(Mathf.DeltaAngle(centerRotationY, toTarget)) <= angleRange * 0.5f;
	}

	static T Nearest<T>(Vector3 origin, IEnumerable<T> targets) where T : class, ITarget
	{
		T nearest = null;
		float minDistance = float.MaxValue;
		foreach (T target in targets)
		{
			float distance = CommonMath.GetDistance(origin, target.Position);
			if (distance < minDistance)
			{
				minDistance = distance;
				nearest = target;
			}
		}
		return nearest;
	}

	#region 적

	/// <summary>
	/// Enemies within range of the creature.
	/// </summary>
	public static List<ITarget> GetEnemiesInRange(CreatureScript creature, float range)
	{
		var result = new List<ITarget>();
		foreach (CreatureScript enemy in Enemies(creature))
		{
			if (CommonMath.GetDistance(creature, enemy) <= range)
				result.Add(enemy);
		}
		return result;
	}

	/// <summary>
	/// Enemies within range inside the arc of angleRange degrees centred on the creature's facing
	/// turned by angleOffset.
	/// </summary>
	public static List<ITarget> GetEnemiesInAngle(CreatureScript creature, float angleOffset, float angleRange, float range)
	{
		var result = new List<ITarget>();
		float center = creature.RotationY + angleOffset;
		foreach (ITarget enemy in GetEnemiesInRange(creature, range))
		{
			if (InAngle(creature, enemy, center, angleRange))
				result.Add(enemy);
		}
		return result;
	}

	/// <summary>
	/// The nearest enemy within range inside the arc of angleRange degrees centred on
	/// rotationY + angleOffset; null when there is none.
	/// </summary>
	public static ITarget GetEnemyInAngle(CreatureScript creature, float rotationY, float angleOffset, float angleRange, float range)
	{
		var inAngle = new List<ITarget>();
		foreach (ITarget enemy in GetEnemiesInRange(creature, range))
		{
			if (InAngle(creature, enemy, rotationY + angleOffset, angleRange))
				inAngle.Add(enemy);
		}
		return Nearest(creature.Position, inAngle);
	}

	/// <summary>
	/// The nearest enemy within range; the previous target is kept while it is still an enemy in
	/// range.
	/// </summary>
	public static ITarget GetEnemy(CreatureScript creature, float range, ITarget prevTarget)
	{
		List<ITarget> enemies = GetEnemiesInRange(creature, range);
		if (!Util.IsNull(prevTarget) && enemies.Contains(prevTarget))
			return prevTarget;
		return Nearest(creature.Position, enemies);
	}

	/// <summary>
	/// The enemy of the creature nearest to origin within range of it, skipping the excluded ones.
	/// </summary>
	public static ITarget GetEnemy(CreatureScript creature, Vector3 origin, float range, HashSet<NetID> excludeTargets)
	{
		var candidates = new List<ITarget>();
		foreach (CreatureScript enemy in Enemies(creature))
		{
			if (excludeTargets != null && excludeTargets.Contains(enemy.NetID))
				continue;
			if (CommonMath.GetDistance(origin, enemy.Position) <= range)
				candidates.Add(enemy);
		}
		return Nearest(origin, candidates);
	}

	/// <summary>
	/// The nearest enemy player within range; null when there is none.
	/// </summary>
	public static ITarget GetClosestEnemyPlayer(CreatureScript creature, float range)
	{
		var players = new List<ITarget>();
		foreach (ITarget enemy in GetEnemiesInRange(creature, range))
		{
			if (enemy.CreatureType == CreatureType.Player)
				players.Add(enemy);
		}
		return Nearest(creature.Position, players);
	}

	/// <summary>
	/// The enemy within range that has the most other enemies around it; of equal groups the
	/// nearer one.
	/// </summary>
	public static ITarget GetEnemyInBigGroup(CreatureScript creature, float range)
	{
		List<ITarget> enemies = GetEnemiesInRange(creature, range);
		List<CreatureScript> all = Enemies(creature);
		ITarget best = null;
		int bestCount = -1;
		float bestDistance = float.MaxValue;
		foreach (ITarget enemy in enemies)
		{
			int count = 0;
			foreach (CreatureScript other in all)
			{
				if (!ReferenceEquals(other, enemy) && CommonMath.GetDistance(enemy, other) <= BigGroupRadius)
					++count;
			}
			float distance = CommonMath.GetDistance(creature, enemy);
			if (count > bestCount || (count == bestCount && distance < bestDistance))
			{
				best = enemy;
				bestCount = count;
				bestDistance = distance;
			}
		}
		return best;
	}

	/// <summary>
	/// Enemies of the attacker that are in the electric shock state.
	/// </summary>
	public static List<CreatureScript> GetEnemiesInElectricShock(CreatureScript attacker)
	{
		var result = new List<CreatureScript>();
		foreach (CreatureScript enemy in Enemies(attacker))
		{
			if (enemy.CurrentStateType == CreatureStateType.ElectricShock)
				result.Add(enemy);
		}
		return result;
	}

	/// <summary>
	/// Enemies within the creature's attack range (widened by each target's own groggy offset)
	/// that are in the given groggy.
	/// </summary>
	public static List<CreatureScript> GetGroggyTargets(CreatureScript creature, GroggyType groggyType)
	{
		var result = new List<CreatureScript>();
		foreach (CreatureScript enemy in Enemies(creature))
		{
			if (enemy.GroggyType != groggyType)
				continue;
			if (CommonMath.GetDistance(creature, enemy) <= creature.AttackRange + enemy.GroggyPossibleDistanceOffset)
				result.Add(enemy);
		}
		return result;
	}

	#endregion

	#region 버프

	/// <summary>
	/// Creatures on the side of 'from' (itself included) within range that the mask names and
	/// that can take the buff or debuff now.
	/// </summary>
	public static List<CreatureScript> BuffTargetMysidesInRange(CreatureScript from, float range, BuffTargetMask targetMask, bool isDebuff)
	{
		var result = new List<CreatureScript>();
		if (Util.IsNull(from))
			return result;
		foreach (CreatureScript target in Creatures)
		{
			if (Util.IsNull(target) || target.IsDead)
				continue;
			if (!ReferenceEquals(target, from) && from.IsEnemy(target))
				continue;
			if (!target.CreatureType.IsTarget(targetMask) || !target.CanApplyBuff(isDebuff))
				continue;
			if (CommonMath.GetDistance(from, target) <= range)
				result.Add(target);
		}
		return result;
	}

	/// <summary>
	/// Enemies of 'from' within range that the mask names and that can take the buff or debuff now.
	/// </summary>
	public static List<ITarget> BuffTargetEnemiesInRange(CreatureScript from, float range, BuffTargetMask targetMask, bool isDebuff)
	{
		var result = new List<ITarget>();
		if (Util.IsNull(from))
			return result;
		foreach (CreatureScript target in Creatures)
		{
			if (Util.IsNull(target) || target.IsDead || ReferenceEquals(target, from))
				continue;
			if (!from.IsEnemy(target))
				continue;
			if (!target.CreatureType.IsTarget(targetMask) || !target.CanApplyBuff(isDebuff))
				continue;
			if (CommonMath.GetDistance(from, target) <= range)
				result.Add(target);
		}
		return result;
	}

	#endregion

	#region 카메라

	/// <summary>
	/// The point the camera should keep in view besides the origin, by Engine.CameraTracing: the
	/// stage it looks ahead to, the current target, or the farthest enemy / team mate / creature
	/// (only those on screen when CheckIsInScreenFlag is set). Null when tracing is off or nothing
	/// qualifies.
	/// </summary>
	public static Vector3? GetFarthestTargetForCameraTracing(CreatureScript origin)
	{
		CameraTracingOption option = Engine.Instance.CameraTracing;
		if (option == null || Util.IsNull(origin))
			return null;

		if (option.TracingStage != null)
			return option.TracingStage.position;

		switch (option.TracingType)
		{
			case CameraTracingType.Off:
			case CameraTracingType.StageTrigger:
				return null;
			case CameraTracingType.TracingTarget:
			{
				CreatureRepository repository = Engine.Instance.CreatureRepository;
				CreatureScript target = repository == null ? null : repository.Get(Engine.Instance.CurrentTargetNetID);
				if (Util.IsNull(target) || target.IsDead)
					return null;
				return target.Position;
			}
		}

		Vector3? farthest = null;
		float maxDistance = -1f;
		Camera camera = Camera.main;
		foreach (CreatureScript target in Creatures)
		{
			if (Util.IsNull(target) || target.IsDead || ReferenceEquals(target, origin))
				continue;
			bool enemy = origin.IsEnemy(target);
			if (option.TracingType == CameraTracingType.MyTeam && enemy)
				continue;
			if ((option.TracingType == CameraTracingType.Enemy || option.TracingType == CameraTracingType.LookAheadToBattlePosition) && !enemy)
				continue;
			if (option.CheckIsInScreenFlag && camera != null)
			{
				Vector3 viewport = camera.WorldToViewportPoint(target.Position);
				if (viewport.z < 0f || viewport.x < 0f || viewport.x > 1f || viewport.y < 0f || viewport.y > 1f)
					continue;
			}
			float distance = CommonMath.GetDistance(origin, target);
			if (distance > maxDistance)
			{
				maxDistance = distance;
				farthest = target.Position;
			}
		}
		return farthest;
	}

	#endregion
}
