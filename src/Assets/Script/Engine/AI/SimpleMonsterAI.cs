using Assets.Script.Common;

namespace Assets.Script.Engine.AI
{
    /// <summary>
    /// 가장 단순한 몬스터 AI: 플레이어를 먼저 노려 다가가서 공격하고, 추격이 길어지면 돌아간다.
    /// Used by simple and semi-boss monsters.
    /// </summary>
    public class SimpleMonsterAI : MonsterAI
    {
        public SimpleMonsterAI(CreatureScript creature, IAIManager aiManager, AIMasterScript master) :
            base(creature, aiManager, master, null, false)
        {
        }

        protected override void UpdateInheritMonster(float elapsedTime)
        {
            ITarget target = FindTargetPlayerFirst();
            AIHelper.State state = m_helper.GetState(target);

            m_helper.Process(target, state);

            m_helper.ProcessTargetChasingExpire(state, elapsedTime);
        }
    }
}
