/*
 * Switches a creature's combat AI to m_combatAI on any trigger event. The creature is the assigned
 * m_target, or otherwise the CreatureScript on this object.
 */
using UnityEngine;
using Assets.Script.Engine;
using Assets.Script.Common;

public class ChangeAIEventReciever : AbstractTriggerEventReceiver {
	public int m_aiTableID;
	public NormalCombatAIType m_combatAI;
	private CreatureScript m_creature;
	public CreatureScript m_target;

	protected override void AwakeImpl()
	{
		// The creature is resolved once in Awake, so assigning m_target afterwards has no effect.
		if(m_target != null)
		{
			m_creature = m_target;
		}
		else
		{
			m_creature = gameObject.GetComponent<CreatureScript>();
		}
	}

	public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
	{
		m_creature.InitAI(m_combatAI);
	}

	protected override string[] GetEventNames() {
		return new string[] { "Change AI" };
	}
}
