using Assets.Script.Common;
using UnityEngine;

namespace Assets.Script.Engine.AI
{
    /// <summary>
    /// AI of a creature that blows itself up: it runs at its target and attacks, its attack's
    /// SelfDestroy hit doing the rest; with no target it keeps to its master at the given offset.
    /// </summary>
    public class SelfDestroyCreatureAI : AbstractAI
    {
        // Closer than this to its place beside the master it stands still.
        private const float FollowStopDistance = 1f;

        private readonly Vector3 m_masterPositionOffset;

        public SelfDestroyCreatureAI(CreatureScript creature, IAIManager aiManager, AIMasterScript master, Vector3 masterPositionOffset) :
            base(creature, aiManager, master, true, null, false)
        {
            m_masterPositionOffset = masterPositionOffset;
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

            if (state == AIHelper.State.Idle)
            {
                FollowMaster();
                return;
            }

            m_helper.Process(target, state);
        }

        private void FollowMaster()
        {
            CreatureScript master = Master;
            if (master == null || master == m_creature)
            {
                m_creature.Stand();
                return;
            }

            Vector3 destination = master.Position + m_masterPositionOffset;
            if (CommonMath.GetDistance(m_creature.Position, destination) <= FollowStopDistance)
            {
                m_creature.Stand();
                return;
            }

            m_creature.MoveToPosition(destination, true);
        }
    }
}
