/*
 * Death state for a creature. Start records the attacker, reports the death with a DeadPacket,
 * plays the death animation and prepares an optional gray-to-dust fade; Update then waits for that
 * animation to finish before the body explodes or disappears. While the animation plays, the
 * client controlling the creature also checks whether the body should fall and passes it to Fall.
 * The state never reports Finished, so it stays until another state replaces it, and End clears
 * the falling and lay-down flags.
 */
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Engine;

namespace CreatureStates
{
	public class DeadState : ICreatureState
	{
		private readonly CreatureScript m_creature;
		private readonly DefeatType m_defeatType;
		private readonly NetID m_attackerNetID;
		private readonly bool m_killRecording;
		private readonly bool m_playAnimation;
		
		private bool m_disappeard;
		private SelfDestroyScript m_selfDestroyScript;

		public DeadState(CreatureScript creature, DefeatType defeatType, NetID attackerNetID, bool killRecording, bool playAnimation)
		{
			m_creature = creature;
			m_defeatType = defeatType;
			m_attackerNetID = attackerNetID;
			m_killRecording = killRecording;
			m_playAnimation = playAnimation;
		}

		public CreatureStateType Type
		{
			get { return CreatureStateType.Dead; }
		}

		public void Update()
		{
			// After a fall has started, the state does nothing more: no gray update, no disappear.
			if (m_falled)
			{
				return;
			}

			UpdateGray();

			if (m_isAnimationOver)
			{
				return;
			}

			// The tail runs once, because m_isAnimationOver returns early on later frames.
			if (m_creature.IsAnimationOver)
			{
				m_creature.IsLayDown = true;
				m_creature.Invalidate();
				m_isAnimationOver = true;

				if (IsExplosion())
				{
					m_selfDestroyScript.SelfDestroy();
				}
				else
				{
					Disappear();
				}
			}
			
			// The falling check only runs while the death animation plays, including the frame it
			// ends.
			if (m_creature.IsUnderMyControl == true)
			{
				if (m_creature.CanFall() == true && m_creature.CheckFalling() == true)
				{
					m_falled = true;
					m_creature.Fall(m_attackerNetID, m_creature.Position, m_creature.RotationY + 180);
				}
			}
		}

		private bool IsExplosion()
		{
			return m_selfDestroyScript != null && m_selfDestroyScript.m_explodeWhenDie;
		}

		/// <summary>
		/// The fade waits GrayWaitTime, then eases out over GrayTime as t = 1 - (1 - x /
		/// GrayTime)^2. Example: wait 1, time 2, elapsed 2 gives x = 1, 1 - 0.5 = 0.5, squared
		/// 0.25, so t = 0.75. Outside that window nothing is written, so the value from the last
		/// frame inside it stays.
		/// </summary>
		private void UpdateGray()
		{
			if (GrayToDead() == false)
			{
				return;
			}
			if (m_skinnedMeshRenderers == null)
			{
				return;
			}

			m_elapsedTime += Engine.Instance.DeltaTime;

			if (m_elapsedTime < m_creature.GrayWaitTime)
			{
				return;
			}
			if (m_elapsedTime > m_creature.GrayWaitTime + m_creature.GrayTime)
			{
				return;
			}

			float x = m_elapsedTime - m_creature.GrayWaitTime;
			float t = 1 - x / m_creature.GrayTime;
			t *= t;
			t = 1 - t;
			foreach (SkinnedMeshRenderer smr in m_skinnedMeshRenderers)
			{
				if (smr == null)
				{
					continue;
				}
				else if (smr.material.HasProperty(ShaderProperties.DustProgressProperty))
				{
					smr.material.SetFloat(ShaderProperties.GrayProperty, t);
				}
			}
		}

		/// <summary>
		/// Guarded so the disappear effect is started only once.
		/// </summary>
		private void Disappear()
		{
			if (m_disappeard)
			{
				return;
			}

			m_creature.DestroyAfterDisappearEffect();
			
			m_disappeard = true;
		}

		public int Priority
		{
			// Fixed priority value for the dead state.
			get { return 39; }
		}

		public bool Finished
		{
			get { return false; }
		}

		/// <summary>
		/// m_selfDestroyScript is fetched before the animation choice and StartGray, both of which
		/// rely on IsExplosion.
		/// </summary>
		public void Start()
		{
			m_creature.AttackerNetID = m_attackerNetID;
			
			if (m_creature.DieTransform != null)
			{
				m_creature.Warp(m_creature.DieTransform.Position);
				m_creature.RotationY = m_creature.DieTransform.RotationY;
			}
			
			SendDeadPacket();
			
			if (m_killRecording)
			{
				Engine.Instance.CombatRecorder.OnDead(m_creature);
				Engine.Instance.CombatAction.OnDead(m_creature, m_attackerNetID);
			}
			m_creature.OnDie();
			m_selfDestroyScript = m_creature.GetSelfDestroyScript();
			
			if (m_playAnimation == true)
			{
				// Explosion uses the self-destroy animation; massive creatures and defeats that
				// are not die-knockdown use "die"; all others use "die_knockdown".
				if (IsExplosion())
				{
					m_creature.PlayAnimation(m_selfDestroyScript.AnimationName, true);
				}
				else if (CreatureTypeHelper.IsMassive(m_creature.CreatureType) || !DefeatTypeHelper.IsDieKnockdown(m_defeatType))
				{
					m_creature.PlayAnimation("die");
				}
				else
				{
					m_creature.PlayAnimation("die_knockdown");
				}
			}
			
			if (m_creature.CanFall())
			{
				m_creature.SetEnableFalling(true);
			}

			CheckVibrate();
			StartGray();
			Util.ShowDeadLog(m_creature.Name);
		}

		private void StartGray()
		{
			if (GrayToDead() == false)
			{
				return;
			}
			var creature = m_creature;
			if (creature == null)
			{
				return;
			}
			// Reading material gives each renderer its own material instance, so the keyword
			// affects only this creature.
			m_skinnedMeshRenderers = creature.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach (SkinnedMeshRenderer smr in m_skinnedMeshRenderers)
			{
				if (smr == null)
				{
					continue;
				}
				if (smr.material.HasProperty(ShaderProperties.DustProgressProperty))
				{
					smr.material.EnableKeyword("TO_DUST_ON");
				}
			}
		}

		/// <summary>
		/// Only monsters with GrayToDead set fade, and never when they explode.
		/// </summary>
		private bool GrayToDead()
		{
			if (CreatureTypeHelper.IsMonsterType(m_creature.CreatureType) == false)
			{
				return false;
			}
			if (m_creature.GrayToDead == false)
			{
				return false;
			}
			if (IsExplosion())
			{
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// Vibrates for monsters flagged VibrateWhenDie or for the local player's own creature,
		/// except in RepeatCurrentLevel auto mode.
		/// </summary>
		private void CheckVibrate()
		{
			bool isMonster = CreatureTypeHelper.IsMonsterType(m_creature.CreatureType) && m_creature.VibrateWhenDie;
			
			if (isMonster || m_creature.IsMySelf)
			{
				if (Engine.Instance.AutoGameMode != AutoGameMode.RepeatCurrentLevel)
				{
					Engine.Instance.Vibrate();
				}
			}
		}

		private void SendDeadPacket()
		{
			NetID attackerNetID = m_attackerNetID;
			// A child creature reports no attacker.
			if (m_creature.IsChild)
			{
				attackerNetID = NetID.Invalid;
			}
			
			var packet = new DeadPacket(m_creature.NetID, attackerNetID, m_creature.Position, m_creature.RotationY, m_defeatType, m_creature.ExplorationCreatureID);
			m_creature.SendPacket(packet);
		}

		public void End()
		{
			m_creature.SetEnableFalling(false);
			m_creature.IsLayDown = false;
		}

		bool m_falled;
		bool m_isAnimationOver; // 애니메이션이 끝났는지.
		float m_elapsedTime;

		SkinnedMeshRenderer[] m_skinnedMeshRenderers;

		public bool CanWarp
		{
			get { return false; }
		}
	}
}
