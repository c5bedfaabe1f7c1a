/*
 * Plays scripted acting on creatures when a trigger fires. Each Element names a creature (the
 * player, an assigned creature, or one looked up by NetID), a delay, animations and acting
 * options. On "start", each element gets its own DelayedTargetActivator that calls Acting on the
 * creature after the element's delay. On "abort", the same targets and delays are used, and any
 * creature still in the Acting state is cross-faded off and forced into its null state.
 */
using System;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Engine;
using Assets.Script.Common;

public class CreatureCutSceneEventReceiver : AbstractTriggerEventReceiver
{
	
	[Serializable]
	public class Element
	{
		public float delay;
		
		public bool m_isMySelf = false;
		[When("m_isMySelf", false)]
		public CreatureScript target;
		[When("m_isMySelf", false)]
		public int lockNetID = NetID.Invalid.RawValue;
		
		public bool m_multipleAnimation = false;
		[When("m_multipleAnimation", false)]
		public string animationName;
		[When("m_multipleAnimation", true)]
		public string[] animationNames;
		
		public bool m_forceLifeTime;
		[When("m_forceLifeTime", true)]
		public float m_lifeTime = 1f;
		
		public float m_moveSpeedPerSec;
		
		public DummyTargetScript m_transformTarget;
		public bool m_restoreTransform;
		public bool m_pinRotation;
		[When("m_pinRotation", true)]
		public float m_pinRotationAngle;
		public Turn m_navAgentStateOnActing;
		public Turn m_navAgentStateOnEnd;
		public bool m_haltUserControl;
		public bool m_haltBattle;
		public bool m_noDamage;
		public bool m_stopQuake = true;
		public bool m_characterMarkEnabled = true;
		public bool m_characterSpeechBubbleEnabled = true;
		public bool m_enableAvodiance = true;
		public bool m_animationCrossFade = true;
		public bool m_hideEternalEffect;
		
		public string[] AnimationNames
		{
			get
			{
				// In single-animation mode the one name is wrapped in a new array, so callers
				// always get an array.
				if (m_multipleAnimation)
				{
					return animationNames;
				}
				else
				{
					return new string[] { animationName };
				}
			}
		}
	}

	private const string StartEventName = "start";
	private const string AbortEventName = "abort";

	/// <summary>
	/// Starts empty, so a receiver with no elements does nothing on either event.
	/// </summary>
	public Element[] m_elements = new Element[0];

	protected override void AwakeImpl()
	{
	}

	public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
	{
		if (EventNames[eventIndex] == StartEventName)
		{
			for (int i = 0; i < m_elements.Length; ++i)
			{
				Element event0 = m_elements[i];
				// Falls back to the NetID lookup when the chosen creature is null, including when
				// m_isMySelf is set and there is no player.
				CreatureScript target = event0.m_isMySelf ? Engine.Instance.Player : event0.target;
				if(Util.IsNull(target))
				{
					target = Engine.Instance.CreatureRepository.Get(new NetID(event0.lockNetID));
				}
				// event0 is declared fresh in each loop pass, so each delayed closure acts on its
				// own element.
				System.Action<ITarget> actionCutscene = (t) =>
				{
					var c = t as CreatureScript;
					// The target is checked again when the delay ends, because the creature may be
					// gone by then.
					if (!Util.IsNull(c))
					{
						c.Acting
						(
							event0.AnimationNames,
							event0.m_forceLifeTime,
							event0.m_lifeTime,
							event0.m_transformTarget,
							event0.m_moveSpeedPerSec,
							event0.m_pinRotation,
							event0.m_pinRotationAngle,
							event0.m_restoreTransform,
							event0.m_navAgentStateOnActing,
							event0.m_navAgentStateOnEnd,
							true,
							event0.m_haltUserControl,
							event0.m_haltBattle,
							event0.m_noDamage,
							event0.m_stopQuake,
							event0.m_characterMarkEnabled,
							event0.m_characterSpeechBubbleEnabled,
							event0.m_enableAvodiance,
							event0.m_animationCrossFade,
							event0.m_hideEternalEffect
						);
					}
				};
				var go = new GameObject("cutscene_activator");
				var del = go.AddComponent<DelayedTargetActivator>();
				del.Play(event0.delay, target, actionCutscene);
			}

		}
		else if (EventNames[eventIndex] == AbortEventName)
		{
			foreach (var event0 in m_elements)
			{
				CreatureScript target = event0.m_isMySelf ? Engine.Instance.Player : event0.target;
				if(Util.IsNull(target))
				{
					target = Engine.Instance.CreatureRepository.Get(new NetID(event0.lockNetID));
				}
				// The abort is delayed by each element's own delay too, not applied at once.
				System.Action<ITarget> actionCutscene = (t) =>
				{
					var c = t as CreatureScript;
					if(!Util.IsNull(c))
					{
						// Only creatures still acting are stopped, so creatures that have finished
						// or were never started are left alone.
						if(c.CurrentStateType == CreatureStateType.Acting)
						{
							c.CrossFadeOffOnce();
							c.ForceNullState();
						}
					}
				};
				var go = new GameObject("cutscene_activator");
				var del = go.AddComponent<DelayedTargetActivator>();
				del.Play(event0.delay, target, actionCutscene);
			}
		}
	}

	protected override string[] GetEventNames()
	{
		return new string[] { StartEventName, AbortEventName };
	}
}
