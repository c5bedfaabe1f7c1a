using System;
using Assets.Script.Common;
using Assets.Script.Engine;
using Engine = Assets.Script.Engine;
using Assets.Script.Engine.Guide;
using ServerLibrary.PlayerInfo;
using ServerLibrary.Packets;
using ServerLibrary.PlayerInfo.Stat;
using UnityEngine;

namespace CreatureStates
{
    /// <summary>
    /// Follows a PathDriver toward Destination. Creatures that have turn animations play them
    /// before moving on.
    /// </summary>
    public class MoveToPositionState : ICreatureState
    {
        private readonly CreatureScript m_creature;
        private readonly bool m_isRun;
        private Action m_onEnd;
        private bool m_finished;
        private PathDriver m_pathDriver;
        private float m_destRotationY;
        private TurnType m_turnType = TurnType.None;

        public MoveToPositionState(
            CreatureScript creature,
            PathDriver pathDriver,
            Vector3 destination,
            bool isRun,
            Action onEnd)
        {
            Destination = destination;
            m_creature = creature;
            m_pathDriver = pathDriver;
            m_isRun = isRun;
            m_onEnd = onEnd;
            Priority = 0;
        }

        public Vector3 Destination { get; private set; }

        public CreatureStateType Type { get { return CreatureStateType.MoveToPosition; } }

        public void Update()
        {
            if (m_finished)
                return;

            m_creature.AnimationSpeed = m_creature.Stat.MoveSpeed.Float;
            PathDriverState state = m_pathDriver.Update();
            // Read after Update, so reaching the last waypoint finishes the state in the same
            // frame.
            bool finished = m_pathDriver.IsFinished();
            switch (state)
            {
                case PathDriverState.Moving:
                    m_destRotationY = m_pathDriver.GetRotationY();
                    Move();
                    break;
                case PathDriverState.TurningPoint:
                    m_destRotationY = m_pathDriver.GetRotationY();
                    Move();
                    // Each new waypoint sends a fresh heading so other clients follow the corner.
                    SendPacket();
                    break;
            }

            // Creatures with turn animations finish only once the current animation is over. This
            // keeps a turn from being cut off at the end of the path.
            if (m_creature.HasTurn)
            {
                ProcessHasTurn(finished);
            }
            else
            {
                float destRotationY = m_destRotationY;
                if (m_creature.MoveByPush)
                {
                    float diff = Mathf.DeltaAngle(m_creature.RotationY, m_destRotationY);
                    // Small heading changes rotate at 360 degrees per second. Changes of 120
                    // degrees or more snap at once.
                    if (Math.Abs(diff) < 120.0f)
                    {
                        destRotationY =
                            Mathf.MoveTowardsAngle(m_creature.RotationY, m_destRotationY,
                                Engine.Engine.Instance.DeltaTime*360f);
                    }
                }
                m_finished = finished;
                m_creature.RotationY = destRotationY;
                m_creature.InputRotationY = destRotationY;
            }

        }

        private void ProcessHasTurn(bool finished)
        {
            switch (m_turnType)
            {
                case TurnType.None:
                    ProcessNoTurnPhase(finished);
                    break;

                default:
                    ProcessTurnPhase();
                    break;
            }

            if (m_creature.IsAnimationOver)
            {
                Priority = 0;
                m_finished = finished;
            }
        }

        private void ProcessTurnPhase()
        {
            if (m_creature.IsAnimationOver)
            {
                m_turnType = TurnType.None;
                PlayRunAnimation();
                // After a turn the run animation is played even for a walking move.
                SendPacket();
            }
        }

        private void ProcessNoTurnPhase(bool finished)
        {
            TurnType turnType;
            // No turn animation starts once the path is finished. In that case the creature just
            // rotates at its turn rate.
            if (!finished && m_creature.GetTurnType(m_destRotationY, out turnType))
            {
                Priority = 1;
                m_turnType = turnType;
                // m_turnType is set first because the animation name is read from it.
                m_creature.PlayAnimation(TurnAnimationName, true);
                var packet = new TurnPacket(m_creature.NetID, m_creature.Position, m_creature.RotationY,
                    turnType);
                m_creature.SendPacket(packet);
            }
            else
            {
                float rpm = m_isRun ? m_creature.TurnRpmRun : m_creature.TurnRpmWalk;
                rpm *= m_creature.AnimationSpeed;
                float rotationY = Mathf.MoveTowardsAngle(m_creature.RotationY, m_destRotationY,
                    Engine.Engine.Instance.DeltaTime * rpm);
                m_creature.RotationY = rotationY;
                m_creature.InputRotationY = rotationY;
            }
        }

        public string TurnAnimationName
        {
            get
            {
                switch (m_turnType)
                {
                    case TurnType.Left:
                        return "turn_left";
                    case TurnType.Right:
                        return "turn_right";
                    case TurnType.LeftFast:
                        return "turn_left_fast";
                    case TurnType.RightFast:
                        return "turn_right_fast";
                    default:
                        // This is only reached while m_turnType is None, and ProcessNoTurnPhase
                        // never reads it in that state.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        private void Move()
        {
            if (m_creature.MoveByPush)
            {
                float moveSpeed = m_creature.WalkSpeed;
                if (m_isRun)
                    moveSpeed = m_creature.RunSpeed;

                // Pushes along the path heading, not the body facing. The body may lag behind
                // during a turn.
                Vector2 v2 = CommonMath.RotateToVec2(m_destRotationY);

                float delta = Engine.Engine.Instance.DeltaTime;
                m_creature.Push(v2 * delta * moveSpeed * m_creature.Stat.MoveSpeed.Float);
            }
        }

        public int Priority { get; private set; }

        public bool Finished { get { return m_finished; } }

        public void Start()
        {
            // Read before PlayAnimation and SendPacket, because the first packet carries this
            // heading.
            m_destRotationY = m_pathDriver.GetRotationY();
            if (m_creature.HasTurn)
                Priority = 1;
            else
                Priority = 0;

            PlayAnimation();
            SendPacket();
        }

        private void SendPacket()
        {
            var movePacket = new MoveDirectionPacket(m_creature.NetID, m_creature.Position, m_destRotationY,
                m_isRun);
            m_creature.SendPacket(movePacket);
        }

        public void End()
        {
            m_creature.EnableAvoidance(true);
            m_creature.AnimationSpeed = 1f;

            if (m_onEnd != null)
                m_onEnd();
        }

        private void PlayAnimation()
        {
            if (m_isRun)
            {
                PlayRunAnimation();
            }
            else
            {
                // Turn-capable creatures replay the animation, presumably so IsAnimationOver can
                // change; the second argument's meaning is not shown.
                m_creature.PlayAnimation("walk", !m_creature.HasTurn);
            }
        }

        private void PlayRunAnimation()
        {
            if (m_creature.IsGrabWeapon)
            {
                m_creature.PlayAnimation("run", !m_creature.HasTurn);
                m_creature.NotifyRiderToRun();

                if (m_creature.FireRunningDeal())
                    m_creature.EnableAvoidance(false);
            }
            else
            {
                m_creature.PlayAnimation("nonbattle_run", true);
            }
        }

        public bool IsRun() { return m_isRun; }
        public bool CanWarp { get { return true; } }

        /// <summary>
        /// Changes the path without restarting, so no animation or packet is sent until the next
        /// turning point.
        /// </summary>
        public void SetDestination(PathDriver pathDriver, Vector3 destination, Action onEnd = null)
        {
            m_pathDriver = pathDriver;
            Destination = destination;
            m_onEnd = onEnd;
        }
    }
}
