using Assets.Script.Common;
using Assets.Script.Engine;
using UnityEngine;

/// <summary>
/// Gives a creature's AI the one target the stage set on it (m_target); once that target is gone
/// or dead the AI goes back to finding targets itself.
/// </summary>
public class TheTargetScript : MonoBehaviour, IAITargetFinder
{
	public CreatureScript m_target;

	private CreatureScript m_owner;

	public void SetOwner(CreatureScript owner)
	{
		m_owner = owner;
	}

	public ITarget Target
	{
		get
		{
			if (Util.IsNull(m_target) || m_target.IsDead)
				return null;
			return m_target;
		}
		set { m_target = value as CreatureScript; }
	}

	public void Process(float elapsedTime)
	{
	}

	public bool ShouldChangeTargetFinder()
	{
		return Target == null;
	}

	public ITarget FindTargetCore(bool attackCoreOnly) { return Target; }
	public ITarget FindTargetImmediately(bool considerPrevTarget) { return Target; }
	public ITarget FindTargetPlayerFirst() { return Target; }
	public ITarget FindTargetOnlyPlayer() { return Target; }
	public ITarget FindTarget(bool considerPrevTarget) { return Target; }
	public ITarget FindTarget(Vector3 origin, float searchRange) { return Target; }
	public ITarget FindTargetAroundCreature(CreatureScript master) { return Target; }

	public void ClearPreviousTarget()
	{
		m_target = null;
	}

	public void ClearPreviousTarget(ITarget target)
	{
		if (target == Target)
			m_target = null;
	}
}
