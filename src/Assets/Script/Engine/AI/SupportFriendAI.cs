using UnityEngine;

namespace Assets.Script.Engine.AI
{
    /// <summary>
    /// AI of a support friend: it keeps to its master and fights around it as a FriendAI does.
    /// </summary>
    public class SupportFriendAI : FriendAI
    {
        public SupportFriendAI(CreatureScript creature,
                               IAIManager aiManager,
                               AIMasterScript master,
                               Vector3 masterPositionOffset,
                               bool warpToMaster,
                               bool isExtra,
                               float? targetSearchRange,
                               bool killSelfWhenMasterDead,
                               bool keepMasterPositionOffset,
                               bool masterPositionOffsetIsLocal) :
            base(creature, aiManager, master, masterPositionOffset, warpToMaster, isExtra, targetSearchRange,
                 killSelfWhenMasterDead, keepMasterPositionOffset, masterPositionOffsetIsLocal)
        {
        }
    }
}
