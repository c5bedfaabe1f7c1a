/*
 * Kills each configured creature after its own delay when the killCreature event arrives. Each
 * element gets a new GameObject with a DelayedTargetActivator, which is given the delay, the
 * target and a callback that calls Die on the target.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;

public class KillCreatureEventReceiver : AbstractTriggerEventReceiver 
{
	private const string KillCreatureEventName = "killCreature";

	[Serializable]
	public class Element 
    {
		public float m_delay = 0.0f;
        public CreatureScript m_target = null;
	}

	public bool m_killRecording = false;
	public Element[] m_elements = new Element[0];

	protected override string[] GetEventNames() {
		return new string[1] { KillCreatureEventName };
	}

	protected override void AwakeImpl()
	{
	}

	public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex) 
    {
		if (EventNames[eventIndex] == KillCreatureEventName)
        {
			for (int i = 0; i < m_elements.Length; ++i) 
            {
				Element e = m_elements[i];
				// The callback checks the resolved target again with Util.IsNull, so a creature
				// that is gone by the time the delay ends is skipped.
				Action<ITarget> action = (t) => 
				{
					CreatureScript c = t as CreatureScript;
					if (!Util.IsNull(c))
					{
						c.Die(DefeatType.None, null, m_killRecording, true, true);
					}
				};

				// A separate host object per element lets each delay run on its own timer.
				GameObject activatorObject = new GameObject("killCreature_activator"); 
                DelayedTargetActivator delayedTargetActivator = activatorObject.AddComponent<DelayedTargetActivator>();
				delayedTargetActivator.Play(e.m_delay, e.m_target, action);
			}
		}
	}
}
