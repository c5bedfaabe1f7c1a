/*
 * Creature state for a rider mounting and riding another creature. Start checks the ridable,
 * registers the rider with it, locks invincibility and hides the Command and Guard buttons. Update
 * slides the rider toward the saddle during the get-on animation, then attaches it to the ride
 * bone and hands movement to the ridable. Unride or End undoes the registration and attachment;
 * m_riderRegistered and IsRiding let that undo run only once.
 */
using UnityEngine;
using Assets.Script.Engine;
using Engine = Assets.Script.Engine;

namespace CreatureStates
{
	public class RideState : ICreatureState
	{
		/// <summary>
		/// GettingOn lasts while the get-on animation plays; Riding begins at attachment and needs
		/// no per-frame work.
		/// </summary>
		private enum Phase
		{
			GettingOn,
			Riding,
		}

		readonly CreatureScript m_creature;
		readonly CreatureScript m_ridable;
		Phase m_phase;
		Handle m_lockHandle;
		/// <summary>
		/// True from OnRiderOnOff(true) until DoUnride, so a rider that never attached still gets
		/// unregistered.
		/// </summary>
		bool m_riderRegistered;
		
		public RideState( CreatureScript creature, CreatureScript ridable )
		{
			m_creature = creature;
			m_ridable = ridable;
			m_phase = Phase.GettingOn;
		}
		
		public CreatureStateType Type { get { return CreatureStateType.Riding; } }
		
		public int Priority { get { return 35; } }
		
		public bool Finished { get; private set; }
		
		public bool CanWarp { get { return false; } }
		
		public void Start()
		{
			// A missing or non-ridable target ends the state before anything is changed, so End
			// has nothing to undo.
			if(Util.IsNull(m_ridable))
			{
				Finished = true;
				return;
			}
			if(m_ridable.IsRidable == false)
			{
				Finished = true;
				return;
			}

			m_creature.CooltimeManager.Clear();

			m_creature.PlayAnimation("geton", true, 0.0f, true, 0.0f, false);
			m_creature.EnableAvoidance(false);
			m_ridable.OnRiderOnOff(true, m_creature);
			m_riderRegistered = true;

			// Held with no time limit and released in AttachToRidable, or in End if the state ends
			// before attaching.
			m_lockHandle = m_creature.LockInvincible(float.MaxValue, false);

			CombatHUDScene combatHUDScene = Engine.Engine.Instance.UIContainer.CombatHUDScene;
			if(combatHUDScene != null)
			{
				combatHUDScene.SetButtonVisible(CombatButtonType.Command, false);
				combatHUDScene.SetButtonVisible(CombatButtonType.Guard, false);
				combatHUDScene.IsRideState(true);
			}

		}
		
		private void AttachToRidable()
		{
			m_creature.IsRiding = true;

			if( m_creature.IsMySelf )
				Engine.Engine.Instance.MoveController = new MoveController(m_ridable);

			m_creature.StopRootMotion(float.MaxValue);
			m_creature.Position = m_ridable.Position;
			m_creature.RotationY = m_ridable.RotationY;
			m_creature.AttachToTransform(m_ridable.RideBone, Vector3.zero, false);
			m_creature.PlayAnimation("geton_stand", false, 0.0f, true, 0.0f, false);

			if(m_lockHandle != null)
			{
				m_creature.UnlockInvincible(m_lockHandle);
				m_lockHandle = null;
			}
		}
		
		public void Update()
		{
			if(Finished)
				return;

			// A destroyed or dead (zero raw HP) ridable forces a dismount during either phase.
			if(Util.IsNull(m_ridable) || m_ridable.Hp.RawValue == 0)
			{
				Unride();
				return;
			}
		
			switch(m_phase)
			{
			case Phase.GettingOn:
				if(m_creature.IsAnimationOver)
				{
					m_phase = Phase.Riding;
					AttachToRidable();
				}
				else
				{
					float animationProgress = m_creature.CurrentAnimationNormalizedTime;
					Vector3 sample1 = new Vector3(m_creature.Position.x, 0.0f, m_creature.Position.z);
					Vector3 sample2 = new Vector3(m_ridable.SaddlePosition.x, 0.0f, m_ridable.SaddlePosition.z);

					// Lerps from the rider's current position each frame, not from where it
					// started, so the gap shrinks by the progress fraction every update. For
					// example, at progress 0.5 with 2 units left, the rider moves 1 unit. Height
					// stays unchanged.
					var calcPosition = Vector3.Lerp(sample1, sample2, animationProgress);
					calcPosition.y = m_creature.Position.y;

					m_creature.Position = calcPosition;
					m_creature.RotationY = Mathf.Lerp(m_creature.RotationY, m_ridable.RotationY, animationProgress);
					
					if ( animationProgress > 0.3f )
						m_creature.HideDecal( true );
				}
				break;
			case Phase.Riding:
				break;
			}
		}
		
		public void End()
		{
			DoUnride();

			CombatHUDScene combatHUDScene = Engine.Engine.Instance.UIContainer.CombatHUDScene;
			if(combatHUDScene != null)
			{
				combatHUDScene.SetButtonVisible(CombatButtonType.Command, true);
				combatHUDScene.SetButtonVisible(CombatButtonType.Guard, true);
				combatHUDScene.IsRideState(false);
			}
			if(m_lockHandle != null)
			{
				m_creature.UnlockInvincible(m_lockHandle);
				m_lockHandle = null;
			}
		}

		public void Unride()
		{
			DoUnride();
			Finished = true;
			// After dismounting, the rider uses the skill mapped to RidableDead.
			m_creature.Skill(m_creature.ButtonMapping.RidableDead, CombatButtonType.None, -1, null, false);
		}
		
		private void DoUnride()
		{
			// Does nothing unless the rider is attached or registered, so End after Unride
			// does not detach twice; detaching applies only once the rider has attached.
			if(!m_creature.IsRiding && !m_riderRegistered)
				return;
			bool attached = m_creature.IsRiding;
			m_riderRegistered = false;
			if(attached)
				m_creature.DetachToTransform(m_creature.Position);
			if(!Util.IsNull(m_ridable))
				m_ridable.OnRiderOnOff(false, null);
			if(attached)
				m_creature.PlayRootMotion();
			m_creature.IsRiding = false;
			m_creature.EnableAvoidance(true);
			m_creature.HideDecal( false );

			if( attached && m_creature.IsMySelf )
				Engine.Engine.Instance.MoveController = new MoveController();
		}
		
		public void OnRidableRun()
		{
			m_creature.PlayAnimation("geton_run", true, 0.0f, true, 0.0f, false);
		}
		
		public void OnRidableStand()
		{
			m_creature.PlayAnimation("geton_stand", false, 0.0f, true, 0.0f, false);
		}
		
		public void OnRidableAttack()
		{
			m_creature.PlayAnimation("geton_attack", false, 0.0f, true, 0.0f, false);
		}
	}

}
