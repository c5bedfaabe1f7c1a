/*
 * Knocks a creature down into deep sleep and, on the client that controls it, turns that into
 * death after TimeToDead seconds.
 */
using Assets.Script.Engine;
using ServerLibrary.Packets;

namespace CreatureStates
{
	public class DeepSleepState : ICreatureState
	{
		private const float TimeToDead = 1f;
		private readonly CreatureScript m_creature;
		private readonly float m_rotationY;
		private readonly NetID m_attackerNetID;
		private float m_elpasedTime;

		public DeepSleepState(CreatureScript creature, float rotationY, NetID attackerNetID)
		{
			m_creature = creature;
			m_rotationY = rotationY;
			m_attackerNetID = attackerNetID;
		}

		public CreatureStateType Type
		{
			get
			{
				return CreatureStateType.DeepSleep;
			}
		}

		public int Priority
		{
			get
			{
				return 36;
			}
		}

		public bool Finished
		{
			get;
			private set;
		}

		public bool CanWarp
		{
			get
			{
				return false;
			}
		}

		public void Start()
		{
			m_elpasedTime = 0f;
			// The knockdown pose and DeepSleepPacket are sent on every client where Start runs;
			// only the countdown is limited to the controlling client.
			m_creature.MarkDisabled = true;
			m_creature.RotationY = m_rotationY;
			m_creature.PlayAnimation("knockdown_start", true);
			m_creature.SendPacket(new DeepSleepPacket(m_creature.NetID, m_creature.Position, m_rotationY, m_attackerNetID));
		}

		public void Update()
		{
			if (!m_creature.IsUnderMyControl)
			{
				return;
			}

			if (Finished)
			{
				return;
			}

			m_elpasedTime += Engine.Instance.DeltaTime;
			if (m_elpasedTime > TimeToDead)
			{
				// Setting Finished first makes sure Die is called only once.
				Finished = true;
				m_creature.Die(DefeatType.None, m_attackerNetID, true, false, false);
			}
		}

		public void End()
		{
		}
	}
}
