/*
 * Abstract Unity scene controller that sets up the shared Engine singleton for the scene on Awake
 * and then runs a fixed per-frame loop. On Awake it sets up audio, combat type, camera zoom and
 * replacements, registers itself with the village server connector, optionally builds the HUD and
 * only then calls the subclass InitInherit. Each Update ticks the engine, drains the game-server
 * queue (shared handlers first, then ProcessPacketInherit), drains the village queue (chat first,
 * then ProcessVillagePacketInherit), runs UpdateInherit and updates the distance tracer. Shared
 * handlers cover friends, guild, server events, battle invites and mission rewards, whose notices
 * are queued and shown one after another. OnDestroy clears engine repositories, flags and held
 * assets unless the application is quitting.
 */
using UnityEngine;
using System;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using Assets.Script.Engine;
using Packets = ServerLibrary.Packets;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Common;

using Assets.Script.Common;

namespace Assets.Script
{
    public abstract class BaseLogicScript : MonoBehaviour, IVillageServerObserver
    {
        /// <summary>
        /// One pending completion notice: the text shown, the mission type that selects the suffix
        /// string and the diary category that selects between the two diary suffixes. The category
        /// defaults to NONE so callers without a diary category can omit it.
        /// </summary>
        public class QuestClearInfo
        {
            public string m_questName;
            public MissionType m_missionType;
            public MissionDiaryCategory m_missionDiaryCategory;

            public QuestClearInfo(string questName, MissionType missionType, MissionDiaryCategory missionDiaryCategory = MissionDiaryCategory.MISSION_DIARY_TYPE_NONE)
            {
                m_questName = questName;
                m_missionType = missionType;
                m_missionDiaryCategory = missionDiaryCategory;
            }
        }

        /// <summary>
        /// Prefab that Awake instantiates and hands to the engine, after setting its bgm, etc and
        /// sfx volumes from Options; when left unset, the engine's controller is not touched.
        /// </summary>
        public AudioController m_additionalAudioController;
        public string m_bgmAudioID;
        /// <summary>
        /// Tracks whether background music is playing so OnToggleBGM can flip it; Awake sets it to
        /// true right after starting the track, so the first toggle stops the music.
        /// </summary>
        private bool m_bgmPlayed = false;
        /// <summary>
        /// Kept as a field but not read or written by any method in this class.
        /// </summary>
        private MotionBlur m_motionBlurScript = null;

		/// <summary>
		/// Found under the engine UI root in Awake; the friend handlers look up the HUDScene under
		/// it and the completion notices are created through it, so it must be present before
		/// packets are processed.
		/// </summary>
		protected AttachComponent m_attachComponent;

        /// <summary>
        /// Set in OnApplicationQuit so that OnDestroy, which Unity runs afterwards during shutdown,
        /// skips the per-scene teardown.
        /// </summary>
        private bool m_applicationQuit = false;
        
        protected CombatUI m_combatUI;
        protected TimeOptionManagerWrap m_timeOptionManagerWrap;
        /// <summary>
        /// FIFO of diary completion notices filled by ProcessQuestComplete and drained one item per
        /// call by MissionCompleteListDelete.
        /// </summary>
        protected Queue<QuestClearInfo> m_questCompleteStrQueue = new Queue<QuestClearInfo>();

        /// <summary>
        /// Updated at the end of every Update with the engine player and the engine delta time.
        /// </summary>
        private readonly DistanceOffsetTracer m_distanceOffsetTracer = new DistanceOffsetTracer();
        /// <summary>
        /// Zoom distance, field-of-view and speed values passed to Camera.SetZoom in Awake, right
        /// before ZoomIn is set to false.
        /// </summary>
        public float m_zoomDistOffset = -3.0f;
        public float m_zoomFovOffset = -5.0f;
        public float m_zoomSpeed = 3.0f;

        /// <summary>
        /// The six replacement assets are copied one-to-one into the matching engine properties in
        /// Awake.
        /// </summary>
        public CreatureContentsReplacement m_pc1Replacement;
        public CreatureContentsReplacement m_pc2Replacement;
        public CreatureContentsReplacement m_pc3Replacement;
        public CreatureContentsReplacement m_pc12Replacement;
        public CreatureContentsReplacement m_pc22Replacement;
        public CreatureContentsReplacement m_pc32Replacement;

        /// <summary>
        /// Asset paths set in the inspector; the attribute restricts them to sub-asset bundle paths
        /// of any UnityEngine.Object type.
        /// </summary>
        [SubAssetBundlePath(typeof(UnityEngine.Object))]
        public string[] m_preloadAssets;
        /// <summary>
        /// Released by reference in OnDestroy through AssetBundleUtil.SafeDestroyAssetHandles.
        /// </summary>
        IAssetHandle[] m_preloadAssetHandles;

        public TimeOptionManagerWrap TimeOptionManagerWrap { get { return m_timeOptionManagerWrap; } }

        /// <summary>
        /// Passed to VillageServerConnector.ChangeLogic during Awake, so a subclass must be able to
        /// return it before its own InitInherit has run.
        /// </summary>
        public abstract VillageUserState CurrentVillageUserState { get; }
        /// <summary>
        /// Read once in Awake and stored on the engine; other handlers branch on
        /// Engine.SceneLogicType rather than calling this again.
        /// </summary>
        protected abstract SceneLogicType GetSceneLogicType();
        /// <summary>
        /// Called near the end of Awake, after the engine, camera, time options and optional base
        /// UI are set up, and before TutorialGuideManager.StartButtonHide.
        /// </summary>
        protected abstract void InitInherit();
        protected abstract void OnEndGame();
        /// <summary>
        /// Receives only the game-server packets that ProcessBasePacket did not handle; its return
        /// value is ignored by ProcessPacket.
        /// </summary>
        protected abstract bool ProcessPacketInherit(IPacket packet);

        private void Awake()
        {
            // Clears the loading screen and schedules the previous scene's asset bundles for
            // delayed unloading before this scene configures the engine.
            LoadingSceneScript.ReleaseLoadingUI();
            AssetBundleManager.UnloadSceneAssetBundles(DeleteMode.Delay);

            if (m_additionalAudioController != null)
            {
                Engine.Engine.Instance.AdditionalAudioController = Instantiate(m_additionalAudioController);
                Util.SetBgmSoundVolume(Engine.Engine.Instance.AdditionalAudioController, Options.BgmSoundVolume);
				Util.SetEtcSoundVolume(Engine.Engine.Instance.AdditionalAudioController, Options.BgmSoundVolume);
				Util.SetSfxSoundVolume(Engine.Engine.Instance.AdditionalAudioController, Options.SfxSoundVolume);
            }

            Options.ApplyBloom();

            Engine.Engine.Instance.OnAllCharacterController = true;

            // PvP combat types are replaced by the engine's PvpCombatType, so a subclass returning
            // a PvP type still ends up with the specific PvP mode the engine holds.
            var combatType = GetCombatType();
            if (CombatTypeHelper.IsPvpType(combatType))
            {
                Engine.Engine.Instance.CombatType = Engine.Engine.Instance.PvpCombatType;
            }
            else
            {
                Engine.Engine.Instance.CombatType = GetCombatType();
            }
            Engine.Engine.Instance.SceneLogicType = GetSceneLogicType();

            // With useGUILayout false Unity skips the GUI layout pass for this behaviour's OnGUI.
            useGUILayout = false;
            Engine.Engine.Instance.CanFight = GetCanFight();

            // Makes sure exactly one StageClearScript sits on this object, whether or not the
            // scene already placed one.
            if (gameObject.GetComponent<StageClearScript>() == null)
                gameObject.AddComponent<StageClearScript>();

            if (Camera.main != null)
            {
                Engine.Engine.Instance.Camera = Camera.main.GetComponent<CameraScript>();
                // Clears the HideCreature layer bit so the main camera stops drawing it; "& 31"
                // keeps the shift in 0..31, so if NameToLayer returns -1 the result is 31 and bit
                // 31 is cleared.
                Camera.main.cullingMask &= ~(1 << (LayerMask.NameToLayer("HideCreature") & 31));
            }

            Engine.Engine.Instance.PlayMusic(m_bgmAudioID, 0.0f);
            m_bgmPlayed = true;

            // Resolved once here; every later use of m_attachComponent in this class relies on
            // this lookup.
            m_attachComponent = Engine.Engine.Instance.UIRoot.GetComponentInChildren<AttachComponent>();

            // Uses Engine.Camera, which Awake set just above only when Camera.main exists; the
            // zoom values come from the three inspector fields.
            Engine.Engine.Instance.Camera.SetZoom(m_zoomDistOffset, m_zoomFovOffset, m_zoomSpeed);
            Engine.Engine.Instance.Camera.ZoomIn = false;
            
            // Each scene starts with no sync target and as host; these engine flags carry over
            // between scenes unless set again.
            Engine.Engine.Instance.HasToSync = SyncTo.None;
            Engine.Engine.Instance.IsHost = true;

            Engine.Engine.Instance.Pc1Replacement = m_pc1Replacement;
            Engine.Engine.Instance.Pc2Replacement = m_pc2Replacement;
            Engine.Engine.Instance.Pc3Replacement = m_pc3Replacement;
            Engine.Engine.Instance.Pc12Replacement = m_pc12Replacement;
            Engine.Engine.Instance.Pc22Replacement = m_pc22Replacement;
            Engine.Engine.Instance.Pc32Replacement = m_pc32Replacement;

            Engine.Engine.Instance.FindBossSpawnPosition = false;


            // Makes this script the village connector's current logic, with the state reported by
            // the subclass, before any UI or subclass setup runs.
            Engine.Engine.Instance.VillageServerConnector.ChangeLogic(this, CurrentVillageUserState);

            // Created before InitBaseUI and InitInherit because InitPlayer and the event-notify
            // handler both use this wrapper.
            m_timeOptionManagerWrap = new TimeOptionManagerWrap(Engine.Engine.Instance.TimeOptionManager);

            // Only combat types for which ShouldInitUIAtStartUp is true build the HUD here; for
            // the rest InitBaseUI is protected and left for a subclass to call.
            if (CombatTypeHelper.ShouldInitUIAtStartUp(Engine.Engine.Instance.CombatType))
                InitBaseUI();

            InitInherit();

            // Runs last, after InitInherit, so it acts on whatever state the subclass set up.
            Engine.Engine.Instance.TutorialGuideManager.StartButtonHide();
        }

        /// <summary>
        /// Default combat type for scenes that do not override it; Awake maps PvP types through the
        /// engine before storing it.
        /// </summary>
        protected virtual CombatType GetCombatType()
        {
            return CombatType.Normal;
        }

        /// <summary>
        /// Stored into Engine.CanFight during Awake; scenes that must block fighting override this.
        /// </summary>
        protected virtual bool GetCanFight()
        {
            return true;
        }

        /// <summary>
        /// Start runs after every Awake in the scene, so the camera has been assigned and the
        /// subclass initialized before the class offset and StartInherit apply.
        /// </summary>
        private void Start()
        {
            ApplyCameraOffset();
            StartInherit();
        }

        /// <summary>
        /// Re-enables the HUD auto-play button only when the engine's auto-play backup flag is set,
        /// the scene is not a tutorial and a combat HUD exists.
        /// </summary>
        protected void SetAutoPlayButton()
        {
            if ((GetCombatType() != CombatType.Tutorial) && Engine.Engine.Instance.IsAutoPlayBackup && (Engine.Engine.Instance.UIContainer.CombatHUDScene != null))
            {
                Engine.Engine.Instance.UIContainer.CombatHUDScene.ActivateAutoButtonState();
            }
        }

        /// <summary>
        /// Re-initializes the idle camera from its current snapshot plus per-class offsets; for
        /// example a snapshot distance of 10 and a class offset of -1.5 gives 8.5, and the fov is
        /// shifted the same way. Latitude, longitude, height, right shift and follow rotation are
        /// kept.
        /// </summary>
        private void ApplyCameraOffset()
        {
            // The camp fire scene and scenes without a camera keep their camera as it is.
            if (this is CampFireLogicScript || Engine.Engine.Instance.Camera == null)
            {
                return;
            }

            var snapshot = Engine.Engine.Instance.Camera.Snap();
            var distOffset = Util.GetCameraDistanceOffset(Engine.Engine.Instance.PCClassID);
            var fovOffset = Util.GetCameraFovOffset(Engine.Engine.Instance.PCClassID);

            Engine.Engine.Instance.Camera.InitIdle(snapshot.Distance + distOffset, snapshot.Fov + fovOffset,
                snapshot.Latitude, snapshot.Longitude, snapshot.HeightOffset, snapshot.RightShift, snapshot.FollowTargetRotation);
        }

        protected virtual void StartInherit()
        {

        }

        /// <summary>
        /// Hook for refreshing a displayed guild name and emblem; it is called on guild join and,
        /// with an empty name and all emblem fields at -1, on forced leave from village or camp.
        /// </summary>
        protected virtual void CampFireGuildUpDate(string name, GuildEmblemMiniInfo markInfo)
        {

        }

        /// <summary>
        /// Returns the first object tagged "Respawn", or null when the scene has none.
        /// </summary>
        protected static GameObject GetRespawnGameObject()
        {
            GameObject respawner = GameObject.FindGameObjectWithTag("Respawn");
            return respawner;
        }

        /// <summary>
        /// Creates the local player through the engine with the scene's character light, the
        /// CreatureEventScript on this object (null if missing) and the time-option wrapper, so
        /// m_timeOptionManagerWrap must already exist. The combat UI and combat HUD are refreshed
        /// afterwards because they depend on the player.
        /// </summary>
        protected void InitPlayer(Vector3 position, float rotationY, NetID netID)
        {
            // 플레이어 초기화
            Engine.Engine.Instance.CreateMyPlayer(position, rotationY, netID.RawValue, GetCharacterLightPrefab(), gameObject.GetComponent<CreatureEventScript>(), m_timeOptionManagerWrap);

            if ( m_combatUI != null )
            {
                m_combatUI.OnPlayerCreated();
            }

            // Each call replaces the engine's move controller with a fresh one for the new player.
            Engine.Engine.Instance.MoveController = new MoveController();
            if (Engine.Engine.Instance.UIContainer.CombatHUDScene != null)
            {
                Engine.Engine.Instance.UIContainer.CombatHUDScene.SetHpPotionData();
                Engine.Engine.Instance.UIContainer.CombatHUDScene.SetSpecialPotionData();
                Engine.Engine.Instance.UIContainer.CombatHUDScene.SetSupportSkillButtonState();
            }
        }

        /// <summary>
        /// Follows StageEnv tag, StageEnvironmentScript component and its light field, returning
        /// null as soon as a link is missing.
        /// </summary>
        public static GameObject GetCharacterLightPrefab()
        {
            GameObject stageEnvObject = GameObject.FindGameObjectWithTag("StageEnv");
            if (stageEnvObject == null)
                return null;

            StageEnvironmentScript stageEnv = stageEnvObject.GetComponent<StageEnvironmentScript>();
            if (stageEnv == null)
                return null;

            return stageEnv.m_characterLight;
        }

        /// <summary>
        /// Builds the subclass HUD and wires its pause and BGM-toggle events to this script;
        /// subscriptions use +=, so each call adds them again, and a null HUD leaves them unwired.
        /// </summary>
        protected void InitBaseUI()
        {
            HUDScene hudScene = InitUI();
            if (hudScene != null)
            {
                hudScene.OnPauseEvent += OnPause;
                hudScene.OnToggleBgmEvent += OnToggleBGM;
            }
        }

        /// <summary>
        /// Pausing is ignored in network play and in InfinityTower, so the engine never freezes
        /// while others or a server are timing the session.
        /// </summary>
        void OnPause(bool paused)
        {
            if (CombatTypeHelper.IsNetworkPlay(Engine.Engine.Instance.CombatType) || Engine.Engine.Instance.CombatType == CombatType.InfinityTower)
                return;

            Engine.Engine.Instance.IsPaused = paused;
        }

        /// <summary>
        /// Flips the stored state and either restarts the scene track or stops music, so repeated
        /// toggles alternate between the two.
        /// </summary>
        void OnToggleBGM()
        {
            m_bgmPlayed = !m_bgmPlayed;
            if (m_bgmPlayed)
                Engine.Engine.Instance.PlayMusic(m_bgmAudioID, 0.0f);
            else
                Engine.Engine.Instance.StopMusic(-1.0f);
        }

        protected abstract HUDScene InitUI();
        protected abstract void UpdateInherit();

        /// <summary>
        /// Order matters: the engine ticks first, then game-server packets, then village packets,
        /// so subclass UpdateInherit sees state already updated by this frame's packets.
        /// </summary>
        private void Update()
        {
            Engine.Engine.Instance.Update();

            ProcessPacket();
            ProcessVillagePacket();

            UpdateInherit();

            m_distanceOffsetTracer.Update(Engine.Engine.Instance.Player, Engine.Engine.Instance.DeltaTime);
        }

        #region process_packet
        /// <summary>
        /// Drains the game-server queue until it is empty or a handler asks for a lock. Once
        /// locked, the remaining packets stay queued and this method returns at the second check
        /// each frame until something else clears PacketPopLocker.
        /// </summary>
        private void ProcessPacket()
        {
            //체크 패킷 연결 상태
            if (!Engine.Engine.Instance.NetworkIsAlive)
                return;

            //체크 패킷 처리된 상태
            if (Engine.Engine.Instance.PacketPopLocker.Locked)
                return;

            IPacket packet = Engine.Engine.Instance.Network.PopSinglePacket();
            bool lockPop = false;

            while (packet != null)
            {
                // Shared handlers get first refusal; only packets they report as unhandled reach
                // the subclass.
                if ( !ProcessBasePacket(packet, ref lockPop) )
                {
                    ProcessPacketInherit(packet);
                }

                // lockPop is only set through ProcessBasePacket's ref parameter, and none of its
                // shown cases assign it.
                if ( lockPop )
                {
                    Engine.Engine.Instance.PacketPopLocker.Locked = true;
                    return;
                }

                packet = Engine.Engine.Instance.Network.PopSinglePacket();
            }
        }

        /// <summary>
        /// Process a packet that shared by all scenes.
        /// </summary>
        /// <param name="packet"></param>
        /// <param name="lockPop">Lock further procceing to ensure order-guarantee.</param>
        private bool ProcessBasePacket(IPacket packet, ref bool lockPop)
        {
            // Each listed packet ID has one shared handler and returns true; the default case asks
            // chat and then party managers before reporting the packet as unhandled.
            switch (packet.ID)
            {
                case PacketID.EventNotify:
                    EventNotifyPacketProcess(packet as Packets.EventNotifyPacket);
                    return true;

                case PacketID.FriendInviteNotify:
                    FriendInviteNotifyConfirm(packet as Packets.FriendInviteNotifyPacket);
                    return true;

                case PacketID.FriendAcceptNotify:
                    FriendAccetpNotifyPacket(packet as Packets.FriendAcceptNotifyPacket);
                    return true;

                case PacketID.GuildNotifyUpdateGuildInfo:
                    Engine.Engine.Instance.GuildManager.GuildNotifyUpdateGuildInfo(packet);
                    return true;

                case PacketID.MissionAvailableRewardUpdate:
                    MissionAvailableRewardUpdateRecieved(packet as Packets.MissionAvailableRewardUpdatePacket);
                    return true;

                case PacketID.FriendDeletedNotify:
                    FriendDeletedNorifyPacket(packet as Packets.FriendDeletedNotifyPacket);
                    return true;

                case PacketID.FriendInviteCanceledNotify:
                    FriendInviteCanceledNotifyPacket(packet as Packets.FriendInviteCanceledNotifyPacket);
                    return true;

                case PacketID.BattleFriendInviteNotify:
                    OnBattleInviteNotify(packet as Packets.BattleFriendInviteNotifyPacket);
                    return true;

                case PacketID.ShopProductOpenNotify:
                    SetShopEventDataNotifyReceive(packet as Packets.ShopProductOpenNotifyPacket);
                    return true;

                // All three inventory notifications go to the same inventory refresh, which reads
                // the raw packet itself.
                case PacketID.InventoryInfoNotify:
                case PacketID.StackItemInfoNotify:
                case PacketID.GemInfoNotify:
                    Engine.Engine.Instance.InventoryManager.RefreshIAuctiontems(packet);
                    return true;
                case PacketID.TreasureBoxRewardNotify:
                    TreasureBoxRewardNotify(packet as Packets.TreasureBoxRewardNotifyPacket);
                    return true;
                case PacketID.ClientUpdaterNotify:
                    ClientUpdaterNotify(packet as Packets.ClientUpdaterNotifyPacket);
                    return true;
                // The guild manager is updated before the join notice and camp-fire guild refresh
                // run.
                case PacketID.GuildAcceptNotify:
                    Engine.Engine.Instance.GuildManager.ProcessNotifyPacket(packet);
                    OnVillageGuildAccept(packet as Packets.Guild.GuildAcceptNotifyPacket);
                    return true;
                case PacketID.GuildForceLeaveNotify:
                    GuildForceLeaveNotifyPacket(packet);
                    return true;
                case PacketID.GuildShopOpenNotify:
                    Engine.Engine.Instance.GuildManager.ProcessNotifyPacket(packet);
                    return true;
                case PacketID.WarfareSkillInfoNotify:
                    Engine.Engine.Instance.GuildManager.ProcessNotifyPacket(packet);
                    return true;
                case PacketID.GuildInfoUpdateNotify:
                    OnGuildNotifyInfoUpdate(packet as Packets.Guild.GuildInfoUpdateNotifyPacket);
                    return true;
                case PacketID.TimeCheckNotify:
                    OnTimeCheckNotify(packet as TimeCheckNotifyPacket);
                    return true;

                default:
                    {

                        // Chat gets the packet before party; the first manager that returns true
                        // consumes it.
                        if (Engine.Engine.Instance.ChatManager.ProcessGameServerPacekt(packet))
                            return true;

                        if (Engine.Engine.Instance.PartyManager.ProcessPackets(packet))
                            return true;

                        return false;
                    }
            }
        }

        /// <summary>
        /// Forwards the server's time-check flag to the data manager; virtual so scenes can react
        /// further.
        /// </summary>
        protected virtual void OnTimeCheckNotify(TimeCheckNotifyPacket packet)
        {
            Engine.Engine.Instance.DataManager.SetTimeCheckNotify(packet.IsTimeCheck);
        }

        /// <summary>
        /// Only acts while the player belongs to a guild, that is, when the guild ID's raw value is
        /// not -1. Whatever the buff shop table ID is, the guild gold, level, exp, remaining
        /// seconds and shop table are stored and the buff notice is shown.
        /// </summary>
        protected virtual void OnGuildNotifyInfoUpdate(Packets.Guild.GuildInfoUpdateNotifyPacket packet)
        {
            var myInfo = Engine.Engine.Instance.GuildManager.myGuildInfo;
            if (myInfo.GuildID.RawValue != -1)
            {
                if (Engine.Engine.Instance.GuildManager.GetGuildBuffAShopTableID() == -1)
                {
                    Engine.Engine.Instance.GuildManager.UpdateNotifyGuildInfo(packet.GuildGold, packet.GuildLevel, packet.GuildExp, packet.RemainSec, packet.ShopTableID);
                    Engine.Engine.Instance.CreateNotice(true, UIStringDatas.GetStringData(UIStringDatas.StringData.AgitApplyBuffNotice));
                }
                else
                {
                    Engine.Engine.Instance.GuildManager.UpdateNotifyGuildInfo(packet.GuildGold, packet.GuildLevel, packet.GuildExp, packet.RemainSec, packet.ShopTableID);
                    Engine.Engine.Instance.CreateNotice(true, UIStringDatas.GetStringData(UIStringDatas.StringData.AgitApplyBuffNotice));
                }
                Engine.Engine.Instance.UIContainer.IsLoaded(UIBundleType.GuildMainDialog);
            }
        }

        /// <summary>
        /// The guild manager applies the packet first; village and camp scenes then show a modal
        /// popup, and every other scene gets a short timed notice.
        /// </summary>
        protected virtual void GuildForceLeaveNotifyPacket(IPacket packet)
        {
            Engine.Engine.Instance.GuildManager.ProcessNotifyPacket(packet);

            if( Engine.Engine.Instance.SceneLogicType == SceneLogicType.Village || Engine.Engine.Instance.SceneLogicType == SceneLogicType.Camp)
                OnVillageGuildForceLeavePopup();
            else
                OnVillageGuildForceLeave();
        }

        /// <summary>
        /// Timed notice that closes itself after 1.5 seconds; skipped when no UI container exists.
        /// </summary>
        protected void OnVillageGuildForceLeave()
        {
            if (Engine.Engine.Instance.UIContainer != null)
            {
                var notice = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildKickedMemberNotifyAlert);
                Engine.Engine.Instance.UIContainer.CreateNotice(true, notice, null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f);
            }
        }

        /// <summary>
        /// Modal notice whose confirm closes all guild dialogs, then clears the camp-fire guild
        /// display using an empty name and an emblem with every field set to -1.
        /// </summary>
        protected void OnVillageGuildForceLeavePopup()
        {
            if (Engine.Engine.Instance.UIContainer != null)
            {
                var notice = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildKickedMemberNotifyAlert);
                Engine.Engine.Instance.UIContainer.CreateNoticeDialog(  0 
                                                                        , UIStringDatas.GetStringData(UIStringDatas.StringData.Notice)
                                                                        , UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm)
                                                                        , notice
                                                                        , new Action(Engine.Engine.Instance.UIContainer.CloseALLGuildDialog)
                                                                        , -1.0f
                                                                        , string.Empty
                                                                        , false
                                                                        , false
                                                                        , false );
            
                var emblem_mini_info = new GuildEmblemMiniInfo();
                emblem_mini_info.MainIndex = -1;
                emblem_mini_info.MainColor = -1;
                emblem_mini_info.BaseInnerColor = -1;
                emblem_mini_info.BaseOutterColor = -1;
                CampFireGuildUpDate(string.Empty, emblem_mini_info);
            }
        }

        /// <summary>
        /// Shows the joined guild's name in a 1.5-second notice and passes the packet's name and
        /// emblem to the camp-fire hook; nothing happens without a UI container.
        /// </summary>
        protected  void OnVillageGuildAccept(Packets.Guild.GuildAcceptNotifyPacket packet)
        {
            if (Engine.Engine.Instance.UIContainer != null)
            {
                var notice = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildSucceededJoiningGuildAlert, packet.GuildName);
                Engine.Engine.Instance.UIContainer.CreateNotice(true, notice, null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f);
                CampFireGuildUpDate(packet.GuildName, packet.GuildEmblemMiniInfo);
            }
        }

        /// <summary>
        /// Applies the server's client-data update packet through the shared updater.
        /// </summary>
        protected void ClientUpdaterNotify(Packets.ClientUpdaterNotifyPacket packet)
        {
            ClientDataUpdater.ClientDataUpdate(packet);
        }

        /// <summary>
        /// A result of 0 means a reward: the first item added to the first treasure box is handed
        /// to the chest manager before the client updater is applied. Any other result passes a
        /// null item along with the result code.
        /// </summary>
        protected void TreasureBoxRewardNotify(Packets.TreasureBoxRewardNotifyPacket packet)
        {
            if (packet._Result == 0)
            {
                Engine.Engine.Instance.TreasureChestManager.SetNewBox(packet._ClientUpdater._TreasureBoxs[0]._AddItem[0], packet._Result);
                ClientDataUpdater.ClientDataUpdate(packet._ClientUpdater);
            }
            else 
            {
                Engine.Engine.Instance.TreasureChestManager.SetNewBox(null, packet._Result);
            }
        }
        /// <summary>
        /// Village packets are not locked like game-server packets; every queued packet is drained
        /// in this frame, with chat handling first and the subclass getting the rest.
        /// </summary>
        private void ProcessVillagePacket()
        {
            //체크 패킷 연결 상태
            if (!Engine.Engine.Instance.VillageNetworkIsAlive)
                return;

            IPacket packet = Engine.Engine.Instance.VillageNetwork.PopSinglePacket();
            while (packet != null)
            {
                if ( ProcessVillageChatPacket(packet) )
                {
                    packet = Engine.Engine.Instance.VillageNetwork.PopSinglePacket();
                    continue;
                }

                ProcessVillagePacketInherit(packet);

                packet = Engine.Engine.Instance.VillageNetwork.PopSinglePacket();
            }
        }

        private bool ProcessVillageChatPacket(IPacket packet)
        {
            return Engine.Engine.Instance.ChatManager.ProcessVillagePacket(packet);
        }

        /// <summary>
        /// Stores every event except plain Notify events, then updates UI only when a UI container
        /// exists. Outside combat, Ranker events show a bless notice, Notify events show their text
        /// for 1.5 seconds and every other type applies the newly extracted time options to the
        /// player; the event UI refreshes in every scene.
        /// </summary>
        void EventNotifyPacketProcess(Packets.EventNotifyPacket packet)
        {
            var eventType = packet.EventInfo.ServerEventType;
			if ( eventType != Packets.ServerEventType.Notify )
				Engine.Engine.Instance.EventInfoManager.Add(packet.EventInfo);
            if (Engine.Engine.Instance.UIContainer != null)
            {
                if (Engine.Engine.Instance.SceneLogicType != SceneLogicType.Combat)
                {
                    if (eventType == Packets.ServerEventType.Ranker)
                    {
                        Engine.Engine.Instance.UIContainer.CreateBlessNotice(   false
                                                                                , UIStringDatas.GetStringData(   UIStringDatas.StringData.RankingBlessActiveBuffNotice )
                                                                                , (System.Action)null);
                    }
					else if (eventType == Packets.ServerEventType.Notify)
					{
						Engine.Engine.Instance.UIContainer.CreateNotice(false, packet.EventInfo.Notify, null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f); 
					}
					else
					{
                        // Only runs when extraction returns at least one entry, so an event
                        // without time options leaves the wrapper and player untouched.
                        var infos = Engine.Engine.Instance.EventInfoManager.ExtractTimeOptionInfos();
                        if (infos.Length > 0)
                        {
                            m_timeOptionManagerWrap.AddRange(infos);
                            m_timeOptionManagerWrap.ApplyAll(Engine.Engine.Instance.Player);
                        }
                    }
                }
                Engine.Engine.Instance.EventUIManager.OnUpdateEvents();
            }
        }
        /// <summary>
        /// Shows the sender's name with the request text, adds them to the request list and drops
        /// them from the random list.
        /// </summary>
        private void FriendInviteNotifyConfirm(FriendInviteNotifyPacket packet)
        {
            string friend_name = packet.FriendInfo.CreatureName;
            var hudScene = m_attachComponent.GetComponentInChildren<HUDScene>();
            if (hudScene != null)
            {
                hudScene.setNoticeLabel(0, friend_name + UIStringDatas.GetStringData(UIStringDatas.StringData.RequestAddToFriendList), null);
            }
            Engine.Engine.Instance.FriendsManager.Add(FriendListType.RequestFriendList, new WarppedFriendInfo(packet.FriendInfo));
            Engine.Engine.Instance.FriendsManager.Remove(FriendListType.RandomList, new WarppedFriendInfo(packet.FriendInfo));
        }

        /// <summary>
        /// Moves the accepted friend into the friend list and removes them from the invited,
        /// request and random lists.
        /// </summary>
        private void FriendAccetpNotifyPacket(FriendAcceptNotifyPacket packet)
        {
            string friend_name = packet.FriendInfo.CreatureName;
            var hudScene = m_attachComponent.GetComponentInChildren<HUDScene>();
            if (hudScene != null)
            {
                hudScene.setNoticeLabel(0, friend_name + UIStringDatas.GetStringData(UIStringDatas.StringData.ConfirmAddToFriendList), null);
            }
            Engine.Engine.Instance.FriendsManager.Add(FriendListType.FriendList, new WarppedFriendInfo(packet.FriendInfo));
            Engine.Engine.Instance.FriendsManager.Remove(FriendListType.InvitedFriendList, new WarppedFriendInfo(packet.FriendInfo));
            Engine.Engine.Instance.FriendsManager.Remove(FriendListType.RequestFriendList, new WarppedFriendInfo(packet.FriendInfo));
            Engine.Engine.Instance.FriendsManager.Remove(FriendListType.RandomList, new WarppedFriendInfo(packet.FriendInfo));
        }

        /// <summary>
        /// The removal key is a FriendInfo carrying only the target user ID. IsSentInvite picks the
        /// invited list (our request was denied) or the request list (their request was withdrawn);
        /// the name is looked up before removal so the notice can show it.
        /// </summary>
        private void FriendInviteCanceledNotifyPacket(FriendInviteCanceledNotifyPacket packet)
        {
            var target_user_id = packet.TargetUserID;
            HUDScene hud_scene = m_attachComponent.GetComponentInChildren<HUDScene>();
            FriendInfo _friendInfo = new FriendInfo();
            _friendInfo.UserID = target_user_id;
            if (packet.IsSentInvite)
            {
                WarppedFriendInfo removing = Engine.Engine.Instance.FriendsManager.IndexToFriendInfo(FriendListType.InvitedFriendList, target_user_id);
                if (hud_scene != null)
                {
                    hud_scene.setNoticeLabel(0, removing.m_info.CreatureName + UIStringDatas.GetStringData(UIStringDatas.StringData.DeniedFriendRequest),null);
                }
                Engine.Engine.Instance.FriendsManager.Remove(FriendListType.InvitedFriendList, new WarppedFriendInfo(_friendInfo));
            }
            else
            {
                WarppedFriendInfo removing = Engine.Engine.Instance.FriendsManager.IndexToFriendInfo(FriendListType.RequestFriendList, target_user_id);
                if (hud_scene != null)
                {
                    hud_scene.setNoticeLabel(0, removing.m_info.CreatureName + UIStringDatas.GetStringData(UIStringDatas.StringData.CancelFriendInvited),null);
                }
                Engine.Engine.Instance.FriendsManager.Remove(FriendListType.RequestFriendList, new WarppedFriendInfo(_friendInfo));
            }
        }

        /// <summary>
        /// Looks up the friend's name before removal so the HUD notice can show it, then removes
        /// the entry keyed by user ID only.
        /// </summary>
        private void FriendDeletedNorifyPacket(FriendDeletedNotifyPacket packet)
        {
            var target_user_id = packet.FriendUserID;
            FriendInfo _friendInfo = new FriendInfo();
            _friendInfo.UserID = target_user_id;
            WarppedFriendInfo removing = Engine.Engine.Instance.FriendsManager.IndexToFriendInfo(FriendListType.FriendList, target_user_id);
            HUDScene hud_scene = m_attachComponent.GetComponentInChildren<HUDScene>();
            if (hud_scene != null)
            {
                hud_scene.setNoticeLabel(0, removing.m_info.CreatureName + UIStringDatas.GetStringData(UIStringDatas.StringData.DeletedFriend),null);
            }
            Engine.Engine.Instance.FriendsManager.Remove(FriendListType.FriendList, new WarppedFriendInfo(_friendInfo));
        }

        /// <summary>
        /// Holds the last battle invite so ConfirmInvite and DenineInvite can read its map, room,
        /// user and village server IDs; a newer invite overwrites it.
        /// </summary>
        BattleFriendInviteNotifyPacket invitedPacket;
        /// <summary>
        /// The invite is stored and the entrance dialog shown only when a HUDScene exists under the
        /// attach component; otherwise no reply is sent.
        /// </summary>
        void OnBattleInviteNotify(BattleFriendInviteNotifyPacket packet)
        {
            HUDScene scene = m_attachComponent.GetComponentInChildren<HUDScene>();

            if (scene != null)
            {
                invitedPacket = packet;
                Engine.Engine.Instance.UIContainer.CreatePartyEntranceNoticeDialog(packet.CreatureName, packet.MapID, packet.TerritoryID, ConfirmInvite, DenineInvite);
            }
        }

        /// <summary>
        /// Hands the opened product states to the shop data manager.
        /// </summary>
        void SetShopEventDataNotifyReceive(ShopProductOpenNotifyPacket packet)
        {
            Engine.Engine.Instance.ShopDataManager.ProcessPacketShopProductStateInfos(packet.ShopProductOpenInfos);
        }


        // 초대한 플레이어에게 입장 confirm을 보내거나 입장을 시도하지 않음.
        protected virtual void ConfirmInvite(CombatTicketType ticketType, bool[] stageBlessArray)
        {
			// A dungeon that cannot open, or too little free inventory for raid or exploration,
			// turns acceptance into a refusal sent back to the inviter.
			var mapInfo = MapTable.Get(invitedPacket.MapID);
			if (!MapTable.IsCanOpenDungeon(mapInfo) ||
				!CheckInventoryEmptyArea(mapInfo.CombatType))
            {
                DenineInvite();
                return;
            }

			// The bless array must have at least four entries; they are passed in order together
			// with the map's combat type.
			Engine.Engine.Instance.SetStageBlessEnable(stageBlessArray[0], stageBlessArray[1], stageBlessArray[2], stageBlessArray[3], mapInfo.CombatType);
	
			// Loads the inviter's map and room with the chosen ticket type.
			Engine.Engine.Instance.LoadCombatLevel(invitedPacket.MapID, invitedPacket.UserID, invitedPacket.RoomID, true, ticketType, true);
        }

        /// <summary>
        /// Only EliteRaid and Exploration are checked, each against its own formula value; for
        /// example 3 free slots against a requirement of 5 fails and shows the not-enough-inventory
        /// dialog. Every other combat type returns true.
        /// </summary>
        bool CheckInventoryEmptyArea(CombatType combatType)
        {
            //미사용 인벤토리 갯수 파악
            bool canEnter = true;
            int empty_inventory_count = Engine.Engine.Instance.InventoryManager.RemainInventoryCount;
            if (combatType == CombatType.EliteRaid)
            {
                int invteryCondition = FormulaTable.Get(FormulaDataTitle.RaidModeNeedInventoryCount).Value;
                if (empty_inventory_count < invteryCondition)
                {
                    canEnter = false;
                }

                if (canEnter == false)
                {
                    Engine.Engine.Instance.UIContainer.CreateNoticeDialog(  0
                                                                            , UIStringDatas.GetStringData(UIStringDatas.StringData.Notice)
                                                                            , UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm)
                                                                            , UIStringDatas.GetStringData(UIStringDatas.StringData.NotEnoughInventoryArea)
                                                                            , null
                                                                            , -1.0f
                                                                            , string.Empty
                                                                            , true
                                                                            , false
                                                                            , false );
                    return canEnter;
                }
            }
            else if (combatType == CombatType.Exploration)
            {
                int invteryCondition = FormulaTable.Get(FormulaDataTitle.ExploreDungeonModeNeedInventoryCount).Value;
                if (empty_inventory_count < invteryCondition)
                {
                    canEnter = false;
                }

                if (canEnter == false)
                {
                    Engine.Engine.Instance.UIContainer.CreateNoticeDialog(  0
                                                                            , UIStringDatas.GetStringData(UIStringDatas.StringData.Notice)
                                                                            , UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm)
                                                                            , UIStringDatas.GetStringData(UIStringDatas.StringData.NotEnoughInventoryArea)
                                                                            , null
                                                                            , -1.0f
                                                                            , string.Empty
                                                                            , true
                                                                            , false
                                                                            , false );
                    return canEnter;
                }
            }

            return canEnter;
        }
        
        /// <summary>
        /// Builds the cancel reply from the stored invite's village server ID, user ID and creature
        /// name and sends it to the game server.
        /// </summary>
        void DenineInvite()
        {
            var packet = new BattleFriendInviteCancelPacket();
            packet.VillageServerID = invitedPacket.VillageServerID;
            packet.UserID = invitedPacket.UserID;
            packet.CreatureName = invitedPacket.CreatureName;
            Engine.Engine.Instance.Network.Send(packet, true);
        }

        /// <summary>
        /// Forwards the reward-available mission list to ProcessQuestComplete.
        /// </summary>
        void MissionAvailableRewardUpdateRecieved(MissionAvailableRewardUpdatePacket packet)
        {
           ProcessQuestComplete(packet.RewardAvailableMissions);
        }

        /// <summary>
        /// Walks the missions once: quest-book entries (except those whose condition key is
        /// "Mission_Clear") go into a list stored on the engine, diary entries with a usable name
        /// are queued as notices, and guardian entries are matched against the guardian table and
        /// dispatched by scene type. The queued notices start at the end.
        /// </summary>
        private void ProcessQuestComplete(MissionInfoKey[] rewardAvailableMissions)
        {
            List<MissionQuestBookInfo> questCompleteList = new List<MissionQuestBookInfo>();
            for (int i = 0; i < rewardAvailableMissions.Length; ++i)
            {
                switch (rewardAvailableMissions[i].MissionType)
                {
                    case MissionType.MISSION_TYPE_QUEST_BOOK:
                        {
                            MissionQuestBookInfo item = ServerLibrary.Packets.MissionTable.GetMissionQuestBookInfo(rewardAvailableMissions[i].ID.RawValue);
                            if (item != null && item.ConditionInfo.Key != "Mission_Clear")
                            {
                                questCompleteList.Add(item);
                            }
                        }
                        break;

                    case MissionType.MISSION_TYPE_DIARY:
                        {
                            var diaryInfo = ServerLibrary.Packets.MissionTable.GetDiaryInfo(rewardAvailableMissions[i].ID);
                            if (diaryInfo == null)
                            {
                                // Diary entries missing from the table are logged and skipped;
                                // continue moves to the next mission.
                                UnityEngine.Debug.LogErrorFormat("can not GetDiaryInfo({0})", rewardAvailableMissions[i].ID);
                                continue;
                            }

                            var category = diaryInfo.Category;                            

                            var dupName = ServerLibrary.Packets.MissionTable.GetMissionName(rewardAvailableMissions[i].ID);
                            // Null or whitespace-only names are skipped with a warning carrying
                            // index, type and ID, so no blank notice is queued.
                            if (dupName == null || string.IsNullOrEmpty(dupName.Trim()))
                            {
                                UnityEngine.Debug.LogWarningFormat("{0}: type:{1} id:{2}", i, rewardAvailableMissions[i].MissionType.ToString(), rewardAvailableMissions[i].ID.RawValue);
                                continue;
                            }
                            QuestClearInfo QuestName = new QuestClearInfo(dupName, rewardAvailableMissions[i].MissionType, category);
                            m_questCompleteStrQueue.Enqueue(QuestName);
                        }
                        break;
                    case MissionType.MISSION_TYPE_GUARDIAN:

                        // Every guardian table entry whose ID equals the mission's raw ID is
                        // dispatched to the hook for the current scene type.
                        ServerLibrary.Packets.GuardianMissionTableInfo[] list =  ServerLibrary.Packets.MissionTable.GetGuardianMissionInfos();
                        if (list == null)
                        {
                            UnityEngine.Debug.LogErrorFormat("can not GetDiaryInfo({0})", rewardAvailableMissions[i].ID);
                        }

                        for(int guardID = 0; guardID < list.Length; guardID++)
                        {
                            if (list[guardID].ID == rewardAvailableMissions[i].ID.RawValue)
                            {   
                                if (Engine.Engine.Instance.SceneLogicType == SceneLogicType.Village) 
                                    OnVillageGuardianMission(list[guardID], rewardAvailableMissions[i]);
                                if (Engine.Engine.Instance.SceneLogicType == SceneLogicType.Camp)
                                    OnCampFireGuardianMission(list[guardID], rewardAvailableMissions[i]);
                                // In combat scenes the private OnGuardianMission runs rather than
                                // the virtual OnCombatGuardianMission.
                                if (Engine.Engine.Instance.SceneLogicType == SceneLogicType.Combat)
                                    OnGuardianMission(list[guardID], rewardAvailableMissions[i]);
                            }
                        }

                        break;

                }
            }
            // Replaces the engine's list on every call, so a packet with no qualifying quest-book
            // missions leaves it empty.
            Engine.Engine.Instance.QuestCompleteList = questCompleteList;
            
            // Starts showing queued notices; each notice re-calls this method when it closes.
            MissionCompleteListDelete();
        }

        /// <summary>
        /// Shows one queued notice and passes itself as the close callback, so a queue of three
        /// items produces three 1.5-second notices in sequence. Quest-book items use the
        /// MissionClear suffix; other types use Complete_1 for daily diaries and Complete_2
        /// otherwise. Returns at once on an empty queue.
        /// </summary>
        public virtual void MissionCompleteListDelete()
        {
            if (m_questCompleteStrQueue == null ||
                m_questCompleteStrQueue.Count == 0)
            {   
                return;
            }

            QuestClearInfo item = m_questCompleteStrQueue.Dequeue();

            string MissionType = string.Empty;
            
            if (item.m_missionType == ServerLibrary.Packets.MissionType.MISSION_TYPE_QUEST_BOOK)
            {
                MissionType = UIStringDatas.GetStringData( UIStringDatas.StringData.MissionClear ); 
            }
            else
            {
                if(item.m_missionDiaryCategory == MissionDiaryCategory.MISSION_DIARY_TYPE_DAILY)
                    MissionType = UIStringDatas.GetStringData( UIStringDatas.StringData.Complete_1 );
                else
                    MissionType = UIStringDatas.GetStringData( UIStringDatas.StringData.Complete_2 );
            }

            m_attachComponent.CreateNotice(false, item.m_questName + " " + MissionType, MissionCompleteListDelete, string.Empty, NoticeWindow.CloseType.Timer,1.5f);
        }

        /// <summary>
        /// Coroutine for a timed cutscene: pauses music, blocks the screen for playSec + 1 seconds,
        /// turns off the UI and show-window cameras while the main camera draws every layer, then
        /// restores everything and calls onComplete. For example playSec 5 and blockCancelSec 2
        /// ignore taps until 2 seconds have passed.
        /// </summary>
        public IEnumerator StartScenePlay(float playSec, float blockCancelSec, Action onComplete, EventReceiveSocket[] abortEventSockets)
        {
            AudioController.PauseMusic(0.4f);
			
            yield return new WaitForSeconds( 0.2f );

            // The extra second keeps the block in place past the playback loop, until the cameras
            // are restored.
            Engine.Engine.Instance.UIContainer.BlockScreen( false, 0 , playSec + 1.0f );

            var blockingCamera = NGUITools.FindInParents<Camera>(Engine.Engine.Instance.UIContainer.gameObject);
            // Nullable masks record whether each camera was found, so only changed cameras are
            // restored afterwards.
            int? originalBlockCameraCullingMask = null;
            if( blockingCamera != null )
            {
                originalBlockCameraCullingMask = blockingCamera.cullingMask;
                blockingCamera.cullingMask = 0;
                blockingCamera.enabled = false;
            }

            Camera showWindowCamera = null;
            int? originalShowWindowCameraCullingMask = null;
            var showWindowScript = FindObjectOfType<ShowWindowScript>();
            if(showWindowScript != null)
            {
                showWindowCamera = showWindowScript.GetComponent<Camera>();
                if( showWindowCamera != null )
                {
                    originalShowWindowCameraCullingMask = showWindowCamera.cullingMask;
                    showWindowCamera.cullingMask = 0;
                    showWindowCamera.enabled = false;
                }
            }

            Camera mainCamera = Camera.main;
            int? originalMainCameraCullingMask = null;
            if (mainCamera != null)
            {
                originalMainCameraCullingMask = mainCamera.cullingMask;
                // ~0 sets every bit, so during playback the main camera also draws layers such as
                // HideCreature that Awake removed.
                mainCamera.cullingMask = ~(0);
            }

            // Starts at 0.2 to count the initial WaitForSeconds; time then advances by the
            // engine's delta, not Unity's, once per frame.
            float curPlaySec = 0.2f;
            while( curPlaySec < playSec )
            {
                if( IsCancelScenePlay(curPlaySec, blockCancelSec) )
                    break;

                curPlaySec += Engine.Engine.Instance.DeltaTime;

                yield return null;
            }

            // The abort sockets fire after playback ends, whether it ran out or was cancelled.
            if( abortEventSockets != null )
            {
                for(int i=0;i<abortEventSockets.Length;++i)
                    abortEventSockets[i].Activate(Engine.Engine.Instance.Player, gameObject);
            }

            Engine.Engine.Instance.Camera.StopCameraAnimation();

            AudioController.UnpauseMusic(0.0f);

            // Cameras are restored in the reverse order they were changed, and the two UI cameras
            // are re-enabled only if they were found.
            if( originalMainCameraCullingMask.HasValue )
            {
                mainCamera.cullingMask = originalMainCameraCullingMask.Value;
            }

            if( originalShowWindowCameraCullingMask.HasValue )
            {
                showWindowCamera.cullingMask = originalShowWindowCameraCullingMask.Value;
                showWindowCamera.enabled = true;
            }

            if( originalBlockCameraCullingMask.HasValue )
            {
                blockingCamera.cullingMask = originalBlockCameraCullingMask.Value;
                blockingCamera.enabled = true;
            }

            // The UI dimmer is always turned off at the end, whether or not this coroutine enabled
            // it.
            Engine.Engine.Instance.UIContainer.GetDimmer.enabled = false;

            if (onComplete != null)
                onComplete();
        }
        
        /// <summary>
        /// No cancel before blockCancelSec; after it, editor and standalone builds cancel on a
        /// press of mouse button 0, 1 or 2 this frame, and other platforms on any active touch.
        /// </summary>
        private bool IsCancelScenePlay(float curPlaySec, float blockCancelSec)
        {
            if (curPlaySec < blockCancelSec)
                return false;

            if (Util.IsEditor || Util.IsStandalone)
            {
                for (int i = 0; i < 3; ++i)
                {
                    if (Input.GetMouseButtonDown(i))
                        return true;
                }
                return false;
            }

            return Input.touchCount > 0;
        }

        /// <summary>
        /// Default ignores village packets that chat did not consume; scenes with village logic
        /// override it.
        /// </summary>
        protected virtual void ProcessVillagePacketInherit(IPacket packet)
        {
            
        }
        #endregion

        #region moveScene

        /// <summary>
        /// Sends a multi-battle cancel request and waits for the confirmation in a coroutine on
        /// this script.
        /// </summary>
        protected void OnExitWaitRoom()
        {
            var boomerang = new PacketBoomerangForGameServer<MultiBattleCancelRequestPacket, MultiBattleCancelConfirmtPacket>(new MultiBattleCancelRequestPacket());
            StartCoroutine(boomerang.Go(this, OnCancelConfirm, true));
        }

        /// <summary>
        /// Only a successful cancel stores the rest time and leaves for the village or camp; a
        /// failed one keeps the player here.
        /// </summary>
        private void OnCancelConfirm(MultiBattleCancelConfirmtPacket packet)
        {
            if (packet.IsSuccess)
            {
                Engine.Engine.Instance.RestManager.RestTime = packet.RestSeconds;
                OnGotoVillage();
            }
        }

        /// <summary>
        /// Any failed battle-end exchange sends the player back to the village or camp.
        /// </summary>
        protected void OnBattleEndFail(PacketBoomerangResult result)
        {
            OnGotoVillage();
        }

        /// <summary>
        /// LocalDataContainer.IsVillageState picks the village scene over the camp fire scene.
        /// </summary>
        protected void OnGotoVillage()
        {
            Debug.Log("OnGotoVillage");
            if(LocalDataContainer.IsVillageState)
                Engine.Engine.Instance.LoadPeaceLevel("SceneVillage_R", true);
            else
                Engine.Engine.Instance.LoadPeaceLevel("Campfire_Map_R", true);
        }

        protected void OnGotoPartyCamp()
        {
            Engine.Engine.Instance.LoadPeaceLevel("Party_Camp", true);
        }

        protected virtual void OnGotoSelectPC()
        {
            Engine.Engine.Instance.LoadPeaceLevel("Character_Select_Stage", true);
        }
        #endregion

        #region quit_dialog
        /// <summary>
        /// Handles the Escape key in one frame. It does nothing while the UI camera exists but is
        /// disabled (as during StartScenePlay), and otherwise pops a dialog and clears the
        /// better-equipped marker. An open chat window takes priority; then, if PopList reports no
        /// dialog left to close, the quit dialog is toggled.
        /// </summary>
        protected virtual void CheckQuitButton()
        {
            if (!IsPressBackButton())
                return;

            var blockingCamera = NGUITools.FindInParents<Camera>(Engine.Engine.Instance.UIContainer.gameObject);
            if (blockingCamera != null && !blockingCamera.isActiveAndEnabled)
            {
                return;
            }

            var backDialogIsClose = DialogManager.PopList();
            Engine.Engine.Instance.InventoryManager.BetterEquipedItemClear();

            var chatDialog = Engine.Engine.Instance.UIContainer.GetChatDialog;
            if (chatDialog != null && chatDialog.NowChatWindowState)
            {
                chatDialog.NowChatWindowState = false;
                return;
            }
            
            if (backDialogIsClose)
            {
                if(m_quitDialog != null)
                {
                    CloseQuitDialog();
                }
                else 
                {
                    // A running tutorial blocks opening the quit dialog, but an already open one
                    // can still be closed.
                    if( Engine.Engine.Instance.TutorialGuideManager.TutorialStarted )
                        return;

                    m_quitDialog = Engine.Engine.Instance.UIContainer.CreateAosGameEndDialog();
                    if( m_quitDialog == null )
                        return;

                    // Both buttons close the dialog; only confirm also quits the application.
                    m_quitDialog.SetData(OnQuitConfirmByBackButton, OnQuitCancelByBackButton);
                }
            }
        }

        protected bool IsPressBackButton()
        {
            return Input.GetKeyDown(KeyCode.Escape);
        }

        /// <summary>
        /// Non-null only while the quit dialog is shown; CloseQuitDialog destroys it and clears
        /// this field so the next Escape opens a new one.
        /// </summary>
        private AOSGameEndDialog m_quitDialog = null;
        private void CloseQuitDialog()
        {
            if (m_quitDialog != null)
            {
                Destroy(m_quitDialog.gameObject);
                m_quitDialog = null;
            }
        }

        private void OnQuitConfirmByBackButton()
        {
            CloseQuitDialog();

            Application.Quit();
        }

        private void OnQuitCancelByBackButton()
        {
            CloseQuitDialog();
        }

        #endregion

        /// <summary>
        /// Per-scene teardown runs only on a normal scene change. The subclass hook runs after
        /// preload handles are freed but before the creature and trigger repositories are cleared
        /// and nulled; the engine flags are then reset and held assets released and flushed.
        /// </summary>
        private void OnDestroy()
        {
            if (m_applicationQuit)
                return;

            AssetBundleUtil.SafeDestroyAssetHandles(ref m_preloadAssetHandles);

            OnDestoryInherit();

            Engine.Engine.Instance.CreatureRepository.Clear();
            Engine.Engine.Instance.CreatureRepository = null;
            Engine.Engine.Instance.TriggerRepository.Clear();
            Engine.Engine.Instance.TriggerRepository = null;

            Engine.Engine.Instance.IsAutoPlay = false;
            Engine.Engine.Instance.IsAutoSkill = false;
            Engine.Engine.Instance.IsPaused = false;
            Engine.Engine.Instance.ButtonPressed = false;
            Engine.Engine.Instance.AttackButtonPressed = false;
            Engine.Engine.Instance.AdditionalAudioController = null;
            Engine.Engine.Instance.IsExplorationAutoMove = false;
            Engine.Engine.Instance.IsExplorationAutoPointMove = false;

            Engine.Engine.Instance.AssetManager.ReleaseHoldedAssets();
            Engine.Engine.Instance.AssetManager.FlushDeleteRequests();

            AssetBundleManager.FlushDeleteRequests(false);
        }

        /// <summary>
        /// The default clears the engine core; an override that does not call base leaves it in
        /// place.
        /// </summary>
        protected virtual void OnDestoryInherit()
        {
            Engine.Engine.Instance.Core = null;
        }

        /// <summary>
        /// Requests another user's creature info for the given class, with the same "Failed" text
        /// for all three failure messages; success opens the character info dialog.
        /// </summary>
        public void RequestCharacterInfo(UserID friendUserID, ClassID classId)
        {
            var failedMessage = UIStringDatas.GetStringData(UIStringDatas.StringData.Failed);
            var request = new UserCreatureInfoRequestPacket(friendUserID);
            request.ClassID = classId;
            var boomerang = new PacketBoomerangForGameServer<UserCreatureInfoRequestPacket, UserCreatureInfoConfirmPacket>(request, failedMessage, failedMessage, failedMessage);
            StartCoroutine(boomerang.Go(this, OnConfirmShowCreatureInfo, true));
        }

        /// <summary>
        /// A packet reporting failure opens nothing.
        /// </summary>
        private void OnConfirmShowCreatureInfo(UserCreatureInfoConfirmPacket packet)
        {
            if (packet.Success)
            {
                CreateCharacterInfoDialog(packet.CreatureInfo, packet.CreatureRankingInfo, packet.CreatureInfo.GuildName);
            }
        }

        /// <summary>
        /// The dialog is created inside the BlockScreen callback, so it appears only after the
        /// screen block is in place.
        /// </summary>
        public void CreateCharacterInfoDialog(CreatureInfo target, CreatureRankingInfo rankingInfo, string guildName)
        {
            Engine.Engine.Instance.UIContainer.BlockScreen(true, 0, null, () =>
            {
                Engine.Engine.Instance.UIContainer.CreateCharacterInfoDialog(target, rankingInfo, guildName);
            });
        }

        /// <summary>
        /// Unity calls this before destroying objects on quit, so the flag is set in time for
        /// OnDestroy to skip teardown.
        /// </summary>
        void OnApplicationQuit()
        {
            m_applicationQuit = true;

            if (Engine.Engine.Instance != null)
                Engine.Engine.Instance.ApplicationQuit();
        }

        /// <summary>
        /// Steps the connect enumerator once per frame until it finishes. An error is logged but
        /// the result is still read; any code other than "0" or "-1" logs out, closes the game
        /// connection if open, removes the waiting dialog and shows the server message with a
        /// confirm that loads the booting scene.
        /// </summary>
        IEnumerator CheckUDW()
        {
            UDW udw = new UDW();
            IEnumerator iterator = udw.Connect(Config.UdwState, Config.ServerURL, Config.PatchServerURL, ExecuteVersion.GetVersionString());
            while (iterator.MoveNext())
                yield return null;

            if (string.IsNullOrEmpty(udw.GetError()) == false)
            {
                Debug.LogError(udw.GetError());
                yield return null;
            }

            UDW.Result result = udw.GetResult();


            if (result.Code != "0" && result.Code != "-1") //udw 자체에 문제가 있는 경우
            {

                if (Engine.Engine.Instance.NetworkIsAlive)
                {
                    Engine.Engine.Instance.Network.Send(new LogoutPacket(), true);
                    Engine.Engine.Instance.Network.Close();
                }

                Engine.Engine.Instance.UIContainer.LoadingWaitingDialogDestroy(string.Empty);

                Engine.Engine.Instance.UIContainer.CreateNoticeDialog(  0
                                                                        , UIStringDatas.GetStringData(UIStringDatas.StringData.Notice)
                                                                        , UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm)
                                                                        , result.Msg
                                                                        , AssetBundleUtil.LoadBootingScene
                                                                        , -1.0f
                                                                        , string.Empty
                                                                        , false
                                                                        , true
                                                                        , true );
            }
        }

        private void OnApplicationPause(bool pause)
        {
            if (!Application.isMobilePlatform)
            {
                return;
            }

            if (pause)
            {
                return;
            }
        }


        #region guardian mission

        /// <summary>
        /// Hook run after the village server confirms entry; the base does nothing.
        /// </summary>
        public virtual void OnEnterVillageConfirm(AuthorizeVillageConfirmPacket confirm, int villageId, bool showNotice)
        {
            
        }

        /// <summary>
        /// Guardian mission hooks for village, camp fire and combat scenes; the base versions do
        /// nothing.
        /// </summary>
        protected virtual void OnVillageGuardianMission(GuardianMissionTableInfo info, MissionInfoKey infoKey)
        {
            
        }
        protected virtual void OnCampFireGuardianMission(GuardianMissionTableInfo info, MissionInfoKey infoKey)
        {

        }
        protected virtual void OnCombatGuardianMission(GuardianMissionTableInfo info, MissionInfoKey infoKey)
        {

        }

        /// <summary>
        /// Opens the item result dialog for the matched guardian entry; a null entry shows nothing.
        /// </summary>
        private void OnGuardianMission(GuardianMissionTableInfo info, MissionInfoKey infoKey)
        {
            if (info != null)
            {
                Engine.Engine.Instance.UIContainer.CreateItemAllResultDialog(info, infoKey);
            }
        }

        #endregion
    }
}
