using System.Collections.Generic;
using Assets.Script.Common;
using UnityEngine;

namespace Assets.Script.Engine.AI
{
    /// <summary>
    /// AI of a raid boss: every RaidTargetChangeTime seconds, unless its running hit forbids it
    /// (CanChangeRaidTarget), it picks a new target among the enemies in its search range by the
    /// AI table's RaidBossAttackTargetMethod, then approaches and attacks it; it counter-attacks
    /// as the boss AI does.
    /// </summary>
    public class RaidBossMonsterAI : MonsterAI
    {
        // How far the boss looks for targets.
        private const float TargetSearchRange = 100f;

        private float m_targetChangeElapsedTime;

        public RaidBossMonsterAI(CreatureScript creature, IAIManager aiManager, AIMasterScript master) :
            base(creature, aiManager, master, null, false)
        {
            // The first target is picked at once.
            m_targetChangeElapsedTime = float.MaxValue;
        }

        protected override void UpdateInheritMonster(float elapsedTime)
        {
            m_targetChangeElapsedTime += elapsedTime;

            ITarget target = Target;
            bool lost = Util.IsNull(target) || target.IsDead || target.IsFalling;
            if (lost || (m_targetChangeElapsedTime >= m_creature.RaidTargetChangeTime && m_creature.CanChangeRaidTarget))
            {
                ITarget newTarget = ChooseTarget();
                if (!Util.IsNull(newTarget) || lost)
                {
                    Target = newTarget;
                }
                m_targetChangeElapsedTime = 0f;
                target = Target;
            }

            AIHelper.State state = m_helper.GetState(target);
            m_helper.Process(target, state);
        }

        private ITarget ChooseTarget()
        {
            List<ITarget> enemies = TargetFinder.GetEnemiesInRange(m_creature, TargetSearchRange);
            if (enemies.Count == 0)
            {
                return null;
            }

            switch (RaidBossAttackTargetMethod)
            {
                case RaidBossAttackTargetMethod.Nearest:
                    return TargetFinder.GetEnemy(m_creature, TargetSearchRange, null);
                default:
                    return enemies[Random.Range(0, enemies.Count)];
            }
        }

        public override bool OnDamaged(CreatureScript attacker, int damage, bool disableCounterAttack)
        {
            if (attacker == null)
            {
                return false;
            }

            if (!disableCounterAttack && m_creature.RaidCounterAttackEnabled && Util.RandomSuccess(m_creature.RaidCounterAttackPercent))
            {
                return TryCounterAttack(attacker);
            }

            return false;
        }
    }
}
