/*
 * Moves a creature forward along the player's input facing. Start scales animation speed by the
 * move-speed stat, faces the input, plays the advance animation and sends an AdvancePacket. Update
 * keeps facing the input and pushes the creature when it moves by push. End restores animation
 * speed to 1. Finished is always false and Priority is 0.
 */
using Assets.Script.Common;
using Assets.Script.Engine;
using UnityEngine;
using ServerLibrary.Packets;

namespace CreatureStates {
	public class AdvanceState : ICreatureState {
		readonly CreatureScript m_creature;

		public AdvanceState(CreatureScript creature)
		{
			m_creature = creature;
		}

		public CreatureStateType Type
		{
			get { return CreatureStateType.Advance; }
		}

		public int Priority { get { return 0; } }

		public bool Finished { get { return false; } }
		
		public void Start()
		{
			m_creature.AnimationSpeed = m_creature.Stat.MoveSpeed.Float;

			m_creature.RotationY = m_creature.InputRotationY;
			PlayAnimation();
			SendPacket();
		}
		
		private void PlayAnimation()
		{
			m_creature.PlayAnimation(AniDefine.advance, true, 0.0f, true);
		}

		private void SendPacket()
		{
			AdvancePacket packet = new AdvancePacket(m_creature.NetID, m_creature.Position, m_creature.RotationY);
			m_creature.SendPacket(packet);
		}

		public void Update()
		{
			SetRotation();

			// 사용자 조작으로 이동할 때는 밀어내기 속도 상관없이 항상 무브 스피드 사용
			if (m_creature.MoveByPush)
			{
				Vector2 dir = CommonMath.RotateToVec2(m_creature.RotationY);
				float deltaTime = Assets.Script.Engine.Engine.Instance.DeltaTime;
				float speed = m_creature.RetreatSpeed * m_creature.Stat.MoveSpeed.Float;
				m_creature.Push(dir * deltaTime * speed);
			}
		}

		public void End()
		{
			m_creature.AnimationSpeed = 1.0f;
		}

		private void SetRotation()
		{
			// Only turns of more than 10 degrees in one frame are sent: 0 to 15 sends, 0 to 8 does
			// not, so several small turns in a row send nothing.
			bool needSending = Mathf.Abs(Mathf.DeltaAngle(m_creature.RotationY, m_creature.InputRotationY)) > 10;
			m_creature.RotationY = m_creature.InputRotationY;
			if (needSending)
				SendPacket();
		}

		public bool CanWarp
		{
			get { return false; }
		}
	}
}
