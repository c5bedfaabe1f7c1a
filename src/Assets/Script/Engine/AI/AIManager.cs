/*
 * Loads a creature's AI settings from the AI table and combines three helpers: HP-based AI level,
 * battle gauge and timer skills. The properties answer the creature's AI with values mixed from
 * the table row and whichever helpers the row's m_use flags switch on. Process advances those
 * helpers each tick. OnHitSuccess, OnKnockdownStart and OnKnockdownEnd feed combat events into the
 * battle gauge or trigger a knockdown skill.
 */
using System;
using Assets.Script.Common;

namespace Assets.Script.Engine.AI
{
    public class AIManager : IAIManager
    {
        private readonly AIInfo m_aiInfo;
        private readonly CreatureScript m_creature;
        private readonly AILevelByHpManager m_aiLevelByHpManager;
        private readonly BattleGaugeManager m_battleGaugeManager;
        private readonly TimerSkillManager m_timerSkillManager;

        public AIManager(CreatureScript creature)
        {
            m_creature = creature;
            m_aiInfo = Engine.Instance.DataManager.m_aiTable.Get(creature.m_aiTableID);
            if (m_aiInfo == null)
            {
                // A creature whose m_aiTableID has no row gets no AI manager at all; construction
                // fails with the creature's name and ID.
                throw new Exception(string.Format("AI Table ID is not exist [{0}] : {1}", creature.Name, creature.m_aiTableID));
            }
            m_aiLevelByHpManager = new AILevelByHpManager(m_creature, m_aiInfo.m_defaultLevelByHp, m_aiInfo.m_levelByHP);
            // Built even when m_useBattleGauge is off, so the row's battle gauge setting must
            // still be non-null, because its constructor sorts its array.
            m_battleGaugeManager = new BattleGaugeManager(m_creature, m_aiInfo.m_battleGaugeSetting);
            m_timerSkillManager = new TimerSkillManager(m_aiInfo.m_timerSkillInfo);
        }

        public AISkillPriority SkillPriority
        {
            get { return m_aiInfo.m_skillPriority; }
        }

        public float AttackInterval
        {
            get 
            {
                // The base interval comes from the HP level entry; with the battle gauge on it is
                // scaled by the gauge entry's rate, e.g. 2.0 s times 0.5 gives 1.0 s.
                float attackInterval = CurrentAILevelInfo.m_aiAttackInterval;
                if (m_aiInfo.m_useBattleGauge)
                {
                    attackInterval *= CurrentAIBattleGaugeInfo.AttackIntervalRate;
                }
                return attackInterval;
            }
        }

        public RaidBossAttackTargetMethod RaidBossAttackTargetMethod
        {
            get { return m_aiInfo.m_raidBossAttackTargetMethod; }
        }

        public bool HasToUseTimerSkill
        {
            get 
            {
                if (!m_aiInfo.m_useTimerSkill)
                    return false;
                return m_timerSkillManager.HasToUseTimerSkill;
            }
        }

        public bool IsRun
        {
            get 
            {
                MoveType moveType = m_aiInfo.m_moveType;
                // When the gauge is enabled, the battle gauge entry's MoveType replaces the
                // table's move type.
                if (m_aiInfo.m_useBattleGauge)
                {
                    moveType = CurrentAIBattleGaugeInfo.MoveType;
                }
                return moveType == MoveType.Run; 
            }
        }

        public AILevelByHpInfo CurrentAILevelInfo
        {
            get { return m_aiLevelByHpManager.CurrentAILevelInfo; }
        }

        public AIBattleGaugeInfo CurrentAIBattleGaugeInfo
        {
            get { return m_battleGaugeManager.CurrentAIBattleGaugeInfo; }
        }


        /// <summary>
        /// Creatures other than FriendExtra are always damageable; a FriendExtra one is damageable
        /// only while within its PCEogeuroRange of the player. CanDamage applies the same rule.
        /// </summary>
        public bool CanBeDamaged()
        {
            if (m_creature.CombatAIType != NormalCombatAIType.FriendExtra)
            {
                return true;
            }
            float distance = CommonMath.GetDistance(Engine.Instance.Player, m_creature);
            if (distance <= m_creature.PCEogeuroRange)
            {
                return true;
            }

            return false;
        }

        public bool CanDamage()
        {
            if (m_creature.CombatAIType != NormalCombatAIType.FriendExtra)
            {
                return true;
            }
            float distance = CommonMath.GetDistance(Engine.Instance.Player, m_creature);
            if (distance <= m_creature.PCEogeuroRange)
            {
                return true;
            }

            return false;
        }


        public void Process(float elapsedTime)
        {
            // The HP-based AI level is updated only for NormalAttackOnly priority. For other
            // priorities CurrentAILevelInfo keeps whatever was last set, which is the default if
            // nothing was.
            if (m_aiInfo.m_skillPriority == AISkillPriority.NormalAttackOnly)
            {
                m_aiLevelByHpManager.Process();
            }
            if (m_aiInfo.m_useBattleGauge)
            {
                m_battleGaugeManager.Process(elapsedTime);
            }
            if (m_aiInfo.m_useTimerSkill)
            {
                m_timerSkillManager.Process(elapsedTime);
            }
        }


        /// <summary>
        /// Unlike HasToUseTimerSkill, this does not check m_useTimerSkill.
        /// </summary>
        public int UseTimerSkill()
        {
            return m_timerSkillManager.UseTimerSkill();
        }

        public void OnHitSuccess()
        {
            if (m_aiInfo.m_useBattleGauge)
            {
                m_battleGaugeManager.OnHit();
            }
        }

        public void OnKnockdownStart()
        {
            if (m_aiInfo.m_useBattleGauge)
            {
                m_battleGaugeManager.OnKnockdown();
            }
        }

        public void OnKnockdownEnd()
        {
            if (!m_aiInfo.m_useKnockdownSkill)
                return;
            // m_knockdownSkillPercent is the chance passed to Util.RandomSuccess. On success the
            // skill at m_knockdownSkillIndex is used with no combat button.
            if (Util.RandomSuccess(m_aiInfo.m_knockdownSkillPercent))
            {
                m_creature.Skill(m_aiInfo.m_knockdownSkillIndex, CombatButtonType.None);
            }
        }
    }
}
