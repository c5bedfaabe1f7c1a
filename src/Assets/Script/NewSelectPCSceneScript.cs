/*
 * Runs a character-select stage. For the class index chosen in the UI, it spawns a display
 * creature at that class's dummy and plays the stage and companion animations. It then runs a
 * timed camera push-in before handing the camera to mouse, keyboard or touch control. Update walks
 * the four Phase values in order, and OnCharacterSelect resets that phase and its timer on every
 * class change. Every camera move goes through RotateAndZoomPlayer, which rebuilds the pose from
 * the snapshot taken when the zoom began plus accumulated yaw, zoom and pitch state. Confirming a
 * class sends a select request to the game server, then either offers the tutorial or loads the
 * next level.
 */
using System;

using UnityEngine;

using ServerLibrary.Packets;
using Assets.Script.Common;
using Assets.Script.Engine;

namespace Assets.Script
{
    /// <summary>
    /// Implements IVillageServerObserver so Awake can register this object with the village server
    /// connector through ChangeLogic.
    /// </summary>
    public class NewSelectPCSceneScript : MonoBehaviour, IVillageServerObserver
    {
        /// <summary>
        /// Update only moves forward through these in declaration order; OnCharacterSelect sets the
        /// phase back to CutScene for each new class.
        /// </summary>
        private enum Phase
        {
            CutScene,
            PlayAnimation,
            PlayerZoom,
            PermitControl,
        }

        /// <summary>
        /// The intro music fades from its starting volume down to 70% of it over
        /// IntroAudioInterpolateTime seconds, then stays there.
        /// </summary>
        private const float IntroAudioVolumeMultiply = 0.7f;
        private const float IntroAudioInterpolateTime = 2f;

        public GameObject m_showWindowCameraPrefab;
        public Material m_backgroundMaterial;

        public Camera m_mainCamera;
        public string m_ambienceAudioID;
        public Animator m_stageAnimator;

        public GameObject m_playerDummy1;
        public GameObject m_playerDummy2;
        public GameObject m_playerDummy3;
        public GameObject m_playerDummy12;
        public GameObject m_playerDummy22;
        public GameObject m_playerDummy32;

        public string m_player1_SelectAudioID;
        public string m_player2_SelectAudioID;
        public string m_player3_SelectAudioID;
        public string m_player12_SelectAudioID;
        public string m_player22_SelectAudioID;
        public string m_player32_SelectAudioID;
        /// <summary>
        /// Select voice of the current class, kept so it can be faded out when another class is
        /// picked.
        /// </summary>
        private AudioObject m_playerSelctAudioObject;

        public GameObject[] m_others1;
        public GameObject[] m_others2;
        public GameObject[] m_others3;
        public GameObject[] m_others12;
        public GameObject[] m_others22;
        public GameObject[] m_others32;
        /// <summary>
        /// Camera offset blended in as the zoom deepens, weighted by the squared zoom depth; picked
        /// per class by GetPlayerZoomOffset.
        /// </summary>
        public Vector3 m_player1_ZoomOffset = new Vector3(-1f, 1.3f, 0f);
        public Vector3 m_player2_ZoomOffset = new Vector3(-1f, 1f, 0f);
        public Vector3 m_player3_ZoomOffset = new Vector3(-1f, 1f, 0f);
        public Vector3 m_player12_ZoomOffset = new Vector3(-1f, 1.3f, 0f);
        public Vector3 m_player22_ZoomOffset = new Vector3(-1f, 1f, 0f);
        public Vector3 m_player32_ZoomOffset = new Vector3(-1f, 1f, 0f);

        /// <summary>
        /// Seconds spent in CutScene before the creature's select animation starts.
        /// </summary>
        public float m_playerAnimationDelay1 = 3f;
        public float m_playerAnimationDelay2 = 3f;
        public float m_playerAnimationDelay3 = 3f;
        public float m_playerAnimationDelay12 = 3f;
        public float m_playerAnimationDelay22 = 3f;
        public float m_playerAnimationDelay32 = 3f;

        /// <summary>
        /// Seconds spent in PlayAnimation before the camera snapshot is taken and the push-in
        /// begins.
        /// </summary>
        public float m_playerZoomDelay1 = 0.5f;
        public float m_playerZoomDelay2 = 0.5f;
        public float m_playerZoomDelay3 = 0.5f;
        public float m_playerZoomDelay12 = 0.5f;
        public float m_playerZoomDelay22 = 0.5f;
        public float m_playerZoomDelay32 = 0.5f;
        
        /// <summary>
        /// Cap on the scroll value fed to RotateAndZoomPlayer on each push-in frame.
        /// </summary>
        public float m_playerZoomMagnitude1 = 0.8f;
        public float m_playerZoomMagnitude2 = 0.8f;
        public float m_playerZoomMagnitude3 = 0.8f;
        public float m_playerZoomMagnitude12 = 0.8f;
        public float m_playerZoomMagnitude22 = 0.8f;
        public float m_playerZoomMagnitude32 = 0.8f;

        /// <summary>
        /// Yaw input for each push-in frame; with YAW_ROTATE_SPEED at 30, a value of 1 turns the
        /// creature 30 degrees per second.
        /// </summary>
        public float m_playerZoomRotate1 = 1f;
        public float m_playerZoomRotate2 = 1f;
        public float m_playerZoomRotate3 = 1f;
        public float m_playerZoomRotate12 = 1f;
        public float m_playerZoomRotate22 = 1f;
        public float m_playerZoomRotate32 = 1f;

        [System.Serializable]
        public class WeaponBoneLink
        {
            public string m_weaponBoneName;
            public string m_weaponParentBoneName;
        }

        /// <summary>
        /// Indexed by the spawned creature's ClassID; an entry with a null bone name is skipped by
        /// ChangeWeaponBoneParent.
        /// </summary>
        public WeaponBoneLink[] m_weaponBoneLinks = new WeaponBoneLink[6]; 

        /// <summary>
        /// These are copied onto the engine in Awake before any creature is spawned.
        /// </summary>
        public CreatureContentsReplacement m_pc1Replacement;
        public CreatureContentsReplacement m_pc2Replacement;
        public CreatureContentsReplacement m_pc3Replacement;
        public CreatureContentsReplacement m_pc12Replacement;
        public CreatureContentsReplacement m_pc22Replacement;
        public CreatureContentsReplacement m_pc32Replacement;

        private GameObject m_uiRoot;
        private bool m_gotoTutorialStage = false;

        private Engine.CreatureScript m_creature = null;
        /// <summary>
        /// Because this starts at -1, the first OnCharacterSelect call passes its same-class check
        /// whatever valid index it gets.
        /// </summary>
        private int m_currentClassId = -1; // invalid value
        /// <summary>
        /// Keeps SelectScene and the spawn animation to a single call per PlayAnimation phase.
        /// </summary>
        private bool m_startPlayerAnimation = false;

        private Phase m_phase = Phase.CutScene;
        /// <summary>
        /// Touch area for camera control: the left 70% of the screen width at full height. It is
        /// sized once in Awake, and touches outside it are ignored.
        /// </summary>
        private Rect m_rect;
        /// <summary>
        /// Seconds spent in the current phase; UpdateIntroVolume also uses it as the fade clock.
        /// </summary>
        private float m_elapsedPhaseTime;
        /// <summary>
        /// Yaw in degrees added to the dummy's rotation, wrapped into [-180, 180] by DeltaAngle.
        /// </summary>
        private float m_rotateOffset;

        /// <summary>
        /// At 1 the camera sits at its captured start position, and at 0.2 it has moved 80% of the
        /// way to the target; the value is clamped to [ZOOM_IN_RATE, ZOOM_OUT_RATE].
        /// </summary>
        private float m_cameraZoomRate = 1f;
        public float ZOOM_OUT_RATE = 1f;     // background 줌 확대 비율
        public float ZOOM_IN_RATE = 0.2f;    // background 줌 축소 비율
        public float ZOOM_SPEED = 0.3f;
        
        /// <summary>
        /// Maximum pitch in degrees when zoomed fully out, and when the zoom offset rate reaches 1;
        /// GetPitchRotation blends between the two.
        /// </summary>
        public float ZOOM_OUT_PITCH_ANGLE = 7f;
        public float ZOOM_IN_PITCH_ANGLE = 45f;
        public float PITCH_RATE_SPEED = 0.3f;
        /// <summary>
        /// Bounds on the accumulated pitch rate, which scales the blended maximum angle; negative
        /// input can tilt twice as far as positive.
        /// </summary>
        public float POSITIVE_PITCH_RATE_LIMIT = 0.5f;
        public float NEGATIVE_PITCH_RATE_LIMIT = -1f;

        public float YAW_ROTATE_SPEED = 30f;

        /// <summary>
        /// Squared zoom depth, (1 - zoom rate)^2, which drives both the offset blend and the pitch
        /// range.
        /// </summary>
        private float m_cameraZoomOffsetRate = 0f;
        private float m_cameraPitchOffsetRate = 0f;


        private Vector3 m_cameraLocalPos; // restore
        private Quaternion m_cameraLocalRotation; // restore
        private Vector3 m_cameraPosWithoutPitch; // 이 위치를 기준으로 Normal 을 구함
        /// <summary>
        /// Snapshot taken when PlayerZoom begins; every later camera pose is derived from these
        /// four values, not from the camera's current transform.
        /// </summary>
        private Vector3 m_captureCameraStart;
        private Vector3 m_captureCameraTarget;
        private Quaternion m_captureCameraRot;
        private Vector3 m_captureCameraForward;


        [SubAssetBundlePath(typeof(UnityEngine.Object))]
        public string[] m_preloadAssets;

        /// <summary>
        /// Handles returned by PreloadAssetHandles in Awake and released in OnDestroy.
        /// </summary>
        IAssetHandle[] m_preloadAssetHandles;

        public float m_neckRot = 0;

        private float m_introAudioStartVolume;
        /// <summary>
        /// Static, so it is not tied to one instance; it is set to null in OnDestroy and once the
        /// fade finishes, which stops further volume changes.
        /// </summary>
        public static AudioObject g_introMusicObject;

        /// <summary>
        /// Initializes the engine and session, finds the UI root that Start depends on, and stores
        /// the camera's local pose for later restores. It also preloads assets and registers this
        /// object with the village server in CAMP state.
        /// </summary>
        private void Awake()
        {
            LoadingSceneScript.ReleaseLoadingUI();
            AssetBundleManager.UnloadSceneAssetBundles(DeleteMode.Delay);
            Options.ApplyBloom();

            Engine.Engine.Initialize(false);
            Engine.Engine.Instance.UIRoot = m_uiRoot = GameObject.Find("UI Root_Start");
            Engine.Engine.Instance.ClearSession();

            // 캐릭터 선택창 스크래치 주입.
            Engine.Engine.Instance.Pc1Replacement = m_pc1Replacement;
            Engine.Engine.Instance.Pc2Replacement = m_pc2Replacement;
            Engine.Engine.Instance.Pc3Replacement = m_pc3Replacement;
            Engine.Engine.Instance.Pc12Replacement = m_pc12Replacement;
            Engine.Engine.Instance.Pc22Replacement = m_pc22Replacement;
            Engine.Engine.Instance.Pc32Replacement = m_pc32Replacement;

            m_rect = new Rect(0, 0, Screen.width * 0.7f, Screen.height);
            m_cameraLocalPos = m_mainCamera.transform.localPosition;
            m_cameraLocalRotation = m_mainCamera.transform.localRotation;

            m_preloadAssetHandles = AssetBundleUtil.PreloadAssetHandles(m_preloadAssets);
            Engine.Engine.Instance.VillageServerConnector.ChangeLogic(this, VillageUserState.CAMP);
        }

        /// <summary>
        /// InitCreature calls this so each newly selected class starts from the camera pose the
        /// scene had at Awake.
        /// </summary>
        private void RestoreCameraLocalTransform()
        {
            m_mainCamera.transform.localPosition = m_cameraLocalPos;
            m_mainCamera.transform.localRotation = m_cameraLocalRotation;
        }

        /// <summary>
        /// Skips the engine call if the engine instance is null when the application quits.
        /// </summary>
        void OnApplicationQuit()
        {
            if (Engine.Engine.Instance != null)
            { 
                Engine.Engine.Instance.ApplicationQuit();
            }
        }

        /// <summary>
        /// Chooses the first class to show: 0 by default, PlayerInfo.ClassID when PCClassID is set,
        /// and CampSelectClassID above both. The camp value is reset to -1, so it applies once.
        /// </summary>
        private void Start()
        {
            UIContainerStartScene startScene = m_uiRoot.GetComponentInChildren<UIContainerStartScene>();
            startScene.SceneChange(UIContainer.SceneType.SceneCreateCharacter);

            CharacterCreateScene createScene = startScene.GetComponentInChildren<CharacterCreateScene>();
            createScene.OnCharacterSelectConfirm += OnCharacterSelectConfirm;
            createScene.OnCharacterSelect += OnCharacterSelect;

            // Must run before CampSelectClassID is reset below, because SetCreatureInfoToUI reads
            // it to pick the class the UI highlights.
            SetCreatureInfoToUI(createScene);

            if (string.IsNullOrEmpty(m_ambienceAudioID) == false)
            {
                AudioController.Play(m_ambienceAudioID, m_mainCamera.transform);
            }

            if (g_introMusicObject != null)
            {
                // Baseline that UpdateIntroVolume scales down.
                m_introAudioStartVolume = g_introMusicObject.volume;
            }

            int pickedClassID = 0;
            if (Engine.Engine.Instance.PCClassID != -1)
            {
                pickedClassID = Engine.Engine.Instance.PlayerInfo.ClassID;
            }

            if (Engine.Engine.Instance.CampSelectClassID != -1)
            {
                pickedClassID = Engine.Engine.Instance.CampSelectClassID;
                Engine.Engine.Instance.CampSelectClassID = -1;
            }

            // Since m_currentClassId is still -1 here, this call always spawns the first creature.
            OnCharacterSelect(pickedClassID);
        }

        /// <summary>
        /// m_gotoTutorialStage is set only by TutorialProcessYes; without it the village or
        /// campfire level is chosen from LocalDataContainer.IsVillageState.
        /// </summary>
        private void GotoNextScene()
        {
            if (m_gotoTutorialStage)
            {
                MapID mapID = new MapID(1001000);
                Engine.Engine.Instance.LoadCombatLevel(mapID, CombatTicketType.None, true);
            }
            else
            {
                if (LocalDataContainer.IsVillageState)
                {
                    Engine.Engine.Instance.LoadPeaceLevel("SceneVillage_R", true);
                }
                else
                {
                    Engine.Engine.Instance.LoadPeaceLevel("Campfire_Map_R", true);
                }

            }
        }

        /// <summary>
        /// Releases this scene's preload handles and the static music reference, then flushes held
        /// assets and pending delete requests in both asset managers.
        /// </summary>
        void OnDestroy()
        {
            AssetBundleUtil.SafeDestroyAssetHandles(ref m_preloadAssetHandles);
            g_introMusicObject = null;

            Engine.Engine.Instance.AssetManager.ReleaseHoldedAssets();
            Engine.Engine.Instance.AssetManager.FlushDeleteRequests();
            AssetBundleManager.FlushDeleteRequests(false);
        }

        /// <summary>
        /// Destroys the previous creature at once, then spawns the new one at the current class's
        /// dummy. A creature with an empty name, such as the placeholder from GetPlayerInfo, gets
        /// its class's best parts applied. Finally it resets yaw, zoom, pitch and the camera pose,
        /// and switches the companion object set.
        /// </summary>
        private void InitCreature(CreatureInfo creatureInfo)
        {

            if (!Util.IsNull(m_creature))
            {
                m_creature.DestroyNow(true);
            }

            Transform playerDummy = GetPlayerDummy();

            m_creature = Engine.Engine.CreateShowWindowCreature(creatureInfo, playerDummy.position,
                playerDummy.rotation, true, false);
            m_creature.SetPetHideMode(true);
            m_creature.ForceNextState(true);
            if (String.IsNullOrEmpty(m_creature.Name))
            {
                BestPartsInfos bestPartsInfos = Engine.Engine.Instance.DataManager.m_bestPartsInfos[m_creature.ClassID];
                bestPartsInfos.Adjust(m_creature);
            }

            // Runs after the spawn so the named bones exist on the new creature.
            ChangeWeaponBoneParent();

            // Loops "select_freeze" as the held pose until the PlayAnimation phase calls
            // SelectScene.
            m_creature.Acting("select_freeze",
                                                   false,
                                                   0,
                                                   null,
                                                   0,
                                                   false,
                                                   0,
                                                   false,
                                                   Turn.NotChange,
                                                   Turn.NotChange,
                                                   true,
                                                   false,
                                                   isActingAnimationLoop: true);
            m_rotateOffset = 0f;
            m_cameraZoomRate = 1;
            m_cameraZoomOffsetRate = 0;
            m_cameraPitchOffsetRate = 0;

            RestoreCameraLocalTransform();
            ActivateOthers();
            PlayAnimationForOther("select_freeze");
            m_creature.ChangeLimitLightQuality(CreatureShaderUtil.LightQuality.ManyPixelLight);
        }

        /// <summary>
        /// Enables the one object set that matches m_currentClassId and disables the other five;
        /// any index outside 0-5 leaves every set as it was.
        /// </summary>
        void ActivateOthers()
        {
            switch (m_currentClassId)
            {
            case 0:
                ActiveOthers(m_others1, true);
                ActiveOthers(m_others2, false);
                ActiveOthers(m_others3, false);
                ActiveOthers(m_others12, false);
                ActiveOthers(m_others22, false);
                ActiveOthers(m_others32, false);
                break;
            case 1:
                ActiveOthers(m_others1, false);
                ActiveOthers(m_others2, true);
                ActiveOthers(m_others3, false);
                ActiveOthers(m_others12, false);
                ActiveOthers(m_others22, false);
                ActiveOthers(m_others32, false);
                break;
            case 2:
                ActiveOthers(m_others1, false);
                ActiveOthers(m_others2, false);
                ActiveOthers(m_others3, true);
                ActiveOthers(m_others12, false);
                ActiveOthers(m_others22, false);
                ActiveOthers(m_others32, false);
                break;
            case 3:
                ActiveOthers(m_others1, false);
                ActiveOthers(m_others2, false);
                ActiveOthers(m_others3, false);
                ActiveOthers(m_others12, true);
                ActiveOthers(m_others22, false);
                ActiveOthers(m_others32, false);
                break;
            case 4:
                ActiveOthers(m_others1, false);
                ActiveOthers(m_others2, false);
                ActiveOthers(m_others3, false);
                ActiveOthers(m_others12, false);
                ActiveOthers(m_others22, true);
                ActiveOthers(m_others32, false);
                break;
            case 5:
                ActiveOthers(m_others1, false);
                ActiveOthers(m_others2, false);
                ActiveOthers(m_others3, false);
                ActiveOthers(m_others12, false);
                ActiveOthers(m_others22, false);
                ActiveOthers(m_others32, true);
                break;
            }
        }

        /// <summary>
        /// Only enabled objects have their Animator started on "select_freeze"; disabled objects
        /// are left without a play call.
        /// </summary>
        void ActiveOthers(GameObject[] others, bool enable)
        {
            // 선택시 깜빡임 방지
            for (int i = 0; i < others.Length; ++i)
            {
                others[i].SetActive(enable);
                if (enable)
                {
                    Animator animator = others[i].GetComponent<Animator>();
                    if (animator != null)
                    {
                        animator.Play("select_freeze");
                    }
                }
            }
        }

        /// <summary>
        /// Plays the animation only on the set for the current class; any other index does nothing.
        /// </summary>
        void PlayAnimationForOther(string animation)
        {
            switch (m_currentClassId)
            {
            case 0:
                PlayAnimationForOther(m_others1, animation);
                break;
            case 1:
                PlayAnimationForOther(m_others2, animation);
                break;
            case 2:
                PlayAnimationForOther(m_others3, animation);
                break;
            case 3:
                PlayAnimationForOther(m_others12, animation);
                break;
            case 4:
                PlayAnimationForOther(m_others22, animation);
                break;
            case 5:
                PlayAnimationForOther(m_others32, animation);
                break;
            }
        }

        void PlayAnimationForOther(GameObject[] others, string animation)
        {
            for (int i = 0; i < others.Length; ++i)
            {
                Animator animator = others[i].GetComponent<Animator>();
                if (animator != null)
                {
                    animator.Play(animation);
                }
            }
        }

        /// <summary>
        /// Indices 0-5 map to the dummy fields in declaration order, and each per-class getter
        /// below uses the same mapping. Any other index returns null.
        /// </summary>
        Transform GetPlayerDummy()
        {
            switch (m_currentClassId)
            {
            case 0:
                return m_playerDummy1.transform;
            case 1:
                return m_playerDummy2.transform;
            case 2:
                return m_playerDummy3.transform;
            case 3:
                return m_playerDummy12.transform;
            case 4:
                return m_playerDummy22.transform;
            case 5:
                return m_playerDummy32.transform;
            default:
                return null;
            }
        }

        Vector3 GetPlayerZoomOffset()
        {
            switch (m_currentClassId)
            {
            case 0:
                return m_player1_ZoomOffset;
            case 1:
                return m_player2_ZoomOffset;
            case 2:
                return m_player3_ZoomOffset;
            case 3:
                return m_player12_ZoomOffset;
            case 4:
                return m_player22_ZoomOffset;
            case 5:
                return m_player32_ZoomOffset;
            default:
                return Vector3.zero;
            }
        }

        /// <summary>
        /// Falls back to an empty ID for an unknown index, which OnCharacterSelect treats as no
        /// select voice.
        /// </summary>
        string GetPlayerSelectAudioID()
        {
            switch (m_currentClassId)
            {
            case 0:
                return m_player1_SelectAudioID;
            case 1:
                return m_player2_SelectAudioID;
            case 2:
                return m_player3_SelectAudioID;
            case 3:
                return m_player12_SelectAudioID;
            case 4:
                return m_player22_SelectAudioID;
            case 5:
                return m_player32_SelectAudioID;
            default:
                return string.Empty;
            }
        }

        /// <summary>
        /// A zero default for an unknown index would end CutScene on the next frame.
        /// </summary>
        float PlayerAnimationDelay()
        {
            switch (m_currentClassId)
            {
            case 0:
                return m_playerAnimationDelay1;
            case 1:
                return m_playerAnimationDelay2;
            case 2:
                return m_playerAnimationDelay3;
            case 3:
                return m_playerAnimationDelay12;
            case 4:
                return m_playerAnimationDelay22;
            case 5:
                return m_playerAnimationDelay32;
            default:
                return 0f;
            }
        }

        float PlayerZoomMagnitude()
        {
            switch (m_currentClassId)
            {
            case 0:
                return m_playerZoomMagnitude1;
            case 1:
                return m_playerZoomMagnitude2;
            case 2:
                return m_playerZoomMagnitude3;
            case 3:
                return m_playerZoomMagnitude12;
            case 4:
                return m_playerZoomMagnitude22;
            case 5:
                return m_playerZoomMagnitude32;
            default:
                return 0f;
            }
        }

        /// <summary>
        /// A zero default would start the push-in on the first PlayAnimation frame.
        /// </summary>
        float PlayerZoomDelay()
        {
            switch (m_currentClassId)
            {
            case 0:
                return m_playerZoomDelay1;
            case 1:
                return m_playerZoomDelay2;
            case 2:
                return m_playerZoomDelay3;
            case 3:
                return m_playerZoomDelay12;
            case 4:
                return m_playerZoomDelay22;
            case 5:
                return m_playerZoomDelay32;
            default:
                return 0f;
            }
        }

        /// <summary>
        /// A zero default means no yaw during the push-in, because RotateAndZoomPlayer ignores yaw
        /// of 0.01 or less.
        /// </summary>
        float PlayerZoomRotate()
        {
            switch (m_currentClassId)
            {
            case 0:
                return m_playerZoomRotate1;
            case 1:
                return m_playerZoomRotate2;
            case 2:
                return m_playerZoomRotate3;
            case 3:
                return m_playerZoomRotate12;
            case 4:
                return m_playerZoomRotate22;
            case 5:
                return m_playerZoomRotate32;
            default:
                return 0f;
            }
        }

        /// <summary>
        /// Stage animator state names for classes 0-5, null otherwise; OnCharacterSelect passes the
        /// result straight to Animator.Play.
        /// </summary>
        string GetStageAnimationState()
        {
            switch (m_currentClassId)
            {
            case 0:
                return "Ani_00";
            case 1:
                return "Ani_01";
            case 2:
                return "Ani_02";
            case 3:
                return "Ani_03";
            case 4:
                return "Ani_04";
            case 5:
                return "Ani_05";
            default:
                return null;
            }
        }

        /// <summary>
        /// Moves a weapon bone under the parent bone named in m_weaponBoneLinks and zeroes its
        /// local transform so it sits exactly on that parent. It returns without change when
        /// ClassID is past the array's end, either name is null, or either bone is not found.
        /// </summary>
        void ChangeWeaponBoneParent()
        {
            if (m_weaponBoneLinks.Length <= m_creature.ClassID)
            {
                return;
            }
            string weaponBoneName = m_weaponBoneLinks[m_creature.ClassID].m_weaponBoneName;
            string weaponParentBoneName = m_weaponBoneLinks[m_creature.ClassID].m_weaponParentBoneName;

            if (weaponBoneName == null || weaponParentBoneName == null)
            {
                return;
            }

            Transform weaponBone = m_creature.GetBone(weaponBoneName);
            Transform weaponParentBone = m_creature.GetBone(weaponParentBoneName);

            if (weaponBone == null || weaponParentBone == null)
            {
                return;
            }
            weaponBone.parent = weaponParentBone;
            weaponBone.localPosition = Vector3.zero;
            weaponBone.localRotation = Quaternion.identity;
            weaponBone.localScale = Vector3.one;
        }

        /// <summary>
        /// Reselecting the current class does nothing. Otherwise it resets the phase timer and
        /// flags, starts the stage animation, rebuilds the creature, and swaps the select voice,
        /// fading the old one out over 0.2 seconds.
        /// </summary>
        private void OnCharacterSelect(int classIndex)
        {
            if (classIndex == m_currentClassId)
            {
                return;
            }

            m_currentClassId = classIndex;
            m_elapsedPhaseTime = 0f;
            m_startPlayerAnimation = false;
            m_phase = Phase.CutScene;
            m_stageAnimator.Play(GetStageAnimationState());
            InitCreature(GetPlayerInfo(classIndex));

            if (m_playerSelctAudioObject != null)
            {
                m_playerSelctAudioObject.Stop(0.2f);
                m_playerSelctAudioObject = null;
            }
            string selectAudioID = GetPlayerSelectAudioID();
            if (string.IsNullOrEmpty(selectAudioID) == false)
            {
                m_playerSelctAudioObject = AudioController.Play(GetPlayerSelectAudioID(), m_mainCamera.transform);
            }
        }

        /// <summary>
        /// Returns the account's stored character when there is one. Otherwise it builds a level-1
        /// placeholder with empty names, items and skills, which InitCreature then dresses with
        /// best parts because its name is empty.
        /// </summary>
        private CreatureInfo GetPlayerInfo(int classIndex)
        {
            CreatureInfo creatureInfo = Engine.Engine.Instance.GetPlayerInfo(classIndex);
            if (creatureInfo != null)
            {
                return creatureInfo;
            }

            // 가짜 캐릭터
            return new CreatureInfo(CreatureType.Player, string.Empty, string.Empty, classIndex, NetID.Invalid, 1,
                new Level(1), new Exp(1), new InventoryItem[0], new SkillGrownID[0], new TimeOptionInfo[0],
                ElementalType.None, new ElementalInfo[0]);

        }

        /// <summary>
        /// A class with no stored character shows as level 1 with an empty name. The highlighted
        /// class is PCClassID unless a camp selection is still pending.
        /// </summary>
        private void SetCreatureInfoToUI(CharacterCreateScene uiScene)
        {
            CreatureInfo pc1 = Engine.Engine.Instance.GetPlayerInfo(0);
            CreatureInfo pc2 = Engine.Engine.Instance.GetPlayerInfo(1);
            CreatureInfo pc3 = Engine.Engine.Instance.GetPlayerInfo(2);
            CreatureInfo pc12 = Engine.Engine.Instance.GetPlayerInfo(3);
            CreatureInfo pc22 = Engine.Engine.Instance.GetPlayerInfo(4);
            CreatureInfo pc32 = Engine.Engine.Instance.GetPlayerInfo(5);

            int[] m_playerLevelList = { pc1 == null ? 1 : pc1.Level.RawValue,
                pc2 == null ? 1 : pc2.Level.RawValue,
                pc3 == null ? 1 : pc3.Level.RawValue,
                pc12 == null ? 1 : pc12.Level.RawValue,
                pc22 == null ? 1 : pc22.Level.RawValue,
                pc32 == null ? 1 : pc32.Level.RawValue};
            string[] m_playerNameList = { pc1 == null ? string.Empty : pc1.CreatureName,
                pc2 == null ? string.Empty : pc2.CreatureName,
                pc3 == null ? string.Empty : pc3.CreatureName,
                pc12 == null ? string.Empty : pc12.CreatureName,
                pc22 == null ? string.Empty : pc22.CreatureName,
                pc32 == null ? string.Empty : pc32.CreatureName,};
            
            int pickedClassID = Engine.Engine.Instance.PCClassID;
            if (Engine.Engine.Instance.CampSelectClassID != -1)
            {
                pickedClassID = Engine.Engine.Instance.CampSelectClassID;
            }
            uiScene.setData(pickedClassID, m_playerLevelList, m_playerNameList);
        }

        /// <summary>
        /// Sends the chosen class through a request/response boomerang run as a coroutine on this
        /// object. The three strings cover connection failure, no response and denial, and
        /// OnSelectCreatureReceived runs only on a confirm packet.
        /// </summary>
        private void OnCharacterSelectConfirm(int classID)
        {
            PacketBoomerangForGameServer<SelectCreatureRequestPacket, SelectCreatureConfirmPacket> boomerang
                = new PacketBoomerangForGameServer<SelectCreatureRequestPacket, SelectCreatureConfirmPacket>(
                    new SelectCreatureRequestPacket(new ClassID(classID)),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.GameServerConnectingFailed),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterServerNotResponse),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterSelectDenine));
            StartCoroutine(boomerang.Go(this,
                OnSelectCreatureReceived));
        }

        /// <summary>
        /// Engine state is updated from the reply before branching. A TutorialSequence of -1 opens
        /// a yes/no dialog, and any other value goes straight to the next scene.
        /// </summary>
        private void OnSelectCreatureReceived(SelectCreatureConfirmPacket receivedPacket)
        {
            Engine.Engine.Instance.OnSelectCreatureReceived(receivedPacket);
            //  튜토리얼 진행 커스텀 다이얼로그
            if (receivedPacket.TutorialSequence == -1)
            {
                //튜토리얼 진행
                AttachComponent AttachComponent = m_uiRoot.GetComponentInChildren<AttachComponent>();
                AttachComponent.CreateDialog(
                    0,
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.TutorialProgressYes),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.QueryTutorialProgressInfo),
                    TutorialProcessYes,
                    TutorialProcessNo,
                    0);
            }
            else
            {
                GotoNextScene();
            }
        }

        /// <summary>
        /// The flag must be set before GotoNextScene so that it loads the tutorial combat map.
        /// </summary>
        private void TutorialProcessYes()
        {
            Engine.Engine.Instance.TutorialGuideManager.Init(-3); //튜토리얼 시퀀스 강제 초기화
            m_gotoTutorialStage = true;
            GotoNextScene();
        }

        /// <summary>
        /// Logs the skip to analytics and leaves m_gotoTutorialStage false, so the village or
        /// campfire level loads.
        /// </summary>
        private void TutorialProcessNo()
        {

            {
                var analytics = SingletonMonoBehaviour<AnalyticsSingleton>.Instance;
                analytics.SendLogEvent("Tutorial", "Skip");
            }
            Engine.Engine.Instance.TutorialGuideManager.Init(-3); //튜토리얼 시퀀스 강제 초기화
            GotoNextScene();
        }

        /// <summary>
        /// Per frame it ticks the engine, pins the creature to its dummy, updates the music fade,
        /// then advances the phase timer and runs the current phase.
        /// </summary>
        private void Update()
        {
            Engine.Engine.Instance.Update();

            if (!Util.IsNull(m_creature))
            {
                // The creature is re-placed on the dummy every frame, and the yaw offset is
                // applied about world Y on top of the dummy's rotation.
                Transform playerDummy = GetPlayerDummy();
                m_creature.Transform.position = playerDummy.position;
                Quaternion offsetQuat = Quaternion.Euler(0f, m_rotateOffset, 0f);
                m_creature.Transform.rotation = offsetQuat * playerDummy.rotation;
            }

            // Runs before the timer is advanced, so the fade uses the elapsed time from the
            // previous frame.
            UpdateIntroVolume();

            m_elapsedPhaseTime += Engine.Engine.Instance.DeltaTime;

            switch (m_phase)
            {
            case Phase.CutScene:
                // With the default 3-second delay, the creature holds its freeze pose for 3
                // seconds after each selection.
                if (m_elapsedPhaseTime > PlayerAnimationDelay())
                {
                    m_phase = Phase.PlayAnimation;
                    m_elapsedPhaseTime = 0f;
                }
                break;
            case Phase.PlayAnimation:
                if (!m_startPlayerAnimation)
                {
                    m_startPlayerAnimation = true;
                    m_creature.SelectScene();
                    PlayAnimationForOther("select_spawn");
                }
                
                // After the zoom delay, snapshots the camera. The target is the dummy's position
                // at camera height, so the push-in moves only horizontally.
                if (m_elapsedPhaseTime > PlayerZoomDelay())
                {
                    m_phase = Phase.PlayerZoom;
                    m_elapsedPhaseTime = 0f;

                    m_captureCameraStart = m_mainCamera.transform.position;
                    m_captureCameraTarget = GetPlayerDummy().position;
                    m_captureCameraTarget.y = m_captureCameraStart.y; // 캐릭터의 높낮이에 의존하지 않고 높이는 유지.
                    m_captureCameraRot = m_mainCamera.transform.rotation;
                    m_captureCameraForward = m_captureCameraRot * Vector3.forward;
                    
                    // With zoom rate 1 and every offset at zero, this places the camera at its
                    // captured position facing the captured forward, the pose that later frames
                    // build on.
                    RotateAndZoomPlayer(0f, 0f, 0f);
                }

                break;
            case Phase.PlayerZoom:
                // The push-in lasts 2.2 seconds: 1.1 seconds ramping the scroll value up and 1.1
                // seconds ramping it down.
                if (m_elapsedPhaseTime > 2.2f)
                {
                    m_phase = Phase.PermitControl;
                    m_elapsedPhaseTime = 0f;
                }
                else
                {
                    // With magnitude 0.8: at 0.3 s the scroll is 0.45, from about 0.53 s it holds
                    // at the 0.8 cap, and at 1.8 s it is (2.2 - 1.8) * 1.5 = 0.6, reaching 0 at
                    // 2.2 s. Zoom rate falls by scroll * dt * ZOOM_SPEED on each frame.
                    float maxZoomMagnitude = PlayerZoomMagnitude();
                    float elapsedTime;
                    if (m_elapsedPhaseTime < 1.1f)
                    {
                        elapsedTime = Math.Min(m_elapsedPhaseTime * 1.5f, maxZoomMagnitude);
                    }
                    else
                    {
                        elapsedTime = Math.Min((2.2f - m_elapsedPhaseTime) * 1.5f, maxZoomMagnitude);
                    }
                    RotateAndZoomPlayer(PlayerZoomRotate(), 0, elapsedTime);
                }
                break;
            case Phase.PermitControl:
                // Only in this phase does player input move the camera.
                ProcessControl();
                break;
            }
        }

        /// <summary>
        /// Example: at 1 s, t is 0.5 and the volume is start * 0.85. Once 2 s is reached, it is set
        /// to start * 0.7 and the static reference is dropped, so the fade runs only once.
        /// </summary>
        void UpdateIntroVolume()
        {
            if (g_introMusicObject == null)
            {
                return;
            }

            if (IntroAudioInterpolateTime > m_elapsedPhaseTime)
            {
                float t = m_elapsedPhaseTime / IntroAudioInterpolateTime;
                g_introMusicObject.volume = m_introAudioStartVolume * Mathf.Lerp(1.0f, IntroAudioVolumeMultiply, t);
            }
            else
            {
                g_introMusicObject.volume = m_introAudioStartVolume * IntroAudioVolumeMultiply;
                g_introMusicObject = null;
            }
        }

        /// <summary>
        /// LateUpdate runs after Unity's animation update, so the neck turn of -m_rotateOffset sits
        /// on top of the animated pose and counters the body yaw.
        /// </summary>
        void LateUpdate()
        {
            if (!Util.IsNull(m_creature))
            {
                m_creature.RotateNeck(-m_rotateOffset);
            }
        }

        /// <summary>
        /// Editor and standalone builds read input axes; every other platform reads touches.
        /// </summary>
        void ProcessControl()
        {
            if (Util.IsEditor || Util.IsStandalone)
            {
                RotateAndZoomByAxis();
            }
            else
            {
                RotateAndZoomByTouch();
            }
        }

        /// <summary>
        /// Axis values are scaled by 7 for yaw and pitch and by 70 for scroll. A full horizontal
        /// axis of 1 gives yaw -7, which turns the creature at 7 * 30 = 210 degrees per second, and
        /// a wheel value of 0.1 becomes a scroll of 7.
        /// </summary>
        void RotateAndZoomByAxis()
        {
            float yaw = Input.GetAxis("Horizontal");
            float pitch = Input.GetAxis("Vertical");

            float scroll = Input.GetAxis("Mouse ScrollWheel");

            RotateAndZoomPlayer(-yaw * 7, pitch * 7, scroll * 70);
        }

        /// <summary>
        /// A one-finger drag inside m_rect turns and tilts by its pixel delta. A two-finger pinch
        /// with both touches inside zooms; spreading from 100 to 120 px gives diffDist -20 and
        /// scroll 10, which lowers the zoom rate (zooms in). Other touch counts are ignored.
        /// </summary>
        void RotateAndZoomByTouch()
        {
            if (Input.touchCount == 1)
            {
                Touch touch = Input.GetTouch(0);
                if (!m_rect.Contains(touch.position))
                {
                    return;
                }
                if (touch.phase == TouchPhase.Moved)
                {
                    Vector2 vec = touch.deltaPosition;
                    RotateAndZoomPlayer(-vec.x, -vec.y, 0);
                }
            }
            else if (Input.touchCount == 2)
            {
                Touch touch0 = Input.GetTouch(0);
                if (!m_rect.Contains(touch0.position))
                {
                    return;
                }
                Touch touch1 = Input.GetTouch(1);
                if (!m_rect.Contains(touch1.position))
                {
                    return;
                }
                Vector2 prevPos0 = touch0.position - touch0.deltaPosition;
                Vector2 prevPos1 = touch1.position - touch1.deltaPosition;
                float prevDist = (prevPos0 - prevPos1).magnitude;
                float curDist = (touch0.position - touch1.position).magnitude;
                float diffDist = prevDist - curDist;
                RotateAndZoomPlayer(0f, 0f, -diffDist * 0.5f);
            }
        }

        /// <summary>
        /// Places the camera dist units back along dir from target, facing dir; LookRotation uses
        /// world up, so the result carries no roll.
        /// </summary>
        private void SetTargetCamera(Transform camera, Vector3 target, Vector3 dir, float dist)
        {
            Quaternion rot = Quaternion.LookRotation(dir);
            Vector3 pos = target - dir * dist;
            camera.transform.position = pos;
            camera.transform.rotation = rot;

        }

        /// <summary>
        /// Applies yaw to the creature, moves the zoom rate and clamps it, and blends the camera
        /// between the captured start and target. Example: rate 0.2 puts the camera 80% of the way
        /// to the target, with 0.64 of the class zoom offset added. It then pitches the camera
        /// about the look point on the captured forward line.
        /// </summary>
        void RotateAndZoomPlayer(float yaw, float pitch, float scroll)
        {
            if (Math.Abs(yaw) > 0.01f)
            {
                m_rotateOffset += yaw * Engine.Engine.Instance.DeltaTime * YAW_ROTATE_SPEED;
                m_rotateOffset = Mathf.DeltaAngle(0f, m_rotateOffset);
            }

            m_cameraZoomRate -= scroll * Engine.Engine.Instance.DeltaTime * ZOOM_SPEED;
            if (m_cameraZoomRate >= ZOOM_OUT_RATE)
            {
                m_cameraZoomRate = ZOOM_OUT_RATE;
            }
            if (m_cameraZoomRate <= ZOOM_IN_RATE)
            {
                m_cameraZoomRate = ZOOM_IN_RATE;
            }

            // zoom 작업
            Vector3 findCameraPos = m_captureCameraTarget * (1f - m_cameraZoomRate) + m_captureCameraStart * m_cameraZoomRate;

            // zoom offset 작업
            m_cameraZoomOffsetRate = Mathf.Clamp01(1f - m_cameraZoomRate);
            // Squaring eases the offset in: rate 0.5 gives 0.25 of the offset, and rate 0.2 gives
            // 0.64.
            m_cameraZoomOffsetRate = m_cameraZoomOffsetRate * m_cameraZoomOffsetRate;
            Vector3 cameraOffset = Vector3.Lerp(Vector3.zero, GetPlayerZoomOffset(), m_cameraZoomOffsetRate);
            m_cameraPosWithoutPitch = findCameraPos + cameraOffset;

            // normal 찾는 부분
            Vector3 lookPos;
            float sweepDist;
            // The pitch pivot is found from the unpitched position, so tilting orbits a fixed
            // point instead of drifting.
            CameraLookPosAndSweepDist(m_cameraPosWithoutPitch, m_captureCameraTarget, out lookPos, out sweepDist);

            // Pitch is applied in the captured camera's frame, about its local right axis.
            Vector3 normal = m_captureCameraRot * GetPitchRotation(pitch) * Vector3.forward;
            
            // camera 조작
            SetTargetCamera(m_mainCamera.transform, lookPos, normal, sweepDist);
        }

        /// <summary>
        /// Accumulates the clamped pitch rate and scales it by a maximum angle that grows with zoom
        /// depth. At zoom offset 0.64 the maximum is 7 + 38 * 0.64 = 31.32 degrees, so pitch spans
        /// -31.32 to 15.66 degrees.
        /// </summary>
        private Quaternion GetPitchRotation(float pitch)
        {
            m_cameraPitchOffsetRate += pitch * Engine.Engine.Instance.DeltaTime * PITCH_RATE_SPEED;
            m_cameraPitchOffsetRate = Mathf.Clamp(m_cameraPitchOffsetRate, NEGATIVE_PITCH_RATE_LIMIT, POSITIVE_PITCH_RATE_LIMIT);

            // pitch 작업
            float magnitudeMax = Mathf.Lerp(ZOOM_OUT_PITCH_ANGLE, ZOOM_IN_PITCH_ANGLE, m_cameraZoomOffsetRate);
            float pitchOffset = magnitudeMax * m_cameraPitchOffsetRate;

            return Quaternion.Euler(pitchOffset, 0f, 0f);
        }

        /// <summary>
        /// sweepDist is the depth from cameraPos to target along the captured forward. lookPos is
        /// the point on the camera's forward line at that depth, so with zero pitch SetTargetCamera
        /// puts the camera back exactly at cameraPos.
        /// </summary>
        private void CameraLookPosAndSweepDist(Vector3 cameraPos, Vector3 target, out Vector3 lookPos, out float sweepDist)
        {
            sweepDist = Vector3.Dot(m_captureCameraForward, target) - Vector3.Dot(m_captureCameraForward, cameraPos);
            lookPos = cameraPos + (m_captureCameraForward * sweepDist);
        }


        /// <summary>
        /// The body is empty, so a village-entry confirmation received while this scene is active
        /// has no effect here.
        /// </summary>
        public void OnEnterVillageConfirm(AuthorizeVillageConfirmPacket confirm, int villageId, bool showNotice)
        {

        }

    }
}
