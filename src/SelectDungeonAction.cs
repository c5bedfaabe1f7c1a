/*
 * Opens the menu dialog for each challenge content, such as raid, exploration, elite raid, abyss,
 * free-for-all, PvP league, infinity tower, proof tower, and weekday and gold dungeons, and starts
 * the chosen stage. Most entry points send an info request through PacketBoomerangForGameServer
 * and run its Go coroutine on the MonoBehaviour stored by Initialize. In the reply callback they
 * store data in ChallengeModeDataManager and create a dialog. Dialogs receive this class's private
 * handlers, such as CreateRoomStartEvent to load a stage and OnOpenShop for the shop. Most
 * dialog-opening paths then set IsAgainResult to true.
 */
using System;
using System.Collections.Generic;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using ServerLibrary.Packets.InfinityTower;
using UnityEngine;

public class SelectDungeonAction : IContentsLogic
{
    /// <summary>
    /// Set by Initialize and used by every request method to start its coroutine, so Initialize
    /// must run before any of them.
    /// </summary>
    private MonoBehaviour m_mono;

    /// <summary>
    /// Set to true by most handlers after they open a dialog; this class never sets it back to
    /// false.
    /// </summary>
    public bool IsAgainResult { get; set; }

    public SelectDungeonAction()
    {
    }

    public override void Initialize()
    {
        m_mono = StaticMonoBehaviour.Instance;
    }

    public override void Release()
    {
    }

    public void OnRaid()
    {
        // The raid choice dialog needs no server data, so it opens immediately with the shop
        // handler as its callback.
        Engine.Instance.UIContainer.CreateRaidChoiceDialog(OnOpenShop);
        IsAgainResult = true;
    }

    public void OnExplorationChoice()
    {
        Engine.Instance.UIContainer.CreateExplorationChoiceDialog();
        IsAgainResult = true;
    }

    public void OnExploration()
    {
        ExplorationInfoRequestPacket requestPacket = new ExplorationInfoRequestPacket();
        // Passes the localized connection-failed, no-response and failed messages, in that order,
        // after the request.
        PacketBoomerangForGameServer<ExplorationInfoRequestPacket, ExplorationInfoConfirmPacket> boomerangPacket = new PacketBoomerangForGameServer<ExplorationInfoRequestPacket, ExplorationInfoConfirmPacket>(
            requestPacket,
            UIStringDatas.GetStringData(UIStringDatas.StringData.ServerConnectingFailed),
            UIStringDatas.GetStringData(UIStringDatas.StringData.ServerNotResponse),
            UIStringDatas.GetStringData(UIStringDatas.StringData.Failed));

        m_mono.StartCoroutine(boomerangPacket.Go(m_mono, (ack) =>
        {
            // On an unsuccessful reply nothing opens and IsAgainResult is left unchanged.
            if (!ack.IsSuccess)
                return;

            var dialog = Engine.Instance.UIContainer.CreateExplorationDialog();
            var mapInfo = MapTable.Get(Engine.Instance.MapID);
            // Combines the current map's table entry with the damage score and day ticket from the
            // reply.
            dialog.SetData(mapInfo, ack.DamageScore, ack.ExplorationDayTicket, true);
            IsAgainResult = true;

        }));
    }

    public void OnEliteRaid()
    {
        CoopEliteBattleInfoRequestPacket requestPacket = new CoopEliteBattleInfoRequestPacket();
        PacketBoomerangForGameServer<CoopEliteBattleInfoRequestPacket, CoopEliteBattleInfoConfirmPacket> boomerangPacket = new PacketBoomerangForGameServer<CoopEliteBattleInfoRequestPacket, CoopEliteBattleInfoConfirmPacket>(
            requestPacket,
            UIStringDatas.GetStringData(UIStringDatas.StringData.ServerConnectingFailed),
            UIStringDatas.GetStringData(UIStringDatas.StringData.ServerNotResponse),
            UIStringDatas.GetStringData(UIStringDatas.StringData.Failed));

        m_mono.StartCoroutine(boomerangPacket.Go(m_mono, (ack) =>
        {
            if (!ack.IsSuccess)
                return;

            // 엘리트 레이드(합동 레이드) 정보 설정
            Engine.Instance.ChallengeModeDataManager.SetEliteRaidInfoConfirmPacket(ack);
            // The reply is stored before the dialog opens. The dialog gets CreateRoomStartEvent to
            // load a room and OnOpenShop for the shop.
            Engine.Instance.UIContainer.CreateEliteRaidDialog(CreateRoomStartEvent, OnOpenShop);
            IsAgainResult = true;

        }));
    }

    public void OnAbyss()
    {
        // OnAbyssDungeonInfoDialog is passed as the callback that receives a MapID and fetches the
        // details for that map.
        Engine.Instance.UIContainer.CreateAbyssDungeonChoiceDialog(OnOpenShop, OnAbyssDungeonInfoDialog);
        IsAgainResult = true;
    }

    public void OnAbyssDungeonInfoDialog(MapID mapID)
    {
        // The three messages are fetched once and reused as the boomerang's failure strings.
        string serverConnectingFailedString = UIStringDatas.GetStringData(UIStringDatas.StringData.ServerConnectingFailed);
        string serverNotRespondString = UIStringDatas.GetStringData(UIStringDatas.StringData.ServerNotResponse);
        string failedString = UIStringDatas.GetStringData(UIStringDatas.StringData.Failed);

        // 개인 돌파 모드 정보 받아오기
        RankingDefenceModeInfoRequestPacket reqPacket = new RankingDefenceModeInfoRequestPacket();
        PacketBoomerangForGameServer<
            RankingDefenceModeInfoRequestPacket,
            RankingDefenceModeInfoConfirmPacket> packet =
                new PacketBoomerangForGameServer<
                    RankingDefenceModeInfoRequestPacket,
                    RankingDefenceModeInfoConfirmPacket>(
                        reqPacket, serverConnectingFailedString,
                        serverNotRespondString, failedString);

        m_mono.StartCoroutine(packet.Go(m_mono, (ack) =>
        {
            // The dialog shows the given map with the reply's strategy point and strategy reward
            // count.
            Engine.Instance.UIContainer.CreateAbyssDungeonDialog(mapID, ack.StrategyPoint, ack.StrategyRewardCount,
                                                                 CreateRoomStartEvent, OnOpenShop);
            IsAgainResult = true;
        }));
    }

    public void OnFreeForAll()
    {
        FreeForAllInfoRequestPacket reqPacket = new FreeForAllInfoRequestPacket();
        // Only the request is passed here, without the three failure message strings the other
        // requests supply.
        PacketBoomerangForGameServer<FreeForAllInfoRequestPacket, FreeForAllInfoConfirmPacket> packet = new PacketBoomerangForGameServer<FreeForAllInfoRequestPacket, FreeForAllInfoConfirmPacket>(reqPacket);
        m_mono.StartCoroutine(packet.Go(m_mono, ack =>
        {
            SaveFreeForAllInfoPacket(ack);
            // LoadFreeForAllDungon is the start callback; it loads the fixed free-for-all map with
            // the chosen ticket type.
            Engine.Instance.UIContainer.CreateFreeForAllDialog(LoadFreeForAllDungon, OnOpenShop, null);
            IsAgainResult = true;
        }));
    }

    private void LoadFreeForAllDungon(CombatTicketType ticketType)
    {
        Engine.Instance.LoadCombatLevel(Engine.freeForAllMapID, ticketType);
        IsAgainResult = true;
    }

    public void OnPvpLeage()
    {
        RankingLeagueInfoRequestPacket requestPacket = new RankingLeagueInfoRequestPacket();
        PacketBoomerangForGameServer<RankingLeagueInfoRequestPacket, RankingLeagueInfoConfirmPacket> boomerangPacket =
            new PacketBoomerangForGameServer<RankingLeagueInfoRequestPacket, RankingLeagueInfoConfirmPacket>(requestPacket);

        m_mono.StartCoroutine(boomerangPacket.Go(m_mono, OnRankingHeroBattleInfoConfirmReceived));
    }

    void OnRankingHeroBattleInfoConfirmReceived(RankingLeagueInfoConfirmPacket packet)
    {
        // On success the league info is stored and then read back as AsyncPVPLeagueInfo for the
        // dialog. On failure only a notice with the generic failure text appears, and
        // IsAgainResult is not set.
        if (packet.IsSuccess)
        {
            Engine.Instance.ChallengeModeDataManager.SetRankingLeagueInfo(packet.RankingLeagueInfo);
            Engine.Instance.UIContainer.CreatePVPDialog(Engine.Instance.ChallengeModeDataManager.AsyncPVPLeagueInfo, LoadRankingLeagueLevel, null);
            IsAgainResult = true;
        }
        else
        {
            Engine.Instance.UIContainer.CreateNoticeDialog(Dialog.NoticeDialog.ClickEvent.None,
                UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Failed));
        }
    }

    void LoadRankingLeagueLevel(CombatTicketType ticketType)
    {
        // Loads the fixed PvP map with UserID.Invalid, -1 and false as a PvP league match, using
        // the selected ticket type.
        Engine.Instance.LoadPvpLevel(Engine.pvpMapID, UserID.Invalid, -1, false, CombatType.PvPLeague, ticketType);
    }

    public void OnInfinityTowerChoice()
    {
        InfinityTowerInfoRequestPacket reqPacket = new InfinityTowerInfoRequestPacket();
        PacketBoomerangForGameServer<InfinityTowerInfoRequestPacket, InfinityTowerInfoConfirmPacket> packet =
            new PacketBoomerangForGameServer<InfinityTowerInfoRequestPacket, InfinityTowerInfoConfirmPacket>(reqPacket);

        m_mono.StartCoroutine(packet.Go(m_mono, (ack) =>
        {
            SaveInfinityTowerInfoPacket(ack);
            // After storing the tower info, the choice dialog receives
            // CreateInfinityTowerInfoDialog to open the detail view for a chosen map.
            Engine.Instance.UIContainer.CreateInfinityTowerChoiceDialog(OnOpenShop, CreateInfinityTowerInfoDialog);
            IsAgainResult = true;
        }));
    }

    public void OnInfinityTower(MapID mapID)
    {
        InfinityTowerInfoRequestPacket reqPacket = new InfinityTowerInfoRequestPacket();
        PacketBoomerangForGameServer<InfinityTowerInfoRequestPacket, InfinityTowerInfoConfirmPacket> packet =
            new PacketBoomerangForGameServer<InfinityTowerInfoRequestPacket, InfinityTowerInfoConfirmPacket>(reqPacket);

        m_mono.StartCoroutine(packet.Go(m_mono, (ack) =>
        {
            SaveInfinityTowerInfoPacket(ack);
            // Refreshes the stored tower info, then opens the detail dialog for
            // Engine.Instance.SeleteLevelChoice.
            CreateInfinityTowerInfoDialog(Engine.Instance.SeleteLevelChoice);
        }));
    }

    /// <summary>
    /// 무한의 탑 정보 저장
    /// </summary>
    private void SaveInfinityTowerInfoPacket(InfinityTowerInfoConfirmPacket packet)
    {
        Engine.Instance.ChallengeModeDataManager.SetInfinityTowerInfoConfirmPacket(packet);
    }

    /// <summary>
    /// 오픈런 정보 저장
    /// </summary>
    private void SaveFreeForAllInfoPacket(FreeForAllInfoConfirmPacket packet)
    {
        Engine.Instance.ChallengeModeDataManager.SetFreeForAllInfoConfirmPacket(packet);
    }
    
    /// <summary>
    /// 다이얼로그 생성
    /// </summary>
    private void CreateInfinityTowerInfoDialog(MapID id)
    {
        // Converts the stored ranker list into CharacterData for the dialog. Every other value
        // also comes from the stored InfinityTowerData, so SaveInfinityTowerInfoPacket must run
        // first.
        List<CharacterData> characterInfo = UIUnitConverter.RankerInfoToCharacterData(Engine.Instance.ChallengeModeDataManager.InfinityTowerData.RankerInfos);

        Engine.Instance.UIContainer.CreateInfinityTowerDialog(id,
                                                              Engine.Instance.ChallengeModeDataManager.InfinityTowerData.Ranking,
                                                              Engine.Instance.ChallengeModeDataManager.InfinityTowerData.InfinityTowerLevel,
                                                              Engine.Instance.ChallengeModeDataManager.InfinityTowerData.StageCount,
                                                              (int)Engine.Instance.ChallengeModeDataManager.InfinityTowerData.RankScore,
                                                              Engine.Instance.ChallengeModeDataManager.InfinityTowerData.PlayTime,
                                                              Engine.Instance.ChallengeModeDataManager.InfinityTowerData.IsReward,
                                                              CreateRoomStartEvent,
                                                              null,
                                                              characterInfo.ToArray(),
                                                              OnOpenShop);

        IsAgainResult = true;
    }

    public void OnProofTower( int selectMapID = -1)
    {
        // The default -1 is forwarded unchanged; the reply handler chooses the stage itself when
        // the id equals MapID.Invalid's raw value.
        ReqProofTowerInfo(selectMapID);
    }

    private void ReqProofTowerInfo(int selectMapID)
    {
        ProofTowerInfoRequestPacket reqPacket = new ProofTowerInfoRequestPacket();

        string defaultFailString = UIStringDatas.GetStringData(UIStringDatas.StringData.Failed);
        PacketBoomerangForGameServer<ProofTowerInfoRequestPacket, ProofTowerInfoConfirmPacket> packet =
            new PacketBoomerangForGameServer<ProofTowerInfoRequestPacket, ProofTowerInfoConfirmPacket>(reqPacket,
                        defaultFailString, defaultFailString, defaultFailString);

        m_mono.StartCoroutine(packet.Go(m_mono, (ack) =>
        {
            // 마지막 도전한 스테이지 계산
            if (ack.IsSuccess)
            {
                // With that invalid id, the stage after the last cleared one is chosen: a
                // LastClearMapID of 5 gives 6. An unsuccessful reply opens nothing.
                if (selectMapID == MapID.Invalid.RawValue)
                {
                    selectMapID = ack.LastClearMapID + 1;
                }

                Engine.Instance.UIContainer.CreateProofTowerDialog(selectMapID, ack.LastClearMapID, CreateRoomStartEvent);
                IsAgainResult = true;
            }
        }));
    }

    public void OnWeekDayDungeonChoice(int openType)
    {
        PacketBoomerangForGameServer<WeekdayDungeonInfoRequestPacket, WeekdayDungeonInfoConfirmPacket> boomerangPacket =
            new PacketBoomerangForGameServer<WeekdayDungeonInfoRequestPacket, WeekdayDungeonInfoConfirmPacket>(
            new WeekdayDungeonInfoRequestPacket(),string.Empty, string.Empty, string.Empty);

        m_mono.StartCoroutine(boomerangPacket.Go(m_mono, (ack) =>
        {
            // Scans the reply twice: once for the first non-Everyday type, and once for that same
            // entry, whose Count becomes the ticket count.
            CreateDayChoiceDialog(GetWeekdayType(ack.WeekdayDungeonInfos), GetDayDungeonInfo(ack.WeekdayDungeonInfos).Count);
            IsAgainResult = true;
        }));
    }

    private WeekdayType GetWeekdayType(WeekdayDungeonInfo[] weekdayDungeonInfos)
    {
        // Returns the type of the first entry that is not Everyday; if every entry is Everyday, or
        // the array is empty, returns None.
        for (int i = 0; i < weekdayDungeonInfos.Length; ++i)
        {
            if (weekdayDungeonInfos[i].WeekdayType != WeekdayType.Everyday)
            {
                return weekdayDungeonInfos[i].WeekdayType;
            }   
        }

        return WeekdayType.None;
    }

    public WeekdayDungeonInfo GetDayDungeonInfo(WeekdayDungeonInfo[] weekdayDungeonInfos)
    {
        WeekdayType weekdayType = WeekdayType.Everyday;
        WeekdayDungeonInfo retval = new WeekdayDungeonInfo();
        for (int i = 0; i < weekdayDungeonInfos.Length; ++i)
        {
            // Same scan as GetWeekdayType: with entries [Everyday, X], the X entry is returned.
            // When no such entry exists, a newly constructed default entry is returned instead.
            if (weekdayDungeonInfos[i].WeekdayType != weekdayType)
            {
                return weekdayDungeonInfos[i];
            }
        }

        return retval;
    }

    public void CreateDayChoiceDialog(WeekdayType dayType, int ticketCount)
    {
        Action<WeekdayType, int, int> action = null;

        // Everyday routes the selection to the gold dungeon dialog; any other value, None
        // included, routes to the weekday dungeon dialog.
        if (dayType == WeekdayType.Everyday)
        {
            action = OnGoldDungeon;
        }
        else
        {
            action = OnWeekDayDungeon;
        }

        Engine.Instance.UIContainer.CreateDayChoiceDialog(action, OnOpenShop, dayType, ticketCount);
        IsAgainResult = true;
    }

    public void OnWeekDayDungeon()
    {
        PacketBoomerangForGameServer<WeekdayDungeonInfoRequestPacket, WeekdayDungeonInfoConfirmPacket> boomerangPacket =
            new PacketBoomerangForGameServer<WeekdayDungeonInfoRequestPacket, WeekdayDungeonInfoConfirmPacket>(
            new WeekdayDungeonInfoRequestPacket(), string.Empty, string.Empty, string.Empty);

        m_mono.StartCoroutine(boomerangPacket.Go(m_mono, (ack) =>
        {
            // Day and level come from the table entry for the current map, while the count comes
            // from the server reply.
            DayOfWeekInfo info = DayOfWeekTable.GetInfo(Engine.Instance.MapID);
            Engine.Instance.UIContainer.CreateWeekdayDungeonDialog(CreateRoomStartEvent,
                                                                   OnOpenShop,
                                                                   info.Day,
                                                                   info.Level,
                                                                   GetDayDungeonInfo(ack.WeekdayDungeonInfos).Count);
            IsAgainResult = true;
        }));
    }

    public void OnWeekDayDungeon(WeekdayType dayType, int level, int ticketCount)
    {
        Engine.Instance.UIContainer.CreateWeekdayDungeonDialog(CreateRoomStartEvent, OnOpenShop,
                                                               dayType, level, ticketCount);
        IsAgainResult = true;
    }

    public void OnGoldDungeon(WeekdayType dayType, int level, int ticketCount)
    {
        Engine.Instance.UIContainer.CreateGoldModeDialog(CreateRoomStartEvent, OnOpenShop,
                                                         dayType, level, ticketCount);
        IsAgainResult = true;
    }

    private void CreateRoomStartEvent(bool bless1, bool bless2, bool bless3, bool bless4, MapID stageindex, CombatTicketType ticketType)
    {
        // Applies the four bless flags for the map's own combat type before loading, so they are
        // in place when the level starts.
        MapTable.MapInfo mapInfo = MapTable.Get(stageindex);

        Engine.Instance.SetStageBlessEnable(bless1, bless2, bless3, bless4, mapInfo.CombatType);
        Engine.Instance.LoadCombatLevel(stageindex, ticketType);
    }

    public void CreateGuildRoomStartEvent(MapID stageindex, CombatTicketType ticketType, bool bless1 = false, bool bless2 = false, bool bless3 = false, bool bless4 = false)
    {
        MapTable.MapInfo mapInfo = MapTable.Get(stageindex);

        // Bless flags are applied only to guild warfare maps; other maps load without setting
        // them.
        if(mapInfo.CombatType == CombatType.GuildWarFare)
            Engine.Instance.SetStageBlessEnable(bless1, bless2, bless3, bless4, mapInfo.CombatType);
        Engine.Instance.LoadCombatLevel(stageindex, ticketType);
    }

    /// <summary>
    /// 개인정보를 조회한다.
    /// </summary>
    public void ReqCharacterInfo(UserID friendUserID, ClassID classId, Action<bool> onShowCharacterInfoEvent = null)
    {
        UserCreatureInfoRequestPacket packet = new UserCreatureInfoRequestPacket(friendUserID);
        // The class ID is set on the request after construction, alongside the user ID given to
        // the constructor.
        packet.ClassID = classId;

        var failedStr = UIStringDatas.GetStringData(UIStringDatas.StringData.Failed);

        PacketBoomerangForGameServer<UserCreatureInfoRequestPacket, UserCreatureInfoConfirmPacket> boomerangPacket =
            new PacketBoomerangForGameServer<UserCreatureInfoRequestPacket, UserCreatureInfoConfirmPacket>(packet, failedStr, failedStr, failedStr);

        m_mono.StartCoroutine(boomerangPacket.Go(m_mono, ack =>
        {
            if (ack.Success)
            {
                // On success the character dialog is created from the callback passed to
                // BlockScreen; a failed reply opens nothing.
                Engine.Instance.UIContainer.BlockScreen(false, 0, null, () =>
                {
                    Engine.Instance.UIContainer.CreateCharacterInfoDialog(ack.CreatureInfo, ack.CreatureRankingInfo, ack.CreatureInfo.GuildName, onShowCharacterInfoEvent);
                }, null);
            }
        }));
    }

    private void OnOpenShop(int nIndex)
    {
        // Shop callback shared by most dialogs here; the index they pass is forwarded as is.
        Engine.Instance.UIContainer.CreateShopDialog(nIndex);
    }
}
