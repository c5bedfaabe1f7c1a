/*
 * Drives the post-battle result screen: each SetData overload is one kind of battle result and
 * fills either the general result area or the proof-tower area, sets the win/lose title, fills a
 * ranking list for multiplayer modes, sets the chat channels and, in most overloads, schedules
 * ShowNewBox after m_time seconds. Start warns about expired items, caches the SelectDungeonAction
 * used later for navigation, and builds the guardian mission panel. Leaving the screen runs
 * through OnExitToLobbyButtonClick: it syncs mission status with the server first, then routes by
 * CombatType to the matching dungeon selection, a rematch, or OnExit. Auto-play reaches the same
 * exit path through a delayed coroutine, and m_isWin links the proof-tower overload to
 * OnProofTowerNextMapSelect.
 */
using Assets.Script;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Script.Common;

public class PVPResultScene : MonoBehaviour
{
    public InventoryEquipSlot m_equipSlotPrefeb;

    [Header("WinLoseMark")]
    public GameObject m_winImageContainer;
    public GameObject m_loseImageContainer;
    public UISprite m_winStringImg;
    public UISprite m_loseStringImg;

    [SerializeField, Header("BattleResultAreas")]
    private BattleResultArea m_battleResultGeneral;
    [SerializeField]
    private BattleResultArea m_proofBattleResult;

    [Header("Rank")]
    public PvpSceneRank m_Rank_General;
    public PvpSceneRank m_Rank_EliteRaid;
    public PvpSceneRank m_Rank_Exploration;
    public PvpSceneRank m_Rank_FreeForAll;

    /// <summary>
    /// Picks which pair of title sprites SetWinLoseTitle applies: the league overload uses Victory,
    /// the free-for-all and exploration overloads use Complete, and every other overload uses
    /// Success.
    /// </summary>
    private enum WinLoseType
    {
        Complete,
        Victory,
        Success
    }

    /// <summary>
    /// Assigned from outside this class. It is passed into the result areas so their buttons can
    /// call it, invoked by OnButtonClick, and used as the fallback route in MissionUpdateRecieve
    /// for combat types that have no dedicated destination.
    /// </summary>
    public Action OnExit;

    /// <summary>
    /// Delay in seconds before ShowNewBox runs through Invoke. It defaults to 1 second and can be
    /// changed in the inspector.
    /// </summary>
    public float m_time = 1f;

    /// <summary>
    /// Resolved in Start. MissionUpdateRecieve calls through it, so the exit flow needs Start to
    /// have run first.
    /// </summary>
    private SelectDungeonAction m_selectDungeon;
    /// <summary>
    /// Called only by name through Invoke("ShowNewBox", ...) in the SetData overloads. Renaming it
    /// would make those string-based calls find no method.
    /// </summary>
    public void ShowNewBox()
    {
        Engine.Instance.TreasureChestManager.ShowNewBox();
    }

    /// <summary>
    /// Set only by the proof-tower SetData overload and read by OnProofTowerNextMapSelect. After
    /// any other overload it keeps its default of false.
    /// </summary>
    private bool m_isWin;

    /// <summary>
    /// Shows up to three timed notices of 1.5 seconds each, one per kind of expiry (equip items,
    /// sockets, sealed book sockets), each checked independently. It then fills the guardian
    /// mission panel.
    /// </summary>
    private void Start()
    {
        m_selectDungeon = Engine.Instance.ContentsLogicManager.Get<SelectDungeonAction>();
        if (Engine.Instance.InventoryManager.IsExistExpiredEquipItems())
            Engine.Instance.UIContainer.CreateNotice(false, UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUpMessage), null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f, -1);

        if (Engine.Instance.InventoryManager.IsExistExpiredSocket())
            Engine.Instance.UIContainer.CreateNotice(false, UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUpMessage01), null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f, -1);

        if (Engine.Instance.InventoryManager.IsExistExpiredSealedBookSocket())
            Engine.Instance.UIContainer.CreateNotice(false, UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUpMessage02), null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f, -1);

        InitGuardianMission();
    }

    [SerializeField]
    private GameObject m_guardianMissionObject;
    [SerializeField]
    private UIButton m_guardianMissionButton;
    [SerializeField]
    private TooltipRenderer m_tooltip;

    /// <summary>
    /// Refilled from MissionTable on every InitGuardianMission call. It is the source list that the
    /// selection and counting logic scan.
    /// </summary>
    GuardianMissionTableInfo[] m_totalGuardianMissionInfos = null;

    /// <summary>
    /// The mission shown in the guardian panel and used by the move button and the tooltip. It
    /// stays unset when the panel is hidden because the last main mission in the chain is already
    /// cleared.
    /// </summary>
    GuardianMissionTableInfo m_slectGuardianMissionInfo;

    [SerializeField]
    private UILabel m_selectMissionTitleLabel;
    [SerializeField]
    private UILabel m_selectMissionMissionLabel;
    [SerializeField]
    private UILabel m_selectMissionCountLabel;

    [SerializeField]
    private GameObject m_subCountObj;
    [SerializeField]
    private UILabel m_subTitleSubCountLabel;
    [SerializeField]
    private UILabel m_subCountLabel;
    /// <summary>
    /// Number of sub missions that are in progress or can be accepted. It is reset to 0 at the
    /// start of InitGuardianMission so repeated calls do not add up, and a value of 0 hides the
    /// sub-count row.
    /// </summary>
    private int m_subTotalCount = 0;

    /// <summary>
    /// Toggles the two containers in opposite directions so exactly one is visible. Both sprite
    /// names are set whatever isWin is, so each image already matches the chosen type.
    /// </summary>
    private void SetWinLoseTitle(bool isWin, WinLoseType winLoseType)
    {
        m_winImageContainer.SetActive(isWin);
        m_loseImageContainer.SetActive(!isWin);

        if (winLoseType == WinLoseType.Complete)
        {
            m_winStringImg.spriteName = "title_03";
            m_loseStringImg.spriteName = "title_04";
        }
        else if (winLoseType == WinLoseType.Success)
        {
            m_winStringImg.spriteName = "title_05";
            m_loseStringImg.spriteName = "title_04";
        }
        else if (winLoseType == WinLoseType.Victory)
        {
            m_winStringImg.spriteName = "title_01";
            m_loseStringImg.spriteName = "title_02";
        }
    }

    /// <summary>
    /// League PvP result: the title uses the Victory sprites. Old rank, new rank and score offset
    /// all go to the general area, which can show the rank change, and the chat is set to
    /// non-network channels.
    /// </summary>
    public void SetData(bool isWin, string result, int myLeagueRank, int oldRank, int newRank, long rankScoreOffset, int successiveWin, string time, int honorPoint, int currentLeagueClass, CreatureInfo enemyInfo)
    {
        SetWinLoseTitle(isWin, WinLoseType.Victory);

        m_battleResultGeneral.gameObject.SetActive(true);
        m_proofBattleResult.gameObject.SetActive(false);
        m_battleResultGeneral.SetDataLeague(isWin, myLeagueRank, newRank, oldRank, rankScoreOffset, time, honorPoint, successiveWin, currentLeagueClass, enemyInfo, OnExit);
        InitChat(false);
        // Schedules the treasure-chest popup m_time seconds after the result is filled. The same
        // call ends most of the other overloads.
        Invoke("ShowNewBox", m_time);
    }

    /// <summary>
    /// Infinity-tower result: shows tower level, floor, honor, a single reward and one inventory
    /// item in the general area, with non-network chat.
    /// </summary>
    public void SetData(bool isWin, int towerLevel, int floor, int honorPoint, GachaResult reward, string time, ServerLibrary.Packets.InventoryItem inventoryItems)
    {
        SetWinLoseTitle(isWin, WinLoseType.Success);

        m_battleResultGeneral.gameObject.SetActive(true);
        m_proofBattleResult.gameObject.SetActive(false);
        m_battleResultGeneral.SetInfinityData(towerLevel, floor, honorPoint, reward, time,
            inventoryItems != null ? inventoryItems : null);
        InitChat(false);
        Invoke("ShowNewBox", m_time);
    }

    /// <summary>
    /// Shows spent time, gold gained and one reward through SetDailyData, with non-network chat.
    /// </summary>
    public void SetData(bool isWin, string spendTime, int getGold, GachaResult reward)
    {
        SetWinLoseTitle(isWin, WinLoseType.Success);

        m_battleResultGeneral.gameObject.SetActive(true);
        m_proofBattleResult.gameObject.SetActive(false);
        m_battleResultGeneral.SetDailyData(isWin, spendTime, getGold, reward);
        InitChat(false);
        Invoke("ShowNewBox", m_time);
    }
    /// <summary>
    /// Abyss (defence) result. The rows of the general rank list receive RequestFriendInvitePacket
    /// so that each entry can send a friend invite. Chat is set to network channels because other
    /// players took part.
    /// </summary>
    public void SetData(bool isWin, string spendTime, long gold, int strategyPoint, int time, int hp, DefenceBattleRewardData[] datas
        , ServerLibrary.Packets.StackInventoryItem rewardRune)
    {
        m_battleResultGeneral.gameObject.SetActive(true);
        m_proofBattleResult.gameObject.SetActive(false);
        m_battleResultGeneral.SetAbyssData(isWin, spendTime, gold, strategyPoint, hp, rewardRune);

        m_Rank_General.gameObject.SetActive(true);
        m_Rank_General.SetAbyssRankList(datas, RequestFriendInvitePacket);

        SetWinLoseTitle(isWin, WinLoseType.Success);

        InitChat(true);
        Invoke("ShowNewBox", m_time);
    }

    /// <summary>
    /// Raid result. On a win it scans infos for the entry flagged IsMyself and converts its
    /// GachaResult for display; if several entries match, the last one wins. On a loss, or with no
    /// match, gachaData stays a fresh empty GachaData rather than null.
    /// </summary>
    public void SetData(bool isWin, string result, string spendTime, ServerLibrary.Packets.Level level, ServerLibrary.Packets.Exp totalExp,
        ServerLibrary.Packets.Gold totalGold, GachaResult[] gachaResults, MultiBattleRewardData[] infos, ServerLibrary.Packets.InventoryItem[] inventoryItems)
    {
        m_battleResultGeneral.gameObject.SetActive(true);
        m_proofBattleResult.gameObject.SetActive(false);
        SetWinLoseTitle(isWin, WinLoseType.Success);
        GachaData gachaData = new GachaData();
        if (isWin)
        {
            for (int i = 0; i < infos.Length; i++)
            {
                if (infos[i].IsMyself)
                {
                    gachaData = UIUnitConverter.ItemInfoToGachaRendererData(infos[i].GachaResult);
                }
            }
        }

        m_battleResultGeneral.SetDataRaid(isWin, spendTime, level, totalGold, gachaData, gachaResults, OnExit, inventoryItems);

        m_Rank_General.gameObject.SetActive(true);
        m_Rank_General.SetRaidRankList(infos, RequestFriendInvitePacket);
        InitChat(true);
        Invoke("ShowNewBox", m_time);

    }

    /// <summary>
    /// Looks up the current MapID in the elite raid MapIDs array and saves the index of the first
    /// match as LastEliteRaidClear. For example, with MapIDs [A, B, C] and the current map B it
    /// stores 1. With no match, the local data is neither changed nor saved.
    /// </summary>
    public void SetLocalDataEliteRaidWin()
    {
        for (int i = 0; i < Engine.Instance.ChallengeModeDataManager.EliteRaidInfoData.MapIDs.Length; i++)
        {
            if (Engine.Instance.MapID == Engine.Instance.ChallengeModeDataManager.EliteRaidInfoData.MapIDs[i])
            {
                LocalDataContainer.LastEliteRaidClear = i;
                LocalDataContainer.SaveData();
                break;
            }
        }
    }

    /// <summary>
    /// Elite raid result. Only a win shows the rank list, records the cleared map locally and looks
    /// up the player's reward. On a loss, gachaData stays null when it reaches SetDataEliteRaid.
    /// </summary>
    public void SetData(bool isWin, string result, string spendTime, ServerLibrary.Packets.Level level, ServerLibrary.Packets.Exp totalExp, ServerLibrary.Packets.Gold totalGold,
        GachaResult[] gachaResults, int score, int ranking, int totalRanking, MultiBattleRewardData[] infos, long[] scoreList, int[] contributionList, ServerLibrary.Packets.InventoryItem[] inventoryItems)
    {
        m_battleResultGeneral.gameObject.SetActive(true);
        m_proofBattleResult.gameObject.SetActive(false);
        SetWinLoseTitle(isWin, WinLoseType.Success);
        GachaData gachaData = null;
        if (isWin)
        {
            for (int i = 0; i < infos.Length; i++)
            {
                if (infos[i].IsMyself)
                {
                    gachaData = UIUnitConverter.ItemInfoToGachaRendererData(infos[i].GachaResult);
                }
            }
            m_Rank_EliteRaid.gameObject.SetActive(true);
            m_Rank_EliteRaid.SetRaidRankList(infos, RequestFriendInvitePacket);
            SetLocalDataEliteRaidWin();
        }
        m_battleResultGeneral.SetDataEliteRaid(isWin, spendTime, level, totalGold, gachaData, gachaResults,
            score, OnExit, inventoryItems);

        InitChat(true);
        Invoke("ShowNewBox", m_time);
    }
    /// <summary>
    /// Free-for-all result. The title is always shown as a win with the Complete sprites, because
    /// this overload has no win flag. The rank list is filled from AllScores with no friend-invite
    /// callback.
    /// </summary>
    public void SetData(
        MultiBattleResult brt, int KillCount, int MaxSerialKillCount, float RankScore,
        FreeForAllScore[] AllScores, int BaseHonorPoint, int BonusHonorPoint, int HonorPoint,
        int TotalUser, int TotalRanking)
    {
        m_battleResultGeneral.gameObject.SetActive(true);
        m_proofBattleResult.gameObject.SetActive(false);
        SetWinLoseTitle(true, WinLoseType.Complete);
        m_battleResultGeneral.SetFreeForAllData(
            KillCount,
            MaxSerialKillCount,
            RankScore,
            BaseHonorPoint,
            BonusHonorPoint,
            HonorPoint,
            TotalUser,
            TotalRanking,
            OnExit);

        m_Rank_FreeForAll.gameObject.SetActive(true);
        m_Rank_FreeForAll.SetFreeForAllRankList(AllScores);

        InitChat(false);
        Invoke("ShowNewBox", m_time);
    }

    /// <summary>
    /// Proof-tower result: hides the general area, uses the proof area and keeps isWin in m_isWin
    /// for the next-floor choice. A loss during auto-play shows a failure notice and stops
    /// auto-play. A win checks whether auto-play can go on, with a PVE ticket and no bag-space
    /// requirement. This overload does not schedule ShowNewBox.
    /// </summary>
    public void SetData(bool isWin, string spendTime, GachaResult[] gachaResults)
    {
        m_isWin = isWin;
        m_battleResultGeneral.gameObject.SetActive(false);
        m_proofBattleResult.gameObject.SetActive(true);
        SetWinLoseTitle(isWin, WinLoseType.Success);

        m_proofBattleResult.SetProofTowerAllData(isWin, Engine.Instance.PlayerInfo.CreatureName, Engine.Instance.PlayerInfo.Level, spendTime, gachaResults, OnExit);

        InitChat(false);

        if (!m_isWin)
        {
            if (Engine.Instance.AutoGameMode != AutoGameMode.None)
            {
                Engine.Instance.UIContainer.CreateNoticeDialog(
                    0,
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.LinkAutoPlayFailed),
                    null);

                StopAutoGame();
            }
        }
        else
        {
            InvalidateAutoGameMode(UserTicketType.PVE, 0);
        }
    }

    /// <summary>
    /// Decides whether auto-play goes on, doing nothing when it is already off. The checks run in
    /// order: map info must exist with enough tickets, then free bag slots (only when
    /// requireInventoryCount is not zero), then no expired items. The first failure shows the
    /// "continuous battle finished" notice with LocalDataContainer.BattleCount and stops auto-play;
    /// if every check passes, the exit is scheduled after 3 seconds.
    /// </summary>
    void InvalidateAutoGameMode(UserTicketType ticketType, int requireInventoryCount)
    {
        if (Engine.Instance.AutoGameMode == AutoGameMode.None)
        {
            return;
        }

        MapID mapId = Engine.Instance.MapID;

        MapTable.MapInfo mapInfo = MapTable.Get(mapId);

        // A map missing from MapTable is handled like a lack of tickets: auto-play ends.
        if (mapInfo == null || mapInfo.SpendTicket > Engine.Instance.TicketManager.GetUserTicketCount(ticketType))
        {
            Engine.Instance.UIContainer.CreateNoticeDialog(
                    0,
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.ContinuousBattleFinished, LocalDataContainer.BattleCount),
                    null);

            StopAutoGame();
            return;
        }

        if (requireInventoryCount != 0)
        {
            int totalInventoryCount = Engine.Instance.InventoryManager.TotalInventoryCount;
            int inventoryItemCount = Engine.Instance.InventoryManager.ItemCountInBag;

            // Free slots are the bag capacity minus the items held. For example, a capacity of 100
            // with 98 items leaves 2; with 3 required, 2 < 3 and auto-play stops.
            int restInventorySpace = totalInventoryCount - inventoryItemCount;

            if (restInventorySpace < requireInventoryCount)
            {
                Engine.Instance.UIContainer.CreateNoticeDialog(
                    0,
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.ContinuousBattleFinished, LocalDataContainer.BattleCount),
                    null);

                StopAutoGame();
                return;
            }
        }

        if (Assets.Script.Engine.Engine.Instance.InventoryManager.IsExistExpiredEquipItems() ||
        Assets.Script.Engine.Engine.Instance.InventoryManager.IsExistExpiredSocket() ||
        Assets.Script.Engine.Engine.Instance.InventoryManager.IsExistExpiredSealedBookSocket())
        {
            Engine.Instance.UIContainer.CreateNoticeDialog(
                    0,
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.ContinuousBattleFinished, LocalDataContainer.BattleCount),
                    null);
            StopAutoGame();
            return;
        }

        StartCoroutine(OnAutoPlayGame(3.0f, mapId, CombatTicketType.None, true));
    }

    /// <summary>
    /// Acts only while a mode is active, so a second call neither clears the mode again nor tries
    /// to destroy the progress dialog again.
    /// </summary>
    void StopAutoGame()
    {
        if (Engine.Instance.AutoGameMode != AutoGameMode.None)
        {
            Engine.Instance.AutoGameMode = AutoGameMode.None;
            Engine.Instance.UIContainer.AutoPlayProgressDialogDestroy();
        }
    }

    /// <summary>
    /// Adds up Time.deltaTime one frame at a time until delayTime is reached. If auto mode is
    /// switched off meanwhile (for example by StopAutoGame), the loop breaks with fTime still at or
    /// below delayTime, so the exit is not triggered. Only when the accumulated time is past the
    /// delay does it leave through OnExitToLobbyButtonClick, the same path as the manual button.
    /// </summary>
    IEnumerator OnAutoPlayGame(float delayTime, MapID mapId, CombatTicketType ticket = CombatTicketType.None, bool serverConnection = true)
    {
        float fTime = 0;

        while (fTime < delayTime)
        {
            if (Engine.Instance.AutoGameMode == AutoGameMode.None)
            {
                break;
            }

            fTime += Time.deltaTime;
            yield return null;
        }

        if (fTime > delayTime)
        {
            OnExitToLobbyButtonClick();
        }
    }

    /// <summary>
    /// Network games get the Combat channel and the others get Village. All, Whisper and Guild are
    /// present in both cases, always in the same order.
    /// </summary>
    private void InitChat(bool isNetworkGame)
    {
        ChatType[] chatTypes = null;
        if (isNetworkGame)
        {
            chatTypes = new ChatType[]
            {
                ChatType.All,
                ChatType.Combat,
                ChatType.Whisper,
                ChatType.Guild
            };
        }
        else
        {
            chatTypes = new ChatType[]
            {
                ChatType.All,
                ChatType.Village,
                ChatType.Whisper,
                ChatType.Guild
            };
        }

        Engine.Instance.UIContainer.InitChat(chatTypes);
    }

    /// <summary>
    /// Exploration result. The player's contribution is taken from the entry whose NetID matches
    /// the local player, or 0 when none matches. The rank list titles, the rank list and ShowNewBox
    /// are applied only on a win.
    /// </summary>
    public void SetData(bool isWin, string spendTime, long explorationPoint, int akkad, Level level, Exp totalExp, Gold gold, Gem gem,
        int honor, ExplorationBattleRewardData[] datas, GachaResult[] gachaResults, int mvpAkkad)
    {
        m_battleResultGeneral.gameObject.SetActive(true);
        m_proofBattleResult.gameObject.SetActive(false);
        SetWinLoseTitle(isWin, WinLoseType.Complete);
        long currentContribute = 0;
        for (int i = 0; i < datas.Length; i++)
        {
            if (Engine.Instance.PlayerInfo.NetID == datas[i].NetID)
            {
                currentContribute = datas[i].CurrentContribution;
            }
        }
        m_battleResultGeneral.SetExplorationAllData(isWin, spendTime, explorationPoint, akkad, level, totalExp, gold, gem, honor, gachaResults, mvpAkkad, currentContribute, OnExit);

        if (isWin)
        {
            m_Rank_Exploration.gameObject.SetActive(true);
            string[] titleStrings = { UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationRankLabel), UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationCharIDLabel), UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationScore) };
            m_Rank_Exploration.SetTitle(titleStrings);
            m_Rank_Exploration.SetExplorationRankList(datas);
            
            Invoke("ShowNewBox", m_time);
        }


    }

    /// <summary>
    /// For league PvP it resets the village dialog opener to the None type before leaving. OnExit
    /// runs only if a handler has been assigned.
    /// </summary>
    public void OnButtonClick()
    {
        if (Engine.Instance.CombatType == CombatType.PvPLeague)
        {
            Engine.Instance.villageDialogOpener = new global::DialogOpener.DialogOpenerReserveInfo(global::DialogOpener.DialogOpenerType.None);
        }

        if (OnExit != null)
        {
            OnExit();
        }
    }

    public void OnExitToLobbyButtonClick()
    {
        MissionUpdate();
    }

    /// <summary>
    /// Sends a mission status update request as a coroutine. Navigation happens only in
    /// MissionUpdateRecieve after the server confirms, so missions are synced before the scene
    /// changes.
    /// </summary>
    private void MissionUpdate()
    {
        MissionStatusUpdateRequestPacket packet = new MissionStatusUpdateRequestPacket();
        PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket> pb = new PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket>(packet);
        StartCoroutine(pb.Go(this, MissionUpdateRecieve));
    }

    /// <summary>
    /// Merges the updated missions into MissionTable first, then chooses the next screen from the
    /// current CombatType. Each listed type opens its own selection dialog, AsyncBattle starts a
    /// rematch, and any other type falls back to OnExit.
    /// </summary>
    void MissionUpdateRecieve(MissionStatusUpdateConfirmPacket packet)
    {
        MissionSyncData[] missionUpdated = packet.UpdatedMissions;
        ServerLibrary.Packets.MissionTable.AppendOrRefreshSyncData(missionUpdated);

        Assets.Script.Engine.Engine engine = (Assets.Script.Engine.Engine)Engine.Instance;

        if (engine.CombatType == CombatType.Defence)
        {
            m_selectDungeon.OnAbyssDungeonInfoDialog(engine.MapID);
        }
        else if (engine.CombatType == CombatType.WeekdayDungeon)
        {
            m_selectDungeon.OnWeekDayDungeon();
        }
        else if (engine.CombatType == CombatType.InfinityTower)
        {
            m_selectDungeon.OnInfinityTowerChoice();
        }
        else if (engine.CombatType == CombatType.PvPLeague)
        {
            m_selectDungeon.OnPvpLeage();
        }
        else if (engine.CombatType == CombatType.EliteRaid)
        {
            m_selectDungeon.OnEliteRaid();
        }
        else if (engine.CombatType == CombatType.Exploration)
        {
            m_selectDungeon.OnExploration();
        }
        else if (engine.CombatType == CombatType.FreeForAll)
        {
            m_selectDungeon.OnFreeForAll();
        }
        else if (Assets.Script.Engine.Engine.Instance.CombatType == CombatType.ProofTower)
        {
            // The proof-tower dialog receives the raw value of the current map ID.
            m_selectDungeon.OnProofTower(Engine.Instance.MapID.RawValue);
        }
        else if (engine.CombatType == CombatType.AsyncBattle)
        {
            // The rematch reuses the stored opponent's UserID and ClassID. OnConfirmAsyncBattle
            // then overwrites that stored info with the server's reply.
            CreatureInfo info = engine.AsyncBattleOpponentCreatureInfo;
            RequestAsyncBattle(info.UserID, new ClassID(info.ClassID));
        }
        else if (OnExit != null)
        {
            OnExit();
        }
    }

    public void OnBlackMarketButton()
    {
        Engine.Instance.UIContainer.CreateShopDialog(ShopType.BlackMarket, 0, null);
    }

    /// <summary>
    /// The floor offset is the current raw map ID minus the configured start ID. A win moves one
    /// map up while the offset is below the maximum, and a loss moves one map down while it is
    /// above 0. For example, with start 100, max 10 and current 103, the offset is 3: a win loads
    /// 104 and a loss loads 102, while at offset 10 a win loads nothing.
    /// </summary>
    public void OnProofTowerNextMapSelect()
    {
        int startMapID = LocalFormulaTable.Get(LocalFormulaDataTitle.ProofTowerStartMapID).Value;
        int maxFloor = LocalFormulaTable.Get(LocalFormulaDataTitle.ProofTowerMaxFloorCount).Value;
        int diff = Engine.Instance.MapID.RawValue - startMapID;
        if (m_isWin)
        {
            if (diff < maxFloor)
            {
                int nextMapID = Engine.Instance.MapID.RawValue + 1;
                Engine.Instance.LoadCombatLevel(new MapID(nextMapID));
            }
        }
        else
        {
            if (diff > 0)
            {
                int nextMapID = Engine.Instance.MapID.RawValue - 1;
                Engine.Instance.LoadCombatLevel(new MapID(nextMapID));
            }
        }
    }

    /// <summary>
    /// Passed to the rank lists as the callback for a row's invite action. It starts the request as
    /// a coroutine on this component.
    /// </summary>
    private void RequestFriendInvitePacket(int listIndex, UserID uid)
    {
        StartCoroutine(RequestFriendInvitePacketCo(listIndex, uid));
    }

    /// <summary>
    /// Does nothing for an invalid user and stops silently if the server reply is not a success. On
    /// success it removes the user from the random list, adds the server-returned friend info to
    /// the invited list, and then shows a confirmation notice.
    /// </summary>
    private IEnumerator RequestFriendInvitePacketCo(int listIndex, UserID uid)
    {
        if (uid == UserID.Invalid)
        {
            yield break;
        }

        FriendInviteRequestPacket packet = new FriendInviteRequestPacket()
        {
            InviteUserID = uid,
        };

        PacketBoomerangForGameServer<FriendInviteRequestPacket, FriendInviteConfirmPacket> boomerang =
                new PacketBoomerangForGameServer<FriendInviteRequestPacket, FriendInviteConfirmPacket>(packet);

        yield return StartCoroutine(boomerang.Go(this));

        if (boomerang.Result != PacketBoomerangResult.Success)
        {
            yield break;
        }

        // The wrapper given to Remove carries only the UserID; every other FriendInfo field is
        // left at its default.
        FriendInfo target = new FriendInfo();
        target.UserID = uid;

        Engine.Instance.FriendsManager.Remove(FriendListType.RandomList, new WarppedFriendInfo(target));
        Engine.Instance.FriendsManager.Add(FriendListType.InvitedFriendList, new WarppedFriendInfo(boomerang.receivedPacket.FriendInfo));

        UIContainer container = Engine.Instance.UIContainer;

        container.CreateNoticeDialog(
                0,
                UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.SendFriendRequestInResultScene),
                null);
    }

    /// <summary>
    /// Builds the request for the shared PvP map, with the opponent's class. The confirmed reply
    /// loads the level as AsyncBattle, so leaving that battle's result screen requests a rematch
    /// with the same opponent again.
    /// </summary>
    public void RequestAsyncBattle(UserID friendUserID, ClassID classID)
    {
        AsyncBattleRequestPacket packet = new AsyncBattleRequestPacket(friendUserID, Engine.pvpMapID, classID);
        PacketBoomerangForGameServer<AsyncBattleRequestPacket, AsyncBattleConfirmPacket> pb =
                            new PacketBoomerangForGameServer<AsyncBattleRequestPacket, AsyncBattleConfirmPacket>(packet);
        StartCoroutine(pb.Go(this, OnConfirmAsyncBattle));
    }

    private void OnConfirmAsyncBattle(AsyncBattleConfirmPacket packet)
    {
        Engine.Instance.AsyncBattleOpponentCreatureInfo = packet.CreatureInfo;
        Engine.Instance.LoadPvpLevel(
            Engine.pvpMapID,
            ServerLibrary.Packets.UserID.Invalid,
            -1, false,
            CombatType.AsyncBattle);
    }
    /// <summary>
    /// Copies the table into a list, gathers the completed main missions in table order and counts
    /// the open sub missions. With no completed main mission, the first mission in the table is
    /// shown. Otherwise the last completed main mission is followed through Next_ID: -1 hides the
    /// panel, and a matching main mission is shown if it is still unfinished or in progress. If no
    /// match qualifies, the panel's active state is left as it was.
    /// </summary>
    public void InitGuardianMission()
    {
        m_subTotalCount = 0;
        m_totalGuardianMissionInfos = MissionTable.GetGuardianMissionInfos();

        List<GuardianMissionTableInfo> chkMissionInfo = new List<GuardianMissionTableInfo>();
        for (int i = 0; i < m_totalGuardianMissionInfos.Length; ++i)
        {
            chkMissionInfo.Add(m_totalGuardianMissionInfos[i]);
        }

        List<GuardianMissionTableInfo> clearMissionInfo = new List<GuardianMissionTableInfo>();
        for (int i = 0; i < chkMissionInfo.Count; i++)
        {
            if (chkMissionInfo[i].GuardianMissionType == GuardianMission_Type.Main)
            {
                if (chkMissionInfo[i].QuestState == (int)GuardianMissionClearQuestStateType.QUEST_COMPLETE)
                {
                    clearMissionInfo.Add(chkMissionInfo[i]);
                }
            }

            if (chkMissionInfo[i].GuardianMissionType == GuardianMission_Type.Sub)
            {
                if (chkMissionInfo[i].QuestState == (int)GuardianMissionClearQuestStateType.IN_PROGRESS ||
                    chkMissionInfo[i].QuestState == (int)GuardianMissionClearQuestStateType.CAN_ACCEPT)
                {
                    m_subTotalCount += 1;
                }
            }
        }


        if (clearMissionInfo.Count == 0)
        {
            clearMissionInfo.Add(chkMissionInfo[0]);
            m_guardianMissionObject.gameObject.SetActive(true);
            m_slectGuardianMissionInfo = chkMissionInfo[0];
            OnSetGuardianMissionData(m_slectGuardianMissionInfo);
        }
        else
        {   // Next_ID of -1 marks the last mission
            if (clearMissionInfo[clearMissionInfo.Count - 1].Next_ID == -1)
            {
                m_guardianMissionObject.gameObject.SetActive(false);
                return;
            }

            for (int i = 0; i < chkMissionInfo.Count; i++)
            {
                if (chkMissionInfo[i].GuardianMissionType == GuardianMission_Type.Main &&
                    clearMissionInfo[clearMissionInfo.Count - 1].Next_ID == chkMissionInfo[i].ID)
                {
                    // A mission counts as unfinished when NowCount differs from Repeat_Count, for
                    // example 2 of 5, or when its state is in progress or can accept.
                    if (chkMissionInfo[i].Repeat_Count != chkMissionInfo[i].NowCount
                        || chkMissionInfo[i].QuestState == (int)GuardianMissionClearQuestStateType.IN_PROGRESS
                        || chkMissionInfo[i].QuestState == (int)GuardianMissionClearQuestStateType.CAN_ACCEPT)
                    {
                        m_guardianMissionObject.gameObject.SetActive(true);
                        m_slectGuardianMissionInfo = chkMissionInfo[i];
                        OnSetGuardianMissionData(m_slectGuardianMissionInfo);
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Invokes the combat HUD's inventory delegate with null, and only if something is subscribed
    /// to it.
    /// </summary>
    private void OnOpenInventory()
    {
        if (Engine.Instance.UIContainer.CombatHUDScene.OnOpenInventory != null)
        {
            Engine.Instance.UIContainer.CombatHUDScene.OnOpenInventory(null);
        }
    }
    /// <summary>
    /// The count line is the prefix string followed by AimDesc and the progress in parentheses, for
    /// example "(2/5)" for NowCount 2 and Repeat_Count 5. The sub-mission row depends on
    /// m_subTotalCount, so InitGuardianMission's count must be done before this call.
    /// </summary>
    public void OnSetGuardianMissionData(GuardianMissionTableInfo info)
    {
        m_selectMissionTitleLabel.text = info.TypeText;
        m_selectMissionMissionLabel.text = info.MissionName;

        m_selectMissionCountLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuardianMission04) + info.AimDesc + "(" +
            info.NowCount + "/" + info.Repeat_Count + ")";

        if (m_subTotalCount == 0)
        {
            m_subCountObj.gameObject.SetActive(false);
        }
        else
        {
            m_subCountObj.gameObject.SetActive(true);
            m_subTitleSubCountLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuardianSubMissionCount01);
            m_subCountLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuardianSubMissionCount02, m_subTotalCount);
        }
    }

    /// <summary>
    /// Maps the selected mission's move type to a dialog. None and ToKingdom do nothing, every
    /// challenge variant opens the same game-mode dialog, and ToMap and ToMapID both open the world
    /// map. ToGuild opens the guild main dialog when the player's guild ID is valid and the guild
    /// list otherwise.
    /// </summary>
    public void OnGuardianMissionMoveButton()
    {
        if (m_slectGuardianMissionInfo == null)
        {
            return;
        }

        switch (m_slectGuardianMissionInfo.AutoMoveType)
        {
            case AutoMoveType.None:
                {

                }
                break;
            case AutoMoveType.ToBag:
                {
                    OnOpenInventory();
                }
                break;
            case AutoMoveType.ToShop:
                {
                    Engine.Instance.UIContainer.CreateShopDialog();
                }
                break;
            case AutoMoveType.ToSkill:
                {
                    Engine.Instance.UIContainer.CreateSkillDialog();
                }
                break;
            case AutoMoveType.ToForge:
                {
                    Engine.Instance.UIContainer.CreateMakingDialog();
                }
                break;
            case AutoMoveType.ToKingdom:
                {

                }
                break;
            case AutoMoveType.ToDispatch:
                {
                    Engine.Instance.UIContainer.CreateDispatchDialog();
                }
                break;
            case AutoMoveType.ToGuild:
                {
                    var guildInfo = Engine.Instance.GuildManager.myGuildInfo;
                    if (guildInfo.GuildID.RawValue != GuildID.Invalid.RawValue)
                    {
                        Engine.Instance.UIContainer.CreateGuildMainDialog();
                    }
                    else
                    {
                        Engine.Instance.UIContainer.CreateGuildListDialog();
                    }
                }
                break;
            case AutoMoveType.ToChallenge:
            case AutoMoveType.ToChallenge_Explore:
            case AutoMoveType.ToChallenge_InfinityTower:
            case AutoMoveType.ToChallenge_FreeForAll:
            case AutoMoveType.ToChallenge_Abyss:
            case AutoMoveType.ToChallenge_ProofTower:
            case AutoMoveType.ToChallenge_WeekDungeon:
            case AutoMoveType.ToChallenge_Raid:
            case AutoMoveType.ToChallenge_PVP:
                {
                    Engine.Instance.UIContainer.CreateGameModeDialog(null);
                }
                break;
            case AutoMoveType.ToMap:
                {
                    Engine.Instance.UIContainer.CreateWorldmapDialogSwitchingType();
                }
                break;
            case AutoMoveType.ToMapID:
                {
                    Engine.Instance.UIContainer.CreateWorldmapDialogSwitchingType();
                }
                break;
            default: break;
        }
    }
    /// <summary>
    /// The button's world x is multiplied by the screen's height/width ratio and then by half the
    /// UIRoot manual width; y is multiplied by half the manual height. For example, on 1920x1080
    /// the ratio is 0.5625, so x 0.8 becomes 0.45, and with a manual width of 1280 the result is
    /// 640 * 0.45 = 288. The created renderer is kept in m_tooltip so the release handler can close
    /// it.
    /// </summary>
    public void OnButtonPress(GameObject target)
    {
        Vector3 pos = target.transform.position;
        float xPos = target.transform.position.x * ((float)(UICameraSingleton.Camera.pixelHeight / (float)UICameraSingleton.Camera.pixelWidth));
        int CanvasSizeX = Assets.Script.Engine.Engine.Instance.UIRoot.GetComponent<UIRoot>().manualWidth / 2;
        int CanvasSizeY = Assets.Script.Engine.Engine.Instance.UIRoot.GetComponent<UIRoot>().manualHeight / 2;

        string tooltipMessage = m_slectGuardianMissionInfo.HelpDesc;
        m_tooltip = Engine.Instance.UIContainer.CreateTooltipRenderer(tooltipMessage, (int)(CanvasSizeX * xPos), (int)(CanvasSizeY * pos.y), false);
    }

    /// <summary>
    /// Release closes the tooltip only when one exists, so a release without a prior press does
    /// nothing.
    /// </summary>
    public void OnButtonRelease(GameObject target)
    {
        if (m_tooltip == null)
            return;
        m_tooltip.DisposeDialog();
    }
}
