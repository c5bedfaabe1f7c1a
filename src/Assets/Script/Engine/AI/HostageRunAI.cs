/*
 * Makes a hostage run to the scene's RescuePoint once rescued, keeping it invincible from that
 * moment. The point is found by tag once in the constructor. Its walkable position is stored, and
 * without one a rescued hostage stands still. UpdateInherit replaces FriendAI's logic entirely.
 * Phases move from Waiting to Rescued to Arrived, and none of FriendAI's following or combat runs.
 */
using Assets.Script.Common;
using UnityEngine;

namespace Assets.Script.Engine.AI
{
    //
    // Rescue되면 RescuePoint로 뛰어가는 Hostage
    //
    public class HostageRunAI : FriendAI
    {
        private enum Phase
        {
            Waiting, // 할수 있는게 없음
            Rescued, // 감옥을 뚫고 나와서 RescuePoint로 이동
            Arrived, // RescuePoint 도착
        }

        private Phase m_phase;

        private readonly Vector3 m_rescuePosition;
        private readonly bool m_rescuePositionExist;
        private Handle m_handle;

        public HostageRunAI(CreatureScript creature, IAIManager aiManager, AIMasterScript master, Vector3 masterPositionOffset) :
            base(creature, aiManager, master, masterPositionOffset, false, false, default(float?))
        {
            // Only the first object with the tag is used. When none exists, m_rescuePositionExist
            // stays false and the Rescued phase never moves the creature.
            GameObject rescuePointObject = GameObject.FindGameObjectWithTag("RescuePoint");
            if (rescuePointObject != null)
            {
                m_rescuePositionExist = true;
                m_rescuePosition = Util.GetValidWalkablePosition(rescuePointObject.transform.position);
            }
        }

        protected override void UpdateInherit(float elapsedTime)
        {
            switch (m_phase)
            {
                case Phase.Waiting:
                    if (m_creature.Rescued)
                    {
                        m_phase = Phase.Rescued;
                        // Invincibility is locked with float.MaxValue as its duration when the
                        // rescue is seen, and the handle is stored in m_handle.
                        m_handle = m_creature.LockInvincible(float.MaxValue, false);
                    }
                    break;
                case Phase.Rescued:
                    // Orders and the arrival check happen only from the Stand state.
                    if (m_rescuePositionExist && m_creature.CurrentStateType == CreatureStateType.Stand)
                    {
                        // Arrival needs the creature within 1 unit, measured in 3D, of the snapped
                        // rescue position. After that Arrived does nothing.
                        if ((m_creature.Position - m_rescuePosition).magnitude < 1f)
                        {
                            m_phase = Phase.Arrived;
                        }
                        else
                        {
                            m_creature.MoveToPosition(m_rescuePosition, true);
                        }
                    }
                    break;
                case Phase.Arrived:
                    break;
            }
        }
    }
}
