/*
 * Provides the base for monster AIs, which routes each frame before any subclass logic runs. A
 * creature on a defence monster way runs along it, to the exploration way position in Exploration
 * combat and to the core otherwise. A global battle halt makes it stand. Only otherwise does the
 * subclass's UpdateInheritMonster run. RetreatWhileCooling is a shared helper for subclasses that
 * back off when too close between attacks.
 */
using Assets.Script.Common;
using UnityEngine;

namespace Assets.Script.Engine.AI
{
    public abstract class MonsterAI : AbstractAI
    {
        protected MonsterAI(CreatureScript creature, IAIManager aiManager, AIMasterScript master, float? targetSearchRange, bool comboCancelable) :
            base(creature, aiManager, master, true, targetSearchRange, comboCancelable, true)
        {
        }

        protected abstract void UpdateInheritMonster(float elapsedTime);

        protected override void UpdateInherit(float elapsedTime)
        {
            // 몬스터 길 위에 있으면 길을 따라 이동
            if (m_creature.IsInDefenceMonsterWay())
            {
                CombatType combatType = Engine.Instance.CombatType;
                if (combatType == CombatType.Exploration)
                {
                    // 몬스터 길을 따라 이동
                    m_creature.MoveToPosition(m_creature.ExplorationMonsterWayPosition, true);
                }
                else
                {
                    // Exploration이 아니면 코어로 이동
                    if (Engine.Instance.Core != null)
                    {
                        m_creature.MoveToPosition(Engine.Instance.Core.Position, true);
                    }
                }
            }
            else
            {
                if (Engine.Instance.BattleHalt.Halt)
                {
                    m_creature.Stand();
                }
                else
                {
                    UpdateInheritMonster(elapsedTime);
                }
            }
        }

        /// <summary>
        /// Returns true only when the helper reports Cooling, a target exists, and it is inside the
        /// attack's minimum range. The creature then faces the target and retreats. A true result
        /// tells the caller to skip normal helper processing this frame.
        /// </summary>
        protected bool RetreatWhileCooling(AIHelper.State state, ITarget target)
        {
            if (state == AIHelper.State.Cooling && !Util.IsNull(target))
            {
                float distance = CommonMath.GetDistance(m_creature, target);
                float minAttackRange = m_creature.GetAttack().MinRange;
                
                if(distance < minAttackRange) // 가까우면 물러나고
                {
                    m_creature.InputRotationY = CommonMath.GetRotationY(m_creature, target); // 쳐다보고
                    m_creature.Retreat(0);
                    return true;
                }                
            }

            return false;
        }

    }
}
