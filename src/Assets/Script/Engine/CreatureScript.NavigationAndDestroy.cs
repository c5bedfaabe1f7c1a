/*
 * Part of the creature component that drives per-frame presentation, navigation queries and
 * teardown. It adds a target-facing neck and spine twist after animation sampling, places
 * followers on a ring around this creature, and drains network position corrections. It also
 * answers NavMesh path questions, warps and pins the creature to a moving parent, and forwards
 * combat events to the state manager, AI and UI. Teardown either fades the body out on a timer and
 * then calls DestroyNow, or runs DestroyNow directly from OnDestroy. Several pieces of state link
 * paired calls: m_stopRootMotionTime (StopRootMotion, PlayRootMotion, UpdateStopRootMotion),
 * m_stickedTransform (AttachToTransform and DetachToTransform, which also suspends UpdatePosition)
 * and m_coopIndicatorAssetHandle (made by CreateCoopIndicator, consumed by UpdateCoopIndicator).
 */
using Assets.Script.Common;
using Assets.Script.Engine.AI;
using Assets.Script.Engine.Effect;
using ServerLibrary.Packets;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ResourceProcessScript;

using ResourceProcessScript;

namespace Assets.Script.Engine
{
    public sealed partial class CreatureScript : NetIDScript, IMotionEffectOwner, IMotionSoundOwner, ITransform, IPathAgent, ITarget
    {
        /// <summary>
        /// Adds the head-turn toward a target on top of the animated pose. It moves the smoothed
        /// yaw m_neckInterpolateRotateY toward the requested m_neckRotateY at a fixed angular
        /// speed, then splits that yaw between the spine and neck bones. Creatures without a neck
        /// bone are skipped entirely.
        /// </summary>
        private void LateUpdateNeckRotation()
        {
            if (m_neckTransform == null)
            {
                return;
            }

            // The animator is switched on only for this one manual Update and then off again. This
            // samples the animation pose here, right before the bone rotations below are added on
            // top of it.
            var animator = gameObject.GetComponent<Animator>();

            animator.enabled = true;
            animator.Update(Engine.Instance.DeltaTime);
            animator.enabled = false;

            // A 0.1 degree dead band stops the smoothed yaw from jittering around the target once
            // it is close enough.
            if (Math.Abs(m_neckInterpolateRotateY - m_neckRotateY) > 0.1f)
            {
                // The step is 270 degrees per second. For example, with DeltaTime 0.02 the step is
                // 5.4 degrees, so a smoothed yaw of 10 and a target of 0 becomes 4.6 this frame.
                var rotateSpeed = 270.0f * Engine.Instance.DeltaTime;
                if (m_neckInterpolateRotateY > m_neckRotateY)
                {
                    m_neckInterpolateRotateY -= rotateSpeed;
                    // Clamping to the target keeps a large step from overshooting, which would
                    // otherwise make the yaw flip back and forth across the target.
                    if (m_neckInterpolateRotateY < m_neckRotateY)
                    {
                        m_neckInterpolateRotateY = m_neckRotateY;
                    }
                }
                else
                {
                    m_neckInterpolateRotateY += rotateSpeed;
                    if (m_neckInterpolateRotateY > m_neckRotateY)
                    {
                        m_neckInterpolateRotateY = m_neckRotateY;
                    }
                }
            }

            if (m_spineTransform != null)
            {
                // Transform.Rotate treats the axis as local by default, so world up is first
                // converted into the bone's local space. This keeps the twist about the world
                // vertical whatever the bone's own orientation.
                var up = m_spineTransform.InverseTransformDirection(Vector3.up);
                // The spine takes one third of the yaw and the neck two thirds, so the two shares
                // add up to the full smoothed angle. For example, 30 degrees becomes 10 on the
                // spine and 20 on the neck.
                m_spineTransform.Rotate(up, m_neckInterpolateRotateY / 3.0f);
                m_spineTransform.hasChanged = true;
            }

            var inverseUp = m_neckTransform.InverseTransformDirection(Vector3.up);
            m_neckTransform.Rotate(inverseUp, m_neckInterpolateRotateY * 2.0f / 3.0f);
            m_neckTransform.hasChanged = true;
        }

        /// <summary>
        ///     현재 타겟이 있을 경우에만 호출한다.
        /// </summary>
        public void RotateNeck(float angle)
        {
            // The allowed range is m_baseNeckRotateY ± m_neckRotateYAngle. A further 20 degree
            // margin beyond each limit sets where the turn starts easing back toward 0.
            var maxAngle = m_baseNeckRotateY + m_neckRotateYAngle;
            var minAngle = m_baseNeckRotateY - m_neckRotateYAngle;
            var diffMaxAngle = maxAngle + 20.0f;
            var diffMinAngle = minAngle - 20.0f;

            // Past the limit the angle is not simply clamped; it blends from the limit back to 0
            // as the target moves behind the creature. With base 0 and range 60, max is 60 and
            // diffMaxAngle is 80. An input of 130 gives t = 50 / 100 = 0.5, so the result is 30.
            // LerpAngle clamps t to [0,1], so inputs from 60 to 80 stay at 60 and an input of 180
            // gives 0.
            if (angle > maxAngle)
            {
                angle = Mathf.LerpAngle(maxAngle, 0.0f, (angle - diffMaxAngle) / (180.0f - diffMaxAngle));
            }
            else if (angle < minAngle)
            {
                // This mirrors the branch above for the negative side. With min -60 and
                // diffMinAngle -80, an input of -130 gives t = 0.5 and a result of -30.
                angle = Mathf.LerpAngle(minAngle, 0.0f, (-angle + diffMinAngle) / (180.0f + diffMinAngle));
            }

            m_neckRotateY = angle;
            // The bones are updated at once, so the new target takes effect without waiting for
            // the next late-update pass.
            LateUpdateNeckRotation();
        }

        public void AddFollowingEnemy(CreatureScript creature)
        {
            // There is no duplicate check. Adding the same creature twice gives it two ring slots
            // in GetFollowingEnemyCirclePosition.
            m_followingEnemy.Add(creature);
        }

        public void RemoveFollowingEnemy(NetID netID)
        {
            CreatureScript retCreature = null;

            // Only the first entry with a matching NetID is removed. An unknown NetID leaves the
            // list unchanged.
            foreach (var creature in m_followingEnemy)
            {
                if (creature.NetID == netID)
                {
                    retCreature = creature;
                    break;
                }
            }

            if (retCreature != null)
            {
                m_followingEnemy.Remove(retCreature);
            }
        }

        /// <summary>
        /// Spreads followers evenly on a circle of the given radius around this creature, with the
        /// slot decided by the follower's index in m_followingEnemy. For example, with 4 followers
        /// the entry at index 2 gets 2 * 360 / 4 = 180 degrees. Removing any follower shifts the
        /// index, and so the slot angle, of every follower after it. An unknown NetID returns this
        /// creature's own Position.
        /// </summary>
        public Vector3 GetFollowingEnemyCirclePosition(NetID netID, float radius)
        {
            var myPos = Position;

            var followingCount = m_followingEnemy.Count;
            for (var i = 0; i < followingCount; i++)
            {
                if (netID == m_followingEnemy[i].NetID)
                {
                    var targetAngle = i * 360.0f / followingCount;
                    // The direction is normalized so the offset is exactly radius long.
                    var targetLocalPos = CommonMath.RotateToVec3(targetAngle).normalized;
                    myPos += (radius * targetLocalPos);
                    break;
                }
            }

            return myPos;
        }

        /// <summary>
        /// Counts down a timed root-motion stop set by StopRootMotion. A value of 0 means no timer
        /// is running.
        /// </summary>
        private void UpdateStopRootMotion()
        {
            if (m_stopRootMotionTime == 0.0f)
            {
                return;
            }

            // Mathf.Max pins the value at exactly 0, so the equality test below fires on the frame
            // the timer runs out. PlayRootMotion is then called only once, because the early
            // return above skips later frames.
            m_stopRootMotionTime = Mathf.Max(0.0f, m_stopRootMotionTime - Engine.Instance.DeltaTime);
            if (m_stopRootMotionTime == 0.0f)
            {
                m_animationManager.PlayRootMotion();
            }
        }

        /// <summary>
        /// Gradually applies a pending correction stored in PositionOffset instead of snapping to
        /// it. Pinned creatures follow their parent instead, and locally controlled ones are moved
        /// elsewhere, so both are skipped.
        /// </summary>
        private void UpdatePosition()
        {
            if (m_stickedTransform != null)
            {
                return;
            }

            if (IsUnderMyControl)
            {
                return;
            }

            if (PositionOffset == Vector3.zero)
            {
                return;
            }

            // The correction moves at 5 units per second. For example, with DeltaTime 0.02 each
            // frame moves 0.1 units along the offset.
            var deltaPos = PositionOffset.normalized * (Engine.Instance.DeltaTime * 5.0f);

            // Once the remaining offset is no longer than one step, the offset is cleared and no
            // further movement is applied.
            if (PositionOffset.magnitude <= deltaPos.magnitude)
            {
                PositionOffset = Vector3.zero;
                deltaPos = Vector3.zero;
            }
            else
            {
                PositionOffset -= deltaPos;
            }

            Position += deltaPos;
        }

        /// <summary>
        /// Creatures flagged to show the disappear effect use the data manager's dust wait and fade
        /// times and play the dust effect. All others fade out over 0.5 seconds with no wait and no
        /// dust.
        /// </summary>
        public void DestroyAfterDisappearEffect()
        {
            if (!m_hasToShowDisappearEffect)
            {
                DestroyAfterDisappearEffect(0.0f, 0.5f, false);
            }
            else
            {
                DestroyAfterDisappearEffect(
                    Engine.Instance.DataManager.m_dustWaitTime,
                    Engine.Instance.DataManager.m_toDustTime,
                    true
                );
            }
        }

        private void DestroyAfterDisappearEffect(float waitTime, float fadeOutTime, bool showDustEffect)
        {
            // Creatures that leave a body or are of a fixed type never run the fade-out, so this
            // call does nothing for them.
            if (!IsDissapearType())
            {
                return;
            }

            // The co-op indicator is removed at once rather than at the end of the fade.
            DestroyCoopIndicator();

            // The decal is given the same wait and fade times, so it fades in step with the body.
            FadeOutDecal(waitTime, fadeOutTime);

            StartCoroutine(PlayDustProgressMaterialEffectCoroutine(waitTime, fadeOutTime, showDustEffect));

            // Destruction is scheduled for the end of the wait plus the fade. DestroyNow calls
            // StopAllCoroutines, so the dust coroutine started above also ends at that point.
            StartCoroutine(DestoryAfter(waitTime + fadeOutTime));
        }

        private void FadeOutDecal(float waitTime, float fadeoutTime)
        {
            if (m_decalScript != null)
            {
                m_decalScript.InactivateDelay(waitTime, fadeoutTime);
            }
        }

        /// <summary>
        /// Decides whether the body fades away after death. It returns false when the body is kept
        /// (m_remainDeadBody) or the type is Null, Statue, VillageNPC or CrashObject, and true for
        /// every other type.
        /// </summary>
        private bool IsDissapearType()
        {
            if (m_remainDeadBody)
            {
                return false;
            }

            if (CreatureType == CreatureType.Null)
            {
                return false;
            }

            if (CreatureType == CreatureType.Statue)
            {
                return false;
            }

            if (CreatureType == CreatureType.VillageNPC)
            {
                return false;
            }

            if (CreatureType == CreatureType.CrashObject)
            {
                return false;
            }

            return true;
        }

        private void OnDisable()
        {
            // Stops the camera attachment animation whenever the component is disabled, not only
            // when it is destroyed.
            if (m_cameraAttachmentInstance != null)
            {
                m_cameraAttachmentInstance.StopAnimation();
            }
        }

        /// <summary>
        /// Releases the per-creature effect, sound and asset handles before the shared teardown in
        /// DestroyNow.
        /// </summary>
        private void OnDestroy()
        {
            if (m_motionEffectInstance != null)
            {
                m_motionEffectInstance.Destroy();
            }

            if (m_motionSoundInstance != null)
            {
                m_motionSoundInstance.Destroy();
            }

            if (m_cameraAttachmentInstance != null)
            {
                m_cameraAttachmentInstance.StopAnimation();
            }

            DisposeMotionEffectAssetHandle();

            DisposeMotionEffectAssetHandle();
            DisposeMotionSoundAssetHandle();
            DisposeCameraAttachmentAssetHandle();
            DisposeAnimatorAssetHandle();
            DisposeArchmageOrbScriptHandle();
            DisposeSkillScriptAssetHandle();
            DisposeGiveBirthAssetHandle();

            ClearAllCoverMaterials();

            if (m_animationManager != null)
            {
                m_animationManager.Dispose();
            }

            // Passing false runs the shared cleanup without asking the pool to destroy the
            // GameObject that Unity is already destroying.
            DestroyNow(false);
        }

        /// <summary>
        /// The coroutine runs on this component, so StopAllCoroutines, or deactivating or
        /// destroying the GameObject before the delay ends, means DestroyNow is never reached from
        /// here.
        /// </summary>
        private IEnumerator DestoryAfter(float delay)
        {
            yield return new WaitForSeconds(delay);
            DestroyNow();
        }

        /// <summary>
        /// Shared teardown used by the delayed destroy paths, by OnDestroy and by outside callers.
        /// Most managers are disposed and then set to null, so a second call skips them.
        /// m_buffManager, m_effectAttacher and m_stateManager are not set to null here, so a
        /// repeated call reaches them again.
        /// </summary>
        public void DestroyNow(bool destroyGameObject = true)
        {
            if (m_stateManager != null)
            {
                m_stateManager.Destroy();
            }

            // Stopping coroutines here cancels any pending DestoryAfter and the dust coroutine, so
            // a direct call stops a later scheduled destroy from running DestroyNow a second time.
            StopAllCoroutines();

            m_alwaysAnimationLocker.ForceBreakLock();

            DestroyCharacterMark();

            if (m_decalScript != null)
            {
                // The decal lives on its own GameObject, so it goes back through GameObjectPool
                // separately. The field is then cleared so later calls skip it.
                GameObjectPool.Destroy(m_decalScript.gameObject, true, false);
                m_decalScript = null;
            }

            DestroyCoopIndicator();

            RemoveFromRepository();

            DisposeTargetWarningEffect();

            if (m_coreTargetingEffectManager != null)
            {
                m_coreTargetingEffectManager.Dispose();
                m_coreTargetingEffectManager = null;
            }

            if (m_skillGrownManager != null)
            {
                m_skillGrownManager.Dispose();
                m_skillGrownManager = null;
            }

            if (m_skillMasteryManager != null)
            {
                m_skillMasteryManager.Dispose();
                m_skillMasteryManager = null;
            }

            if (m_itemOptionManager != null)
            {
                m_itemOptionManager.Dispose();
                m_itemOptionManager = null;
            }

            if (m_levelOptionManager != null)
            {
                m_levelOptionManager.Dispose();
                m_levelOptionManager = null;
            }

            if (m_buffManager != null)
            {
                m_buffManager.Clear(false);
            }

            if (m_petManager != null)
            {
                m_petManager.DestoryPet();
                m_petManager = null;
            }

            if (m_effectAttacher != null)
            {
                m_effectAttacher.Dispose();
            }

            if (m_defenceMonsterWalkingManager != null)
            {
                m_defenceMonsterWalkingManager.Dispose();
                m_defenceMonsterWalkingManager = null;
            }

            ClearAllCoverMaterials();

            // Respawnable creatures are only deactivated, so the same object can be reused. The
            // others are handed to GameObjectPool.Destroy, but only when destroyGameObject is
            // true.
            if (Respawn)
            {
                Activate = false;
            }
            else
            {
                if (destroyGameObject)
                {
                    GameObjectPool.Destroy(gameObject, true, true);
                }
            }
        }

        private void DestroyCharacterMark()
        {
            if (m_markScript != null)
            {
                m_markScript.DestroyCharacterMark();
            }
        }

        /// <summary>
        /// Clears both the spawned indicator and any asset handle still loading. This way an
        /// indicator requested before teardown or replacement cannot appear afterwards through
        /// UpdateCoopIndicator.
        /// </summary>
        private void DestroyCoopIndicator()
        {
            if (m_coopIndicator != null)
            {
                GameObjectPool.Destroy(m_coopIndicator.gameObject, true, false);
                m_coopIndicator = null;
            }

            if (m_coopIndicatorAssetHandle != null)
            {
                m_coopIndicatorAssetHandle.Dispose(DeleteMode.Delay);
                m_coopIndicatorAssetHandle = null;
            }
        }

        /// <summary>
        /// Only monster-type creatures that have a motion effect instance are affected. For every
        /// other creature this call does nothing.
        /// </summary>
        public void KillEternalEffectForMonster()
        {
            if (!CreatureTypeHelper.IsMonsterType(CreatureType))
            {
                return;
            }

            if (m_motionEffectInstance == null)
            {
                return;
            }

            m_motionEffectInstance.KillEternalEffect();
        }

        public void SetGroggy2SuccessHp(Dictionary<NetID, Tuple<CreatureScript, int>> waitingAttackers)
        {
            // Only the client that controls this creature spreads the damage. Other clients return
            // early, so the shares are applied once.
            if (!IsUnderMyControl)
            {
                return;
            }

            // For example, with TotalMaxHp.BaseInt 10000 and m_decreasePercent 30, remainHp is
            // 3000.
            var remainHp = Stat.TotalMaxHp.BaseInt * m_decreasePercent / 100;

            foreach (var attacker in waitingAttackers)
            {
                /*
                 * remainHp는 공식(위 캐릭터와 이 캐릭터의 hp 비율, NPC법/PC법 상관없이 hp비율)에 의해
                 * 최초에 결정됨.
                 *  최초에 남은 체력에 2차 그로기 래지스트에 요청한 모든 클라이언트의 요청 횟수 중
                 * 각 캐릭터 별 비율을 결정.
                 *      자신의 요청 횟수 / 래지스트 총 요청 횟수
                 *  이 값으로 최초 체력과 곱셈
                 */
                var perCount = remainHp * attacker.Value.Value2 / m_groggy2RegistCount;

                // Each share is applied as separate Special-priority damage credited to its own
                // attacker, so each client's contribution is recorded against that attacker.
                OnDamaged(
                    perCount,
                    AttackTable.AttackPriority.Special,
                    DefeatType.None,
                    GroggyType.None,
                    attacker.Value.Value1,
                    true
                );
            }
        }

        public void RegisterGroggy2FailDeal()
        {
            // Registers the deal list set up for a failed second groggy as stand-alone deals.
            RegisterStandAloneDeals(m_dealsWhenGroggy2Fail);
        }

        /// <summary>
        ///     IPathAgent 인터페이스 구현.
        /// </summary>
        public bool CanGoThere(Vector3 destination)
        {
            // Returns true only for a complete path. Partial or invalid paths, an inactive
            // creature, or a missing or inactive agent all give false.
            if (m_navMeshAgent == null)
            {
                return false;
            }

            if (!m_isActive)
            {
                return false;
            }

            if (!m_navMeshAgent.isActiveAndEnabled)
            {
                return false;
            }

            var navMeshPath = new NavMeshPath();

            if (m_navMeshAgent.CalculatePath(destination, navMeshPath) &&
                navMeshPath.status == NavMeshPathStatus.PathComplete)
            {
                return true;
            }

            return false;
        }

        public void NotifyWaitOver()
        {
            m_stateManager.NotifyWaitOver();
        }

        public void DetachWaitOver()
        {
            m_stateManager.DetachWaitOver();
        }

        public void NotifyGroggyFail()
        {
            m_stateManager.NotifyGroggyFail();
        }

        public void NotifyGroggySuccess()
        {
            m_stateManager.NotifyGroggySuccess();
        }

        public void ActivateFightAI()
        {
            m_ai.OnActivateFight();
        }

        /// <summary>
        ///     이동 경로를 계산한다.
        /// </summary>
        public Vector3[] CalculatePath(Vector3 destination, bool permitInvalidPath = false)
        {
            // While riding, the mount plans the route and none of the checks below apply.
            if (IsRiding)
            {
                return m_ridable.CalculatePath(destination, permitInvalidPath);
            }

            if (m_navMeshAgent == null)
            {
                return null;
            }

            if (!m_isActive)
            {
                return null;
            }

            if (!m_navMeshAgent.isActiveAndEnabled)
            {
                return null;
            }

            var navMeshPath = new NavMeshPath();

            // The isOnNavMesh check comes first, so an agent that has left the mesh returns null
            // without trying to plan.
            if (m_navMeshAgent.isOnNavMesh && m_navMeshAgent.CalculatePath(destination, navMeshPath))
            {
                // With permitInvalidPath, partial paths are also accepted, so the caller can walk
                // as far as the mesh allows.
                if (permitInvalidPath || navMeshPath.status == NavMeshPathStatus.PathComplete)
                {
                    // Corners include the start point, so fewer than two corners means there is no
                    // segment to walk, and null is returned as for a failure.
                    if (navMeshPath.corners.Length < 2)
                    {
                        return null;
                    }

                    return navMeshPath.corners;
                }
            }

            return null;
        }

        /// <summary>
        ///     매개변수로 주어진 위치를 NavMesh Sampling해서 가장 가까운 좌표를 반환
        /// </summary>
        public Vector3 SampleWarpPosition(Vector3 offset)
        {
            // The offset is relative to the current Position. The nearest valid mesh point is
            // found by Util.SampleWarpPosition.
            return Util.SampleWarpPosition(Position, offset);
        }

        public void Warp(Vector3 position)
        {
            // NavMeshAgent.Warp is used when an agent is active, so the agent's internal position
            // moves with the transform. Without an active agent, only Position is set.
            if (m_navMeshAgent == null || !m_navMeshAgent.isActiveAndEnabled)
            {
                Position = position;
            }
            else
            {
                m_navMeshAgent.Warp(position);
            }

            // For the local player's own character, the camera is told to reset rather than glide
            // across the jump, and the state manager skips its stand-state camera interpolation.
            if (IsMySelf)
            {
                Engine.Instance.Camera.HasToResetPosition = true;
                m_stateManager.NoCameraTargetInterpolateWhenStand();
            }
        }

        /// <summary>
        ///     게임 오브젝트를 부모에 강제로 부착후, 특정 위치에 고정시킨다.
        /// </summary>
        /// <param name="applyHeight">
        ///     true일 경우 캐릭터 location이 parent에 경계선에 go target이 되도록 아래쪽으로 높이를 
        ///     조정함.
        /// </param>
        public void AttachToTransform(Transform parent, Vector3 localPosition, bool applyHeight)
        {
            // 붙어 있는 동안은 제어할 수 없다.
            if (m_navMeshAgent != null)
            {
                m_navMeshAgent.enabled = false;
            }

            // 기물에 붙어 있을 때는 그 기물에 충돌해서는 안된다.
            EnableAvoidance(false);

            m_stickedTransform = parent;
            // The rotation is stored relative to the parent, so parent rotation *
            // m_stickLocalRotation reproduces the current facing as the parent turns.
            m_stickLocalRotation = Quaternion.Inverse(m_stickedTransform.rotation) * transform.rotation;
            m_stickLocalPosition = localPosition;

            // The pinned point is lowered by half the creature's height, but by at least 1 unit.
            // The drop is expressed in the parent's local axes. For example, Height 3 lowers it by
            // 1.5, while Height 1 lowers it by 1.0. A non-null m_stickedTransform also makes
            // UpdatePosition skip its corrections.
            if (applyHeight)
            {
                var height = Mathf.Max(Height * 0.5f, 1.0f);
                m_stickLocalPosition += m_stickedTransform.InverseTransformDirection(new Vector3(0.0f, -height, 0.0f));
            }
        }

        public void DetachToTransform(Vector3 parentPosition)
        {
            m_stickedTransform = null;

            m_collider.enabled = true;

            // Before the agent is turned back on, the position is snapped to a valid one through
            // GetValidPosition.
            Position = GetValidPosition(Position);

            EnableAvoidance(true);

            // 스틱 상태일때 비활성화 시킨것을 다시 복구시킨다.
            if (m_navMeshAgent != null)
            {
                // The agent must be enabled before IsPathConnected runs, because that check
                // returns false for an inactive agent and would then always trigger the warp test.
                m_navMeshAgent.enabled = true;

                NavMeshHit hit;
                // The agent is warped to the parent's position only when it has no complete path
                // there and that point lies within 0.5 units of mesh in the agent's area mask. A
                // reachable parent needs no warp, and an off-mesh parent point would be an invalid
                // warp target.
                if (!IsPathConnected(parentPosition)
                    && NavMesh.SamplePosition(parentPosition, out hit, 0.5f, m_navMeshAgent.areaMask)
                    )
                {
                    m_navMeshAgent.Warp(parentPosition);
                }
            }
        }

        /// <summary>
        /// Unlike CanGoThere, this also requires the agent to be on the mesh and ignores
        /// m_isActive. It too returns true only for a complete path.
        /// </summary>
        private bool IsPathConnected(Vector3 destination)
        {
            if (m_navMeshAgent == null)
            {
                return false;
            }

            if (!m_navMeshAgent.isActiveAndEnabled)
            {
                return false;
            }

            NavMeshPath navMeshPath = new NavMeshPath();

            if (m_navMeshAgent.isOnNavMesh && m_navMeshAgent.CalculatePath(destination, navMeshPath) &&
                navMeshPath.status == NavMeshPathStatus.PathComplete)
            {
                return true;
            }

            return false;
        }

        public bool IsOnValidNavMesh()
        {
            if (m_navMeshAgent == null)
            {
                return false;
            }

            // This reports only whether the agent component is enabled. It does not query the
            // NavMesh.
            return m_navMeshAgent.enabled;
        }

        public void GiveBirth(NetID childNetID, int childIndex)
        {
            if (m_giveBirthScript == null)
            {
                return;
            }

            m_giveBirthScript.GiveBirth(childNetID, childIndex, false);
        }

        public void AutoGoTo(NetID netID, Vector3 position, bool showIndicator = true)
        {
            if (m_ai != null)
            {
                m_ai.GoTo(netID, position, showIndicator);
            }
        }

        public void StopGoTo(NetID netID)
        {
            if (m_ai != null)
            {
                m_ai.StopGoTo(netID);
            }
        }

        public void FreezeStart(float freezeTime, bool highPriority = false)
        {
            // The current RotationY is passed along with the freeze duration and the priority
            // flag.
            m_stateManager.Freeze(RotationY, freezeTime, highPriority);
        }

        public void FreezeEnd()
        {
            m_stateManager.FreezeEnd();
        }

        public ICoverMaterialHandle AttachCoverMaterial(
            Material coverMaterial,
            int priority,
            bool hasCoverTarget = false,
            int coverTargetIndex = 0
        )
        {
            // Returns a handle from the cover material driver for the attached material.
            // ClearAllCoverMaterials removes every attached material at once.
            return m_coverMaterialDriver.Attach(coverMaterial, priority, hasCoverTarget, coverTargetIndex);
        }

        public void ClearAllCoverMaterials()
        {
            if (m_coverMaterialDriver != null)
            {
                m_coverMaterialDriver.ClearAll();
            }
        }

        /// <summary>
        ///     ITarget 인터페이스 구현.
        /// </summary>
        public Vector3 Center
        {
            get
            {
                // With a collider, the world-space center of its bounds is used. Without one,
                // Position is returned.
                if (m_collider == null)
                {
                    return Position;
                }

                return m_collider.bounds.center;
            }
        }

        public Collider Collider
        {
            get { return m_collider; }
        }

        public int InstanceID
        {
            get { return GetInstanceID(); }
        }

        public bool HasNameMark
        {
            get { return m_hasNameMark; }
            set { m_hasNameMark = value; }
        }

        public bool ShowLockMark { get; set; }

        public bool HasHpBar
        {
            get { return m_hasHpBar; }
            set { m_hasHpBar = value; }
        }

        public bool ShouldShowHpGauge
        {
            // The gauge shows only when the creature has one (m_hasHpGauge) and it is not
            // disabled. The setter changes only the disabled flag, so setting true on a creature
            // without a gauge still leaves it hidden.
            get { return m_hasHpGauge && !m_hpGuageDisabled; }
            set { m_hpGuageDisabled = !value; }
        }

        public void SetGuard(bool value)
        {
            IsGuarding = value;

            // While guarding, the guard command skill is enabled for float.MaxValue seconds, so it
            // stays available until guarding ends. Turning guard off reapplies the normal guard
            // enable time through SetEnableCommandSkill. Both paths first pass the skill level
            // check.
            if (value)
            {
                int requiredLevel;

                if (CheckSkillRequireLevel(
                    CombatButtonType.Command,
                    m_skillScriptInstance.m_guardCommandSkill.CommandSkillID,
                    out requiredLevel))
                {
                    CommandSkillManager.SetEnable(
                        m_skillScriptInstance.m_guardCommandSkill.CommandSkillID,
                        float.MaxValue
                    );
                }
            }
            else
            {
                SetEnableCommandSkill(CommandSkillType.Guard);
            }
        }

        public void SetEnableCommandSkill(CommandSkillType commandSkillType)
        {
            switch (commandSkillType)
            {
                case CommandSkillType.Normal:
                    {
                        int requiredLevel;

                        if (CheckSkillRequireLevel(
                            CombatButtonType.Command,
                            m_skillScriptInstance.m_normalCommandSkill.CommandSkillID,
                            out requiredLevel))
                        {
                            CommandSkillManager.SetEnable(
                                m_skillScriptInstance.m_normalCommandSkill.CommandSkillID,
                                m_skillScriptInstance.m_normalCommandSkill.ButtonEnableTime
                            );
                        }
                        break;
                    }

                case CommandSkillType.Guard:
                    {
                        int requiredLevel;

                        if (CheckSkillRequireLevel(
                            CombatButtonType.Command,
                            m_skillScriptInstance.m_guardCommandSkill.CommandSkillID,
                            out requiredLevel))
                        {
                            CommandSkillManager.SetEnable(
                                m_skillScriptInstance.m_guardCommandSkill.CommandSkillID,
                                m_skillScriptInstance.m_guardCommandSkill.ButtonEnableTime
                            );
                        }
                        break;
                    }

                // Unlike the Normal and Guard cases, Knockdown has no level check. Command skill
                // types not listed here are ignored.
                case CommandSkillType.Knockdown:
                    CommandSkillManager.SetEnable(
                        m_skillScriptInstance.m_knockdownCommandSkill.CommandSkillID,
                        m_skillScriptInstance.m_knockdownCommandSkill.ButtonEnableTime
                    );
                    break;
            }
        }

        public void Revive(
            Vector3 position,
            float rotationY,
            int reviveRecoveryManPercent = CommonMath.MaxManPercentValue
        )
        {
            // ReviveCount rises only when the state manager accepts the revive.
            if (m_stateManager.Revive(
                position,
                rotationY,
                reviveRecoveryManPercent))
            {
                ReviveCount++;
            }
        }

        public void CreateSpeechBubble(
            string speech,
            float delayTime = 5.0f,
            bool lookAtPlayer = false,
            bool overridePrevious = false
        )
        {
            if (m_markScript == null)
            {
                return;
            }

            // A null or empty text creates no bubble and skips the look-at as well.
            if (string.IsNullOrEmpty(speech))
            {
                return;
            }

            m_markScript.CreateSpeechBubble(speech, delayTime, overridePrevious);

            if (lookAtPlayer)
            {
                LookAtPlayer();
            }
        }

        private void LookAtPlayer()
        {
            // The local player's own character never turns to face itself. Nothing happens when no
            // player exists either.
            if (IsMySelf)
            {
                return;
            }

            if (Util.IsNull(Engine.Instance.Player))
            {
                return;
            }

            // The stand action is given the yaw from this creature toward the player as its
            // destination rotation.
            var rotationY = CommonMath.GetRotationY(this, Engine.Instance.Player);
            var destRotationY = rotationY;

            Acting(
                "stand",
                true,
                4.0f,
                null,
                0.0f,
                true,
                destRotationY,
                false,
                Assets.Script.Common.Turn.NotChange,
                Assets.Script.Common.Turn.NotChange,
                true,
                false, // skipPath,
                false,
                false,
                false,
                true,
                true,
                true
            );
        }

        public void CreateStateDisplayBubble(bool state, string speech)
        {
            if (m_markScript == null)
            {
                return;
            }

            m_markScript.CreateStateDisplayBubble(state, speech);
        }

        public bool IsCounterAttackPossible()
        {
            return m_stateManager.IsCounterAttackPossible();
        }

        public void OnHitSuccess(AttackTable.AttackPriority attackPriority, bool isGroggyAttack, bool targetDeadNow)
        {
            m_stat.OnHitSuccess();
            m_stateManager.OnHitSuccess(targetDeadNow);

            // Only Level1-priority hits shorten the command skill cooldown. The amount comes from
            // the skill script's CommandSkillCooltimeDecreaseSec.
            if (m_cooltimeManager != null)
            {
                if (attackPriority == AttackTable.AttackPriority.Level1)
                {
                    m_cooltimeManager.DecreaseCoolingTime(
                        CombatButtonType.Command,
                        m_skillScriptInstance.m_coolTime.CommandSkillCooltimeDecreaseSec
                    );
                }
            }

            // The combat UI reacts to hits by the local player's own character and by creatures
            // whose m_parentNetID is the player's NetID.
            if (IsMySelf || Engine.Instance.Player.NetID == m_parentNetID)
            {
                Engine.Instance.PlayerCombatUIManager.OnHitSuccess(isGroggyAttack);
            }

            if (m_aiManager != null)
            {
                m_aiManager.OnHitSuccess();
            }

            if (m_ridableScript != null)
            {
                m_ridableScript.OnHitSucess();
            }
        }

        public void OnKnockdownStart()
        {
            if (m_aiManager != null)
            {
                m_aiManager.OnKnockdownStart();
            }
        }

        public void OnKnockdownEnd()
        {
            if (m_aiManager != null)
            {
                m_aiManager.OnKnockdownEnd();
            }
        }

        public void OnKill(bool isGroggyAttack)
        {
            if (IsMySelf || Engine.Instance.Player.NetID == m_parentNetID)
            {
                Engine.Instance.PlayerCombatUIManager.OnKill(isGroggyAttack);
            }
        }

        public void OnCounterAttack()
        {
        }

        public void FillHpToMax()
        {
            // A dead creature keeps its state. Otherwise Hp is replaced with a new value at
            // TotalMaxHp.Int.
            if (IsDead)
            {
                return;
            }

            Hp = new Hp(Stat.TotalMaxHp.Int);
        }

        public void PlayLevelUpEffect()
        {
            if (Engine.Instance.DataManager.m_levelUpEffect == null)
            {
                return;
            }

            var attachInfo = new EffectAttachInfo(Engine.Instance.DataManager.m_levelUpEffect);
            attachInfo.Important = true;
            // The level-up effect is attached at the creature's local origin and flagged
            // Important.
            attachInfo.SetLocalCoordTransform(new Vector3(0.0f, 0.0f, 0.0f), false);

            AttachEffect(attachInfo);
        }

        public IEffectHandle PlayExclamationEffect(float destructTime)
        {
            if (Engine.Instance.DataManager.m_exclamationEffect == null)
            {
                return null;
            }

            var attachInfo = new EffectAttachInfo(Engine.Instance.DataManager.m_exclamationEffect);
            // The exclamation effect sits at the creature's Height above its origin.
            attachInfo.SetLocalCoordTransform(new Vector3(0.0f, Height, 0.0f), false);

            // The timer is written on the component of the effect prefab itself, before
            // AttachEffect is called.
            var timerDestruct = attachInfo.EffectPrefab.GetComponent<TimerDestruct>();
            if (timerDestruct != null)
            {
                timerDestruct.m_timer = destructTime;
            }

            return AttachEffect(attachInfo);
        }

        public bool ShowPartyIcon
        {
            get { return m_showPartyIcon; }
        }

        public bool InScreenFlag
        {
            get
            {
                // Once the flag is true, the getter keeps returning true without asking the camera
                // again. While it is false, the camera is checked on every read.
                if (m_inScreenFlag)
                {
                    return true;
                }

                m_inScreenFlag = Engine.Instance.Camera.IsInScreen(transform.position);
                return m_inScreenFlag;
            }
        }

        public bool IsKnockdownCommandSkillEnabled
        {
            get { return m_skillScriptInstance.m_useKnockdownCommandSkill; }
        }

        public float CanCancelDefeatAfter
        {
            get { return m_canCancelDefeatAfter; }
        }

        public float CanCancelKnockbackAfter
        {
            get { return m_canCancelKnockbackAfter; }
        }

        public float CanCancelKnockdownEndAfter
        {
            get { return m_canCancelKnockdownEndAfter; }
        }

        public AttackTable.ClimbingSpawnInfo ClimbingSpawnInfo
        {
            get { return m_climbingSpawnInfo; }
        }

        public bool VibrateWhenDie
        {
            get { return m_vibrateWhenDie; }
        }

        public void Dismiss(float unspawnInterval)
        {
            if (m_ai != null)
            {
                m_ai.Dismiss();
            }

            if (m_battleDialogScript != null)
            {
                m_battleDialogScript.CreateDialogWhenDismiss();
            }

            // Unlike DismissStand, this also schedules destruction after unspawnInterval seconds.
            StartCoroutine(DestoryAfter(unspawnInterval));
        }

        public void DismissStand()
        {
            if (m_ai != null)
            {
                m_ai.Dismiss();
            }

            if (m_battleDialogScript != null)
            {
                m_battleDialogScript.CreateDialogWhenDismiss();
            }
        }

        public void DefeatOnGroggy()
        {
            m_stateManager.DefeatOnGroggy();
        }

        public void ApplyTransform(int index)
        {
            if (m_creatureTransformationScript != null)
            {
                m_creatureTransformationScript.Apply(index);
            }
        }

        public bool CanDamage()
        {
            if (m_ai == null)
            {
                return true;
            }

            return m_ai.CanDamage();
        }

        public bool CanBeDamaged()
        {
            // The invincibility lock takes precedence over the AI. Without an AI, the creature can
            // be damaged unless it is locked.
            if (m_invincibleLocker.IsDamageLocked)
            {
                return false;
            }

            if (m_ai == null)
            {
                return true;
            }

            return m_ai.CanBeDamaged();
        }

        public void IncreaseGroggyDownTime(float time)
        {
            m_stateManager.IncreaseGroggyDownTime(time);
        }

        public bool Undeadable
        {
            get { return m_undeadable; }
            set { m_undeadable = value; }
        }

        public void SetContinueSkill(int skillID)
        {
            m_continueSkillID = skillID;
        }

        public void ReleaseContinueSkill()
        {
            // Setting null marks that no skill is continuing, so IsContinueSkill returns false for
            // every ID.
            m_continueSkillID = null;
        }

        public bool IsContinueSkill(int skillID)
        {
            if (m_continueSkillID.HasValue == false)
            {
                return false;
            }

            return m_continueSkillID.Value == skillID;
        }

        /// <summary>
        ///     로직상 멈춘 것과 애니메이션이 멈춘 것이 맞지 않는다. 타이밍이 틀리면 문제가 발생하므로
        ///     여기서는 애니메이션을 멈추지 않는다.
        /// </summary>
        public void StopRootMotion(float stopTime = float.MaxValue)
        {
            // The stop time can only be extended, never shortened. For example, a running 2 second
            // stop stays 2 when called with 1. The default float.MaxValue keeps root motion
            // stopped until PlayRootMotion.
            if (m_stopRootMotionTime < stopTime)
            {
                m_stopRootMotionTime = stopTime;
            }

            m_animationManager.StopRootMotion();
        }

        public CreatureStateType CurrentStateType
        {
            get
            {
                if (m_stateManager == null)
                {
                    return CreatureStateType.Null;
                }

                return m_stateManager.CurrentStateType;
            }
        }

        public bool HasTurn
        {
            get { return m_hasTurn; }
        }

        public Action OnVillageCampFireEnter { get; set; }

        public bool MarkDisabled { get; set; }

        public Vector3 SpawnOffset
        {
            get { return m_spawnOffset; }
        }

        public bool HideIndicator { get; set; }

        /// <summary>
        ///     m_stopRootMotionTime = 0를 하지 않았을 경우, 루트 모션에 대한 예외 처리를 제대로 수행하지 못하므로 
        ///     0으로 설정해 주어야 한다.
        /// </summary>
        public void PlayRootMotion()
        {
            // UpdateStopRootMotion treats 0 as no running timer, so this reset stops a pending
            // countdown from calling PlayRootMotion again later.
            m_stopRootMotionTime = 0.0f;
            m_animationManager.PlayRootMotion();
        }

        public GameObject GetWeaponHitEffect()
        {
            if (m_equipScript == null)
            {
                return null;
            }

            return m_equipScript.GetWeaponHitEffect();
        }

        public void EnableSkinnedMeshRenderer(bool enable)
        {
            // Without includeInactive, GetComponentsInChildren returns only renderers on active
            // objects, so renderers under inactive children keep their state.
            var meshRenders = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();

            foreach (var meshRender in meshRenders)
            {
                meshRender.enabled = enable;
            }
        }

        public void OnAttackDetected(CreatureScript attacker, bool guardBreakable)
        {
            if (m_ai != null)
            {
                m_ai.OnAttackDetected(attacker, guardBreakable);
            }
        }

        public void ChangeColliderDirection(ColliderDirection direction)
        {
            m_collider.direction = (int)direction;

            // Height and radius are recalculated after every change of collider direction.
            CalcHeightAndRadius();
        }

        ////////////////// PRIVATE METHODS ////////////////

        private void CreateEternalEffect()
        {
            if (m_disableEternalEffect)
            {
                return;
            }

            m_animationManager.ShowEternalEffect();
        }

        private void CreateExtraEternalEffect()
        {
            if (m_disableExtraEternalEffect)
            {
                return;
            }

            m_animationManager.ShowExtraEternalEffect();
        }

        public void SetEnableNavMeshAgent(bool value)
        {
            if (m_navMeshAgent == null)
            {
                return;
            }

            m_navMeshAgent.enabled = value;
        }

        public void Fall(NetID attackerNetID, Vector3 position, float direction)
        {
            m_stateManager.Fall(attackerNetID, position, direction);
        }

        public void GrabWeapon(bool grab)
        {
            m_isGrabWeapon = grab;
        }

        public void CreateCoopIndicator()
        {
            // 협동전 인디케이터 생성.
            var indicatorType = (int)CoopIndicatorType.Enemy;
            // Precedence is own character first, then teammate, then enemy for everyone else.
            if (IsMySelf)
            {
                indicatorType = (int)CoopIndicatorType.MySelf;
            }
            else if (IsMyTeam)
            {
                indicatorType = (int)CoopIndicatorType.AllyInMyMap;
            }

            CreateCoopIndicator(indicatorType);
        }

        public void CreateGuildBattleIndicator()
        {
            // 길드 배틀 인디케이터 생성.
            if (IsMyTeam)
            {
                // Allies get the ally indicator and a sky blue name label. Everyone else gets the
                // enemy indicator and a red name label.
                CreateCoopIndicator((int)CoopIndicatorType.AllyInMyMap);
                m_markScript.SetNameLabelColor(new Color(0.29803923f, 0.7764706f, 1.0f)); // sky blue
            }
            else
            {
                CreateCoopIndicator((int)CoopIndicatorType.Enemy);
                m_markScript.SetNameLabelColor(Color.red);
            }
        }

        private void CreateCoopIndicator(int index)
        {
            // Any previous indicator or pending load is removed first, even when the new path
            // turns out to be empty.
            DestroyCoopIndicator();

            var prefabPath = Engine.Instance.DataManager.m_coopIndicators[index];
            if (string.IsNullOrEmpty(prefabPath))
            {
                return;
            }

            // This only obtains the asset handle. The indicator object is created later by
            // UpdateCoopIndicator once the handle reports it is loaded.
            m_coopIndicatorAssetHandle = AssetBundleUtil.GetAssetHandle<GameObject>(prefabPath, LoadPolicy.Block, false, true, DeleteMode.Delay);
        }

        /// <summary>
        /// Polled repeatedly. It does nothing until a requested indicator asset has loaded and no
        /// indicator exists yet.
        /// </summary>
        private void UpdateCoopIndicator()
        {
            if (m_coopIndicator != null)
            {
                return;
            }

            if (m_coopIndicatorAssetHandle == null)
            {
                return;
            }

            if (m_coopIndicatorAssetHandle.IsLoaded == false)
            {
                return;
            }

            var prefab = m_coopIndicatorAssetHandle.GetAsset<GameObject>();
            var instance = GameObjectPool.Instantiate(prefab, true);

            m_coopIndicator = instance.GetComponent<CoopIndicatorScript>();
            if (m_coopIndicator == null)
            {
                // A prefab without CoopIndicatorScript is returned to the pool right away, leaving
                // no indicator.
                GameObjectPool.Destroy(instance, true, false);
            }
            else
            {
                m_coopIndicator.Initialize(this);
            }

            // The handle is released after this single attempt whether or not it succeeded, so
            // each CreateCoopIndicator call spawns at most one indicator.
            m_coopIndicatorAssetHandle.Dispose(DeleteMode.Delay);
            m_coopIndicatorAssetHandle = null;
        }

        public bool IsGrabWeapon => m_isGrabWeapon;
    }
}
