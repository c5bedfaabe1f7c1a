/*
 * Drives a defeat in which the creature is knocked into the air: it is turned to a given heading,
 * lifted along a parabola that peaks at half the flight time, then lands with a closing clip.
 * Start and Reset both derive gravity and launch speed from the height and the time, and both send
 * the result packet. Update runs three phases: Start stretches the opening clip over the whole
 * flight, Flying sets the height each frame until the time runs out, and Ground waits for the
 * landing clip to end. Monsters have avoidance switched off from Start until End.
 */
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;

namespace CreatureStates
{
    public class FlyingDefeatState : ICreatureState
    {
        #region Constructor

        public FlyingDefeatState(CreatureScript creature, float rotationY, float flyingTimeRate, float flyingHeight, bool isSmash, bool isLongRange)
        {
            m_creature = creature;
            m_rotationY = rotationY;
            m_flyingTimeRate = flyingTimeRate;
            m_flyingHeight = flyingHeight;
            m_isSmash = isSmash;
            m_isLongRange = isLongRange;

            m_topTime = m_flyingTimeRate * 0.5f;
        }

        #endregion

        #region Implement interface ICreatureState

        public CreatureStateType Type
        {
            get { return CreatureStateType.FlyingDefeat; }
        }

        public int Priority
        {
            get { return 21; }
        }

        public bool Finished
        {
            get { return m_finished; }
        }

        public void Start()
        {
            if (m_creature.CreatureType == CreatureType.Monster) // 몬스터 회피 막기
            {
                m_creature.EnableAvoidance(false);
            }

            m_phase = Phase.Start;
            m_creature.RotationY = m_rotationY;

            m_creature.PlayAnimation("flying_start", true, 0.0f, true, 0.0f, false);

            // 높이 세팅
            m_maxHeight = m_flyingHeight;

            // 방정식값 세팅
            SetEquationValues();

            // 진행하던 루트모션 취소
            m_creature.StopRootMotion(float.MaxValue);

            // Sent last, so the packet carries the heading set above.
            SendPacket();
        }

        private void SendPacket()
        {
            var packet = new FlyingDefeatResultPacket(m_creature.NetID, m_creature.Position, m_creature.RotationY,
                                                      m_flyingTimeRate, m_flyingHeight, m_isSmash, m_isLongRange);
            m_creature.SendPacket(packet);
        }

        /// <summary>
        /// Restarts the flight from the current spot with new timing; the elapsed time and the
        /// phase go back to the beginning.
        /// </summary>
        public void Reset(float flyingTimeRate, float flyingHeight, bool isSmash)
        {
            m_flyingTimeRate = flyingTimeRate;
            m_isSmash = isSmash;
            // 스매시 공격
            if (m_isSmash)
            {
                // On a smash the peak becomes the current height, so the curve restarts from zero
                // and SetCreatureHeight holds the creature where it is until the curve catches up
                // at the top time, then brings it down.
                m_flyingHeight = m_creature.HeightOffset;
                m_creature.PlayRootMotion();
            }
            else
            {
                m_flyingHeight = flyingHeight;
            }

            m_topTime = m_flyingTimeRate * 0.5f;
            m_creature.PlayAnimation("flying_start", true, 0.0f, true, 0.0f, false);

            m_maxHeight = m_flyingHeight;
            m_elapsedTime = 0.0f;
            m_phase = Phase.Start;

            SetEquationValues();

            SendPacket();
        }

        public void Update()
        {
            // flying_start 적용
            if (m_phase == Phase.Start)
            {
                float animLength = m_creature.CurrentAnimationLength;
                // A negative length means no clip is playing yet, so the phase stays at Start and
                // is checked again next frame.
                if (animLength < 0.0f) // 애니메이션이 없을 경우
                {
                    return;
                }

                // Makes the clip last the whole flight, e.g. a 0.8 s clip over a 1.6 s flight
                // plays at speed 0.5.
                float newSpeed = animLength / m_flyingTimeRate;
                m_creature.AnimationSpeed = newSpeed;
                m_phase = Phase.Flying;
            }

            // 날아가는 동안
            if (m_phase == Phase.Flying)
            {
                // 하늘을 날아가는 중. 생각지 않은 사고를 방지하기 위해 경과 시간을 추가해서 구현.
                m_elapsedTime += Engine.Instance.DeltaTime;
                // Once the flight time has passed, the landing clip takes over at normal speed; no
                // final height is written here, End clears it.
                if (m_elapsedTime >= m_flyingTimeRate)
                {
                    // 끝에 도달
                    m_creature.AnimationSpeed = 1.0f;
                    m_phase = Phase.Ground;
                    m_creature.PlayAnimation("flying_end", true, 0.0f, true, 0.0f, false);
                }
                else
                {
                    SetCreatureHeight();
                }
            }
            else
            {
                if (m_creature.IsAnimationOver)
                {
                    m_finished = true;
                    return;
                }
            }
        }

        private void SetCreatureHeight()
        {
            // Height h = v0·t − g·t²/2; with a 1.0 s flight and a height of 2, g is 16 and v0 is
            // 8, giving 2 at t = 0.5 and 0 at t = 1.0.
            float height = m_initSpeed * m_elapsedTime - m_g * 0.5f * m_elapsedTime * m_elapsedTime;
            if (height <= 0.0f)
            {
                height = 0.0f;
            }

            if (height > m_maxHeight)
            {
                height = m_maxHeight;
            }

            // 현재 높이가 더 높으면 무시. 높이값에 변동이 생긴 경우 처리
            float currentHeight = m_creature.HeightOffset;
            // While rising, a creature already higher than the curve is left in place, so its
            // height is never pulled down before the peak; after the peak the curve always wins.
            if (m_elapsedTime < m_topTime)
            {
                if (currentHeight > height)
                {
                    return;
                }
            }

            m_creature.HeightOffset = height;
        }

        public void End()
        {
            if (m_creature.CreatureType == CreatureType.Monster) // 몬스터 회피 열기
            {
                m_creature.EnableAvoidance(true);
            }

            // Clears the lift and the playback speed and resumes the root motion that Start
            // stopped.
            m_creature.HeightOffset = 0.0f;
            m_creature.AnimationSpeed = 1.0f;
            m_creature.PlayRootMotion();
        }

        private void SetEquationValues()
        {
            // Makes the curve peak at m_maxHeight exactly at m_topTime: g = 2h/t², and v0 = g·t
            // brings the upward speed to zero at that moment.
            m_g = 2.0f * m_maxHeight / (m_topTime * m_topTime); // 중력 구하기
            m_initSpeed = m_g * m_topTime; // 초기속도 구하기
        }

        public bool CanWarp
        {
            get { return false; }
        }

        #endregion

        #region Variables

        private readonly CreatureScript m_creature; // 크리쳐 스크립트
        private readonly float m_rotationY; // Y 축 회전

        private float m_flyingTimeRate; // 날아가는 시간
        private float m_flyingHeight; // 높이
        private float m_topTime; // 최고조에 도달하는 시간
        private float m_g; // 중력 G값
        private float m_maxHeight; // 최고 높이

        private float m_initSpeed; // 초기 속도
        private float m_elapsedTime; // 경과 시간
        private bool m_finished; // 끝났나?
        private Phase m_phase; // 현재 단계

        private bool m_isSmash;

        private readonly bool m_isLongRange;

        #endregion

        #region Declaration

        // 현재 단계를 표시하기 위한 enum 선언
        private enum Phase
        {
            Start, // 시작. 애니매이션 바뀔 때까지 대기.
            Flying, // 하늘 비행 중.
            Ground // 바닥으로 내려오는 중.
        }

        #endregion
    }
}
