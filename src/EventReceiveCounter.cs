/*
 * Acts as an AND gate over the event names in m_events: each received event marks its flag. Once
 * every flag is set, all sockets in m_socekts fire. Flags are never cleared, so after completion
 * each further event fires the sockets again.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Engine;

public class EventReceiveCounter : AbstractTriggerEventReceiver, IEventReceiverContainer
{
	public string[] m_events;

	public EventReceiveSocket[] m_socekts = new EventReceiveSocket[0];

	private bool[] m_invocked;

	public IEnumerable<KeyValuePair<string, EventReceiveSocket[]>> EventReceiverSocketArrays
	{
		get
		{
			// Exposes the sockets under a single label for code that enumerates a container's
			// socket arrays.
			yield return new KeyValuePair<string, EventReceiveSocket[]>("EventReceiveCounter", this.m_socekts);
		}
	}

	public bool[] Invocked
	{
		get
		{
			return this.m_invocked;
		}
	}

	protected override void AwakeImpl()
	{
		// One flag per configured event, indexed like EventNames.
		this.m_invocked = new bool[this.m_events.Length];
	}

	public override void TriggerActivate(Assets.Script.Engine.CreatureScript activator, GameObject trigger, int eventIndex)
	{
		this.m_invocked[eventIndex] = true;
		bool[] invocked = this.m_invocked;
		for (int i = 0; i < invocked.Length; i++)
		{
			// Any unreceived event stops here without firing.
			if (!invocked[i])
			{
				return;
			}
		}
		for (int j = 0; j < this.m_socekts.Length; j++)
		{
			this.m_socekts[j].Activate(activator, trigger);
		}
	}

	protected override string[] GetEventNames()
	{
		return this.m_events;
	}

	public void EventReceiverSocketsCleaning()
	{
		if (this.m_socekts == null)
		{
			return;
		}
		// The cleaned array replaces the stored one.
		this.m_socekts = EventReceiverSocketsCleaner.Cleaning(this.m_socekts);
	}
}
