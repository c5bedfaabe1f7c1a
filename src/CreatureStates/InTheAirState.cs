using System;
using Assets.Script.Engine;
using Engine = Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

namespace CreatureStates
{
    /// <summary>
    /// Held in the air by a deal (a pull or a black hole): the creature rises to the given height,
    /// stays there for its life time, taking hits, then drops to the ground and takes the defeat
    /// or groggy result the deal carries.
    /// </summary>
    public class InTheAirState : ICreatureState
    {
        private enum Phase
        {
            Rise,
            Hold,
            Drop
        }

        // Time to rise to the height, and speed of the drop back.
        private const float RiseTime = 0.2f;
        private const float DropSpeed = 10f;

        private readonly CreatureScript m_creature;
        private readonly CreatureScript m_attacker;
        private float m_lifeTime;
        private readonly float m_height;
        private readonly DefeatType m_defeatType;
        private readonly GroggyType m_groggyType;
        private Phase m_phase;
        private float m_elapsedTime;
        private bool m_finished;

        public InTheAirState(CreatureScript creature, CreatureScript attacker, float lifeTime, float height, DefeatType defeatType, GroggyType groggyType)
        {
            m_creature = creature;
            m_attacker = attacker;
            m_lifeTime = lifeTime;
            m_height = height;
            m_defeatType = defeatType;
            m_groggyType = groggyType;
        }

        public CreatureStateType Type { get { return CreatureStateType.InTheAir; } }

        /// <summary>
        /// Nothing short of a knockdown takes a held creature out of the air.
        /// </summary>
        public int Priority { get { return (int)StatePriority.KnockdownGroggydown; } }

        public bool Finished { get { return m_finished; } }

        public void Start()
        {
            if (m_creature.CreatureType == CreatureType.Monster)
                m_creature.EnableAvoidance(false);

            m_creature.StopRootMotion();
            m_creature.PlayAnimation("defeat", true);
            m_phase = Phase.Rise;
            m_elapsedTime = 0f;

            SendPacket();
        }

        private void SendPacket()
        {
            var packet = new InTheAirPacket
            {
                NetID = m_creature.NetID,
                Position = m_creature.Position,
                RotationY = m_creature.RotationY,
                LifeTime = m_lifeTime,
                AttackerNetID = m_attacker == null ? NetID.Invalid : m_attacker.NetID,
                HeightOffset = m_height
            };
            m_creature.SendPacket(packet);
        }

        /// <summary>
        /// A hit in the air plays the hit animation again; the creature stays up.
        /// </summary>
        public void OnHit()
        {
            if (m_phase == Phase.Drop)
                return;
            m_creature.PlayAnimation("defeat", true);
        }

        /// <summary>
        /// Lets go at once: the creature drops now instead of at the end of its life time.
        /// </summary>
        public void Finish()
        {
            m_lifeTime = Mathf.Min(m_lifeTime, m_elapsedTime);
        }

        public void Update()
        {
            if (m_finished)
                return;

            float deltaTime = Engine.Engine.Instance.DeltaTime;
            m_elapsedTime += deltaTime;

            switch (m_phase)
            {
                case Phase.Rise:
                    m_creature.HeightOffset = Mathf.MoveTowards(m_creature.HeightOffset, m_height, m_height / RiseTime * deltaTime);
                    if (m_creature.HeightOffset >= m_height)
                        m_phase = Phase.Hold;
                    if (m_elapsedTime >= m_lifeTime)
                        m_phase = Phase.Drop;
                    break;
                case Phase.Hold:
                    if (m_elapsedTime >= m_lifeTime)
                        m_phase = Phase.Drop;
                    break;
                case Phase.Drop:
                    m_creature.HeightOffset = Mathf.MoveTowards(m_creature.HeightOffset, 0f, DropSpeed * deltaTime);
                    if (m_creature.HeightOffset <= 0f)
                        Land();
                    break;
            }
        }

        /// <summary>
        /// On the ground the deal's result takes over as the next state.
        /// </summary>
        private void Land()
        {
            m_finished = true;
            m_creature.OnDealResult(m_creature.RotationY, m_defeatType, m_groggyType, false, m_attacker);
        }

        public void End()
        {
            if (m_creature.CreatureType == CreatureType.Monster)
                m_creature.EnableAvoidance(true);
            m_creature.HeightOffset = 0f;
        }

        public bool CanWarp { get { return false; } }
    }
}
