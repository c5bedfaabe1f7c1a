/*
 * Drives one guild battle match on the client, from the waiting room through spawning, respawns
 * and the result screen. Packets from the game server move it forward: join info stores both
 * guilds' emblems, member info runs PrepareToStartGame to build both teams, the start packet
 * unlocks control in StartBattle, and the end packet runs ShowResultUI. Every frame, UpdateInherit
 * revives dead creatures, pushes dead flags to the score HUD and hands buffered joins to the
 * waiting UI. m_creatures and m_elapsedDeadTimes are shared parallel arrays indexed by spawn
 * index. The host also runs AI for same-team characters that have no owning user.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using ServerLibrary.Packets.GuildBattle;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;


namespace Assets.Script
{
    public class GuildBattleLogicScript : MultiBattleLogicScript
    {
        /// <summary>
        /// Indexed by spawn index, so it needs an entry for every spawn index the server sends for
        /// either team; it gives both first spawn and timed revive positions.
        /// </summary>
        public Transform[] m_spawnPositions;

        /// <summary>
        /// Result-screen destination for every creature except the local player.
        /// </summary>
        public DummyTargetScript m_enemyPlayerStageClearTarget;

        public Material m_watingBgMaterial;



        /// <summary>
        /// Exists from InitInherit until PrepareToStartGame or a MatchLobbyDestroyed packet
        /// disposes it and sets it to null; GuildForceLeaveNotifyPacket uses that null to tell
        /// whether the battle was already set up.
        /// </summary>
        private CoopWaitingUI m_waitingUI;

        /// <summary>
        /// The local player's spawn index; it marks the player's slot in m_creatures and makes
        /// InstantiateCreatures skip that slot.
        /// </summary>
        private int m_mySpawnIndex;

        /// <summary>
        /// Slot i holds the creature spawned at m_spawnPositions[i]; it stays null until
        /// PrepareToStartGame fills it, which makes the per-frame loops do nothing before then.
        /// </summary>
        private Engine.CreatureScript[] m_creatures;

        /// <summary>
        /// Unscaled seconds each slot has spent dead, parallel to m_creatures; zeroed every frame
        /// for living creatures.
        /// </summary>
        private float[] m_elapsedDeadTimes;

        /// <summary>
        /// Whole seconds, because the float from the formula table is truncated by the int cast: a
        /// 7.9 becomes 7.
        /// </summary>
        private int m_reviveWaitingTime;

        /// <summary>
        /// Recorded on death so a paid revive can bring the player back near where they fell
        /// instead of at their spawn.
        /// </summary>
        private Vector3 m_playerDeadPosition;

        /// <summary>
        /// Taken at the end of PrepareToStartGame and released once in StartBattle; nulling it
        /// there prevents a second unlock.
        /// </summary>
        private Handle m_userControlLockHandle;

        /// <summary>
        /// Buffer filled by OnMemberJoin and emptied by UpdateInherit, which passes the whole batch
        /// to the waiting UI in one call.
        /// </summary>
        private readonly List<CreatureInfo> m_joinedMembers = new List<CreatureInfo>();

        /// <summary>
        /// Held in InitInherit, trimmed to the classes actually in the match in PrepareToStartGame,
        /// and released in OnDestoryInherit.
        /// </summary>
        private readonly AllPlayerAssetHolder m_allPlayerAssetHolder = new AllPlayerAssetHolder();

        /// <summary>
        /// Looked up by buff NetID when the server toggles a buff object's visibility.
        /// </summary>
        private readonly Dictionary<NetID, FreeForAllBuffObjectScript> m_buffObjectDictionary = new Dictionary<NetID, FreeForAllBuffObjectScript>();

        public GameObject m_guildFlagBlue;

        public GameObject m_guildFlagRed;

        /// <summary>
        /// Set by OnGuildInfoData; PrepareToStartGame reads it to paint the flags, so the join
        /// notify has to come before member info for the flags to show this match's emblems.
        /// </summary>
        private GuildEmblemInfo m_myGuildEmblemInfo;

        private GuildEmblemInfo m_targetGuildEmblemInfo;

        /// <summary>
        /// Stays null when the current HUD left block is not the guild battle kind, so each use
        /// here is checked except the score update.
        /// </summary>
        private CombatHUDLeftBlockGuildBattle m_guildBattleHUD;

        protected override CombatType GetCombatType()
        {
            return CombatType.GuildBattle;
        }

        /// <summary>
        /// Enters the waiting state before the waiting UI exists, and reports loading complete only
        /// after the UI is built and all class assets are held.
        /// </summary>
        protected override void InitInherit()
        {
            base.InitInherit();

            Engine.Engine.Instance.IsCombatLevel = true;

            WaitingState();

            Engine.Engine.Instance.HasToSync = SyncTo.GameServer;

            m_reviveWaitingTime = (int)FormulaTable.GetReviveWaitTime(CombatType.GuildBattle);

            InitWaitingUI();

            m_allPlayerAssetHolder.Hold();

            NotifyLoadingComplete();
        }

        /// <summary>
        /// Packets the base class handles still get extra handling here for Dead and Falling to
        /// update the kill feed; they return true either way.
        /// </summary>
        protected override bool ProcessPacketInherit(IPacket packet)
        {
            if (base.ProcessPacketInherit(packet))
            {
                switch (packet.ID)
                {
                    case PacketID.Dead:
                        OnDeadInfo((DeadPacket)packet);
                        break;
                    case PacketID.Falling:
                        OnFallingDeadInfo((FallingPacket)packet);
                        break;
                }
                return true;
            }

            // Only packets the base class left unhandled reach this switch; returning false passes
            // the packet on as unknown.
            switch (packet.ID)
            {
                case PacketID.MultiBattleChat:
                    MultiBattleChatNotifyPacket((MultiBattleChatPacket)packet);
                    return true;
                case PacketID.MultiBattleActivicon:
                    m_waitingUI.OnReceiveActiviconPacket((MultiBattleActiviconPacket)packet);
                    return true;
                case PacketID.MatchLobbyDestroyed:
                    // After the member info the waiting UI is already gone.
                    if (m_waitingUI != null)
                    {
                        m_waitingUI.Dispose();
                        m_waitingUI = null;
                    }
                    OnExit();
                    return true;
                case PacketID.MultiBattleNoOpponent:
                    m_waitingUI.MultiBattleNoOpponent();
                    return true;
                case PacketID.GuildBattleMemberInfo:
                    // Runs as a coroutine because the start sequence waits several seconds before
                    // it tells the server it is ready.
                    StartCoroutine(
                        PrepareToStartGame((ServerLibrary.Packets.GuildBattle.GuildBattleMemberInfoPacket)packet));
                    return true;
                case PacketID.GuildBattleJoinNotify:
                    OnGuildInfoData((ServerLibrary.Packets.GuildBattle.GuildBattleJoinNotifyPacket)packet);
                    return true;
                case PacketID.MultiGuildBattleStart:
                    StartCoroutine(StartBattle());
                    return true;
                case PacketID.MultiGuildBattleEnd:
                    OnMultiGuildBattleEnd((ServerLibrary.Packets.GuildBattle.MultiGuildBattleEndPacket)packet);
                    return true;
                case PacketID.Falling:
                    OnFallingDeadInfo((FallingPacket) packet);
                    return true;
                case PacketID.CoopChangeHost:
                    OnChangeHost((CoopChangeHostPacket) packet);
                    return true;
                case PacketID.MultiBattleShowBuffNotify:
                    ProcessShowBuffNotify((MultiBattleShowBuffNotifyPacket)packet);
                    return true;
                case PacketID.MultiBattleGuildBattleScoreNotify:
                    ProcessFreeForAllScoreNotify((MultiBattleGuildBattleScoreNotifyPacket)packet);
                    return true;
                case PacketID.MultiBattleFreeForAllSerialKillNotify:
                    ProcessFreeForAllSerialKillNotify((MultiBattleFreeForAllSerialKillNotifyPacket)packet);
                    return true;
                // 길드 배틀 참가 취소에 대한 패킷
                case PacketID.BattleFriendInviteCancel:
                    
                    var cancelretrun = packet as BattleFriendInviteCancelPacket;
                    // Puts the cancelling player's name into the GuildBattleJoinFail text and
                    // shows it on a 1.5 second timer.
                    Engine.Engine.Instance.UIContainer.CreateNotice (true, string.Format (UIStringDatas.GetStringData (UIStringDatas.StringData.GuildBattleJoinFail), cancelretrun.CreatureName), null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f, -1);
                    return true;

                // 길드 배틀 매칭 실패
                case PacketID.GuildBattleSearchResultNotify:
                    OnGuildBattleMatchingFail();
                    return true;
                default:
                    return false;
            }
        }

        //_MultiGuildBattle Network Packet Receive
        protected override void GuildForceLeaveNotifyPacket(IPacket packet)
        {
            // With no waiting UI the battle has already been set up, so the player goes back to
            // the village; before that, leaving the wait room is enough.
            base.GuildForceLeaveNotifyPacket(packet);

            if (m_waitingUI == null)
            {
                OnGotoVillage();
            }
            else
            {
                OnExitWaitRoom();
            }
        }

        private void OnGuildBattleMatchingFail()
        {
            m_attachComponent.MultiPlayDialogMatchingFail();
        }

        /// <summary>
        /// Builds the match when member info arrives: frees unused assets, swaps waiting UI for
        /// combat UI, spawns both teams, scales their stats and locks input, then shows the intro
        /// dialog for 5 seconds after a 2 second pause and sends the ready request; StartBattle
        /// undoes the lock when the start packet comes.
        /// </summary>
        private IEnumerator PrepareToStartGame(GuildBattleMemberInfoPacket packet)
        {
            GuildBattleInGameDialog.gameObject.SetActive(false);

            Engine.Engine.Instance.IsHost = packet.IsHost;

            m_waitingUI.Lock();

            m_waitingUI.MatchingWaitingDialogEnd();

            // Only my own team's user IDs are stored as previous play members; the opponent list
            // adds class IDs alone.
            Engine.Engine.Instance.PartyManager.ClearPreviousePlayMember(GetCombatType());

            HashSet<int> usedClassIDs = new HashSet<int>();
            foreach (CreatureInfo member in packet.MyCreatureInfos)
            {
                usedClassIDs.Add(member.ClassID);
                Engine.Engine.Instance.PartyManager.AddPreviousePlayMember(GetCombatType(), member.UserID);
            }

            foreach (CreatureInfo member in packet.TargetCreatureInfos)
            {
                usedClassIDs.Add(member.ClassID);
            }

            // Class IDs from both teams are kept, so assets for any class in the match stay loaded
            // and the rest are let go.
            m_allPlayerAssetHolder.UnHoldUnUsed(usedClassIDs);

            //make sure call order m_waitingUI.Dispose() => InitBaseUI()
            m_waitingUI.Dispose();

            m_waitingUI = null;

            InitBaseUI();

            SetAutoPlayButton();

            // m_creatures and m_elapsedDeadTimes are indexed by spawn index, not by list position,
            // so every spawn index in both teams must lie below the total member count; a gap
            // leaves a null slot, which later loops skip.
            m_creatures = new Engine.CreatureScript[packet.MyCreatureInfos.Length + packet.TargetCreatureInfos.Length];

            m_elapsedDeadTimes = new float[packet.MyCreatureInfos.Length + packet.TargetCreatureInfos.Length];

            // MyCreaturePos is a position in the team list, turned here into a spawn index; for
            // example spawn indexes {0,2,4} with position 1 give spawn index 2.
            m_mySpawnIndex = packet.MyTeamSpawnIndexs[packet.MyCreaturePos];

            //Pretend that MySpawnIndex is very large since its index is start from 0.
            Engine.Engine.Instance.InitDynamicCreatureNetID(m_mySpawnIndex);

            // Maps the spawn index back to a list position to pick my CreatureInfo; with {0,2,4}
            // and spawn index 2 this yields 1, the same as MyCreaturePos unless a spawn index
            // repeats.
            var indexOfMyInfo = Array.FindIndex(packet.MyTeamSpawnIndexs, (it) => it == m_mySpawnIndex);
            var myInfo = packet.MyCreatureInfos[indexOfMyInfo];

            var mySpawnPosition = m_spawnPositions[m_mySpawnIndex];
            InitPlayer(mySpawnPosition.position, mySpawnPosition.rotation.eulerAngles.y, myInfo.NetID);
            Engine.Engine.Instance.Player.Spawn(mySpawnPosition.position, mySpawnPosition.rotation.eulerAngles.y, null, null, true, false);
            Engine.Engine.Instance.Player.CreateGuildBattleIndicator();

            // The player is placed in its slot by hand because InstantiateCreatures skips
            // m_mySpawnIndex.
            m_creatures[m_mySpawnIndex] = Engine.Engine.Instance.Player;

            m_guildBattleHUD = CombatHUDScene.GetValidCombatHudLeftBlock() as CombatHUDLeftBlockGuildBattle;
            if (m_guildBattleHUD != null)
            {
                //CreateTeamScoreWidget
                m_guildBattleHUD.SetTeamColor(packet.MyTeamType, packet.MyCreatureInfos, packet.TargetCreatureInfos);

                //CreateMyAvatar
                m_guildBattleHUD.AddCreatureInfo(myInfo);
            }

            // The blue flag always shows the blue team's emblem, so a red-team player's own emblem
            // goes on the red flag.
            if (packet.MyTeamType == TeamType.Blue)
            {
                SetGuildFlag(m_myGuildEmblemInfo, m_targetGuildEmblemInfo);
            }
            else
            {
                SetGuildFlag(m_targetGuildEmblemInfo, m_myGuildEmblemInfo);
            }

            InstantiateCreatures(true, packet.MyCreatureInfos, packet.MyTeamSpawnIndexs);
            InstantiateCreatures(false, packet.TargetCreatureInfos, packet.TargetTeamSpawnIndexs);

            Engine.Engine.Instance.ChallengeModeDataManager.SetGuildBattleTicket(packet.TicketCount);

            Engine.Engine.Instance.InventoryManager.CurrentGem = packet.Gem;

            Engine.Engine.Instance.InventoryManager.CurrentGold = packet.Gold;

            // Null slots from spawn index gaps are filtered out before any stat changes, so only
            // spawned creatures are equalized and revised.
            Engine.CreatureScript[] creatures = Array.FindAll(m_creatures, creature => creature != null);
            EqualizeHp(creatures, Engine.Engine.Instance.DataManager.m_guildBattleHpOffenceFactor);

            foreach (Engine.CreatureScript creature in creatures)
            {
                ReviseOffence(creature, Engine.Engine.Instance.DataManager.m_guildBattleOffenceFactor);
                ReviseDefence(creature, Engine.Engine.Instance.DataManager.m_guildBattleDefenceFactor);
            }

            // Input stays locked through the intro dialog and until StartBattle releases this
            // handle.
            m_userControlLockHandle = Engine.Engine.Instance.UserControlHalt.LockHalt();

            yield return new WaitForSeconds(2.0f);

            GuildBattleInGameDialog.gameObject.SetActive(true);
            GuildBattleInGameDialog.SetStartData(packet.MyCreatureInfos, packet.TargetCreatureInfos, packet.MyTeamType);

            yield return new WaitForSeconds(5.0f);
            GuildBattleInGameDialog.OnGuildFlagObjectDelect();
            GuildBattleInGameDialog.gameObject.SetActive(false); 

            // The 20 second notice is closed early by KillNotice in StartBattle when the start
            // packet arrives.
            Engine.Engine.Instance.UIContainer.CreateNotice(false, UIStringDatas.GetStringData(UIStringDatas.StringData.WaitingForOtherPlayer), null, string.Empty, NoticeWindow.CloseType.Timer, 20.0f);

            SendReadyToStartRequestPacket();
        }

        

        /// <summary>
        /// Copies each emblem's base, border, main mark and sub mark settings onto a flag; a flag
        /// that is missing or has no GuildFlagScirpt component is left as it is.
        /// </summary>
        private void SetGuildFlag (GuildEmblemInfo blueInfo, GuildEmblemInfo redInfo)
        {
            if(m_guildFlagBlue != null)
            {
                Engine.GuildFlagScirpt gsBlue = m_guildFlagBlue.GetComponent<Engine.GuildFlagScirpt>();

                if(gsBlue != null)
                {
                    gsBlue.SetFlagKey(blueInfo.BaseIndex);
                    gsBlue.SetFlagBaseColor(Util.IntToColor(blueInfo.BaseInnerColor));
                    gsBlue.SetFlagLineColor(Util.IntToColor(blueInfo.BaseOutterColor));
                    gsBlue.SetFlagMainMarkKey(blueInfo.MainIndex);
                    gsBlue.SetFlagMainMarkColor(Util.IntToColor(blueInfo.MainColor));
                    gsBlue.SetFlagSubMarkKey(blueInfo.SubIndex);
                    gsBlue.SetFlagSubMarkColor(Util.IntToColor(blueInfo.SubColor));
                }
            }

            if (m_guildFlagRed != null)
            {
                Engine.GuildFlagScirpt gsRed = m_guildFlagRed.GetComponent<Engine.GuildFlagScirpt>();

                if (gsRed != null)
                {
                    gsRed.SetFlagKey(redInfo.BaseIndex);
                    gsRed.SetFlagBaseColor(Util.IntToColor(redInfo.BaseInnerColor));
                    gsRed.SetFlagLineColor(Util.IntToColor(redInfo.BaseOutterColor));
                    gsRed.SetFlagMainMarkKey(redInfo.MainIndex);
                    gsRed.SetFlagMainMarkColor(Util.IntToColor(redInfo.MainColor));
                    gsRed.SetFlagSubMarkKey(redInfo.SubIndex);
                    gsRed.SetFlagSubMarkColor(Util.IntToColor(redInfo.SubColor));
                }
            }
        }

        /// <summary>
        /// Spawns one team from parallel info and spawn index arrays; if the lengths differ it logs
        /// an error and spawns none of that team.
        /// </summary>
        private void InstantiateCreatures(bool isMyTeam, CreatureInfo[] creatureInfos, int[] spawnIndexes)
        {
            if (creatureInfos.Length != spawnIndexes.Length)
            {
                Debug.LogError("InstantiateCreatures -> members.Length != spawnIndexes.Length");
                return;
            }

            for (int i = 0; i < creatureInfos.Length; ++i)
            {
                CreatureInfo member = creatureInfos[i];
                int spawnIndex = spawnIndexes[i];
                Transform spawnPos = m_spawnPositions[spawnIndex];

                // The local player was already spawned and stored by PrepareToStartGame, so its
                // slot is skipped here.
                if (spawnIndex == m_mySpawnIndex)
                {
                    continue;
                }

                Engine.CreatureScript newCreatureScript = Engine.Engine.Instance.InstantiateCreature(member.ClassID, spawnPos.position,
                    spawnPos.rotation.eulerAngles.y);
                newCreatureScript.HasNameMark = true;
                // The last argument marks the creature's team, which RefreshUnderMyControl later
                // reads through IsMyTeam.
                newCreatureScript.InitCreature(member, false, false, isMyTeam);
                newCreatureScript.Spawn(newCreatureScript.Position, newCreatureScript.RotationY, null, null, false, false);
                newCreatureScript.CreateGuildBattleIndicator();

                m_creatures[spawnIndex] = newCreatureScript;

                if (m_guildBattleHUD != null)
                {
                    m_guildBattleHUD.AddCreatureInfo(creatureInfos[i]);
                }
            }
        }

        /// <summary>
        /// Runs when the start packet arrives; it waits one frame, then unlocks input, removes the
        /// waiting notice, enters the started state, starts the timer and takes over ownerless
        /// teammates if this client is host.
        /// </summary>
        private IEnumerator StartBattle()
        {

            yield return null;

            if (m_userControlLockHandle != null)
            {
                Engine.Engine.Instance.UserControlHalt.UnlockHalt(m_userControlLockHandle);
                m_userControlLockHandle = null;
            }

            Engine.Engine.Instance.UIContainer.KillNotice();

            StartedState();

            if (m_combatTimer != null)
            {
                m_combatTimer.Begin();
            }

            RefreshUnderMyControl();
        }

        protected override void UpdateInherit()
        {
            base.UpdateInherit();

            // Revive runs before CheckDead, so a creature revived this frame is already reported
            // alive to the score HUD.
            ProcessRevive();

            CheckDead();

            // Members who join while waiting are buffered by OnMemberJoin and flushed to the
            // waiting UI here once per frame.
            if (m_joinedMembers.Count > 0)
            {
                m_waitingUI.OnMemberJoin(m_joinedMembers.ToArray());
                m_joinedMembers.Clear();
            }
        }

        /// <summary>
        /// Timed revives run only in the started state and after the creature array exists, so
        /// nothing revives during the intro or waiting room.
        /// </summary>
        private void ProcessRevive()
        {
            if (State != ProgressState.Started)
            {
                return;
            }

            if (m_creatures == null)
            {
                return;
            }

            for (int i = 0; i < m_creatures.Length; ++i)
            {
                // A slot is timed only if this client may revive it and it is a dead creature
                // under local control; other slots' timers don't advance.
                if (CheckReviveMode(i) && CheckReviveCondition(i))
                {
                    DoRevive(i);
                }
            }



            //Reset ElapsedDeadTimes
            for (int i = 0; i < m_creatures.Length; ++i)
            {
                if (m_creatures[i] == null || m_creatures[i].IsDead)
                {
                    continue;
                }
                m_elapsedDeadTimes[i] = 0.0f;
            }
        }

        /// <summary>
        /// The host may revive any slot, as may an editor run without a regular start; other
        /// clients may revive only their own slot.
        /// </summary>
        private bool CheckReviveMode(int spawnIndex)
        {
            if (Engine.Engine.Instance.IsHost)
            {
                return true;
            }

            if (Util.IsEditor && !Engine.Engine.Instance.IsRegularStart)
            {
                return true;
            }

            return (spawnIndex == m_mySpawnIndex);
        }

        private bool CheckReviveCondition(int spawnIndex)
        {
            if (m_creatures[spawnIndex] == null)
            {
                return false;
            }

            if (!m_creatures[spawnIndex].IsUnderMyControl)
            {
                return false;
            }

            if (!m_creatures[spawnIndex].IsDead)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds unscaled frame time, so time scale changes don't alter the wait; at 60 fps a 10
        /// second wait passes after about 601 frames because the check is strictly greater. When
        /// the game is finished the creature revives at once.
        /// </summary>
        private void DoRevive(int spawnIndex)
        {
            m_elapsedDeadTimes[spawnIndex] += Engine.Engine.Instance.UnscaledDeltaTime;

            if (m_elapsedDeadTimes[spawnIndex] > m_reviveWaitingTime
                || Engine.Engine.Instance.GameFinish)
            {
                Transform spawnPosition = m_spawnPositions[spawnIndex];
                // Timed revives always return the creature to its own spawn point with that
                // point's facing.
                ReviveCreature(m_creatures[spawnIndex], spawnPosition.position, spawnPosition.rotation.eulerAngles.y, false);
            }
        }

        /// <summary>
        /// Stores the death position for a paid revive and shows the respawn gauge with the
        /// attacker as "level name", or with an empty string when the attacker isn't in the
        /// repository.
        /// </summary>
        protected override void OnPlayerDead()
        {
            m_playerDeadPosition = Engine.Engine.Instance.Player.Position;

            Engine.CreatureScript attacker = Engine.Engine.Instance.CreatureRepository.Get(Engine.Engine.Instance.Player.AttackerNetID);
            string attackerName = attacker != null ? string.Format("{0} {1}", Util.MakeReadableLevel(attacker.Stat.Level), attacker.Name) : string.Empty;

            if (Engine.Engine.Instance.UIContainer.CombatHUDScene != null)
            {
                Engine.Engine.Instance.UIContainer.CombatHUDScene.setRespawnGauge(CombatType.GuildBattle, OnReviveYes, OnReviveNo, attackerName);
                m_combatUI.RefreshCombatButton();
            }
        }

        private void OnReviveNo()
        {

        }

        /// <summary>
        /// Sends a revive request and waits for the matching confirm packet, which goes to
        /// OnBattleReviveConfirm.
        /// </summary>
        private void OnReviveYes()
        {
            var request = new BattleReviveRequestPacket();

            var boomerang = new PacketBoomerangForGameServer<BattleReviveRequestPacket, BattleReviveConfirmPacket>(request);

            StartCoroutine(boomerang.Go(this, OnBattleReviveConfirm));
        }

        /// <summary>
        /// Only a success result revives; the player comes back at a walkable point found from the
        /// death position, keeps their facing, and the gem count is set from the server's remaining
        /// value.
        /// </summary>
        private void OnBattleReviveConfirm(BattleReviveConfirmPacket packet)
        {
            if (packet.Result == BattleReviveConfirmPacket.ResultKind.Success)
            {
                var me = Engine.Engine.Instance.Player;
                ReviveCreature(me, Util.GetValidWalkablePosition(m_playerDeadPosition), me.RotationY, true);
                Engine.Engine.Instance.InventoryManager.CurrentGem = packet.RemainGem;
            }
        }

        /// <summary>
        /// Closes the respawn gauge only for the local player, since only that player has one,
        /// before reviving and moving the creature to its next state.
        /// </summary>
        private void ReviveCreature(Engine.CreatureScript creatureScript, Vector3 revivePosition, float reviveRotationY, bool isImediate)
        {
            if (creatureScript.IsMySelf && Engine.Engine.Instance.UIContainer.CombatHUDScene != null)
            {
                Engine.Engine.Instance.UIContainer.CombatHUDScene.respawnGaugeDestroy();
            }

            creatureScript.Revive(revivePosition, reviveRotationY);
            creatureScript.ForceNextState(false);
        }

        /// <summary>
        /// Pushes every spawned creature's dead flag to the party score container each frame, keyed
        /// by NetID.
        /// </summary>
        private void CheckDead()
        {
            if(m_creatures == null)
            {
                return;
            }

            for(int i =0; i < m_creatures.Length; ++i)
            {
                Engine.CreatureScript creature = m_creatures[i];
                if (!Util.IsNull(creature))
                {
                    CombatHUDScene.GetMultiBattlePartyScoreContainer().OnSetDeed(creature.NetID, creature.IsDead);
                }
            }
        }

        protected override void ProcessFinishLevel()
        {
            
        }

        /// <summary>
        /// Joins are buffered only in the waiting state; joins after that are dropped.
        /// </summary>
        protected override void OnMemberJoin(MultiBattleMemberJoinPacket packet)
        {
            if (State == ProgressState.Waiting)
            {
                m_joinedMembers.Add(packet.OtherMember);
            }
        }

        /// <summary>
        /// Tells the waiting UI if it still exists; if the leaver has a creature, its user ID is
        /// cleared so that RefreshUnderMyControl, on the host, puts it under AI if it is on the
        /// host's team.
        /// </summary>
        protected override void OnMemberLeave(MultiBattleMemberLeavePacket packet)
        {
            if (m_waitingUI != null)
            {
                m_waitingUI.OnMemberLeave(packet.NetID);
            }

            Engine.CreatureScript creature = Engine.Engine.Instance.CreatureRepository.Get(packet.NetID);
            if (Util.IsNull(creature))
            {
                return;
            }

            creature.SetUserID(UserID.Invalid);

            Engine.Engine.Instance.CreateNotice(true, creature.Name + UIStringDatas.GetStringData(UIStringDatas.StringData.LeavePlayer));

            RefreshUnderMyControl();
        }

        protected override void MakePublicRoom(MatchMakePublicNotifyPacket packet)
        {
            Engine.Engine.Instance.UIContainer.MultiPlayDialogGuildMakePublicRoom();
        }

        protected void OnDeadInfo(DeadPacket packet)
        {
            CombatHUDScene.SetMultiBattleDeadInfo(packet.NetID, packet.AttackerNetID);
        }

        protected void OnFallingDeadInfo(FallingPacket packet)
        {
            CombatHUDScene.SetMultiBattleDeadInfo(packet.NetID, packet.AttackerNetID);
        }

        /// <summary>
        /// Finishes the state at once, poses the player if still alive, then waits in ShowResultUI
        /// before showing results.
        /// </summary>
        protected void OnMultiGuildBattleEnd(MultiGuildBattleEndPacket packet)
        {
            FinishState(false);

            if (!Engine.Engine.Instance.Player.IsDead)
            {
                Engine.Engine.Instance.Player.Victory(false, 1);
            }

            StartCoroutine(ShowResultUI(packet));
        }

        /// <summary>
        /// The waiting UI calls back into this class for whispers, chat, the ready button and
        /// leaving the room.
        /// </summary>
        protected void InitWaitingUI()
        {
            m_waitingUI = new CoopWaitingUI(m_showWindowCameraPrefab, m_watingBgMaterial, m_attachComponent,
                     SendMultiBattleWhisper, SendMultiBattleChat, OnReady, OnExitWaitRoom);
        }

        private void SendMultiBattleWhisper(string reciever, string msg)
        {
            Engine.Engine.Instance.Network.Send(new WhisperRequestPacket(reciever, msg));
        }

        private void SendMultiBattleChat(string msg)
        {
            Engine.Engine.Instance.Network.Send(new MultiBattleChatPacket(msg));
        }

        private void MultiBattleChatNotifyPacket(MultiBattleChatPacket packet)
        {
            m_waitingUI.AppendMultiBattleChat(packet.NetID, packet.Message);
        }

        /// <summary>
        /// Asks the server to make the match public; the reply goes to MatchMakeComplete.
        /// </summary>
        private void OnReady()
        {
            var request = new MatchMakePublicRequestPacket();

            var boomerang = new PacketBoomerangForGameServer<MatchMakePublicRequestPacket, MatchMakePublicConfirmPacket>(request);

            StartCoroutine(boomerang.Go(this, MatchMakeComplete));
        }

        
        

        /// <summary>
        /// On success the dialog switches state and shows its exit button; a failed reply changes
        /// nothing.
        /// </summary>
        private void MatchMakeComplete(MatchMakePublicConfirmPacket packet)
        {
            if (packet.IsSuccess)
            {
                Engine.Engine.Instance.UIContainer.MultiPlayDialogStateChage();
                Engine.Engine.Instance.UIContainer.MultiPlayDialogExitButton();
            }
        }


        /// <summary>
        /// Five seconds after the end packet, it clears any in-game notice, hides UI, locks input,
        /// marks, damage and battle, moves every creature to a result spot, and opens the result
        /// dialog with the packet's scores and rewards.
        /// </summary>
        private IEnumerator ShowResultUI(MultiGuildBattleEndPacket packet)
        {

            yield return new WaitForSeconds(5.0f);

            if (Engine.Engine.Instance.UIContainer.GetIngameNoticeWindow() != null &&
                Engine.Engine.Instance.UIContainer.GetIngameNoticeWindow().gameObject.activeInHierarchy)
            {
                Destroy(Engine.Engine.Instance.UIContainer.GetIngameNoticeWindow().gameObject);
            }

            
            Engine.Engine.Instance.HideInteractiveUI = true;

            
            // These halt handles are not stored, so this class never unlocks them.
            Engine.Engine.Instance.UserControlHalt.LockHalt();

            
            Engine.Engine.Instance.HideCharacterMark.LockHalt();

            
            Engine.Engine.Instance.NoDamage.LockHalt();

            
            Engine.Engine.Instance.BattleHalt.LockHalt();

            // Only the local player goes to the clear target; every other creature goes to the
            // enemy target in the loop below.
            Engine.Engine.Instance.GotoResultTarget(m_stageClearTarget, m_disableNavMeshWhenClear, Engine.Engine.Instance.Player);

            if (m_creatures != null)
            {
                // Every creature other than the local player is moved to the enemy result target.
                foreach (Engine.CreatureScript creatureScript in m_creatures)
                {
                    if (creatureScript == null || creatureScript.IsMySelf)
                    {
                        continue;
                    }

                    Engine.Engine.Instance.GotoResultTarget(m_enemyPlayerStageClearTarget, true, creatureScript);
                }
            }

            // The camera animation is always played as a win; the real result reaches the dialog
            // through packet.Result.
            Engine.Engine.Instance.PlayResultCameraAnimation(
                BattleResultType.Win, 
                Engine.CameraAnimationCasting.All, 
                m_enableResultCameraLight, 
                m_resultCameraLightIntensity, 
                m_applyCameraLightToBg);
            
            Engine.Engine.Instance.Player.Victory(true, 2);

            Engine.Engine.Instance.UIContainer.CombatHUDScene.gameObject.SetActive(false);

            GuildBattleInGameDialog.gameObject.SetActive(true);
            // Closing the result dialog runs OnExit.
            GuildBattleInGameDialog.OnExit += OnExit;
            GuildBattleInGameDialog.SetEndData(packet.Result, packet.Ranking, packet.Score,
                packet.TicketCount, packet.Gold, packet.GuildPoint, packet.GuildScores, packet.AllScores);

            // The three expiry checks are separate, so up to three 1.5 second notices can be
            // shown.
            if (Engine.Engine.Instance.InventoryManager.IsExistExpiredEquipItems())
            {
                Engine.Engine.Instance.UIContainer.CreateNotice(false, UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUpMessage), null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f, -1);
            }

            if (Engine.Engine.Instance.InventoryManager.IsExistExpiredSocket())
            {
                Engine.Engine.Instance.UIContainer.CreateNotice(false, UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUpMessage01), null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f, -1);
            }

            if (Engine.Engine.Instance.InventoryManager.IsExistExpiredSealedBookSocket())
            {
                Engine.Engine.Instance.UIContainer.CreateNotice(false, UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUpMessage02), null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f, -1);
            }
        }

        /// <summary>
        /// Stores both emblems for the flags painted in PrepareToStartGame and sends the emblem and
        /// ranking info to the in-game dialog.
        /// </summary>
        private void OnGuildInfoData(ServerLibrary.Packets.GuildBattle.GuildBattleJoinNotifyPacket packet)
        {
            m_myGuildEmblemInfo = packet.MyGuildEmblemInfo;
            m_targetGuildEmblemInfo = packet.TargetGuildEmblemInfo;
            GuildBattleInGameDialog.OnGuildEmblemInfo(packet.MyGuildEmblemInfo, packet.TargetGuildEmblemInfo);
            GuildBattleInGameDialog.OnGuildRankingInfo(packet.MyTeamRanking, packet.TargetTeamRanking);
        }

        /// <summary>
        /// Read again from the UI container on each access rather than cached.
        /// </summary>
        private static GuildBattleInGameDialog GuildBattleInGameDialog
        {
            get
            {
                return Engine.Engine.Instance.UIContainer.GuildBattleInGameDialog;
            }
        }

        /// <summary>
        /// Pairs with the Hold in InitInherit.
        /// </summary>
        protected override void OnDestoryInherit()
        {
            m_allPlayerAssetHolder.UnHold();
        }

        /// <summary>
        /// Makes this client the host and at once takes over AI for same-team creatures whose user
        /// left.
        /// </summary>
        private void OnChangeHost(CoopChangeHostPacket packet)
        {
            Engine.Engine.Instance.IsHost = true;

            RefreshUnderMyControl();
        }

        /// <summary>
        /// On the host, gives PvpPlayer AI to every same-team creature with no user that isn't
        /// already local; an editor run without a regular start also takes enemies.
        /// </summary>
        private void RefreshUnderMyControl()
        {
            if(!Engine.Engine.Instance.IsHost)
            {
                return;
            }

            if (m_creatures == null)
            {
                return;
            }

            bool isRandomMatchMode = Util.IsEditor && !Engine.Engine.Instance.IsRegularStart;

            foreach (Engine.CreatureScript creature in m_creatures)
            {
                if (creature == null || (!isRandomMatchMode && !creature.IsMyTeam))
                {
                    continue;
                }

                // A valid user ID means a real player still controls this creature, so it is left
                // alone.
                if (creature.UserID != UserID.Invalid)
                {
                    continue;
                }

                // Skipping creatures already under control avoids starting their AI again on a
                // repeat call.
                if (creature.IsUnderMyControl)
                {
                    continue;
                }

                creature.IsUnderMyControl = true;
                creature.InitAI(SystemAIType.PvpPlayer, Vector3.zero);
            }
        }

        private void ProcessShowBuffNotify(MultiBattleShowBuffNotifyPacket packet)
        {
            FreeForAllBuffObjectScript buffObject;
            // Buff IDs missing from the dictionary are ignored.
            if (m_buffObjectDictionary.TryGetValue(packet.BuffNetID, out buffObject))
            {
                buffObject.SetEnable(packet.Shown);
            }
        }

        private void ProcessFreeForAllSerialKillNotify(MultiBattleFreeForAllSerialKillNotifyPacket packet)
        {
            m_combatUI.ShowMultiKill(packet.SerialKillCount);
        }

        private void ProcessFreeForAllScoreNotify(MultiBattleGuildBattleScoreNotifyPacket packet)
        {
            // Assumes m_guildBattleHUD was found in PrepareToStartGame.
            m_guildBattleHUD.SetGuildScore(packet.GuildScores);
        }
    }
}
