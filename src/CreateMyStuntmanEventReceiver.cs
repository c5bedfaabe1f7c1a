/*
 * Creates one stuntman copy of the local player at this object's position and rotation on
 * "create", and removes it on "delete". m_creature holds the only reference.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Engine;
using Assets.Script.Common;
using ServerLibrary.Packets;

public class CreateMyStuntmanEventReceiver : AbstractTriggerEventReceiver
{
	private const string CreateEventName = "create";
	private const string DeleteEventName = "delete";

	private CreatureScript m_creature;

	protected override void AwakeImpl()
	{
	}

	public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
	{
		if (EventNames[eventIndex] == CreateEventName)
		{
			// Only one stuntman can exist per receiver, so repeated creates are ignored.
			if (m_creature != null)
			{
				return;
			}

			m_creature = Engine.CreateStuntmanCreature(Engine.Instance.PlayerInfo, transform.position,
				transform.rotation, true);
		}
		else if (EventNames[eventIndex] == DeleteEventName)
		{

			if (m_creature == null)
			{
				return;
			}

			// It is taken out of the repository before being destroyed, and the reference is
			// cleared so a later create can make a new one.
			Engine.Instance.CreatureRepository.Remove(m_creature.NetID);
			m_creature.DestroyNow(true);
			m_creature = null;
		}
	}

	protected override string[] GetEventNames()
	{
		return new string[] { CreateEventName, DeleteEventName };
	}
}
