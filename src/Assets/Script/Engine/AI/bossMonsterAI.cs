/*
 * Boss monster AI that searches for targets player-first each frame, lets AIHelper pick a state
 * for that target and act on it, and then handles chase expiry. OnActivateFight moves the AI to
 * the Activated phase, but both phases run the same search.
 */
using Assets.Script.Common;

namespace Assets.Script.Engine.AI
{
    public class BossMonsterAI : MonsterAI
    {
        private enum Phase
        {
            Waiting,
            Activated,
        }

        private Phase m_phase;

        /// <summary>
        /// A null search range means the default finder tries 3 units and then 100.
        /// </summary>
        public BossMonsterAI(CreatureScript creature, IAIManager aiManager, AIMasterScript master)
            : base(creature, aiManager, master, null, false)
        {
            m_phase = Phase.Waiting;
        }

        protected override void UpdateInheritMonster(float elapsedTime)
        {
            ITarget target = null;
            switch (m_phase)
            {
                case Phase.Waiting:
                case Phase.Activated:
                    target = FindTargetPlayerFirst();
                    break;
            }

            // Normal Attack
            AIHelper.State state = m_helper.GetState(target);

            // 공격, 도망
            m_helper.Process(target, state);

            // 타겟팅 만료시 복귀처리
            m_helper.ProcessTargetChasingExpire(state, elapsedTime);
        }

        public override void OnActivateFight()
        {
            m_phase = Phase.Activated;
        }

        public override bool OnDamaged(CreatureScript attacker, int damage, bool disableCounterAttack)
        {
            if (attacker == null)
            {
                return false;
            }

            // A counter is tried only when the caller allows it, raid counters are enabled and the
            // RaidCounterAttackPercent roll succeeds. The method then returns the result of
            // TryCounterAttack.
            if (!disableCounterAttack && m_creature.RaidCounterAttackEnabled && Util.RandomSuccess(m_creature.RaidCounterAttackPercent))
            {
                return TryCounterAttack(attacker);
            }

            return false;
        }
    }
}
