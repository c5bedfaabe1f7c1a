/*
 * Toggles combat and UI flags on a creature by event index. The creature is this object's
 * CreatureScript, or the player when m_targetIsPC is set. The indices follow the order of the
 * names returned by GetEventNames. The attack-speed bonus is held as a disposable handle so that
 * it can be replaced or rolled back.
 */
using UnityEngine;
using Assets.Script.Engine;

public class CreatureStateEventRecieverScript : AbstractTriggerEventReceiver {
	private CreatureScript m_creature;
	private IAttachValueHandle m_attackSpeedHandle;
	public bool m_targetIsPC;
	public float m_attackSpeedIncreasePercent;

	protected override void AwakeImpl()
	{
		m_creature = gameObject.GetComponent<CreatureScript>();
	}

	public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
	{
		// This overwrites the cached creature on every activation, so the player stays the target
		// afterwards.
		if(m_targetIsPC)
		{
			m_creature = Engine.Instance.Player;
		}
		
		if (m_creature == null)
		{
			return;
		}
		
		// Case numbers must match the positions in GetEventNames. Reordering either one changes
		// which action a trigger runs.
		switch(eventIndex)
		{
			case 0:
				m_creature.DisableCounterAttack = true;
				break;
			
			case 1:
				m_creature.DisableCounterAttack = false;
				break;
			
			case 2:
				// The previous bonus is disposed first, so repeated "Change Attack Speed" events
				// replace the bonus rather than stack.
				if(m_attackSpeedHandle != null)
				{
					m_attackSpeedHandle.Dispose();
					m_attackSpeedHandle = null;
				}
				m_attackSpeedHandle = m_creature.Stat.AttackSpeed.AddFloatPercent(m_attackSpeedIncreasePercent);
				break;
			
			case 3:
				// Rolling back with no active bonus does nothing.
				if(m_attackSpeedHandle != null)
				{
					m_attackSpeedHandle.Dispose();
					m_attackSpeedHandle = null;
				}
				break;
			
			case 4:
				m_creature.ActivateFightAI();
				break;
			
			case 5:
				m_creature.Dismiss(0f);
				break;
			
			case 6:
				m_creature.IsDead = true;
				break;
			
			case 7:
				m_creature.ShouldShowHpGauge = true;
				break;
			
			case 8:
				m_creature.ShouldShowHpGauge = false;
				break;
			
			case 9:
				m_creature.HideIndicator = false;
				break;
			
			case 10:
				m_creature.HideIndicator = true;
				break;
			
			case 11:
				m_creature.DisableAvoid = true;
				break;
			
			case 12:
				m_creature.DisableAvoid = false;
				break;
			
			case 13:
				m_creature.AlwaysCounterAttack = true;
				break;
			
			case 14:
				m_creature.AlwaysCounterAttack = false;
				break;
			
			case 15:
				m_creature.CommandSkillManager.AlwaysNormalCommandSkillUsable = true;
				break;
			
			case 16:
				m_creature.CommandSkillManager.AlwaysNormalCommandSkillUsable = false;
				break;
			
			case 17:
				m_creature.CommandSkillManager.AlwaysGuardCommandSkillUsable = true;
				break;
			
			case 18:
				m_creature.CommandSkillManager.AlwaysGuardCommandSkillUsable = false;
				break;
		}
	}

	protected override string[] GetEventNames() {
		// The order of these names is the index used by the switch in TriggerActivate.
		return new string[] {
			"Disable Counter Attack",
			"Enable Counter Attack",
			"Change Attack Speed",
			"Roll Back Attack Speed",
			"Activate Fight AI",
			"Dismiss",
			"Set Dead",
			"Show HP Guage",
			"Hide HP Guage",
			"Show Indicator",
			"Hide Indicator",
			"Disable Avoid",
			"Enable Avoid",
			"Always Counter Attack",
			"Release Counter Attack",
			"Always  Normal Commandskill Button",
			"Release Normal Commandskill Button",
			"Always  Guard Commandskill Button",
			"Release Guard Commandskill Button"
		};
	}
}
