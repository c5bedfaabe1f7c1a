/*
 * Makes a locked hostage idle until it is rescued, then follows its master. UpdateInherit replaces
 * FriendAI's version entirely. A rescued hostage therefore runs only ProcessFollowMaster and never
 * fights, sidesteps when dismissed, or dies with its master.
 */
using UnityEngine;

namespace Assets.Script.Engine.AI
{
    //
    // ...lock된 Hostage는 FriendAI와 동일하되 Rescue될 때 까지는 멍때림
    //
    public class HostageAI : FriendAI
    {
        private enum Phase
        {
            Waiting, // 할수 있는게 없음
            Rescued, // FriendAI처럼 마스터를 따라감
        }

        /// <summary>
        /// Starts at Waiting, the enum's first value, since nothing assigns it in the constructor.
        /// </summary>
        private Phase m_phase;

        public HostageAI(CreatureScript creature, IAIManager aiManager, AIMasterScript master, Vector3 masterPositionOffset, bool warpToMaster) :
            base(creature, aiManager, master, masterPositionOffset, warpToMaster, false, default(float?))
        {
        }

        protected override void UpdateInherit(float elapsedTime)
        {
            switch (m_phase)
            {
                case Phase.Rescued:
                    ProcessFollowMaster(elapsedTime);
                    break;
                case Phase.Waiting:
                    if (m_creature.Rescued)
                    {
                        // On the rescue frame only the phase changes; following starts on the next
                        // update.
                        m_phase = Phase.Rescued;
                    }
                    break;
            }
        }
    }
}
