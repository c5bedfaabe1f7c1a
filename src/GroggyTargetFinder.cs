using System.Collections.Generic;
using Assets.Script.Engine;

/// <summary>
/// The player's look-out for an enemy it can finish with a groggy skill or ride: every frame
/// (Process) it takes the nearest enemy in reach that is groggy, and Get hands it over with its
/// groggy type.
/// </summary>
public class GroggyTargetFinder
{
	private readonly CreatureScript m_creature;
	private CreatureScript m_target;
	private GroggyType m_groggyType = GroggyType.None;

	public GroggyTargetFinder(CreatureScript creature)
	{
		m_creature = creature;
	}

	public void Process()
	{
		m_target = null;
		m_groggyType = GroggyType.None;

		float minDistance = float.MaxValue;
		foreach (GroggyType groggyType in new[] { GroggyType.GroggyDown, GroggyType.Groggy, GroggyType.GroggyRidable })
		{
			List<CreatureScript> targets = TargetFinder.GetGroggyTargets(m_creature, groggyType);
			foreach (CreatureScript target in targets)
			{
				float distance = CommonMath.GetDistance(m_creature, target);
				if (distance < minDistance)
				{
					minDistance = distance;
					m_target = target;
					m_groggyType = groggyType;
				}
			}
		}
	}

	/// <summary>
	/// False, with a null target and GroggyType.None, when no groggy enemy is in reach.
	/// </summary>
	public bool Get(out CreatureScript target, out GroggyType groggyType)
	{
		if (Util.IsNull(m_target) || m_target.IsDead || m_target.GroggyType != m_groggyType)
		{
			m_target = null;
			m_groggyType = GroggyType.None;
		}
		target = m_target;
		groggyType = m_groggyType;
		return target != null;
	}
}
