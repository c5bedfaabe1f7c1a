/*
 * Runs the client side of a cooperative multi-battle by reacting to server packets for the lobby
 * handoff, the start signal and the end result, then building the result screen. A
 * MultiBattleCoopMemberInfo packet starts the PrepareToStartGame coroutine, which tears down the
 * waiting UI, creates the party and stage, locks user control and sends a ready request.
 * MultiBattleCoopStart then reaches OnGameStart, which unlocks control and starts the combat
 * timer. OnMultiBattleEnd applies the server totals and keeps the end packet in
 * m_multibattleCoopEndPacket. SetSceneData, SortDamageRank and AIPlayerDataMaker read that field,
 * so they need the end packet to have arrived first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script
{
    public class CoopLogicScript : AbstractCoopLogicScript
    {
        /// <summary>
        /// Indexed by the spawn index the server sends, so it needs an entry for every spawn index
        /// that can arrive.
        /// </summary>
        public Transform[] m_spawnPositions;
        /// <summary>
        /// Read by member index in WarpPlayersToBossPosition, so it needs at least as many entries
        /// as m_members.
        /// </summary>
        public Transform[] m_bossEncounterPositions;

        #region private fields
        /// <summary>
        /// Filled by OnMultiBattleEnd only when the end packet carries inventory items; otherwise
        /// it stays null and SetSceneData passes null to the result scene.
        /// </summary>
        protected IList<InventoryItem> m_receivedRewardInventoryItems;
        protected MultiBattleCoopEndPacket m_multibattleCoopEndPacket;
        /// <summary>
        /// Taken from UserControlHalt.LockHalt at the end of PrepareToStartGame; OnGameStart
        /// releases it and sets it to null, so it is unlocked at most once.
        /// </summary>
        private Handle m_userControlLockHandle;
        #endregion

        protected override CombatType GetCombatType()
        {
            return CombatType.Coop;
        }

        #region method : override

        protected override void InitInherit()
        {
            base.InitInherit();
            InitSpawnManager();
            WaitingState();
            // Sync starts aimed at the game server; PrepareToStartGame may narrow it and
            // ProcessFinishLevel switches it off.
            Engine.Engine.Instance.HasToSync = SyncTo.GameServer;
            InitWaitingUI(m_watingBgMaterial);
        }

        protected override bool ProcessPacketInherit(IPacket packet)
        {
            // The base class gets the first chance at every packet; only packets it leaves
            // unhandled reach the switch below.
            if (base.ProcessPacketInherit(packet))
                return true;

            switch (packet.ID)
            {
                case PacketID.MultiBattleCoopMemberInfo:
                    StartCoroutine(PrepareToStartGame((MultiBattleCoopMemberInfoPacket)packet));
                    break;
                case PacketID.MultiBattleCoopStart:
                    OnGameStart();
                    break;
                case PacketID.MultiBattleCoopEnd:
                    OnMultiBattleEnd((MultiBattleCoopEndPacket)packet);
                    break;
                case PacketID.MatchMakePublicNotify:
                    Engine.Engine.Instance.UIContainer.MultiPlayDialogStateChage();
                    break;
                case PacketID.CoopSyncPlayersPos:
                    // Every member is moved to the boss encounter slot with the same index as its
                    // own slot.
                    WarpPlayersToBossPosition();
                    break;
                // 고목 동료 초대 실패
                case PacketID.BattleFriendInviteCancel:
                    var packetif = packet as BattleFriendInviteCancelPacket;
                    // The notice shows the creature name from the cancel packet and closes itself
                    // after 1.5 seconds.
                    Engine.Engine.Instance.UIContainer.CreateNotice(true,
                        string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildBattleJoinFail), packetif.CreatureName), null,
                        string.Empty,
                        NoticeWindow.CloseType.Timer, 1.5f);
                    break;
                default:
                    // Returning false tells the caller that this packet was not consumed here.
                    return false;
            }

            return true;
        }

        private void WarpPlayersToBossPosition()
        {
            for (int i = 0; i < m_members.Length; i++)
            {
                // A null slot is skipped but still uses up its index, so member i always maps to
                // encounter position i.
                if (Util.IsNull(m_members[i])) continue;
                m_members[i].Warp(m_bossEncounterPositions[i].position);
                m_members[i].RotationY = m_bossEncounterPositions[i].rotation.eulerAngles.y;
            }
        }

        /// <summary>
        /// Village packets are ignored while a coop battle runs.
        /// </summary>
        protected override void ProcessVillagePacketInherit(IPacket packet)
        {
            // do noting.
        }

        /// <summary>
        /// Passed to SyncUIData when the member info arrives; an overriding class can return
        /// another ticket type.
        /// </summary>
        protected virtual TicketType? GetTicketType()
        {
            return TicketType.PvE;
        }
        #endregion

        #region method : private
        // 로비에서 서버로부터 시작 사인이 왔을 때 가장 먼저 호출되는 메소드
        protected IEnumerator PrepareToStartGame(MultiBattleCoopMemberInfoPacket packet)
        {
            Debug.LogWarning("------------ Is Host : " + packet.IsHost);
            // The host flag comes from the server and decides later whether this client may report
            // the level clear and whether sync is narrowed below.
            Engine.Engine.Instance.IsHost = packet.IsHost;

            // 데이터 갱신이 필요하다.
            SyncUIData(packet.TicketCount,
                       packet.RemainSec,
                       packet.Gem,
                       packet.Gold,
                       packet.Members,
                       GetTicketType());

            // After Lock, OnMemberLeave ignores leaves, so the room members stay as they are
            // during the countdown.
            m_waitingUI.Lock();

            // 카운트 다운 시작.
            m_waitingUI.CountDownStart();
            // 5초 기다려라..
            yield return new WaitForSeconds(5);

            // base UI 초기화 ( base UI는 pvp에도 검색해 보시면 될 듯 )
            InitBaseUI();
           

            // The previous-play member list for this combat type is rebuilt from the packet
            // members.
            Engine.Engine.Instance.PartyManager.ClearPreviousePlayMember(GetCombatType());
            HashSet<int> usedClassIDs = new HashSet<int>( );
            foreach (CreatureInfo member in packet.Members)
            {
                usedClassIDs.Add(member.ClassID);
                Engine.Engine.Instance.PartyManager.AddPreviousePlayMember(GetCombatType(), member.UserID);
            }
            // Assets of classes that no member uses are released; the set keeps each class ID once
            // even when two members share a class.
            m_allPlayerAssetHolder.UnHoldUnUsed(usedClassIDs);

            // Dispose waiting UI 하는 부분.
            m_waitingUI.Dispose();
            // The field is dropped right after Dispose so the disposed waiting UI is not reused.
            m_waitingUI = null;

            // 자동전투 버튼 설정.
            SetAutoPlayButton();

            // 타임 옵션을 받아온 후에 옵션 정보 설정.
            Engine.Engine.Instance.TimeOptionManager.ReplaceAll(packet.TimeOptionInfos);

            // 유저 생성.
            CreatePlayer(packet.Members, packet.spawnIndex);
            // CreatePlayer has to run first because the coop indicator is created on
            // Engine.Player.
            Engine.Engine.Instance.Player.CreateCoopIndicator();
            // MySide 몬스터 생성. 플레이어 생성 이후에 있어야 한다.
            CreateMySideFriends(packet.Members, packet.spawnIndex);
            ApplyHallOfFlame(packet.Members);

            // NetID 초기화.
            Engine.Engine.Instance.InitDynamicCreatureNetID(packet.spawnIndex);
            // When this client hosts and IsAllAIPlayer holds for the members, sync drops from full
            // GameServer sync to GameServerSendSomePackets.
            if (Engine.Engine.Instance.IsHost && IsAllAIPlayer(packet.Members, packet.spawnIndex))
                Engine.Engine.Instance.HasToSync = SyncTo.GameServerSendSomePackets;

            // 사이즈에 따라서 추천 레벨에 수치 조절. 플레이어 생성 후에 해야 함.
            AdjustMapRecommandGap();

            // Stage Manager를 찾아서 실행시키기만 한다.
            StartStageManager();

            m_cameraTargetChanger = new CameraTargetChanger();

            // 타인의 아바타를 스폰 시킴.
            SpawnAllPlayers();

            // 컨트롤에 대한 갱신이 필요하다. HP바까지.
            RefreshUnderMyControl();

            // The notice lasts up to 20 seconds; OnGameStart kills it as soon as the start packet
            // arrives.
            Engine.Engine.Instance.UIContainer.CreateNotice(false,
                                              UIStringDatas.GetStringData(UIStringDatas.StringData.WaitingForOtherPlayer),
                                              null,
                                              string.Empty,
                                              NoticeWindow.CloseType.Timer,
                                              20f);

            // Control stays locked from here until the MultiBattleCoopStart packet reaches
            // OnGameStart.
            m_userControlLockHandle = Engine.Engine.Instance.UserControlHalt.LockHalt();

            // Sent last, after the party, stage and control lock are set up; the wait ends only
            // when the start packet is handled by OnGameStart.
            SendReadyToStartRequestPacket();
        }

        /// <summary>
        /// 게임 시작. StartedState()로 변경시킨다.
        /// 주의 : 이 메소드는 내부에서 스스로 호출되는 것이 아니다.
        /// 이 메소드는 받은 패킷에 따라서 호출되는 것이다.
        /// </summary>
        protected void OnGameStart()
        {
            // The level start time is stamped before the state switches to Started.
            SetLevelStartTime();
            StartedState();

            CallMultiBattleStartEvents();

            // The null check keeps a start packet that comes without a prior lock, or a second
            // start packet, from unlocking twice.
            if (m_userControlLockHandle != null)
            {
                Engine.Engine.Instance.UserControlHalt.UnlockHalt(m_userControlLockHandle);
                m_userControlLockHandle = null;
            }

            Engine.Engine.Instance.UIContainer.KillNotice();

            // 협동 전투에는 타이머가 존재한다.
            if (m_combatTimer != null)
            {
                // Only modes that have a combat timer start it; a time-out is handled by
                // OnTimeOver.
                m_combatTimer.Begin( );
                m_combatTimer.OnTimeOver += OnTimeOver;
            }
        }

        private void OnTimeOver()
        {
            // A time-out that comes after the battle has already finished or completed is ignored.
            if (IsFinishedOrCompletedState( ))
                return;

            // 서버는 이 패킷을 받으면 게임을 종료시킬 수 있다.
            FinishState();
            // After the state is finished, the server is told about the time-out and every
            // creature's AI is paused locally, so the fight stops while the end result is awaited.
            Engine.Engine.Instance.Network.Send(new CoopTimeoutNotifyPacket(), true);

            foreach (var eachCreature in Engine.Engine.Instance.CreatureRepository.Targets)
            {
                if (Util.IsNull(eachCreature)) continue;
                eachCreature.PauseAI(true);
            }
        }

        private void AdjustMapRecommandGap()
        {
            // Each non-null member gets its own recommendation adjustment, which needs the members
            // created by CreatePlayer.
            foreach (var m in m_members)
            {
                if(!Util.IsNull(m)) AdjustMapRecommandGap(m);
            }
        }

        private void StartStageManager()
        {
            // If no object is tagged Stage, or no StageManagerScript sits under it, the stage
            // manager is simply not started.
            GameObject stage = GameObject.FindGameObjectWithTag("Stage");

            if (stage == null)
                return;

            var stageScript = stage.GetComponentInChildren<Logic.Stage.StageManagerScript>();

            if (stageScript == null)
                return;

            stageScript.StartStageManager();
        }


        protected override void GetInitialSpawnInfo(int spawnIndex, out Vector3 position, out float rotationY)
        {
            // spawnIndex is used directly as an array index, so a value outside m_spawnPositions
            // throws.
            position = m_spawnPositions[spawnIndex].position;
            rotationY = m_spawnPositions[spawnIndex].transform.rotation.eulerAngles.y;
        }

        public override void  GetRespawnInfo(CreatureScript target, out Vector3 position, out float rotationY)
        {
            // 진동석이 없으므로 죽었던 곳에서 살아난다.
            position = target.Position;
            rotationY = target.RotationY;
        }

        /// <summary>
        /// All four guards must pass before the clear is reported: not a local game finish, state
        /// Started, this client is host, and the stage clear script reports cleared; a non-host
        /// client never sends it.
        /// </summary>
        protected override void ProcessFinishLevel()
        {
            // 로컬 게임 종료일 때는 보낼 필요가 없다
            if (Engine.Engine.Instance.GameFinish)
                return;

            // 시작되기 전에는 보낼 필요가 없다
            if (State != BattleLogicScript.ProgressState.Started)
                return;

            // 호스트가 아니면 끝낼 수 없다.
            if (!Engine.Engine.Instance.IsHost)
                return;

            // 인게임 클리어가 된 것이 확인 되지 않고는 보낼 수 없다.
            if (!Engine.Engine.Instance.StageClearScript.IsCleared)
                return;

            Engine.Engine.Instance.Network.Send(new CoopLevelClearPacket(), true);
            // 이것 레벨 클리어했는데, 패킷이 또 날라가면 안됨!
            Engine.Engine.Instance.HasToSync = SyncTo.None;
            FinishState();
        }

        /// <summary>
        /// 서버로부터 Multi Battle 종료 사인을 받으면 호출.
        /// </summary>
        /// <param name="packet"></param>
        protected void OnMultiBattleEnd(MultiBattleCoopEndPacket packet)
        {
            // State None means the end came before the battle started, so no rewards are applied;
            // OnExit runs and packet popping is locked.
            if (State == BattleLogicScript.ProgressState.None)
            {
                // 시작도 안 한 방 나가기다. 이제 게임을 종료.
                OnExit();
                // 이제 팝업으로 터져나온 기세로 게임 종료하려는 녀석이 있으므로, 팝을 잠가서 팝업을 처리할 수 없도록 한다.
                Engine.Engine.Instance.PacketPopLocker.Locked = true;
                return;
            }

            SetLevelEndTime();

            IEngine engine = Engine.Engine.Instance;
            // UI 상단 UI 갱신을 위해
            engine.PlayerOldExp     = engine.PlayerInfo.Exp;
            engine.PlayerOldLevel   = engine.PlayerInfo.Level;
            m_multibattleCoopEndPacket = packet; // 혹시 몰라서 대입해둔다.

            // Skill points, level, exp, gem and honor are replaced with the server totals, not
            // increased by deltas.
            engine.InventoryManager.CurrentSP = packet.SkillPoint;
            engine.Player.Stat.DecideLevelAndExp(packet.Level, packet.Exp);
            engine.SetCreatureLevelExp(packet.Level, packet.Exp);

            // 입장권을 갱신.
            UserTicketInfo ticketInfo;
            ticketInfo = new UserTicketInfo( );
            // The ticket is always stored under PVE here, whatever GetCombatType returns.
            ticketInfo.UserTicketType = UserTicketType.PVE;
            ticketInfo.TicketCount = packet.TicketCount;
            ticketInfo.RemainSec = packet.RemainSec;
            engine.TicketManager.Set( ticketInfo.UserTicketType, ticketInfo );

            // 휴식 시간 갱신.
            engine.RestManager.RestTime = packet.RestSeconds;

            // 젬 갱신.
            engine.InventoryManager.CurrentGem = packet.TotalGem;
            // 명예 점수 갱신.
            engine.InventoryManager.CurrentHonor = packet.TotalHonorPoint;

            // 회복 포션 갱신.
            engine.InventoryManager.RefreshStackItem(packet.PotionStackItem.StackItemTableID,
                                                            packet.PotionStackItem.Count,
                                                            packet.PotionStackItem.RemainSec,
                                                            false);

            var rewardItemSelectInfo = new MultiBattleCoopEndPacket.CoopRewardItemInfo();
            rewardItemSelectInfo.NetID = NetID.Invalid;

            // 아이템들 갱신.
            if (packet.InventoryItems.Length > 0)
            {
                // Items are added to the inventory and also copied into
                // m_receivedRewardInventoryItems for the result scene.
                engine.InventoryManager.AddOrAppendItem(packet.InventoryItems, true, true);
                m_receivedRewardInventoryItems = new List<InventoryItem>(packet.InventoryItems);
            }

            if (packet.StackInventoryItems.Length > 0)
                engine.InventoryManager.RefreshStackItem(packet.StackInventoryItems);

            if (rewardItemSelectInfo.NetID != NetID.Invalid)
            {
                if (rewardItemSelectInfo.InventoryItem != null)
                {
                    engine.InventoryManager.AddOrAppendItem(rewardItemSelectInfo.InventoryItem, true, false);
                    if (m_receivedRewardInventoryItems == null)
                        m_receivedRewardInventoryItems = new List<InventoryItem>();
                    m_receivedRewardInventoryItems.Add(rewardItemSelectInfo.InventoryItem);
                }

                if (rewardItemSelectInfo.StackInventoryItem.StackItemTableID != StackItemTableID.Invalid)
                {
                    engine.InventoryManager.RefreshStackItem(rewardItemSelectInfo.StackInventoryItem.StackItemTableID,
                                                                   rewardItemSelectInfo.StackInventoryItem.Count,
                                                                   rewardItemSelectInfo.StackInventoryItem.RemainSec,
                                                                   false);
                }
            }

            // The state is finished before the leaderboard submission, which only Coop and
            // EliteRaid combat types make with packet.Result, and before FinishCoop.
            FinishState();

            // Social Platform의 LeaderBoard 정보를 갱신한다.
            if(GetCombatType() == CombatType.EliteRaid || GetCombatType() == CombatType.Coop)
                SocialPlatform.SocialPlatform.Instance.AddLeaderboardScore(packet.Result, 3);

            FinishCoop(packet.Result);
        }

        /// <summary>
        /// Builds the damage table rows: my-side players sorted by accumulated monster damage,
        /// highest first, with dense ranks and each player's share of the total. For example,
        /// damages of 500, 300, 300 and 100 give ranks 1, 2, 2 and 3 and shares of 42, 25, 25 and 8
        /// percent of 1200.
        /// </summary>
        protected MultiBattleRewardData[] SortDamageRank()
        {
            List<CreatureScript> mySidePlayers = Util.GetMySidePlayers(m_members);

            MultiBattleRewardData[] resultData = new MultiBattleRewardData[mySidePlayers.Count];
            int sumOfCoopDamages = 0;
            int rank = 1;

            mySidePlayers.Sort((left, right) => right.AccDamageToMonsters.CompareTo(left.AccDamageToMonsters));

            for (int i = 0; i < mySidePlayers.Count; i++)
            {
                sumOfCoopDamages += mySidePlayers[i].AccDamageToMonsters;
            }

            for (int i = 0; i < mySidePlayers.Count; i++)
            {
                // The rank advances only when a player's damage differs from the previous
                // player's, so ties share a rank and no rank number is skipped.
                if (i > 0 && mySidePlayers[i - 1].AccDamageToMonsters != mySidePlayers[i].AccDamageToMonsters)
                    ++rank;
                resultData[i] = AIPlayerDataMaker(mySidePlayers[i], sumOfCoopDamages, rank);
            }

            return resultData;
        }

        /// <summary>
        /// Players listed in the end packet's CoopRewardItemPlayerInfos get their gacha result from
        /// it; others get an empty GachaType.None result. Needs m_multibattleCoopEndPacket, so it
        /// works only after OnMultiBattleEnd.
        /// </summary>
        private MultiBattleRewardData AIPlayerDataMaker(CreatureScript creature, int totalDamage, int rank)
        {
            var playerDataInfo = m_multibattleCoopEndPacket.CoopRewardItemPlayerInfos;
            foreach (var each in playerDataInfo)
            {
                if (each.NetID == creature.NetID)
                {
                    int damage = creature.AccDamageToMonsters;
                    // The share is rounded to the nearest whole percent; a total of zero gives 0
                    // instead of a division by zero.
                    int damagePercent = totalDamage > 0 ? (int)Math.Round(damage * 100f / totalDamage) : 0;
                    return new MultiBattleRewardData(creature.NetID, each.GachaResult, creature.IsMySelf, damagePercent, rank, false, default(UserID));
                }
            }

            GachaResult gachaResult = new GachaResult();
            gachaResult.GachaType = GachaType.None;
            // True for a member that is not the local player and has no valid UserID; matched
            // members above always pass false.
            bool isNeedToStopCoroutin = !creature.IsMySelf && creature.UserID == UserID.Invalid;

            int accDamagePercent = totalDamage > 0 ? (int)Math.Round(creature.AccDamageToMonsters * 100f / totalDamage) : 0;
            return new MultiBattleRewardData(creature.NetID, gachaResult, creature.IsMySelf, accDamagePercent, rank, isNeedToStopCoroutin, creature.UserID);
        }
        #endregion method : private

        /// <summary>
        /// After the delay, a Lose result calls FinishState before ShowResult; any other result
        /// only shows it.
        /// </summary>
        protected override IEnumerator WaitAndShowResult(BattleResultType brt, float delay)
        {
            // 컷씬이 종료되기를 기다린다.
            yield return new WaitForSeconds(delay);

            // 제한 시간 초과로 실패로 종료하는 부분
            if (brt == BattleResultType.Lose)
            {
                FinishState();
                ShowResult(brt);
                yield break;
            }

            // 결과 보여주기
            ShowResult(brt);
        }

        // override of BattleLogicScript
        protected override void SetSceneData(BattleResultType brt)
        {
            // Level, exp, gold and gacha results come from m_multibattleCoopEndPacket, so this
            // needs OnMultiBattleEnd to have run.
            UIContainer uic = Engine.Engine.Instance.UIContainer;
            uic.SceneChange(UIContainer.SceneType.ScenePVPResult);

            PVPResultScene scene = uic.GetComponentInChildren<PVPResultScene>();
            // 스코어 버튼을 눌렀을 때 외부 전투에서 Exit가 불린다.
            scene.OnExit = OnExit;
            string returnStage = UIUnitConverter.SecondsToTime(GetLevelElapsedTime(10000000));

            // PlayerInfo.Exp already holds the packet's exp after OnMultiBattleEnd, so the exp
            // saved before that update is used.
            Exp expUp = m_multibattleCoopEndPacket.Exp - Engine.Engine.Instance.PlayerOldExp;
            // The win flag picks both the layout and the title string; the item array is null when
            // no inventory items were received.
            scene.SetData(brt == BattleResultType.Win,
                brt == BattleResultType.Win? UIStringDatas.GetStringData(UIStringDatas.StringData.ResultWin) : UIStringDatas.GetStringData(UIStringDatas.StringData.ResultLose),
                returnStage,
                m_multibattleCoopEndPacket.Level,
                expUp,
                m_multibattleCoopEndPacket.TotalGold,
                m_multibattleCoopEndPacket.RewardGachaResults,
                SortDamageRank(),
                m_receivedRewardInventoryItems != null ? m_receivedRewardInventoryItems.ToArray( ) : null );
        }
    }
}
