/*
 * Runs a scripted sequence of creature actions, one StateElement after another, once a trigger
 * event starts it. Event 0 calls Init, which picks the creature (the player, m_target, or a
 * CreatureScript on this object) and registers this script with it; event 1 stops the run. Each
 * frame Update drives the current element: DoIt issues its command, the per-state checks decide
 * when it is complete, and the index then advances. After the last element the final rotation and
 * position settings are applied, and Stop returns the creature to Stand and fires the end receive
 * sockets.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Assets.Script.Common;
using Assets.Script.Engine;

/// <summary>
/// One step of the program; which fields matter depends on m_state, as read by DoIt and the
/// completion checks in Update.
/// </summary>
[System.Serializable]
public class StateElement
{
	public ProgramableState m_state;
	public float m_time;
	public float m_approachDistanceToTarget;
	public int m_skillIndex;
	public int m_attackConmboCount;
	public string m_actionAnimation;
	public bool m_isActingAnimationLoop;

	// Rotation
	public Transform m_rotationTarget;
	public bool m_rotationTargetIsPC;

	// Position
	public Transform m_positionTarget;

	// groggy
	public CreatureScript m_groggyTarget;
	public bool m_isGroggyTargetIsPC;
	
	public bool m_walk;

	public bool m_hideUI;

	/// <summary>
	/// Set by DoIt when the step is issued; for attack-like steps it holds the result of the attack
	/// or skill call, so a failed call leaves it false and the step is issued again next frame.
	/// </summary>
	public bool DidIt { get;set; }

	/// <summary>
	/// With m_isGroggyTargetIsPC set, the player is used and m_groggyTarget is ignored.
	/// </summary>
	public ITarget GroggyTarget
	{
		get 
		{
			if (m_isGroggyTargetIsPC)
			{
				return Engine.Instance.Player;
			}

			return m_groggyTarget;
		}
	}
}

public class CreatureStateProgramScript : AbstractTriggerEventReceiver, IEventReceiverContainer
{
	/// <summary>
	/// The order matters: TriggerActivate treats index 0 as start and index 1 as stop.
	/// </summary>
	private readonly string[] m_eventNames = 
	{
		"Start State Program",
		"Stop State Program",
	};	
	public bool IsDoing { get; private set; }

	public bool m_isPlayer;
	public CreatureScript m_target;
	
	public StateElement[] m_elements;

	CreatureScript m_creature;

	/// <summary>
	/// Once set, by Stop or by the creature dying or going missing, Init refuses to start again, so
	/// a component runs its program at most once.
	/// </summary>
	bool m_isOver;

	int m_index;
	float m_elapsedTime = 0;

	/// <summary>
	/// The m_last fields and the flags below are applied only after the final element completes.
	/// </summary>
	public Transform m_lastRotationTarget;
	public bool m_lastRotationTargetIsPC;
	public Transform m_lastPositionTarget;
    public bool m_shouldRestorePosition;	// 마지막 위치가 자신의 원래 위치로 되돌림
	public bool m_endCrossFadeOffOnce;		// 마지막 상태에서 마지막에 Crossfade On/Off가 일어나도록
	public bool m_dismissStand;		// 마지막 상태에서 stand 확인

	/// <summary>
	/// Taken on the first frame the program actually acts, after any spawn state, and used when
	/// m_shouldRestorePosition is set.
	/// </summary>
	private Vector3 m_restorePosition;
	private bool m_positionBackuped;

	public EventReceiveSocket[] m_endReceiveSockets = new EventReceiveSocket[0];

	protected override void AwakeImpl()
	{
	}

	/// <summary>
	/// Returns true only when a creature was found and told about this program; the player takes
	/// precedence over m_target, which takes precedence over a component on this object.
	/// </summary>
	bool Init()
	{
		if (m_isOver == true)
		{
			Debug.LogError("State Program is already over : " + NetID);
			return false;
		}

		if (m_isPlayer)
		{
			m_creature = Engine.Instance.Player;
		}
		else if (m_target != null)
		{
			m_creature = m_target;
		}
		else
		{
			m_creature = gameObject.GetComponent<CreatureScript>();

			if (Util.IsNull(m_creature))
			{
				Debug.LogError("Creature not found for CreatureStateProgramScript : " + NetID);
				return false;
			}
		}

		if (Util.IsNull(m_creature) == false)
		{
			m_creature.SetStateProgramScript(this);
			return true;
		}

		return false;
	}

	public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
	{
		switch (eventIndex)
		{
			case 0: // "Start State Program"
				if (Init())
				{
					IsDoing = true;
				}
				break;
			case 1: // "Stop State Program"
				Stop();
				break;
			default:
				break;
		}
	}

	protected override string[] GetEventNames()
	{
		return m_eventNames;
	}

	void Update()
	{
		if (IsDoing == false)
		{
			return;
		}

		if (m_isOver == true)
		{
			return;
		}

		// A dead or missing creature ends the program without calling Stop, so no Stand and no end
		// sockets.
		if (Util.IsNull(m_creature) || m_creature.IsDead)
		{
			m_isOver = true;
			return;
		}

		// With no elements the program stays active but does nothing.
		if (m_elements.Length == 0)
		{
			return;
		}

		// Nothing runs while the creature is still spawning, so the restore position is taken
		// after the spawn.
		if (m_creature.CurrentStateType == CreatureStateType.Spawn ||
			m_creature.CurrentStateType == CreatureStateType.ClimbingSpawn)
		{
			return;
		}

		if (m_positionBackuped == false)
		{		
			m_positionBackuped = true;
            m_restorePosition = m_creature.Position;
		}

		bool canGoNext = false;
		bool isTerminable = false;

		// A step already issued is checked for completion: canGoNext stops DoIt from being called
		// again, and isTerminable moves on to the next element.
		if (m_elements[m_index].DidIt == true)
		{
			switch (m_elements[m_index].m_state)
			{
				// Attack-like steps finish as soon as the creature leaves the Attack state.
				case ProgramableState.Attack:
				case ProgramableState.GuardCounterAttack:
				case ProgramableState.GroggyAttack:
				case ProgramableState.GroggyDownAttack:
					if (m_creature.CurrentStateType == CreatureStateType.Attack)
					{
						return;
					}
					else
					{
						canGoNext = true;
						isTerminable = true;
					}
					break;
				
				case ProgramableState.Acting:
					if (m_creature.CurrentStateType == CreatureStateType.Acting)
					{
						return;
					}
					else
					{
						canGoNext = true;
						isTerminable = true;
					}
					break;
				
				case ProgramableState.Approach:
				case ProgramableState.RunToRotationTarget:
					// Example: with m_approachDistanceToTarget 2 and no target, GetDistance
					// returns 0, and 0 < 2 completes the step at once; until it is close enough,
					// DoIt is called again so the movement direction is recalculated every frame.
					if (GetDistance(m_elements[m_index]) < m_elements[m_index].m_approachDistanceToTarget)
					{
						canGoNext = true;
						isTerminable = true;
					}
					break;
				
				// Guarding is started once and kept for m_time seconds.
				case ProgramableState.Guard:
					canGoNext = true;
					isTerminable = CheckTimeOver();
					break;
				
				// Stand, Run and Walk are issued again each frame until m_time has passed.
				default:
					isTerminable = CheckTimeOver();
					break;
			}
		}
		else
		{
			// A step not yet issued first ends any guard left from the previous step.
			if (m_creature.IsGuarding == true)
			{
				m_creature.GuardEnd(true);
			}
		}

		if (canGoNext == false)
		{
			DoIt();
		}

		if (isTerminable == true)
		{
			m_elapsedTime = 0;
			m_index++;
		}

		// Rotation is taken from the position before the final move; when both a last position
		// target and restore are set, the restore is written last and wins.
		if (m_index >= m_elements.Length)
		{
			if (m_lastRotationTarget != null)
			{
				float rotY = CommonMath.GetRotationY(m_creature.Position, m_lastRotationTarget.position);
				m_creature.InputRotationY = rotY;
				m_creature.RotationY = rotY;
			}
			else if (m_lastRotationTargetIsPC)
			{
				float rotY = CommonMath.GetRotationY(m_creature, Engine.Instance.Player);
				m_creature.InputRotationY = rotY;
				m_creature.RotationY = rotY;
			}

			if (m_lastPositionTarget != null)
			{
				m_creature.Position = m_creature.GetValidPosition(m_lastPositionTarget.position);
			}
			
			if (m_shouldRestorePosition)
			{
				m_creature.Position = m_restorePosition;
			}
			
			Stop();

			if (m_dismissStand)
			{
				m_creature.DismissStand();
			}
		}
	}

	/// <summary>
	/// Adds one frame of DeltaTime and reports true once m_time is reached, resetting the timer.
	/// Example: m_time 1 with 0.25 per frame reports true on the fourth call.
	/// </summary>
	bool CheckTimeOver()
	{
		m_elapsedTime += Engine.Instance.DeltaTime;
		
		if (m_elapsedTime >= m_elements[m_index].m_time)
		{
			m_elapsedTime = 0;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Marks the program over before anything else, so a missing creature still stops it; the end
	/// sockets only fire when a creature exists.
	/// </summary>
	private void Stop()
	{
		m_isOver = true;
		IsDoing = false;

		if (Util.IsNull(m_creature))
		{
			return;
		}
		
		if (m_creature.CurrentStateType != CreatureStateType.Stand)
		{
			m_creature.Stand();
		}

		SendEndReceiveSockets();
	}

	/// <summary>
	/// Issues the current element's command to the creature; Update may call it many times for the
	/// same element.
	/// </summary>
	void DoIt()
	{	
		StateElement curElement = m_elements[m_index];

		// The warp happens only on the first call for an element, so repeated calls do not pull
		// the creature back.
		if (curElement.DidIt == false)
		{
			SetPosition(curElement);
		}

		curElement.DidIt = true;
		
		switch (curElement.m_state)
		{
			case ProgramableState.Stand:
				m_creature.Stand(GetRotationY(curElement), true);
			break;

			case ProgramableState.Run:
			case ProgramableState.Approach:
				m_creature.MoveDirection(CommonMath.RotateToVec2(GetRotationY(curElement)), !curElement.m_walk);
				break;

			case ProgramableState.Walk:
				m_creature.MoveDirection(CommonMath.RotateToVec2(GetRotationY(curElement)), false);
				break;
				
			case ProgramableState.RunToRotationTarget:
				// Uses the player's position only when no rotation target is set and the PC flag
				// is on; reaching the target sets the timer to m_time.
				Vector3 runTarget = (Util.IsNull(curElement.m_rotationTarget) && curElement.m_rotationTargetIsPC) ? Engine.Instance.Player.Position : curElement.m_rotationTarget.position;
				m_creature.MoveToPosition(runTarget, true, () =>
				                          {
					m_elapsedTime = curElement.m_time;
				});
				break;
				
			case ProgramableState.Attack:
			{
				float rotY = GetRotationY(curElement);
				m_creature.InputRotationY = rotY;
				m_creature.RotationY = rotY;

				// A skill index of -1 means a normal attack using the combo count.
				if (curElement.m_skillIndex == -1)
				{
					curElement.DidIt = m_creature.Attack(curElement.m_attackConmboCount);
				}
				else
				{
					curElement.DidIt = m_creature.Skill(curElement.m_skillIndex, CombatButtonType.None);
				}

				// The change is made on the element object itself, so it remains after the step.
				curElement.m_time = float.MaxValue;
			}
			break;

			case ProgramableState.GuardCounterAttack:
			{
				float rotY = GetRotationY(curElement);
				m_creature.GuardCounter(rotY, null);
				curElement.m_time = float.MaxValue;

			}
			break;

			case ProgramableState.GroggyAttack:
			{
				float rotY = GetRotationY(curElement);
				m_creature.InputRotationY = rotY;
				m_creature.RotationY = rotY;
				ITarget groggyTarget = curElement.GroggyTarget;
				curElement.DidIt = m_creature.Skill(m_creature.ButtonMapping.Groggy, CombatButtonType.Action, -1, groggyTarget);
				curElement.m_time = float.MaxValue;
			}
			break;

			case ProgramableState.GroggyDownAttack:
			{
				float rotY = GetRotationY(curElement);
				m_creature.InputRotationY = rotY;
				m_creature.RotationY = rotY;
				ITarget groggyTarget = curElement.GroggyTarget;
				curElement.DidIt = m_creature.Skill(m_creature.ButtonMapping.GroggyDown, CombatButtonType.Action, -1, groggyTarget);
				curElement.m_time = float.MaxValue;
			}
			break;

			case ProgramableState.Acting:
			{
				float rotY = GetRotationY(curElement);
				m_creature.InputRotationY = rotY;
				m_creature.RotationY = rotY;

				// Plays m_actionAnimation, looping when m_isActingAnimationLoop is set; the step
				// then ends when the creature leaves Acting.
				m_creature.Acting(curElement.m_actionAnimation, false, 0, null, 0, false, 0, false, Turn.NotChange, Turn.NotChange, true, false, false, false, false, true, true, true, true, false, null, false, curElement.m_isActingAnimationLoop);

				curElement.m_time = float.MaxValue;
			}
			break;

			case ProgramableState.Guard:
			{
				m_creature.GuardStart();
			}
			break;
 		}

		// 마지막에서 Crossfade Off 확인
		if (IsLast() && m_endCrossFadeOffOnce)
		{
			m_creature.NextStateCrossFadeOff();
		}

		// Applied on every call, so each element decides whether the interactive UI is hidden
		// while it runs.
		Engine.Instance.HideInteractiveUI = curElement.m_hideUI;
	}

	private bool IsLast()
	{
		return m_index == m_elements.Length - 1;
	}

	private void SetPosition(StateElement curElement)
	{
		if (Util.IsNull(curElement.m_positionTarget) == false)
		{
			m_creature.Warp(curElement.m_positionTarget.position);
		}
	}

	/// <summary>
	/// A rotation target wins over the PC flag; with neither, or with no player, the creature keeps
	/// its current facing.
	/// </summary>
	private float GetRotationY(StateElement curElement)
	{
		if (Util.IsNull(curElement.m_rotationTarget) == false)
		{
			return CommonMath.GetRotationY(m_creature.Position, curElement.m_rotationTarget.position);
		}
		else if (curElement.m_rotationTargetIsPC)
		{
			if (Util.IsNull(Engine.Instance.Player))
			{
				return m_creature.RotationY;
			}

			return CommonMath.GetRotationY(m_creature, Engine.Instance.Player);
		}

		return m_creature.RotationY;
	}

	/// <summary>
	/// Returns 0 when there is nothing to measure against, which makes an approach step complete at
	/// once for any positive approach distance.
	/// </summary>
	private float GetDistance(StateElement curElement)
	{
		if (Util.IsNull(curElement.m_rotationTarget) == false)
		{
			return CommonMath.GetDistance(m_creature.Position, curElement.m_rotationTarget.position);
		}
		else if (curElement.m_rotationTargetIsPC)
		{
			if (Util.IsNull(Engine.Instance.Player))
			{
				return 0;
			}

			return CommonMath.GetDistance(m_creature, Engine.Instance.Player);
		}

		return 0;
	}

	public void SendEndReceiveSockets()
	{
		for (int i = 0; i < m_endReceiveSockets.Length; ++i)
		{
			m_endReceiveSockets[i].Activate(m_creature, gameObject);
		}
	}

	/// <summary>
	/// Exposes the end sockets under the label "End Receive Sockets" through
	/// IEventReceiverContainer.
	/// </summary>
	public IEnumerable<KeyValuePair<string, EventReceiveSocket[]>> EventReceiverSocketArrays
	{
		get
		{
			yield return new KeyValuePair<string, EventReceiveSocket[]>("End Receive Sockets", m_endReceiveSockets);
		}
	}
	
	/// <summary>
	/// Replaces the array with the cleaner's result; a null array is left as it is.
	/// </summary>
	public void EventReceiverSocketsCleaning()
	{
		if (m_endReceiveSockets == null)
		{
			return;
		}	
		
		m_endReceiveSockets = EventReceiverSocketsCleaner.Cleaning(m_endReceiveSockets);
    }
}
