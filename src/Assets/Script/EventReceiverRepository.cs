/*
 * Routes event activations to receivers looked up by network ID, either at once or after a delay
 * that the caller's per-frame Update counts down. Add registers receivers by NetID, and Get looks
 * them up when an activation fires. Activate with a positive delay queues an entry in a linked
 * list; Update subtracts the elapsed time and fires and removes each entry that reaches zero.
 * Firing skips a missing trigger and an unknown or disabled receiver, and disables a DoOnce
 * receiver after it fires.
 */
using ServerLibrary.Packets;
using UnityEngine;
using System.Collections.Generic;

using NetID = ServerLibrary.Packets.NetID;
using Assets.Script.Engine;

namespace Assets.Script
{
	public class EventReceiverRepository
	{
		readonly Dictionary<NetID, IEventReceiver> m_eventReceivers = new Dictionary<NetID, IEventReceiver>();
		/// <summary>
		/// Pending activations in queue order. Update removes entries while walking the list, and a
		/// linked list lets it drop a node without shifting the others.
		/// </summary>
		readonly LinkedList<DelayedActivate> m_delayedActivates = new LinkedList<DelayedActivate> ();

		class DelayedActivate
		{
			public readonly CreatureScript Activator;
			public readonly GameObject Trigger;
			public readonly NetID ReceiverNetId;
			public readonly int EventIndex;

			float m_remainDelay;

			public DelayedActivate(CreatureScript activator, 
			                       GameObject trigger,
			                       NetID receiverNetId,
			                       int eventIndex,
			                       float delay)
			{
				Activator = activator;
				Trigger = trigger;
				ReceiverNetId = receiverNetId;
				EventIndex = eventIndex;

				m_remainDelay = delay;
			}

			/// <summary>
			/// Counts the delay down and reports when it reaches zero or below. For example, a
			/// delay of 0.5 with frames of 0.2 fires on the third call (0.3, 0.1, -0.1).
			/// </summary>
			public bool TimeToActivate(float deltaTime)
			{
				m_remainDelay -= deltaTime;

				return m_remainDelay <= 0.0f;
			}
		}

		public EventReceiverRepository()
		{
		}

		public void Add(IEventReceiver eventReceiver)
		{
			// A receiver with an invalid ID is skipped without a message. On a duplicate ID the
			// first registration is kept and the new one is dropped with a warning.
			if (eventReceiver.NetID == NetID.Invalid)
			{
				return;
			}

			if (m_eventReceivers.ContainsKey(eventReceiver.NetID))
			{
				Debug.LogWarning("The same EventReceiver net ID in scene. NetID: " + eventReceiver.NetID);
				return;
			}

			m_eventReceivers.Add(eventReceiver.NetID, eventReceiver);
		}

		public void Clear()
		{
			m_eventReceivers.Clear();
		}

		public void Update(float deltaTime)
		{
			if (m_delayedActivates.Count == 0)
			{
				return;
			}

			var	node = m_delayedActivates.First;
			while (node != null)
			{
				// Next is saved before the current node may be removed, because a removed node no
				// longer links to the rest of the list.
				var	nextNode = node.Next;
				DelayedActivate	delayedActivate = node.Value;
				if (delayedActivate.TimeToActivate(deltaTime))
				{
					ActivateImmidiate(delayedActivate.Activator,
					                  delayedActivate.Trigger,
					                  delayedActivate.ReceiverNetId,
					                  delayedActivate.EventIndex);
					m_delayedActivates.Remove(node);
				}
				node = nextNode;
			}
		}

		IEventReceiver Get(NetID netID)
		{
			if (netID == NetID.Invalid)
			{
				return null;
			}

			IEventReceiver value;
			if (!m_eventReceivers.TryGetValue(netID, out value))
			{
				Debug.LogWarning("Can not find EventReceiver Net ID. NetID: " + netID);
				return null;
			}

			return value;
		}

		public void Activate (CreatureScript activator, GameObject trigger, NetID receiverNetId, int eventIndex, float delay)
		{
			// A zero or negative delay fires within this call instead of waiting for the next
			// Update.
			if (delay <= 0.0f)
			{
				ActivateImmidiate (activator, trigger, receiverNetId, eventIndex);
				return;
			}

			DelayedActivate	delayedActivate = new DelayedActivate (
				activator, trigger, receiverNetId, eventIndex, delay);
			m_delayedActivates.AddLast (delayedActivate);
		}

		void ActivateImmidiate (CreatureScript activator, GameObject trigger, NetID receiverNetId, int eventIndex)
		{
			if (trigger == null)
			{
				return;
			}

			IEventReceiver value = Get (receiverNetId);

			if (Util.IsNull(value))
			{
				return;
			}

			if (value.Disabled)
			{
				return;
			}

			NetID	triggerNetId = NetID.Invalid;
			NetIDScript netIDScript = trigger.GetComponent<NetIDScript>();
			if (netIDScript != null)
			{
				triggerNetId = netIDScript.NetID;
			}

			if (Util.IsEditor)
			{
				string debugMessage = string.Format(
					"-- Event :: creature:{0}({1}) trigger:{2}({3}) receiver:{4}({5}) index:{6}", 
					activator.Name, activator.NetID, trigger.name,
					triggerNetId.RawValue, value.Name, receiverNetId.RawValue,
					eventIndex);
			}
			value.TriggerActivate (activator, trigger, eventIndex);
			// A DoOnce receiver is disabled after firing, so the Disabled check above rejects
			// every later activation.
			if (value.DoOnce)
			{
				value.Disabled = true;
			}
		}

		public void Remove(NetID netID)
		{
			m_eventReceivers.Remove(netID);
		}
	}
}
