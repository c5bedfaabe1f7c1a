/*
 * Drives an allied creature that either follows its master or fights on its own, and steps aside
 * when it overlaps the player. UpdateInherit picks a branch each frame. A creature that is extra
 * or has no master fights the nearest target. Otherwise it engages targets around the master, or
 * follows the master when the helper reports Idle or Cooling. Following uses a randomised offset
 * around the master, snapped to the NavMesh, with run, walk and stand bands. A MoveState field is
 * shared by following and making way, so a sidestep in progress is never overridden by a follow
 * order.
 */
using System;
using Assets.Script.Common;
using UnityEngine;

namespace Assets.Script.Engine.AI
{
    //
    // ...Master에 따라 다니거나, 무작위로 싸우거나
    //
    public class FriendAI : AbstractAI
    {
        /// <summary>
        /// Seconds of accumulated idle following after which a creature with a fixed offset forces
        /// itself back into formation.
        /// </summary>
        private const float IdleFollowMasterCheckTime = 2f;

        /// <summary>
        /// Offset from the master's position that this creature aims for; rerolled inside a 2.5
        /// radius circle unless the offset is kept fixed.
        /// </summary>
        private Vector3 m_masterPositionOffset;
        private readonly bool m_isExtra;
        private readonly bool m_killSelfWhenMasterDead;
        private readonly bool m_keepMasterPositionOffset;
        private readonly bool m_masterPositionOffsetIsLocal;
        private readonly float? m_initRotateY;
        
        private MoveState m_moveState;
        /// <summary>
        /// Countdown for the current sidestep, set to 0.5 seconds when one starts.
        /// </summary>
        private float m_makingWayRemainTime;
        
        private readonly float m_approachDistance;
        /// <summary>
        /// Distance to the master below which the creature stands instead of walking; always
        /// between 1 and m_approachDistance minus 0.5.
        /// </summary>
        private readonly float m_runWalkChangeDistance;

        /// <summary>
        /// Reset only when a target is engaged in UpdateInherit, so with a fixed offset the
        /// formation move repeats on every idle frame once 2 seconds have passed.
        /// </summary>
        private float m_elapsedIdleTime;

        public FriendAI(CreatureScript creature,
                        IAIManager aiManager,
                        AIMasterScript master,
                        Vector3 masterPositionOffset,
                        bool warpToMaster,
                        bool isExtra,
                        float? targetSearchRange,
                        bool killSelfWhenMasterDead = true,
                        bool keepMasterPositionOffset = false,
                        bool masterPositionOffsetIsLocal = false,
                        float? initRotateY = null) :
            base(creature, aiManager, master, warpToMaster, targetSearchRange, true, true)
        {
            m_masterPositionOffset = masterPositionOffset;
            m_isExtra = isExtra;
            m_killSelfWhenMasterDead = killSelfWhenMasterDead;
            m_keepMasterPositionOffset = keepMasterPositionOffset;
            m_masterPositionOffsetIsLocal = masterPositionOffsetIsLocal;
            m_initRotateY = initRotateY;
            
            // The creature's range is clamped to at least 2. A range of 1.5 therefore gives 2, and
            // the stand threshold is drawn from 1 to 1.5.
            m_approachDistance = m_creature.PCEogeuroRange;
            if (m_approachDistance < 2f)
            {
                m_approachDistance = 2f;
            }
            m_runWalkChangeDistance = UnityEngine.Random.Range(1f, m_approachDistance - 0.5f);
            // Rolls the first offset here so MasterPosition is valid before the first update; it
            // does nothing when the offset is kept.
            ChangeMasterPositionOffset();
        }

        protected override void UpdateInherit(float elapsedTime)
        {
            // Friend가 FriendAI를 가지고 있을 때 플레이어가 죽으면 소멸
            if (KillSelfWhenPlayerDead())
            {
                return;
            }

            // A dismissed friend neither fights nor follows, but still sidesteps out of the
            // player's way.
            if (m_dismissed)
            {
                ProcessMakeWay(elapsedTime);
                return;
            }

            // ...전투
            if (ShouldBattleEach)
            {
                var target = FindTarget(false);
                var state = m_helper.GetState(target);
                if (state == AIHelper.State.Idle || state == AIHelper.State.Cooling)
                {
                    // ...할 일이 없어서 누군가에게 방해가 되면 양보
                    ProcessMakeWay(elapsedTime);
                }
                else
                {
                    m_helper.Process(target, state);
                }
            }
            // ...마스터 소속
            else
            {
                var target = FindTargetAroundCreature(Master);
                var state = m_helper.GetState(target);
                if (state == AIHelper.State.Idle || state == AIHelper.State.Cooling)
                {
                    ProcessFollowMaster(elapsedTime);
                }
                else
                {
                    m_elapsedIdleTime = 0f;
                    m_helper.Process(target, state);
                }
            }
        }

        /// <summary>
        /// True for extra creatures and for creatures with no master. These pick fights on their
        /// own, and NeedWarp never warps them.
        /// </summary>
        private bool ShouldBattleEach
        {
            get { return m_isExtra || Master == null; }
        }

        /// <summary>
        /// Called each idle frame. Any combo in progress is cancelled and the creature optionally
        /// faces its initial yaw. It then moves into formation or toward the master. A sidestep
        /// check runs only when no formation move was forced.
        /// </summary>
        protected void ProcessFollowMaster(float elapsedTime)
        {
            m_creature.CancelAttackCombo();

            if (m_initRotateY.HasValue)
            {
                m_creature.Stand(m_initRotateY.Value);
            }

            bool makeFormation = false;
            if (m_keepMasterPositionOffset)
            {
                m_elapsedIdleTime += elapsedTime;
                if (m_elapsedIdleTime > IdleFollowMasterCheckTime)
                {
                    makeFormation = true;
                }
            }

            if (makeFormation || ShouldFollowToMaster())
            {
                FollowToMaster(makeFormation);
            }

            if (!makeFormation)
            {
                ProcessMakeWay(elapsedTime);
            }
        }

        /// <summary>
        /// Hysteresis on starting to follow. With m_approachDistance 2, following starts only
        /// beyond 5 units, while FollowToMaster keeps running until within 2.
        /// </summary>
        private bool ShouldFollowToMaster()
        {
            if (Master == null)
            {
                return false;
            }

            float distance = (m_creature.Position - MasterPosition).magnitude;
            return distance > m_approachDistance + 3f;
        }

        protected bool KillSelfWhenPlayerDead()
        {
            if (m_killSelfWhenMasterDead == false)
            {
                return false;
            }

            // A missing master counts as dead, so a friend that must die with its master also dies
            // when it has none.
            if (Master == null || Master.IsDead)
            {
                m_creature.Die();
                return true;
            }

            return false;
        }

        /// <summary>
        /// makeFormation uses a tight 0.7 unit tolerance to land on the offset point. Otherwise
        /// three bands apply: run beyond m_approachDistance, walk beyond m_runWalkChangeDistance,
        /// stand below it. A sidestep in progress blocks all of this.
        /// </summary>
        protected void FollowToMaster(bool makeFormation)
        {
            if (m_moveState == MoveState.MakingWay)
            {
                return;
            }

            if (Master == null)
            {
                if (m_moveState != MoveState.Stand)
                {
                    m_moveState = MoveState.Stand;
                    m_creature.Stand();
                }
                return;
            }

            {
                var player = Engine.Instance.Player;
                if (!Util.IsNull(player))
                {
                    // ...플레이어와 겹쳐있다면 이동X(꼬이기 방지)
                    var distance = CommonMath.GetDistance(player, m_creature);
                    // Standing within 0.4 units of the player issues no move, so the sidestep
                    // logic can separate the two first.
                    if (distance < 0.4f)
                    {
                        return;
                    }
                }
            }

            var masterPosition = MasterPosition;
            var distanceToMaster = (m_creature.Position - masterPosition).magnitude;

            if (makeFormation == true)
            {
                if (distanceToMaster > 0.7f)
                {
                    m_moveState = MoveState.RunToPlayer;
                    m_creature.MoveToPosition(masterPosition, true);
                }
                else
                {
                    m_moveState = MoveState.Stand;
                    m_creature.Stand();
                }
            }
            else
            {
                if (distanceToMaster > m_approachDistance)
                {
                    m_moveState = MoveState.RunToPlayer;
                    m_creature.MoveToPosition(masterPosition, true);
                }
                else if (distanceToMaster > m_runWalkChangeDistance)
                {
                    // Once running, the creature keeps running through the walk band instead of
                    // switching gait on small distance changes.
                    if (m_moveState == MoveState.RunToPlayer)
                    {
                        // 미세 변동으로 인해 RunToPlayer에서 바로 WalkToPlayer로 바뀌어도 계속 Run
                        m_creature.MoveToPosition(masterPosition, true);
                    }
                    else
                    {
                        m_moveState = MoveState.WalkToPlayer;
                        m_creature.MoveToPosition(masterPosition, false);
                    }
                }
                else
                {
                    if (m_moveState != MoveState.Stand)
                    {
                        // A new offset is rolled only when entering Stand, so the standing spot
                        // changes once per arrival, not every frame.
                        ChangeMasterPositionOffset();
                        m_moveState = MoveState.Stand;
                    }

                    m_creature.Stand();
                }
            }
        }

        private void ChangeMasterPositionOffset()
        {
            if (m_keepMasterPositionOffset)
            {
                // offset을 바꾸지 않음
                return;
            }

            // Random point within a 2.5 radius disc, laid on the XZ plane.
            var v = UnityEngine.Random.insideUnitCircle * 2.5f;
            m_masterPositionOffset = new Vector3(v.x, 0, v.y);
        }

        /// <summary>
        /// Sidestep when this team's creature is within 0.35 of the player. It moves perpendicular
        /// to the player's facing for up to 0.5 seconds, and stops early once it is more than 0.35
        /// away. Creatures that are not on the player's team, or runs without a player, never
        /// sidestep.
        /// </summary>
        private void ProcessMakeWay(float elapsedTime)
        {
            if (!m_creature.IsMyTeam)
            {
                return;
            }

            var player = Engine.Instance.Player;
            if (Util.IsNull(player))
            {
                return;
            }

            var distance = CommonMath.GetDistance(player, m_creature);
            if (m_moveState == MoveState.MakingWay)
            {
                m_makingWayRemainTime -= elapsedTime;
                if (m_makingWayRemainTime < 0f || distance > 0.35f)
                {
                    m_moveState = MoveState.Stand;
                    m_creature.Stand();
                }
                return;
            }

            if (distance > 0.35f)
            {
                return;
            }

            // 플레이어와 겹쳐 있으면 비켜준다.

            // 나에서 플레이어 쪽으로의 각도
            var rotationYToOpponent = CommonMath.GetRotationY(m_creature, player);

            // 내가 왼쪽으로 움직일지 오른쪽으로 움직일지 판단
            float rotationYOpponent;
            // rotationYToOpponent + 180 is the bearing from the player to this creature. Its
            // signed difference from the player's facing picks which perpendicular, -90 or +90
            // from that facing, to retreat along.
            if (Mathf.DeltaAngle(player.RotationY, rotationYToOpponent + 180f) > 0f)
            {
                rotationYOpponent = player.RotationY - 90f;
            }
            else
            {
                rotationYOpponent = player.RotationY + 90f;
            }

            m_creature.InputRotationY = rotationYOpponent;
            m_creature.Retreat(0);
            m_makingWayRemainTime = 0.5f;
            m_moveState = MoveState.MakingWay;
        }

        /// <summary>
        /// Target point for following: master position plus offset, snapped to the NavMesh within
        /// 1, then 5, then 10 units. If no NavMesh point is found, the bare master position is
        /// returned. Master must be non-null here, and every caller checks that first.
        /// </summary>
        private Vector3 MasterPosition
        {
            get
            {
                var offset = m_masterPositionOffset;
                if (m_masterPositionOffsetIsLocal)
                {
                    // The Vector3 converts to a Vector4 with w = 0 for this product, so the
                    // master's rotation and scale apply to the offset but its translation does
                    // not.
                    offset = Master.Transform.localToWorldMatrix * offset;
                }
                var desiredPos = Master.Position + offset;

                // 가까운 NavMesh 위치부터 점점 넓게 찾는다.
                NavMeshHit hit;
                if (NavMesh.SamplePosition(desiredPos, out hit, 1f, NavMesh.AllAreas))
                {
                    return hit.position;
                }

                if (NavMesh.SamplePosition(desiredPos, out hit, 5f, NavMesh.AllAreas))
                {
                    return hit.position;
                }

                if (NavMesh.SamplePosition(desiredPos, out hit, 10f, NavMesh.AllAreas))
                {
                    return hit.position;
                }

                return Master.Position;
            }
        }

        protected override Vector3 WarpPosition
        {
            get
            {
                if (Master == null)
                {
                    return base.WarpPosition;
                }

                var dataManager = Engine.Instance.DataManager;
                // Warps next to the master using the data manager's soldier support distances; the
                // meaning of the false argument lies in CallPosition.
                return Master.CallPosition(dataManager.m_soldierSupportSimulateDistance,
                                           dataManager.m_soldierSupportMinimumDistance,
                                           false);
            }
        }

        /// <summary>
        /// Self-directed fighters never warp. Past that check Master is non-null. With no path to
        /// the master, the creature warps whenever the master is active. Otherwise it warps when
        /// the XZ distance to its follow point exceeds the configured need-warp distance.
        /// </summary>
        protected override bool NeedWarp
        {
            get
            {
                // ...본인의 전투의사가 명확한 경우
                if (ShouldBattleEach)
                {
                    return false;
                }

                if (!ConnectedToMaster())
                {
                    return Master != null && Master.Activate;
                }

                float distance = (Util.XZ(m_creature.Position) - Util.XZ(MasterPosition)).magnitude;
                return distance > Engine.Instance.DataManager.m_soldierSupportNeedWarpDistance;
            }
        }

        private bool ConnectedToMaster()
        {
            // A null path is treated as unreachable.
            var path = m_creature.CalculatePath(Master.Position, false);
            return path != null;
        }

        private enum MoveState
        {
            RunToPlayer,
            WalkToPlayer,
            Stand,
            MakingWay,
        }
    }
}
