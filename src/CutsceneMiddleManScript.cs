/*
 * Forwards a "Play Cutscene" trigger to one of two socket lists, choosing by the engine's
 * SkipCutScene flag. Normal play uses m_eventSockets and skipping uses m_eventSocketsWhenSkip. The
 * lists are exposed with labels through EventReceiverSocketArrays and compacted by
 * EventReceiverSocketsCleaning.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Engine;

public class CutsceneMiddleManScript : AbstractTriggerEventReceiver, IEventReceiverContainer 
{
	public bool m_skipCutScene;
	public EventReceiveSocket[] m_eventSockets = new EventReceiveSocket[0];
	public EventReceiveSocket[] m_eventSocketsWhenSkip = new EventReceiveSocket[0];

	protected override void AwakeImpl()
	{
	}

	public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
	{
		// This object, not the original trigger, is passed as the source, while the original
		// activator is kept.
		if(Engine.Instance.SkipCutScene)
		{
			foreach(var socket in this.m_eventSocketsWhenSkip)
			{
				socket.Activate(activator, this.gameObject);
			}
		}
		else
		{
			foreach(var socket in this.m_eventSockets)
			{
				socket.Activate(activator, this.gameObject);
			}
		}
	}

	protected override string[] GetEventNames() {
		return new string[]{"Play Cutscene"};
	}

	/// <summary>
	/// Yields both socket arrays with display labels, normal first and then skip.
	/// </summary>
	public IEnumerable<KeyValuePair<string, EventReceiveSocket[]>> EventReceiverSocketArrays
	{
		get
		{
			yield return new KeyValuePair<string, EventReceiveSocket[]>("Cuscene Event", m_eventSockets);
			yield return new KeyValuePair<string, EventReceiveSocket[]>("Cuscene Event When Skip", m_eventSocketsWhenSkip);
		}
	}

	public void EventReceiverSocketsCleaning()
	{
		// Null arrays are skipped, and each non-null array is replaced with the result of
		// EventReceiverSocketsCleaner.Cleaning.
		if (this.m_eventSockets != null)
		{
			this.m_eventSockets = EventReceiverSocketsCleaner.Cleaning(this.m_eventSockets);
		}

		if (this.m_eventSocketsWhenSkip != null)
		{
			this.m_eventSocketsWhenSkip = EventReceiverSocketsCleaner.Cleaning(this.m_eventSocketsWhenSkip);
		}
	}
}
