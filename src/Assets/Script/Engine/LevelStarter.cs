/*
 * Starts a battle of a given combat type by sending the matching start request to the game server
 * and recording the outcome in Result. Do picks one coroutine per combat type and starts it on the
 * supplied MonoBehaviour. Each coroutine builds a request packet, sends it through a
 * PacketBoomerangForGameServer and waits for that exchange to finish. The outcome is written in
 * one of three ways: by a confirm handler, by the shared failure handler, or by reading the
 * boomerang's own Result after the wait. Several confirm handlers also copy server state such as
 * gold, gem, tickets and time options into Engine.Instance.
 */
using System;
using System.Collections;
using Assets.Script.Common;
using ServerLibrary.Packets;
using ServerLibrary.Packets.GuildBattle;
using ServerLibrary.Packets.GuildWarfare;
using ServerLibrary.Packets.InfinityTower;
using UnityEngine;

namespace Assets.Script.Engine
{
    /// <summary>
    /// Each instance tracks one start attempt in Result. Nothing after the constructor sets Result
    /// back to Processing, so only a new instance starts from a clean Processing state.
    /// </summary>
    internal class LevelStarter
    {
        /// <summary>
        /// The setter is private, so only this class's coroutines and confirm or failure handlers
        /// change the value that callers read.
        /// </summary>
        public ResultType Result { get; private set; }

        public LevelStarter()
        {
            // Processing marks "not answered yet". Several coroutines test for it after their wait
            // and turn it into Fail.
            Result = ResultType.Processing;
        }

        /// <summary>
        /// Returns as soon as the coroutine is started and does not wait for the server. Arguments
        /// the chosen path does not take are ignored: AsyncBattle and WeekdayDungeon use only mono,
        /// and FreeForAll reads the map from Engine.Instance.MapID instead of mapID. Any combat
        /// type not listed here falls to the default battle start.
        /// </summary>
        public void Do(MonoBehaviour mono, MapID mapID, CombatType combatType, UserID opponentID, int roomID, bool hasToNotify, CombatTicketType ticketType)
        {
            switch (combatType)
            {
                case CombatType.InfinityTower:
                    mono.StartCoroutine(DoInfinityTowerStartLogin(mono, mapID));
                    break;
                case CombatType.Coop:
                {
                    mono.StartCoroutine(DoMultiBattleStartLogin(mono, mapID, opponentID, roomID, hasToNotify,
                        ticketType));
                    break;
                }
                case CombatType.EliteRaid:
                {
                    mono.StartCoroutine(DoMultiBattleEliteRaidStartLogin(mono, mapID, opponentID, roomID, hasToNotify, ticketType));
                    break;
                }
                case CombatType.PvPLeague:
                {
                    mono.StartCoroutine(DoRankingLeagueStartLogin(mono, mapID, ticketType));
                    break;
                }
                case CombatType.Defence:
                    mono.StartCoroutine(DoMultiDefenceBattleStartLogin(mono, mapID, opponentID, roomID, ticketType));
                    break;
                case CombatType.AsyncBattle:
                    mono.StartCoroutine(DoAsyncBattleStartLogin(mono));
                    break;
                case CombatType.WeekdayDungeon:
                    mono.StartCoroutine(DoWeekdayDungenStartLogin(mono));
                    break;
                case CombatType.FreeForAll:
                    mono.StartCoroutine(DoFreeForAllStartLogin(mono, ticketType));
                    break;
                case CombatType.Exploration:
                    mono.StartCoroutine(DoExplorationStartLogin(mono, mapID, opponentID, roomID, hasToNotify, ticketType));
                    break;
                case CombatType.GuildBattle:
                    // The player's own guild ID is read at call time from GuildManager.myGuildInfo
                    // and sent as the requesting guild. GuildWarFare below does the same.
                    GuildID guildID = Engine.Instance.GuildManager.myGuildInfo.GuildID;

                    mono.StartCoroutine(DoGuildBattleLogin(mono, mapID, opponentID, guildID, roomID, ticketType));

                    break;
                case CombatType.ProofTower:
                    mono.StartCoroutine(DoProofTowerStartLogin(mono, mapID));
                    break;
                case CombatType.GuildWarFare:
                    GuildID guildIDW = Engine.Instance.GuildManager.myGuildInfo.GuildID;

                    mono.StartCoroutine(DoGuildWarFareLogin(mono, mapID, opponentID, guildIDW, roomID, ticketType));
                    break;
                default:
                    mono.StartCoroutine(DoBattleStartLogin(mono));
                    break;
            }
        }

        /// <summary>
        /// Sends the guild warfare start request. Failures are routed to OnReceiveBattleStartFail,
        /// and success comes only from the confirm's IsSuccess flag.
        /// </summary>
        private IEnumerator DoGuildWarFareLogin(MonoBehaviour mono, MapID mapID, UserID opponentID, GuildID guildID, int roomID, CombatTicketType ticketType)
        {
		// The territory comes from GuildManager's registered territory and the bless array from
		// GetStageBlessArray for GuildWarFare. Selected warfare skills are attached only when
		// opponentID equals UserID.Invalid; for any real opponent the field is sent as null.
		GuildWarfareStartRequestPacket packet = new GuildWarfareStartRequestPacket
		{
		    MapID = mapID,
		    GuildID = guildID,
		    OpponentID = opponentID,
		    RoomID = roomID,
		    TerritoryID = Engine.Instance.GuildManager.GetRegistTerritoryId(),
		    UsingBless = Engine.Instance.GetStageBlessArray(CombatType.GuildWarFare),
		    WarfareSkillInfos =
		        opponentID == UserID.Invalid ? Engine.Instance.GuildWarFareSelectSkills : null
		};

		// The three strings passed with the packet are the same on every request in this class.
		PacketBoomerangForGameServer<GuildWarfareStartRequestPacket, GuildWarfareStartConfirmPacket> boumBoomerang = new PacketBoomerangForGameServer<GuildWarfareStartRequestPacket, GuildWarfareStartConfirmPacket>(packet, "ConnectionFail", "NoResponse", "Fail");

		    // Waiting on the nested coroutine keeps this one alive until the exchange ends. This
		    // path has no check afterwards, so Result is left to whichever handler runs.
		    yield return
		        mono.StartCoroutine(boumBoomerang.Go(mono, OnRecieveGuildWarFareStartPacket, true, OnReceiveBattleStartFail));
        }


        /// <summary>
        /// Maps the server's IsSuccess flag directly onto Result and copies no other state from the
        /// confirm.
        /// </summary>
        private void OnRecieveGuildWarFareStartPacket(GuildWarfareStartConfirmPacket packet)
        {
            if (packet.IsSuccess)
            {
                Result = ResultType.Success;
            }
            else
            {
                Result = ResultType.Fail;
            }
        }

        /// <summary>
        /// The fourth constructor argument is passed as null. The last flag is true only for
        /// CombatTicketType.Gem, so None and every other ticket type send false.
        /// </summary>
        private IEnumerator DoExplorationStartLogin(MonoBehaviour mono, MapID mapID, UserID opponentID, int roomID, bool hasToNotify, CombatTicketType ticketType)
        {
            ExplorationStartRequestPacket packet = new ExplorationStartRequestPacket(mapID, opponentID, roomID, null, ticketType == CombatTicketType.Gem);

            PacketBoomerangForGameServer<ExplorationStartRequestPacket, ExplorationStartConfirmPacket> boumBoomerang = new PacketBoomerangForGameServer<ExplorationStartRequestPacket, ExplorationStartConfirmPacket>(packet, "ConnectionFail", "NoResponse", "Fail");

            yield return mono.StartCoroutine(boumBoomerang.Go(mono, OnRecieveExplorationStartPacket, true, OnReceiveBattleStartFail));
        }

        /// <summary>
        /// Like the guild warfare handler, this only turns IsSuccess into Success or Fail.
        /// </summary>
        private void OnRecieveExplorationStartPacket(ExplorationStartConfirmPacket packet)
        {
            if (packet.IsSuccess)
            {
                Result = ResultType.Success;
            }
            else
            {
                Result = ResultType.Fail;
            }
        }

        /// <summary>
        /// The map comes from Engine.Instance.MapID because Do passes no mapID here, so the
        /// engine's current map must already be set when Do runs. The gem flag is true only for a
        /// Gem ticket.
        /// </summary>
        private IEnumerator DoFreeForAllStartLogin(MonoBehaviour mono, CombatTicketType ticketType)
        {
            FreeForAllStartRequestPacket packet = new FreeForAllStartRequestPacket(Engine.Instance.MapID , ticketType == CombatTicketType.Gem);

            PacketBoomerangForGameServer<FreeForAllStartRequestPacket, FreeForAllStartConfirmPacket> boumBoomerang =
                new PacketBoomerangForGameServer<FreeForAllStartRequestPacket, FreeForAllStartConfirmPacket>(
                    packet, "ConnectionFail", "NoResponse", "Fail");

            yield return
                mono.StartCoroutine(boumBoomerang.Go(mono, OnRecieveFreeForAllStartPacket, true,
                    OnReceiveBattleStartFail));
        }

        /// <summary>
        /// Sets Result from IsSuccess alone. Inventory and tickets are not touched on this path.
        /// </summary>
        private void OnRecieveFreeForAllStartPacket(FreeForAllStartConfirmPacket packet)
        {
            if (packet.IsSuccess)
            {
                Result = ResultType.Success;
            }
            else
            {
                Result = ResultType.Fail;
            }
        }

        /// <summary>
        /// UseGem is true only for a Gem ticket. The coop and defence paths instead set
        /// UseNormalTicket for any ticket type other than None.
        /// </summary>
        private IEnumerator DoGuildBattleLogin(MonoBehaviour mono, MapID mapID, UserID opponentID, GuildID guildID, int roomID, CombatTicketType ticketType)
        {
		GuildBattleStartRequestPacket packet = new GuildBattleStartRequestPacket
		{
		    MapID = mapID,
		    GuildID = guildID,
		    OpponentID = opponentID,
		    RoomID = roomID,
		    UseGem = ticketType == CombatTicketType.Gem
		};

		PacketBoomerangForGameServer<GuildBattleStartRequestPacket, GuildBattleStartConfirmPacket> boumBoomerang =
                new PacketBoomerangForGameServer<GuildBattleStartRequestPacket, GuildBattleStartConfirmPacket>(packet, "ConnectionFail", "NoResponse", "Fail");

            yield return mono.StartCoroutine(boumBoomerang.Go(mono, OnRecieveGuildBattleStartPacket, true, OnReceiveBattleStartFail));
        }

        /// <summary>
        /// Sets Result from IsSuccess alone.
        /// </summary>
        private void OnRecieveGuildBattleStartPacket(GuildBattleStartConfirmPacket packet)
        {
            if (packet.IsSuccess)
            {
                Result = ResultType.Success;
            }
            else
            {
                Result = ResultType.Fail;
            }
        }

        /// <summary>
        /// Sends the current engine map and the weekday bless array, with no opponent or ticket
        /// data. Failures go to OnReceiveBattleStartFail.
        /// </summary>
        private IEnumerator DoWeekdayDungenStartLogin(MonoBehaviour mono)
        {
            WeekdayDungeonStartRequestPacket packet = new WeekdayDungeonStartRequestPacket(Engine.Instance.MapID, 
                Engine.Instance.WeekdayDungeonStageBlessEnableArray);

            PacketBoomerangForGameServer<WeekdayDungeonStartRequestPacket, WeekdayDungeonStartConfirmPacket> boumBoomerang =
                new PacketBoomerangForGameServer<WeekdayDungeonStartRequestPacket, WeekdayDungeonStartConfirmPacket>(packet, "ConnectionFail", "NoResponse", "Fail");

            yield return mono.StartCoroutine(boumBoomerang.Go(mono, OnRecieveWeekdayDungeonStartPacket, true, OnReceiveBattleStartFail));
        }

        /// <summary>
        /// Resolves the tower level from the map before any network traffic, because the request
        /// carries the level rather than the map.
        /// </summary>
        private IEnumerator DoInfinityTowerStartLogin(MonoBehaviour mono, MapID mapID)
        {
            sbyte infinityTowerLevel = MapTable.GetInfinityTowerLevelByMapID(mapID);

            // A lookup result of -1 means no tower level matches the map. The coroutine sets Fail,
            // logs the map and ends without sending a request, so the outcome is known
            // immediately.
            if (infinityTowerLevel == -1)
            {
                Result = ResultType.Fail;
                Debug.LogWarning("Couldn't find infinity tower level by the map: " + mapID);
                yield break;
            }

            InfinityTowerStartRequestPacket packet = new InfinityTowerStartRequestPacket(infinityTowerLevel, Engine.Instance.InfinityStageBlessEnableArray);

            PacketBoomerangForGameServer<InfinityTowerStartRequestPacket, InfinityTowerStartConfirmPacket> boumBoomerang =
                new PacketBoomerangForGameServer<InfinityTowerStartRequestPacket, InfinityTowerStartConfirmPacket>(packet, "ConnectionFail", "NoResponse", "Fail");

            // No failure callback is given here, so a transport failure does not reset auto mode.
            // Result is set by the confirm handler, or to Fail if no confirm arrives.
            yield return mono.StartCoroutine(boumBoomerang.Go(mono, OnRecieveInfinityTowerStartPacket));

            if (Result == ResultType.Processing)
            {
                Result = ResultType.Fail;
            }
        }

        /// <summary>
        /// Sends the map with the proof tower bless array. As on the infinity tower path, no
        /// failure callback is passed, so AutoGameMode stays as it was when the exchange fails.
        /// </summary>
        private IEnumerator DoProofTowerStartLogin(MonoBehaviour mono, MapID mapID)
        {
            ProofTowerStartRequestPacket packet = new ProofTowerStartRequestPacket(mapID, Engine.Instance.ProofTowerStageBlessEnableArray);

            PacketBoomerangForGameServer<ProofTowerStartRequestPacket, ProofTowerStartConfirmPacket> boumBoomerang =
                new PacketBoomerangForGameServer<ProofTowerStartRequestPacket, ProofTowerStartConfirmPacket>(packet, "ConnectionFail", "NoResponse", "Fail");

            yield return mono.StartCoroutine(boumBoomerang.Go(mono, OnRecieveProofTowerStartPacket));

            // If no confirm handler ran, Result would still be Processing. This step converts that
            // into Fail, so once the coroutine ends Result is always Success or Fail.
            if (Result == ResultType.Processing)
            {
                Result = ResultType.Fail;
            }
        }

        /// <summary>
        /// The default start reads both the map and the bless array from Engine.Instance at the
        /// moment the coroutine runs, not when Do was called.
        /// </summary>
        private IEnumerator DoBattleStartLogin(MonoBehaviour mono)
        {
		BattleStartRequestPacket packet = new BattleStartRequestPacket(Engine.Instance.MapID, Engine.Instance.StageBlessEnableArray);

		PacketBoomerangForGameServer<BattleStartRequestPacket, BattleStartConfirmPacket> boumBoomerang = new PacketBoomerangForGameServer<BattleStartRequestPacket, BattleStartConfirmPacket>(packet, "ConnectionFail", "NoResponse", "Fail");

            yield return mono.StartCoroutine(boumBoomerang.Go(mono, OnRecieveBattleStartPacket, true, OnReceiveBattleStartFail));
        }

        /// <summary>
        /// The async battle request carries no fields. The outcome depends on the confirm flag,
        /// with the same Processing-to-Fail check afterwards as the tower paths.
        /// </summary>
        private IEnumerator DoAsyncBattleStartLogin(MonoBehaviour mono)
        {
            AsyncBattleStartRequestPacket packet = new AsyncBattleStartRequestPacket();
            PacketBoomerangForGameServer<AsyncBattleStartRequestPacket, AsyncBattleStartConfirmPacket> boumBoomerang = new PacketBoomerangForGameServer<AsyncBattleStartRequestPacket, AsyncBattleStartConfirmPacket>(packet, "ConnectionFail", "NoResponse", "Fail");

            yield return mono.StartCoroutine(boumBoomerang.Go(mono, OnRecieveAsyncBattleStartPacket));

            if (Result == ResultType.Processing)
            {
                Result = ResultType.Fail;
            }
        }

        /// <summary>
        /// Applies gold, gem and time options, then sets Success without reading any success flag,
        /// so any confirm that reaches this handler counts as success.
        /// </summary>
        private void OnRecieveWeekdayDungeonStartPacket(WeekdayDungeonStartConfirmPacket packet)
        {
            Engine.Instance.InventoryManager.CurrentGold = packet.Gold;
            Engine.Instance.InventoryManager.CurrentGem = packet.Gem;
            Engine.Instance.TimeOptionManager.ReplaceAll(packet.TimeOptionInfos);

            Result = ResultType.Success;
        }

        /// <summary>
        /// Like the weekday handler, this has no IsSuccess check; receiving the confirm is treated
        /// as success.
        /// </summary>
        private void OnRecieveBattleStartPacket(BattleStartConfirmPacket packet)
        {
            // The analytics event "Tutorial"/"Start" is sent only when the current map ID equals
            // 1030; every other map skips it.
            if (Engine.Instance.MapID == new MapID(1030))
            {
                SingletonMonoBehaviour<AnalyticsSingleton>.Instance.SendLogEvent("Tutorial", "Start");
            }

            // The boss, semi-boss and golden toad drop fields are assigned before
            // RefreshRewardItemDatas is called. Any reward data the refresh builds from
            // CombatRecorder therefore reflects this packet.
            Engine.Instance.CombatRecorder.BossRewardItems = packet.BossDropItemIDs;
            Engine.Instance.CombatRecorder.SemiBossRewardItems = packet.SemiBossDropItemIDs;
            Engine.Instance.CombatRecorder.GoldenToad = packet.GoldenToad;
            Engine.Instance.CombatRecorder.GoldenToadDropInfo = packet.GoldenToadDropInfo;

            Engine.Instance.CombatRecorder.RefreshRewardItemDatas();

            Engine.Instance.TimeOptionManager.ReplaceAll(packet.TimeOptionInfos);


            // Builds a new PVE ticket record from the packet's count and remaining seconds and
            // hands it to TicketManager under the PVE key.
            UserTicketInfo info = new UserTicketInfo();
            info.UserTicketType = UserTicketType.PVE;
            info.TicketCount = packet.TicketCount;
            info.RemainSec = packet.RemainSec;
            Engine.Instance.TicketManager.Set(UserTicketType.PVE, info);

            Engine.Instance.InventoryManager.CurrentGold = packet.Gold;
            Engine.Instance.InventoryManager.CurrentGem = packet.Gem;

            Result = ResultType.Success;
        }

        /// <summary>
        /// Shared failure callback for the guild warfare, exploration, free-for-all, guild battle,
        /// weekday dungeon and default paths. It sets Fail and switches auto mode to None only when
        /// the mode is RepeatCurrentLevel, so repeat mode does not stay on after a failed start.
        /// Other auto modes are left unchanged.
        /// </summary>
        private void OnReceiveBattleStartFail(PacketBoomerangResult result)
        {
            Result = ResultType.Fail;

            if (Engine.Instance.AutoGameMode == AutoGameMode.RepeatCurrentLevel)
            {
                Engine.Instance.AutoGameMode = AutoGameMode.None;
            }
        }

        /// <summary>
        /// On success it stores last week's ranker infos and the time options, sets Success, then
        /// updates gem and gold. On failure it only sets Fail and leaves inventory and rankers
        /// unchanged.
        /// </summary>
        private void OnRecieveInfinityTowerStartPacket(InfinityTowerStartConfirmPacket packet)
        {
            if (packet.IsSuccess)
            {
                Engine.Instance.InfinityTowerRankerInfos = packet.LatWeekRankerInfos;
                Engine.Instance.TimeOptionManager.ReplaceAll(packet.TimeOptionInfos);

                Result = ResultType.Success;

                Engine.Instance.InventoryManager.CurrentGem = packet.Gem;
                Engine.Instance.InventoryManager.CurrentGold = packet.Gold;
            }
            else
            {
                Result = ResultType.Fail;
            }
        }

        /// <summary>
        /// On success it refreshes reward data, replaces time options, stores a PVE ticket record
        /// built from the confirm, and updates gold and gem before setting Success. A failed
        /// confirm changes nothing but Result.
        /// </summary>
        private void OnRecieveProofTowerStartPacket(ProofTowerStartConfirmPacket packet)
        {
            if (packet.IsSuccess)
            {
                Engine.Instance.CombatRecorder.RefreshRewardItemDatas();
                Engine.Instance.TimeOptionManager.ReplaceAll(packet.TimeOptionInfos);

                UserTicketInfo info = new UserTicketInfo();
                info.UserTicketType = UserTicketType.PVE;
                info.TicketCount = packet.TicketCount;
                info.RemainSec = packet.RemainSec;
                Engine.Instance.TicketManager.Set(UserTicketType.PVE, info);

                Engine.Instance.InventoryManager.CurrentGold = packet.Gold;
                Engine.Instance.InventoryManager.CurrentGem = packet.Gem;

                Result = ResultType.Success;
            }
            else
            {
                Result = ResultType.Fail;
            }
        }

        /// <summary>
        /// Sets Result from IsSuccess alone. The coroutine's check afterwards covers the case where
        /// this handler never runs.
        /// </summary>
        private void OnRecieveAsyncBattleStartPacket(AsyncBattleStartConfirmPacket packet)
        {
            if (packet.IsSuccess)
            {
                Result = ResultType.Success; 
            }
            else
            {
                Result = ResultType.Fail;
            }
        }

        /// <summary>
        /// The confirm handler is empty, so the outcome comes only from boumBoomerang.Result after
        /// the wait. Any value other than PacketBoomerangResult.Success becomes Fail. UseGem is set
        /// only for a Gem ticket.
        /// </summary>
        private IEnumerator
            DoRankingLeagueStartLogin(MonoBehaviour mono, MapID mapID,
                CombatTicketType ticketType)
        {
            RankingLeagueStartRequestPacket packet = new RankingLeagueStartRequestPacket(mapID);
            packet.UseGem = ticketType == CombatTicketType.Gem;

            PacketBoomerangForGameServer
                <RankingLeagueStartRequestPacket, RankingLeagueStartConfirmPacket> boumBoomerang
                    = new PacketBoomerangForGameServer
                        <RankingLeagueStartRequestPacket, RankingLeagueStartConfirmPacket>(
                            packet, "ConnectionFail", "NoResponse", "Fail");

            yield return
                mono.StartCoroutine(boumBoomerang.Go(mono,
                    delegate(RankingLeagueStartConfirmPacket p) { }));

            if (boumBoomerang.Result == PacketBoomerangResult.Success)
            {
                Result = ResultType.Success;
            }
            else
            {
                Result = ResultType.Fail;
            }
        }

        /// <summary>
        /// Sends a four-element bool array, all false. UseNormalTicket is true for every ticket
        /// type except None, so a Gem ticket also sets it.
        /// </summary>
        private IEnumerator
            DoMultiBattleStartLogin(MonoBehaviour mono, MapID mapID,
                UserID opponentID, int roomID, bool hasToNotify, CombatTicketType ticketType)
        {
		CoopBattleStartRequestPacket packet = new CoopBattleStartRequestPacket(mapID, opponentID, roomID, new bool[4])
		{
		    UseNormalTicket = (ticketType != CombatTicketType.None)
		};

		PacketBoomerangForGameServer
                <CoopBattleStartRequestPacket, CoopBattleStartConfirmPacket> boumBoomerang
                    = new PacketBoomerangForGameServer
                        <CoopBattleStartRequestPacket, CoopBattleStartConfirmPacket>(
                            packet, "ConnectionFail", "NoResponse", "Fail");

            // hasToNotify decides whether the confirm's MatchRoomID is stored in
            // Engine.Instance.MatchingRoomID. Both branches store the HallOfFameRank from the
            // confirm.
            if (hasToNotify)
            {
                Action<CoopBattleStartConfirmPacket> onConfirm =
                    delegate(CoopBattleStartConfirmPacket confirm)
                    {
                        int matchRoomID = confirm.MatchRoomID;
                        Engine.Instance.MatchingRoomID = matchRoomID;

                        Engine.Instance.PlayerInfo.HallOfFameRank = confirm.HallOfFameRank;
                    };

                yield return mono.StartCoroutine(boumBoomerang.Go(mono, onConfirm));
            }
            else
            {
                yield return
                    mono.StartCoroutine(boumBoomerang.Go(mono, delegate(CoopBattleStartConfirmPacket p)
                    {
                        Engine.Instance.PlayerInfo.HallOfFameRank = p.HallOfFameRank;
                    }));
            }

            // Success is read from the boomerang's own Result rather than a confirm flag. No
            // failure callback is passed, so AutoGameMode is not reset on this path.
            if (boumBoomerang.Result == PacketBoomerangResult.Success)
            {
                Result = ResultType.Success;
            }
            else
            {
                Result = ResultType.Fail;
            }
            }


        /// <summary>
        /// Follows the coop path step for step. The elite request also carries an info time taken
        /// from the elite raid data.
        /// </summary>
        private IEnumerator
            DoMultiBattleEliteRaidStartLogin(MonoBehaviour mono, MapID mapID,
                UserID opponentID, int roomID, bool hasToNotify, CombatTicketType ticketType)
        {
        
            // infoTime stays 0 when no EliteRaidInfoData is loaded; otherwise that data's InfoTime
            // is sent with the request.
            long infoTime = 0;
            if (Engine.Instance.ChallengeModeDataManager.EliteRaidInfoData != null)
            {
                infoTime = Engine.Instance.ChallengeModeDataManager.EliteRaidInfoData.InfoTime;
            }
		CoopEliteBattleStartRequestPacket packet = new CoopEliteBattleStartRequestPacket(mapID, opponentID, roomID, new bool[4], infoTime)
		{
		    UseNormalTicket = (ticketType != CombatTicketType.None)
		};

		PacketBoomerangForGameServer
                <CoopEliteBattleStartRequestPacket, CoopEliteBattleStartConfirmPacket> boumBoomerang
                    = new PacketBoomerangForGameServer
                        <CoopEliteBattleStartRequestPacket, CoopEliteBattleStartConfirmPacket>(
                            packet, "ConnectionFail", "NoResponse", "Fail");

            if (hasToNotify)
            {
                Action<CoopEliteBattleStartConfirmPacket> onConfirm =
                    delegate(CoopEliteBattleStartConfirmPacket confirm)
                    {
                        int matchRoomID = confirm.MatchRoomID;
                        Engine.Instance.MatchingRoomID = matchRoomID;

                        Engine.Instance.PlayerInfo.HallOfFameRank = confirm.HallOfFameRank;
                    };

                yield return mono.StartCoroutine(boumBoomerang.Go(mono, onConfirm));
            }
            else
            {
                yield return
                    mono.StartCoroutine(boumBoomerang.Go(mono, delegate(CoopEliteBattleStartConfirmPacket p)
                    {
                        Engine.Instance.PlayerInfo.HallOfFameRank = p.HallOfFameRank;
                    }));
            }

            if (boumBoomerang.Result == PacketBoomerangResult.Success)
            {
                Result = ResultType.Success;
            }
            else
            {
                Result = ResultType.Fail;
            }
        }

       /// <summary>
       /// Sends the abyss dungeon bless array, and UseNormalTicket follows the same rule as coop:
       /// true for any ticket type except None. There is no notify branch; only HallOfFameRank is
       /// copied, and Result comes from the boomerang's Result.
       /// </summary>
       private IEnumerator
            DoMultiDefenceBattleStartLogin(MonoBehaviour mono, MapID mapID,
                UserID opponentID, int roomID, CombatTicketType ticketTypetype)
        {
		DefenceBattleStartRequestPacket packet = new DefenceBattleStartRequestPacket(mapID, opponentID, roomID, Engine.Instance.AbyssdungeonStageBlessEnableArray)
		{
		    UseNormalTicket = (ticketTypetype != CombatTicketType.None)
		};

		PacketBoomerangForGameServer
                <DefenceBattleStartRequestPacket, DefenceBattleStartConfirmPacket> boumBoomerang
                    = new PacketBoomerangForGameServer
                        <DefenceBattleStartRequestPacket, DefenceBattleStartConfirmPacket>(
                            packet, "ConnectionFail", "NoResponse", "Fail");

            yield return
                mono.StartCoroutine(boumBoomerang.Go(mono, delegate(DefenceBattleStartConfirmPacket p)
                {
                    Engine.Instance.PlayerInfo.HallOfFameRank = p.HallOfFameRank;
                }));

            if (boumBoomerang.Result == PacketBoomerangResult.Success)
            {
                Result = ResultType.Success;
            }
            else
            {
                Result = ResultType.Fail;
            }
        }

        /// <summary>
        /// None is declared with the same value as Processing, so a comparison against None also
        /// matches Processing.
        /// </summary>
        public enum ResultType
        {
            Processing,
            Success,
            Fail,
            None = Processing,
        }
    }
}
