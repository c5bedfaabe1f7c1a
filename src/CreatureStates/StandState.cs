/*
 * Runs a creature's standing behaviour: it plays a stand clip, or a run-end clip followed by a
 * stand clip, and turns the creature toward an optional target yaw. For player creatures it can
 * also move on to an idle stand clip and its loop after a wait. Start resets the phase and idle
 * timer, turns once, picks a clip from the one-shot m_wasRun flag and sends a StandPacket.
 * SetWasRun therefore has to be called before Start for the run-end clip to play. Update advances
 * the phases and pins the camera on the frame after each stand clip starts. End restores animation
 * speed and the camera target.
 */
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using System;
using UnityEngine;

namespace CreatureStates 
{
    public class StandState : ICreatureState
    {
        private readonly CreatureScript m_creature;
        /// <summary>
        /// IdleStandLoop has no case in Update, so once the idle loop is reached the phase no
        /// longer changes until Start runs again.
        /// </summary>
        enum Phase
        {
            RunEnd,
            Stand,
            IdleStand,
            IdleStandLoop
        }

        /// <summary>
        /// Target yaw in degrees. Null means no turn is pending. It is cleared once reached and
        /// also in End.
        /// </summary>
        private float? m_rotationY;
        private Phase m_phase;
        /// <summary>
        /// One-shot flag: PlayAnimation reads it and clears it, so only the next Start plays the
        /// run-end clip.
        /// </summary>
        private bool m_wasRun;
        /// <summary>
        /// Grows only on frames where CanChangeToIdleStand gets past its player, weapon and window
        /// checks.
        /// </summary>
        private float m_elpasedTime;

        /// <summary>
        /// Defaults to 3 seconds. Start replaces it with a random 0–10 seconds for creatures not
        /// under local control.
        /// </summary>
        private float m_idleWaitTime;

        /// <summary>
        /// Set by PlayStandAnimation and consumed on the next Update, so the camera pin happens one
        /// frame after the stand clip starts.
        /// </summary>
        private bool m_reservePinCamera;

        /// <summary>
        /// While true, the next camera pin snaps with zero interpolation. After that pin, later
        /// pins blend over 0.2 seconds.
        /// </summary>
        private bool m_noCameraTargetInterpolate;

        public StandState(CreatureScript creature, float? rotationY = null)
        {
            m_creature = creature;
            m_rotationY = rotationY;
            m_phase = Phase.Stand;
            m_idleWaitTime = 3.0f;

            // The first camera pin after construction snaps instantly instead of blending.
            NoCameraTargetInterpolate();
        }
        
        public CreatureStateType Type
        {
            get { return CreatureStateType.Stand; }
        }

        public void NoCameraTargetInterpolate()
        {
            m_noCameraTargetInterpolate = true;
        }

        public void Update()
        {
            // Refreshed every frame from the creature's stat. SetRotation, called next, scales its
            // turn rate by this value.
            m_creature.AnimationSpeed = m_creature.Stat.EtcSpeed.Float;

            SetRotation();

            if (m_reservePinCamera)
            {
                if (m_creature.IsMySelf)
                    m_creature.SetCameraTargetBone("__BOTTOM__", m_creature.StandCameraHeight, GetCameraInterpolateTime());
                m_reservePinCamera = false;
            }

            switch (m_phase)
            {
                // The run-end clip must finish before the stand clip plays. After that the normal
                // Stand phase begins.
                case Phase.RunEnd:
                    if (m_creature.IsAnimationOver)
                    {
                        m_phase = Phase.Stand;
                        PlayStandAnimation();
                    }
                    break;
                case Phase.Stand:
                    if (CanChangeToIdleStand())
                    {
                        m_phase = Phase.IdleStand;
                        m_creature.PlayAnimation("nonbattle_stand2_start", true);
                    }
                    break;
                case Phase.IdleStand:
                    if (m_creature.IsAnimationOver)
                    {
                        m_creature.PlayAnimation("nonbattle_stand2", true);
                        m_phase = Phase.IdleStandLoop;
                    }
                    break;
            }                
        }

        /// <summary>
        /// Returns 0 exactly once after NoCameraTargetInterpolate, then 0.2 on later calls.
        /// </summary>
        private float GetCameraInterpolateTime()
        {
            if (m_noCameraTargetInterpolate)
            {
                m_noCameraTargetInterpolate = false;
                return 0.0f;
            }
            else
            {
                return 0.2f;
            }
        }        

        private bool CanChangeToIdleStand()
        {
            if (m_creature.CreatureType != CreatureType.Player)
                return false;

            if (m_creature.IsGrabWeapon)
                return false;

            if (m_creature.IsShowWindowCreature)
                return false;

            // The idle timer advances as a side effect of this check. It only runs while Update is
            // in the Stand phase. Example: with a 3 second wait at 60 fps, about 180 eligible
            // frames pass before the idle clip starts.
            m_elpasedTime += Engine.Instance.DeltaTime;

            if (m_elpasedTime < m_idleWaitTime)
                return false;

            return true;
        }

        private void SetRotation()
        {
            // While HasTurn is set the pending yaw is kept, so the turn resumes once it clears.
            if (m_creature.HasTurn)
                return;

            if (m_rotationY == null)
                return;

            // Turn rate is 720 degrees per second times animation speed. Example: DeltaTime 0.016
            // at speed 1 gives a step of 11.52 degrees. If the remaining difference is 10 degrees,
            // the yaw snaps to the target and the target is cleared.
            float rotationSpeed = Engine.Instance.DeltaTime * 720.0f * m_creature.AnimationSpeed;

            if (Mathf.Abs(m_rotationY.Value - m_creature.RotationY) <= rotationSpeed)
            {
                m_creature.RotationY = m_rotationY.Value;
                m_rotationY = null;
            }
            else
            {
                float rot = Mathf.MoveTowardsAngle(m_creature.RotationY, m_rotationY.Value, rotationSpeed);
                m_creature.RotationY = rot;
            }
        }

        public int Priority
        {
            get { return 0; }
        }

        public bool Finished
        {
            get { return false; }
        }

        /// <summary>
        /// Start can run again on the same instance. It resets phase and timer each time, but keeps
        /// any value m_idleWaitTime already had for locally controlled creatures.
        /// </summary>
        public void Start()
        {
            m_phase = Phase.Stand;
            m_elpasedTime = 0.0f;
            

            // Turning once here can already reach and clear a small target yaw before the packet
            // is built.
            SetRotation();

            if (!m_creature.IsUnderMyControl)
                m_idleWaitTime = UnityEngine.Random.Range(0.0f, 10.0f);

            PlayAnimation();
            SendPacket();            
        }

        private void SendPacket()
        {
            float y = m_creature.RotationY;
            // The pending target yaw is sent instead of the current yaw, so the packet carries the
            // final facing.
            if (m_rotationY != null)
                y = m_rotationY.Value;

            StandPacket packet = new StandPacket(m_creature.NetID, m_creature.Position, y);
            m_creature.SendPacket(packet);
        }

        public void End()
        {
            if (m_creature.IsMySelf)
                m_creature.SetCameraTargetBone("__ROOT__", 0.0f, 0.2f, 0);

            m_rotationY = null;
            m_creature.AnimationSpeed = 1.0f;

            // A reused instance blends its next camera pin unless NoCameraTargetInterpolate is
            // called again.
            m_noCameraTargetInterpolate = false;
        }

        private void PlayAnimation()
        {
            if (m_wasRun)
            {
                m_wasRun = false;
                m_phase = Phase.RunEnd;
                PlayRunEndAnimation();
            }
            else
            {
                m_phase = Phase.Stand;
                PlayStandAnimation();
            }
        }

        private void PlayRunEndAnimation()
        {
            if (m_creature.IsGrabWeapon)
            {
                m_creature.PlayAnimation("run_end", true);
            }
            else
            {
                m_creature.PlayAnimation("nonbattle_run_end", true);
            }
        }

        private void PlayStandAnimation()
        {
            if (m_creature.IsGrabWeapon)
            {
                m_creature.PlayAnimation("stand", true);
            }
            else
            {
                m_creature.PlayAnimation("nonbattle_stand", true);
            }

            // Every stand clip also notifies the rider and reserves a camera pin for the next
            // Update.
            m_creature.NotifyRiderToStand();
            m_reservePinCamera = true;
        }
        

        /// <summary>
        /// Can set or clear the target yaw at any time. SetRotation applies it on the next Update.
        /// </summary>
        public void SetRotationY(float? rotationY)
        {
            m_rotationY = rotationY;
        }

        public bool CanWarp { get { return true; } }

        public void SetWasRun(bool wasRun)
        {
            m_wasRun = wasRun;
        }        
    }
}
