/*
 * Hands one event action to every assigned reward box, skipping null slots, so a single event can
 * arm several boxes; an unassigned array makes the event a no-op.
 */
using UnityEngine;

namespace Assets.Script.Logic.Exploration
{
    public class ExplorationRewardboxEventScript : ExplorationEventScript
    {
        public ExplorationRewardboxScript[] m_rewardbox;

        public override void ActionEvent(ExploreEventActionTable exploreEventActionTable)
        {
            if (m_rewardbox == null)
            {
                return;
            }

            for (var i = 0; i < m_rewardbox.Length; i++)
            {
                if (m_rewardbox[i] == null)
                    continue;

                m_rewardbox[i].ActionEvent(exploreEventActionTable);
            }
        }
    }
}
