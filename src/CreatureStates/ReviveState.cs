/*
 * Creature state that revives a creature at a given spot. It restores the creature with the given
 * recovery percent, warps and turns it, plays the revive animation, grants temporary
 * invincibility, clears cooldowns, announces player revivals and sends a RevivePacket. It finishes
 * when the animation ends, or at once if there is no revive animation.
 */
using UnityEngine;
using Assets.Script.Engine;
using Engine = Assets.Script.Engine;
using ServerLibrary.Packets;

namespace CreatureStates
{
	public class ReviveState : ICreatureState
	{
		readonly CreatureScript m_creature;
		readonly Vector3 m_position;
		readonly float 	m_rotationY;

		private bool m_finished;
		readonly int m_reviveRecoveryManPercent;

		public ReviveState( CreatureScript creature, Vector3 position, float rotationY, int reviveRecoveryManPercent )
		{
			m_creature = creature;
			m_position = position;
			m_rotationY = rotationY;
			// Without a revive clip there is nothing to wait for, so the state counts as finished
			// from construction.
			m_finished = !m_creature.HasAnimation("revive");
			m_reviveRecoveryManPercent = reviveRecoveryManPercent;
			Engine.Engine.Instance.CombatAction.OnRevive(creature);
		}

		public CreatureStateType Type { get { return CreatureStateType.Revive; } }

		/// <summary>
		/// Characters get 6 seconds of invincibility after reviving; every other creature type gets
		/// none.
		/// </summary>
		public float InvincibleTime { get { return m_creature.CreatureType == CreatureType.Character ? 6.0f : 0.0f; }}

		public void Update()
		{
			if(m_creature.IsAnimationOver)
				m_finished = true;
		}
		
		public int Priority { get{ return 42;}}
		public bool Finished
		{
			get { return m_finished; }
		}
		
		public void Start()
		{
			m_creature.Validate( m_reviveRecoveryManPercent, true );
			m_creature.Warp(m_position);
			m_creature.RotationY = m_rotationY;
			m_creature.PlayAnimation("revive", true, 0.0f, true, 0.0f, false);
			m_creature.LockInvincible(InvincibleTime, true);

			if(m_creature.CooltimeManager != null)
				m_creature.CooltimeManager.Clear();

			if(m_creature.CreatureType == CreatureType.Character)
			{
				string msg = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.PlayerRevival), m_creature.Name);
				Util.ShowRaidMessage(msg, false, 2.0f, NoticeDialogType.Type4, -1 );
			}

			SendPacket();
		}

		private void SendPacket()
		{
			// Built after the Warp and rotation change in Start, so the packet carries the revived
			// position and facing.
			RevivePacket packet = new RevivePacket(m_creature.NetID, m_creature.Position, m_creature.RotationY);
			m_creature.SendPacket(packet);
		}

		public void End()
		{
		}

		public bool CanWarp {get {return false;} }
	}
}
