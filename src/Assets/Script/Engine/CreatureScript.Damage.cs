/*
 * Handles the damage side of a creature: it gates skill use, tracks the attack in progress,
 * applies HP changes and turns each hit into a death, deep sleep, groggy or defeat reaction. A
 * computed hit enters through the second OnDamaged overload. That overload runs ProcessDamage,
 * which calculates damage, charges it to the shield or HP, sends an OnDamagedPacket, shows marks
 * and reflects damage back. ProcessDealResult then picks the reaction and hands it to
 * OnDealResult. Reflected damage is applied only by the controlling client; other clients send a
 * RequestDamagePacket, which OnRequestDamagePacket receives. State shared across these methods
 * includes m_hp through the Hp setter, the groggy gauge and the attack flags, which OnAttackStart
 * sets and OnAttackEnd clears.
 */
using System;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine.AI;
using Assets.Script.Engine.Option;
using Assets.Script.Logic;

namespace Assets.Script.Engine
{
    public sealed partial class CreatureScript : NetIDScript, IMotionEffectOwner, IMotionSoundOwner, ITransform, IPathAgent, ITarget
	{
	    /// <summary>
	    /// Only creatures under local control are gated here. A remote creature, or one without a
	    /// cooltime manager, always passes, so the answer otherwise comes entirely from CanUse.
	    /// </summary>
	    public bool CheckSkillUseCount(CombatButtonType buttonType)
	    {
            if ( !IsUnderMyControl )
            {
                return true;
            }

            if ( m_cooltimeManager == null )
            {
                return true;
            }

            return m_cooltimeManager.CanUse(buttonType);
        }

	    /// <summary>
	    /// Refuses only when the button uses cooltime and has no charges left. For example, a
	    /// cooltime button with 1 charge passes and one with 0 fails, while a button without
	    /// cooltime passes whatever its count.
	    /// </summary>
	    public bool CheckSkillCoolTime(CombatButtonType buttonType)
	    {
            if (!IsUnderMyControl)
            {
                return true;
            }

            if (m_cooltimeManager == null)
            {
                return true;
            }

            if (m_cooltimeManager.CheckUseCoolTime(buttonType) && m_cooltimeManager.GetAvailableCount(buttonType) == 0 )
            {
                return false;
            }

            return true;
        }

		/// <summary>
		/// The creature's own counter-attack data from GetCounterAttack is passed through; a
		/// hitIndex of -1 is the default when the caller has no particular hit.
		/// </summary>
		public bool CounterAttack( CreatureScript attacker, int hitIndex = -1, bool dashForAttack = false, float dashTimeForAttack = 0 )
		{
			return m_stateManager.CounterAttack(attacker,GetCounterAttack(), hitIndex, dashForAttack, dashTimeForAttack );
		}

	    public void OnAttackStart( int skillIndex, CombatButtonType buttonType, AttackTable.AttackPriority attackPriority)
		{
			// Both flags are cleared first so that afterwards exactly one of them is true: Normal
			// priority counts as a normal attack, and every other priority, Avoid included, counts
			// as skilling.
			IsNormalAttacking = false;
			IsSkilling = false;

			m_skillingIndex = skillIndex;
            
			if (attackPriority == AttackTable.AttackPriority.Normal)
			{
				IsNormalAttacking = true;
			}
			else
			{
				IsSkilling = true;
			}

			if (m_ai != null)
			{
				m_ai.OnAttackStart(skillIndex, attackPriority == AttackTable.AttackPriority.Avoid);
			}

			if (m_cooltimeManager != null)
			{
				// A Guard button spends cooltime only when the attack is an Avoid, so a plain
				// guard leaves its charges untouched. For other buttons ZeroCooltime only selects
				// the second argument; UseSkill is still called either way.
				if ( buttonType == CombatButtonType.Guard )
				{
					if (attackPriority == AttackTable.AttackPriority.Avoid)
					{
						m_cooltimeManager.UseSkill(buttonType, false);
					}
				}
				else if (ZeroCooltime)
				{
					m_cooltimeManager.UseSkill(buttonType, true);
				}
				else
				{
					m_cooltimeManager.UseSkill(buttonType, false);
				}
			}

			if (IsMySelf)
			{
				Engine.Instance.PlayerCombatUIManager.StartAttack();
			}

			// Using a Command button disables the command skill manager until something else
			// re-enables it.
			if (m_commandSkillManager != null  && buttonType == CombatButtonType.Command)
			{
				m_commandSkillManager.SetDisable();
			}

			if (m_battleDialogScript != null)
			{
				m_battleDialogScript.CreateDialogWhenSkill(skillIndex);
			}

			if (m_ridableScript != null)
			{
				m_ridableScript.OnAttackStart();
			}
		}

		/// <summary>
		/// Mirrors OnAttackStart by clearing both flags and setting m_skillingIndex back to -1.
		/// Monster skill cooling starts here at the end of the attack, while player cooltime is
		/// spent at the start.
		/// </summary>
		public void OnAttackEnd(int skillIndex, CombatButtonType buttonType, AttackTable.AttackPriority attackPriority)
		{
			IsNormalAttacking = false;
			IsSkilling = false;
			m_skillingIndex = -1;

			if (m_ai != null)
			{
				m_ai.OnAttackEnd(skillIndex, attackPriority == AttackTable.AttackPriority.Avoid);
			}

			if (m_monsterSkillCooltimeManager != null)
			{
				m_monsterSkillCooltimeManager.StartCooling(skillIndex);
			}

			if (IsMySelf)
			{
				Engine.Instance.PlayerCombatUIManager.EndAttack();
			}

			if (m_ridableScript != null)
			{
				m_ridableScript.OnAttackEnd(skillIndex);
			}

			if (m_groupActionScript != null)
			{
				// 스킬 사용후에 위치를 바꾸고 싶을 때는 여기에 코드 작성.
				m_groupActionScript.Skill(NetID, skillIndex);
			}
		}

		public void GuardStart()
		{
			m_stateManager.GuardStart();
		}

		public void GuardEnd(bool forceDoIt = false)
		{
			// While a state program is running, a guard end is ignored unless forceDoIt is passed.
			if ( !forceDoIt && IsDoingStateProgram() )
			{
				return;
			}

			m_stateManager.GuardEnd();
		}

		public bool IsDead {
			get
			{
				return m_isDead;
			}

		    set
            {
                // The death count goes up on each switch from the not-dead state to dead.
                if( IsMySelf && !m_isDead && value)
                {
                    Engine.Instance.CombatRecorder.IncPlayerDeadCount();
                }

		        m_isDead = value;
		    }
		}

	    public bool IsFalling { get; private set; }

	    public bool IsRidable
		{
			get
			{
				// A creature without a ridable script is never ridable.
				if (m_ridableScript == null)
				{
					return false;
				}

				return m_ridableScript.IsRidable;
			}
		}

		public bool ExcludeToBeTarget
		{
			get
			{
				return m_excludeToBeTarget;
			}

			set
			{
				m_excludeToBeTarget = value;
			}
		}

		public int MinHp { get; set; }
		public int AccDamageToMonsters { get; set; }

		public bool DisableCounterAttack { get; set; }
		public bool DisableAvoid { get; set; }
		public bool AlwaysCounterAttack { get; set; }
		public bool ZeroCooltime { get; set; }

		public Transform RideBone {
			get {
				// Without a ridable script there is no ride bone, so callers must handle null.
				if (m_ridableScript == null) {
					return null;
				}

				return GetBone(m_ridableScript.m_bone);
			}
		}

		public ServerLibrary.Packets.Hp Hp {
			get {
				return m_hp;
			}

			set {
			    // When syncing to the village server, any decrease is dropped: 500 to 300 is
			    // ignored, while 300 to 500 is accepted. Equal or higher values go on to the
			    // checks and listeners below.
			    if( (Engine.Instance.HasToSync == SyncTo.VillageServer) && (value < m_hp) )
                {
                    return;
                }

                m_hp = value;
				// The new value is checked against TotalMaxHp before the HP event, battle dialog
				// and golden toad recorder see it.
				m_hp.Check(Stat.TotalMaxHp.Int);

				if (m_eventScript != null)
				{
					m_eventScript.TryActivateHpEvent(this, gameObject);
				}

				if (m_battleDialogScript != null)
				{
					m_battleDialogScript.CreateDialogByHp();
				}

				if (Engine.Instance.CombatType == CombatType.Normal && CreatureType == CreatureType.GoldenToad)
				{
				    Engine.Instance.CombatRecorder.SetGoldenToadLeftHpRate( HpRate );
				}
			}
		}

		public AttackSequencer AttackSequencer
		{
			get
			{
				return m_attackSequencer;
			}
		}

		public IMaskCondition HitMaskCondition
		{
			get
			{
				return m_hitMaskCondition;
			}
		}

		public IMaskCondition DealMaskCondition
		{
			get
			{
				return m_dealMaskCondition;
			}
		}

		public int SpawnIndex { get; set; }

		/// <summary>
		/// This overload deals a fixed amount and skips dead creatures, a global halt and zero
		/// damage. It applies the damage with no attacker, so there is no shield, critical, AI
		/// reaction or reflection. The reaction is resolved with ignoreCreatureDefeatAction set, so
		/// the caller's defeat and groggy values are used directly unless HP reaches zero.
		/// </summary>
		public void OnDamaged(int damage, AttackTable.AttackPriority attackPriority, DefeatType defeat, GroggyType groggyType, CreatureScript attacker, bool killRecording )
		{
			if (CurrentStateType == CreatureStateType.Dead)
			{
				return;
			}

            if( Engine.Instance.NoDamage.Halt )
            {
                return;
            }

            if ( damage == 0 )
			{
				return;
			}

            SetHpWithDamage( damage, null );

			// The attacker may be null, in which case NetID.Invalid is reported in the packet and
			// to the damage display.
			var attackerNetID = NetID.Invalid;
			if (Util.IsNull(attacker) == false)
			{
				attackerNetID = attacker.NetID;
			}

            if (m_groupActionScript != null)
            {
                m_groupActionScript.OnDamaged(NetID);
            }

            var dmgPacket = new OnDamagedPacket(NetID, attackerNetID, false, damage, Hp.RawValue, true, m_explorationCreatureID);
            SendPacket(dmgPacket);

            ShowDamagedProcess( attackerNetID, false, damage, true );

			ProcessDealResult( attacker, attackPriority, defeat, groggyType, false, 0, true, false, groggyType != GroggyType.None, 0, 0, false, false, killRecording, true, false );
        }

        /// <summary>
        /// Returns the damage amount, or 0 when the creature is dead or damage is halted. The group
        /// action is notified before calculation, even when ProcessDamage then deals nothing.
        /// </summary>
        public int OnDamaged(CreatureScript attacker, int offence, float damageAdjustPercent, AttackTable.AttackPriority attackPriority, DefeatType defeat
			, GroggyType groggyType, int additionalGroggyPercent, bool isLongRange, bool rotateByAttackerOppositeSide, bool doNotKill, out bool isCritical, bool isGroggyAttack = false
			, float flyingTimeRate = 0, float flyingHeight = 0, bool isFlyingSmash = false, bool killRecording = true, bool ignoreCreatureDefeatAction = false, bool disableCounterAttack = true
			, float finalDamageRate = 1.0f, bool rotateToDealPosition = false )
		{
			isCritical = false;

			if (CurrentStateType == CreatureStateType.Dead)
			{
				return 0;
			}

            if( Engine.Instance.NoDamage.Halt )
            {
                return 0;
            }

            if (m_groupActionScript != null)
            {
                m_groupActionScript.OnDamaged(NetID);
            }


			int damage;
			// shieldDamaged is true only when the shield took the hit and SetShieldHpWithDamage
			// reported it still enabled. That value later forces GuardDefeat.
			var shieldDamaged = ProcessDamage(attacker, offence, damageAdjustPercent, isLongRange, disableCounterAttack, attackPriority, finalDamageRate, out damage, out isCritical);


			// The reaction is resolved even when ProcessDamage bailed out. When the AI consumed
			// the hit, damage still holds the computed amount although HP was not reduced.
			ProcessDealResult(attacker, attackPriority, defeat, groggyType, doNotKill, additionalGroggyPercent, isLongRange, rotateByAttackerOppositeSide, isGroggyAttack
				, flyingTimeRate, flyingHeight, isFlyingSmash, shieldDamaged, killRecording, ignoreCreatureDefeatAction, rotateToDealPosition );
			return damage;
		}
		/// <summary>
		/// Chooses the facing first, then branches on whether HP reached zero; only the non-fatal
		/// paths and the riderless-mount path reach OnDealResult.
		/// </summary>
		private void ProcessDealResult(CreatureScript attacker, AttackTable.AttackPriority attackPriority, DefeatType defeat, GroggyType groggyType, bool doNotKill
			, int additionalGroggyPercent, bool isLongRange, bool rotateByAttackerOppositeSide
			, bool isGroggyAttack, float flyingTimeRate, float flyingHeight, bool isFlyingSmash, bool shieldDamaged
			, bool killRecording, bool ignoreCreatureDefeatAction, bool rotateToDealPosition )
		{
			var result = DefeatType.None;
			var groggyResult = GroggyType.None;

			float defeatRotationY;
			// rotateToDealPosition keeps the creature's current facing instead of turning it
			// relative to the attacker.
			if ( rotateToDealPosition )
			{
				defeatRotationY = RotationY;
			}
			else
			{
				defeatRotationY = GetDefeatRotationY(attacker, rotateByAttackerOppositeSide);
			}

			// At zero HP a creature in the groggy-ridable state gets a plain Defeat and does not
			// die.
			if (Hp.IsZero())
			{
				// 기상중인 그로기 라이더 상태에서는 Hp가 0이어도 Die를 호출하지 않는다
				if (m_stateManager.IsGroggyRidableState())
				{
					result = DefeatType.Defeat;
				}
				else
				{
					// With no ridable script, or with a rider on board, the creature goes down for
					// good. A ridable with no rider instead falls through with GroggyRidable.
					if ((m_ridableScript == null) || IsRiderOn )
					{
						// A deep-sleeping target gives the attacker no kill credit.
						if (Util.IsNull(attacker) == false && IsDeepSleep == false)
						{
							attacker.OnKill(isGroggyAttack);
						}

						// Despite its name, this holds the attacker's own NetID, not its
						// ParentNetID.
						var attackerParentNetID = Util.IsNull(attacker) ? NetID.Invalid : attacker.NetID;
						if (CreatureType == CreatureType.Tank) {
							TankDeepSleep(attacker);
						} else if (CreatureTypeHelper.IsMassive(CreatureType) == true || doNotKill == false )
						{
							Die(defeat, attacker, killRecording);
						}
						else
						{
							DeepSleep(defeatRotationY, attackerParentNetID);
						}

						return;
					}
					else
					{
						groggyResult = GroggyType.GroggyRidable;
					}
				}
			}
			else
			{
				// The creature's own defeat action and the groggy roll are both bypassed, and the
				// caller's values are used as they are.
				if (ignoreCreatureDefeatAction)
				{
					result = defeat;
					groggyResult = groggyType;
				}
				else
				{
					if (CreatureStateTypeHelper.IsGroggyState(CurrentStateType) == false)
					{
						// The groggy roll is skipped while already groggy; this test also stops
						// Normal-priority hits from rolling while in GroggyDown.
						if ((CurrentStateType != CreatureStateType.GroggyDown) || (attackPriority != AttackTable.AttackPriority.Normal))
						{
							groggyResult = CheckGroggyOccur(attacker, attackPriority, groggyType, additionalGroggyPercent);
						}
					}

					// With no groggy result: no attacker uses the caller's defeat, a shield hit
					// gives GuardDefeat, and otherwise Judge decides from the creature's defeat
					// action, or the mount's when a rider is on.
					if (groggyResult == GroggyType.None)
					{
						if (Util.IsNull(attacker))
						{
							result = defeat;
						}
						else if (shieldDamaged)
						{
							result = DefeatType.GuardDefeat;
						}
						else 
						{
							var defeatAction = m_defeatAction;
							if ((m_ridableScript != null) && IsRiderOn)
							{
								defeatAction = m_ridableScript.DefeatAction;
							}
							result = Judge.GetDefeatResult(attackPriority, defeatAction, defeat);
						}
					}
				}
			}

			if (Util.IsNull(attacker) == false
				&& attacker.CreatureType == CreatureType.Player
				&& CreatureType == CreatureType.Player
				&& attacker.IsEnemy(this) == false)
			{
				// Only logs a player hitting a non-enemy player; the damage has already been
				// applied by this point.
				Debug.LogErrorFormat("{0} is try to attack {1}. current skil index {2}, current hit index {3}", attacker.Name, Name, attacker.CurrentSkillIndex, attacker.CurrentHitIndex);
			}

			// The trailing 0.0f and the two false arguments are fixed for every hit resolved here.
			OnDealResult(defeatRotationY, result, groggyResult, isLongRange, attacker, flyingTimeRate, flyingHeight, isFlyingSmash, 0.0f
				, false, false );
		}

		public void TankDeepSleep(CreatureScript attacker = null) {
			// Zero HP goes through the Hp setter so the HP listeners fire; in village-server sync
			// mode that setter drops the decrease.
			this.Hp = new ServerLibrary.Packets.Hp(0);
			var attackerParentNetID = NetID.Invalid;
			if (Util.IsNull(attacker) == false)
			{
				// Unlike ProcessDealResult, this passes the attacker's ParentNetID to the state
				// manager.
				attackerParentNetID = attacker.ParentNetID;
			}

		    if (m_groupActionScript != null)
		    {
		        m_groupActionScript.OnDie(NetID);
		    }

            IsDeepSleep = true;
		    m_stateManager.TankDeepSleep(attackerParentNetID);
		}

		/// <summary>
		/// Returns the current facing when there is no attacker. A child Friend attacker is
		/// replaced by its parent from the repository; if that parent is not found, the current
		/// facing is kept.
		/// </summary>
		private float GetDefeatRotationY(CreatureScript attacker, bool rotateByAttackerOppositeSide)
		{
			var rotation = RotationY;

			var parentAttacker = attacker;
			if (Util.IsNull(attacker))
			{
				return rotation;
			}

			if (attacker.IsChild && attacker.CreatureType == CreatureType.Friend)
			{
				var parentNetID = attacker.ParentNetID;
				parentAttacker = Engine.Instance.CreatureRepository.Get(parentNetID);
			}

			if (Util.IsNull(parentAttacker) == false)
			{
				// 아토믹운은 뒤에서 맞아도 컨잭 등으로 쓰러지면 멍치 자세가 아니라 맞아도 멍치 자세로 되도록 구현
				// 원래 AutomicUne는 뒤에서 오면 defeatFront로 처리 된다. 그래서 뒤에서 맞아도 defeatFront 동작을 한다.
				if( rotateByAttackerOppositeSide && IsFrontOf(parentAttacker) )
				{
					rotation = parentAttacker.RotationY + 180.0f;
				}
				else
				{
					rotation = CommonMath.GetRotationY(this, parentAttacker);
				}
			}

			return rotation;
		}

		/// <summary>
		/// Works on the XZ plane: the dot product of the attacker's forward vector and the
		/// attacker-to-this vector is positive only strictly ahead. A creature exactly beside the
		/// attacker (dot 0) is not in front.
		/// </summary>
		private bool IsFrontOf(CreatureScript attacker)
		{
			var forward = CommonMath.RotateToVec2(attacker.RotationY);
			var from = new Vector2(attacker.Position.x, attacker.Position.z);
			var to = new Vector2(Position.x, Position.z);
			var dir = to - from;

			return Vector2.Dot(forward, dir) > 0.0f;
		}

		public void OnReflectDamage(CreatureScript reflector, int reflectDamage)
		{
			// Zero reflected damage is ignored entirely.
			if (reflectDamage == 0)
			{
				return;
			}

			var attackerNetID = NetID.Invalid;
			if (Util.IsNull(reflector) == false)
			{
				// The reflector's ParentNetID is reported as the attacker, so damage reflected by
				// a child is credited to its parent.
				attackerNetID = reflector.ParentNetID;
			}

			// Only the controlling client changes HP and broadcasts it. Any other client asks the
			// owner through RequestDamagePacket and leaves its local HP alone.
			if (IsUnderMyControl)
			{
                SetHpWithDamage( reflectDamage, reflector );

                var dmgPacket = new OnDamagedPacket(NetID, attackerNetID, false, reflectDamage, Hp.RawValue, true, m_explorationCreatureID);
				SendPacket(dmgPacket);

				ShowDamagedProcess(attackerNetID, false, reflectDamage, true);
			}
			else
			{
				var dmgPacket = new RequestDamagePacket(NetID, attackerNetID, false, reflectDamage, true);
				Engine.Instance.SendCreaturePacket(dmgPacket);
			}
		}

		/// <summary>
		/// The return value means the shield absorbed the hit and stayed enabled, not that damage
		/// was dealt. The out damage is 0 only when the method exits before the Judge call.
		/// </summary>
		public bool ProcessDamage(CreatureScript attacker, int offence, float damageAdjustPercent, bool isLongRange, bool disableCounterAttack, AttackTable.AttackPriority attackPriority, float finalDamageRate, out int damage, out bool isCritical)
		{
			damage = 0;
			isCritical = false;

            if( Engine.Instance.NoDamage.Halt )
            {
                return false;
            }

            var attackerAdd = false;
			if (Util.IsNull(attacker) == false)
			{
				// A null attacker, such as environmental damage, counts as able to deal damage.
				attackerAdd = attacker.CanDamage();
			}
			else
			{
				attackerAdd = true;
			}

			if (CanBeDamaged() == false || attackerAdd == false)
			{
				return false;
			}

			damage = Judge.GetDamage(offence, damageAdjustPercent, attacker, this, isLongRange, attackPriority, IsGuarding, out isCritical);

			// Example: 1000 damage with finalDamageRate 1.5 gives 1500, then the result is capped
			// at m_maxDamageValue. The cast truncates, so 3 with a rate of 0.5 gives 1.
			damage = (int)Mathf.Min(damage * finalDamageRate, m_maxDamageValue);

			if (isCritical)
			{
				// A critical hit applies option buffs to both sides, carrying the damage amount.
				attacker.OptionBuffContainer.Apply(Option.OptionBuff.ApplyCondition.CriticalAttack, this, damage ,true);
				OptionBuffContainer.Apply(Option.OptionBuff.ApplyCondition.CriticalDefeat, attacker, damage, true);
			}

			bool shieldDamaged;
            // The shield takes hits only while it has HP and the creature is not in the Attack
            // state; while attacking, hits go straight to HP.
            if ((m_hasShield == true) && (m_shieldHp.RawValue > 0) && (CurrentStateType != CreatureStateType.Attack))
			{
				shieldDamaged = true;
			}
			else
			{
				shieldDamaged = false;
			}

			if (m_ai != null)
			{
				// When the AI consumes the hit, nothing is deducted, sent, shown or reflected.
				if (m_ai.OnDamaged(attacker, damage, disableCounterAttack))
				{
					return false;
				}
			}

			// 쉴드로 실제 데미지가 들어오지 않았으면 서버로 패킷을 보내지 않는다.
			// 서버에 보내면 OK를 하겠지만 실제 서버에서는 Dead가 아니기 때문에
			// 클라이언트만 Dealed되어 Hp값이 서버와 달라질 것이다
			// OnShieldDamaged는 디펜스 퀘스트 드랍 카운트만 알려주기 때문에 문제 없다.
			var isShieldEnable = false;
			if (shieldDamaged)
			{
				isShieldEnable = SetShieldHpWithDamage(damage, attacker);
			}
			else
			{
                SetHpWithDamage(damage, attacker);
			}

			var attackerNetID = NetID.Invalid;
			if (Util.IsNull(attacker) == false)
			{
				attackerNetID = attacker.ParentNetID;
			}

			// The packet carries the current Hp, which is unchanged when the shield took the hit.
			var dmgPacket = new OnDamagedPacket( NetID, attackerNetID, isCritical, damage, Hp.RawValue, isLongRange, m_explorationCreatureID );
			SendPacket(dmgPacket);

			ShowDamagedProcess(attackerNetID, isCritical, damage, isLongRange);

			ProcessShowDamageCheat(damageAdjustPercent, damage, isCritical);

			// Reflection runs last, after the hit has been shown and sent.
			ReflectDamageToAttacker(attacker, damage, isLongRange);

			return isShieldEnable;
		}

		/// <summary>
		/// Accumulates debug damage figures while IsShowAllDamage is on; each hit restarts the
		/// 3-second display timer.
		/// </summary>
		private void ProcessShowDamageCheat( float damageAdjustPercent, int damage, bool isCritical )
		{
			if (Engine.Instance.IsShowAllDamage == true)
			{
				Engine.Instance.ShowDamageCheatTimer = 3.0f;
				Engine.Instance.ShowDamageCheatAllDamage = Engine.Instance.ShowDamageCheatAllDamage + damage;

				var showDamageAndCritical = new ShowDamageAndCritical(damage, isCritical, damageAdjustPercent);
				Engine.Instance.DamageAndCriticals.Add(showDamageAndCritical);

				Engine.Instance.HitAndCriticalCount.HitCount = Engine.Instance.HitAndCriticalCount.HitCount + 1;

				if( isCritical )
				{
					Engine.Instance.HitAndCriticalCount.CriticalCount = Engine.Instance.HitAndCriticalCount.CriticalCount + 1;
				}
			}
		}

		public void ApplyElementalValue(CreatureScript attacker, ref int original)
		{
			// A zero divisor turns the elemental system off, which also protects the divisions in
			// the three helpers. An attacker outside the three elements changes nothing.
			if (Engine.Instance.DataManager.m_onePercentPerElementalValue == 0)
			{
				return;
			}

			// 반드시 특정 속성이 우위인 속성들 기준으로 찾아가야 버그가 발생하지 않는다.

			// 나무는 불에게 약하다.
			if (attacker.ElementalType == ElementalType.FireElemental)
			{
				if (ElementalType == ElementalType.WoodElemental)
				{
					ApplyWeaknessElementalValue(attacker, ref original);
				}
				else if (ElementalType == ElementalType.FireElemental)
				{
					ApplyEqualElementalValue(attacker, ref original);
				}
				else
				{
					ApplyIrrelevantElementalValue(attacker, ref original);
				}
			}
			// 물은 나무에게 약하다.
			else if (attacker.ElementalType == ElementalType.WoodElemental)
			{
				if (ElementalType == ElementalType.WaterElemental)
				{
					ApplyWeaknessElementalValue(attacker, ref original);
				}
				else if (ElementalType == ElementalType.WoodElemental)
				{
					ApplyEqualElementalValue(attacker, ref original);
				}
				else
				{
					ApplyIrrelevantElementalValue(attacker, ref original);
				}
			}
			// 불은 물에게 약하다.
			else if (attacker.ElementalType == ElementalType.WaterElemental)
			{
				if (ElementalType == ElementalType.FireElemental)
				{
					ApplyWeaknessElementalValue(attacker, ref original);
				}
				else if (ElementalType == ElementalType.WaterElemental)
				{
					ApplyEqualElementalValue(attacker, ref original);
				}
				else
				{
					ApplyIrrelevantElementalValue(attacker, ref original);
				}
			}
		}
		/// <summary>
		/// PvP-style combat types use the raw elemental value, and every other type scales it by
		/// 1.2 before dividing. For example, with a value of 50 and 5 per percent, PvE gives
		/// (int)60.0 / 5 = 12 percent and PvP gives 10.
		/// </summary>
		private void ApplyWeaknessElementalValue(CreatureScript attacker, ref int original)
		{
			int percent = 0;
			if ((Engine.Instance.CombatType == CombatType.PvPLeague) || (Engine.Instance.CombatType == CombatType.FreeForAll)
				|| (Engine.Instance.CombatType == CombatType.GuildBattle || Engine.Instance.CombatType == CombatType.GuildWarFare))
			{
				percent = attacker.CurrentElementalValue / Engine.Instance.DataManager.m_onePercentPerElementalValue;
			}
			else
			{
				// The cast truncates before the integer division, so any fraction from the 1.2
				// scale is lost.
				percent = (int)(attacker.CurrentElementalValue * 1.2) / Engine.Instance.DataManager.m_onePercentPerElementalValue;
			}

			original = original + CommonMath.PercentValue(original,percent);
		}
		private void ApplyEqualElementalValue(CreatureScript attacker, ref int original)
		{
			// 같은 경우 공격자가 더 높은 경우에 퍼센테이지가 적용된다.
			int elemental = Mathf.Max(0, attacker.CurrentElementalValue - CurrentElementalValue);
			int percent = elemental / Engine.Instance.DataManager.m_onePercentPerElementalValue;
            original = original + CommonMath.PercentValue(original, percent);
		}
		private void ApplyIrrelevantElementalValue(CreatureScript attacker, ref int original)
		{
			// The defender's own elemental value plays no part in this case.
			int percent = attacker.CurrentElementalValue / Engine.Instance.DataManager.m_onePercentPerElementalValue;
            original = original + CommonMath.PercentValue(original, percent);
		}

		/// <summary>
		/// Whether the attack is avoided is decided entirely by Judge.IsAvoid.
		/// </summary>
		public bool CanAvoid(CreatureScript attacker)
		{
			return Judge.IsAvoid(this, attacker);
		}

		/// <summary>
		/// The attacker is dereferenced, so it must not be null here.
		/// </summary>
		public void ShowMiss(CreatureScript attacker)
		{
			ProcessShowDamageCheatForMiss();

			if (m_markScript != null)
			{
				m_markScript.ShowAvoid( attacker.NetID );
			}

			SendPacket(new AttackMissPacket(NetID, attacker.NetID ));
		}

		private static void ProcessShowDamageCheatForMiss()
		{
			if (Engine.Instance.IsShowAllDamage == true)
			{
				// Misses are recorded with -1 for both damage and percent so the debug list can
				// tell them apart from hits.
				var showDamageAndCritical = new ShowDamageAndCritical(-1, false, -1);
				Engine.Instance.DamageAndCriticals.Add(showDamageAndCritical);
			}
		}

		/// <summary>
		/// Reflection from a child attacker goes to its parent creature; if that parent is missing
		/// from the repository, the reflection is dropped.
		/// </summary>
		private void ReflectDamageToAttacker(CreatureScript attacker, int damage, bool isLongRange)
		{
			if (Util.IsNull(attacker))
			{
				return;
			}

			var reflectDamage = Judge.GetReflectDamage(attacker, this, damage, isLongRange);

			// 자식은 레이드에서 죽일 수 없다. 원래의 Philia_5 몬스터로 돌아가야한다.
			if (attacker.IsChild)
			{
				var parentAttacker = Engine.Instance.CreatureRepository.Get(attacker.ParentNetID);
				if (Util.IsNull(parentAttacker) == false)
				{
					parentAttacker.OnReflectDamage(this, reflectDamage);
				}
			}
			else
			{
				attacker.OnReflectDamage(this, reflectDamage);
			}
		}

		/// <summary>
		/// The gates run in order: a requested type, an attacker that is a Player or Friend, the
		/// creature's GroggyInfo, then either the gauge or a random roll. AlwaysOccur returns the
		/// requested type with no roll, turned into GroggyRidable for ridables.
		/// </summary>
		public GroggyType CheckGroggyOccur(CreatureScript attacker, AttackTable.AttackPriority attackPriority, GroggyType groggyType, int additionalGroggyPercent)
		{
			if (groggyType == GroggyType.None)
			{
				return GroggyType.None;
			}

			if (Util.IsNull(attacker))
			{
				return GroggyType.None;
			}

			if (attacker.CreatureType != CreatureType.Player && attacker.CreatureType != CreatureType.Friend)
			{
				return GroggyType.None;
			}

			switch (GroggyInfo)
			{
				case GroggyInfo.AlwaysOccur:
					if (m_ridableScript != null)
					{
						groggyType = GroggyType.GroggyRidable;
					}

					return groggyType;
				case GroggyInfo.NeverOccur:
					return GroggyType.None;
				case GroggyInfo.GroggyOnly:
					if (groggyType != GroggyType.Groggy)
					{
						return GroggyType.None;
					}
					break;
				case GroggyInfo.GroggyDownOnly:
					if (groggyType != GroggyType.GroggyDown)
					{
						return GroggyType.None;
					}
					break;
			}

			// 레이드에서는 그로기 게이지를 채우는 방식으로
			if (m_useGroggyValue)
			{
				if (m_groggyValue >= m_groggyMaxValue)
				{
					return GroggyType.Groggy;
				}

				return GroggyType.None;
			}

			// 대륙 레이드에서는 3마리 이상의 다운이 적용되지 않는다. 
			if (Engine.Instance.CombatType != CombatType.Tutorial)
			{
				if (Engine.Instance.CombatRecorder.IsOverMaxGroggCreatureCount())
				{
					return GroggyType.None;
				}
			}

			if (groggyType == GroggyType.None)
			{
				return GroggyType.None;
			}

			// The base chance depends on whether the priority is non-Normal, on the creature type
			// and on the requested groggy type.
			var groggyPercent = GroggyTable.GetGroggyManPercent((attackPriority != AttackTable.AttackPriority.Normal), CreatureType, groggyType);

			if (groggyType == GroggyType.Groggy)
			{
				groggyPercent += m_extraGroggyPercentManValue;
			}
			else if (groggyType == GroggyType.GroggyDown )
			{
				groggyPercent += m_extraGroggyDownPercentManValue;
			}
			// Example: a base of 2000 plus an extra of 300 plus additionalGroggyPercent 5 (times
			// 100) gives 2800 before clamping.
			groggyPercent += (additionalGroggyPercent * 100);

			CheckGroggyMinMax( ref groggyPercent );

			// A chance clamped to zero returns None without rolling.
			if (groggyPercent == 0)
			{
				return GroggyType.None;
			}

			// The attacker's raw stat bonus is added in a long. For GroggyDown,
			// IncGroggyDownPercent replaces IncGroggyPercent rather than adding to it.
			long totalGroggyPercent = groggyPercent + attacker.Stat.IncGroggyPercent.Raw;
			CheckGroggyMinMax( ref groggyPercent );

			if (groggyType == GroggyType.GroggyDown)
			{
				totalGroggyPercent = groggyPercent + attacker.Stat.IncGroggyDownPercent.Raw;
				CheckGroggyMinMax(ref groggyPercent);
			}

			if (Util.RandomSuccessMan(totalGroggyPercent))
			{
				// On success a ridable creature always gets GroggyRidable, whatever type was
				// requested.
				if (m_ridableScript != null)
				{
					groggyType = GroggyType.GroggyRidable;
				}

				return groggyType;
			}

			return GroggyType.None;
		}

		/// <summary>
		/// Clamps the value to the range 0 to CommonMath.MaxManPercentValue.
		/// </summary>
		private void CheckGroggyMinMax(ref int groggyPercent)
		{
			if (groggyPercent > CommonMath.MaxManPercentValue)
			{
				groggyPercent = CommonMath.MaxManPercentValue;
			}

			if (groggyPercent < 0)
			{
				groggyPercent = 0;
			}
		}

		/// <summary>
		/// Monsters can always be pulled and non-player, non-monster types never. Players can be
		/// pulled except in GuardCounter, and during Attack only when it is a normal attack rather
		/// than a skill.
		/// </summary>
		public bool CanBePulled()
		{
			if (CreatureType == CreatureType.Monster)
			{
				return true;
			}

			if (CreatureType == CreatureType.Player)
			{
				if (CurrentStateType == CreatureStateType.GuardCounter)
				{
					return false;
				}

				if (CurrentStateType == CreatureStateType.Attack)
				{
					return IsNormalAttacking;
				}
				else
				{
					return true;
				}
			}

			return false;
		}

		private bool ShowDamageMark(CreatureScript attacker)
		{
			// In GuildWarFare a null attacker shows the mark only on the local player's own
			// character. Tank hits always show; otherwise the mark shows when the local player is
			// the attacker or neither side is on the local team.
			if (Engine.Instance.CombatType == CombatType.GuildWarFare)
			{
				if (Util.IsNull(attacker))
				{
					return IsMySelf;
				}
				if (attacker.CreatureType == CreatureType.Tank)
				{
					return true;
				}
				return Engine.Instance.Player.NetID == attacker.NetID || IsMyTeam == false && attacker.IsMyTeam == false;
			}
			// In these cooperative modes only the local player's own hits show, or hits on the
			// local character when there is no attacker; all other modes show every mark.
			if (Engine.Instance.CombatType == CombatType.Coop
				|| Engine.Instance.CombatType == CombatType.Defence
				|| Engine.Instance.CombatType == CombatType.EliteRaid
				|| Engine.Instance.CombatType == CombatType.Exploration )
			{
				if (attacker != null)
				{
					return Engine.Instance.Player.NetID == attacker.NetID;
				}
				else
				{
					return IsMySelf;
				}
			}

			return true;
		}

		private void ShowDamagedProcess(NetID attackerNetID, bool critical, int damage, bool isLongRange)
		{
			// The attacker is looked up again by NetID and may be null, as packets and
			// environmental damage can name no creature.
			var attacker = Engine.Instance.CreatureRepository.Get(attackerNetID);

			// Marks appear only for positive damage, but the material effect, gauge and combat
			// action below run for any amount.
			if (m_markScript != null && damage > 0)
			{
				var hitPosition = Vector3.zero;
				var showOnHitPosition = false;
				if (m_showDamageOnHitPosition && Util.IsNull(attacker) == false)
				{
					showOnHitPosition = true;
					hitPosition = attacker.Position;
				}

                if (ShowDamageMark(attacker))
				{
					m_markScript.ShowDamageMark(critical, damage, showOnHitPosition, hitPosition);
				}
			}

			float bloomRate = 1;
			if (CreatureType == CreatureType.ChapterBossMonster || CreatureType == CreatureType.RaidBossMonster)
			{
				// Boss monster types get three times the damage bloom.
				bloomRate = 3;
			}

			m_hitOrInvincibleIndicator.PlayDamageMaterialEffect(IsMyTeam, critical, bloomRate);
			if (m_useGroggyValue && GroggyType != GroggyType.Groggy)
			{
				// Example: a gauge at 900 with a max of 1000 and 300 damage becomes 1000. While
				// already in the Groggy type, the gauge does not fill.
				m_groggyValue = Math.Min(m_groggyMaxValue, m_groggyValue + damage);
			}

			// Damage to monsters in Coop, EliteRaid and Defence is added to the attacker's
			// AccDamageToMonsters running total.
			if (CreatureTypeHelper.IsMonsterType(CreatureType) == true)
			{
				if ((Engine.Instance.CombatType == CombatType.Coop)
					|| (Engine.Instance.CombatType == CombatType.EliteRaid)
					|| (Engine.Instance.CombatType == CombatType.Defence))
				{
					if (Util.IsNull(attacker) == false)
					{
						attacker.AccDamageToMonsters += damage;
					}
				}
			}

			Engine.Instance.CombatAction.OnDamage(this, attackerNetID, damage);
		}

		/// <summary>
		/// Called on the mount to pass run and stand notices to its rider's state manager; it does
		/// nothing without a ridable script or a rider.
		/// </summary>
		public void NotifyRiderToRun()
		{
			if (m_ridableScript == null)
			{
				return;
			}

			if (m_ridableScript.Rider == null)
			{
				return;
			}

			m_ridableScript.Rider.OnRidableRun();
		}

		public void NotifyRiderToStand()
		{
			if (m_ridableScript == null)
			{
				return;
			}

			if (m_ridableScript.Rider == null)
			{
				return;
			}

			m_ridableScript.Rider.OnRidableStand();
		}

		public void OnRidableRun()
		{
			m_stateManager.OnRidableRun();
		}

		public void OnRidableStand()
		{
			m_stateManager.OnRidableStand();
		}

		public void OnRidableAttack()
		{
			m_stateManager.OnRidableAttack();
		}

		public void HideDecal(bool hide)
		{
			if (m_decalScript == null)
			{
				return;
			}

			m_decalScript.Hide(hide);
		}

		public void ShowHideCoreTargetingEffect( bool shouldShow )
		{
			if( m_coreTargetingEffectManager != null )
			{
				m_coreTargetingEffectManager.ShowHide( shouldShow );
			}
		}

		// 패킷 처리
		public void OnDamagedPacket(NetID attackerNetID, bool isCritical, int damage, int hp, bool isLongRange)
		{
			// The packet's HP is taken as the new value through the Hp setter, so the
			// village-server rule and the HP listeners still apply.
			Hp = new ServerLibrary.Packets.Hp(hp);

			var attackerCreature = Engine.Instance.CreatureRepository.Get(attackerNetID);

			if (attackerCreature != null)
			{
				// Life-on-hit is computed on the attacker's side, and only the client controlling
				// the attacker actually heals.
				attackerCreature.CureHpWithAttackDamage(damage, this);
			}

			ShowDamagedProcess(attackerNetID, isCritical, damage, isLongRange);
		}

		public void OnRequestDamagePacket(NetID attackerNetID, bool isCritical, int damage, bool isLongRange)
		{
			// Runs on the client that received the request. OnReflectDamage applies it here only
			// when this creature is under local control.
			var attacker = Engine.Instance.CreatureRepository.Get(attackerNetID);
			OnReflectDamage(attacker, damage);
		}

		public void CureHpWithAttackDamage( int damage, CreatureScript target )
		{
			if( IsUnderMyControl == false )
			{
				return;
			}

			// Example: 1000 damage on a groggy target adds RateInt(1000) from the groggy-hit stat
			// plus RateInt(1000) from the per-hit stat. A total of zero sends no cure packet.
			int cureHp = 0;
			if (target.GroggyType != GroggyType.None)
			{
				cureHp += Stat.IncHpPerGroggyHitPercent.RateInt(damage);
			}
			cureHp += Stat.IncHpPerHitDamagePercent.RateInt(damage);

			if (cureHp != 0)
			{
				CureHpAndSendPacket(cureHp, true);
			}
		}
	}
}
