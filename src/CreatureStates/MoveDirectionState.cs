using Assets.Script.Engine;
using Engine = Assets.Script.Engine;
using Assets.Script.Engine.Guide;
using ServerLibrary.PlayerInfo;
using ServerLibrary.Packets;
using UnityEngine;

namespace CreatureStates
{
    /// <summary>
    /// Moves in the input direction until another state replaces it. It never finishes by itself.
    /// </summary>
    public class MoveDirectionState : ICreatureState
    {
        /// <summary>
        /// Direction changes of this many degrees or less are not sent. Example: a drift from 0 to
        /// 8 degrees sends nothing, and 0 to 12 sends a packet.
        /// </summary>
        public const float ROTATIONY_EPSILON = 10f;

        private readonly CreatureScript m_creature;
        private readonly bool m_isRun;
        private float m_backUpRotationY;

        public MoveDirectionState(CreatureScript creature, bool isRun)
        {
            m_creature = creature;
            m_isRun = isRun;
            Priority = 0;
        }

        public CreatureStateType Type { get { return CreatureStateType.MoveDirection; } }
        public int Priority { get; private set; }
        public bool Finished { get { return false; } }
        public void Start()
        {
            m_creature.RotationY = m_creature.InputRotationY;
            m_backUpRotationY = m_creature.RotationY;

            // Priority 1 protects the turn until the current animation ends, which Update then
            // checks.
            if (m_creature.HasTurn)
                Priority = 1;
            else
                Priority = 0;

            PlayAnimation();

            SendPacket();
        }

        private void PlayAnimation()
        {
            if (m_isRun)
            {
                PlayRunAnimation();
            }
            else
            {
                m_creature.PlayAnimation("walk", true);
            }
        }

        private void PlayRunAnimation()
        {
            if (m_creature.IsGrabWeapon)
            {
                m_creature.PlayAnimation("run", true);
                m_creature.NotifyRiderToRun();

                if (m_creature.FireRunningDeal())
                    m_creature.EnableAvoidance(false);
            }
            else
            {
                m_creature.PlayAnimation("nonbattle_run", false);
            }
        }

        private void SendPacket()
        {
            var movePacket = new MoveDirectionPacket(m_creature.NetID, m_creature.Position,
                m_creature.InputRotationY, m_isRun);
            m_creature.SendPacket(movePacket);
        }

        public void Update()
        {
            m_creature.AnimationSpeed = m_creature.Stat.MoveSpeed.Float;
            SetRotation();

            if (m_creature.MoveByPush)
            {
                Vector2 v2 = CommonMath.RotateToVec2(m_creature.RotationY);

                float delta = Engine.Engine.Instance.DeltaTime;
                float moveSpeed = m_creature.WalkSpeed;
                if (m_isRun)
                    moveSpeed = m_creature.RunSpeed;

                // Pushes along the current facing rather than the input direction, so a creature
                // that turns moves along an arc.
                m_creature.Push(v2 * delta * moveSpeed * m_creature.Stat.MoveSpeed.Float);
            }

            if (m_creature.HasTurn && m_creature.IsAnimationOver)
            {
                Priority = 0;
            }
        }

        public void End()
        {
            m_creature.EnableAvoidance(true);
            m_creature.AnimationSpeed = 1f;
        }

        private void SetRotation()
        {
            if (m_creature.HasTurn)
            {
                float rpm = m_isRun ? m_creature.TurnRpmRun : m_creature.TurnRpmWalk;
                rpm *= m_creature.AnimationSpeed;
                m_creature.RotationY = Mathf.MoveTowardsAngle(m_creature.RotationY,
                    m_creature.InputRotationY,
                    Engine.Engine.Instance.DeltaTime * rpm);
            }
            else
            {
                m_creature.RotationY = m_creature.InputRotationY;
            }

            // Compared with the last direction that was sent, not the last frame. This way slow
            // drift still sends a packet once it adds up to more than the epsilon.
            bool mustSend = Mathf.Abs(Mathf.DeltaAngle(m_backUpRotationY, m_creature.InputRotationY)) > ROTATIONY_EPSILON;
            if (mustSend)
            {
                m_backUpRotationY = m_creature.InputRotationY;
                SendPacket();
            }
        }

        public bool IsRun() { return m_isRun; }
        public bool CanWarp { get { return true; } }
    }
}
