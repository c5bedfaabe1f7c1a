using System;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;
using StatType = ServerLibrary.Stat.StatType;

namespace CreatureStates
{
    /// <summary>
    /// Disabled tank. It is invincible and untargetable, and it crawls toward the current tank
    /// target unless it is in siege mode.
    /// </summary>
    public class TankDeepSleepState : ICreatureState
    {
        private readonly CreatureScript m_creature;
        private readonly NetID m_attackerNetID;
        private readonly TankTargetScript m_tankTargetScript;
        private readonly CreatureAnimationSequence m_animationSequence;

        private PathDriver m_pathDriver;
        private float m_destRotationY;
        private ITarget m_target;

        private bool m_isTankSiegeMode;

        private Handle m_invincibleHandle;

        private bool m_isUnderMyControl;

        public TankDeepSleepState(CreatureScript creature, NetID attackerNetID)
        {
            m_creature = creature;
            m_attackerNetID = attackerNetID;
            m_tankTargetScript = m_creature.GetComponent<TankTargetScript>();
            m_animationSequence = new CreatureAnimationSequence(m_creature);
        }

        public CreatureStateType Type
        {
            get { return CreatureStateType.TankDeepSleep; }
        }

        public int Priority
        {
            get { return (int)StatePriority.TankDeepSleep; }
        }

        public bool Finished { get; private set; }

        public bool CanWarp
        {
            get { return false; }
        }

        public void Start()
        {
            // The mode and control state are captured here, so Update can detect when either
            // changes.
            m_isTankSiegeMode = m_creature.IsTankSiegeMode;
            m_isUnderMyControl = m_creature.IsUnderMyControl;

            m_creature.AttackerNetID = m_attackerNetID;
            // The invincibility lasts indefinitely until End releases it through this handle.
            m_invincibleHandle = m_creature.LockInvincible(float.MaxValue);

            m_creature.ExcludeToBeTarget = true;
            m_creature.NoBeHit = true;
            m_creature.IsDeepSleep = true;

            m_creature.SendPacket(new TankDeepSleepPacket(m_creature.NetID, m_creature.Position, m_creature.RotationY, m_attackerNetID));

            // Reported to combat as a death even though the creature remains in the world.
            Engine.Instance.CombatAction.OnDead(m_creature, m_attackerNetID);

            if (m_creature.IsTankSiegeMode || m_tankTargetScript.Target == null)
            {
                m_animationSequence.PlayAnimation("standdeepsleep_start");
                m_animationSequence.EnqueueAnimation("standdeepsleep_loop");
            }
            else
            {
                m_animationSequence.PlayAnimation("deepsleep_start");
                m_animationSequence.EnqueueAnimation("deepsleep_loop");
            }
        }

        public void Update()
        {
            if (Finished)
                return;

            m_animationSequence.Update();

            // Slows the animation by the formula factor only while it is actually moving toward a
            // target.
            m_creature.AnimationSpeed = m_target == null || m_isTankSiegeMode ? 1.0f : CommonMath.PercentValue(1f, FormulaTable.Get(FormulaDataTitle.GuildWarFare_TankDeepSleep_MoveSpeedFactor).Value);

            RefreshUnderMyControl();
            SetTarget();
            UpdatePathDreiver();
        }

        private void UpdatePathDreiver()
        {
            if (m_pathDriver == null)
                return;

            switch (m_pathDriver.Update())
            {
                case PathDriverState.Moving:
                    m_destRotationY = m_pathDriver.GetRotationY();
                    Move();
                    break;
                case PathDriverState.TurningPoint:
                    m_destRotationY = m_pathDriver.GetRotationY();
                    Move();
                    // Position is synced only at path turning points, not on every frame of
                    // movement.
                    m_creature.SendPacket(new PositionSyncPacket(m_creature.NetID, m_creature.Position, m_creature.RotationY));
                    break;
            }

            float rotationY = m_destRotationY;

            if (m_creature.MoveByPush)
            {
                float deltaAngle = Mathf.DeltaAngle(m_creature.RotationY, m_destRotationY);
                // A push-driven heading turns at 360 degrees per second. Gaps of 120 degrees or
                // more snap instantly instead.
                if (Math.Abs(deltaAngle) < 120.0f)
                    rotationY = Mathf.MoveTowardsAngle(m_creature.RotationY, m_destRotationY, Engine.Instance.DeltaTime * 360.0f);
            }

            m_creature.RotationY = rotationY;
        }

        private void Move()
        {
            // Movement only happens for push-driven creatures. Otherwise only the heading is
            // updated.
            if (m_creature.MoveByPush)
            {
                float moveSpeed = m_creature.WalkSpeed;
                UnityEngine.Vector2 vec2Direction = CommonMath.RotateToVec2(m_destRotationY);
                float deltaTime = Engine.Instance.DeltaTime;
                float speed = CommonMath.PercentValue(m_creature.Stat.MoveSpeed.Float, FormulaTable.Get(FormulaDataTitle.GuildWarFare_TankDeepSleep_MoveSpeedFactor).Value);

                // The step is the direction times frame time times walk speed times the scaled
                // move speed stat.
                m_creature.Push(vec2Direction*deltaTime*moveSpeed*speed);
            }
        }

        public void End()
        {
            m_creature.AnimationSpeed = 1.0f;

            m_creature.UnlockInvincible(m_invincibleHandle);

            m_creature.ExcludeToBeTarget = false;
            m_creature.NoBeHit = false;
            m_creature.IsDeepSleep = false;
        }

        private void SetTarget()
        {
            // Once siege mode is captured as on, target tracking stops for the rest of the state.
            if (m_isTankSiegeMode)
                return;

            // On entering siege mode mid-state, the creature stops, plays the standing loop and
            // syncs its position once.
            if (m_isTankSiegeMode == false && m_isTankSiegeMode != m_creature.IsTankSiegeMode)
            {
                m_pathDriver = null;
                m_animationSequence.PlayAnimation("standdeepsleep_loop");
                m_isTankSiegeMode = m_creature.IsTankSiegeMode;
                m_creature.SendPacket(new PositionSyncPacket(m_creature.NetID, m_creature.Position, m_creature.RotationY));
                return;
            }

            // Paths are only recomputed when the target reference changes.
            if (m_target == m_tankTargetScript.Target)
                return;

            m_target = m_tankTargetScript.Target;

            if (m_target != null)
            {
                m_animationSequence.PlayAnimation("deepsleep_loop");
                MoveToTarget(m_target);
            }
            else
            {
                m_pathDriver = null;
                m_animationSequence.PlayAnimation("standdeepsleep_loop");
                m_creature.SendPacket(new PositionSyncPacket(m_creature.NetID, m_creature.Position, m_creature.RotationY));
            }
        }

        private void RefreshUnderMyControl()
        {
            if (m_isUnderMyControl == m_creature.IsUnderMyControl)
                return;

            m_isUnderMyControl = m_creature.IsUnderMyControl;

            // Regaining control rebuilds the path from the current position, and every change of
            // control triggers a sync.
            if (m_target != null && m_creature.IsUnderMyControl)
                MoveToTarget(m_target);

            m_creature.SendPacket(new PositionSyncPacket(m_creature.NetID, m_creature.Position, m_creature.RotationY));
        }

        private void MoveToTarget(ITarget target)
        {
            m_pathDriver = new PathDriver(m_creature);
            // Statues are approached at a position specific to this creature rather than at their
            // centre.
            m_pathDriver.CalculatePath(target.CreatureType == CreatureType.Statue ? target.GetStatuePosition(m_creature.NetID) : target.Position);
            m_destRotationY = m_pathDriver.GetRotationY();
        }
    }
}
