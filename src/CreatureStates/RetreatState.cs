/*
 * Backs a creature away until another state replaces it. It snaps to the input heading and plays
 * the retreat animation. Each Update pushes the creature opposite its heading rotated by
 * m_retreatRotation, and sends a RetreatPacket when the heading jumps.
 */
using Assets.Script.Engine;
using Engine = Assets.Script.Engine;
using UnityEngine;
using CreatureStates;
using ServerLibrary.Packets;

namespace CreatureStates
{
    public class RetreatState : ICreatureState
    {
        private readonly CreatureScript m_creature;
        /// <summary>
        /// Offset in degrees added to the heading before the move direction is negated.
        /// </summary>
        private readonly float m_retreatRotation;

        public RetreatState(CreatureScript creature, float retreatRotation)
        {
            m_creature = creature;
            m_retreatRotation = retreatRotation;
        }

        public CreatureStateType Type { get { return CreatureStateType.Retreat; } }
        public int Priority { get { return 0; } }
        public bool Finished { get { return false; } }
        public void Start()
        {
            // The animation speed is taken from the MoveSpeed stat only once, here; End resets it
            // to 1.
            m_creature.AnimationSpeed = m_creature.Stat.MoveSpeed.Float;
            m_creature.RotationY = m_creature.InputRotationY;

            PlayAnimation();

            SendPacket();
        }

        private void PlayAnimation()
        {
            m_creature.PlayAnimation("retreat", true);
        }

        private void SendPacket()
        {
            var packet = new RetreatPacket(m_creature.NetID, m_creature.Position, m_creature.RotationY, m_retreatRotation);
            m_creature.SendPacket(packet);
        }



        public void Update()
        {
            SetRotation();

            if (m_creature.MoveByPush)
            {
                float rotationY = m_creature.RotationY + m_retreatRotation;
                // Negating the vector moves the creature backward; with an offset of 0 it moves
                // directly against its facing direction.
                Vector2 v2 = -CommonMath.RotateToVec2(rotationY);

                float delta = Engine.Engine.Instance.DeltaTime;
                float moveSpeed = m_creature.RetreatSpeed * m_creature.Stat.MoveSpeed.Float;
                m_creature.Push(v2 * delta * moveSpeed);
            }
        }

        public void End()
        {
            m_creature.AnimationSpeed = 1f;
        }

        private void SetRotation()
        {
            // Checked before the snap below, so it compares against the previous frame's heading.
            // An input that turns 5 degrees per frame never exceeds the 10 degree epsilon and
            // sends nothing.
            bool mustSend = Mathf.Abs(Mathf.DeltaAngle(m_creature.RotationY, m_creature.InputRotationY)) > MoveDirectionState.ROTATIONY_EPSILON;

            m_creature.RotationY = m_creature.InputRotationY;
            if (mustSend)
            {
                SendPacket();
            }
        }

        public bool CanWarp { get { return false; } }
    }
}
