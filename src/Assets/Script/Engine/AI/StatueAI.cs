using Assets.Script.Common;

namespace Assets.Script.Engine.AI
{
    /// <summary>
    /// AI of a statue: it has no master and never moves; it turns to the nearest enemy and attacks
    /// it while it is in range.
    /// </summary>
    public class StatueAI : AbstractAI
    {
        public StatueAI(CreatureScript creature, IAIManager aiManager) :
            base(creature, aiManager, null, false, null, false, false)
        {
        }

        protected override void UpdateInherit(float elapsedTime)
        {
            if (Engine.Instance.BattleHalt.Halt)
            {
                m_creature.Stand();
                return;
            }

            ITarget target = FindTarget();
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
