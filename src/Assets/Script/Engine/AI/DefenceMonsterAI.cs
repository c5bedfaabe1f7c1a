/*
 * Monster AI for defence stages that targets creatures within 3 units, or the core itself, and
 * uses the core as its master. Once GoTo is received, it only walks to the given destination.
 */
using Assets.Script.Common;
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script.Engine.AI
{
    public class DefenceMonsterAI : MonsterAI
    {
        private const float CreatureTargetFindRange = 3.0f;
        private readonly bool m_attackCoreOnly;
        private bool m_goTo;
        private Vector3 m_destination;

        public DefenceMonsterAI(CreatureScript creature, IAIManager aiManager, bool attackCoreOnly)
            : base(creature, aiManager, new AIMasterScript(Engine.Instance.Core), CreatureTargetFindRange, false)
        {
            m_attackCoreOnly = attackCoreOnly;
        }

        protected override void UpdateInheritMonster(float elapsedTime)
        {
            // m_goTo is never cleared in this class, so after GoTo the monster stops targeting.
            // The move order is reissued whenever the monster is standing.
            if (m_goTo)
            {
                if (m_creature.CurrentStateType == CreatureStateType.Stand)
                {
                    m_creature.MoveToPosition(m_destination, true);
                }
                return;
            }

            // attackCoreOnly skips the creature search and always targets the core.
            ITarget target = FindTargetCore(m_attackCoreOnly);

            AIHelper.State state = m_helper.GetState(target);
            m_helper.Process(target, state);

        }

        /// <summary>
        /// netID and showIndicator are ignored here.
        /// </summary>
        public override void GoTo(NetID netID, Vector3 position, bool showIndicator)
        {
            m_goTo = true;
            m_destination = position;
        }
    }
}
