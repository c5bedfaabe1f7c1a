/*
 * Holds a creature in a "stun" animation at a given yaw. It ends when the clip finishes (if
 * endWithAnimation is set), when an optional countdown reaches zero, or when Abort is called,
 * whichever comes first. Start also applies Defenseless option buffs and sends a DealResultPacket
 * with DefeatType.Stun.
 */
using System;
using Assets.Script.Engine.Option;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;

namespace CreatureStates
{    
    public class StunState : ICreatureState
    {
        /// <summary>
        /// Sentinel for "no countdown". Update compares against it exactly.
        /// </summary>
        public const float Infinite = -1.0f;

        private readonly CreatureScript m_creature;        
        private readonly float m_rotationY;
        private readonly bool m_isLongRange;
        private readonly bool m_endWithAnimation;
        
        /// <summary>
        /// Seconds left, clamped at zero so the finish check can use exact equality.
        /// </summary>
        private float m_remainStunTime;

        public StunState(CreatureScript creature, float rotationY, bool isLongRange, bool endWithAnimation = true, float remainStunTime = Infinite)
        {
            m_creature = creature;            
            m_rotationY = rotationY;
            m_isLongRange = isLongRange;
            m_endWithAnimation = endWithAnimation;
            m_remainStunTime = remainStunTime;
        }

        public CreatureStateType Type
        {
            get { return CreatureStateType.Stun; }
        }

        public void Update()
        {
            if (Finished)
                return;

            // With endWithAnimation false and an Infinite countdown, only Abort can end the state.
            if (m_endWithAnimation && m_creature.IsAnimationOver)
                Finished = true;

            if (m_remainStunTime != Infinite)
            {
                // Example: 0.1 seconds left and a DeltaTime of 0.25 gives Max(-0.15, 0) = 0, which
                // finishes the state.
                m_remainStunTime = Mathf.Max(m_remainStunTime - Engine.Instance.DeltaTime, 0.0f);
                if (m_remainStunTime == 0.0f)
                    Finished = true;
            }

            // The return above skips this once finished, so animation speed stops tracking the
            // stat until End resets it.
            m_creature.AnimationSpeed = m_creature.Stat.EtcSpeed.Float;
        }

        public void Abort()
        {
            Finished = true;
            // Zeroing the countdown also takes it off the Infinite sentinel.
            m_remainStunTime = 0.0f;
        }

        public int Priority
        {
            get { return (int)StatePriority.Stun; }
        }

        public bool Finished { get; private set; }

        public void Start()
        {
            m_creature.RotationY = m_rotationY;
            m_creature.PlayAnimation("stun", true);
            m_creature.OptionBuffContainer.ApplyFrom(OptionBuff.ApplyCondition.Defenseless, 0, true);
            SendPacket();
        }

        private void SendPacket()
        {
            DealResultPacket packet = new DealResultPacket(m_creature.NetID, m_creature.Position, m_creature.RotationY, DefeatType.Stun, GroggyType.None, m_isLongRange, 0.0f, false, false);            
            m_creature.SendPacket(packet);
        }

        public void End()
        {
            m_creature.AnimationSpeed = 1.0f;            
        }

        public bool CanWarp { get { return false; } }        
    }
}
