/*
 * Runs one AI creature's attack cycle. GetState ranks the moment as idle, attacking, cooling,
 * choosing, attackable or too far, using the target, the attack flag, a countdown and the chosen
 * next attack. Process then stands, chooses, attacks, waits or moves to match. Update counts the
 * countdown down, OnAttackStart and OnAttackEnd bracket each attack, and OnAttackEnd restarts the
 * countdown. A choice is either the due timer skill or a weighted random pick among skills that
 * are off cooldown and in range. SetNextAttackIndex caches the chosen attack's range and angle for
 * IsAttackable.
 */
using System;
using Assets.Script.Common;
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script.Engine.AI
{
    public class AIHelper
    {
        /// <summary>
        /// Lower bound for every countdown set from an interval or a cool time.
        /// </summary>
        private const float MinAttackInterval = 0.2f;

        private readonly CreatureScript m_creature;
        private readonly IAIManager m_aiScript;
        private readonly bool m_comboCancelable;
        private readonly bool m_variateCoolTime;

        private float m_attackRange;
        private int m_anglePossible;
        private float m_attackCheckTime;
        private bool m_isAttacking;
        private bool m_useSpecificSkillCoolTime;
        private float m_specificSkillCoolTime;

        private float m_elpasedTargetChasingTime;
        /// <summary>
        /// Boss-type creatures give up a chase after 3 or 5 seconds; float.MaxValue makes the limit
        /// unreachable in practice for other types.
        /// </summary>
        private readonly float m_maxTargetChasingTime;

        public AIHelper(CreatureScript creature, IAIManager aiScript, bool comboCancelable,
            bool variateCoolTime)
        {
            m_creature = creature;
            m_aiScript = aiScript;
            m_comboCancelable = comboCancelable;
            m_variateCoolTime = variateCoolTime;
            switch (creature.CreatureType)
            {
                case CreatureType.RaidBossMonster:
                    m_maxTargetChasingTime = 3f;
                    break;

                case CreatureType.SemiBossMonster:
                case CreatureType.BossMonster:
                case CreatureType.ChapterBossMonster:
                    m_maxTargetChasingTime = 5f;
                    break;

                default:
                    m_maxTargetChasingTime = float.MaxValue;
                    break;
            }
        }

        /// <summary>
        /// null means no attack has been chosen; -1 means the creature's basic attack rather than a
        /// skill.
        /// </summary>
        public int? NextAttackIndex { get; private set; }

        public void SetInitAttackCheckTime(float rate)
        {
            float attackInterval = m_aiScript.AttackInterval;
            // Example: interval 2 with rate 0.05 gives 0.1, which is raised to 0.2.
            m_attackCheckTime = Math.Max(MinAttackInterval, attackInterval * rate);
        }

        public void Update(float elapsedTime)
        {
            // The countdown can go negative; GetState treats any value of 0 or less as ready.
            m_attackCheckTime -= elapsedTime;
        }

        /// <summary>
        /// Makes two passes over the current level's skills. First it keeps ready skills whose
        /// range band contains the target distance. If none qualify, it keeps ready skills whose
        /// range plus 1 exceeds the longest range among those whose minimum range is met.
        /// </summary>
        private AISkillInfo[] GetValidAISkillInfo(ITarget target)
        {
            AISkillInfo[] aiSkillInfo = m_aiScript.CurrentAILevelInfo.m_aiSkillInfo;
            var validSkillInfos = new System.Collections.Generic.List<AISkillInfo>();

            // Without a target the distance stays 0, so only skills with a minimum range of 0 or
            // less pass the first filter.
            float distanceToTarget = 0f;
            if (!Util.IsNull(target))
            {
                distanceToTarget = GetDistanceToTarget(target);
            }

            float maxValidRange = 0f;
            foreach (AISkillInfo info in aiSkillInfo)
            {
                // A 0 percent skill can never be rolled, so it is ignored in both passes.
                if (info.Percent == 0)
                {
                    continue;
                }

                int skillIndex = info.SkillIndex;

                // skip if the skill isn't ready yet.
                if (!m_creature.CheckMonsterSkillCoolTime(skillIndex))
                {
                    continue;
                }

                AttackTable.Attack skill = GetSkill(skillIndex);
                bool inMaxRange = distanceToTarget <= skill.Range;
                bool inMinRange = distanceToTarget >= skill.MinRange;
                if (inMaxRange && inMinRange)
                {
                    validSkillInfos.Add(info);
                }

                // The longest range is tracked even when the target is beyond it, which gives the
                // fallback pass a reference range.
                if (inMinRange)
                {
                    if (skill.Range > maxValidRange)
                    {
                        maxValidRange = skill.Range;
                    }
                }
            }

            // Use the skill with the longest range, if a target is out of range
            if (validSkillInfos.Count == 0)
            {
                // Example: ready ranges 3, 5 and 5.5 give a longest range of 5.5; 5 + 1 > 5.5
                // keeps 5 and 5.5, while 3 + 1 drops out. This pass does not check minimum range.
                foreach (AISkillInfo info in aiSkillInfo)
                {
                    if (info.Percent == 0)
                    {
                        continue;
                    }

                    int skillIndex = info.SkillIndex;

                    // skip if the skill isn't ready yet.
                    if (!m_creature.CheckMonsterSkillCoolTime(skillIndex))
                    {
                        continue;
                    }

                    AttackTable.Attack skill = GetSkill(skillIndex);
                    // give +1m for the distance diffrence because the skill with it's mid-range is more reasonable.
                    if (skill.Range + 1f > maxValidRange)
                    {
                        validSkillInfos.Add(info);
                    }
                }
            }

            return validSkillInfos.ToArray();
        }

        /// <summary>
        /// Index -1 maps to the basic attack. An index the creature lacks logs a warning and also
        /// falls back to the basic attack.
        /// </summary>
        private AttackTable.Attack GetSkill(int skillIndex)
        {
            if (skillIndex == -1)
            {
                return m_creature.GetAttack();
            }

            AttackTable.Attack skill = m_creature.GetSkill(skillIndex);
            if (skill == null)
            {
                Debug.LogWarning(string.Format("Skill Index {0} do not exist for {1}", skillIndex, m_creature.Name));

                // by design to use atk if null
                skill = m_creature.GetAttack();
            }

            return skill;
        }

        /// <summary>
        /// Makes a cumulative percent roll over the valid skills. Example: weights 30 and 50 with
        /// roll 45 skip the first (30 ≤ 45) and pick the second (80 &gt; 45). Returns null when
        /// nothing is valid.
        /// </summary>
        public AISkillInfo FindNextAttackWithSettingValue(ITarget target)
        {
            AISkillInfo[] validSkillInfo = GetValidAISkillInfo(target);
            int choosenPercent = UnityEngine.Random.Range(0, 100);
            int totalPercent = 0;

            if (validSkillInfo.Length == 0)
            {
                return null;
            }

            AISkillInfo info = null;

            foreach (AISkillInfo skillInfo in validSkillInfo)
            {
                totalPercent += skillInfo.Percent;
                if (totalPercent > choosenPercent)
                {
                    info = skillInfo;
                    break;
                }
            }

            if (info == null)
            {
                // A roll at or above the summed weights (e.g. 85 against 30 + 50) falls back to a
                // uniform pick.
                info = validSkillInfo[UnityEngine.Random.Range(0, validSkillInfo.Length)];
            }

            return info;
        }

        public enum State
        {
            Attackable,
            Attacking,
            TooFarToAttack,
            Cooling,
            ChoosingAttack,
            Idle,
        }

        /// <summary>
        /// The checks run in priority order: no target, then attack in progress, then countdown,
        /// then no choice, then range and angle.
        /// </summary>
        public State GetState(ITarget target)
        {
            if (Util.IsNull(target))
            {
                return State.Idle;
            }
            if (m_isAttacking)
            {
                return State.Attacking;
            }
            if (m_attackCheckTime > 0f)
            {
                return State.Cooling;
            }
            if (!NextAttackIndex.HasValue)
            {
                return State.ChoosingAttack;
            }
            if (IsAttackable(target))
            {
                return State.Attackable;
            }
            return State.TooFarToAttack;
        }

        /// <summary>
        /// Called with the state from GetState; each branch performs one frame's action for that
        /// state.
        /// </summary>
        public void Process(ITarget target, State state)
        {
            switch (state)
            {
                case State.Idle:
                    {
                        if (m_comboCancelable)
                        {
                            m_creature.CancelAttackCombo();
                        }

                        m_creature.Stand();
                    }
                    break;

                case State.ChoosingAttack:
                    DecideNextAttack(target);
                    break;

                case State.Attacking:
                    {
                        m_creature.InputRotationY = CommonMath.GetRotationY(m_creature, target);

                        // A basic combo is dropped once the target is more than 3 units beyond the
                        // creature's attack range.
                        if (m_creature.IsNormalAttacking && m_comboCancelable && GetDistanceToTarget(target) > m_creature.AttackRange + 3f)
                        {
                            m_creature.CancelAttackCombo();
                        }
                    }
                    break;

                case State.Cooling:
                    {
                        StandLookingAtTarget(target);
                    }
                    break;

                case State.Attackable:
                    {
                        float rotationY = 0f;
                        // With no target the creature keeps its current facing.
                        if (Util.IsNull(target))
                        {
                            rotationY = m_creature.RotationY;
                        }
                        else
                        {
                            rotationY = CommonMath.GetRotationY(m_creature, target);
                        }
                        Attack(target, rotationY);
                    }
                    break;

                case State.TooFarToAttack:
                    {
                        if (m_comboCancelable)
                        {
                            m_creature.CancelAttackCombo();
                        }
                        MoveToTarget(target);
                    }
                    break;
            }
        }

        /// <summary>
        /// Does nothing if an attack is already chosen. A due timer skill wins and gets a short 0.2
        /// countdown before it fires. Otherwise SettingValue priority rolls a skill, and every
        /// other priority, or a failed roll, falls back to the basic attack (-1).
        /// </summary>
        private void DecideNextAttack(ITarget target)
        {
            if (NextAttackIndex.HasValue)
            {
                return;
            }

            // Cleared first so a specific cool time from an earlier choice is not applied to this
            // one.
            m_useSpecificSkillCoolTime = false;

            if (m_aiScript.HasToUseTimerSkill)
            {
                int skillIndex = m_aiScript.UseTimerSkill();
                m_attackCheckTime = MinAttackInterval;
                SetNextAttackIndex(skillIndex);
            }
            else
            {
                int index = -1;
                if (m_aiScript.SkillPriority == AISkillPriority.SettingValue)
                {
                    AISkillInfo info = FindNextAttackWithSettingValue(target);
                    if (info != null)
                    {
                        m_useSpecificSkillCoolTime = info.UseCoolTimeBelow;
                        m_specificSkillCoolTime = info.CoolTime;
                        index = info.SkillIndex;
                    }
                }

                SetNextAttackIndex(index);
            }
        }

        /// <summary>
        /// Setting null clears the cached range and angle; any index caches that attack's range and
        /// angle for IsAttackable and IsInAttackRange.
        /// </summary>
        public void SetNextAttackIndex(int? nextAttackIndex)
        {
            NextAttackIndex = nextAttackIndex;

            if (!NextAttackIndex.HasValue)
            {
                m_attackRange = 0f;
                m_anglePossible = 0;
                return;
            }

            AttackTable.Attack attack = GetSkill(NextAttackIndex.Value);
            if (attack == null)
            {
                // valid to null
                return;
            }
            m_attackRange = attack.Range;
            m_anglePossible = attack.AnglePossible;

            // A range under 0.1, such as 0, becomes 1.5, so the creature still closes in to melee
            // distance.
            if (m_attackRange < 0.1f)
            {
                m_attackRange = 1.5f;
            }
        }

        public void StandLookingAtTarget(ITarget target)
        {
            if (target == null)
            {
                return;
            }
            float rotationY = CommonMath.GetRotationY(m_creature, target);
            m_creature.Stand(rotationY, true);
        }

        /// <summary>
        /// For a statue, the target position comes from GetStatuePosition with this creature's
        /// NetID instead of the target's Position.
        /// </summary>
        private void MoveToTarget(ITarget target)
        {
            if (target.CreatureType == CreatureType.Statue)
            {
                var statuePosition = target.GetStatuePosition(m_creature.NetID);
                m_creature.MoveToPosition(statuePosition,
                    m_aiScript.IsRun, null);
            }
            else
            {
                m_creature.MoveToPosition(target.Position,
                    m_aiScript.IsRun, null);
            }
        }

        /// <summary>
        /// Faces rotationY, defaulting to the basic attack if nothing is chosen. The basic attack
        /// runs with all of its hits; a skill runs with no combat button. A raid boss whose skill
        /// succeeds and nullifies target invincibility shows a smash warning, unless that skill
        /// disables it.
        /// </summary>
        public bool Attack(ITarget target, float rotationY)
        {
            bool result = false;
            m_creature.InputRotationY = rotationY;

            if (!NextAttackIndex.HasValue)
            {
                SetNextAttackIndex(-1);
            }

            if (NextAttackIndex.Value == -1)
            {
                int hits = m_creature.GetAttack().Hits.Length;
                result = m_creature.Attack(hits, target: target);
            }
            else
            {
                result = m_creature.Skill(NextAttackIndex.Value, CombatButtonType.None, target: target);
                if (m_creature.CreatureType == CreatureType.RaidBossMonster)
                {
                    if (result)
                    {
                        AttackTable.Attack skill = m_creature.GetSkill(NextAttackIndex.Value);
                        if (skill.IsNullifyTargetInvincible)
                        {
                            if (!skill.DisableSmashWarningTextTable)
                            {
                                string text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.RaidBossSmash), m_creature.RealName);
                                Util.ShowRaidMessage(text, false, 2f, NoticeDialogType.Type4);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The angle is checked only when the attack limits it and the target is farther than 0.3.
        /// The allowed arc is split evenly to each side, e.g. 90 allows ±45, so a target 60 degrees
        /// off fails. The distance must then be within the cached range.
        /// </summary>
        private bool IsAttackable(ITarget target)
        {
            float distance = GetDistanceToTarget(target);

            if (m_anglePossible != 0 && distance > 0.3f)
            {
                float anglePossible = m_anglePossible * 0.5f;
                float rotationY = CommonMath.GetRotationY(m_creature, target);
                float angleMargin = Mathf.Abs(Mathf.DeltaAngle(m_creature.RotationY, rotationY));
                if (angleMargin > anglePossible)
                {
                    return false;
                }
            }

            return distance <= m_attackRange;
        }

        /// <summary>
        /// Same range test as IsAttackable with extra tolerance and no angle check.
        /// </summary>
        public bool IsInAttackRange(ITarget target, float epsilon)
        {
            float distance = GetDistanceToTarget(target);
            return distance <= m_attackRange + epsilon;
        }

        /// <summary>
        /// When the attack that ended is the chosen one, the choice is cleared and the countdown
        /// restarts. The specific cool time (at least 0.2) is used if set, otherwise a random 0.4–1
        /// share of the interval, otherwise the full interval. Any other ending keeps the choice,
        /// refreshes its cached range and waits only 0.2.
        /// </summary>
        public void OnAttackEnd(int skillIndex, bool isAvoid)
        {
            m_isAttacking = false;

            if (NextAttackIndex.HasValue && NextAttackIndex.Value == skillIndex)
            {
                SetNextAttackIndex(null);
                if (m_useSpecificSkillCoolTime)
                {
                    // use the specific hit cool time if any
                    m_attackCheckTime = Mathf.Max(MinAttackInterval, m_specificSkillCoolTime);
                    m_useSpecificSkillCoolTime = false;
                }
                else if (m_variateCoolTime)
                {
                    SetInitAttackCheckTime(UnityEngine.Random.Range(0.4f, 1f));
                }
                else
                {
                    SetInitAttackCheckTime(1f);
                }
            }
            else
            {
                // in case of chasing target
                m_attackCheckTime = MinAttackInterval;
                SetNextAttackIndex(NextAttackIndex);
            }
        }

        public void OnAttackStart(int skillIndex, bool isAvoid)
        {
            m_isAttacking = true;
        }

        /// <summary>
        /// A zero countdown with a chosen index lets the next GetState go straight to Attackable or
        /// TooFarToAttack.
        /// </summary>
        public void UseTheSkill(int skillIndex)
        {
            m_attackCheckTime = 0f;
            SetNextAttackIndex(skillIndex);
        }

        /// <summary>
        /// Forces the new level's designated skill if it has one. Unless the priority is
        /// NormalAttackOnly, it then applies the level's buff with this creature as both source and
        /// origin, between CombinateStart and CombinateEnd.
        /// </summary>
        public void OnAILevelChanged()
        {
            if (m_aiScript.CurrentAILevelInfo.m_useTheSkill)
            {
                string msg = string.Format("-- Use The Skill, {0} Skill Index : {1}", m_aiScript.CurrentAILevelInfo.Name, m_aiScript.CurrentAILevelInfo.m_theSkillIndex);
                UseTheSkill(m_aiScript.CurrentAILevelInfo.m_theSkillIndex);
            }

            // if it doesn't need to use BuffSkill, return
            if (m_aiScript.SkillPriority == AISkillPriority.NormalAttackOnly)
            {
                return;
            }

            BuffTypeID buff = new BuffTypeID(m_aiScript.CurrentAILevelInfo.m_buffTypeID);
            if (buff != BuffTypeID.Invalid)
            {
                BuffApplyer.CombinateStart();
                BuffApplyer.Apply(buff, m_aiScript.CurrentAILevelInfo.m_buffLevelPerTT,
                    m_aiScript.CurrentAILevelInfo.m_buffProbabilityPerTT,
                    m_aiScript.CurrentAILevelInfo.m_buffTarget, m_aiScript.CurrentAILevelInfo.m_buffTargetMask,
                    m_aiScript.CurrentAILevelInfo.m_buffRange, m_creature,
                    m_creature, 0, false);
                BuffApplyer.CombinateEnd();
            }
        }

        /// <summary>
        /// Counts enemies in range with weights: players, bosses and semi-bosses add their
        /// correction constants, everything else adds 1; null entries are skipped.
        /// </summary>
        public int GetEnemyCountInNextAttackRange(float attackRange)
        {
            System.Collections.Generic.List<ITarget> inRangeEnemies = TargetFinder.GetEnemiesInRange(m_creature, attackRange);
            int result = 0;
            foreach (ITarget t in inRangeEnemies)
            {
                if (Util.IsNull(t))
                {
                    continue;
                }

                if (t.CreatureType == CreatureType.Player)
                {
                    result += UIConstants.AI_ENEMY_COUNT_CORRECTION_RATE_PER_PLAYER;
                }
                else if (CreatureTypeHelper.IsBoss(t.CreatureType))
                {
                    result += UIConstants.AI_ENEMY_COUNT_CORRECTION_RATE_PER_BOSS;
                }
                else if (t.CreatureType == CreatureType.SemiBossMonster)
                {
                    result += UIConstants.AI_ENEMY_COUNT_CORRECTION_RATE_PER_SEMI_BOSS;
                }
                else
                {
                    ++result;
                }
            }

            return result;
        }

        private float GetDistanceToTarget(ITarget target)
        {
            if (target.CreatureType == CreatureType.Statue)
            {
                // Statue distance is centre distance minus both radii, never below 0, e.g. 5 apart
                // with radii 1 and 1.5 gives 2.5.
                return Mathf.Max(0f, ((m_creature.Position - target.GetStatuePosition(m_creature.NetID)).magnitude - m_creature.Radius - target.Radius));
            }
            else
            {
                return CommonMath.GetDistance(m_creature, target);
            }
        }

        /// <summary>
        /// Chase time builds up only while the state is TooFarToAttack and resets in any other
        /// state. Past the limit (e.g. 5 s for a boss), the choice is cleared, so the next choice
        /// reconsiders skills for the new distance.
        /// </summary>
        public void ProcessTargetChasingExpire(State state, float elapsedTime)
        {
            if (state == State.TooFarToAttack)
            {
                m_elpasedTargetChasingTime += elapsedTime;
                if (m_elpasedTargetChasingTime > m_maxTargetChasingTime)
                {
                    m_elpasedTargetChasingTime = 0f;
                    SetNextAttackIndex(null);
                }
            }
            else
            {
                m_elpasedTargetChasingTime = 0f;
            }
        }
    }
}
