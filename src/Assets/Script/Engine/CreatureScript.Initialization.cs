/*
 * Sets up a creature's attached script components and its runtime state once it spawns. The
 * Init*Instance methods first dispose the asset handle they held before. Each then reuses a
 * serialized prefab, loads a prefab from a path that Engine chooses for the given replacement, or
 * falls back to a component already on the game object. The Create*Instance methods destroy the
 * earlier instance, instantiate the new one and parent it at the creature's origin. InitCreature
 * and InitVillageNpc fill in identity, stats, managers and registration, and InitCreature gives
 * full option managers only to MyPlayer. The always-animate locker and its optional delayed unlock
 * set the Animator culling mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Script.Common;
using ServerLibrary.Packets;
using Assets.Script.Engine.AI;
using Assets.Script.Engine.Option;
using Assets.Script.Engine.WeaponTrail;
using System.Threading;
using Assets.Script.Logic;
using ResourceProcessScript;

using ResourceProcessScript;

namespace Assets.Script.Engine
{
    public sealed partial class CreatureScript : NetIDScript, IMotionEffectOwner, IMotionSoundOwner, ITransform, IPathAgent, ITarget
    {
        #region for Replacement of ArchmageContents

        /// <summary>
        /// Tries three sources in order: the serialized m_cameraAttachmentPrefab, then a prefab
        /// path from Engine for this replacement, then a CameraAttachmentScript already on this
        /// game object. If a path is given but no handle comes back, nothing is created and
        /// m_cameraAttachmentInstance keeps its previous value.
        /// </summary>
        private void InitCameraAttachmentInstance(CreatureContentsReplacement replacement)
        {
            // Disposing first means this method holds at most one camera attachment handle at a
            // time, whichever source wins below.
            DisposeCameraAttachmentAssetHandle();

            if (m_cameraAttachmentPrefab != null)
            {
                CreateCameraAttachmentInstance(m_cameraAttachmentPrefab);
            }
            else
            {
                string prefabPath = Engine.Instance.GetCameraAttachmentPrefabName(replacement, this);
                if (string.IsNullOrEmpty(prefabPath))
                {
                    // No copy is made in this branch. The component on the creature itself becomes
                    // the instance and only gets its owner set.
                    m_cameraAttachmentInstance = gameObject.GetComponent<CameraAttachmentScript>();
                    if (m_cameraAttachmentInstance != null)
                    {
                        m_cameraAttachmentInstance.SetOwner(this);
                    }
                }
                else
                {
                    // The handle is kept in a field so the next call can dispose it through
                    // DisposeCameraAttachmentAssetHandle.
                    m_cameraAttachAssetHandle = AssetBundleUtil.GetAssetHandle<GameObject>(prefabPath, LoadPolicy.Block, false, true, DeleteMode.Delay);
                    if (m_cameraAttachAssetHandle != null)
                    {
                        var prefab = m_cameraAttachAssetHandle.GetAsset<GameObject>();

                        // If the loaded prefab has no CameraAttachmentScript, GetComponent returns
                        // null. CreateCameraAttachmentInstance then only removes the old instance
                        // and leaves the field null.
                        CreateCameraAttachmentInstance(prefab.GetComponent<CameraAttachmentScript>());
                    }
                }
            }
        }

        /// <summary>
        /// Returns null in two cases: Engine gives no path, or the handle could not be obtained.
        /// Callers must accept a null controller.
        /// </summary>
        private RuntimeAnimatorController GetAnimator(CreatureContentsReplacement replacement)
        {
            // Disposing the old handle before the new lookup means an empty path also releases the
            // previous animator asset.
            DisposeAnimatorAssetHandle();

            string prefabPath = Engine.Instance.GetAnimatorPrefabName(replacement, this);
            if (string.IsNullOrEmpty(prefabPath))
            {
                return null;
            }

            m_animatorAssetHandle = AssetBundleUtil.GetAssetHandle<RuntimeAnimatorController>(prefabPath, LoadPolicy.Block, false, true, DeleteMode.Delay);
            if (m_animatorAssetHandle == null)
            {
                return null;
            }
            return m_animatorAssetHandle.GetAsset<RuntimeAnimatorController>();
        }

        /// <summary>
        /// Unlike the camera and skill setup, this has no serialized prefab and no fallback to an
        /// existing component. The path from Engine alone decides whether an orb script exists.
        /// </summary>
        private void InitArchmageOrbScriptInstance(CreatureContentsReplacement replacement)
        {
            DisposeArchmageOrbScriptHandle();

            string prefabPath = Engine.Instance.GetArchmageOrbScriptPrefabName(replacement, this);
            if (string.IsNullOrEmpty(prefabPath))
            {
                m_archmageOrbScriptInstance = null;
            }
            else
            {
                m_archmageOrbScriptAssetHandle = AssetBundleUtil.GetAssetHandle<GameObject>(prefabPath, LoadPolicy.Block, false, true, DeleteMode.Delay);
                if (m_archmageOrbScriptAssetHandle != null)
                {
                    var prefab = m_archmageOrbScriptAssetHandle.GetAsset<GameObject>();
                    // CreateArchmageOrbScriptInstance instantiates its argument without a null
                    // check, so the prefab at this path is expected to carry an ArchmageOrbScript.
                    CreateArchmageOrbScriptInstance(prefab.GetComponent<ArchmageOrbScript>());
                }
            }
        }

        /// <summary>
        /// Uses the same priority as the camera attachment: serialized m_skillScript, then the
        /// Engine path, then a component on the game object. No owner is assigned on any of these
        /// routes.
        /// </summary>
        private void InitSkillScriptInstance(CreatureContentsReplacement replacement)
        {
            DisposeSkillScriptAssetHandle();

            if (m_skillScript != null)
            {
                // A serialized prefab wins even when Engine has a replacement path for this
                // creature.
                CreateSkillScriptInstance(m_skillScript);
            }
            else
            {
                string prefabPath = Engine.Instance.GetSkillScriptPrefabName(replacement, this);
                if (string.IsNullOrEmpty(prefabPath))
                {
                    // This route bypasses CreateSkillScriptInstance, so its missing-script error
                    // log never runs here even when GetComponent returns null.
                    m_skillScriptInstance = gameObject.GetComponent<CreatureSkillScript>();
                }
                else
                {
                    m_skillScriptAssetHandle = AssetBundleUtil.GetAssetHandle<GameObject>(prefabPath, LoadPolicy.Block, false, true, DeleteMode.Delay);
                    if (m_skillScriptAssetHandle != null)
                    {
                        var prefab = m_skillScriptAssetHandle.GetAsset<GameObject>();
                        CreateSkillScriptInstance(prefab.GetComponent<CreatureSkillScript>());
                    }
                }
            }
        }

        /// <summary>
        /// An existing GiveBirthScript on the game object takes priority over any replacement path.
        /// The path from Engine is consulted only when the creature has none.
        /// </summary>
        private void InitGiveBirthScriptInstance(CreatureContentsReplacement replacement)
        {
            DisposeGiveBirthAssetHandle();

            // Assigning here also resets m_giveBirthScript on every call, so a stale reference
            // from an earlier init is not carried over.
            m_giveBirthScript = gameObject.GetComponent<GiveBirthScript>();
            if (m_giveBirthScript != null)
            {
                return;
            }

            string prefabPath = Engine.Instance.GetGiveBirthPrefabName(replacement, this);
            if (string.IsNullOrEmpty(prefabPath))
            {
                m_giveBirthScript = gameObject.GetComponent<GiveBirthScript>();
            }
            else
            {
                m_giveBirthAssetHandle = AssetBundleUtil.GetAssetHandle<GameObject>(prefabPath, LoadPolicy.Block, false, true, DeleteMode.Delay);
                if (m_giveBirthAssetHandle != null)
                {
                    var prefab = m_giveBirthAssetHandle.GetAsset<GameObject>();
                    // CreateGiveBirthScriptInstance instantiates without a null check, so the
                    // prefab is expected to contain a GiveBirthScript.
                    CreateGiveBirthScriptInstance(prefab.GetComponent<GiveBirthScript>());
                }
            }
        }

        /// <summary>
        /// Replaces the motion effect instance. Passing null removes the current one and leaves the
        /// field null, and the owner is set only when an instance exists afterwards.
        /// </summary>
        private void CreateMotionEffectInstance(MotionEffectScript motionEffectPrefab)
        {
            if (m_motionEffectInstance != null)
            {
                UnityEngine.Object.Destroy(m_motionEffectInstance);
                m_motionEffectInstance = null;
            }

            if (motionEffectPrefab != null)
            {
                m_motionEffectInstance = (MotionEffectScript)UnityEngine.Object.Instantiate(motionEffectPrefab);
                // In Unity, assigning transform.parent keeps the world position. The local
                // position, rotation and scale are reset afterwards so the copy sits exactly at
                // the creature's origin, unrotated and at unit scale.
                m_motionEffectInstance.transform.parent = transform;
                m_motionEffectInstance.transform.localPosition = Vector3.zero;
                m_motionEffectInstance.transform.localRotation = Quaternion.identity;
                m_motionEffectInstance.transform.localScale = Vector3.one;
            }

            if (m_motionEffectInstance != null)
            {
                m_motionEffectInstance.SetOwner(this);
            }
        }

        /// <summary>
        /// Same replace pattern as the motion effect: destroy the old instance, copy the prefab if
        /// one is given, then give the copy this creature as owner.
        /// </summary>
        private void CreateMotionSoundInstance(MotionSoundScript motionSoundPrefab)
        {
            if (m_motionSoundInstance != null)
            {
                UnityEngine.Object.Destroy(m_motionSoundInstance);
                m_motionSoundInstance = null;
            }

            if (motionSoundPrefab != null)
            {
                m_motionSoundInstance = (MotionSoundScript)UnityEngine.Object.Instantiate(motionSoundPrefab);
                m_motionSoundInstance.transform.parent = transform;
                m_motionSoundInstance.transform.localPosition = Vector3.zero;
                m_motionSoundInstance.transform.localRotation = Quaternion.identity;
                m_motionSoundInstance.transform.localScale = Vector3.one;
            }

            if (m_motionSoundInstance != null)
            {
                m_motionSoundInstance.SetOwner(this);
            }
        }

        /// <summary>
        /// Same replace pattern for the camera attachment, including the owner assignment. A null
        /// prefab leaves the field null.
        /// </summary>
        private void CreateCameraAttachmentInstance(CameraAttachmentScript cameraAttachPrefab)
        {
            if (m_cameraAttachmentInstance != null)
            {
                UnityEngine.Object.Destroy(m_cameraAttachmentInstance);
                m_cameraAttachmentInstance = null;
            }

            if (cameraAttachPrefab != null)
            {
                m_cameraAttachmentInstance = (CameraAttachmentScript)UnityEngine.Object.Instantiate(cameraAttachPrefab);
                m_cameraAttachmentInstance.transform.parent = transform;
                m_cameraAttachmentInstance.transform.localPosition = Vector3.zero;
                m_cameraAttachmentInstance.transform.localRotation = Quaternion.identity;
                m_cameraAttachmentInstance.transform.localScale = Vector3.one;
            }

            if (m_cameraAttachmentInstance != null)
            {
                m_cameraAttachmentInstance.SetOwner(this);
            }
        }

        /// <summary>
        /// Expects a non-null prefab. Unlike the motion and camera versions there is no null guard
        /// before Instantiate and no owner assignment.
        /// </summary>
        private void CreateArchmageOrbScriptInstance(ArchmageOrbScript archmageOrbScriptPrefab)
        {
            if (m_archmageOrbScriptInstance != null)
            {
                UnityEngine.Object.Destroy(m_archmageOrbScriptInstance);
                m_archmageOrbScriptInstance = null;
            }

            m_archmageOrbScriptInstance = (ArchmageOrbScript)UnityEngine.Object.Instantiate(archmageOrbScriptPrefab);
            m_archmageOrbScriptInstance.transform.parent = transform;
            m_archmageOrbScriptInstance.transform.localPosition = Vector3.zero;
            m_archmageOrbScriptInstance.transform.localRotation = Quaternion.identity;
            m_archmageOrbScriptInstance.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Replaces the skill script instance. A null prefab ends with no skill script, and that is
        /// reported unless this creature type is allowed to go without one.
        /// </summary>
        private void CreateSkillScriptInstance(CreatureSkillScript skillScriptPrefab)
        {
            if (m_skillScriptInstance != null)
            {
                UnityEngine.Object.Destroy(m_skillScriptInstance);
                m_skillScriptInstance = null;
            }

            if (skillScriptPrefab != null)
            {
                m_skillScriptInstance = (CreatureSkillScript)UnityEngine.Object.Instantiate(skillScriptPrefab);
                m_skillScriptInstance.transform.parent = transform;
                m_skillScriptInstance.transform.localPosition = Vector3.zero;
                m_skillScriptInstance.transform.localRotation = Quaternion.identity;
                m_skillScriptInstance.transform.localScale = Vector3.one;
            }

            // VillageNPC and Statue creatures may run without a CreatureSkillScript. For any other
            // type, a missing one is logged with the object's name.
            if (m_skillScriptInstance == null
                && CreatureType != CreatureType.VillageNPC
                && CreatureType != CreatureType.Statue)
            {
                Debug.LogError("CreatureSkillScript is null : " + name);
            }
        }

        /// <summary>
        /// Expects a non-null prefab, like the orb version. The old GiveBirthScript is destroyed
        /// before the new copy is parented at the creature's origin.
        /// </summary>
        private void CreateGiveBirthScriptInstance(GiveBirthScript giveBirthScriptPrefab)
        {
            if (m_giveBirthScript != null)
            {
                UnityEngine.Object.Destroy(m_giveBirthScript);
                m_giveBirthScript = null;
            }

            m_giveBirthScript = (GiveBirthScript)UnityEngine.Object.Instantiate(giveBirthScriptPrefab);
            m_giveBirthScript.transform.parent = transform;
            m_giveBirthScript.transform.localPosition = Vector3.zero;
            m_giveBirthScript.transform.localRotation = Quaternion.identity;
            m_giveBirthScript.transform.localScale = Vector3.one;
        }



        /// <summary>
        /// Derives m_height and m_radius from the collider and does nothing when there is none.
        /// m_originalHeight always keeps the collider's raw height, even when the values are
        /// swapped below.
        /// </summary>
        private void CalcHeightAndRadius()
        {
            if (m_collider == null)
            {
                return;
            }

            // Without m_useColliderRadius, m_radius keeps whatever value it already had, and only
            // the height comes from the collider.
            if (m_useColliderRadius)
            {
                m_radius = m_collider.radius;
            }

            m_height = m_collider.height;
            m_originalHeight = m_collider.height;

            // When the collider's direction is not 1 and the creature is neither a Statue nor
            // flagged by m_isXAsis, height and radius trade places. For example, radius 0.5 and
            // height 3 give m_height 0.5 and, with m_useColliderRadius, m_radius 3.
            if (m_collider.direction != 1 && this.CreatureType != CreatureType.Statue && m_isXAsis == false)
            {
                if (m_useColliderRadius)
                {
                    m_radius = m_collider.height;
                }

                m_height = m_collider.radius;
            }
        }
        #endregion
      
        /// <summary>
        /// Each prefab argument is optional: a null one keeps the current instance. The resulting
        /// instances go to the animation manager together with the controller, so it always sees
        /// the instances that are live after the swap.
        /// </summary>
        public void ReplaceAnimatorRelatives(RuntimeAnimatorController animatorController, MotionEffectScript motionEffectPrefab, MotionSoundScript motionSoundPrefab, CreatureSkillScript skillScriptPrefab)
        {
            if (motionEffectPrefab != null)
            {
                CreateMotionEffectInstance(motionEffectPrefab);
            }

            if (motionSoundPrefab != null)
            {
                CreateMotionSoundInstance(motionSoundPrefab);
            }
            
            if (skillScriptPrefab != null)
            {
                CreateSkillScriptInstance(skillScriptPrefab);
            }

            // This runs after the instance replacements because it reads m_motionEffectInstance
            // and m_motionSoundInstance, which the calls above may have just replaced.
            m_animationManager.ReplaceAnimatorRelatives(animatorController, m_motionEffectInstance, m_motionSoundInstance);
        }

        #region PathAgent

        /// <summary>
        /// A mockup gets a fresh default mapping on each read. Any other creature reads it from
        /// m_skillScriptInstance, which must be set by then.
        /// </summary>
        public AttackTable.ButtonMapping ButtonMapping
        {
            get
            {
                if (IsMockup)
                    return new AttackTable.ButtonMapping();
                return m_skillScriptInstance.m_buttonMapping;
            }
        }

        /// <summary>
        /// Same mockup rule as ButtonMapping. For a real creature, CooltimeManager construction in
        /// InitCreature depends on this getter.
        /// </summary>
        public CoolTime CoolTime
        {
            get
            {
                if (IsMockup)
                    return new CoolTime();
                return m_skillScriptInstance.m_coolTime;
            }
        }

        #endregion

        /// <summary>
        /// Takes a lock handle and then sets the culling mode from the locker's IsLocked state
        /// rather than forcing it on, so the mode always follows the locker. The caller keeps the
        /// handle to release it through UnLockAlwaysAnimation.
        /// </summary>
        public Handle LockAlwaysAnimation()
        {
            Handle handle = m_alwaysAnimationLocker.Lock();
            AlwaysAnimation(m_alwaysAnimationLocker.IsLocked);
            return handle;
        }

        /// <summary>
        /// A delay of zero or less unlocks at once. A positive delay waits in a coroutine, but only
        /// while the object is active, because Unity cannot start a coroutine on an inactive game
        /// object. In that case the unlock happens immediately instead.
        /// </summary>
        public void UnLockAlwaysAnimation(Handle handle, float delay = 0f)
        {
            if (delay <= 0f)
            {
                m_alwaysAnimationLocker.Unlock(handle);
                AlwaysAnimation(m_alwaysAnimationLocker.IsLocked);
            }
            else
            {
                if (gameObject.activeSelf == true && gameObject.activeInHierarchy == true)
                {
                    StartCoroutine(CoUnLockAlwaysAnimation(handle, delay));
                }
                else
                {
                    m_alwaysAnimationLocker.Unlock(handle);
                    AlwaysAnimation(m_alwaysAnimationLocker.IsLocked);
                }
            }
        }

        /// <summary>
        /// After the wait it performs the same unlock-and-refresh steps as the immediate path in
        /// UnLockAlwaysAnimation.
        /// </summary>
        public IEnumerator CoUnLockAlwaysAnimation(Handle handle, float delay)
        {
            yield return new WaitForSeconds(delay);

            m_alwaysAnimationLocker.Unlock(handle);
            AlwaysAnimation(m_alwaysAnimationLocker.IsLocked);
        }

        /// <summary>
        /// Looks up the Animator on every call, so the creature's game object must have one.
        /// BasedOnRenderers lets Unity skip animation updates while the renderers are not visible,
        /// and AlwaysAnimate keeps them running.
        /// </summary>
        private void AlwaysAnimation(bool alwaysAnimation)
        {
            var animator = gameObject.GetComponent<Animator>();
            if (alwaysAnimation == true)
            {
                animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
            }
            else
            {
                animator.cullingMode = AnimatorCullingMode.BasedOnRenderers;
            }
        }

        /// <summary>
        /// Passing true forces renderer-based culling whatever locks are held. Passing false
        /// restores the mode the locker's current state calls for.
        /// </summary>
        private void ForceAnimationCulling(bool culling)
        {
            if (culling == true)
            {
                AlwaysAnimation(false);
            }
            else
            {
                AlwaysAnimation(m_alwaysAnimationLocker.IsLocked);
            }
        }

        /// <summary>
        /// Groups the WeaponTrailEmitter components by their WeaponBone and builds one
        /// WeaponTrailDrawer per bone type. For example, two emitters on one bone and one on
        /// another yield two drawers, the first one receiving both emitters.
        /// </summary>
        private void CreateTrailDrawer()
        {
            var trailEmitterComponents = gameObject.GetComponents<Assets.Script.Engine.WeaponTrail.WeaponTrailEmitter>();

            var weaponTrailEmitterComponents = new Dictionary<WeaponBoneType, List<Assets.Script.Engine.WeaponTrail.WeaponTrailEmitter>>();

            foreach (var trailEmitterComponent in trailEmitterComponents)
            {
                var boneType = trailEmitterComponent.WeaponBone;

                List<Assets.Script.Engine.WeaponTrail.WeaponTrailEmitter> weaponTrailEmitterList;
                // The list is created the first time a bone type appears and reused after that, so
                // emitters sharing a bone end up in one list.
                if (!weaponTrailEmitterComponents.TryGetValue(boneType, out weaponTrailEmitterList))
                {
                    weaponTrailEmitterList = new List<Assets.Script.Engine.WeaponTrail.WeaponTrailEmitter>();
                    weaponTrailEmitterComponents.Add(boneType, weaponTrailEmitterList);
                }

                weaponTrailEmitterList.Add(trailEmitterComponent);
            }

            foreach (var trailEmitters in weaponTrailEmitterComponents)
            {
                var trailDrawer = new WeaponTrailDrawer(trailEmitters.Value);

                m_weaponTrailDrawers.Add(trailEmitters.Key, trailDrawer);
            }
        }

        /// <summary>
        /// Only acts on VillageNPC creatures and returns at once for any other type. The NPC is set
        /// up as a friendly, controlled, invincible creature at level zero with no HP bar, standing
        /// still.
        /// </summary>
        public void InitVillageNpc()
        {
            if (m_creatureType != CreatureType.VillageNPC)
            {
                return;
            }

            Name = NameTable.GetFullName(m_nameID);
            NickName = NameTable.GetNickName(m_nameID);
            CreatePostponeAlwaysAnimation();
            ResetDust();
            AttachCreatureDecal();
            IsMySelf = false;
            IsMyTeam = true;
            IsUnderMyControl = true;
            // Village NPCs get the null versions of the option, item effect, mask and command
            // skill managers instead of the full managers InitCreature builds for MyPlayer.
            InitNullManagers();

            m_stat.Init(this, Level.Zero, Exp.Zero);
            HasHpBar = false;
            if (m_markScript != null)
            {
                m_markScript.Create();
            }
            if (m_eventScript != null)
            {
                m_eventScript.OnInit(this);
            }
            if (m_buffEventScript != null)
            {
                m_buffEventScript.OnInit(this);
            }

            SetWalkableMask();
            // Set after SetWalkableMask and before Stand, so the NPC is already invincible when it
            // takes its standing pose.
            m_invincible = true;
            Stand();

            ChangeLimitLightQuality(CreatureShaderUtil.LightQuality.OnePixelLight);
        }

        /// <summary>
        /// Replaces exactly five managers with null versions. Other managers, such as item option,
        /// skill growth and pet, are left as they are.
        /// </summary>
        private void InitNullManagers()
        {
            m_optionManager = new NullOptionManager();
            m_itemEffectManager = new NullItemEffectManager();
            m_hitMaskCondition = new NullMaskCondition();
            m_dealMaskCondition = new NullMaskCondition();
            m_commandSkillManager = new NullCommandSkillManager();
        }

        /// <summary>
        /// Fills in a creature from server-side CreatureInfo and the caller's flags. The order
        /// matters: identity and the child and parent fields are set before SetElementalValue reads
        /// them. The kill-count rules change max HP before FillHpToMax. The shield is computed from
        /// the HP that the fill produces.
        /// </summary>
        public void InitCreature(CreatureInfo creatureInfo, bool isUnderMyControl, bool isMySelf, bool isMyTeam, bool addToRepository = true, CreatureShaderUtil.LightQuality higherLightQuality = CreatureShaderUtil.LightQuality.OnePixelLight,
            bool hasToShowDisappearEffect = true, bool isShowWindowCreature = false, bool isChild = false, int parentNetID = -1, GameObject characterLight = null, bool adjustPlayerItemOption = true, KillChildrenOption whenParentDie = KillChildrenOption.None, bool noPet = false)
        {
            m_creatureInfo = creatureInfo;
            CanChangeRaidTarget = true;
            IsDead = false;
            IsDeepSleep = false;

            // When the creature stands on a usable NavMesh, it is snapped to a valid point, and
            // that point is also kept as StartPosition. Otherwise the current position is kept
            // unchanged.
            if (IsOnValidNavMesh())
            {
                var validPos = GetValidPosition(Position);
                this.Position = validPos;
                StartPosition = validPos;
            }
            else
            {
                StartPosition = Position;
            }

            if (!IsMockup)
            {
                m_animationManager.Init();
            }
            if (!IsMockup)
            {
                CrossFadeOffOnce();
            }

            // The user ID is applied only to creatures not under local control.
            if (isUnderMyControl == false)
            {
                SetUserID(creatureInfo.UserID);
            }

            IsMySelf = isMySelf;
            IsMyTeam = isMyTeam;

            IsChild = isChild;
            // The default parentNetID of -1 is wrapped as a NetID like any other value.
            m_parentNetID = new NetID(parentNetID);
            m_isShowWindowCreature = isShowWindowCreature;
            WhenParentDie = whenParentDie;

            IsUnderMyControl = isUnderMyControl;
            m_hasToShowDisappearEffect = hasToShowDisappearEffect;
            m_creatureType = creatureInfo.CreatureType;
            this.Name = creatureInfo.CreatureName;
            NickName = NameTable.GetNickName(m_nameID);
            RealName = NameTable.Get(m_nameID);
            m_netID = creatureInfo.NetID.RawValue;
            m_levelOptionManager = new LevelOptionManager(this);
            m_stat.Init(this, creatureInfo.Level, creatureInfo.Exp);
            EquippedTitle = creatureInfo.EquippedTitle;
            RoyalRank = creatureInfo.RoyalRank;
            GuildName = creatureInfo.GuildName;
            GuildMarkInfo = creatureInfo.GuildEmblemMiniInfo;
            m_addToRepository = addToRepository;

            // No decal is attached while the creature is still spawn-climbing.
            if (m_isSpawnClimbing == false)
            {
                AttachCreatureDecal();
            }
            
            m_optionBuffContainer = new OptionBuffContainer(this);
            // Only MyPlayer gets full managers. The kingdom stone, title, royal rank and sealed
            // book managers all feed the single m_optionManager, and each is refreshed from the
            // matching CreatureInfo data right away.
            if (CreatureType == CreatureType.MyPlayer)
            {
                m_optionManager = new OptionManager(this);
                if (!IsMockup)
                {
                    m_itemEffectManager = new ItemEffectManager(this);
                }

                // With adjustPlayerItemOption false, m_itemOptionManager is not created here and
                // keeps its previous value.
                if (adjustPlayerItemOption == true)
                {
                    m_itemOptionManager = new ItemOptionManager(this);
                }
                m_skillGrownManager = new SkillGrownManager(this, m_optionManager, creatureInfo);
                m_skillMasteryManager = new SkillMasteryManager(this, m_optionManager);
                m_skillMasteryManager.Set(creatureInfo.SkillMasteryInfos, creatureInfo.CurrentSkillMastery);
                m_hitMaskCondition = new MaskCondition();
                m_dealMaskCondition = new MaskCondition();
                m_commandSkillManager = new CommandSkillManager(this);
                m_kingdomStoneOptionManager = new KingdomStoneOptionManager(m_optionManager);
                m_kingdomStoneOptionManager.Refresh(creatureInfo.KingdomStoneLevelInfos);
                m_titleOptiomManager = new TitleOptionManager(m_optionManager);
                m_titleOptiomManager.Refresh(creatureInfo.EquippedTitle);
                m_royalRankOptionManaer = new RoyalRankOptionManager(m_optionManager);
                m_royalRankOptionManaer.Refresh(creatureInfo.RoyalRank);
                m_sealedBookOptionManager = new SealedBookOptionManager(m_optionManager);
                m_sealedBookOptionManager.Refresh(creatureInfo.SealedBookInfos);

                m_petManager = new PetManager(this);
                if (!IsMockup)
                {
                    // Reads the CoolTime property, which comes from m_skillScriptInstance, so a
                    // non-mockup MyPlayer needs its skill script before this point.
                    m_cooltimeManager = new Assets.Script.Logic.CooltimeManager(CoolTime, Stat);
                }
                InitEquipItems(noPet);
            }
            else
            {
                // Every other creature type gets null managers plus a CoreTargetingEffectManager.
                InitNullManagers();
                m_coreTargetingEffectManager = new CoreTargetingEffectManager(this);
            }            

            // The groggy target finder exists only for the local player's own creature, and not
            // for the display copy in the show window.
            if (isShowWindowCreature == false && IsMySelf == true)
            {
                GroggyTargetFinder = new GroggyTargetFinder(this);
            }

            ApplyMonsterHitRate();
            ElementalType = creatureInfo.ElementalType;
            SetElementalValue(creatureInfo);

            CheatStat();

            if (!IsMockup)
            {
                ChangeLimitLightQuality(higherLightQuality);
            }

            if (!IsMockup && m_markScript != null)
            {
                m_markScript.Create();
            }

            // With addToRepository true but no repository on Engine, registration is silently
            // skipped.
            if (addToRepository == true)
            {
                if (Engine.Instance.CreatureRepository != null)
                {
                    Engine.Instance.CreatureRepository.Add(this);
                }
            }

            if (!IsMockup)
            {
                ResetDust();
                CreatePostponeAlwaysAnimation();
            }

            // Only monster types that are not children get monster-way walking.
            m_monsterWayWalkable = CreatureTypeHelper.IsMonsterType(CreatureType) && !isChild;

            if (!IsMockup)
            {
                SetWalkableMask();
            }

            if (m_eventScript != null)
            {
                m_eventScript.OnInit(this);
            }
            if (m_buffEventScript != null)
            {
                m_buffEventScript.OnInit(this);
            }

            // Outside the show window, the creature is hidden completely at ByCasting priority
            // unless the repository's CheckCasting returns true, in which case hiding at that
            // priority is cleared.
            if (Engine.Instance.CreatureRepository != null && isShowWindowCreature == false)
            {
                bool isCasting = Engine.Instance.CreatureRepository.CheckCasting(this);
                CreatureHide hide = isCasting == true ? CreatureHide.None : CreatureHide.All;
                Hide(hide, CreatureHidePriority.ByCasting);
            }
            
            if (!IsMockup)
            {
                EnableAvoidance(true);
            }

            // Int32.MaxValue is the default, meaning no damage cap from this method. The
            // kill-count modes below may lower it.
            m_maxDamageValue = Int32.MaxValue;
            if (m_killByCount > 0)
            {
                switch (m_killByCountType)
                {
                    // Against an enemy, max HP becomes the main player's total offence times
                    // m_killByCount, adjusted by the elemental value. For example, offence 1000
                    // and a count of 3 give 3000 before that adjustment. Math.Max keeps max HP at
                    // 1 or more.
                    case KillByCountType.Equal:
                        if (!Util.IsNull(Engine.Instance.MainPlayer) && isMyTeam == false)
                        {
                            var me = Engine.Instance.MainPlayer;
                            int damage = me.Stat.TotalOffence.Int * m_killByCount;
                            ApplyElementalValue(me, ref damage);
                            Stat.TotalDefence.StackIntOverlap(0);
                            Stat.m_maxHp = Math.Max(1, damage);
                        }
                        break;
                    case KillByCountType.AtLeast:
                        // Caps the damage from one hit at max HP divided by the count, truncated
                        // and never below 1. For example, 1000 HP and a count of 3 give a cap of
                        // 333.
                        m_maxDamageValue = (int)Math.Max(1, ((float)Stat.m_maxHp / (float)m_killByCount));
                        break;
                    case KillByCountType.None:
                        break;
                }
            }

            // Max HP is widened to long before the multiplication. For example, 200000 HP at 30
            // percent gives a groggy maximum of 60000, and an initial factor of 0.5 then gives a
            // starting value of 30000.
            if (m_useGroggyValue == true)
            {
                long maxHp = Stat.TotalMaxHp.Int;
                m_groggyMaxValue = (int)((maxHp * m_maxGroggyValuePercent) / 100);
                m_groggyValue = (int)(m_groggyMaxValue * m_groggyInitValue);
            }

            // Statue positions are resolved to valid points once here. Null entries are skipped,
            // and an empty or missing array leaves m_statueValidPositions unchanged.
            if (CreatureType == CreatureType.Statue)
            {
                if (m_statuePositions != null
                    && m_statuePositions.Length != 0)
                {
                    m_statueValidPositions = new List<Vector3>();

                    for (int i = 0; i < m_statuePositions.Length; ++i)
                    {
                         if (m_statuePositions[i] == null)
                         {
                             continue;
                         }

                        m_statueValidPositions.Add(GetValidPosition(m_statuePositions[i].transform.position));
                    }
                }
            }
            
            // Runs after the kill-count rules, so HP starts at the adjusted maximum rather than
            // the table value.
            FillHpToMax();

            // The shield is a fraction of the HP just filled, truncated to int. For example, a
            // rate of 0.2 with 5000 HP gives a 1000 shield.
            m_shieldHp = new ServerLibrary.Packets.Hp((int)(m_shieldHpRate * this.Hp.RawValue));

            if (!IsMockup && characterLight != null)
            {
                // The light is instantiated without a parent. Its height is taken from the
                // prefab's local y position so it can be reapplied relative to the creature.
                m_characterLight = GameObject.Instantiate(characterLight) as GameObject;
                m_characterLightHeight = characterLight.transform.localPosition.y;
            }
   
            if (m_selfDestoryScript != null)
            {
                m_selfDestoryScript.Init(this);
            }
            if (!IsMockup)
            {
                CreateEternalEffect();
                CreateExtraEternalEffect();
            }

            // A fresh set on each init, so attackers recorded in an earlier life do not carry
            // over.
            ElectricShockAttacker = new HashSet<NetID>();

            // Child creatures never get a walking manager. In Defence combat every other creature
            // gets one. In Exploration combat one is made only when NavMesh.SamplePosition finds a
            // point within 0.2 units in area mask 8.
            if (IsChild == false)
            {
                switch (Engine.Instance.CombatType)
                {
                    case CombatType.Defence:
                        {
                            m_defenceMonsterWalkingManager = new DefenceMonsterWalkingManager(this);
                        }
                        break;
                    case CombatType.Exploration:
                        {
                            NavMeshHit hit;
                            if (NavMesh.SamplePosition(Position, out hit, 0.2f, 8))
                            {
                                m_defenceMonsterWalkingManager = new DefenceMonsterWalkingManager(this);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            // Timed options from the server are applied only to creatures other than the local
            // player's own. Guild buff entries are dropped when the current combat type does not
            // allow guild buffs.
            if (isMySelf == false && creatureInfo.TimeOptionInfos != null)
            {
                foreach (var item in creatureInfo.TimeOptionInfos)
                {
                    if (item.TimeOptionStamp == TimeOptionStamp.GuildBuff &&
                        CombatTypeHelper.CanApplyGuildBuff(Engine.Instance.CombatType) == false)
                    {
                        continue;
                    }

                    var value = new OptionValue(item.OptionType, item.OptionValue);

                    OptionApply.ApplyOption(this, value);
                }
            }

            // The starting condition buffs are applied in a coroutine, so they land after this
            // method returns rather than during it.
            StartCoroutine(ApplyStartConditionBuff());
        }

        /// <summary>
        /// Gives monster types an IncHitRate_Percent start option from the DataManager rate for
        /// their tier, multiplied by 100, so a rate of 0.05 becomes 5. Non-monster types return at
        /// once. A monster type not listed here gets no option.
        /// </summary>
        private void ApplyMonsterHitRate()
        {
            if (CreatureTypeHelper.IsMonsterType(this.CreatureType) == false)
            {
                return;
            }

            OptionValue monsterRate = null;
            if (this.CreatureType == CreatureType.Monster)
            {
                monsterRate = new OptionValue(OptionType.IncHitRate_Percent, Engine.Instance.DataManager.m_monsterHitRatePercent * 100);
            }
            if (this.CreatureType == CreatureType.SemiBossMonster)
            {
                monsterRate = new OptionValue(OptionType.IncHitRate_Percent, Engine.Instance.DataManager.m_semiBossMonsterHitRatePercent * 100);
            }
            if (this.CreatureType == CreatureType.BossMonster)
            {
                monsterRate = new OptionValue(OptionType.IncHitRate_Percent, Engine.Instance.DataManager.m_bossMonsterHitRatePercent * 100);
            }
            if (this.CreatureType == CreatureType.ChapterBossMonster)
            {
                monsterRate = new OptionValue(OptionType.IncHitRate_Percent, Engine.Instance.DataManager.m_chapterBossMonsterHitRatePercent * 100);
            }
            if (this.CreatureType == CreatureType.RaidBossMonster)
            {
                monsterRate = new OptionValue(OptionType.IncHitRate_Percent, Engine.Instance.DataManager.m_raidBossMonsterHitRatePercent * 100);
            }

            if (monsterRate != null)
            {
                OptionApply.ApplyStartOption(this, monsterRate);
            }
        }

        private void CheatStat()
        {
        }

        /// <summary>
        /// Decides the three elemental values. Infinity Tower zeroes them all. A child copies its
        /// parent's values through the repository, so the parent must be registered. Other
        /// non-player creatures sum their levels, and MyPlayer is computed through ElementalTable.
        /// </summary>
        private void SetElementalValue(CreatureInfo creatureInfo)
        {
            if (Engine.Instance.CombatType == CombatType.InfinityTower)
            {
                FireElementalValue = 0;
                WaterElementalValue = 0;
                WoodElementalValue = 0;
                return;
            }

            if (IsChild == true)
            {
                FireElementalValue = Engine.Instance.CreatureRepository.Get(ParentNetID).FireElementalValue;
                WaterElementalValue = Engine.Instance.CreatureRepository.Get(ParentNetID).WaterElementalValue;
                WoodElementalValue = Engine.Instance.CreatureRepository.Get(ParentNetID).WoodElementalValue;
            }
            else if (CreatureType != CreatureType.MyPlayer)                
            {
                FireElementalValue = 0;
                WaterElementalValue = 0;
                WoodElementalValue = 0;
                if (creatureInfo.ElementalInfos != null)
                {
                    foreach (ElementalInfo item in creatureInfo.ElementalInfos)
                    {
                        if (creatureInfo.ElementalInfos != null)
                        {
                            foreach (var itemLevel in item.ElementalLevelInfos)
                            {
                                FireElementalValue += itemLevel.Level;
                                WaterElementalValue += itemLevel.Level;
                                WoodElementalValue += itemLevel.Level;
                            }
                        }

                    }
                }
                // The table option is applied after the sums are complete, so it sees the final
                // values for this creature.
                ElementalTable.ApplyElementalOption(this);
            }
            else
            {
                ElementalTable.CalculateElementalValue(creatureInfo, this);
            }
        }
    }
}
