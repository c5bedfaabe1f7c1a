/*
 * Runs the shared flow of a cooperative multi-battle scene on top of MultiBattleLogicScript.
 * InitWaitingUI builds the waiting room, holds player assets and reports that loading is done, and
 * pressing ready sends a public match-making request. Members who join during Waiting are queued
 * and passed to the waiting UI on the next update. Once the battle starts, each update refreshes
 * the damage meter, revives and the death camera, while ProcessPacketInherit handles chat,
 * host-change, lobby and wave-spawn packets the base class declines. The host takes AI control of
 * non-player creatures and of players with no user, and FinishCoop turns the result into a pose
 * and a delayed result screen.
 */
using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Common;

using Assets.Script.Common;

namespace Assets.Script
{
    public abstract class AbstractCoopLogicScript : MultiBattleLogicScript
    {
        public Assets.Script.Engine.BuffStatueScript m_buffCore;
        /// <summary>
        /// Seconds between FinishCoop and the result screen.
        /// </summary>
        public float m_resultDelay = 5f;
        /// <summary>
        /// Seconds before the victory or lose pose plays.
        /// </summary>
        public float m_playerPoseDelay = 3f;
        public Material m_watingBgMaterial;
        /// <summary>
        /// Result-screen spots for the other members, filled in m_members order with the local
        /// player skipped.
        /// </summary>
        public DummyTargetScript[] m_otherStageClearTargets;

        protected CoopWaitingUI m_waitingUI;
        /// <summary>
        /// Indexed by spawn index; unused slots stay null, so every reader checks with Util.IsNull.
        /// </summary>
        protected readonly CreatureScript[] m_members = new CreatureScript[4];

        protected Assets.Script.Engine.CameraTargetChanger m_cameraTargetChanger;
        protected ReviveManager m_reviveManager;
        protected MonsterSpawnManagerScript m_monsterSpawnManagerScript;

        /// <summary>
        /// 할당받은 waiting에 들어올 신규 멤버 리스트.
        /// </summary>
        private readonly List<CreatureInfo> m_joinedMembers = new List<CreatureInfo>();
        /// <summary>
        /// Hold is called in InitWaitingUI and UnHold in OnDestoryInherit.
        /// </summary>
        protected readonly AllPlayerAssetHolder m_allPlayerAssetHolder = new AllPlayerAssetHolder();

        /// <summary>
        /// Called last in ShowResult, with the same result type the camera animation received.
        /// </summary>
        protected abstract void SetSceneData(BattleResultType brt);

        protected void InitWaitingUI(Material material)
        {
            // Chat and whisper from the waiting room go straight to the server; ready starts
            // match-making and exit leaves the room.
            m_waitingUI = new CoopWaitingUI(
                m_showWindowCameraPrefab,
                material,
                m_attachComponent,
                SendMultiBattleWhisper,
                SendMultiBattleChat,
                OnReady,
                OnExitWaitRoom);

            m_allPlayerAssetHolder.Hold();
            // m_reviveManager is created only here, so the Started update branch and OnPlayerDead
            // depend on InitWaitingUI having run.
            m_reviveManager = new ReviveManager(this);

            NotifyLoadingComplete();
        }

        private void SendMultiBattleWhisper(string reciever, string msg)
        {
            Engine.Engine.Instance.Network.Send(new WhisperRequestPacket(reciever, msg), true);
        }

        private void SendMultiBattleChat(string msg)
        {
            Engine.Engine.Instance.Network.Send(new MultiBattleChatPacket(msg), true);
        }

        private void MultiBattleChatNotifyPacket(MultiBattleChatPacket packet)
        {
            m_waitingUI.AppendMultiBattleChat(packet.NetID, packet.Message);
        }

        private void OnReady()
        {
            var packet = new MatchMakePublicRequestPacket();

            // MatchMakeComplete receives the confirm reply; a reply that is not a success changes
            // nothing.
            var boomerang = new PacketBoomerangForGameServer<MatchMakePublicRequestPacket, MatchMakePublicConfirmPacket>(packet);
            StartCoroutine(boomerang.Go(this, MatchMakeComplete));
        }

        private void MatchMakeComplete(MatchMakePublicConfirmPacket packet)
        {
            if(packet.IsSuccess)
            {
                Engine.Engine.Instance.UIContainer.MultiPlayDialogStateChage();
            }
        }

        protected void SpawnAllPlayers()
        {
            // Each filled slot is respawned at its current position and rotation.
            foreach (var member in m_members)
            {
                if (Util.IsNull(member))
                {
                    continue;
                }

                member.Spawn(member.Position, member.RotationY, null, null, true, false);
            }
        }

        protected void InitSpawnManager()
        {
            // If no object carries the SpawnManager tag, the field stays null and wave-spawn
            // packets are ignored.
            var go = GameObject.FindGameObjectWithTag("SpawnManager");
            if (go != null)
            {
                m_monsterSpawnManagerScript = go.GetComponent<MonsterSpawnManagerScript>();
            }
        }

        private void OnCoopWaveMonsterSpawn(DefenceWaveMonsterSpawnPacket packet)
        {
            if (m_monsterSpawnManagerScript == null)
            {
                return;
            }

            // The packet supplies spawn location, spawn index and NetID, so every client spawns
            // the same monster.
            m_monsterSpawnManagerScript.CurrentMonsterGroup.SpawnCreature(m_monsterSpawnManagerScript.SpawnPositions, packet.SpawnLocation, packet.SpawnIndex, packet.NetID, false);
        }

        protected override bool ProcessPacketInherit(IPacket packet)
        {
            // The base class gets first claim. Only packets it rejects reach the switch, and false
            // tells the caller that nothing matched.
            if (base.ProcessPacketInherit(packet))
            {
                return true;
            }

            switch (packet.ID)
            {
                case PacketID.CoopChangeHost:
                    OnCoopChangeHost((CoopChangeHostPacket) packet);
                    return true;

                case PacketID.MultiBattleChat:
                    MultiBattleChatNotifyPacket((MultiBattleChatPacket) packet);
                    return true;

                case PacketID.MultiBattleActivicon:
                    m_waitingUI.OnReceiveActiviconPacket((MultiBattleActiviconPacket) packet);
                    return true;

                case PacketID.MatchLobbyDestroyed:
                    // The waiting UI is disposed before the scene exits.
                    m_waitingUI.Dispose();
                    OnExit();
                    return true;

                case PacketID.MultiBattleNoOpponent:
                    m_waitingUI.MultiBattleNoOpponent();
                    return true;

                case PacketID.DefenceWaveMonsterSpawn:
                    OnCoopWaveMonsterSpawn((DefenceWaveMonsterSpawnPacket) packet);
                    return true;
            }

            return false;
        }

        protected override void UpdateInherit()
        {
            base.UpdateInherit();

            switch (State)
            {
                case ProgressState.Waiting:
                    break;

                case ProgressState.Started:
                    // Rebuilt every frame from the non-null slots, so members who left as null
                    // entries are not shown.
                    var activeList = new List<CreatureScript>();
                    for (int i = 0; i < m_members.Length; i++)
                    {
                        if (!Util.IsNull(m_members[i]))
                        {
                            activeList.Add(m_members[i]);
                        }
                    }

                    Util.ShowDamageMeter(activeList);

                    m_reviveManager.Update();
                    // The alternate camera target is active only while the local player is dead.
                    m_cameraTargetChanger.SetEnabled(Engine.Engine.Instance.Player.IsDead);
                    break;

                case ProgressState.Finished:
                case ProgressState.Completed:
                    m_cameraTargetChanger.SetEnabled(Engine.Engine.Instance.Player.IsDead);
                    break;
            }

            // Joins queued by OnMemberJoin are delivered here in any state, then cleared so each
            // one is handed over once.
            if (m_joinedMembers.Count > 0)
            {
                m_waitingUI.OnMemberJoin(m_joinedMembers.ToArray());
                m_joinedMembers.Clear();
            }
        }

        private void ReqCancelPartyMath()
        {
            var packet = new MultiBattleCancelRequestPacket();
            var boomerang = new PacketBoomerangForGameServer<MultiBattleCancelRequestPacket, MultiBattleCancelConfirmtPacket>(packet);
            // A failed cancel destroys the engine. On success a notice appears, and its confirm
            // loads Party_Camp.
            StartCoroutine(boomerang.Go(this, ack =>
            {
                if (ack.Success == false)
                {
                    Engine.Engine.Instance.Destroy();
                }
                else
                {
                    Engine.Engine.Instance.UIContainer.CreateNoticeDialog(
                       0,
                       UIStringTable.Get(UIStringDatas.StringData.Notice),
                       UIStringTable.Get(UIStringDatas.StringData.Confirm),
                       UIStringTable.Get(UIStringDatas.StringData.PartyConditionFailed),
                       () =>
                       {
                           Engine.Engine.Instance.LoadPeaceLevel("Party_Camp", true);
                       }, -1f, string.Empty, false, false, true);
                }
            }));
        }

        private void OnCoopChangeHost(CoopChangeHostPacket packet)
        {
            // The packet's contents are not read; receiving it is enough to make this client the
            // host.
            Engine.Engine.Instance.IsHost = true;
            RefreshUnderMyControl();
        }

        protected void RefreshUnderMyControl()
        {
            // Only the host takes control. Creatures already under control are skipped, so
            // repeated calls do not restart their AI.
            if (!Engine.Engine.Instance.IsHost)
            {
                return;
            }

            foreach (CreatureScript c in Engine.Engine.Instance.CreatureRepository.Targets)
            {
                if (c.IsUnderMyControl || !IsUnderMyControlCreature(c.CreatureType, c.UserID))
                {
                    continue;
                }

                c.IsUnderMyControl = true;
                // Players left to the host get PvpPlayer AI; other creatures get their default AI.
                if (c.CreatureType == CreatureType.Player)
                {
                    c.InitAI(SystemAIType.PvpPlayer, Vector3.zero);
                }
                else
                {
                    c.InitAI();
                }
            }
        }

        /// <summary>
        /// Non-host returns false. For the host, a non-player returns true, a player with
        /// UserID.Invalid returns true, and a player with a real user returns false.
        /// </summary>
        private bool IsUnderMyControlCreature(CreatureType creatureType, UserID userID)
        {
            if (!Engine.Engine.Instance.IsHost)
            {
                return false;
            }

            if (creatureType != CreatureType.Player)
            {
                return true;
            }

            if (userID == UserID.Invalid)
            {
                return true;
            }

            return false;
        }

        protected override void OnMemberJoin(MultiBattleMemberJoinPacket packet)
        {
            // Joins that arrive outside Waiting are discarded.
            if (State == ProgressState.Waiting)
            {
                m_joinedMembers.Add(packet.OtherMember);
            }
        }

        protected override void OnMemberLeave(MultiBattleMemberLeavePacket packet)
        {
            if (m_waitingUI != null)
            {
                m_waitingUI.OnMemberLeave(packet.NetID);
            }

            var member = Engine.Engine.Instance.CreatureRepository.Get(packet.NetID);
            if (!Util.IsNull(member))
            {
                // Clearing the user ID makes the leaver count as an AI player for
                // IsUnderMyControlCreature and IsAllAIPlayer.
                member.SetUserID(UserID.Invalid);

                Engine.Engine.Instance.CreateNotice(true, member.Name + UIStringDatas.GetStringData(UIStringDatas.StringData.LeavePlayer));

                // Only the host drives the departed player's creature, using the same PvpPlayer AI
                // as other host-run players.
                if (Engine.Engine.Instance.IsHost)
                {
                    member.IsUnderMyControl = true;
                    member.InitAI(SystemAIType.PvpPlayer, Vector3.zero);
                }
            }
        }

        protected override void MakePublicRoom(MatchMakePublicNotifyPacket packet)
        {
            m_waitingUI.RoomMakePublic();
        }

        IEnumerator ShowPlayerPose(bool isVictory)
        {
            // The pose starts m_playerPoseDelay seconds after FinishCoop, independently of the
            // result delay.
            yield return new WaitForSeconds(m_playerPoseDelay);

            if (isVictory)
            {
                Engine.Engine.Instance.Player.Victory(true, 2);
            }
            else
            {
                Engine.Engine.Instance.Player.Lose();
            }
        }

        /// <summary>
        /// Win gives Win plus a victory pose. Fail or Lose with the local player dead gives Dead
        /// and no pose; if alive, Fail plus a lose pose. Cancel opens a notice whose confirm calls
        /// OnExit and shows no result screen. Any other value stays Fail with no pose.
        /// </summary>
        protected void FinishCoop(MultiBattleResult result)
        {
            BattleResultType resultType = BattleResultType.Fail;
            if (result == MultiBattleResult.Win)
            {
                resultType = BattleResultType.Win;
                StartCoroutine(ShowPlayerPose(true));
            }
            else if (result == MultiBattleResult.Fail || result == MultiBattleResult.Lose)
            {
                if (Engine.Engine.Instance.Player.IsDead)
                {
                    resultType = BattleResultType.Dead;
                }
                else
                {
                    resultType = BattleResultType.Fail;
                    StartCoroutine(ShowPlayerPose(false));
                }
            }
            else if (result == MultiBattleResult.Cancel)
            {
                m_attachComponent.CreateNoticeDialog(0,
                        UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                        UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                        UIStringDatas.GetStringData(UIStringDatas.StringData.MatchCancel), OnExit, -1f, string.Empty, true, false, false);

                resultType = BattleResultType.Fail;
            }

            if (result != MultiBattleResult.Cancel)
            {
                StartCoroutine(WaitAndShowResult(resultType, m_resultDelay));
            }
        }

        protected virtual IEnumerator WaitAndShowResult(BattleResultType brt, float delay)
        {
            // Virtual so subclasses can change what happens before ShowResult.
            yield return new WaitForSeconds(delay);
            ShowResult(brt);
        }

        protected void ShowResult(BattleResultType brt)
        {
            // Combat UI and notices are cleared, then input, character marks, damage and battle
            // are all locked so nothing changes during the result sequence.
            m_combatUI.Disable();

            Engine.Engine.Instance.UIContainer.KillNotice();

            Engine.Engine.Instance.HideInteractiveUI = true;
            Engine.Engine.Instance.UserControlHalt.LockHalt();
            Engine.Engine.Instance.HideCharacterMark.LockHalt();
            Engine.Engine.Instance.NoDamage.LockHalt();
            Engine.Engine.Instance.BattleHalt.LockHalt();
            Engine.Engine.Instance.HideWeatherEffect = m_hideWeatherWhenResult;
            // The local player always goes to m_stageClearTarget.
            Engine.Engine.Instance.GotoResultTarget(m_stageClearTarget, m_disableNavMeshWhenClear, Engine.Engine.Instance.Player);

            if (m_otherStageClearTargets != null)
            {
                // Example: m_members = [me, null, A, B] with two targets sends A to target 0 and B
                // to target 1; with one target, B is left where it is.
                int idx = 0;
                for (int i = 0; i < m_members.Length; i++)
                {
                    if (m_otherStageClearTargets.Length <= idx)
                        break;

                    if (Util.IsNull(m_members[i]) || m_members[i].IsMySelf)
                        continue;

                    Engine.Engine.Instance.GotoResultTarget(m_otherStageClearTargets[idx], m_disableNavMeshWhenClear, m_members[i]);
                    idx++;
                }
            }

            Engine.Engine.Instance.PlayResultCameraAnimation(brt,
                Engine.CameraAnimationCasting.All,
                m_enableResultCameraLight,
                m_resultCameraLightIntensity,
                m_applyCameraLightToBg);

            // Subclass scene data is set after the camera animation starts.
            SetSceneData(brt);
        }

        protected override void OnDestoryInherit()
        {
            // Releases the assets held in InitWaitingUI and clears the engine's core and light
            // references.
            m_allPlayerAssetHolder.UnHold();

            Engine.Engine.Instance.Core = null;
            Util.NullifyLightObjects();
        }

        protected void SyncUIData(int ticketCount, int remainSec, Gem gem, Gold gold, CreatureInfo[] members, TicketType? ticketType)
        {
            // 입장권 갱신.
            if (ticketType != null)
            {
                var ticket = new TicketInfo();
                ticket.TicketType = ticketType.Value;
                ticket.TicketCount = ticketCount;
                ticket.RemainSec = remainSec;
                Engine.Engine.Instance.TicketManager.Set(ticketType.Value, ticket);
            }

            Engine.Engine.Instance.InventoryManager.CurrentGem = gem;
            Engine.Engine.Instance.InventoryManager.CurrentGold = gold;
        }

        protected void ApplyHallOfFlame(CreatureInfo[] members)
        {
            // The best rank across the local player info and members is applied to the player and
            // to every member in m_members.
            var bestRank = Util.GetBestHallOfFameRank(Engine.Engine.Instance.PlayerInfo, members);
            Util.ApplyHallOfFameOption(Engine.Engine.Instance.Player, m_members, bestRank);
        }

        /// <summary>
        /// members[spawnIndex] must describe the local player; its spawn point also becomes the
        /// base-camp position.
        /// </summary>
        protected void CreatePlayer(CreatureInfo[] members, int spawnIndex)
        {
            Vector3 initialPosition;
            float rotationY;
            GetInitialSpawnInfo(spawnIndex, out initialPosition, out rotationY);

            Engine.Engine.Instance.BaseCampPosition = initialPosition;
            InitPlayer(initialPosition, rotationY, members[spawnIndex].NetID);
            m_members[spawnIndex] = Engine.Engine.Instance.Player;
        }

        protected void CreateMySideFriends(CreatureInfo[] members, int spawnIndex)
        {
            // Member i is placed at spawn slot i and stored in m_members[i], so array order fixes
            // each creature's spawn point.
            for (int i = 0; i < members.Length; i++)
            {
                if (i == spawnIndex)
                {
                    continue;
                }

                Vector3 position;
                float rotationY;
                GetInitialSpawnInfo(i, out position, out rotationY);

                CreatureInfo info = members[i];
                CreatureScript creature = Engine.Engine.Instance.InstantiateCreature(info.ClassID, position, rotationY);

                // Decided per creature: on the host, AI-filled player slots and non-players come
                // under local control.
                bool isUnderMyControl = IsUnderMyControlCreature(info.CreatureType, info.UserID);

                creature.HasNameMark = true;
                // The flags are positional, so argument order matters.
                creature.InitCreature(members[i],
                    isUnderMyControl,
                    false,
                    true,
                    true,
                    CreatureShaderUtil.LightQuality.OnePixelLight,
                    true,
                    false,
                    false);

                // Marks the creature with the co-op indicator before it is stored as a member.
                creature.CreateCoopIndicator();
                m_members[i] = creature;
                if (isUnderMyControl)
                {
                    creature.InitAI(SystemAIType.PvpPlayer, Vector3.zero);
                }

                // Applies the member's own blessing to its creature.
                Engine.Engine.Instance.ApplyStageBless(creature, info.UsingBless);
            }
        }

        public abstract void GetRespawnInfo(CreatureScript target, out Vector3 position, out float rotationY);

        protected abstract void GetInitialSpawnInfo(int spawnIndex, out Vector3 position, out float rotationY);

        /// <summary>
        /// True when every slot other than spawnIndex has UserID.Invalid; with only the local
        /// player in the array, the result is true.
        /// </summary>
        protected bool IsAllAIPlayer(CreatureInfo[] members, int spawnIndex)
        {
            for (int i = 0; i < members.Length; i++)
            {
                if (i == spawnIndex)
                {
                    continue;
                }

                if (members[i].UserID != UserID.Invalid)
                {
                    return false;
                }
            }

            return true;
        }

        protected override void OnPlayerDead()
        {
            var combat = Engine.Engine.Instance.CombatType;
            var gem = Engine.Engine.Instance.InventoryManager.CurrentGem;

            // The revive limit uses the current combat type, while the gem cost is looked up for
            // CombatType.Coop.
            var reviveLimit = FormulaTable.GetReviveCount(combat);
            var reviveCost = FormulaTable.GetGemForRevival(CombatType.Coop);
            // The revive manager's notice appears when gems fall short, the limit is reached, or
            // the combat is EliteRaid; otherwise nothing happens here.
            if (gem.RawValue < reviveCost ||
                Engine.Engine.Instance.Player.ReviveCount >= reviveLimit ||
                Engine.Engine.Instance.CombatType == CombatType.EliteRaid)
            {
                m_reviveManager.CreateNotice();
            }
        }
    }
}
