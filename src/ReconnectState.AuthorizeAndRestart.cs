/*
 * Two reconnect states for a reconnect sequence driven through IReconnectState. One forces a
 * disconnect with a restart message and then never finishes. The other re-authorizes the saved
 * user over an injected network connection. On success it swaps that connection into the engine
 * and reloads the client's cached data from the server's ReconnectInfo. Progress goes back to the
 * caller through resultCallback: KeepGoing when play can continue in place, Abort when the player
 * is sent to a peaceful level or authorization fails.
 */
using System;
using System.Collections;
using ServerLibrary;
using ServerLibrary.Packets;
using Assets.Script;
using Assets.Script.Common;

/// <summary>
/// State that ends the session: it shows the restart message through the owner and then parks.
/// </summary>
internal class WaitAndRestartGameState : IReconnectState
{
    readonly ServerConnectorScript m_owner;

    public WaitAndRestartGameState(ServerConnectorScript owner) { m_owner = owner; }

    /// <summary>
    /// After the forced disconnect the loop yields null every frame forever, so this coroutine
    /// never completes and resultCallback is never invoked.
    /// </summary>
    public IEnumerator Process(Action<ProgressResult> resultCallback)
    {
        var msg = UIStringDatas.GetStringData(UIStringDatas.StringData.DisconnectNetworkAndRestart);
        m_owner.ForceDisconnectServerWithMessage(msg);

        while (true)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Process never returns, so the next state is not expected to be asked for; any call throws
    /// NotSupportedException.
    /// </summary>
    public IReconnectState GetNextState()
    {
        throw new NotSupportedException();
    }
}

/// <summary>
/// State that re-authorizes the user who logged in earlier, using the login confirm packet's user
/// ID and InstantKey.
/// </summary>
internal class ReconnectAuthorizeState : IReconnectState
{
    readonly ServerConnectorScript m_owner;
    readonly LoginConfirmPacket m_loginConfirmPacket;
    readonly ClientNetwork m_network;
    /// <summary>
    /// The network passed in is the connection used for the request and later installed on the
    /// engine, kept apart from the owner's own Network.
    /// </summary>
    public ReconnectAuthorizeState(ServerConnectorScript owner, LoginConfirmPacket loginConfirmPacket, ClientNetwork network)
    {
        m_owner = owner;
        m_loginConfirmPacket = loginConfirmPacket;
        m_network = network;   // ServerConnectorScript의 Network의 접속을 주입한다.
    }

    public IEnumerator Process(Action<ProgressResult> resultCallback)
    {
        // -1 is sent as the tutorial index when no TutorialGuideManager exists.
        int tutorialindex = -1;
        if (Assets.Script.Engine.Engine.Instance.TutorialGuideManager != null)
            tutorialindex = Assets.Script.Engine.Engine.Instance.TutorialGuideManager.TutorialIndex;
            
        var sendPacket = new ReconnectAuthorizeRequestPacket(m_loginConfirmPacket.UserID, m_loginConfirmPacket.InstantKey, tutorialindex);
        // The boomerang sends the request and waits for the matching confirm packet; the three
        // localized strings are handed to it for its failure cases.
        var boomerang = new PacketBoomerangForSocket<ReconnectAuthorizeRequestPacket, ReconnectAuthorizeConfirmPacket>(
                    m_network,
                    sendPacket,
                    UIStringDatas.GetStringData(UIStringDatas.StringData.ErrorGameServerConnection),  // 서버 접속 오류
                    UIStringDatas.GetStringData(UIStringDatas.StringData.ErrorGameServerConfirm),     // 서버 접속 확인 필요
                    UIStringDatas.GetStringData(UIStringDatas.StringData.ErrorGameServerAuthorize));  // 서버 접속 인증 필요

        // The engine's data is refreshed before the combat-level branch, so it is updated
        // whichever result is reported.
        var onReceive = new Action<ReconnectAuthorizeConfirmPacket>((p) =>
        {
            // 네트워크를 대체한다.

            Assets.Script.Engine.Engine.Instance.Network = m_network;  // m_owner.Network을 변경하면 안됨.

            RefreshDataInfo(p.ReconnectInfo);

            // Combat 모드에서 마을로 가야 하는지.

            // 지역에 따라 다르게 분기 해야 함.
            if (Assets.Script.Engine.Engine.Instance.IsCombatLevel)
            {
                UnityEngine.Debug.LogFormat("ReconnectAuthorizeConfirmPacket:{0}", p.ReconnectInfo.IsVillage);
                // Only in a combat level does IsVillage matter: Abort is reported first, then auto
                // play is stopped and a peaceful level is loaded with the second argument true.
                if(p.ReconnectInfo.IsVillage)
                {
                    if (resultCallback != null)
                        resultCallback(ProgressResult.Abort);

                    ResetAutoGameMode(Assets.Script.Engine.Engine.Instance);
                    
                    // The peaceful level depends on LocalDataContainer.IsVillageState:
                    // "SceneVillage_R" when true, "Campfire_Map_R" otherwise.
                    if (LocalDataContainer.IsVillageState == true)
                        Assets.Script.Engine.Engine.Instance.LoadPeaceLevel("SceneVillage_R", true);
                    else
                        Assets.Script.Engine.Engine.Instance.LoadPeaceLevel("Campfire_Map_R", true);
                }
                else
                {
                    if (resultCallback != null)
                        resultCallback(ProgressResult.KeepGoing);
                }
            }
            else
            {
                // Outside a combat level the reconnect always continues, whatever IsVillage says.
                if (resultCallback != null)
                    resultCallback(ProgressResult.KeepGoing);
            }
        });

        // Any boomerang failure aborts the sequence and force-disconnects with the restart
        // message.
        var onFail = new Action<PacketBoomerangResult, string>((failResult, errorMsg) =>
        {
            if (resultCallback != null)
                resultCallback(ProgressResult.Abort);

            var msg = UIStringDatas.GetStringData(UIStringDatas.StringData.DisconnectNetworkAndRestart);
            // A non-empty errorMsg is put directly in front of the restart text with no separator;
            // null or empty leaves the restart text alone.
            if (!String.IsNullOrEmpty(errorMsg))
                msg = errorMsg + msg;

            m_owner.ForceDisconnectServerWithMessage(msg);
        });

        // The state's coroutine lasts until the boomerang coroutine, started on the owner,
        // finishes.
        yield return m_owner.StartCoroutine(boomerang.Go(onReceive, true, onFail));
    }

    /// <summary>
    /// Overwrites the engine's cached player data with the server snapshot; lists are cleared
    /// before refilling so entries from before the disconnect do not survive.
    /// </summary>
    static void RefreshDataInfo(ReconnectInfo reconnectInfo)
    {
        var engine = Assets.Script.Engine.Engine.Instance;

        engine.ShopDataManager.ProcessPacketShopProductStateInfos(reconnectInfo.ShopProductOpenInfos);

        engine.MailBoxManager.Clear();
        engine.MailBoxManager.Refresh(reconnectInfo.MailBoxInfos);
        
        engine.FriendsManager.Clear(FriendListType.FriendList);
        engine.FriendsManager.Clear(FriendListType.RequestFriendList);
        engine.FriendsManager.Clear(FriendListType.InvitedFriendList);
        
        engine.FriendsManager.AddList(FriendListType.FriendList, reconnectInfo.ToFriendInfos);
        engine.FriendsManager.AddList(FriendListType.RequestFriendList, reconnectInfo.RequestFriendInfos);
        engine.FriendsManager.AddList(FriendListType.InvitedFriendList, reconnectInfo.InvitedFriendInfos);

        engine.TimeOptionManager.ReplaceAll(reconnectInfo.TimeOptionInfos);

        // 길드 정보
        engine.GuildManager.SetMyGuildId(reconnectInfo.GuildID);
        // A rejoin wait is set only when the player has no guild and the server reports a nonzero
        // number of seconds left.
        if (reconnectInfo.GuildID == GuildID.Invalid && reconnectInfo.GuildLeaveRemainSec != 0)
            engine.GuildManager.SetReleaseTimeForJoiningGuild(reconnectInfo.GuildLeaveRemainSec);

        engine.EventInfoManager.ReplaceAll(reconnectInfo.EventInfos);

        #region 인벤토리 처리
        
        // Clearing first means the packet's items and stacks become the whole inventory;
        // FirstAddedItemFlag is then set false after both adds.
        engine.InventoryManager.Clear();
        
        engine.InventoryManager.AddOrAppendItem(reconnectInfo.InventoryItems, false, true, true);
        engine.InventoryManager.AddStackItem(reconnectInfo.StackInventoryItems);

        engine.InventoryManager.FirstAddedItemFlag = false;
        
        engine.InventoryManager.CurrentSP = reconnectInfo.SP;
        engine.InventoryManager.PurchaseSP = reconnectInfo.PurchaseSP;
        // The base inventory size comes from the formula table, not the packet; expansions are
        // counted separately.
        engine.InventoryManager.InventoryCount = FormulaTable.Get(FormulaDataTitle.Default_Inventory_Count).Value; // 인벤토리 갯수
        engine.InventoryManager.InventoryExpansionCount = reconnectInfo.ExpansionCount;  // 인벤토리확장 갯수
        engine.InventoryManager.PetExtentionCount = reconnectInfo.PetExpansionCount;    // 펫 확장 갯수
        engine.InventoryManager.EquipPotionItem = reconnectInfo.EquipStackItem;   // 장비 할당된 poyion 갯수
        
        // 전에 착용중인 Better 장비를 폐기함
        engine.InventoryManager.BetterEquipedItemClear();
        
        #endregion // 인벤토리 처리
        
        #region 스킬 잠금 정보 처리

        engine.SkillGrownLockManager.Init(reconnectInfo.SkillGrownLockIDs);
        
        #endregion // 스킬 잠금 정보 처리
        
        
        
        #region 전투입장권 정보 처리

        engine.TicketManager.Clear();
        // 전투입장권 개체 정보
        engine.TicketManager.Set(reconnectInfo.TicketInfos);
        // 유저의 전투입장권 정보
        engine.TicketManager.Set(reconnectInfo.UserTicketInfos);
        
        #endregion // 전투입장권 정보 처리

        #region 지역별 보스 처치 정보 처리

        engine.MapClearInfos = reconnectInfo.MapClearInfos;
        
        #endregion // 지역별 보스 처치 정보 처리

        #region 월드맵 마지막 선택 상태를 처리하는 부분

        // The current world map selection is copied before SetWorldMapCategory is called for each
        // display type from 0 to COUNT-1, and restored afterwards so the player's last selection
        // is kept.
        var savedShowType = new WorldMapCategorySelector.WorldMapData(WorldMapCategorySelector.NowShowType.MapDisplayType,
            WorldMapCategorySelector.NowShowType.StartIndex, WorldMapCategorySelector.NowShowType.EndIndex,
            WorldMapCategorySelector.NowShowType.CategoryLevelLimit,
            WorldMapCategorySelector.NowShowType.MapInfoKey.Category, WorldMapCategorySelector.NowShowType.MapInfoKey.MapLevel);

        for (int i = 0; i < (int)WorldMapDisplayType.COUNT; ++i)
        {
            WorldMapCategorySelector.SetWorldMapCategory((WorldMapDisplayType) i);
        }
        WorldMapCategorySelector.NowShowType = savedShowType;

        #endregion  // 월드맵 마지막 선택 상태를 처리하는 부분
        
        #region 영역 정보를 갱신

        // 현재 영역의 정보를 갱신
        engine.RegionID = reconnectInfo.RegionID;

        #endregion // 영역 정보를 갱신
        
        // 인벤토리 확장 주머니 개수 설정
        engine.InventoryManager.InventoryExpansionCount = reconnectInfo.ExpansionCount;
        // 펫 틀니 개수 설정
        engine.InventoryManager.PetExtentionCount = reconnectInfo.PetExpansionCount;    // 펫 확장 갯수
        // 장비중인 poyion 갯수
        engine.InventoryManager.EquipPotionItem = reconnectInfo.EquipStackItem;   // 장비 할당된 poyion 갯수
        // EquipSpecialPotionItem is set only here, from EquipStackItem2; the other three values
        // match the ones assigned in the inventory block.
        engine.InventoryManager.EquipSpecialPotionItem = reconnectInfo.EquipStackItem2;   // 장비 할당된 poyion 갯수

        engine.RestManager.RestTime = reconnectInfo.RestSeconds;
        engine.EarnedTitles = reconnectInfo.EarnedTitles;

        engine.RoyalRankExp = reconnectInfo.RoyalRankExp;
        engine.RoyalRankSkillIndex = reconnectInfo.RoyalRankSkillIndex;
        
        engine.InfinityTowerInfos = reconnectInfo.InfinityTowerAdvancedStartAvailableInfos;

        //튜토리얼 정보
        if (engine.TutorialGuideManager != null)
            engine.TutorialGuideManager.Init(reconnectInfo.TutorialSequence);
        
        // The accrued time goes to Util, and the highest reward step already received is stored on
        // the engine.
        Util.SetAccrueTime(reconnectInfo.AccrueInfo._AccrueSec);
        Assets.Script.Engine.Engine.Instance.AccrueTimeRewardStep = reconnectInfo.AccrueInfo._MaxReceivedReward;
    }

    /// <summary>
    /// Does nothing unless auto play is active; otherwise turns it off, removes its progress dialog
    /// and shows a confirm-only notice with a null callback.
    /// </summary>
    static void ResetAutoGameMode(Assets.Script.Common.IEngine engine)
    {
        if (engine.AutoGameMode != AutoGameMode.None)
        {
            engine.AutoGameMode = AutoGameMode.None;

            engine.UIContainer.AutoPlayProgressDialogDestroy();

            engine.UIContainer.CreateNoticeDialog(
                ConfirmButtonDialog.ButtonType.OnlyConfirm, 
                UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.AutoPlayEndNetworkFailed),
                null);
        }
    }

    /// <summary>
    /// Returns null as the next state once authorization has been processed.
    /// </summary>
    public IReconnectState GetNextState()
    {
        return null;
    }
}
