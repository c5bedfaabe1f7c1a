/*
 * A serializable link from one receiver to another by raw net id, holding event indices and delays
 * for activating and deactivating the target. Both calls forward to the engine's
 * EventReceiverRepository. The constructor defaults to index 0 for activation and 1 for
 * deactivation, matching receivers whose first event name starts and second stops.
 */
using System;
using UnityEngine;

[Serializable]
public class EventReceiveSocket : PropertyAttribute
{
	public int m_receiverNetID;

	public int m_activateEventIndex;

	public int m_deactivateEventIndex;

	public float m_activateDelay;

	public float m_deActivateDelay;

	public EventReceiveSocket(ServerLibrary.Packets.NetID receiverNetID)
	{
		this.m_receiverNetID = receiverNetID.RawValue;
		this.m_activateEventIndex = 0;
		this.m_deactivateEventIndex = 1;
	}

	public void Activate(Assets.Script.Engine.CreatureScript activator, GameObject trigger)
	{
		ServerLibrary.Packets.NetID netID = new ServerLibrary.Packets.NetID(this.m_receiverNetID);
		// An invalid or zero id means the socket is unset, so nothing is sent.
		if (netID == ServerLibrary.Packets.NetID.Invalid || netID.RawValue == 0)
		{
			return;
		}
		Assets.Script.Engine.Engine.Instance.EventReceiverRepository.Activate(activator, trigger, netID, this.m_activateEventIndex, this.m_activateDelay);
	}

	public void DeActivate(Assets.Script.Engine.CreatureScript activator, GameObject trigger)
	{
		ServerLibrary.Packets.NetID netID = new ServerLibrary.Packets.NetID(this.m_receiverNetID);
		if (netID == ServerLibrary.Packets.NetID.Invalid || netID.RawValue == 0)
		{
			return;
		}
		// Deactivation also goes through the repository's Activate; only the event index and delay
		// differ.
		Assets.Script.Engine.Engine.Instance.EventReceiverRepository.Activate(activator, trigger, netID, this.m_deactivateEventIndex, this.m_deActivateDelay);
	}
}
