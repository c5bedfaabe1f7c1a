using Assets.Script.Common;
using Assets.Script.Engine;
using UnityEngine;

/// <summary>
/// The target of a guild war tank: the enemy gate it drives at. While paused (its team has lost
/// the relic) it has no target and stands. As the tank AI's target finder it always gives that
/// target.
/// </summary>
public class TankTargetScript : MonoBehaviour, IAITargetFinder
{
	private ITarget m_target;

	public bool Pause { get; set; }

	public ITarget Target
	{
		get
		{
			if (Pause || Util.IsNull(m_target) || m_target.IsDead)
				return null;
			return m_target;
		}
		set { m_target = value; }
	}

	public void Process(float elapsedTime)
	{
	}

	public bool ShouldChangeTargetFinder()
	{
		return false;
	}

	public ITarget FindTargetCore(bool attackCoreOnly) { return Target; }
	public ITarget FindTargetImmediately(bool considerPrevTarget) { return Target; }
	public ITarget FindTargetPlayerFirst() { return Target; }
	public ITarget FindTargetOnlyPlayer() { return Target; }
	public ITarget FindTarget(bool considerPrevTarget) { return Target; }
	public ITarget FindTarget(Vector3 origin, float searchRange) { return Target; }
	public ITarget FindTargetAroundCreature(CreatureScript master) { return Target; }

	/// <summary>
	/// The tank's target is given by the battle, not forgotten by the AI.
	/// </summary>
	public void ClearPreviousTarget()
	{
	}

	public void ClearPreviousTarget(ITarget target)
	{
	}
}
