/*
 * Turns an event action into a gem reward: the table row's Value becomes the gem amount, queued as
 * a notice on the scene's logic script.
 */
using UnityEngine;
using Assets.Script.Common;

namespace Assets.Script.Logic.Exploration
{
    public class ExplorationRewardGemEventScript : ExplorationEventScript
    {
        public override void ActionEvent(ExploreEventActionTable exploreEventActionTable)
        {
            var logic = FindObjectOfType<ExplorationLogicScript>();
            // If no logic script is in the scene, the gem event does nothing.
            if (logic == null)
            {
                return;
            }

            var rewardInfo = new RewardInfo(RewardType.Gem, exploreEventActionTable.Value);
            logic.m_uiNotice.AddNoticeQueue(rewardInfo);
        }
    }
}
