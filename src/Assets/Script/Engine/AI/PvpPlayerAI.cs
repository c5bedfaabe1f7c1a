/*
 * Plays a PvP opponent that alternates between an attacking phase and a waiting phase, with
 * durations drawn from one settings row. Each frame it stands during a battle halt, or roams and
 * heads to the map centre when there is no target. Against an invincible target it dodges or holds
 * off. Otherwise the attack manager processes detections every frame, and the phase decides
 * whether that manager attacks or the keep-distance manager holds range. Attack detections are
 * forwarded only for non-guard-breakable attacks, with the row's guard chance.
 */
using Assets.Script.Common;
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script.Engine.AI
{
	public class PvpPlayerAI : AbstractAI
	{
		private class PvpPlayerAISetting
		{
			public PvpPlayerAISetting(int guardPercent, float attakingTimeMin, float attakingTimeMax, float waitingTimeMin, float waitingTimeMax)
			{
				GuardPercent = guardPercent;
				AttakingTimeMin = attakingTimeMin;
				AttakingTimeMax = attakingTimeMax;
				WaitingTimeMin = waitingTimeMin;
				WaitingTimeMax = waitingTimeMax;
			}

			public int GuardPercent { get; private set; }
			public float AttakingTimeMin { get; private set; }
			public float AttakingTimeMax { get; private set; }
			public float WaitingTimeMin { get; private set; }
			public float WaitingTimeMax { get; private set; }
		}

		private enum Phase
		{
			Waiting,
			Attacking
		}

		private const float AttackMoreInterval = 0.5f;
		
		/// <summary>
		/// Each row holds guard percent, attacking min and max, and waiting min and max in seconds.
		/// aiSettingIndex picks the row and must be 0 to 2.
		/// </summary>
		private readonly PvpPlayerAISetting[] m_aiSettings =
			{
				new PvpPlayerAISetting(10, 6, 10, 2, 3),
				new PvpPlayerAISetting(0, 5, 8, 3, 5),
				new PvpPlayerAISetting(25, 10, 15, 0, 1)
			};
		private readonly PvpPlayerAISetting m_currentAISetting;
		private readonly KeepDistanceManager m_keepDistanceManager;
		private readonly PvpPlayerAttackManager m_playerAttackManager;

		private Phase m_phase;
		private float m_elapsedWaitingTime;
		private float m_elpasedAttackingTime;
		private float m_maxWaitingTime;
		private float m_maxAttackingTime;
		private float m_elpasedAttackMoreTime;
		private readonly PlayerDestinationDriver m_playerDestinationDriver;
		private readonly Vector3? m_mapCenter;

		public PvpPlayerAI(CreatureScript creature, IAIManager aiManager, AIMasterScript master, Vector3? mapCenter, int aiSettingIndex)
			: base(creature, aiManager, master, false, null, true) 
		{
			m_mapCenter = mapCenter;
			m_keepDistanceManager = new KeepDistanceManager(m_creature, mapCenter);
			m_playerAttackManager = new PvpPlayerAttackManager(m_creature);
			m_phase = Random.Range(0, 10) < 4 ? Phase.Waiting : Phase.Attacking;
			m_phase = Phase.Attacking;
			m_currentAISetting = m_aiSettings[aiSettingIndex];
			// Float Random.Range includes both ends, so row 0 attacks for 6 to 10 seconds and
			// waits 2 to 3.
			m_maxAttackingTime = Random.Range(m_currentAISetting.AttakingTimeMin, m_currentAISetting.AttakingTimeMax);
			m_maxWaitingTime = Random.Range(m_currentAISetting.WaitingTimeMin, m_currentAISetting.WaitingTimeMax);
			m_playerDestinationDriver = new PlayerDestinationDriver(creature);
		}

		protected override void UpdateInherit(float elapsedTime)
		{
			if (Engine.Instance.BattleHalt.Halt)
			{
				m_creature.Stand();
				return;
			}

			// The master takes priority. Because as binds tighter than ??, only FindTarget's
			// result is cast.
			var target = Master ?? FindTarget(true) as CreatureScript;

			if (target == null || target.IsDead)
			{
				if (!m_playerDestinationDriver.ProcessMove())
				{
					// With no destination to follow, the creature walks to the map centre and
					// stands once within 3 units. With no map centre it does nothing.
					if (m_mapCenter != null)
					{
						var distance = CommonMath.GetDistance(m_mapCenter.Value, m_creature.Position);

						// 중앙으로 이동
						if (distance < 3)
							m_creature.Stand();
						else
							m_creature.MoveToPosition(m_mapCenter.Value);
					}
				}

				return;
			}

			// 무적상태중일 때
			if (target.CurrentAttackNullifyInvincible)
			{
				var distance = CommonMath.GetDistance(m_creature, target);

				// Inside the target's non-invincible radius it dodges away from the target;
				// outside that radius it stands facing the target.
				if (distance < target.CurrentAttackNonInvincibleRadius)
				{
					m_creature.InputRotationY = CommonMath.GetRotationY(target, m_creature);
					m_creature.Skill(m_creature.ButtonMapping.AvoidSkill, CombatButtonType.Guard);
				}
				else
				{
					m_creature.Stand(CommonMath.GetRotationY(m_creature, target));
				}

				return;
			}

			m_elpasedAttackMoreTime += elapsedTime;

			if (m_elpasedAttackMoreTime > AttackMoreInterval)
			{
				m_elpasedAttackMoreTime = 0;
				if(m_creature.ProcessAttackMoreWhenGroggyAttacking(m_creature, false))
					return;
			}

			m_playerAttackManager.ProcessAttackDetected(target, elapsedTime);

			var creatureAttacking = m_creature.CurrentStateType == CreatureStateType.Attack;

			if (m_phase == Phase.Attacking)
			{
				m_playerAttackManager.ProcessAttacking(target, elapsedTime);

				// Example: with a 7-second limit, an attack still running at 7.2 seconds keeps the
				// phase until the creature leaves the Attack state, and this timer keeps growing
				// meanwhile.
				m_elpasedAttackingTime += elapsedTime;

				// 스킬 사용중일 때 예전에는 페이즈가 덮어씌워져서 스킬 사용을 무시했지만
				// 자신의 실제 조작을 제대로 표현하려다보니 과거의 조작대로 동작함.
				// 스킬 사용을 하지 않았으면 Phase 를 무시합니다.
				if (m_elpasedAttackingTime > m_maxAttackingTime && !creatureAttacking)
				{
					m_maxAttackingTime = Random.Range(m_currentAISetting.AttakingTimeMin, m_currentAISetting.AttakingTimeMax);
					m_elpasedAttackingTime = 0;

					// With WaitingTimeMax at 0, the phase stays Attacking and only a new duration
					// is drawn each cycle.
					if(m_currentAISetting.WaitingTimeMax > 0)
						m_phase = Phase.Waiting;
				}
			}
			else if (m_phase == Phase.Waiting)
			{
				m_keepDistanceManager.Process(target, elapsedTime);

				m_elapsedWaitingTime += elapsedTime;

				if (m_elapsedWaitingTime > m_maxWaitingTime)
				{
					m_maxWaitingTime = Random.Range(m_currentAISetting.WaitingTimeMin, m_currentAISetting.WaitingTimeMax);
					m_elapsedWaitingTime = 0;

					if(m_currentAISetting.AttakingTimeMax > 0)
						m_phase = Phase.Attacking;
				}
			}
		}

		public override void OnAttackDetected(CreatureScript attacker, bool guardBreakable)
		{
			// Guard-breakable attacks are never forwarded. Other attacks reach the attack manager
			// with a chance given by the row's GuardPercent.
			if (guardBreakable) return;
			if (Util.RandomSuccess(m_currentAISetting.GuardPercent)) 
				m_playerAttackManager.OnAttackDetected();
		}

		public override void GoTo(NetID netID, Vector3 position, bool showIndicator)
		{
			m_playerDestinationDriver.GoTo(netID, position, showIndicator);
		}

		public override void StopGoTo(NetID netID)
		{
			m_playerDestinationDriver.StopGoTo(netID);
		}
	}
}
