/*
 * Holds the Inspector configuration and runtime state of a creature component, including spawn,
 * groggy, raid, death, movement, bone, linked-prefab and miscellaneous settings. WhenAttribute
 * ties many fields to a controlling flag or creature type. The code that runs here covers a few
 * areas: death presentation, where PlayDieCameraAnimation runs the boss clear sound, slow motion
 * and a randomly chosen die camera clip in that order; invincibility, which combines a plain flag
 * with lockers whose handles go out through LockInvincible and come back through UnlockInvincible;
 * the fall check; and hiding passed on to a CreatureHider. RespawnCount reads and writes the
 * creature repository instead of its own field while the engine is in Exploration combat.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine.AI;
using Assets.Script.Logic;
using Assets.Script.Engine.Effect;
using ServerLibrary.Packets;
using SafeString = System.String;
using Assets.Script.Engine.Option;
using Assets.Script.Engine.WeaponTrail;
using ServerLibrary.Packets.Guild;

using CreatureInfo = ServerLibrary.Packets.CreatureInfo;
using Random = UnityEngine.Random;

namespace Assets.Script.Engine
{
    public sealed partial class CreatureScript : NetIDScript, IMotionEffectOwner, IMotionSoundOwner, ITransform, IPathAgent, ITarget
    {
        public int m_nameID;
        public int m_classID;
        public int m_levelTableID;
        public int m_explorationCreatureID;
        public CreatureType m_creatureType;
        public bool m_hasHpBar = true;
        [HeaderAttribute("--------- Look & UI ---------")]
        public bool m_hasNameMark = false;
        public bool m_hasHpGauge = false;
        public CreatureDefeatAction m_defeatAction;
        public bool m_grayToDead = true;
        /// <summary>
        /// WhenAttribute makes this field and m_grayTime depend on m_grayToDead being true, but the
        /// GrayWaitTime and GrayTime getters return them whatever that flag is, so callers that
        /// respect the flag must check GrayToDead first.
        /// </summary>
        [WhenAttribute("m_grayToDead", true)]
        public float m_grayWaitTime;
        [WhenAttribute("m_grayToDead", true)]
        public float m_grayTime = 0.5f;
        public bool m_disableBloodEffect = false;
        public bool m_disableEternalEffect = false;
        public bool m_disableExtraEternalEffect = false;
        public bool m_disableBloodEffectDead = false;

        public bool GrayToDead
        {
            get { return m_grayToDead; }
        }

        public float GrayWaitTime
        {
            get { return m_grayWaitTime; }
        }

        public float GrayTime
        {
            get { return m_grayTime; }
        }

        /// <summary>
        /// Private but serialized, so it is set in the Inspector and exposed only through the
        /// read-only Stat property, which hands out the same reference rather than a copy.
        /// </summary>
        [SerializeField]
        private CreatureStat m_stat;
        public CreatureStat Stat { get { return m_stat; } }

        public bool m_showDamageOnHitPosition = false;
        public float m_raidTargetChangeTime = 10.0f;

        public GameObject m_shadowDecalPrefab;
        public bool m_noShadow = false;
        /// <summary>
        /// This WhenAttribute form passes the enum type together with the Player value cast to int;
        /// the bone fields further down pass only the int.
        /// </summary>
        [WhenAttribute("m_creatureType", typeof(CreatureType), (int)CreatureType.Player)]
        public bool m_showPartyIcon = false;

        // ----------------------- AI -----------------------
        [HeaderAttribute("--------- AI ---------")]
        public bool m_pauseAI = false;
        public int m_aiTableID;
        public NormalCombatAIType m_combatAIType;
        public float m_AIPCEogeuroRange;
        public bool m_keepMasterPositionOffset;
        [WhenAttribute("m_keepMasterPositionOffset", true)]
        public Vector3 m_masterPositionOffset;

        // ----------------------- Spawn -----------------------
        // 1. Camera
        public bool m_spawnCameraEnableCharacterMark = true;
        public bool m_spawnCameraEnableCharacterSpeechBubble = true;

        // 2. Environment
        public MapLevel[] m_spawnPassLevels;

        // 3. Repository
        [HeaderAttribute("--------- Spawn ---------")]
        public int m_spawnPercent = 100;

        // 4. State
        public bool m_isSpawnClimbing = false;
        [WhenAttribute("m_isSpawnClimbing", true)]
        public float m_alignVerticalOffset;

        /// <summary>
        /// The spawn animation fields under WhenAttribute for m_isSpawnClimbing split into two
        /// sets: the stand and spawn animation types, user-defined animations and m_spawnTransform
        /// apply when not climbing, while m_alignVerticalOffset and m_climbingSpawnInfo apply when
        /// climbing.
        /// </summary>
        [WhenAttribute("m_isSpawnClimbing", false)]
        public SpawnAnimType m_spawnAnimType;
        [WhenAttribute("m_isSpawnClimbing", false)]
        public SpawnAnimType m_spawnStandAnimType = SpawnAnimType.stand;
        public float m_spawnAnimTime = 0.0f;
        /// <summary>
        /// Exposed unchanged through the SpawnDeley property.
        /// </summary>
        public float m_spawnDelay = 0.0f;
        public bool m_isSpawnInvincible = false;
        public Turn m_spawnNavMeshAgent;

        //5. Camera : Animation
        public AnimationClip[] m_spawnCameraAnimationClip;
        public float m_spawnCameraInterpolationTime;
        public bool m_spawnCameraChangeFog = false;
        [WhenAttribute("m_spawnCameraChangeFog", true)]
        public float m_spawnCameraFogStart = 10.0f;
        [WhenAttribute("m_spawnCameraChangeFog", true)]
        public float m_spawnCameraFogEnd = 20.0f;
        public bool m_spawnCameraHideWeatherEffect = false;
        
        public bool m_enableSpawnCameraLight = false;
        /// <summary>
        /// This field and m_applySpawnCameraLightToBg only apply when m_enableSpawnCameraLight is
        /// set.
        /// </summary>
        [WhenAttribute("m_enableSpawnCameraLight", true)]
        public float m_spawnCameraLightIntensity = 1.0f;
        [WhenAttribute("m_enableSpawnCameraLight", true)]
        public bool m_applySpawnCameraLightToBg = false;
        public bool m_canSkipSpawnCamera = false;
        public float m_skipSpawnCameraDelay;

        public CameraAnimationCasting m_spawnCameraCasting = CameraAnimationCasting.OnlyLeadingActor;

        public bool m_fixSpawnRotation;

        [WhenAttribute("m_isSpawnClimbing", false)]
        public string[] m_userDefineSpawnAnimations;
        [WhenAttribute("m_isSpawnClimbing", true)]
        public AttackTable.ClimbingSpawnInfo m_climbingSpawnInfo;

        [WhenAttribute("m_isSpawnClimbing", false)]
        public DummyTargetScript m_spawnTransform;

        public bool m_restoreTransformAfterSpawn;

        [HeaderAttribute("Deprecated : Use SpawnPositionOption Instead")]
        public bool m_spawnNearByPlayer = false;
        /// <summary>
        /// Its header marks m_spawnNearByPlayer as the older setting, so new spawn placement goes
        /// in this option object.
        /// </summary>
        public SpawnPositionOption m_spawnPositionOption;

        public Vector3 m_spawnOffset;
        /// <summary>
        /// m_spawnOffset and this flag go together with m_nearSpawnTarget, which is a scene
        /// Transform reference rather than a prefab.
        /// </summary>
        public bool m_offsetIgnoreSpawnDelay;
        public Transform m_nearSpawnTarget;

        // ----------------------- Groggy -----------------------
        // 1. Raid
        [HeaderAttribute("--------- Groggy ---------")]
        public float m_groggyTime;
        public float m_groggyDownGroundTime;
        // 2. Repository
        public int m_maxGroggyValuePercent = 20;
        public float m_groggyInitValue = 0.2f;
        public int m_groggy2RegistCount = 20;
        public int m_extraGroggyPercentManValue;
        public int m_extraGroggyDownPercentManValue;
        [HeaderAttribute("DecreasePercentA + 인원수xDecreasePercentB")]
        public int m_decreasePercent = 5;
        public float m_groggyGaugeRefillDelay = 3.0f;
        public float m_groggyRefillPercentPerSecond = 1.0f;
        public GroggyInfo m_groggyInfo;
        // 3. Skill
        public float m_groggySkillSuccessDelay = 3.0f;
        public float m_groggySkillFailDelay = 3.0f;
        public float m_groggySkillSuccessGroundTime = 6.0f;

        [HeaderAttribute("--------- Raid ---------")]
        public bool m_useGroggyValue;
        public float m_groggyPossibleDistanceOffset = 0.0f;
        public bool m_raidCounterAttackEnabled = false;
        public int m_raidCounterAttackPercent;

        // ----------------------- Die -----------------------
        [HeaderAttribute("--------- Die ---------")]
        public bool m_remainDeadBody;
        public bool m_dieSlowMotion;
        /// <summary>
        /// The die camera fields from here on apply only when m_dieSlowMotion is true, which
        /// matches PlayDieCameraAnimation returning before it reads them when that flag is false.
        /// </summary>
        [WhenAttribute("m_dieSlowMotion", true)]
        public bool m_dieSlowMotionMultiPlay;
        [WhenAttribute("m_dieSlowMotion", true)]
        public float m_dieSlowScale = 0.2f;
        [WhenAttribute("m_dieSlowMotion", true)]
        public float m_dieSlowTime = 1.5f;
        [WhenAttribute("m_dieSlowMotion", true)]
        public float m_dieSlowFadeoutTime;
        [WhenAttribute("m_dieSlowMotion", true)]
        public AnimationClip[] m_dieCameraAnimationClip;
        [WhenAttribute("m_dieSlowMotion", true)]
        public float m_dieCameraInterpolationTime;
        [WhenAttribute("m_dieSlowMotion", true)]
        public bool m_dieCameraFromPlayer = true;
        [WhenAttribute("m_dieSlowMotion", true)]
        public bool m_dieCameraStopUserControl;
        [WhenAttribute("m_dieSlowMotion", true)]
        public bool m_dieCameraStopBattle = false;
        [WhenAttribute("m_dieSlowMotion", true)]
        public bool m_dieCameraNoDamage = false;
        [WhenAttribute("m_dieSlowMotion", true)]
        public bool m_dieCameraEnabledCharacterMarke;
        /// <summary>
        /// The default of -1 is passed unchanged to SetCameraAnimation as the target follow time.
        /// </summary>
        [WhenAttribute("m_dieSlowMotion", true)]
        public float m_dieCameraTargetFollowTime = -1.0f;
        [WhenAttribute("m_dieSlowMotion", true)]
        public bool m_dieCameraHideUI = false;
        public bool m_vibrateWhenDie;

        public DummyTargetScript m_dieTransform;

        // ----------------------- Move -----------------------
        [HeaderAttribute("--------- Move ---------")]
        public bool m_moveByPush = false;
        /// <summary>
        /// Walk, run and retreat speeds only apply when m_moveByPush is set; the turn RPMs only
        /// apply when m_hasTurn is set, and both default to 0.
        /// </summary>
        [WhenAttribute("m_moveByPush", true)]
        public float m_walkSpeed;
        [WhenAttribute("m_moveByPush", true)]
        public float m_runSpeed;
        [WhenAttribute("m_moveByPush", true)]
        public float m_retreatSpeed;
        public bool m_hasTurn = false;
        [WhenAttribute("m_hasTurn", true)]
        public float m_turnRpmRun = 0.0f;
        [WhenAttribute("m_hasTurn", true)]
        public float m_turnRpmWalk = 0.0f;

        public bool m_lockPosition = false;
        public bool m_lockRotation = false;

        // ----------------------- Special Deal -----------------------
        [HeaderAttribute("--------- Special Deal ---------")]
        public AttackTable.Deal[] m_dealsWhenSpawn;
        /// <summary>
        /// Deal arrays fired on revive and on a failed second groggy stage; the spawn deals are
        /// exposed through DealsWhenSpawn.
        /// </summary>
        public AttackTable.Deal[] m_dealsWhenRevive;
        public AttackTable.Deal[] m_dealsWhenGroggy2Fail;

        public bool m_useRnningDeal;
        [WhenAttribute("m_useRnningDeal", true)]
        public AttackTable.Deal m_runningDeal;

        // ----------------------- Bone Setting -----------------------

        [HeaderAttribute("--------- Bone Setting ---------")]
        public WeaponBoneInfo m_weaponBoneInfo1;
        public WeaponBoneInfo m_weaponBoneInfo2;

        /// <summary>
        /// These neck and spine bone settings apply only to Player creatures. The base angle and
        /// rotate angle are authored values, and m_neckRotateY and m_neckInterpolateRotateY hold
        /// the runtime state.
        /// </summary>
        [WhenAttribute("m_creatureType", (int)CreatureType.Player)]
        public Transform m_neckTransform;
        [WhenAttribute("m_creatureType", (int)CreatureType.Player)]
        public Transform m_spineTransform;

        [WhenAttribute("m_creatureType", (int)CreatureType.Player)]
        public float m_baseNeckRotateY;
        [WhenAttribute("m_creatureType", (int)CreatureType.Player)]
        public float m_neckRotateYAngle;
        private float m_neckRotateY;
        private float m_neckInterpolateRotateY;

        // ----------------------- Linked Prefabs -----------------------

        [HeaderAttribute("--------- Linked Prefabs ---------")]
        public MotionEffectScript m_motionEffectPrefab;
        /// <summary>
        /// Each linked prefab field has a private instance field next to it. The prefab is the
        /// authored asset and the instance is the live copy the creature uses, so code must read
        /// the instance fields, not the prefabs.
        /// </summary>
        private MotionEffectScript m_motionEffectInstance;
        public MotionSoundScript m_motionSoundPrefab;
        private MotionSoundScript m_motionSoundInstance;

        public CreatureSkillScript m_skillScript;
        private CreatureSkillScript m_skillScriptInstance;
        private ArchmageOrbScript m_archmageOrbScriptInstance;
        
        public CameraAttachmentScript m_cameraAttachmentPrefab;
        private CameraAttachmentScript m_cameraAttachmentInstance;

        // ----------------------- Linked Prefabs For Player -----------------------
        [HeaderAttribute("--------- Linked Prefabs For Player---------")]
        public CreatureContentsReplacement m_defaultReplacement;

        // ----------------------- Linked Prefabs For Inventory or Waiting Player -----------------------
        [HeaderAttribute("--------- Linked Prefabs For Inventory or Waiting Player ---------")]
        public CreatureContentsReplacement m_showWindowReplacement;

        // ----------------------- ETC -----------------------
        [HeaderAttribute("--------- ETC ---------")]
        public bool m_hostageRescued = false;
        public bool m_undeadable = false;
        public bool m_excludeToBeTarget = false;
        public bool m_noBeHit = false;
        public int m_targetPriority = 0;
        public bool m_excludeGainExp = false;

        public bool m_mosterKillComplete = true;

        /// <summary>
        /// m_shieldObject, m_shieldDestroyEffect and m_shieldHpRate apply only when m_hasShield is
        /// set. The runtime shield amount is kept apart from the main hp in m_shieldHp.
        /// </summary>
        public bool m_hasShield;
        [WhenAttribute("m_hasShield", true)]
        public GameObject m_shieldObject;
        [WhenAttribute("m_hasShield", true)]
        public GameObject m_shieldDestroyEffect;
        [WhenAttribute("m_hasShield", true)]
        public float m_shieldHpRate = 0.2f;
        private Hp m_shieldHp;
        // 엔딩보스 클리어음악이 플레이되어 있지 않고, 엔딩보스가 죽은 경우에 한해서 플레이한다.
        public bool m_enableBossClearSound;

        public float m_animationSpeedRate = 1;

        public bool m_cameraTracingTarget = false;

        public float m_standCameraHeight = 1;
        public float m_nonBattleStandCameraHeight = 1;

        /// <summary>
        /// Picks m_standCameraHeight while IsGrabWeapon is true and m_nonBattleStandCameraHeight
        /// otherwise. Both default to 1, so the switch has no effect unless one of them is changed.
        /// </summary>
        public float StandCameraHeight
        {
            get { return IsGrabWeapon ? m_standCameraHeight : m_nonBattleStandCameraHeight; }
        }

        public bool m_bossDirectionEnabled = false;
        [WhenAttribute("m_bossDirectionEnabled", true)]
        public CameraCutSceneEventReceiver.BossDirectionData m_bossDirectionData;

        public bool m_useColliderRadius = true;

        public float m_canCancelDefeatAfter;
        public float m_canCancelKnockbackAfter;
        public float m_canCancelKnockdownEndAfter;
        public KillByCountType m_killByCountType;
        public int m_killByCount;

        [WhenAttribute("m_creatureType", (int)CreatureType.TaskZone)]
        public Transform[] m_statuePositions;

        public AttackTable.SupportSkill[] m_supportSkills;

        /// <summary>
        /// The checks run in this order: the authored m_cannotFall veto first, then any active lock
        /// in m_ignoreFallingLocker, and only when neither blocks does the creature type decide
        /// through CreatureTypeHelper. For example, a type that can fall still returns false while
        /// some caller holds an ignore-falling lock.
        /// </summary>
        public bool CanFall()
        {
            if (m_cannotFall)
            {
                return false;
            }

            if (m_ignoreFallingLocker.IsLocked)
            {
                return false;
            }

            return CreatureTypeHelper.CanFall(CreatureType);
        }

        public bool m_cannotFall = false;
        public bool m_isLongRangeAttacker;
        /// <summary>
        /// When set, LockInvincible returns null without touching the locker.
        /// </summary>
        private bool m_cannotBeInvincible;

        public bool IsLongRangeAttacker
        {
            get { return m_isLongRangeAttacker; }
        }

        public bool m_isXAsis;
        [WhenAttribute("m_isXAsis", true)]
        public float m_adjustMinSpacing;

        public int TargetPriority
        {
            get { return m_targetPriority; }
            set { m_targetPriority = value; }
        }

        /// <summary>
        /// Both Notify methods pass straight to m_stateManager, so they need the state manager to
        /// be assigned before they are called.
        /// </summary>
        public void NotifyIamAttackingWaiting(CreatureScript attacker)
        {
            m_stateManager.NotifyIamAttackingWaiting(attacker);
        }

        public void NotifyIamAttackingMore(CreatureScript attacker)
        {
            m_stateManager.NotifyIamAttackingMore(attacker);
        }

        /// <summary>
        /// With no CreatureHider assigned, IsHide reports the creature as hidden for every state,
        /// and Hide does nothing. A creature without a hider therefore always counts as hidden.
        /// </summary>
        public bool IsHide(CreatureHide checkState)
        {
            if (m_creatureHider == null)
            {
                return true;
            }
            return m_creatureHider.IsHide(checkState);
        }

        public void Hide(CreatureHide hideState, CreatureHidePriority priority)
        {
            if (m_creatureHider == null)
            {
                return;
            }
            m_creatureHider.Hide(hideState, priority);
        }


        /// <summary>
        /// Match map and room identifiers are plain auto-properties that other code sets; nothing
        /// here reads them.
        /// </summary>
        public ServerLibrary.Packets.MapID MatchMapID { get; set; }
        public int MatchRoomID { get; set; }

        
        /// <summary>
        /// Death presentation, in a fixed order. The boss-only player attack call and the clear
        /// sound run before either early return, so the sound still plays when DieSlowMotionCancel
        /// is set or m_dieSlowMotion is off. The camera clip step needs slow motion to be enabled
        /// and at least one clip to be assigned.
        /// </summary>
        public void PlayDieCameraAnimation()
        {
            if (CreatureTypeHelper.IsBoss(CreatureType))
            {
                // 보스가 죽는 타이밍에 몬스터의 공격 루틴이 호출되지 않도록 한다.
                Engine.Instance.Player.NormalAttackDontStopToEnd();
            }

            PlayBossClearSound();
            
            if (DieSlowMotionCancel)
            {
                return;
            }

            if (!m_dieSlowMotion)
            {
                return;
            }

            // The first argument tells Slow whether the dying creature is the player. The authored
            // scale, duration and fade-out follow a leading 0, and the multi-play flag comes last.
            Engine.Instance.Slow(m_creatureType == CreatureType.Player, 
                0.0f, m_dieSlowScale, m_dieSlowTime, m_dieSlowFadeoutTime,
                m_dieSlowMotionMultiPlay);

            if (m_dieCameraHideUI)
            {
                // UI hiding is done by locking the user-control halt. Nothing in this method
                // releases that lock.
                Engine.Instance.UserControlHalt.LockHalt();
            }

            if (m_dieCameraAnimationClip == null || m_dieCameraAnimationClip.Length == 0)
                return;

            // Random.Range with int arguments excludes the upper bound, so with 3 clips the index
            // is 0, 1 or 2 and never goes past the array.
            int index = UnityEngine.Random.Range(0, m_dieCameraAnimationClip.Length);
            // Depending on m_dieCameraFromPlayer, the camera is aimed from the engine's player or
            // from the dying creature itself.
            ICameraTarget target = new CameraTarget(m_dieCameraFromPlayer ? Engine.Instance.Player : this);
            // The same interpolation time is passed for both interpolation parameters, and the
            // call uses the Die animation priority.
            Engine.Instance.Camera.SetCameraAnimation(target, string.Empty, m_dieCameraAnimationClip[index],
                m_dieCameraTargetFollowTime, m_dieCameraInterpolationTime, m_dieCameraInterpolationTime,
                CameraAnimationPriority.Die, m_dieCameraStopUserControl, m_dieCameraStopBattle, m_dieCameraNoDamage,
                false, m_dieCameraEnabledCharacterMarke);
        }

        /// <summary>
        /// Plays clear music only for creature types other than Monster, SemiBossMonster and
        /// Friend, only when m_enableBossClearSound is set, and only when the engine has not yet
        /// played finish music. Current music is stopped before either sound is checked. The two
        /// sound names are skipped on their own when null or empty, so if both are empty the music
        /// stops and nothing new plays.
        /// </summary>
        private void PlayBossClearSound()
        {
            if (CreatureType == CreatureType.Monster)
            {
                return;
            }

            if (CreatureType == CreatureType.SemiBossMonster)
            {
                return;
            }

            if (CreatureType == CreatureType.Friend)
            {
                return;
            }

            if (!m_enableBossClearSound)
            {
                return;
            }

            if (Engine.Instance.FinishMusicPlayed)
            {
                return;
            }

            Engine.Instance.StopMusic();

            if (!string.IsNullOrEmpty(Engine.Instance.DataManager.m_bossClearSound1))
            {
                AudioController.Play(Engine.Instance.DataManager.m_bossClearSound1);
            }
            
            if (!string.IsNullOrEmpty(Engine.Instance.DataManager.m_bossClearSound2))
            {
                // The second sound goes through PlayFinishMusic with a 0 argument, unlike the
                // first, which AudioController plays directly.
                Engine.Instance.PlayFinishMusic(Engine.Instance.DataManager.m_bossClearSound2, 0f);
            }
        }

        /// <summary>
        /// Asset handles for separately loaded linked assets: motion effect, motion sound, skill
        /// script, camera attachment, animator, give-birth and archmage orb, with the coop
        /// indicator handle declared further down.
        /// </summary>
        private IAssetHandle m_motionEffectAssetHandle;
        private IAssetHandle m_motionSoundAssetHandle;
        private IAssetHandle m_skillScriptAssetHandle;
        private IAssetHandle m_cameraAttachAssetHandle;
        private IAssetHandle m_animatorAssetHandle;
        private IAssetHandle m_giveBirthAssetHandle;
        private IAssetHandle m_archmageOrbScriptAssetHandle;

        /// <summary>
        /// Set by outside code to skip slow motion and the die camera while still letting the boss
        /// clear sound play.
        /// </summary>
        public bool DieSlowMotionCancel { get; set; }

        private Assets.Script.Engine.AI.IAIManager m_aiManager;
        private CreatureAnimationManager m_animationManager;
        private AttackSequencer m_attackSequencer;
        private IMaskCondition m_hitMaskCondition;
        private IMaskCondition m_dealMaskCondition;

        private EquipmentScript m_equipScript;

        private IItemEffectManager m_itemEffectManager;
        private EffectAttacher m_effectAttacher;

        private float m_inputRotationY;

        /// <summary>
        /// Navigation components together with the cached radius and heights; m_originalHeight is
        /// kept apart from m_height so a changed height can be told apart from the authored one.
        /// </summary>
        private NavMeshAgent m_navMeshAgent;
        private NavMeshObstacle m_navMeshObstacle;
        private float m_radius;
        private float m_height;
        private float m_originalHeight;

        private CreatureStateManager m_stateManager;

        private IBuffManager m_buffManager;
        private IBuffAutomata m_buffAutomata;
        private CooltimeManager m_cooltimeManager;

        private CreatureMarkScript m_markScript;

        private AbstractAI m_ai;
        /// <summary>
        /// Starts false for each new creature.
        /// </summary>
        private bool m_addToRepository = false;

        private CreatureDecalScript m_decalScript;
        private CreatureEventScript m_eventScript;
        private CreatureBuffEventScript m_buffEventScript;
        private BattleDialogScript m_battleDialogScript;

        private IAssetHandle m_coopIndicatorAssetHandle;
        private CoopIndicatorScript m_coopIndicator;

        private CreatureTransformationScript m_creatureTransformationScript;
        private MonsterSkillCooltimeManager m_monsterSkillCooltimeManager;
        private CreatureImmuneScript m_creatureImmuneScript;
        private PatternBulletScript m_patternBulletScript;

        private int m_maxDamageValue;
        public Ray ray = new Ray();
        public RaycastHit hitInfo;

        private float m_stopRootMotionTime;
        private bool m_isUnderMyControl;

        private CapsuleCollider m_collider;
        /// <summary>
        /// Created once and readonly. TrailDrawers returns this same dictionary, so callers can add
        /// or remove drawers directly.
        /// </summary>
        private readonly Dictionary<WeaponBoneType, IWeaponTrailDrawer> m_weaponTrailDrawers = new Dictionary<WeaponBoneType, IWeaponTrailDrawer>();

        private CoverMaterialDriver m_coverMaterialDriver;
        private TurnAnimatorManager m_turnAnimatorManager;

        private int m_groggyValue;
        private int m_groggyMaxValue;
        /// <summary>
        /// Hp starts at 0 until it is set from creature data.
        /// </summary>
        private Hp m_hp = new Hp(0);
        private bool m_isActive = true;

        private bool m_inScreenFlag = false;

        [HideInInspector]
        public bool IsMockup = false;

        private CreatureInfo m_creatureInfo;

        public TurnAnimatorManager.TurnAnimatorByHp[] m_turnAnimatorByHp;

        private CreatureHider m_creatureHider;

        private bool m_invincible;
        /// <summary>
        /// The getter returns true if the manual flag, the timed invincible locker or the absolute
        /// locker says so. The setter only writes the manual flag, so setting false does not clear
        /// active locks. For example, after LockInvincible succeeds, IsInvincible = false still
        /// leaves IsInvincible reading true until the handle is unlocked or expires.
        /// </summary>
        public bool IsInvincible
        {
            get
            {
                if (m_invincible)
                {
                    return true;
                }
                return m_invincibleLocker.IsInvincible
                    || m_absoluteInvincibleLocker.IsLocked;
            }
            set { m_invincible = value; }
        }

        public bool IsGuarding { get; set; }

        private HitOrInvincibleIndicator m_hitOrInvincibleIndicator;
        /// <summary>
        /// Each locker is a separate, independent source of a lock. In this code only
        /// m_ignoreFallingLocker (in CanFall) and m_absoluteInvincibleLocker (in IsInvincible and
        /// DisplayInvincible) are read.
        /// </summary>
        private InvincibleLocker m_invincibleLocker = new InvincibleLocker();
        private MultipleLocker m_confusionMyTeamLocker = new MultipleLocker();
        private MultipleLocker m_ignoreFallingLocker = new MultipleLocker();
        private MultipleLocker m_noSkillInvincibleLockor = new MultipleLocker();
        private MultipleLocker m_immortalLockor = new MultipleLocker();
        private MultipleLocker m_absoluteInvincibleLocker = new MultipleLocker();
        private MultipleLocker m_alwaysAnimationLocker = new MultipleLocker();
        /// <summary>
        /// Returns null, and takes no lock, when m_cannotBeInvincible is set or the engine is in
        /// Tutorial combat. Otherwise it adds a lock that lasts maintainTime (float.MaxValue by
        /// default) and returns its handle. Callers keep the handle and pass it back to
        /// UnlockInvincible, which ignores null, so a refused lock can be passed back without a
        /// check.
        /// </summary>
        public Handle LockInvincible(float maintainTime = float.MaxValue, bool damageLock = false)
        {
            if (m_cannotBeInvincible)
            {
                return null;
            }
            if (Engine.Instance.CombatType == CombatType.Tutorial)
            {
                return null;
            }

            return m_invincibleLocker.Add(maintainTime, damageLock);
        }

        public void UnlockInvincible(Handle handle)
        {
            if (handle == null)
            {
                return;
            }
            m_invincibleLocker.Remove(handle);
        }

        /// <summary>
        /// Unlike IsInvincible, this ignores the manual m_invincible flag and also needs
        /// m_enableInvincibleDisplay. A creature made invincible only through the setter therefore
        /// shows no invincible display, and turning the display off hides it while the locks stay
        /// in force.
        /// </summary>
        public bool DisplayInvincible
        {
            get { return m_enableInvincibleDisplay && (m_invincibleLocker.IsInvincible || m_absoluteInvincibleLocker.IsLocked); }
            set { m_enableInvincibleDisplay = value; }
        }
        private bool m_enableInvincibleDisplay = true;

        private Transform m_cameraTargetTransform;
        private float m_cameraTargetHeightOffset;
        public GroggyType GroggyType { get; set; }
        /// <summary>
        /// Starts at float.MinValue on every axis rather than at zero.
        /// </summary>
        private Vector3 m_cameraTargetPos = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        private float m_cameraTargetElapsedTime;
        private float m_cameraTargetInterpolationTime;
        private int m_cameraTargetPriority;
        private CreatureScript m_creatureForStat;
        private bool m_isMyTeam;
        private Transform m_rootTransform;

        public Dictionary<WeaponBoneType, IWeaponTrailDrawer> TrailDrawers
        {
            get
            {
                return m_weaponTrailDrawers;
            }
        }

        /// <summary>
        /// Searches the hierarchy under this creature's transform by name through
        /// Util.FindTransform on each call. Nothing is cached, so repeated lookups repeat the
        /// search.
        /// </summary>
        public Transform GetBone(string boneName)
        {
            var bone = Util.FindTransform(base.transform, boneName);
            return bone;
        }

        private int m_skillingIndex;
        private bool m_isDead;
        private List<CreatureScript> m_followingEnemy = new List<CreatureScript>();

        /// <summary>
        /// Stand-alone deal processors live in a linked list, and targets to skip on hit are kept
        /// in a separate list.
        /// </summary>
        private LinkedList<global::CreatureStates.StandAloneDealProcessor> m_standAlondDealProcessors = new LinkedList<global::CreatureStates.StandAloneDealProcessor>();
        private List<ITarget> m_hitIgnoreTargets = new List<ITarget>();

        private Handle m_postponeAlwaysAnimationHandle;

        private bool m_monsterWayWalkable;
        private bool m_isRiding;
        private IEffectHandle m_targetWarningEffectHandle;
        private float m_elapsedGroggyTime;
        private bool m_hpGuageDisabled;
        private int? m_continueSkillID;
        private CreatureShaderUtil.LightQuality m_limitLightQuality;
        private ICommandSkillManager m_commandSkillManager;
        private ItemOptionManager m_itemOptionManager;
        private SkillGrownManager m_skillGrownManager;
        private SkillMasteryManager m_skillMasteryManager;
        private LevelOptionManager m_levelOptionManager;
        private IOptionManager m_optionManager;
        private OptionBuffContainer m_optionBuffContainer;

        private bool m_hasToShowDisappearEffect;

        /// <summary>
        /// Left unassigned here, unlike m_equipItems, so it stays null until some other code
        /// creates it.
        /// </summary>
        private bool[] m_equipItemsInvisible;
        private CharacterController m_controller;
        private int m_pauseCountPerHit;

        private KingdomStoneOptionManager m_kingdomStoneOptionManager;

        public KingdomStoneOptionManager KingdomStoneOptionManager
        {
            get { return m_kingdomStoneOptionManager; }
        }

        private TitleOptionManager m_titleOptiomManager;

        public int EquippedTitle { get; set; }

        public TitleOptionManager TitleOptionManager
        {
            get { return m_titleOptiomManager; }
        }

        private RoyalRankOptionManager m_royalRankOptionManaer;

        public int RoyalRank { get; set; }

        public RoyalRankOptionManager RoyalRankOptionManager
        {
            get { return m_royalRankOptionManaer; }
        }

        private ItemPrefixOptionCombiner m_itemPrefixOptionCombiner;

        /// <summary>
        /// Created on first read using the m_optionManager reference as it is at that moment, and
        /// then cached. m_optionManager must therefore be set before the first read, because the
        /// cached combiner keeps the manager object it was built with even if the field is later
        /// reassigned.
        /// </summary>
        private ItemPrefixOptionCombiner ItemPrefixOptionCombiner
        {
            get
            {
                if (m_itemPrefixOptionCombiner == null)
                    m_itemPrefixOptionCombiner = new ItemPrefixOptionCombiner(m_optionManager);
                return m_itemPrefixOptionCombiner;
            }
        }

        private SealedBookOptionManager m_sealedBookOptionManager;

        public SealedBookOptionManager SealedBookOptionManager
        {
            get { return m_sealedBookOptionManager; }
        }

        private TriggerIndicator m_indicator;

        private GiveBirthScript m_giveBirthScript;
        private SelfDestroyScript m_selfDestoryScript;
        private CreatureRidableScript m_ridableScript;
        private List<CreatureStateProgramScript> m_stateProgramScripts;
        private bool m_autoCounter;
        public float AutoCounterTime;
        private float m_lastAttackMoreTime;

        private bool m_onlyExplorationBattleZoneWalkable;

        /// <summary>
        /// Name, nickname, real name, user id and user name can only be set from inside this class.
        /// </summary>
        public string Name { get; private set; }
        public string NickName { get; private set; }
        public string RealName { get; private set; }
        public UserID UserID { get; private set; }
        public string UserName { get; private set; }

        private CoreTargetingEffectManager m_coreTargetingEffectManager;

        public int ExplorationCreatureID
        {
            get { return m_explorationCreatureID; }
        }

        public bool IsChild { get; private set; }
        private float m_groggyDecreaseElpasedTime;

        public float GroggySkillSuccessDelay
        {
            get { return m_groggySkillSuccessDelay; }
        }

        public float GroggySkillFailDelay
        {
            get { return m_groggySkillFailDelay; }
        }

        public string GuildName { get; private set; }

        public GuildEmblemMiniInfo GuildMarkInfo { get; private set; }

        public GroggyTargetFinder GroggyTargetFinder { get; private set; }

        private CreatureScript m_ridable;
        private List<Vector3> m_statueValidPositions;
        private ClearStageDialogScript m_clearStageDialogScript;
        [HideInInspector]
        public bool m_isShowWindowCreature;

        private Transform m_stickedTransform;
        private Vector3 m_stickLocalPosition;
        private Quaternion m_stickLocalRotation;

        private GameObject m_characterLight;
        private float m_characterLightHeight;
        private NetID m_parentNetID;

        /// <summary>
        /// A child creature reports the stored parent id, and any other creature reports its own
        /// NetID. A root creature therefore names itself as its parent, and code walking up parents
        /// can stop when the id stops changing.
        /// </summary>
        public NetID ParentNetID
        {
            get
            {
                if (IsChild)
                {
                    return m_parentNetID;
                }
                else
                {
                    return NetID;
                }
            }
        }

        /// <summary>
        /// Settable from outside; nothing here reads it.
        /// </summary>
        public NetID AttackerNetID { get; set; }

        public bool CameraTracingTarget
        {
            get { return m_cameraTracingTarget; }
        }

        /// <summary>
        /// Reads m_animationManager directly, so it needs the animation manager to be assigned
        /// first.
        /// </summary>
        public bool StateCancelable
        {
            get { return m_animationManager.Cancelable; }
        }

        public float SpawnDeley
        {
            get { return m_spawnDelay; }
        }

        public bool CanSkipSpawnCamera
        {
            get { return m_canSkipSpawnCamera; }
        }

        public float SkipSpawnCameraDelay
        {
            get { return m_skipSpawnCameraDelay; }
        }

        public float GroggyTime
        {
            get { return m_groggyTime; }
        }

        public float GroggyDownGroundTime
        {
            get { return m_groggyDownGroundTime; }
        }

        public AttackTable.Deal[] DealsWhenSpawn
        {
            get { return m_dealsWhenSpawn; }
        }

        public int NameID
        {
            get { return m_nameID; }
        }

        private DefenceMonsterWalkingManager m_defenceMonsterWalkingManager;
        /// <summary>
        /// Starts at -1 until a zone id is set through ExplorationZoneID.
        /// </summary>
        private int m_explorationZoneID = -1;

        public int ExplorationZoneID
        {
            get { return m_explorationZoneID; }
            set { m_explorationZoneID = value; }
        }

        public float RespawnInterval { get; set; }

        private int m_respawnCount = -1;
        /// <summary>
        /// In Exploration combat, the getter reads the count kept by the creature repository under
        /// this NetID and ignores the field. The setter writes both the repository and the field.
        /// Outside Exploration only the field is used, and it starts at -1. For example, setting 3
        /// during Exploration stores 3 in both places, so the field already holds 3 if the combat
        /// type later changes.
        /// </summary>
        public int RespawnCount
        {
            get { return (Engine.Instance.CombatType == CombatType.Exploration) ? Engine.Instance.CreatureRepository.GetRespawnCount(this.NetID) : m_respawnCount; }
            set
            {
                if (Engine.Instance.CombatType == CombatType.Exploration)
                {
                    Engine.Instance.CreatureRepository.SetRespawnCount(this.NetID, value);
                }
                m_respawnCount = value;
            }
        }

        public Vector3 ExplorationMonsterWayPosition { get; set; }

        public CreatureSkillScript SkillScriptInstance
        {
            get { return m_skillScriptInstance; }
        }

        public ArchmageOrbScript ArchmageOrbScript
        {
            get { return m_archmageOrbScriptInstance; }
        }

        public KillChildrenOption WhenParentDie { get; private set; }

        private GroupActionScript m_groupActionScript;
        private PetManager m_petManager;

        private bool m_isGrabWeapon = true;

        /// <summary>
        /// Returns the bone stored in the second weapon bone info.
        /// </summary>
        public Transform WeaponBone2
        {
            get { return m_weaponBoneInfo2.m_bone; }
        }

        public Vector2 ToCenter { get; set; }

        public BuffAttribute BuffAttributeMask { get; set; }

        /// <summary>
        /// Elemental type together with separate fire, water and wood values, each a plain settable
        /// property.
        /// </summary>
        public ElementalType ElementalType { get; set; }
        public int FireElementalValue { get; set; }
        public int WaterElementalValue { get; set; }
        public int WoodElementalValue { get; set; }

        /// <summary>
        /// Read-only accessors that hand out the manager and script references held in the private
        /// fields above.
        /// </summary>
        public IItemEffectManager ItemEffectManager { get { return m_itemEffectManager; } }
        public CreatureTransformationScript CreatureTransformation { get { return m_creatureTransformationScript; } }
        public CreatureImmuneScript CreatureImmuneScript { get { return m_creatureImmuneScript; } }
        public PatternBulletScript PatternBulletScript { get { return m_patternBulletScript; } }

        public bool IsAttacking { get; set; }
        public AttackType CurrentAttackType { get; set; }
        public CombatButtonType CurrentCombatButton { get; set; }
        public int CurrentSkillIndex { get; set; }
        public int CurrentHitIndex { get; set; }
        public float CreatureDecalYOffset { get; set; }

        public CooltimeManager CooltimeManager { get { return m_cooltimeManager; } }
        public ICommandSkillManager CommandSkillManager { get { return m_commandSkillManager; } }

        public SkillGrownManager SkillGrownManager { get { return m_skillGrownManager; } }
        public SkillMasteryManager SkillMasteryManager { get { return m_skillMasteryManager; } }


        public OptionBuffContainer OptionBuffContainer { get { return m_optionBuffContainer; } }

        public IOptionManager OptionManager { get { return m_optionManager; } }
        public LevelOptionManager LevelOptionManager { get { return m_levelOptionManager; } }
        public CreatureMarkScript CreatureMark { get { return m_markScript; } }

        /// <summary>
        /// Allocated per instance with a fixed 19 entries. Nothing here maps slots to indexes.
        /// </summary>
        InventoryItem[] m_equipItems = new InventoryItem[19];
    }
}
