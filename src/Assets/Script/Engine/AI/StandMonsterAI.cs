using Assets.Script.Common;

namespace Assets.Script.Engine.AI
{
    /// <summary>
    /// 제자리에 서서 공격하는 몬스터 AI: it never walks to its target; out of range it only turns
    /// to face it, in range it attacks.
    /// </summary>
    public class StandMonsterAI : MonsterAI
    {
        public StandMonsterAI(CreatureScript creature, IAIManager aiManager, AIMasterScript master) :
            base(creature, aiManager, master, null, false)
        {
        }

        protected override void UpdateInheritMonster(float elapsedTime)
        {
            ITarget target = FindTargetPlayerFirst();
            AIHelper.State state = m_helper.GetState(target);

            if (state == AIHelper.State.TooFarToAttack)
            {
                m_helper.StandLookingAtTarget(target);
                return;
            }

            m_helper.Process(target, state);
        }
    }
}
