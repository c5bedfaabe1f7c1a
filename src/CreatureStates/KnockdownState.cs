/*
 * Runs a creature's knockdown in three phases: the start animation, during which the creature may
 * fall off an edge, then a timed lying loop, then the stand-up animation. Start turns the creature
 * and lays its collider along Z. When this client controls the creature, Start also rolls whether
 * it stands at once and lengthens the ground time, then sends both values in a DealResultPacket.
 * Update advances the phases and recomputes the priority every frame. End restores the collider,
 * avoidance, falling, animation speed and lying flag.
 */
using System;
using Assets.Script.Engine;
using Engine = Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Engine.Option;

namespace CreatureStates
{
    public class KnockdownState : ICreatureState
    {
        private enum Phase
        {
            Start,
            Loop,
            End
        }

        private readonly CreatureScript m_creature;
        private readonly CreatureScript m_attacker;
        private readonly float m_rotationY;
        /// <summary>
        /// Seconds to stay in the Loop phase; not readonly because Start may add to it.
        /// </summary>
        private float m_groundTime;
        private readonly bool m_isLongRange;
        /// <summary>
        /// Taken from the constructor, then rerolled in Start when this client controls the
        /// creature.
        /// </summary>
        private bool m_standImmediate;
        private Phase m_phase;
        private bool m_finished;
        private StatePriority m_statePriority;
        /// <summary>
        /// Sum of DeltaTime spent in the Loop phase, compared against m_groundTime.
        /// </summary>
        private float m_elapsedGroundTime;

        public KnockdownState(CreatureScript creature, CreatureScript attacker, float rotationY, float groundTime, bool isLongRange, bool standImmediate)
        {
            m_creature = creature;
            m_attacker = attacker;
            m_rotationY = rotationY;
            m_groundTime = groundTime;
            m_isLongRange = isLongRange;
            m_standImmediate = standImmediate;
            m_phase = Phase.Start;
            // Priority reports this value until the first Update recomputes it.
            m_statePriority = StatePriority.KnockdownGroggydown;
        }

        public CreatureStateType Type { get { return CreatureStateType.Knockdown; } }

        public void Start()
        {
            if (m_creature.CreatureType == CreatureType.Monster)
                m_creature.EnableAvoidance(false);
            m_creature.RotationY = m_rotationY;
            m_creature.ChangeColliderDirection(ColliderDirection.Z);

            if (m_creature.CanFall())
                m_creature.SetEnableFalling(true);

            m_creature.OnKnockdownStart();
            m_creature.PlayAnimation("knockdown_start", true);

            // Only the controlling side randomizes; other sides keep the constructor values.
            // Example: ground time 2, attacker IncKnockdownTime 12 capped to 10, and an enemy roll
            // of 0.4 give 12.4 s.
            if (m_creature.IsUnderMyControl)
            {
                m_standImmediate = Util.RandomSuccess((int)m_creature.Stat.KnockdownStandImmediatePercent.Raw);
                if (m_attacker != null)
                    m_groundTime += Mathf.Min(m_attacker.Stat.IncKnockdownTime.Float, 10f);
                if (CreatureTypeHelper.IsEnemyType(m_creature.CreatureType))
                    m_groundTime += Engine.Engine.Instance.RandomRange(0f, 1f);
                else if (m_creature.CreatureType == CreatureType.Friend)
                    m_groundTime += Engine.Engine.Instance.RandomRange(0f, 0.5f);
            }

            m_creature.OptionBuffContainer.Apply(OptionBuff.ApplyCondition.Defenseless, m_attacker, 0);

            // Sent after the adjustments so that the packet carries the final ground time and
            // stand-immediate result.
            SendPacket();
        }

        public void Update()
        {
            // Recomputed every frame because StateCancelable and the phase can change.
            m_statePriority = GetStatePriority();
            // Animations play at the creature's EtcSpeed stat; End resets this to 1.
            m_creature.AnimationSpeed = m_creature.Stat.EtcSpeed.Float;
            switch (m_phase)
            {
                case Phase.Start:
                    // Falling is only checked while the start animation runs; once that animation
                    // ends, falling is disabled.
                    if (m_creature.IsAnimationOver)
                    {
                        m_creature.SetEnableFalling(false);
                        if (m_creature.IsKnockdownCommandSkillEnabled)
                            m_creature.SetEnableCommandSkill(CommandSkillType.Knockdown);

                        // Standing immediately skips the Loop phase and ignores the ground time
                        // entirely.
                        if (m_standImmediate)
                        {
                            MoveToEndPhase();
                        }
                        else
                        {
                            m_phase = Phase.Loop;
                            m_creature.PlayAnimation("knockdown_loop", true);
                            m_creature.IsLayDown = true;
                        }
                    }
                    else if (m_creature.CanFall() && m_creature.CheckFalling())
                    {
                        // A fall ends the state at once. The fall faces opposite the current
                        // rotation and credits the attacker's ParentNetID, or NetID.Invalid when
                        // there is no attacker.
                        m_finished = true;
                        m_creature.Fall(m_attacker == null ? NetID.Invalid : m_attacker.ParentNetID,
                            m_creature.Position, m_creature.RotationY + 180f);
                    }
                    break;
                case Phase.Loop:
                    m_elapsedGroundTime += Engine.Engine.Instance.DeltaTime;
                    // The test is strictly greater. With a ground time of 1.5 and 0.5 s frames,
                    // the third frame (1.5) still loops and the fourth (2.0) stands up.
                    if (m_elapsedGroundTime > m_groundTime)
                        MoveToEndPhase();
                    break;
                case Phase.End:
                    if (m_creature.IsAnimationOver)
                        m_finished = true;
                    break;
            }
        }

        /// <summary>
        /// StateCancelable overrides everything. During the stand-up the priority becomes
        /// GuardDefeat; otherwise it stays at the knockdown level.
        /// </summary>
        private StatePriority GetStatePriority()
        {
            if (m_creature.StateCancelable)
                return StatePriority.StateCancelable;
            if (m_phase == Phase.End)
                return StatePriority.GuardDefeat;
            return StatePriority.KnockdownGroggydown;
        }

        private void MoveToEndPhase()
        {
            m_phase = Phase.End;
            m_creature.PlayAnimation("knockdown_end", true, m_creature.CanCancelKnockdownEndAfter);
            m_creature.OnKnockdownEnd();
        }

        public int Priority { get { return (int)m_statePriority; } }
        public bool Finished { get { return m_finished; } }

        private void SendPacket()
        {
            DealResultPacket packet = new DealResultPacket(
                m_creature.NetID,
                m_creature.Position,
                m_creature.RotationY,
                DefeatType.Knockdown,
                GroggyType.None,
                m_isLongRange,
                m_groundTime,
                m_standImmediate,
                false);
            m_creature.SendPacket(packet);
        }

        public void End()
        {
            // Undoes the settings from Start whichever phase the state ended in, including after a
            // fall.
            if (m_creature.CreatureType == CreatureType.Monster)
                m_creature.EnableAvoidance(true);
            m_creature.ChangeColliderDirection(ColliderDirection.Y);
            m_creature.SetEnableFalling(false);

            m_creature.AnimationSpeed = 1f;
            m_creature.IsLayDown = false;
        }

        public bool CanWarp { get { return false; } }
    }
}
