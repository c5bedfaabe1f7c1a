/*
 * Drives a creature through a knockback. Start stops monster avoidance, turns the creature to the
 * given facing, allows falling, plays the animation and reports the knockback to the server.
 * Update keeps the animation at the creature's etc speed until it ends or the creature drops off a
 * ledge. End undoes these settings whatever they were before Start, so the two calls must pair up.
 */
using System;
using Assets.Script.Engine;
using Engine = Assets.Script.Engine;
using ServerLibrary.Packets;

namespace CreatureStates
{
    /// <summary>
    /// Pushed-back state: the creature faces the blow, plays the knockback animation and is done
    /// when it has played out. While it plays the creature may be knocked off a ledge.
    /// </summary>
    public class KnockbackState : ICreatureState
    {
        private readonly CreatureScript m_creature;
        private readonly CreatureScript m_attacker;
        private readonly float m_rotationY;
        private readonly bool m_isLongRange;
        private bool m_finished;

        public KnockbackState(CreatureScript creature, CreatureScript attacker, float rotationY, bool isLongRange)
        {
            m_creature = creature;
            m_attacker = attacker;
            m_rotationY = rotationY;
            m_isLongRange = isLongRange;
        }

        public CreatureStateType Type { get { return CreatureStateType.Knockback; } }

        /// <summary>
        /// A cancelable creature can leave at once; otherwise a knockback holds like a defeat.
        /// </summary>
        public int Priority
        {
            get
            {
                if (m_creature.StateCancelable)
                    return (int)StatePriority.StateCancelable;
                return (int)StatePriority.Defeat;
            }
        }

        public bool Finished { get { return m_finished; } }

        public void Start()
        {
            // Only monsters have avoidance switched off here, and End switches it back on for
            // monsters only; other creature types are left alone.
            if (m_creature.CreatureType == CreatureType.Monster)
                m_creature.EnableAvoidance(false);
            m_creature.RotationY = m_rotationY;

            if (m_creature.CanFall())
                m_creature.SetEnableFalling(true);

            m_creature.PlayAnimation("knockback", true, m_creature.CanCancelKnockbackAfter);

            // The packet is sent once, at the start, carrying the position and the facing just
            // set.
            SendPacket();
        }

        public void Update()
        {
            if (m_finished)
                return;

            // This is set every frame, so a change to EtcSpeed during the knockback takes effect
            // at once.
            m_creature.AnimationSpeed = m_creature.Stat.EtcSpeed.Float;

            if (m_creature.IsAnimationOver)
            {
                m_finished = true;
            }
            else if (m_creature.CanFall() && m_creature.CheckFalling())
            {
                m_finished = true;
                // The fall is credited to the attacker's parent net id when there is an attacker,
                // and the creature is turned half round: a facing of 30 becomes 210.
                m_creature.Fall(m_attacker == null ? NetID.Invalid : m_attacker.ParentNetID,
                    m_creature.Position, m_creature.RotationY + 180f);
            }
        }

        private void SendPacket()
        {
            var packet = new DealResultPacket(m_creature.NetID,
                                              m_creature.Position,
                                              m_creature.RotationY,
                                              DefeatType.Knockback,
                                              GroggyType.None,
                                              m_isLongRange,
                                              0.0f,
                                              false,
                                              false);
            m_creature.SendPacket(packet);
        }

        public void End()
        {
            if (m_creature.CreatureType == CreatureType.Monster)
                m_creature.EnableAvoidance(true);
            // Falling is turned off here even when Start did not turn it on.
            m_creature.SetEnableFalling(false);
            m_creature.AnimationSpeed = 1f;
        }

        public bool CanWarp { get { return false; } }
    }
}
