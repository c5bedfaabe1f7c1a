/*
 * Drives one creature's camera focus, team flag, control mode, animation, attacks, equipment,
 * healing and attached effects, mostly by handing each request to a helper object (state manager,
 * animation manager, equip script, option and effect managers, pet manager). The camera focus is
 * cached in m_cameraTargetPos and blended toward a chosen bone each update. Setting
 * IsUnderMyControl swaps the state manager and rebuilds the buff managers. When equipping a full
 * set, each item goes through EquipItem with asset loading deferred, and a single
 * ApplyItemsAllTogether call then recomputes stats, prefix combinations and part assets. Healing
 * is clamped to the creature's max HP and only reported to the server when HP actually changed.
 */
using Assets.Script.Common;
using Assets.Script.Engine.Effect;
using Assets.Script.Engine.Option;
using ServerLibrary.Packets;
using System;
using UnityEngine;
using ResourceProcessScript;

namespace Assets.Script.Engine
{
    public sealed partial class CreatureScript : NetIDScript, IMotionEffectOwner, IMotionSoundOwner, ITransform, IPathAgent, ITarget
    {
        /// <summary>
        /// Picks the value that matches the current ElementalType; any type other than fire, water
        /// or wood gives 0.
        /// </summary>
        public int CurrentElementalValue
        {
            get
            {
                switch (ElementalType)
                {
                    case ElementalType.FireElemental:
                        return FireElementalValue;
                    case ElementalType.WaterElemental:
                        return WaterElementalValue;
                    case ElementalType.WoodElemental:
                        return WoodElementalValue;
                }

                return 0;
            }
        }

        public void SetNetID(int netID)
        {
            m_netID = netID;
        }
        public bool IsMySelf { get; set; }

        /// <summary>
        /// Priority gate: a call is ignored while the stored priority is higher than entryPriority,
        /// and an accepted call replaces the stored priority with changePriority. Example: stored
        /// 0, a call with entry 0 and change 5 is accepted; a later call with entry 3 is then
        /// rejected because 5 &gt; 3, while one with entry 5 passes.
        /// </summary>
        public void SetCameraTargetBone(string boneName, float heightOffset, float interpolationTime, int entryPriority = 0, int changePriority = 0)
        {
            if (m_cameraTargetPriority > entryPriority)
            {
                // Not my turn
                return;
            }

            // Priority and height offset are taken even when boneName is empty, so clearing the
            // bone still consumes the priority slot.
            m_cameraTargetPriority = changePriority;
            m_cameraTargetHeightOffset = heightOffset;
            m_cameraTargetTransform = null;

            // With no bone the target falls back to RootPosition plus the offset, and the previous
            // interpolation timer is left as it was.
            if (string.IsNullOrEmpty(boneName))
            {
                return;
            }

            // Restarting the timer makes the next updates blend from the old focus point to the
            // new bone over interpolationTime seconds.
            m_cameraTargetElapsedTime = 0f;
            m_cameraTargetInterpolationTime = interpolationTime;

            //디폴트 본이 루트로 고정한 후 원하는본으로 말하면 해당하는 본으로 찾는다.
            m_cameraTargetTransform = GetTransform(boneName);
            // Reading CameraTargetPosition runs UpdateCameraTargetNoBlend when x of the cached
            // position is still at the float.MinValue sentinel, so the cache is filled right away.
            Vector3 newCameraTargetPosition = CameraTargetPosition;
        }

        /// <summary>
        /// Two reserved names pick the object's own transform or the root transform; any other name
        /// is searched for under this transform by Util.FindTransform, whose result is returned as
        /// is.
        /// </summary>
        public Transform GetTransform(string boneName)
        {
            if (boneName == "__BOTTOM__")
            {
                return transform;
            }
            if (boneName == "__ROOT__")
            {
                return m_rootTransform;
            }
            return Util.FindTransform(transform, boneName);
        }

        public Vector3 CameraTargetPosition
        {
            get
            {
                // An x at or below float.MinValue marks the cache as never computed, so the
                // position is built once without blending.
                if (m_cameraTargetPos.x <= float.MinValue)
                {
                    UpdateCameraTargetNoBlend();
                }

                return m_cameraTargetPos;
            }
        }

        public void ForceUpdateCameraTarget()
        {
            UpdateCameraTarget(0f);
        }

        /// <summary>
        /// Computes the unblended target and then lerps from the previous cached point by the
        /// interpolation factor. Because each call starts from the last blended point, the motion
        /// eases in rather than moving linearly. Once the factor reaches 1 the new point is used
        /// directly.
        /// </summary>
        private void UpdateCameraTarget(float elapsedTime)
        {
            Vector3 oldCameraTargetPos = m_cameraTargetPos;
            // Overwrites m_cameraTargetPos, which is why the old value is saved first.
            UpdateCameraTargetNoBlend();

            float factor = GetCameraTargetInterpolateFactor(elapsedTime);
            if (factor < 1f)
            {
                m_cameraTargetPos = Vector3.Lerp(oldCameraTargetPos, m_cameraTargetPos, factor);
            }
        }

        /// <summary>
        /// Follows the chosen bone if one is set, otherwise the root (or the object itself when no
        /// root exists), then raises the point by the height offset.
        /// </summary>
        private void UpdateCameraTargetNoBlend()
        {
            if (m_cameraTargetTransform != null)
            {
                m_cameraTargetPos = m_cameraTargetTransform.position;
            }
            else
            {
                m_cameraTargetPos = RootPosition;
            }

            m_cameraTargetPos.y += m_cameraTargetHeightOffset;
        }

        /// <summary>
        /// Adds the elapsed time and returns progress as a fraction. Example: an interpolation time
        /// of 0.5 with 0.1 per call gives 0.2, 0.4, 0.6, 0.8, and then 1 on the fifth call, which
        /// also zeroes both timers so later calls snap straight to the target.
        /// ForceUpdateCameraTarget passes 0, so it adds no progress.
        /// </summary>
        private float GetCameraTargetInterpolateFactor(float elapsedTime)
        {
            // Zero means no blend is running, so the target is used directly.
            if (m_cameraTargetInterpolationTime == 0f)
            {
                return 1f;
            }
            else
            {
                m_cameraTargetElapsedTime += elapsedTime;
                if (m_cameraTargetElapsedTime >= m_cameraTargetInterpolationTime)
                {
                    m_cameraTargetElapsedTime = 0f;
                    m_cameraTargetInterpolationTime = 0f;

                    return 1f;
                }
                else
                {
                    return m_cameraTargetElapsedTime / m_cameraTargetInterpolationTime;
                }
            }
        }

        /// <summary>
        /// While the confusion locker is locked, the reported team is inverted. The setter stores
        /// the raw value and forwards that raw value to the effect attacher.
        /// </summary>
        public bool IsMyTeam
        {
            get
            {
                if (m_confusionMyTeamLocker.IsLocked)
                {
                    return !m_isMyTeam;
                }
                else
                {
                    return m_isMyTeam;
                }
            }
            set
            {
                m_isMyTeam = value;
                if (m_effectAttacher != null)
                {
                    m_effectAttacher.IsMyTeam = m_isMyTeam;
                }
            }
        }

        /// <summary>
        /// Returns the handle that UnLockConfusionMyTeam needs in order to release this lock.
        /// </summary>
        public Handle LockConfusionMyTeam()
        {
            return m_confusionMyTeamLocker.Lock();
        }

        public void UnLockConfusionMyTeam(Handle handle)
        {
            m_confusionMyTeamLocker.Unlock(handle);
        }

        public Vector3 SpawnPosition
        {
            get;
            private set;
        }

        public float SpawnRotationY
        {
            get;
            private set;
        }

        /// <summary>
        /// Switching to local control builds a CreatureStateManager seeded with the current state
        /// of the previous manager, so the active state carries over. Switching away destroys the
        /// old manager, installs an OtherPlayerStateManager and drops the cooltime manager. In both
        /// cases the buff managers are then rebuilt.
        /// </summary>
        public bool IsUnderMyControl
        {
            get
            {
                return m_isUnderMyControl;
            }
            set
            {
                m_isUnderMyControl = value;

                if (m_isUnderMyControl)
                {
                    global::CreatureStates.ICreatureState lastState = null;
                    if (m_stateManager != null)
                    {
                        lastState = m_stateManager.CurrentState;//정보를 넘길수잇게 해준다.
                    }
                    m_stateManager = new CreatureStateManager(this, lastState);
                }
                else
                {
                    if (m_stateManager != null)
                    {
                        m_stateManager.Destroy();
                    }

                    m_stateManager = new OtherPlayerStateManager(this);
                    m_cooltimeManager = null;
                }
                RecreateBuffManager();
            }
        }

        /// <summary>
        /// Statues and golden toads get fresh no-op buff objects on every call. Other creature
        /// types keep their existing BuffManager and BuffAutomata, which are created only when
        /// missing.
        /// </summary>
        private void RecreateBuffManager()
        {
            if (m_creatureType == CreatureType.Statue
                || m_creatureType == CreatureType.GoldenToad)
            {
                m_buffManager = new NoBuffManager();
                m_buffAutomata = new NoBuffAutomata();
                return;
            }

            if (m_buffManager == null)
            {
                m_buffManager = new BuffManager(this);
            }

            if (m_buffAutomata == null)
            {
                m_buffAutomata = new BuffAutomata(this);
            }
        }



        public CreatureType CreatureType
        {
            get
            {
                return m_creatureType;
            }
        }

        public bool IsAnimationOver
        {
            get
            {
                return m_animationManager.IsAnimationOver;
            }
        }

        public Vector3 PositionOffset { private get; set; }
        /// <summary>
        /// Falls back to the object's own position when no root transform is assigned.
        /// </summary>
        public Vector3 RootPosition
        {
            get
            {
                if (m_rootTransform == null)
                {
                    return transform.position;
                }
                else
                {
                    return m_rootTransform.position;
                }
            }
        }

        public Vector3 StartPosition { get; private set; }

        public float RotationX
        {
            get
            {
                return transform.rotation.eulerAngles.x;
            }
            set
            {
                // Writing X replaces the whole rotation, so Y and Z become 0.
                transform.rotation = Quaternion.Euler(value, 0f, 0f);
            }
        }

        public float RotationY
        {
            // While riding, the mount's yaw is the creature's yaw for both reading and writing.
            get
            {
                if (IsRiding)
                {
                    return m_ridable.RotationY;
                }
                else
                {
                    /* 이 경우 x,z 축도 회전되어 있다면 의도한 값과는 다른 값이 나올 수 있다? */
                    return transform.rotation.eulerAngles.y;
                }
            }
            set
            {
                // Writes are ignored while rotation is locked and always ignored for statues. A
                // non-riding write sets X and Z to 0.
                if (m_lockRotation)
                {
                    return;
                }

                if (CreatureType == CreatureType.Statue)
                {
                    return;
                }

                if (IsRiding)
                {
                    m_ridable.RotationY = value;
                }
                else
                {
                    transform.rotation = Quaternion.Euler(0f, value, 0f);
                }
            }
        }

        /// <summary>
        /// Maps to the NavMeshAgent's baseOffset. Without an agent, reads give 0 and writes are
        /// dropped.
        /// </summary>
        public float HeightOffset
        {
            get
            {
                if (m_navMeshAgent == null)
                {
                    return 0f;
                }

                return m_navMeshAgent.baseOffset;
            }
            set
            {
                if (m_navMeshAgent == null)
                {
                    return;
                }

                m_navMeshAgent.baseOffset = value;
            }
        }

        public float CurrentAnimationLength
        {
            get
            {
                return m_animationManager.CurrentAnimationLength;
            }
        }

        public float CurrentUnscaledAnimationLength
        {
            get
            {
                return m_animationManager.CurrentUnscaledAnimationLength;
            }
        }

        public bool IsAnimationName
        {
            get
            {
                return m_animationManager.IsAnimationName;
            }
        }

        public bool SkipFpsCamera { get; set; }

        public float AnimationSpeed
        {
            get
            {
                return m_animationManager.AnimationSpeed;
            }
            set
            {
                m_animationManager.AnimationSpeed = value;
            }
        }

        public bool CanCameraAttach()
        {
            // True for every type except MyPlayer; a MyPlayer creature qualifies only when it is
            // the local player.
            return CreatureType != CreatureType.MyPlayer || IsMySelf;
        }

        /// <summary>
        /// After the animation manager starts the clip, the same name is passed on to the camera
        /// attachment and the group action script when they exist, so they stay in step with the
        /// body.
        /// </summary>
        public void PlayAnimation(string animationName, bool crossfade = true, float canCancelAfter = 0, bool playMotionEffect = true, float normalizedTime = 0f, bool forceUpdateAnimator = false)
        {
            m_animationManager.PlayAnimation(animationName, crossfade, canCancelAfter, playMotionEffect, normalizedTime, true);

            if (m_cameraAttachmentInstance != null)
            {
                m_cameraAttachmentInstance.PlayAnimation(animationName, this);
            }

            if (m_groupActionScript != null)
            {
                m_groupActionScript.OnPlayAnimation(animationName, this);
            }
        }

        public bool HasAnimation(string animationName)
        {
            return m_animationManager.HasAnimation(animationName);
        }

        public void ClearPausePerHitCount()
        {
            m_pauseCountPerHit = 0;
        }

        public void ReserveMoveToPosition(Vector3 destination, System.Action onEnd = null)
        {
            // Hands the destination and callback to the state manager, which carries out the move.
            m_stateManager.ReserveMoveToPosition(destination, true, onEnd);
        }

        public void ReserveMoveDirection(Vector2 direction, bool isRun)
        {
            // The 2D direction is turned into a yaw in degrees. Assigning InputRotationY also sets
            // MoveRequested.
            InputRotationY = CommonMath.ToDegree(direction);
            m_stateManager.ReserveMoveDirection(isRun);
        }

        public bool IsSkilling { get; private set; }
        public bool IsNormalAttacking { get; private set; }

        public SpawnAnimType SpawnAnimType
        {
            get
            {
                return m_spawnAnimType;
            }
            set
            {
                m_spawnAnimType = value;
            }
        }

        public SpawnAnimType SpawnStandAnimType
        {
            get
            {
                return m_spawnStandAnimType;
            }
            set
            {
                m_spawnStandAnimType = value;
            }
        }

        public string[] UserDefineSpawnAnimations
        {
            get
            {
                return m_userDefineSpawnAnimations;
            }
        }

        public DummyTargetScript SpawnTransform
        {
            get
            {
                return m_spawnTransform;
            }
        }

        public DummyTargetScript DieTransform
        {
            get
            {
                return m_dieTransform;
            }
        }

        public float SpawnAnimTime
        {
            get
            {
                return m_spawnAnimTime;
            }
        }

        public AnimationClip[] SpawnCameraAnimationClip
        {
            get
            {
                return m_spawnCameraAnimationClip;
            }
        }

        public float SpawnCameraInterplolationTime
        {
            get
            {
                return m_spawnCameraInterpolationTime;
            }
        }

        public bool SpawnCameraEnableCharacterMark
        {
            get
            {
                return m_spawnCameraEnableCharacterMark;
            }
        }

        public bool SpawnCameraEnableCharacterSpeechBubble
        {
            get
            {
                return m_spawnCameraEnableCharacterSpeechBubble;
            }
        }

        public bool SpawnCameraChangeFog
        {
            get { return m_spawnCameraChangeFog; }
        }

        public float SpawnCameraFogStart
        {
            get { return m_spawnCameraFogStart; }
        }

        public float SpawnCameraFogEnd
        {
            get { return m_spawnCameraFogEnd; }
        }

        public bool SpawnCameraHideWeatherEffect
        {
            get { return m_spawnCameraHideWeatherEffect; }
        }

        public CameraAnimationCasting SpawnCameraCasting
        {
            get { return m_spawnCameraCasting; }
        }

        public bool RestoreTransformAfterSpawn
        {
            get { return m_restoreTransformAfterSpawn; }
        }

        public bool EnableSpawnCameraLight
        {
            get { return m_enableSpawnCameraLight; }
        }

        public float SpawnCameraLightIntensity
        {
            get { return m_spawnCameraLightIntensity; }
        }

        public bool ApplySpawnCameraLightToBg
        {
            get { return m_applySpawnCameraLightToBg; }
        }

        public Turn NavAgentStateOnSpawn
        {
            get
            {
                return m_spawnNavMeshAgent;
            }
        }

        public bool IsLoopAnimation
        {
            get
            {
                return m_animationManager.IsLoop;
            }
        }

        /// <summary>
        /// Each hit shortens the next pause until ClearPausePerHitCount resets the count. With a
        /// 0.1 s pause, counts 0 to 4 give multipliers 1.0, 0.8, 0.6, 0.4 and 0.2. From count 5
        /// onward the multiplier is 0 or below and is raised to 0.1, giving 0.01 s. A non-positive
        /// pauseTime returns before counting.
        /// </summary>
        public void PauseAnimation(float pauseTime)
        {
            if (pauseTime <= 0f)
            {
                return;
            }

            float multiplier = (5 - m_pauseCountPerHit) * 0.2f; //가중치
            if (multiplier <= 0f)
            {
                multiplier = 0.1f;
            }

            pauseTime *= multiplier;
            m_animationManager.PauseAnimation(pauseTime);

            m_pauseCountPerHit++;
        }

        public void StopAnimation()
        {
            // The camera attachment is stopped together with the body animation.
            m_animationManager.StopAnimation();

            if (m_cameraAttachmentInstance != null)
            {
                m_cameraAttachmentInstance.StopAnimation();
            }
        }

        public void ResumeAnimation()
        {
            m_animationManager.ResumeAnimation();
        }

        public float CurrentAnimationTime
        {
            get
            {
                return m_animationManager.CurrentAnimationTime;
            }
        }

        public float CurrentUnscaledAnimationTime
        {
            get
            {
                return m_animationManager.CurrentUnscaledAnimationTime;
            }
        }

        public float CurrentAnimationNormalizedTime
        {
            get
            {
                return m_animationManager.CurrentAnimationNormalizedTime;
            }
        }

        public float TurnRpmRun
        {
            get
            {
                return m_turnRpmRun;
            }
        }

        public float TurnRpmWalk
        {
            get
            {
                return m_turnRpmWalk;
            }
        }

        public int ReviveCount { get; private set; }

        public bool IsSpawnInvincible
        {
            get
            {
                // The local-type player always counts as spawn-invincible; other types use the
                // configured flag.
                if (CreatureType == CreatureType.MyPlayer)
                {
                    return true;
                }
                else
                {
                    return m_isSpawnInvincible;
                }
            }
        }

        public float PCEogeuroRange
        {
            get
            {
                return m_AIPCEogeuroRange;
            }
        }

        /// <summary>
        /// Offence, the combined damage adjustment and the yaw are worked out once and shared by
        /// every deal this call spawns. If the deal multiplies by enemy count, one deal is spawned
        /// per enemy found at unlimited range and the target argument is ignored; no enemies means
        /// no deal. A missing deal prefab logs a warning and fires nothing.
        /// </summary>
        public void Fire(GameObject dealType, AttackTable.AttackPriority attackPriority, bool nullifyTargetInvincible, float attackDamageAdjustPercent, AttackTable.Hit hit, AttackTable.Deal deal, CreatureScript target, bool isGroggyAttack, bool notAvoidedMiss, float? overridedRotationY = null)
        {
            if (dealType == null)
            {
                string msg = string.Format("DealType is not set {0} : {1}", name, hit.AnimationName);
                Debug.LogWarning(msg);
                return;
            }
            int offence = Stat.TotalOffence.Int;
            float damageAdjustPercent = Judge.GetTotalDamageAdjustPercent(attackDamageAdjustPercent, hit.GetDamageAdjustPercent(), deal.GetDamageAdjustPercent());
            // An override replaces the creature's current facing, for example when firing in a
            // direction other than the body's.
            float rotationY = overridedRotationY ?? RotationY;

            if (deal.MultiplyByEnemyCount)
            {
                var targets = TargetFinder.GetEnemiesInRange(this, float.MaxValue);

                if (targets.Count > 0)
                {
                    foreach (var eachTarget in targets)
                    {
                        InstantiateDeal(dealType, attackPriority, nullifyTargetInvincible, hit, deal, eachTarget, isGroggyAttack, rotationY, offence, damageAdjustPercent, notAvoidedMiss);
                    }
                }
            }
            else
            {
                InstantiateDeal(dealType, attackPriority, nullifyTargetInvincible, hit, deal, target, isGroggyAttack, rotationY, offence, damageAdjustPercent, notAvoidedMiss);
            }
        }

        private void InstantiateDeal(GameObject dealType, AttackTable.AttackPriority attackPriority, bool nullifyTargetInvincible, AttackTable.Hit hit, AttackTable.Deal deal, ITarget target, bool isGroggyAttack, float rotationY, int offence, float damageAdjustPercent, bool notAvoidedMiss)
        {
            if (dealType == null)
            {
                return;
            }

            // The pooled instance is placed at Position, with yaw equal to the attack's facing
            // plus the deal's own offset. Example: facing 90 and deal.RotationY 30 gives 120.
            GameObject newDealObj = GameObjectPool.Instantiate(dealType, Position, Quaternion.Euler(0f, rotationY + deal.RotationY, 0f), true);
            var dealDefineScript = newDealObj.GetComponent<DealDefineScript>();
            // All hit parameters go into the deal's DealDefineScript, which must be present on the
            // prefab for this call to succeed.
            dealDefineScript.Initialize(this, offence, damageAdjustPercent, attackPriority, nullifyTargetInvincible, hit, deal, target, isGroggyAttack, hit.DisableCounterAttack, notAvoidedMiss);
        }

        /// <summary>
        /// Returns false when running deals are off. Otherwise it fires the configured running deal
        /// with a default Hit, normal priority, a 100 percent adjustment and no specific target.
        /// </summary>
        public bool FireRunningDeal()
        {
            if( !m_useRnningDeal )
            {
                return false;
            }

            AttackTable.Hit newHit = new AttackTable.Hit();

            Fire(m_runningDeal.DealType, AttackTable.AttackPriority.Normal, false, 100f, newHit, m_runningDeal, null, false, false);

            return true;
        }

        public float InputRotationY
        {
            get
            {
                return m_inputRotationY;
            }
            // Every assignment counts as a move request, even if the angle did not change.
            set
            {
                MoveRequested = true;
                m_inputRotationY = value;
            }
        }

        public bool MoveRequested { get; set; }
        public bool MoveByPush
        {
            get
            {
                return m_moveByPush;
            }
        }

        public float WalkSpeed
        {
            get
            {
                return m_walkSpeed;
            }
        }

        public float RunSpeed
        {
            get
            {
                return m_runSpeed;
            }
        }

        public float RetreatSpeed
        {
            get
            {
                return m_retreatSpeed;
            }
        }

        /// <summary>
        /// Each slot's visibility comes from the matching flag; team slots share flags with the
        /// look-costume slots (TeamPet uses the underwear flag). Null entries are skipped, and pets
        /// are skipped when noPet is set. Items are equipped with loadAsset false, so stats, prefix
        /// options and part loading are done once by ApplyItemsAllTogether at the end.
        /// </summary>
        public void EquipItems(InventoryItem[] items, LoadPolicy loadPolicy, bool invisibleHelmet, bool invisibleCloak, bool invisibleCostumeWeapon, bool invisibleCostumeArmor, bool invisibleCostumeUnderwear, bool invisiblePet, bool noPet = false)
        {
            for (int i = 0; i < items.Length; ++i)
            {
                bool invisible = false;
                if (items[i] == null)
                {
                    continue;
                }

                EquipIndex equipIndex = items[i].EquipIndex;
                if (equipIndex == EquipIndex.Pet && noPet)
                {
                    continue;
                }

                if (equipIndex == EquipIndex.Helmet)
                {
                    invisible = invisibleHelmet;
                }
                else if (equipIndex == EquipIndex.Cloak)
                {
                    invisible = invisibleCloak;
                }
                else if (equipIndex == EquipIndex.LookCostumeWeapon || equipIndex == EquipIndex.TeamWeapon)
                {
                    invisible = invisibleCostumeWeapon;
                }
                else if (equipIndex == EquipIndex.LookCostumeArmor || equipIndex == EquipIndex.TeamCostume)
                {
                    invisible = invisibleCostumeArmor;
                }
                else if (equipIndex == EquipIndex.LookCostumeUnderwear || equipIndex == EquipIndex.TeamPet)
                {
                    invisible = invisibleCostumeUnderwear;
                }
                else if (equipIndex == EquipIndex.Pet)
                {
                    invisible = invisiblePet;
                }
                EquipItem(items[i], loadPolicy, invisible, false);
            }

            ApplyItemsAllTogether(loadPolicy);
        }

        /// <summary>
        /// Only the local player, outside the show window, pins part assets; the loop goes over
        /// every parts index.
        /// </summary>
        private void HoldAllPartsAssetHandles()
        {
            if (IsMySelf == false || m_isShowWindowCreature)
            {
                return;
            }

            for (int partsIndex = 0; partsIndex < (int)PartsIndex.MaxValue; ++partsIndex)
            {
                HoldPartsAssetHandles(partsIndex);
            }
        }

        /// <summary>
        /// A null array is ignored, so callers can pass whatever ToPartsAddress produced.
        /// </summary>
        private void HoldPartsAssetHandles(PartsIndex[] partsIndices)
        {
            if (IsMySelf == false || m_isShowWindowCreature)
            {
                return;
            }

            if (partsIndices == null)
            {
                return;
            }

            for (int i = 0; i < partsIndices.Length; ++i)
            {
                int partsIndex = (int)partsIndices[i];
                HoldPartsAssetHandles(partsIndex);
            }
        }

        /// <summary>
        /// Out-of-range indexes are ignored. The equip script's asset paths for the part are handed
        /// to the engine's PartsAssetHolder.
        /// </summary>
        private void HoldPartsAssetHandles(int partsIndex)
        {
            if (partsIndex >= (int)PartsIndex.MaxValue)
            {
                return;
            }

            if (IsMySelf == false || m_isShowWindowCreature)
            {
                return;
            }

            string[] partsAssetPaths = m_equipScript.GetPartsAssetPaths(partsIndex);
            Engine.Instance.PartsAssetHolder.HoldMyPartsAssetHandles(partsIndex, partsAssetPaths);
        }

        /// <summary>
        /// Everything is equipped visible, and expired items are skipped before EquipItem is
        /// called. The same deferred-loading pattern applies as in the other overload.
        /// </summary>
        public void EquipItems(InventoryItem[] items, LoadPolicy loadPolicy, bool noPet = false)
        {
            for (int i = 0; i < items.Length; ++i)
            {
                if (items[i] == null || items[i].IsExpired())
                {
                    continue;
                }

                EquipIndex equipIndex = items[i].EquipIndex;
                if (equipIndex == EquipIndex.Pet && noPet)
                {
                    continue;
                }

                EquipItem(items[i], loadPolicy, false, false);
            }

            ApplyItemsAllTogether(loadPolicy);
        }

        /// <summary>
        /// Each slot is cleared in turn, and every non-look slot triggers its own full stat
        /// recompute.
        /// </summary>
        public void UnEquipAllItems() 
        {
            for (int i = 0; i < (int)EquipIndex.MaxValue; ++i)
            {
                UnEquipItem((EquipIndex)i);
            }
        }

        // 아이템은 장착하지만 외형은 바뀌지 않는 아이템.
        public void InvisibleEquip(InventoryItem item, bool invisible, bool loadAsset = true)
        {
            // Unlike EquipItem, this does not store the item in m_equipItems. It only records the
            // slot's invisibility, hides the parts or re-equips them from the item's PartsTableID,
            // and reapplies options. A pet only has its visibility toggled.
            if (m_equipScript == null)
            {
                return;
            }

            EquipIndex equipIndex = item.EquipIndex;
            if (equipIndex >= EquipIndex.MaxValue)
            {
                return;
            }

            if (equipIndex == EquipIndex.Pet)  // Pet은 예외
            {
                if (m_petManager != null)
                {
                    m_petManager.InvisiblePet(invisible);
                }
                return;
            }

            PartsIndex[] partsIndexPtr;
            int floor;
            if (false == ItemTypeHelper.ToPartsAddress(equipIndex, out floor, out partsIndexPtr))
            {
                return;
            }

            m_equipItemsInvisible[(int)equipIndex] = invisible;
            EquipParts(floor, partsIndexPtr, item.Info.PartsTableID, invisible, LoadPolicy.AsyncAsset, loadAsset);
            ApplyItemOptionsAndEffects();
        }

        /// <summary>
        /// Follows the chain weapon → seal socket → stack item → unique option → first buff-typed
        /// option value → option buff → buff data, and returns that buff's attribute. A missing
        /// link anywhere along the chain gives BuffAttribute.None.
        /// </summary>
        public BuffAttribute GetSealAttribute()
        {
            if (m_equipItems == null)
            {
                return BuffAttribute.None;
            }

            InventoryItem sealItem = m_equipItems[(int)EquipIndex.Weapon];
            if (sealItem == null || sealItem.SocketInfos == null)
            {
                return BuffAttribute.None;
            }

            // The seal is read from the weapon's seal socket. A socket array too short to hold
            // that index means no seal.
            if (sealItem.SocketInfos.Length <= InventoryManager.SEAL_SLOT_INDEX)
            {
                return BuffAttribute.None;
            }

            var stackItem = StackItemTable.GetInfo(sealItem.SocketInfos[InventoryManager.SEAL_SLOT_INDEX]);
            if (stackItem == null)
            {
                return BuffAttribute.None;

            }

            OptionTableInfo stackOption = stackItem.UniqueOption;
            if (stackOption == null)
            {
                return BuffAttribute.None;
            }

            // Option values are checked in order 1 to 4 and the first buff type wins. Example: if
            // values 2 and 4 are both buffs, value 2 is used.
            OptionBuffTableID buffID = OptionBuffTableID.Invalid;

            // optionbuff다
            if (stackOption.OptionValue1 != null &&
                stackOption.OptionValue1.Type == OptionType.Buff)
            {
                buffID = new OptionBuffTableID(stackOption.OptionValue1.IntValue);
            }
            else if (stackOption.OptionValue2 != null &&
                   stackOption.OptionValue2.Type == OptionType.Buff)
            {
                buffID = new OptionBuffTableID(stackOption.OptionValue2.IntValue);
            }
            else if (stackOption.OptionValue3 != null &&
                    stackOption.OptionValue3.Type == OptionType.Buff)
            {
                buffID = new OptionBuffTableID(stackOption.OptionValue3.IntValue);
            }
            else if (stackOption.OptionValue4 != null &&
                    stackOption.OptionValue4.Type == OptionType.Buff)
            {
                buffID = new OptionBuffTableID(stackOption.OptionValue4.IntValue);
            }

            if (buffID == OptionBuffTableID.Invalid)
            {
                return BuffAttribute.None;
            }

            OptionBuff optionBuff = OptionBuffTable.GetOptionBuff(buffID);
            BuffData buffData = Engine.Instance.DataManager.m_buffTable.GetBuffData(optionBuff.TypeID);

            return buffData.Attribute;
        }

        public void ElectricShockEnd()
        {
            m_stateManager.ElectricShockEnd();
        }

        public bool CanBeGoElectricShockState()
        {
            return m_stateManager.CanBeGoElectricShockState();
        }

        public void OnHitInTheAir()
        {
            m_stateManager.OnHitInTheAir();
        }

        /// <summary>
        /// Order: recompute stats and effects, then prefix combinations, then load part assets (LOD
        /// is off for the show-window creature), and finally pin the local player's part asset
        /// handles.
        /// </summary>
        public void ApplyItemsAllTogether(LoadPolicy loadPolicy)
        {
            ApplyItemOptionsAndEffects();
            ItemPrefixOptionCombiner.Refresh(m_equipItems);

            if (m_equipScript != null)
            {
                m_equipScript.UseLod = !m_isShowWindowCreature;
                m_equipScript.LoadPartsAssets(loadPolicy);
            }

            HoldAllPartsAssetHandles();
        }
        /// <summary>
        /// Walks every slot. A present, non-expired item that is not look-only adds its stats and
        /// effects; any other slot has its contribution removed, so an item that has expired loses
        /// its stats on the next call. Both managers may be absent.
        /// </summary>
        private void ApplyItemOptionsAndEffects()
        {
            for (int i = 0; i < (int)EquipIndex.MaxValue; ++i)
            {
                var item = m_equipItems[i];
                var index = (EquipIndex)i;
                if (item != null && !OnlyForLook(index) && !item.IsExpired())
                {
                    if (m_itemOptionManager != null)
                    {
                        m_itemOptionManager.AdjustCreatureStat(item.Info, item.SocketInfos,
                            item.GetValueOption(),
                            item.LegendAndDynamicOptionValues, index);
                    }

                    if (m_itemEffectManager != null)
                    {
                        m_itemEffectManager.EquipEffect(item.Info, item.Level, index);
                    }
                }
                else
                {
                    if (m_itemOptionManager != null)
                    {
                        m_itemOptionManager.RemoveFromCreateStat(index);
                    }

                    if (m_itemEffectManager != null)
                    {
                        m_itemEffectManager.UnEquipEffect(index);
                    }
                }
            }


        }
        /// <summary>
        /// Same slot selection as ApplyItemOptionsAndEffects, but it touches only item effects.
        /// </summary>
        private void ApplyItemdEffects()
        {
            for (int i = 0; i < (int)EquipIndex.MaxValue; ++i)
            {
                var item = m_equipItems[i];
                var index = (EquipIndex)i;
                if (item != null && !OnlyForLook(index) && !item.IsExpired())
                {

                    m_itemEffectManager.EquipEffect(item.Info, item.Level, index);
                }
                else
                {
                    m_itemEffectManager.UnEquipEffect(index);
                }
            }
        }

        /// <summary>
        /// Expired items and out-of-range slots return before any state changes. A pet item creates
        /// the pet only for the local player outside Exploration combat, though its visibility is
        /// applied either way. Other items equip their parts if the parts table knows the ID; a
        /// class mismatch is logged but the item is still equipped.
        /// </summary>
        public void EquipItem(InventoryItem item, LoadPolicy loadPolicy, bool invisible = false, bool loadAsset = true)
        {
            if (item.IsExpired())
            {
                return;
            }

            EquipIndex equipIndex = item.EquipIndex;
            if (equipIndex >= EquipIndex.MaxValue)
            {
                return;
            }

            if (item.Info.Type == ItemType.Pet) //펫장비 정리
            {
                if (m_petManager != null && IsMySelf && Engine.Instance.CombatType != CombatType.Exploration)
                {
                    m_petManager.CreatePet(item.ItemTableID);
                }

                if (m_petManager != null)
                {
                    m_petManager.InvisiblePet(invisible);
                }
            }
            else
            {
                PartsIndex[] partsIndexPtr;
                int floor;
                if (ItemTypeHelper.ToPartsAddress(equipIndex, out floor, out partsIndexPtr))
                {
                    if (item.Info.ClassID.RawValue != ClassID)
                    {
                        Debug.LogError(string.Format("[ItemTableID:{0}] This item is not for ClassID {1}", item.ItemTableID, ClassID));
                    }

                    if (Engine.Instance.DataManager.m_partsTable.GetPartsInfo(item.Info.PartsTableID) != null)
                    {
                        EquipParts(floor, partsIndexPtr, item.Info.PartsTableID, invisible, loadPolicy, loadAsset);
                    }

                    if (loadAsset)
                    {
                        HoldPartsAssetHandles(partsIndexPtr);
                    }
                }
            }

            // Storing the item and its invisibility happens for pets and parts alike, and replaces
            // whatever was in the slot before.
            item.OwnerInfo = m_creatureInfo;
            m_equipItems[(int)equipIndex] = item;
            m_equipItemsInvisible[(int)equipIndex] = invisible;

            // With loadAsset false, stats and prefix options are left for the caller's
            // ApplyItemsAllTogether.
            if (loadAsset)
            {
                ApplyItemOptionsAndEffects();
                ItemPrefixOptionCombiner.Refresh(m_equipItems);
            }
        }

        /// <summary>
        /// Look-only slots never add stats or effects, and removing an item from them skips the
        /// recompute. Pet and TeamPet are not in this list, so they do count.
        /// </summary>
        private static bool OnlyForLook(EquipIndex equipIndex)
        {
            switch (equipIndex)
            {
                case EquipIndex.LookCostumeWeapon:
                case EquipIndex.LookCostumeArmor:
                case EquipIndex.LookCostumeUnderwear:
                case EquipIndex.TeamCostume:
                case EquipIndex.TeamWeapon:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The change is wrapped in an always-animation lock, released with no delay. A parts slot
        /// is unequipped from the equip script; a non-parts slot that holds a pet destroys the pet.
        /// The slot is emptied, stats are recomputed unless the slot is look-only, and part handles
        /// are refreshed.
        /// </summary>
        public void UnEquipItem(EquipIndex equipIndex)
        {
            if (m_equipScript == null)
            {
                return;
            }

            Handle handle = LockAlwaysAnimation();

            if (m_equipItems[(int)equipIndex] != null && m_equipItems[(int)equipIndex].OwnerInfo != null)
            {
                m_equipItems[(int)equipIndex].OwnerInfo = null;
            }

            PartsIndex[] partsIndexPtr;
            int floor;

            if (ItemTypeHelper.ToPartsAddress(equipIndex, out floor, out partsIndexPtr))
            {
                m_equipScript.UnEquip(floor, partsIndexPtr);
            }
            else
            {
                var testItem = m_equipItems[(int)equipIndex];
                if (testItem != null && testItem.Info.Type == ItemType.Pet)
                {
                    if (m_petManager != null)
                    {
                        m_petManager.DestoryPet();
                    }
                }
            }
            m_equipItems[(int)equipIndex] = null;

            if (! OnlyForLook(equipIndex))
            {
                ApplyItemOptionsAndEffects();
                ItemPrefixOptionCombiner.Refresh(m_equipItems);
            }
            UnLockAlwaysAnimation(handle, 0f);

            // For a slot with no parts address the array may be null, which HoldPartsAssetHandles
            // ignores.
            HoldPartsAssetHandles(partsIndexPtr);


        }

        public bool IsEquipped(EquipIndex equipIndex)
        {
            // 장착 아이템외형이 Invisible 처리 됐건 아니건 정확히는 장착된 상태이다.
            int index = (int)equipIndex;
            // Hidden items still count as equipped.
            return m_equipItems[index] != null;
        }

        /// <summary>
        /// Invisible means the parts are removed from the equip script while the item stays
        /// recorded; visible equips the parts table entry. Both paths run inside an
        /// always-animation lock.
        /// </summary>
        public void EquipParts(int partsFloor, PartsIndex[] partsIndices, PartsTableID partsTableID, bool invisible, LoadPolicy loadPolicy = LoadPolicy.AsyncAsset, bool loadAsset = true)
        {
            if (m_equipScript == null)
            {
                return;
            }

            Handle handle = LockAlwaysAnimation();

            if (invisible)
            {
                m_equipScript.UnEquip(partsFloor, partsIndices);
            }
            else
            {
                m_equipScript.Equip(partsFloor, partsIndices, partsTableID, loadPolicy, loadAsset);
            }
            
            UnLockAlwaysAnimation(handle, 0f);
        }


        /// <summary>
        /// The server is told the new HP only when CureHp actually changed it.
        /// </summary>
        public void CureHpAndSendPacket(int value, bool showMark = true)
        {
            if (CureHp(value, showMark))
            {
                var response = new ChangeHpWithBuffPacket(this.NetID, Hp.RawValue);
                SendPacket(response);
            }
        }

        /// <summary>
        /// Takes the server's HP without clamping. The mark shows the difference, which is negative
        /// when HP went down. Dead creatures are ignored.
        /// </summary>
        public void CureHpFromPacket(int hp)
        {
            if (IsDead)
            {
                return;
            }


            int amount = hp - this.Hp.RawValue;
            this.Hp = new Hp(hp);
            m_markScript.ShowIncHpMark(amount);
        }


        /// <summary>
        /// Returns false when damage is halted, the creature is dead, a tank is in deep sleep, or
        /// value is 0. Otherwise HP is clamped to between 1 and max. Example: HP 80, max 100, value
        /// 50 gives 100 and a heal of 20. HP already at max gives 0 and false. HP 10 with value -30
        /// gives 1, a change of -9, and true.
        /// </summary>
        private bool CureHp(int value, bool showMark = true)
        {
            if (Engine.Instance.NoDamage.Halt)
            {
                return false;
            }

            if (IsDead)
            {
                return false;
            }

            if (CreatureType == CreatureType.Tank && IsDeepSleep)
            {
                return false;
            }

            if (value == 0)
            {
                return false;
            }

            int oldHp = Hp.RawValue;
            int newHp = Mathf.Clamp(oldHp + value, 1, Stat.TotalMaxHp.Int);
            int healAmount = newHp - oldHp;
            if (healAmount != 0)
            {
                Hp = new Hp(newHp);
                if(showMark)
                    m_markScript.ShowIncHpMark(healAmount);
                
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turns curePerTT into an amount based on TotalMaxHp via CommonMath.ManPercentValue. The
        /// heal stays local, with no packet.
        /// </summary>
        public void CureHpPerTT(int curePerTT, bool showMark = true)
        {
            int value = CommonMath.ManPercentValue(Stat.TotalMaxHp.Int, curePerTT);
            CureHp(value, showMark);
        }

        public void CureHpPerTTAndSendPacket(int curePerTT, bool showMark = true)
        {
            int value = CommonMath.ManPercentValue(Stat.TotalMaxHp.Int, curePerTT);
            CureHpAndSendPacket(value, showMark);
        }

        /// <summary>
        /// Only plays the potion effect at head height and sends a use packet (special or HP
        /// potion); HP is not changed here.
        /// </summary>
        public bool DrinkPotion(bool type = false)
        {
            if (IsDead)
            {
                return false;
            }

            EffectAttachInfo effectInfo = new EffectAttachInfo(Engine.Instance.DataManager.m_hpPotionEffect);
            effectInfo.SetLocalCoordTransform(new Vector3(0f, Height, 0f), false);
            effectInfo.Important = true;
            AttachEffect(effectInfo);

            if (type)
            {
                SendPacket(new UseSpecialPotionPacket(NetID, 0));
            }
            else
            {
                SendPacket(new UseHpPotionPacket(NetID, 0));
            }

            return true;
        }

        /// <summary>
        /// Without an attacher a NullEffectHandle is returned, so callers get an object from that
        /// path. New effects start hidden while the creature hides its effects.
        /// </summary>
        public IEffectHandle AttachEffect(EffectAttachInfo info)
        {
            if (m_effectAttacher == null)
            {
                return new NullEffectHandle();
            }

            IEffectHandle handle = m_effectAttacher.AttachEffect(info);

            if (handle != null && IsHide(CreatureHide.Effect))
            {
                handle.Hide(true);
            }
            return handle;
        }

        /// <summary>
        /// Only the local player drives the camera, with skill priority; other creatures get null,
        /// and StopCameraAnimation is ignored for them.
        /// </summary>
        public Handle SetCameraAnimation(AnimationClip clip, float fadeInTime, float fadeOutTime)
        {
            if (IsMySelf)
            {
                return Engine.Instance.Camera.SetCameraAnimation(clip, fadeInTime, fadeOutTime, CameraAnimationPriority.Skill, false, 1f, false);
            }

            return null;
        }

        public void StopCameraAnimation(Handle handle)
        {
            if (IsMySelf)
            {
                Engine.Instance.Camera.StopCameraAnimation(handle);
            }
        }
    }
}
