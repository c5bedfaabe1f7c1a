/*
 * Drives a player creature automatically during exploration, either following another creature
 * (the master) or walking to a fixed position. While the engine's auto-play is on, it can also
 * detour to the nearest active registered point within 10 units. Init must run first to supply the
 * player and the finish callback. FollowToMaster or MoveToPosition then choose the mode, and
 * Update, called once per frame, runs the point logic before the per-mode logic. The engine-wide
 * flags IsExplorationAutoMove and IsExplorationAutoPointMove are shared state that nearly every
 * method writes. Stop resets the mode and fires the finish callback.
 */
using System;
using System.Collections.Generic;
using Assets.Script.Engine;
using UnityEngine;

namespace Assets.Script.Logic.Exploration
{
    public class ExplorationAutoMoveScript
    {
        /// <summary>
        /// Update runs mode logic only for FollowToMaster and Position, so None leaves the player
        /// alone.
        /// </summary>
        public enum STATE
        {
            None,
            FollowToMaster,
            Position
        }

        private CreatureScript m_player;
        private Action m_onFinished;
        private Vector3 m_moveToPosition;
        private CreatureScript m_master;
        /// <summary>
        /// Countdown that limits repeated MoveToPosition calls to one every 0.5 seconds while the
        /// player is already moving. FollowToMaster and MoveToPosition reset it to 0 so the first
        /// check re-targets at once.
        /// </summary>
        private float m_checkElapsedTime;
        /// <summary>
        /// Two-second countdown used in the follow band between 2 and 7 units, both to clear the
        /// auto-move flag and to space out stuck checks.
        /// </summary>
        private float m_standElapsedTime;
        /// <summary>
        /// Starts at float.MaxValue so the first stuck check measures an effectively infinite
        /// distance and never counts the player as stuck.
        /// </summary>
        private Vector3 m_standPosition = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);

        /// <summary>
        /// Registered detour points; AddPoint keeps them free of duplicates.
        /// </summary>
        private readonly List<Transform> m_points = new List<Transform>();
        /// <summary>
        /// Point currently being walked to; while it is set, Update skips the follow and position
        /// logic.
        /// </summary>
        private Transform m_pointTarget;

        public STATE State { get; set; }

        /// <summary>
        /// Resets the mode and both engine flags and stores the player and callback; m_master,
        /// m_points and m_pointTarget are left as they were.
        /// </summary>
        public void Init(CreatureScript player, Action onFinished)
        {
            State = STATE.None;
            Engine.Engine.Instance.IsExplorationAutoMove = false;
            Engine.Engine.Instance.IsExplorationAutoPointMove = false;
            m_player = player;
            m_onFinished = onFinished;
        }

        /// <summary>
        /// The first move is issued here only if the player is standing or already moving;
        /// otherwise UpdateFollowToMaster issues it on a later tick.
        /// </summary>
        public void FollowToMaster(CreatureScript master)
        {
            State = STATE.FollowToMaster;
            Engine.Engine.Instance.IsExplorationAutoMove = true;
            m_master = master;
            m_checkElapsedTime = 0.0f;

            // 파티원에게 이동
            if (m_player.CurrentStateType == CreatureStateType.Stand ||
                m_player.CurrentStateType == CreatureStateType.MoveToPosition)
            {
                m_player.MoveToPosition(m_master.Position);
            }
        }

        /// <summary>
        /// Clearing m_master means OnTargetDead and OnTargetLeave return early for any non-null
        /// creature while in this mode.
        /// </summary>
        public void MoveToPosition(Vector3 position)
        {
            State = STATE.Position;
            Engine.Engine.Instance.IsExplorationAutoMove = true;
            m_master = null;
            m_moveToPosition = position;
            m_checkElapsedTime = 0.0f;

            if (m_player.CurrentStateType == CreatureStateType.Stand ||
                m_player.CurrentStateType == CreatureStateType.MoveToPosition)
            {
                m_player.MoveToPosition(position);
            }
        }

        /// <summary>
        /// Only a moving player is made to stand; other creature states are left untouched.
        /// m_pointTarget and IsExplorationAutoPointMove are not reset here.
        /// </summary>
        public void Stop()
        {
            Engine.Engine.Instance.IsExplorationAutoMove = false;
            m_master = null;
            State = STATE.None;

            if (m_player != null && m_player.CurrentStateType == CreatureStateType.MoveToPosition)
            {
                m_player.Stand();
            }

            Util.Fire(m_onFinished);
        }

        public void OnPlayerDead()
        {
        }

        /// <summary>
        /// Stops auto-movement only when the creature that died is the current master.
        /// </summary>
        public void OnTargetDead(CreatureScript creature)
        {
            if (creature != m_master)
            {
                return;
            }

            Stop();
        }

        /// <summary>
        /// Same rule as OnTargetDead, applied when the master leaves.
        /// </summary>
        public void OnTargetLeave(CreatureScript creature)
        {
            if (creature != m_master)
            {
                return;
            }

            Stop();
        }

        /// <summary>
        /// Order matters: the point logic runs first and can claim the player, and the mode logic
        /// runs only when no point target remains.
        /// </summary>
        public void Update()
        {
            if (m_player == null)
            {
                return;
            }

            if (m_player.IsDead)
            {
                return;
            }

            // When auto-play is off, any point target is dropped, so the follow or position logic
            // takes over on this same tick.
            if (Engine.Engine.Instance.IsAutoPlay)
            {
                UpdatePoint();
            }
            else
            {
                m_pointTarget = null;
                Engine.Engine.Instance.IsExplorationAutoPointMove = false;
            }

            if (m_pointTarget != null)
            {
                return;
            }

            switch (State)
            {
                case STATE.FollowToMaster:
                    UpdateFollowToMaster();
                    break;

                case STATE.Position:
                    UpdatePosition();
                    break;
            }
        }

        private void UpdateFollowToMaster()
        {
            if (m_master == null)
            {
                return;
            }

            // Hysteresis: below 2 units a moving player stops, above 7 it moves again, and between
            // the two it keeps its current state. For example, at 5 units a moving player is not
            // stopped.
            var distance = CommonMath.GetDistance(m_player, m_master);
            const float stopDistance = 2.0f;
            const float moveDistance = 2.0f + 5.0f;
            // Only a moving player is stopped. A standing player closer than 2 units falls through
            // to the else band.
            if (distance < stopDistance && m_player.CurrentStateType == CreatureStateType.MoveToPosition)
            {
                Engine.Engine.Instance.IsExplorationAutoMove = false;
                m_player.Stand();
            }
            else if (distance > moveDistance &&
                (m_player.CurrentStateType == CreatureStateType.Stand ||
                 m_player.CurrentStateType == CreatureStateType.MoveToPosition))
            {
                m_standElapsedTime = 0.0f;
                Engine.Engine.Instance.IsExplorationAutoMove = true;
                // A standing player is sent at once. A moving player is re-targeted to the
                // master's current position at most every 0.5 seconds, as the master keeps moving.
                switch (m_player.CurrentStateType)
                {
                    case CreatureStateType.Stand:
                        m_player.MoveToPosition(m_master.Position);
                        break;

                    case CreatureStateType.MoveToPosition:
                        m_checkElapsedTime -= Engine.Engine.Instance.DeltaTime;
                        if (m_checkElapsedTime <= 0.0f)
                        {
                            m_player.MoveToPosition(m_master.Position);
                            const float checkTime = 0.5f;
                            m_checkElapsedTime = checkTime;
                        }
                        break;
                }
            }
            else
            {
                // Band handling runs only while the flag is still set. Because the far branch
                // zeroes m_standElapsedTime, a player found standing here clears the flag on its
                // first tick and then re-arms a 2-second wait.
                if (Engine.Engine.Instance.IsExplorationAutoMove)
                {
                    m_standElapsedTime -= Engine.Engine.Instance.DeltaTime;
                    switch (m_player.CurrentStateType)
                    {
                        case CreatureStateType.Stand:
                            if (m_standElapsedTime <= 0.0f)
                            {
                                Engine.Engine.Instance.IsExplorationAutoMove = false;
                                const float standTime = 2.0f;
                                m_standElapsedTime = standTime;
                            }
                            break;

                        case CreatureStateType.MoveToPosition:
                            // Stuck check every 2 seconds: if the engine player has moved 0.5
                            // units or less since the last sample, the move to the master is
                            // re-issued. The current position is then stored as the new sample.
                            if (m_standElapsedTime <= 0.0f)
                            {
                                //움직이고 있지 않음
                                if (Vector3.Distance(m_standPosition, Engine.Engine.Instance.Player.Position) <= 0.5f)
                                {
                                    m_player.MoveToPosition(m_master.Position);
                                }

                                const float standTime = 2.0f;
                                m_standElapsedTime = standTime;
                                m_standPosition = Engine.Engine.Instance.Player.Position;
                            }
                            break;
                    }
                }
            }
        }



        /// <summary>
        /// Arrival is any distance under 8, which calls Stop and fires the finish callback. A
        /// distance of exactly 8 matches neither branch and does nothing. Beyond 8, the player is
        /// re-sent with the same 0.5-second throttle used in follow mode.
        /// </summary>
        private void UpdatePosition()
        {
            var distance = CommonMath.GetDistance(m_player.Position, m_moveToPosition);
            if (distance < 8.0f)
            {
                Stop();
            }
            else if (distance > 8.0f)
            {
                if (m_player.CurrentStateType == CreatureStateType.Stand ||
                m_player.CurrentStateType == CreatureStateType.MoveToPosition)
                {
                    switch (m_player.CurrentStateType)
                    {
                        case CreatureStateType.Stand:
                            m_player.MoveToPosition(m_moveToPosition);
                            break;

                        case CreatureStateType.MoveToPosition:
                            m_checkElapsedTime -= Engine.Engine.Instance.DeltaTime;
                            if (m_checkElapsedTime <= 0.0f)
                            {
                                m_player.MoveToPosition(m_moveToPosition);

                                const float checkTime = 0.5f;
                                m_checkElapsedTime = checkTime;
                            }
                            break;
                    }

                }
                
            }
        }

        /// <summary>
        /// A target is released only when it is deactivated, removed, more than 10 units away or
        /// auto-play turns off; arriving at it does not release it. So a standing player is sent to
        /// it again on each tick.
        /// </summary>
        private void UpdatePoint()
        {
            if (m_pointTarget != null && !m_pointTarget.gameObject.activeSelf)
            {
                m_pointTarget = null;
                Engine.Engine.Instance.IsExplorationAutoPointMove = false;
            }

            if (m_pointTarget == null)
            {
                var distance = float.MaxValue;
                for (var i = 0; i < m_points.Count; ++i)
                {
                    if (!m_points[i].gameObject.activeSelf)
                        continue;

                    var point = CommonMath.GetDistance(m_player.Position, m_points[i].position);
                    const float visible = 10.0f;
                    if (point > visible)
                        continue;

                    // Because only a strictly smaller stored distance skips a point, a later point
                    // at an equal distance replaces an earlier one.
                    if (distance < point)
                        continue;

                    distance = point;
                    m_pointTarget = m_points[i];
                }

                // 이동 포인트가 있으면 이동시킨다.
                if (m_pointTarget != null)
                {
                    Engine.Engine.Instance.IsExplorationAutoPointMove = true;
                }
            }

            if (m_pointTarget == null)
            {
                Engine.Engine.Instance.IsExplorationAutoPointMove = false;
                return;
            }

            {
                // 행동반경을 넘어서면 취소한다.
                var distance = CommonMath.GetDistance(m_player.Position, m_pointTarget.position);
                // A freshly chosen target always passes this check. It matters for a target kept
                // from an earlier tick that the player has since moved away from.
                const float visible = 10.0f;
                if (distance > visible)
                {
                    m_pointTarget = null;
                    Engine.Engine.Instance.IsExplorationAutoPointMove = false;
                }
                else if (m_player.CurrentStateType == CreatureStateType.Stand)
                {
                    // 이동 포인트로 이동시킨다.
                    m_player.MoveToPosition(m_pointTarget.position);
                }
            }
        }

        /// <summary>
        /// Ignores a point that is already in the list, so no point is stored twice.
        /// </summary>
        public void AddPoint(Transform point)
        {
            var index = m_points.FindIndex(it => it == point);
            if (index >= 0)
            {
                return;
            }

            m_points.Add(point);
        }

        /// <summary>
        /// Clearing the target first lets Update resume the mode logic on the next tick.
        /// </summary>
        public void RemovePoint(Transform point)
        {
            if (m_pointTarget == point)
            {
                m_pointTarget = null;
                Engine.Engine.Instance.IsExplorationAutoPointMove = false;
            }

            m_points.RemoveAll(it => it == point);
        }
    }
}
