/*
 * State a creature enters when defeated. Start turns it to the given Y rotation, plays the
 * non-looping "defeat" animation and sends a DealResultPacket describing the defeat. Update then
 * drives the animation at the creature's EtcSpeed stat each frame until the animation ends and the
 * state reports Finished. End restores the animation speed to 1.
 */
using System;
using Assets.Script.Engine;
using ServerLibrary.Packets;

namespace CreatureStates
{
    /// <summary>
    /// 패배 상태(dealt_hit로 사망한 상태)를 제어합니다.
    /// </summary>
    public class DefeatState : ICreatureState
    {
        private readonly CreatureScript m_creature; // 현재 객체
        private readonly float m_rotationY;         // 방향
        private readonly bool m_isLongRange;        // 적이 원거리 타격을 했는지 여부

        private bool m_buffEnable = false;
        private readonly bool m_isOverridable;

        public DefeatState(CreatureScript creature, float rotationY, bool isLongRange, bool isOverridable)
        {
            m_creature = creature;
            m_rotationY = rotationY;
            m_isLongRange = isLongRange;
            m_isOverridable = isOverridable;
        }

        public CreatureStateType Type { get { return CreatureStateType.Defeat; } }

        public void Update()
        {
            if (Finished)
                return;

            // Finished is set on the frame the animation ends, but the speed below is still
            // applied on that frame; later calls return early.
            if (m_creature.IsAnimationOver)
                Finished = true;

            m_creature.AnimationSpeed = m_creature.Stat.EtcSpeed.Float;

            if (m_buffEnable == false)
            {
                m_buffEnable = true;
            }
        }

        public int Priority
        {
            get
            {
                // The cancelable check wins even for an overridable state, so such a creature gets
                // 4 rather than 17.
                if (m_creature.StateCancelable)
                    return 4;

                if (m_isOverridable)
                    return 17;

                return 10;
            }
        }

        public bool Finished { get; private set; }

        public void Start()
        {
            m_creature.RotationY = m_rotationY;
            m_creature.PlayAnimation("defeat", false, m_creature.CanCancelDefeatAfter, true, 0f, false);
            
            SendPacket();
        }

        void SendPacket()
        {
            // Reports a defeat with no groggy effect, forwarding the long-range flag given to the
            // constructor unchanged.
            var packet = new DealResultPacket(m_creature.NetID,
                                              m_creature.Position,
                                              m_creature.RotationY,
                                              DefeatType.Defeat,
                                              GroggyType.None,
                                              m_isLongRange,
                                              0.0f,
                                              false,
                                              false
                                             );
            m_creature.SendPacket(packet); 
        }

        public void End()
        {
            m_creature.AnimationSpeed = 1.0f;
        }

        public bool CanWarp { get { return false; } }
    }
}
