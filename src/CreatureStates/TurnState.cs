/*
 * Plays a turn animation for a creature in the chosen direction and speed and tells the server
 * about the turn. Start plays the clip, then sends a TurnPacket with the creature's current
 * position and Y rotation. Each Update ties the animation speed to the creature's move speed and
 * finishes the state once the clip is over.
 */
using ServerLibrary.Packets;
using Assets.Script.Engine;

namespace CreatureStates
{
	public class TurnState : ICreatureState
	{
		readonly CreatureScript creature;
		readonly TurnType m_turnType;

		bool finished;

		public TurnState(CreatureScript creature, TurnType turnType)
		{
			this.creature = creature;
			m_turnType = turnType;
		}

		public CreatureStateType Type
		{
			get { return CreatureStateType.Turn; }
		}

		public void Update()
		{
			// アニメーションを移動速度によって再生
			creature.AnimationSpeed = creature.Stat.MoveSpeed.Float;

			// アニメーションが終了したら終了
			if (creature.IsAnimationOver)
			{
				finished = true;
			}
		}

		public int Priority
		{
			get { return 1; }
		}

		public bool Finished
		{
			get { return finished; }
		}

		/// <summary>
		/// The clip is started before the packet is sent, so the packet holds the position and
		/// rotation from the moment the turn begins.
		/// </summary>
		public void Start()
		{
			PlayAnimation();
			SendPacket();
		}

		private void SendPacket()
		{
			TurnPacket packet = new TurnPacket(
				creature.NetID,
				creature.Position,
				creature.RotationY,
				m_turnType);
			creature.SendPacket(packet);
		}

		public void End()
		{
			// 遷移した際に元々の再生速度に戻しておく
			creature.AnimationSpeed = 1.0f;
		}

		private void PlayAnimation()
		{
			// A TurnType not listed here starts no new clip, so Finished depends on whatever
			// animation the creature is already playing.
			switch (m_turnType)
			{
				case TurnType.Left:
					creature.PlayAnimation("turn_left");
					break;
				case TurnType.Right:
					creature.PlayAnimation("turn_right");
					break;

				case TurnType.LeftFast:
					creature.PlayAnimation("turn_left_fast");
					break;
				case TurnType.RightFast:
					creature.PlayAnimation("turn_right_fast");
					break;
			}
		}

		/// <summary>
		/// 他の状態へワープできるかどうか
		/// </summary>
		public bool CanWarp
		{
			get
			{
				return false;
			}
		}
	}
}
