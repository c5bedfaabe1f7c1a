/*
 * Runs the client side of a multiplayer exploration battle. It builds a waiting room, then, as
 * game-server packets arrive, spawns the local player and the other party members, drives scene
 * event managers and the minimap from condition updates, and at the end applies rewards and shows
 * the result screen. Packets enter through ProcessPacketInherit, and many handlers start
 * coroutines so their work runs on a later frame. UpdateInherit runs every frame for revive
 * timing, contribution requests, auto-move, buffered lobby joins, minimap positions and queued
 * notices. The NetID-keyed m_members map is shared by the spawn, leave, minimap, HUD, raid warp
 * and result code, and the expected order is InitInherit, ready and matchmaking, member info, mode
 * start, then mode end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;
using ServerLibrary;

using ServerLibrary;

namespace Assets.Script.Logic.Exploration
{
    /// <summary>
    /// Exploration mode on top of MultiBattleLogicScript: it overrides the init, update, packet,
    /// member join and leave, player death and destroy hooks, and adds public entry points for
    /// mission auto-move, raid warp and the combat timer.
    /// </summary>
    public class ExplorationLogicScript : MultiBattleLogicScript
    {
        /// <summary>
        /// Seconds between contribution requests while the battle is Started; with 3,
        /// ProcessContributionRequest sends one request about every three seconds of engine delta
        /// time.
        /// </summary>
        public float m_damageMeterCheckTime = 3f;
        /// <summary>
        /// Spawn points indexed by the spawn index the server gives each member; they are also the
        /// default revive point, so every index the server sends must fall inside this array.
        /// </summary>
        public Transform[] m_spawnPositions;
        /// <summary>
        /// Revive point once MoveToRaidMission has set m_raidToMission; while it is null, revives
        /// fall back to the spawn point or to the death position.
        /// </summary>
        public Transform m_raidSpawnPosition;
        /// <summary>
        /// Background material passed to the waiting UI when InitInherit builds it.
        /// </summary>
        public Material m_watingBgMaterial;
        /// <summary>
        /// World positions of the minimap corners, passed together with m_mapTextureName to the
        /// ExplorationMiniMapUI constructor in PrepareToStartGame.
        /// </summary>
        public Transform m_miniMapLeftTopPosition;
        public Transform m_miniMapRightBottomPosition;
        public string m_mapTextureName;
        /// <summary>
        /// Result spots for members other than the local player, handed out in m_members
        /// enumeration order in ShowResult; once they run out, the remaining members go to
        /// m_stageClearTarget.
        /// </summary>
        public DummyTargetScript[] m_stageClearTargets;
        
        /// <summary>
        /// Every member creature, local player included, keyed by NetID; it is filled by
        /// CreateMyPlayer and CreateMySideFriend and trimmed by OnMemberLeave, and Dictionary.Add
        /// throws if the same NetID is added twice.
        /// </summary>
        private readonly Dictionary<NetID, CreatureScript> m_members = new Dictionary<NetID, CreatureScript>();
        /// <summary>
        /// Members who joined during the Waiting state, buffered by OnMemberJoin and flushed to the
        /// waiting UI once per frame in UpdateInherit; ProcessRevive also clears it on every frame
        /// while the player is dead.
        /// </summary>
        private readonly List<CreatureInfo> m_joinedMembers = new List<CreatureInfo>();
        /// <summary>
        /// Held in InitWaitingUI and released in OnDestoryInherit, so the hold lasts for the whole
        /// lifetime of this script.
        /// </summary>
        private readonly AllPlayerAssetHolder m_allPlayerAssetHolder = new AllPlayerAssetHolder();
        /// <summary>
        /// Delta time collected toward m_damageMeterCheckTime; it is set back to zero whenever a
        /// contribution request goes out.
        /// </summary>
        private float m_damageMeterElapsedTime;
        /// <summary>
        /// Unscaled seconds the player has been dead, compared against the table revive wait time;
        /// it is reset while the player is alive, on death, and after every revive.
        /// </summary>
        private float m_elapsedDeadTime;
        /// <summary>
        /// Position captured in OnPlayerDead; revives during a grand mission, and paid revives
        /// outside raid mode, place the player at a valid position found from it.
        /// </summary>
        private Vector3 m_playerDeadPosition;
        /// <summary>
        /// Receives zone enter and leave, spawn, host change and member leave events, and answers
        /// the zone, warp and walk-position queries used by movement and revive.
        /// </summary>
        private readonly ExplorationRespawnManagersScript m_respawns = new ExplorationRespawnManagersScript(); //< 필드 존재하는 리스폰 매니져 스크립트들 (존IDxmonsterGroup 단위로 관리)
        /// <summary>
        /// Scene event managers keyed by m_eventValue; only the first manager per value is kept,
        /// and ActionTrigger looks them up by the EventID of the event action table.
        /// </summary>
        private readonly Dictionary<int, ExplorationEventManagerScript> m_eventManagers = new Dictionary<int, ExplorationEventManagerScript>();
        private readonly ExplorationAutoMoveScript m_autoMove = new ExplorationAutoMoveScript();
        private float m_lastEventElapsedTime;
        /// <summary>
        /// Becomes true once SetLevelMaxTime finds an EndTime_12 condition, so only the first such
        /// condition ever sets the level max time.
        /// </summary>
        private bool m_setGameTimer = false;
        /// <summary>
        /// Set by MoveToRaidMission and never cleared in this class; once true, both revive paths
        /// consider m_raidSpawnPosition.
        /// </summary>
        private bool m_raidToMission;
        private int m_pauseCount;
        /// <summary>
        /// Exploration left-block HUD fetched in PrepareToStartGame; it is null before that, which
        /// the contribution and mission-list handlers check for.
        /// </summary>
        private CombatHUDLeftBlockExploration m_explorationHUD;
        /// <summary>
        /// Control lock taken in PrepareToStartGame while waiting for the other players and
        /// released in OnMultiBattleStart.
        /// </summary>
        private Handle m_userControlLockHandle;

        protected CoopWaitingUI m_waitingUI;

        public ExplorationInGameUINotice m_uiNotice { get; set; }
        /// <summary>
        /// Remaining seconds read straight from the base class combat timer.
        /// </summary>
        public int explorationRemainSecond
        {
            get { return m_combatTimer.currentSecond; }
        }
        /// <summary>
        /// Created at game start and set to null in ShowResult, which stops the per-frame minimap
        /// position updates.
        /// </summary>
        public ExplorationMiniMapUI m_miniMapUI { get; private set; }

        protected override CombatType GetCombatType()
        {
            return CombatType.Exploration;
        }

        /// <summary>
        /// Sets up the waiting phase: it hides helper objects present in the scene, marks this
        /// client as a non-host synced to the game server, builds the waiting UI (which also
        /// reports loading complete), registers the respawn and event managers, and subscribes to
        /// creature deaths.
        /// </summary>
        protected override void InitInherit()
        {
            base.InitInherit();
            // Scene helper objects are deactivated when present so they take no part in play;
            // scenes without them skip this.
            if (FindObjectOfType<ExplorationCreaturePrefab>() != null)
            {
                FindObjectOfType<ExplorationCreaturePrefab>().gameObject.SetActive(false);
            }
            if (FindObjectOfType<ExploreConditionTableGenScript>() != null)
            {
                FindObjectOfType<ExploreConditionTableGenScript>().gameObject.SetActive(false);
            }
            // State becomes Waiting first; OnMemberJoin, OnMemberLeave and OnMultiBattleEnd all
            // branch on it.
            WaitingState();

            Engine.Engine.Instance.HasToSync = SyncTo.GameServer;
            Engine.Engine.Instance.IsHost = false;

            InitWaitingUI(m_watingBgMaterial);

            m_respawns.Init(FindObjectsOfType<ExplorationRespawnManagerScript>());
            var managers = FindObjectsOfType<ExplorationEventManagerScript>();
            foreach (var manager in managers)
            {
                //에디터 상에서 이벤트를 동일하게 설정하여 오류가 발생할 경우를 대비
                ExplorationEventManagerScript temp = null;
                // Without this check Dictionary.Add would throw on the second manager that shares
                // an event value; the first one found stays registered.
                if(m_eventManagers.TryGetValue(manager.m_eventValue, out temp))
                {
                    continue;
                }
                m_eventManagers.Add(manager.m_eventValue, manager);
            }

            // Every creature death reaches OnDeadCallback, which keeps only monsters so their kill
            // score can be shown.
            Engine.Engine.Instance.CombatAction.OnDeadCallback += OnDeadCallback;

            // The notice queue exists from init onward, so gacha notices that arrive before the
            // game starts can still be queued.
            m_uiNotice = new ExplorationInGameUINotice();
        }

        /// <summary>
        /// Builds the waiting room UI wired to whisper, chat, ready and exit callbacks, holds
        /// player assets, then reports loading complete; the server's reply arrives in
        /// OnLoadingCompletSuccess.
        /// </summary>
        protected void InitWaitingUI(Material material)
        {
            m_waitingUI = new CoopWaitingUI(m_showWindowCameraPrefab, material, m_attachComponent, SendMultiBattleWhisper, SendMultiBattleChat, OnReady, OnExitWaitRoom);

            m_allPlayerAssetHolder.Hold();
            NotifyLoadingComplete();
        }

        private void SendMultiBattleChat(string msg)
        {
            Engine.Engine.Instance.Network.Send(new MultiBattleChatPacket(msg));
        }
        /// <summary>
        /// Sends a public matchmaking request through a boomerang coroutine, which waits for the
        /// matching confirm packet and passes it to MatchMakeComplete.
        /// </summary>
        private void OnReady()
        {
            var request = new MatchMakePublicRequestPacket();
            var boomerang = new PacketBoomerangForGameServer<MatchMakePublicRequestPacket, MatchMakePublicConfirmPacket>(request);
            StartCoroutine(boomerang.Go(this, MatchMakeComplete));
        }

        private void SendMultiBattleWhisper(string reciever, string msg)
        {
            Engine.Engine.Instance.Network.Send(new WhisperRequestPacket(reciever, msg));
        }

        /// <summary>
        /// A failed loading-complete reply exits the mode; a successful one needs no further action
        /// here.
        /// </summary>
        protected override void OnLoadingCompletSuccess(LoadingCompleteConfirmPacket packet)
        {
            if (!packet.IsSuccess)
            {
                OnExit();
            }
        }

        /// <summary>
        /// Only a successful match changes the multiplay dialog state and locks the waiting UI; a
        /// failure leaves the room open for another try.
        /// </summary>
        private void MatchMakeComplete(MatchMakePublicConfirmPacket packet)
        {
            if(packet.IsSuccess)
            {
                Engine.Engine.Instance.UIContainer.MultiPlayDialogStateChage();
                m_waitingUI.Lock();
            }
        }

        /// <summary>
        /// Left empty, so ending the mode is driven by the MultiBattleExplorationModeEnd packet
        /// path.
        /// </summary>
        protected override void ProcessFinishLevel()
        {
        }

        /// <summary>
        /// When the base class accepts a packet, Dead and Spawn packets are still passed on here to
        /// auto-move and the respawns. Everything else goes to the exploration switch, and unknown
        /// IDs return false so the caller knows the packet was not handled.
        /// </summary>
        protected override bool ProcessPacketInherit(ServerLibrary.IPacket packet)
        {
            if (base.ProcessPacketInherit(packet))
            {
                switch (packet.ID)
                {
                    case PacketID.Dead: OnCreatureDead(packet as DeadPacket); break;
                    case PacketID.Spawn: OnCreatureSpawn(packet as SpawnPacket); break;
                }
                return true;
            }

            switch (packet.ID)
            {
                // The waiting UI is disposed and nulled before exiting, so later null checks skip
                // it.
                case PacketID.MatchLobbyDestroyed:
                    if (m_waitingUI != null)
                    {
                        m_waitingUI.Dispose();
                        m_waitingUI = null;
                    }
                    OnExit();
                    break;

                // The start runs as a coroutine, so its work begins on the next frame.
                case PacketID.MultiBattleExplorationModeStart:
                    StartCoroutine(OnMultiBattleStart());
                    break;

                case PacketID.MultiBattleExplorationModeEnd:
                    OnMultiBattleEnd(packet as MultiBattleExplorationModeEndPacket);
                    break;

                // Member info begins game setup: it spawns everyone and then asks the server to
                // start.
                case PacketID.MultiBattleExplorationMemberInfo:
                    StartCoroutine(PrepareToStartGame(packet as MultiBattleExplorationMemberInfoPacket));
                    break;

                // A member joining after setup is spawned immediately at its spawn point.
                case PacketID.MultiBattleJoinInfo:
                    StartCoroutine(OnMultiBattleJoinInfo(packet as MultiBattleJoinInfoPacket));
                    break;

                case PacketID.ZoneChangeHost:
                    OnExplorationChangeHost(packet as ExplorationChangeHostPacket);
                    break;

                case PacketID.ExplorationConditionUpdateNotify:
                    OnExplorationConditionUpdateNotify(packet as ExplorationConditionUpdateNotifyPacket);
                    break;

                case PacketID.ExplorationContributionConfirm:
                    OnExplorationContributionConfirm(packet as ExplorationContributionConfirmPacket);
                    break;

                case PacketID.ExplorationGachaNotify:
                    OnExplorationGachaNotify(packet as ExplorationGachaNotifyPacket);
                    break;

                case PacketID.ZoneEnterConfirm:
                    OnZoneEnterConfirm(packet as ZoneEnterConfirmPacket);
                    break;
                case PacketID.ZoneLeaveConfirm:
                    OnZoneLeaveConfirm(packet as ZoneLeaveConfirmPacket);
                    break;
                case PacketID.BattleFriendInviteNotify:
                    OnBattleInviteNotify(packet as BattleFriendInviteNotifyPacket);
                    break;
                // Shows a 1.5-second timed notice formatted with the name carried in the cancel
                // packet.
                case PacketID.BattleFriendInviteCancel:
                    {
                        var response = packet as BattleFriendInviteCancelPacket;
                        Engine.Engine.Instance.UIContainer.CreateNotice(true, string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildBattleJoinFail), response.CreatureName), null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f, -1);
                    }
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The latest invite, kept so DenineInvite can echo its server ID, user ID and name back; a
        /// newer invite overwrites it.
        /// </summary>
        private BattleFriendInviteNotifyPacket invitedPacket;

        /// <summary>
        /// The dialog appears only when a HUDScene exists under the attach component; otherwise the
        /// invite is dropped and invitedPacket keeps its old value.
        /// </summary>
        private void OnBattleInviteNotify(BattleFriendInviteNotifyPacket packet)
        {
            var hud = m_attachComponent.GetComponentInChildren<HUDScene>();
            if (hud != null)
            {
                invitedPacket = packet;
                Engine.Engine.Instance.UIContainer.CreatePartyEntranceNoticeDialog(packet.CreatureName, packet.MapID, packet.TerritoryID, ConfirmInvite, DenineInvite);
            }

        }

        /// <summary>
        /// Declines by sending a cancel packet that copies the village server ID, user ID and
        /// creature name from the stored invite.
        /// </summary>
        private void DenineInvite()
        {
            var denine = new BattleFriendInviteCancelPacket();
            denine.VillageServerID = invitedPacket.VillageServerID;
            denine.UserID = invitedPacket.UserID;
            denine.CreatureName = invitedPacket.CreatureName;
            Engine.Engine.Instance.Network.Send(denine);
        }

        private void OnZoneEnterConfirm(ZoneEnterConfirmPacket packet)
        {
            m_respawns.OnZoneEnterConfirm(packet);
        }
        private void OnZoneLeaveConfirm(ZoneLeaveConfirmPacket packet)
        {
            m_respawns.OnZoneLeaveConfirm(packet);
        }
       
        /// <summary>
        /// The dead creature is looked up by NetID and handed to auto-move's OnTargetDead.
        /// </summary>
        private void OnCreatureDead(DeadPacket packet)
        {
            var creature = Engine.Engine.Instance.CreatureRepository.Get(packet.NetID);
            m_autoMove.OnTargetDead(creature);
        }

        private void OnCreatureSpawn(SpawnPacket packet)
        {
            m_respawns.OnCreatureSpawn(packet);
        }

        /// <summary>
        /// A condition update drives three consumers in order: event actions (plus the one-time
        /// level max time), the HUD mission list one frame later, and the minimap markers.
        /// </summary>
        private void OnExplorationConditionUpdateNotify(ExplorationConditionUpdateNotifyPacket packet)
        {
            ActionTrigger(packet.TriggerCondition, packet.TriggerEventIDs);
            StartCoroutine(SetExplorationMissionList(packet.TriggerCondition));
            ProcessMinimapEvent(packet.TriggerCondition);
        }

        /// <summary>
        /// Waits one frame before refreshing, and skips the refresh when the HUD has not been
        /// fetched yet.
        /// </summary>
        private IEnumerator SetExplorationMissionList(params ExplorationConditionData[] conditionDatas)
        {
            yield return null;

            if(m_explorationHUD != null)
           {
                m_explorationHUD.RefreshMissionData(conditionDatas);
           }
        }

        /// <summary>
        /// A null array returns at once. A condition that has a table, a zone other than -1 and a
        /// shown mission gets a minimap marker at its zone's respawn while PROCESSING, flagged as a
        /// boss marker for grand or next-grand missions; any other state removes that condition's
        /// marker.
        /// </summary>
        private void ProcessMinimapEvent(ExplorationConditionData[] triggerCondition)
        {
            if (triggerCondition == null)
            {
                return;
            }
            foreach (var data in triggerCondition)
            {
                var condId = data.ConditionID;
                var condTable = ExploreConditionTable.Get(condId);
                if (condTable == null)
                {
                    continue;
                }
                if (condTable.ZoneID == -1)
                {
                    continue;
                }
                if (condTable.IsShowMission() == false)
                {
                    continue;
                }
                if (data.State == ExplorationConditionData.STATE.PROCESSING)
                {
                    var respawn = m_respawns.FindRespawn(condTable.ZoneID);
                    bool bossMap = condTable.IsGrandMission() || condTable.IsNextGrandMissionType();
                    m_miniMapUI.SetEvent(condId, bossMap, respawn.transform.position);
                }
                else
                {
                    m_miniMapUI.DisposeEvent(condId);
                }
            }
        }

        /// <summary>
        /// The reply is ignored on failure or before the HUD exists; otherwise the total and
        /// per-member damage go to the HUD.
        /// </summary>
        private void OnExplorationContributionConfirm(ExplorationContributionConfirmPacket packet)
        {
            if (packet.IsSuccess == false)
            {
                return;
            }
            if (m_explorationHUD == null)
            {
                return;
            }
            m_explorationHUD.SetDamageDatas(packet.TotalDamage, packet.DamageDatas);
        }

        /// <summary>
        /// Non-empty gacha results are queued, and m_uiNotice.Update in UpdateInherit shows them
        /// over later frames.
        /// </summary>
        private void OnExplorationGachaNotify(ExplorationGachaNotifyPacket packet)
        {
            if (packet.GachaResult.Length > 0)
            {
                m_uiNotice.AddNoticeQueue(packet.GachaResult);
            }
        }

        /// <summary>
        /// Sets up the battle from the member info packet: base UI, auto-play button, time options,
        /// the local player and then the other members, the previous-play list, triggered events,
        /// HUD, minimap, a waiting notice and a control lock. It then sends the ready-to-start
        /// request, and it disposes the waiting UI at the end.
        /// </summary>
        protected IEnumerator PrepareToStartGame(MultiBattleExplorationMemberInfoPacket packet)
        {
            InitBaseUI();
            this.SetAutoPlayButton();
            Engine.Engine.Instance.TimeOptionManager.ReplaceAll(packet.TimeOptionInfos);
            // The local player is created first; it fills m_members, sets the base camp and
            // initialises dynamic NetIDs from its spawn index.
            CreateMyPlayer(packet.MyNetID, packet.Members,packet.MemberSpawnIndexs);
            CreateMySideFriends(packet.MyNetID, packet.Members, packet.MemberSpawnIndexs, packet.IsStart, packet.Positions);

            // The previous-play list is cleared and then refilled with every member's UserID, the
            // local player's included.
            Engine.Engine.Instance.PartyManager.ClearPreviousePlayMember(GetCombatType());
            for (var i = 0; i < packet.Members.Length; ++i)
            {
                Engine.Engine.Instance.PartyManager.AddPreviousePlayMember(GetCombatType(), packet.Members[i].UserID);
            }

            ActionTrigger(packet.TriggerCondition, packet.TriggerEventIDs);
            StartCoroutine(SetExplorationMissionList(packet.TriggerCondition));
            // The mission-list coroutine started just above waits one frame, so when it reads
            // m_explorationHUD this assignment has already happened.
            m_explorationHUD = CombatHUDScene.GetValidCombatHudLeftBlock() as CombatHUDLeftBlockExploration;
            m_explorationHUD.RefreshUserData(false, m_members);
            m_miniMapUI = new ExplorationMiniMapUI(m_miniMapLeftTopPosition.position, m_miniMapRightBottomPosition.position, m_mapTextureName);
            m_attachComponent.FreeForAllwaitingHide();
            // A 20-second timed notice is shown while the others load; OnMultiBattleStart kills
            // it.
            Engine.Engine.Instance.UIContainer.CreateNotice(false, UIStringDatas.GetStringData(UIStringDatas.StringData.WaitingForOtherPlayer), null, string.Empty, NoticeWindow.CloseType.Timer, 20f, -1);
            // Input stays locked until the mode start packet arrives.
            m_userControlLockHandle = Engine.Engine.Instance.UserControlHalt.LockHalt();
            SendReadyToStartRequestPacket();

            // Must come after the minimap is created, because ProcessMinimapEvent calls into
            // m_miniMapUI.
            ProcessMinimapEvent(packet.TriggerCondition);
            m_autoMove.Init(Engine.Engine.Instance.Player, OnEndAutoMove);

            // Stores the PVE ticket count and remaining time from the packet.
            Engine.Engine.Instance.TicketManager.Set(default(UserTicketType), new UserTicketInfo
                {
                    UserTicketType = UserTicketType.PVE,
                    TicketCount = packet.TicketCount,
                    RemainSec = packet.TicketRemainTime,
                });
            // The waiting UI is disposed here, after which the null checks in the join, leave and
            // public-room handlers skip it.
            m_waitingUI.Dispose();
            m_waitingUI = null;
            yield return null;
        }

        /// <summary>
        /// A late joiner is created at the spawn point for its index, looked up again in m_members
        /// and spawned at its current position, then added to the HUD and the previous-play list;
        /// packet.spawnIndex must be inside m_spawnPositions.
        /// </summary>
        private IEnumerator OnMultiBattleJoinInfo(MultiBattleJoinInfoPacket packet)
        {
            CreateMySideFriend(packet.Member, packet.spawnIndex, false, m_spawnPositions[packet.spawnIndex].position, m_spawnPositions[packet.spawnIndex].eulerAngles.y);
            var member = Util.TryGetValue(m_members, packet.Member.NetID);
            if (member != null)
            {
                member.Spawn(member.Position, member.RotationY);
            }
            m_explorationHUD.RefreshUserData(true, m_members);
            Engine.Engine.Instance.PartyManager.AddPreviousePlayMember(GetCombatType(), packet.Member.UserID);
            yield return null;
        }

        /// <summary>
        /// On the next frame it records the start time, enters Started (which enables contribution
        /// requests), fires the start events, releases the waiting control lock, and closes the
        /// notice.
        /// </summary>
        private IEnumerator OnMultiBattleStart()
        {
            yield return null;

            SetLevelStartTime();
            StartedState();
            CallMultiBattleStartEvents();
            if (m_userControlLockHandle != null)
            {
                Engine.Engine.Instance.UserControlHalt.UnlockHalt(m_userControlLockHandle);
                m_userControlLockHandle = null;
            }

            Engine.Engine.Instance.UIContainer.KillNotice();
        }

        /// <summary>
        /// Sets the remaining game time, lets the timer pick its type from it, then starts it.
        /// </summary>
        public void SetCombatTimer(int remainCombatTime)
        {
            m_combatTimer.m_gameTime = remainCombatTime;
            m_combatTimer.CheckTimerType();
            m_combatTimer.Begin();
        }
        public void StopCombatTimer()
        {
            m_combatTimer.Stop();
        }

        /// <summary>
        /// If the mode ends while still Waiting, it exits and sets PacketPopLocker.Locked.
        /// Otherwise it stops auto-move, records the end time, applies the level, exp, skill point
        /// and inventory changes from the packet, enters the finished state, and hands the result
        /// to FinishCoop.
        /// </summary>
        protected void OnMultiBattleEnd(MultiBattleExplorationModeEndPacket packet)
        {
            if (State == BattleLogicScript.ProgressState.Waiting)
            {
                OnExit();
                Engine.Engine.Instance.PacketPopLocker.Locked = true;
                return;
            }

            m_autoMove.Stop();

            SetLevelEndTime();

            // The combat timer and HUD timer are stopped only once the elapsed level time has
            // reached m_levelMaxTime.
            if (GetLevelElapsedTime(10000000) >= m_levelMaxTime)
            {
                StopCombatTimer();
                m_explorationHUD.ResetInGameTimer();
            }

            IEngine engine = Engine.Engine.Instance;
            // The old level and exp are saved before the packet values overwrite them, so later
            // screens can compare before and after.
            engine.PlayerOldLevel = engine.PlayerInfo.Level;
            engine.PlayerOldExp = engine.PlayerInfo.Exp;

            engine.InventoryManager.CurrentSP = packet.SkillPoint;
            engine.Player.Stat.DecideLevelAndExp(packet.Level, packet.Exp);
            engine.SetCreatureLevelExp(packet.Level, packet.Exp);

            engine.InventoryManager.RefreshStackItem(packet.PotionStackItem.StackItemTableID, packet.PotionStackItem.Count, packet.PotionStackItem.RemainSec, false);
            engine.InventoryManager.RefreshStackItem(packet.PotionStackItem2.StackItemTableID, packet.PotionStackItem2.Count, packet.PotionStackItem2.RemainSec, false);

            // Each item list is applied only when it is non-empty.
            if (packet.InventoryItems.Length > 0)
            {
                engine.InventoryManager.AddOrAppendItem(packet.InventoryItems);
            }

            if (packet.GachaInventoryItems.Length > 0)
            {
                engine.InventoryManager.AddOrAppendItem(packet.GachaInventoryItems);
            }

            if (packet.StackInventoryItems.Length > 0)
            {
                engine.InventoryManager.RefreshStackItem(packet.StackInventoryItems);
            }

            if (packet.GachaStackItems.Length > 0)
            {
                engine.InventoryManager.RefreshStackItem(packet.GachaStackItems);
            }

            if (packet.PickUpItems.Length > 0)
            {
                engine.InventoryManager.RefreshStackItem(packet.PickUpItems);
            }

            FinishState(true);
            FinishCoop(packet.Result, packet);
        }

        /// <summary>
        /// Sends a cancel request; a failed confirm destroys the engine, and a successful one shows
        /// a notice dialog whose confirm button loads Party_Camp.
        /// </summary>
        private void ReqCancelPartyMath()
        {
            var request = new MultiBattleCancelRequestPacket();
            var boomerang = new PacketBoomerangForGameServer<MultiBattleCancelRequestPacket, MultiBattleCancelConfirmtPacket>(request);
            StartCoroutine(boomerang.Go(this, ack =>
            {
                if (ack.Success == false)
                {
                    Engine.Engine.Instance.Destroy();
                }
                else
                {
                    Engine.Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.PartyConditionFailed), () => { Engine.Engine.Instance.LoadPeaceLevel("Party_Camp"); });
                }
            }));
        }

        /// <summary>
        /// Per-frame order: base update, revive timer, contribution request, auto-move, then the
        /// join buffer, minimap positions and notice queue.
        /// </summary>
        protected override void UpdateInherit()
        {
            base.UpdateInherit();
            ProcessRevive();
            ProcessContributionRequest();
            ProcessAutoMove();

            // Buffered joins are cleared even when the waiting UI is gone, so they never pile up.
            if (m_joinedMembers.Count > 0)
            {
                if (m_waitingUI != null)
                {
                    m_waitingUI.OnMemberJoin(m_joinedMembers.ToArray());
                }
                m_joinedMembers.Clear();
            }

            if (m_miniMapUI != null)
            {
                m_miniMapUI.UpdatePlayerPosition(m_members);
            }

            if(m_uiNotice != null)
            {
                m_uiNotice.Update();
            }
        }

        private void ProcessAutoMove()
        {
            m_autoMove.Update();
        }

        /// <summary>
        /// Runs only while Started. For example, at 60 frames per second (about 0.0167 seconds
        /// each) with a 3-second check time, roughly 180 frames pass before a request; the counter
        /// then resets to zero and drops the remainder.
        /// </summary>
        private void ProcessContributionRequest()
        {
            if (Engine.Engine.Instance == null)
            {
                return;
            }
            if (State != BattleLogicScript.ProgressState.Started)
            {
                return;
            }
            m_damageMeterElapsedTime += Engine.Engine.Instance.DeltaTime;
            if (m_damageMeterElapsedTime < m_damageMeterCheckTime)
            {
                return;
            }
            m_damageMeterElapsedTime = 0f;
            if (Engine.Engine.Instance.Network != null)
            {
                Engine.Engine.Instance.Network.Send(new ExplorationContributionRequestPacket());
            }
        }

        /// <summary>
        /// Automatic revive. While the player is alive, the timer resets. While dead, the timer
        /// grows, and nothing happens once the game is finished, the revive limit is reached, or
        /// the wait time is not yet met. The placement is then chosen: grand mission near the death
        /// position, raid mode at the raid spawn, otherwise the player's own spawn point.
        /// </summary>
        private void ProcessRevive()
        {
            var player = Engine.Engine.Instance.Player;
            if (player == null)
            {
                return;
            }
            if (player.IsDead == false)
            {
                m_elapsedDeadTime = 0f;
                return;
            }
            // Clears the join buffer on every frame the player is dead.
            m_joinedMembers.Clear();

            // Time is added before the finish and limit checks, so it keeps growing even when no
            // revive can happen.
            m_elapsedDeadTime += Engine.Engine.Instance.UnscaledDeltaTime;
            if(Engine.Engine.Instance.GameFinish)
            {
                //게임 끝났으면 패스
                return;
            }
            if (player.ReviveCount >= FormulaTable.GetReviveCount(CombatType.Exploration))
            {
                //부활 횟수를 초과하였으면 패스    
                return;
            }
            // If the table wait time were 5, the revive fires on the first frame where the
            // accumulated unscaled time reaches 5.
            if (m_elapsedDeadTime < FormulaTable.GetReviveWaitTime(CombatType.Exploration))
            {
                return;
            }

            if (m_respawns.IsPlayingGrandMission())
            {
                RevivePlayer(m_playerDeadPosition.GetValidPosition(97), player.RotationY);
            }
            else if (m_raidToMission && m_raidSpawnPosition != null)
            {
                RevivePlayer(m_raidSpawnPosition.position, m_raidSpawnPosition.rotation.eulerAngles.y);
            }
            else
            {
                RevivePlayer(m_spawnPositions[player.SpawnIndex].position, m_spawnPositions[player.SpawnIndex].rotation.eulerAngles.y);
            }

            // The HUD re-checks the auto-move state after every automatic revive.
            m_explorationHUD.CheckAutoMoveState();
        }
        
        /// <summary>
        /// Joins are buffered only in the Waiting state; after that, new members arrive through
        /// MultiBattleJoinInfo instead.
        /// </summary>
        protected override void OnMemberJoin(MultiBattleMemberJoinPacket packet)
        {
            if (State == BattleLogicScript.ProgressState.Waiting)
            {
                m_joinedMembers.Add(packet.OtherMember);
            }
        }

        /// <summary>
        /// Removes a leaving member from the respawns, m_members and auto-move before destroying
        /// its creature, so none of them keeps using it, then removes it from the HUD and minimap
        /// by NetID; the waiting UI is told only in the Waiting state.
        /// </summary>
        protected override void OnMemberLeave(MultiBattleMemberLeavePacket packet)
        {
            if (State == BattleLogicScript.ProgressState.Waiting && m_waitingUI != null)
            {
                m_waitingUI.OnMemberLeave(packet.NetID);
            }

            // The repository may return null for this NetID, which is why destruction is guarded
            // by Util.IsNull.
            var member = Engine.Engine.Instance.CreatureRepository.Get(packet.NetID);
            m_respawns.OnMemberLeave(member);
            m_members.Remove(packet.NetID);
            m_autoMove.OnTargetLeave(member);

            if (Util.IsNull(member) == false)
            {
                member.DestroyNow();
            }

            if (m_explorationHUD != null)
            {
                m_explorationHUD.RemoveUser(packet.NetID);
            }

            if (m_miniMapUI != null)
            {
                m_miniMapUI.RemovePlayer(packet.NetID);
            }
            if (State == BattleLogicScript.ProgressState.Waiting && m_waitingUI != null)
            {
                m_waitingUI.OnMemberLeave(packet.NetID);
            }
        }
        
        /// <summary>
        /// The public-room notice reaches the waiting UI only while it still exists.
        /// </summary>
        protected override void MakePublicRoom(MatchMakePublicNotifyPacket packet)
        {
            if(m_waitingUI != null)
            {
                m_waitingUI.RoomMakePublic();
            }
        }

        /// <summary>
        /// Maps the server result: Win gives Win; Lose gives Dead if the local player is dead,
        /// otherwise Fail; Cancel shows a dialog that exits and counts as Fail; any other value
        /// stays Fail. Every result except Cancel shows the result screen after 5 seconds.
        /// </summary>
        protected void FinishCoop(MultiBattleResult result, MultiBattleExplorationModeEndPacket packet)
        {
            BattleResultType brt = BattleResultType.Fail;
            if (result == MultiBattleResult.Win)  //Result
            {
                brt = BattleResultType.Win;
            }
            else if (result == MultiBattleResult.Lose)
            {
                if (Engine.Engine.Instance.Player.IsDead)
                {
                    brt = BattleResultType.Dead;
                }
                else
                {
                    brt = BattleResultType.Fail;
                }
            }
            else if (result == MultiBattleResult.Cancel)
            {
                m_attachComponent.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.MatchCancel), OnExit);
                brt = BattleResultType.Fail;
            }

            if (result != MultiBattleResult.Cancel)
            {
                StartCoroutine(WaitAndShowResult(brt, 5f, packet));
            }
        }

        /// <summary>
        /// WaitForSeconds counts scaled game time, so the delay stretches if the time scale is
        /// lowered.
        /// </summary>
        protected virtual IEnumerator WaitAndShowResult(BattleResultType brt, float delay, MultiBattleExplorationModeEndPacket packet)
        {
            yield return new WaitForSeconds(delay);
            ShowResult(brt, packet);
        }
        
        /// <summary>
        /// Tears down the battle: it destroys monsters, drops the minimap, disables the combat UI,
        /// hides interactive UI, and locks control, character marks, damage and battle. It then
        /// poses every member for the result, sends each one to a result spot, plays the result
        /// camera, and fills the result scene.
        /// </summary>
        protected void ShowResult(BattleResultType brt, MultiBattleExplorationModeEndPacket packet)
        {
            m_respawns.DestroyMonsters();
            m_miniMapUI = null;
            m_combatUI.Disable();
            Engine.Engine.Instance.UIContainer.KillNotice();

            Engine.Engine.Instance.HideInteractiveUI = true;

            Engine.Engine.Instance.UserControlHalt.LockHalt();
            Engine.Engine.Instance.HideCharacterMark.LockHalt();
            Engine.Engine.Instance.NoDamage.LockHalt();
            Engine.Engine.Instance.BattleHalt.LockHalt();

            Engine.Engine.Instance.HideWeatherEffect = m_hideWeatherWhenResult;

            int resultTargetIndex = 0;
            foreach (var pair in m_members)
            {
                var member = pair.Value;
                member.Invalidate();
                DisableExplorationPcCollider(member);
                member.EndSticked();
                member.NotifyWaitOver();
                // On Dead, only other members take the lose pose and are hidden; the local
                // player's pose is left unchanged here.
                switch (brt)
                {
                    case BattleResultType.Win:
                        member.Victory(true, 2);
                        member.ForceNextState(false);
                        break;
                    case BattleResultType.Dead:
                        if (member.IsMySelf == false)
                        {
                            member.Lose();
                            member.ForceNextState(false);
                            member.Hide(CreatureHide.All, CreatureHidePriority.Neutral);
                        }
                        break;
                    default:
                        member.Lose();
                        member.ForceNextState(false);
                        break;
                }

                // The local player always uses m_stageClearTarget. resultTargetIndex advances only
                // for other members placed on listed targets, so with two listed targets and three
                // other members, the third one falls back to m_stageClearTarget.
                if (member.IsMySelf)
                {
                    Engine.Engine.Instance.GotoResultTarget(m_stageClearTarget, true, member);
                }
                else if (m_stageClearTargets != null && m_stageClearTargets.Length > resultTargetIndex)
                {
                    Engine.Engine.Instance.GotoResultTarget(m_stageClearTargets[resultTargetIndex++], true, member);
                }
                else
                {
                    Engine.Engine.Instance.GotoResultTarget(m_stageClearTarget, true, member);
                }
            }

            Engine.Engine.Instance.PlayResultCameraAnimation(brt, CameraAnimationCasting.All, m_enableResultCameraLight, m_resultCameraLightIntensity, m_applyCameraLightToBg);

            SetResultScene(brt, packet);
            OnLeaveParty();
        }

        /// <summary>
        /// Switches to the PVP result scene, builds one ranking row per packet entry in packet
        /// order, computes gains as packet totals minus the current inventory values, then writes
        /// the totals into the inventory and fills the scene.
        /// </summary>
        private void SetResultScene(BattleResultType brt, MultiBattleExplorationModeEndPacket packet)
        {
            UIContainer uiContainer = Engine.Engine.Instance.UIContainer;
            uiContainer.SceneChange(UIContainer.SceneType.ScenePVPResult);
            PVPResultScene scene = uiContainer.GetComponentInChildren<PVPResultScene>();
            scene.OnExit = OnExit;

            List<ExplorationBattleRewardData> userDatas = new List<ExplorationBattleRewardData>();
            for (var i = 0; i < packet.ExplorationRankingInfos.Length; ++i)
            {
                var creature = Engine.Engine.Instance.CreatureRepository.Get(packet.ExplorationRankingInfos[i].NetID);
                bool isLocal = false;
                if (Engine.Engine.Instance.PlayerInfo.NetID == packet.ExplorationRankingInfos[i].NetID)
                {
                    isLocal = true;
                }
                // The rank is the row position plus one, so the first ranking entry is rank 1;
                // each ranked NetID must still resolve in the creature repository.
                userDatas.Add(new ExplorationBattleRewardData(creature.NetID, isLocal, false, userDatas.Count + 1,packet.ExplorationRankingInfos[i].Score,packet.ExplorationRankingInfos[i].Contribution));
            }

            string playTime = UIUnitConverter.SecondsToTime(GetLevelElapsedTime(10000000));
            // For example, with packet Akkad 1500, current 1000 and MvpAkkad 100, the shown gain
            // is 400, and the MVP amount is passed separately.
            int akkad = packet.Akkad - Engine.Engine.Instance.InventoryManager.CurrentAkkad - packet.MvpAkkad;
            // These differences are taken before the inventory is overwritten below; reversing the
            // order would make them all zero.
            int honor = packet.TotalHonorPoint - Engine.Engine.Instance.InventoryManager.CurrentHonor;
            Gold gold = packet.TotalGold - Engine.Engine.Instance.InventoryManager.CurrentGold;
            Gem gem = packet.TotalGem - Engine.Engine.Instance.InventoryManager.CurrentGem;

            Level newLevel = packet.Level;
            Exp newExp = packet.Exp;
            long damage = packet.Damage;
            bool isWin = true;
            if (brt == BattleResultType.Win)
            {
                isWin = true;
            }
            else
            {
                isWin = false;
            }
            // The inventory totals are set only after the gains are computed.
            Engine.Engine.Instance.InventoryManager.CurrentAkkad = packet.Akkad;
            Engine.Engine.Instance.InventoryManager.CurrentGold = packet.TotalGold;
            Engine.Engine.Instance.InventoryManager.CurrentGem = packet.TotalGem;
            Engine.Engine.Instance.InventoryManager.CurrentHonor = packet.TotalHonorPoint;

            scene.SetData(isWin, playTime, damage, akkad, newLevel, newExp, gold, gem, honor, userDatas.ToArray(), packet.RewardGachaResults, packet.MvpAkkad);
        }

        private void OnLeaveParty()
        {
        }

        /// <summary>
        /// Releases the assets held in InitWaitingUI, clears the engine core reference and nulls
        /// the light objects.
        /// </summary>
        protected override void OnDestoryInherit()
        {
            m_allPlayerAssetHolder.UnHold();

            Engine.Engine.Instance.Core = null;
            Util.NullifyLightObjects();
        }

        /// <summary>
        /// Returns without creating a player if the member and spawn index arrays differ in length.
        /// Otherwise it finds the local entry by NetID, uses its spawn point as the base camp and
        /// spawn pose, excludes the player from targeting, spawns it, registers it in m_members,
        /// adds the collider and initialises dynamic NetIDs from the spawn index.
        /// </summary>
        protected void CreateMyPlayer(NetID myNetID, CreatureInfo[] memberInfos, int[] spawnIndexes)
        {
            if (memberInfos.Length != spawnIndexes.Length)
            {
                return;
            }

            var myIndex = Array.FindIndex(memberInfos, new Predicate<CreatureInfo>(it => it.NetID == myNetID));
            var myMemberInfo = memberInfos[myIndex];
            var mySpawnIndex = spawnIndexes[myIndex];

            var spawnPosition = m_spawnPositions[mySpawnIndex].position;
            var spawnRotation = m_spawnPositions[mySpawnIndex].rotation.eulerAngles.y;
            Engine.Engine.Instance.BaseCampPosition = spawnPosition;

            InitPlayer(spawnPosition, spawnRotation, myMemberInfo.NetID);
            Engine.Engine.Instance.Player.ExcludeToBeTarget = true;
            Engine.Engine.Instance.Player.SpawnIndex = mySpawnIndex;
            Engine.Engine.Instance.Player.Spawn(spawnPosition, spawnRotation);
            m_members.Add(myMemberInfo.NetID, Engine.Engine.Instance.Player);
            CreatureExplorationPcCollider(Engine.Engine.Instance.Player);
            Engine.Engine.Instance.InitDynamicCreatureNetID(mySpawnIndex);
        }

        /// <summary>
        /// Creates every member except the local one. At match start each uses its spawn point and
        /// rotation; otherwise it uses the server position at the same array index with rotation 0.
        /// </summary>
        protected void CreateMySideFriends(NetID myNetID, CreatureInfo[] memberInfos, int[] spawnIndexes, bool isStart, Vector3[] positions)
        {
            for (int i = 0; i < memberInfos.Length; ++i)
            {
                if (memberInfos[i].NetID == myNetID)
                {
                    continue;
                }

                var mySpawnIndex = spawnIndexes[i];
                var spawnPosition = isStart ? m_spawnPositions[mySpawnIndex].position : positions[i];
                var spawnRotation = isStart ? m_spawnPositions[mySpawnIndex].rotation.eulerAngles.y : 0f;
                CreateMySideFriend(memberInfos[i], mySpawnIndex, isStart, spawnPosition, spawnRotation);
            }
        }

        /// <summary>
        /// Instantiates the member's class at the given pose with a name mark, initialises it from
        /// its info, excludes it from targeting, spawns it with !isStart as the last Spawn
        /// argument, then registers it in m_members and adds the collider.
        /// </summary>
        protected void CreateMySideFriend(CreatureInfo memberInfo, int spawnIndex, bool isStart, Vector3 position, float rotationY)
        {
            var member = Engine.Engine.Instance.InstantiateCreature(memberInfo.ClassID, position, rotationY);
            member.HasNameMark = true;
            member.InitCreature(memberInfo, false, false, true);
            member.ExcludeToBeTarget = true;
            member.SpawnIndex = spawnIndex;
            bool lookYou = !isStart;
            member.Spawn(position, rotationY, null, null, true, lookYou);
            m_members.Add(member.NetID, member);
            CreatureExplorationPcCollider(member);
        }

        /// <summary>
        /// Auto-move is told first. If the revive limit is already used, a give-up packet is sent;
        /// otherwise the dead timer resets, the death position is stored, and the respawn gauge
        /// opens with the killer's name.
        /// </summary>
        protected override void OnPlayerDead()
        {
            m_autoMove.OnPlayerDead();
            if (Engine.Engine.Instance.Player.ReviveCount >= FormulaTable.GetReviveCount(CombatType.Exploration))
            {
                OnSendGiveUpPacket();
            }
            else
            {
                m_elapsedDeadTime = 0f;
                m_playerDeadPosition = Engine.Engine.Instance.Player.Position;

                if(Engine.Engine.Instance.UIContainer.CombatHUDScene != null)
                {
                    var killer = Engine.Engine.Instance.CreatureRepository.Get(Engine.Engine.Instance.Player.AttackerNetID);
                    // A killer at level 12 named Goblin gives "Lv.12 Goblin"; an unknown killer
                    // gives an empty string.
                    var killerName = killer != null ? string.Format("Lv.{0} {1}", killer.Stat.Level, killer.Name) : string.Empty;
                    Engine.Engine.Instance.UIContainer.CombatHUDScene.setRespawnGauge(CombatType.Exploration, OnReviveYes, OnReviveNo, killerName);
                    m_combatUI.RefreshCombatButton();
                }
            }
        }

        /// <summary>
        /// Loads SceneVillage_R when LocalDataContainer.IsVillageState is set, otherwise
        /// Campfire_Map_R.
        /// </summary>
        private void OnGoToVillage()
        {
            Debug.Log("OnGoToVillage");
            if(LocalDataContainer.IsVillageState)
            {
                Engine.Engine.Instance.LoadPeaceLevel("SceneVillage_R");
                return;
            }
            Engine.Engine.Instance.LoadPeaceLevel("Campfire_Map_R");
           
        }

        private void OnReviveNo()
        {
        }

        /// <summary>
        /// The gauge's yes button sends a revive request; the server's confirm arrives in
        /// OnBattleReviveConfirm.
        /// </summary>
        private void OnReviveYes()
        {
            var request = new BattleReviveRequestPacket();
            var boomerang = new PacketBoomerangForGameServer<BattleReviveRequestPacket, BattleReviveConfirmPacket>(request);
            StartCoroutine(boomerang.Go(this, OnBattleReviveConfirm));
        }

        /// <summary>
        /// Only a successful confirm revives. In raid mode with a raid spawn, a grand mission
        /// revives near the death position and anything else at the raid spawn; outside raid mode
        /// it always revives near the death position. The remaining gem count is stored, and the
        /// HUD moves to the first mission.
        /// </summary>
        private void OnBattleReviveConfirm(BattleReviveConfirmPacket packet)
        {
            if (packet.IsSuccess == false)
            {
                return;
            }
            var player = Engine.Engine.Instance.Player;
            if (m_raidToMission && m_raidSpawnPosition != null)
            {
                if (m_respawns.IsPlayingGrandMission())
                {
                    RevivePlayer(m_playerDeadPosition.GetValidPosition(97), player.RotationY);
                }
                else
                {
                    RevivePlayer(m_raidSpawnPosition.position, m_raidSpawnPosition.rotation.eulerAngles.y);
                }
            }
            else
            {
                RevivePlayer(m_playerDeadPosition.GetValidPosition(97), player.RotationY);
            }

            Engine.Engine.Instance.InventoryManager.CurrentGem = packet.RemainGem;
            m_explorationHUD.MoveToFirstMission();
        }

        /// <summary>
        /// Closes the respawn gauge, revives the player, forces its next state, and zeroes the dead
        /// timer so ProcessRevive does not fire again right away.
        /// </summary>
        private void RevivePlayer(Vector3 revivePosition, float reviveRotationY)
        {
            if(Engine.Engine.Instance.UIContainer.CombatHUDScene != null)
            {
                Engine.Engine.Instance.UIContainer.CombatHUDScene.respawnGaugeDestroy();
            }
            Engine.Engine.Instance.Player.Revive(revivePosition, reviveRotationY, 10000);
            Engine.Engine.Instance.Player.ForceNextState();
            m_elapsedDeadTime = 0f;
        }

        private void OnExplorationChangeHost(ExplorationChangeHostPacket packet)
        {
            m_respawns.OnExplorationChangeHost(packet);
        }

        /// <summary>
        /// Builds a player CreatureInfo with empty strings, an invalid NetID, the local player's
        /// max HP and level, zero exp, and empty item, skill, time option and elemental arrays.
        /// </summary>
        private static CreatureInfo NewCreatureInfo(int classID)
        {
            return new CreatureInfo(CreatureType.Player, string.Empty, string.Empty, classID,
                NetID.Invalid, Engine.Engine.Instance.Player.Stat.m_maxHp, Engine.Engine.Instance.Player.Stat.Level, Exp.Zero,
                new List<InventoryItem>().ToArray(), new List<SkillGrownID>().ToArray(), new List<TimeOptionInfo>().ToArray(),ElementalType.None,new List<ElementalInfo>().ToArray());
        }
        /// <summary>
        /// 지정된 액션 테이블의 이벤트 아이디에 해당하는 이벤트 매니져에게 액션 델리방식으로 넘김을 보증.
        /// </summary>
        private void ActionTrigger(ExplorationConditionData[] conditions, int[] eventIDs)
        {
            // The level max time is checked before any event runs, and only until the first
            // EndTime_12 condition sets it.
            SetLevelMaxTime(conditions);
            //이벤트 아이디를 기반으로 이벤트 발생
            if (eventIDs != null)
            {
                // Unknown event IDs, and events with no matching scene manager, are skipped
                // silently.
                for (var i = 0; i < eventIDs.Length; ++i)
                {
                    var table = ExploreEventActionTable.Get(eventIDs[i]);
                    if(table == null)
                    {
                        continue;
                    }
                    var manager = Util.TryGetValue(m_eventManagers, table.EventID);
                    if (manager == null)
                    {
                        continue;
                    }

                    manager.ActionEvent(table);
                }
            }
        }

        /// <summary>
        /// Scans the conditions for the first one whose table event type is EndTime_12, passes the
        /// first entry of its ExplorationConditionValue to the base SetLevelMaxTime, then sets
        /// m_setGameTimer so later calls return early.
        /// </summary>
        private void SetLevelMaxTime(ExplorationConditionData[] conditions)
        {
            if (conditions == null)
            {
                return;
            }

            if (m_setGameTimer)
            {
                return;
            }
            for (int i = 0; i < conditions.Length; ++i)
            {
                var table = ExploreConditionTable.Get(conditions[i].ConditionID);
                if (table == null)
                {
                    continue;
                }
                if (table.EventType != ExploreConditionTable.ExploreEventType.EndTime_12)
                {
                    continue;
                }

                base.SetLevelMaxTime(conditions[i].ExplorationConditionValue[0]);

                m_setGameTimer = true;
                break;
            }

        }

        /// <summary>
        /// A zoneID of -1 means "choose for me": it stops if the player is already in an active
        /// zone, otherwise it picks the nearest respawn's zone. It also stops when the target is
        /// unknown, already current, or has no walk position. For example, outside any zone with
        /// zone 7 nearest, it walks to zone 7's walk point.
        /// </summary>
        public void MoveToMission(int zoneID)
        {
            if (zoneID == -1)
            {
                if (m_respawns.GetActiveRespawn() != null)
                {
                    StopAutoMove();
                    return;
                }
                var respawn = m_respawns.FindNearRespawn(Engine.Engine.Instance.Player);
                if (respawn != null)
                {
                    zoneID = respawn.m_zoneID;
                }
            }
            var targetRespawn = m_respawns.FindRespawn(zoneID);
            if (targetRespawn == null)
            {
                StopAutoMove();
                return;
            }

            var currentRespawn = m_respawns.GetActiveRespawn();
            if (currentRespawn != null && currentRespawn.m_zoneID == targetRespawn.m_zoneID)
            {
                StopAutoMove();
                return;
            }

            var destination = m_respawns.GetWalkPosition(zoneID);
            if (destination == null)
            {
                StopAutoMove();
                return;
            }

            m_autoMove.MoveToPosition(destination.position);
            SetAutoMoveUI(true);
        }

        /// <summary>
        /// Hands following of the target to auto-move and shows the auto-move button.
        /// </summary>
        public void FollowToMaster(CreatureScript target)
        {
            m_autoMove.FollowToMaster(target);
            SetAutoMoveUI(true);
        }

        public void StopAutoMove()
        {
            m_autoMove.Stop();
            SetAutoMoveUI(false);
        }

        /// <summary>
        /// The raid flag is set before the warp coroutine starts, and it stays set for later revive
        /// placement.
        /// </summary>
        public void MoveToRaidMission(int zoneID)
        {
            m_raidToMission = true;
            StartCoroutine(CoMoveToRaidMission(zoneID));
        }

        /// <summary>
        /// Stops auto-move, locks control and battle, stands the living local player, and makes
        /// every member invincible for float.MaxValue. It turns off auto-play, waits the table
        /// delay, then warps the living player near its warp point. After restoring auto-play and
        /// waiting 0.5 seconds, it removes the invincibility and the locks.
        /// </summary>
        private IEnumerator CoMoveToRaidMission(int zoneID)
        {
            m_autoMove.Stop();

            var userControlHalt = Engine.Engine.Instance.UserControlHalt.LockHalt();
            var battleHaltHandle = Engine.Engine.Instance.BattleHalt.LockHalt();
            var invincibleHandles = new Dictionary<NetID, Handle>();

            foreach (var pair in m_members)
            {
                var creature = pair.Value;
                if (creature.IsMySelf && creature.IsDead == false)
                {
                    creature.Stand();
                }
                invincibleHandles.Add(creature.NetID, creature.LockInvincible(float.MaxValue, false));
            }
            
            // The auto-play setting is saved so the warp cannot be interrupted by auto-play, and
            // it is restored to its earlier value afterward.
            bool isAutoPlay = Engine.Engine.Instance.IsAutoPlay;
            Engine.Engine.Instance.IsAutoPlay = false;
            // The delay comes from the formula table as whole seconds.
            int delaySecond = FormulaTable.Get(FormulaDataTitle.Exploration_GotoBossRaid).Value;
            yield return new WaitForSeconds(delaySecond);

            var warpPosition = m_respawns.GetWarpPosition(zoneID, Engine.Engine.Instance.Player.SpawnIndex);
            if (warpPosition != null && Engine.Engine.Instance.Player.IsDead == false)
            {
                var validPos = warpPosition.position.GetValidPosition(32);
                Engine.Engine.Instance.Player.Spawn(validPos, warpPosition.eulerAngles.y, null, null, false);
            }
            Engine.Engine.Instance.IsAutoPlay = isAutoPlay;

            yield return new WaitForSeconds(0.5f);

            foreach (var pair in m_members)
            {
                var creature = pair.Value;
                // Members who joined during the waits have no handle and are skipped.
                if (invincibleHandles.ContainsKey(creature.NetID) == false)
                {
                    continue;
                }
                creature.UnlockInvincible(invincibleHandles[creature.NetID]);
            }

            Engine.Engine.Instance.UserControlHalt.UnlockHalt(userControlHalt);
            Engine.Engine.Instance.BattleHalt.UnlockHalt(battleHaltHandle);
            m_explorationHUD.CheckAutoMoveState();
        }

        /// <summary>
        /// Called by auto-move when a move ends, to hide the auto-move button.
        /// </summary>
        public void OnEndAutoMove()
        {
            SetAutoMoveUI(false);
        }

        private void SetAutoMoveUI(bool val)
        {
            CombatHUDScene.SetActiveAutoMoveButton(val);
        }

        /// <summary>
        /// Ignores null victims and victims that are not monsters.
        /// </summary>
        private void OnDeadCallback(CreatureScript victim, NetID attackerNetID)
        {
            if (Util.IsNull(victim))
            {
                return;
            }
            if (CreatureTypeHelper.IsMonsterType(victim.CreatureType) == false)
            {
                return;
            }
            RenderMonsterScore(victim);
        }

        /// <summary>
        /// Only kills credited to the local player's NetID count. The monster table score is scaled
        /// by the respawn's MonsterScoreRate through CommonMath.ManPercentValue, and only a
        /// positive result is shown over the monster.
        /// </summary>
        private void RenderMonsterScore(CreatureScript monster)
        {
            if (monster.AttackerNetID != Engine.Engine.Instance.Player.NetID)
            {
                return;
            }

            var respawn = m_respawns.FindRespawnFromMonsterNetID(monster.NetID);
            if (respawn == null)
            {
                return;
            }

            var monsterTable = ExplorationMonsterTable.Get(monster.ExplorationCreatureID);
            if (monsterTable == null)
            {
                return;
            }

            var point = CommonMath.ManPercentValue(monsterTable.Score, respawn.MonsterScoreRate);
            if (point > 0)
            {
                monster.CreatureMark.ShowKillPoint(point);
            }
        }

        /// <summary>
        /// Reward box transforms are added to and removed from the auto-move point list.
        /// </summary>
        public void AddAutoMovePoint(Transform rewardBox)
        {
            m_autoMove.AddPoint(rewardBox);
        }

        public void RemoveAutoMovePoint(Transform rewardBox)
        {
            m_autoMove.RemovePoint(rewardBox);
        }

        /// <summary>
        /// Returns -1 when no respawn is active, the same value MoveToMission treats as "pick the
        /// nearest zone".
        /// </summary>
        public int GetCurrentZoneID()
        {
            var respawn = m_respawns.GetActiveRespawn();
            if (respawn == null)
            {
                return -1;
            }
            return respawn.m_zoneID;
        }

        /// <summary>
        /// Only creatures with a CapsuleCollider get an ExplorationPcCollider, created from the
        /// creature's game object through CreateFromName.
        /// </summary>
        public void CreatureExplorationPcCollider(CreatureScript creature)
        {
            var pcCollider = creature.GetComponent<CapsuleCollider>();
            if (pcCollider == null)
            {
                return;
            }
            creature.gameObject.CreateFromName<ExplorationPcCollider>();
        }
        /// <summary>
        /// Invalidates the first ExplorationPcCollider found under the creature; creatures without
        /// one are left as they are.
        /// </summary>
        public void DisableExplorationPcCollider(CreatureScript creature)
        {
            var pc = creature.GetComponentInChildren<ExplorationPcCollider>();
            if (pc == null)
            {
                return;
            }
            pc.Invalidate();
        }
    }
}
