/*
 * Drives a player character automatically. Each frame it runs the destination driver and then,
 * unless the user is steering or control is halted, advances its cooldown timers. It then tries
 * riding a groggy target, a groggy finisher and a pending guard-break dodge, in that order, before
 * choosing a target. After that the command skill, the auto-skill logic or the shared helper acts.
 * OnAttackDetected and OnDamaged run between frames: they either flag an attacker for a later
 * dodge or counter-attack at once. Some timers are shared between paths; the approach cooldown,
 * for example, is reset by both dodge kinds.
 */
using Assets.Script.Common;
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script.Engine.AI
{
	/// <summary>
	/// 플레이어 AI
	/// </summary>
	public class PlayerAI : AbstractAI
	{
		/// <summary>
		/// Starting chance, out of 100, that a detected guard-breakable attack is flagged for a
		/// dodge. OnAttackDetected raises the working copy by 5 per detection, and a successful
		/// dodge restores it.
		/// </summary>
		private const int AvoidPercentOfGuardInvalidAttack = 80;
		private const int CounterAttackManPercent = 100;
		/// <summary>
		/// Added to m_counterAttackManPercent on each hit of a short streak. The total goes to
		/// Util.RandomSuccessMan and drops back to CounterAttackManPercent only after a successful
		/// counter-attack.
		/// </summary>
		private const int CounterAttackIncreaseManPercent = 250;
		private const float AttackMoreInterval = 1;
		private const float MaxCounterAttackDamagedStreakInterval = 0.3f;
		/// <summary>
		/// Five hits counted inside one 0.3-second window force a counter-attack that skips the
		/// distance and chance checks.
		/// </summary>
		private const int MaxCounterAttackDamagedStreak = 5;

		/// <summary>
		/// Cooldowns in seconds, each compared with its m_elapsed field. UpdateInherit advances
		/// those fields only after the move-request, manual-mode and halt checks pass.
		/// </summary>
		private const float ApproachSkillVanTime = 1.0f;
		private const float AvoidSkillVanTime = 5;
		private const float CommandSkillWaitTime = 0.5f;
		private const float SkillStarvationLimitTime = 7;
		private const float GuardBreakSkillWaitTime = 1;

		private readonly PlayerDestinationDriver m_playerDestinationDriver;

		private bool m_guardInvalidAttackDetected;

		private CreatureScript m_guardInvalidAttacker;

		private int m_avoidPercentOfGuardInvalidAttack = AvoidPercentOfGuardInvalidAttack;
		private int m_counterAttackManPercent = CounterAttackManPercent;

		private float m_elapsedApproachSkillVanTime;

		private float m_elapsedAvoidSkillVanTime;

		/// <summary>
		/// Measured from the first hit of the current streak, not the latest one, because OnDamaged
		/// zeroes it only when a new streak starts.
		/// </summary>
		private float m_elapsedOnDamagedStreakTime;

		private int m_onDamagedStreak;

		private float m_elapsedCommandSkillWaitTime;

		/// <summary>
		/// Grows only in ProcessAttacking while a skill is available but unused. Past
		/// SkillStarvationLimitTime, CheckSkillAvailableCondition accepts a smaller enemy count.
		/// </summary>
		private float m_elapsedSkillStarvationTime;
		
		private float m_elapsedGuardBreakSkillWaitTime;
		
		private float m_elpasedAttackMoreTime;

		public PlayerAI(CreatureScript creature, IAIManager aiManager)
			: base(creature, aiManager, null, false, null, true)
		{
			m_playerDestinationDriver = new PlayerDestinationDriver(creature);
		}

		protected override void UpdateInherit(float elapsedTime)
		{
			// Runs before the early returns, so the driver's two-second re-pick keeps going even
			// while the user is steering.
			m_playerDestinationDriver.Update(elapsedTime);

			if (Engine.Instance.MoveRequested)
			{
				if (m_creature.IsMySelf) m_creature.CancelAttackCombo();

				return;
			}

			if (IsManualMode) return;

			if (Engine.Instance.UserControlHalt.Halt)
			{
				m_creature.Stand();
				return;
			}

			m_elapsedApproachSkillVanTime += elapsedTime;
			m_elapsedCommandSkillWaitTime += elapsedTime;
			m_elapsedOnDamagedStreakTime += elapsedTime;
			m_elapsedGuardBreakSkillWaitTime += elapsedTime;
			m_elpasedAttackMoreTime += elapsedTime;

			// This cooldown advances only while HP is under 20%, so AvoidWhenEnemyIsTooClose needs
			// five seconds spent at low HP, not five wall-clock seconds.
			if (m_creature.HpRate < 0.2f)
				m_elapsedAvoidSkillVanTime += elapsedTime;

			// Zeroed while the button is disabled, so the command skill needs 0.5 continuous
			// seconds with the button enabled before TryCommandSkill fires.
			if (!m_creature.CommandSkillManager.ButtonEnabled)
				m_elapsedCommandSkillWaitTime = 0;

			if (m_elpasedAttackMoreTime > AttackMoreInterval)
			{
				m_elpasedAttackMoreTime = 0;
				if(m_creature.ProcessAttackMoreWhenGroggyAttacking(m_creature, false))
					return;
			}

			// Riding is tried even with auto-skill off. Groggy attacks and guard-break dodges need
			// IsAutoSkill, and each runs only if the earlier step did nothing.
			bool skilling = TryRide();

			if (IsAutoSkill)
			{
				if (!skilling)
					skilling = TryGroggyAttack();

				if(!skilling)
					skilling = TryAvoidGuardBreakSkill();	
			}
			
			// Any action taken here drops a pending guard-break detection, so a stale attacker is
			// not dodged later.
			if (skilling)
			{
				m_guardInvalidAttackDetected = false;
				m_elapsedGuardBreakSkillWaitTime = 0;
				m_guardInvalidAttacker = null;
				return;
			}

			ITarget target;
			if (Engine.Instance.Core == null)
				target = FindTarget(true);
			else
				target = FindTargetAroundCreature(Engine.Instance.Core);

			// A missing or dead result from the core-centred or normal search falls back to
			// FindTargetImmediately.
			if (Util.IsNull(target) || target.IsDead) target = FindTargetImmediately();

			var state = m_helper.GetState(target);

			if (state == AIHelper.State.Idle)
			{
				ProcessIdle();
				return;
			}

			if (IsAutoSkill)
			{
				if(TryCommandSkill(target))
					return;
				
				if(ProcessAutoSkill(state, target, elapsedTime))
					return;	
			}

			m_helper.Process(target, state);
		}

		/// <summary>
		/// Creatures other than the local player always count as auto-skill. The local player never
		/// does while riding and otherwise follows the engine setting.
		/// </summary>
		private bool IsAutoSkill
		{
			get
			{
				if (!m_creature.IsMySelf) return true;
				if (m_creature.IsRiding) return false;
				return Engine.Instance.IsAutoSkill;
			}
		}

		/// <summary>
		/// Fires only when the creature is neither guarding nor skilling, the button has been
		/// enabled for 0.5 seconds and the target is within skill range. The enemy count must also
		/// pass with thresholds 2, 3 and 2, and the target must lie within 60 degrees of the
		/// current facing.
		/// </summary>
		private bool TryCommandSkill(ITarget target)
		{
			if (m_creature.IsGuarding) return false;
			if (m_creature.IsSkilling) return false;

			if (m_elapsedCommandSkillWaitTime < CommandSkillWaitTime) return false;

			if (!m_creature.CommandSkillManager.ButtonEnabled) return false;

			if (CommonMath.GetDistance(m_creature, target) > m_creature.CommandSkillManager.SkillRange) return false;
			var skillAvailable = CheckSkillAvailableCondition(m_creature.CommandSkillManager.SkillRange, 2, 3, 2);
		    if (!skillAvailable) return false;
			var rotationY = CommonMath.GetRotationY(m_creature, target);
			// Example: facing 10 degrees with the target at 80 gives 70, so nothing launches.
			// DeltaAngle wraps around, so 350 against 20 counts as 30.
			if (Mathf.Abs(Mathf.DeltaAngle(m_creature.RotationY, rotationY)) > 60f) return false;
			m_creature.InputRotationY = rotationY;
			var launched = m_creature.CommandSkillManager.Launch();
			if (launched) m_elapsedSkillStarvationTime = 0;
			return launched;
		}

		private bool ProcessAutoSkill(AIHelper.State state, ITarget target, float elapsedTime)
		{
			switch (state)
			{
				case AIHelper.State.TooFarToAttack: if (ProcessTooFarToAttack(target)) return true; break;
				case AIHelper.State.Attacking: if (ProcessAttacking(target, elapsedTime)) return true; break;
			}

			return false;
		}

		private bool CounterAttack(CreatureScript attacker)
		{
			var success = TryCounterAttack(attacker);

			if (success)
				m_counterAttackManPercent = CounterAttackManPercent;

			return success;
		}

		/// <summary>
		/// Acts only on a flag set by OnAttackDetected, at least one second after that flag and one
		/// second after the last approach or guard-break dodge.
		/// </summary>
		private bool TryAvoidGuardBreakSkill()
		{
			if (!m_guardInvalidAttackDetected) return false;
			if (m_elapsedApproachSkillVanTime < ApproachSkillVanTime) return false;
			if (m_elapsedGuardBreakSkillWaitTime < GuardBreakSkillWaitTime) return false;

			if (m_creature.IsSkilling)
			{
				// 공격을 감지했지만, 내가 스킬을 발동했다면, 몬스터가 긴 대시 공격스킬을 준비했으나 공중에 살짝 떠있어서 공격이 되지 않을 수 있으니, 일단 무시해준다.
				m_guardInvalidAttackDetected = false;
				m_elapsedGuardBreakSkillWaitTime = 0;
				m_guardInvalidAttacker = null;
				return false;
			}

			if (Util.IsNull(m_guardInvalidAttacker))
			{
				m_guardInvalidAttackDetected = false;
				m_elapsedGuardBreakSkillWaitTime = 0;
				return false;
			}

			// An integer from -80 to 79, since Unity's integer Random.Range excludes its upper
			// bound. It is added to the direction from the attacker toward this creature, so the
			// dodge heads roughly away from the attacker.
			var randomAngle = Random.Range(-80, AvoidPercentOfGuardInvalidAttack);
			// 가드무효 공격이 들어오면 공격자 기준으로 랜덤한 각도로 피하기
			var state = CommonMath.GetRotationY(m_guardInvalidAttacker, m_creature) + randomAngle;
			m_creature.InputRotationY = state;
			var success = m_creature.Skill(m_creature.ButtonMapping.AvoidSkill, CombatButtonType.Guard);
			if (success)
			{
				m_guardInvalidAttackDetected = false;
				m_elapsedGuardBreakSkillWaitTime = 0;
				m_guardInvalidAttacker = null;
				// Resetting the approach cooldown here also blocks ProcessTooFarToAttack's
				// approach dodge for the next second.
				m_avoidPercentOfGuardInvalidAttack = AvoidPercentOfGuardInvalidAttack;
				m_elapsedApproachSkillVanTime = 0;
			}

			return success;
		}

		private bool ProcessAttacking(ITarget target, float elapsedTime)
		{
			// 스킬 발동중이면 신경 쓰지 않음
			if (m_creature.IsNormalAttacking)
			{
				int attackIndex;
				CombatButtonType buttonType;
				var found = m_creature.FindAvailableSkillID(out attackIndex, out buttonType);

				if (found)
				{
					// Grows every frame a skill is available, whether or not the enemy check then
					// lets it fire.
					m_elapsedSkillStarvationTime += elapsedTime;

					var skillInfo = m_creature.GetSkill(attackIndex);
					if (skillInfo == null) return false;

					// With thresholds 3, 5, 3, normal skills need five enemies above 60% HP and
					// three between 15% and 60% or after starvation. At 15% HP or less, any count
					// passes.
					var byEnemyCount = CheckSkillAvailableCondition(skillInfo.Range, 3, 5, 3);

					if (byEnemyCount)
					{
						m_helper.SetNextAttackIndex(attackIndex);
						m_creature.InputRotationY = CommonMath.GetRotationY(m_creature, target);
						var success = m_creature.Skill(attackIndex, buttonType, -1, target);
						if (success) m_elapsedSkillStarvationTime = 0;

						return success;
					}
				}
				else
				{
					// No skill being available means nothing is being starved, so the timer
					// restarts.
					m_elapsedSkillStarvationTime = 0;

					if (m_creature.IsLongRangeAttacker)
						return AvoidWhenEnemyIsTooClose(target);
				}
			}
			else if (!m_creature.IsContinueSkill(m_creature.CurrentSkillIndex))
			{
				// 유저가 방향키를 누르거나... 이동 이외에 다른 상황(e.g.놀자 늘품..)
				var skill = m_creature.GetSkill(m_creature.CurrentSkillIndex);

				// If the target has moved beyond the current skill's range, the rest of the
				// detach-hit wait is cut short.
				if (skill != null && skill.HasDetachHit)
				{
					var distance = CommonMath.GetDistance(m_creature, target);
					if (distance > skill.Range)
					{
						// Skip detach hit wait time
						m_creature.DetachWaitOver();
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Dodges from the target toward the far side of this creature when the target is closer
		/// than 1 unit and the low-HP cooldown has run out.
		/// </summary>
		private bool AvoidWhenEnemyIsTooClose(ITarget target)
		{
			if (m_elapsedAvoidSkillVanTime < AvoidSkillVanTime) return false;
			var launched = false;
			var distance = CommonMath.GetDistance(m_creature, target);
			if (distance < 1f)
			{
				var rotationY = CommonMath.GetRotationY(target, m_creature);
				m_creature.InputRotationY = rotationY;
				launched = m_creature.Skill(m_creature.ButtonMapping.AvoidSkill, CombatButtonType.Guard);
				if (launched) m_elapsedAvoidSkillVanTime = 0;
			}

			return launched;
		}

		private bool ProcessTooFarToAttack(ITarget target)
		{
			if (m_creature.IsLongRangeAttacker)
			{
				// A long-range attacker continues only if the guard command skill is available.
				// The command wait is then set to its threshold so TryCommandSkill can fire
				// without waiting.
				if (m_creature.CheckSkillAvailable(m_creature.GuardCommandSkillID, CombatButtonType.Command))
					m_elapsedCommandSkillWaitTime = CommandSkillWaitTime;
				else
					return false;
			}

			if (m_elapsedApproachSkillVanTime < ApproachSkillVanTime) return false;

			var distance = CommonMath.GetDistance(m_creature, target);

			// Only a target strictly between 5 and 8 units away triggers the approach dodge.
			if (distance > 5 && distance < 8)
				return ApproachToTargetWithAvoidSkill(target);

			return false;
		}

		private void ProcessIdle()
		{
			m_playerDestinationDriver.ProcessMove();
			m_creature.CancelAttackCombo();

			// With no target, a non-continue skill still waiting on its detach hit is ended early.
			if (m_creature.IsSkilling && !m_creature.IsContinueSkill(m_creature.CurrentSkillIndex))
			{
				var skill = m_creature.GetSkill(m_creature.CurrentSkillIndex);

				if (skill != null && skill.HasDetachHit)
					m_creature.DetachWaitOver();
			}
		}

		/// <summary>
		/// Example with thresholds 2, 3, 2: at 70% HP three enemies are needed and at 40% HP two.
		/// At 10% HP the check passes with no enemies at all, and after over seven seconds of
		/// starvation two enemies suffice at any HP.
		/// </summary>
		private bool CheckSkillAvailableCondition(float attackRange, int monsterCountWhenStarved, int monsterCountWhenEnoughHp, int monsterCountWhenLowHp)
		{
			var enemyCount = m_helper.GetEnemyCountInNextAttackRange(attackRange);

			// 스킬을 일정시간 사용하지 않은 경우 
			if (m_elapsedSkillStarvationTime > SkillStarvationLimitTime && enemyCount >= monsterCountWhenStarved) return true;

			if (m_creature.HpRate > 0.6f)
			{
				if (enemyCount >= monsterCountWhenEnoughHp) return true;
			}
			else if (m_creature.HpRate > 0.15f)
			{
				if (enemyCount >= monsterCountWhenLowHp) return true;
			}
			else
			{
				return true;
			}

			return false;
		}

		private bool ApproachToTargetWithAvoidSkill(ITarget target)
		{
			var rotationY = CommonMath.GetRotationY(m_creature, target);
			m_creature.InputRotationY = rotationY;
			// Setting the actual rotation along with the input makes the dodge leave toward the
			// target at once.
			m_creature.RotationY = rotationY;
			var success = m_creature.Skill(m_creature.ButtonMapping.AvoidSkill, CombatButtonType.Guard);
			if (success) m_elapsedApproachSkillVanTime = 0;

			return success;
		}

		private bool TryRide()
		{
			if (m_creature.IsSkilling) return false;
			if (m_creature.GroggyTargetFinder == null) return false;

			CreatureScript targetCreature;
			GroggyType groggyType;
			if (m_creature.GroggyTargetFinder.Get(out targetCreature, out groggyType))
			{
				// Only the local player rides, and only a target that is both reported as
				// GroggyRidable and IsRidable.
				if (groggyType == GroggyType.GroggyRidable && targetCreature.IsRidable && m_creature.IsMySelf)
				{
					m_creature.Ride(targetCreature);
					return true;
				}
			}

			return false;
		}

		private bool TryGroggyAttack()
		{
			if (m_creature.IsSkilling) return false;
			if (m_creature.GroggyTargetFinder == null) return false;

			CreatureScript targetCreature;
			GroggyType groggyType;
			if (m_creature.GroggyTargetFinder.Get(out targetCreature, out groggyType))
			{
				switch (groggyType)
				{
					case GroggyType.Groggy:
						int groggy = m_creature.ButtonMapping.Groggy;
						if (targetCreature.GroggyInfo == GroggyInfo.Groggy2InsteadGroggy) return false;

						return m_creature.Skill(groggy, CombatButtonType.Action, target: targetCreature);

					case GroggyType.GroggyDown:
						var groggyDown = m_creature.ButtonMapping.GroggyDown;
						return m_creature.Skill(groggyDown, CombatButtonType.Action, target: targetCreature);
				}
			}

			return false;
		}

		public override void GoTo(NetID netID, Vector3 position, bool showIndicator)
		{
			m_playerDestinationDriver.GoTo(netID, position, showIndicator);
		}

		public override void StopGoTo(NetID netID)
		{
			m_playerDestinationDriver.StopGoTo(netID);
		}

		/// <summary>
		/// Only attacks from a creature currently in the Attack state are considered, and only
		/// guard-breakable ones change state.
		/// </summary>
		public override void OnAttackDetected(CreatureScript attacker, bool guardBreakable)
		{
			if (IsManualMode) return;
			if (!IsAutoSkill) return;
			if (attacker == null) return;
			if (attacker.CurrentStateType != CreatureStateType.Attack) return;

			if (guardBreakable)
			{
				// Increase probability when attack detected
				m_avoidPercentOfGuardInvalidAttack += 5;

				// 너무 멀면 감지하지 않는다. 
				if (CommonMath.GetDistance(m_creature, attacker) > 3) return;

				// Random.Range(0, 100) yields 0 to 99 and the chance grows even for attacks
				// ignored for distance. At 85 the flag is set 85% of the time; from 100 upward it
				// is always set.
				if (Random.Range(0, CounterAttackManPercent) < m_avoidPercentOfGuardInvalidAttack)
				{
					m_guardInvalidAttacker = attacker;
					m_guardInvalidAttackDetected = true;
					m_elapsedGuardBreakSkillWaitTime = 0;
				}
			}
		}

		public override bool OnDamaged(CreatureScript attacker, int damage, bool disableCounterAttack)
		{
			if (IsManualMode) return false;
			if (!IsAutoSkill) return false;
			if (Engine.Instance.UserControlHalt.Halt) return false;

			// Counted before the attacker and skilling checks, so hits taken mid-skill still build
			// the streak.
			if (m_elapsedOnDamagedStreakTime < MaxCounterAttackDamagedStreakInterval)
			{
				++m_onDamagedStreak;
			}
			else
			{
				m_elapsedOnDamagedStreakTime = 0;
				m_onDamagedStreak = 1;
			}

			if (Util.IsNull(attacker)) return false;
			if (m_creature.IsSkilling) return false;

			if (!disableCounterAttack)
			{
				// Example: a fifth hit within 0.3 seconds of the first forces CounterAttack
				// regardless of distance or chance.
				if (m_onDamagedStreak >= MaxCounterAttackDamagedStreak)
				{
					return CounterAttack(attacker);
				}
				else
				{
					// Grows by 250 on every such hit, even when the attacker is beyond 2.5 units
					// and no roll is made.
					m_counterAttackManPercent += CounterAttackIncreaseManPercent;

					if (CommonMath.GetDistance(m_creature, attacker) > 2.5f) return false;
					if (Util.RandomSuccessMan(m_counterAttackManPercent))
						return CounterAttack(attacker);
				}
			}

			return false;
		}

		/// <summary>
		/// Only the local player can be in manual mode. It is manual unless auto-play is on and no
		/// exploration move, move request or button press is active.
		/// </summary>
		private bool IsManualMode
		{
			get
			{
				if (!m_creature.IsMySelf) return false;

				var engine = Engine.Instance;

				return
					!engine.IsAutoPlay ||
					engine.IsExplorationAutoMove ||
					engine.IsExplorationAutoPointMove ||
					engine.MoveRequested ||
					engine.ButtonPressed;
			}
		}
	}
}
