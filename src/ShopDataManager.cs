/*
 * Keeps the client's shop catalogue and decides what the shop screens show. It holds normal, guild
 * and black-market items in separate lists, tab names per shop, per-product purchase and open
 * states keyed by shop table ID, and static mileage values. Results from the server flow in
 * through ProcessShopResultProduct, ProcessPacketShopProductStateInfos and event handling, and
 * list queries then filter the stored items by tab, display flags, product state, player level and
 * linked products. Growth-package and popup helpers combine those states with mission progress and
 * local saved data. A static CSV-backed table supplies costume reward groups, and a small wrapper
 * pairs each shop item with UI button flags.
 */
using System;
using ServerLibrary.Packets;
using System.IO;
using System.Collections.Generic;
using Assets.Script.Common;

/// <summary>
/// ShopData Manager
/// </summary>
public class ShopDataManager
{
    /// <summary>
    /// Tab names for the normal shop, indexed by tab group; null until SetTabGroup runs for the
    /// normal type, and GetFreeItemTabGroups and GetNormalTabGroup read its Length, so that call
    /// must come first.
    /// </summary>
    private  static string[] m_shopTabInfos                                                                          /// 탭 목록
        = null;

    private static string[] m_guildShopTabInfos = null;

    private static string[] m_blackMarketShopTabInfos = null;

    /// <summary>
    /// Holds every normal-shop item, including tab 6; the iOS review filter is applied on read by
    /// GetNormalWrappedShopInfos, not on insert.
    /// </summary>
    private readonly List<WrapShopItemInfo> m_shopItemInfos = new List<WrapShopItemInfo>();                         /// 시장 아이템 정보

    private readonly List<WrapShopItemInfo> m_guildShopItemInfos = new List<WrapShopItemInfo>();

    private readonly List<WrapShopItemInfo> m_blackMarketShopItemInfos = new List<WrapShopItemInfo>();

    /// <summary>
    /// Latest known state per shop table ID; remaining-second fields are stored as absolute Unix
    /// times once they pass through ProcessPacketShopProductStateInfos.
    /// </summary>
    private readonly Dictionary<int /* shopTableId */, ShopProductStateInfo> m_shopProductStateInfo     = new Dictionary<int, ShopProductStateInfo>();

    public const int GEM_28DAYS_SHOP_TABLE_ID = 7000001;

    // 성장 패키지 팝업 재생성
    public const int GROWTH_PACKAGE_SPECIAL_1_SHOP_TABLE_ID = 1000004;
    public const int GROWTH_PACKAGE_SPECIAL_2_SHOP_TABLE_ID = 1000005;
    /// <summary>
    /// Level window bounds: special package 1 shows for levels 10 to 45, special package 2 from
    /// level 46 up.
    /// </summary>
    public static int GROWTH_PACKAGE_1_REQUIRE_LEVEL = 10;
    public static int GROWTH_PACKAGE_2_REQUIRE_LEVEL = 46;

    public const int GROWTH_PACKAGE_SPECIAL_1_MISSION_ID = 12013;
    public const int GROWTH_PACKAGE_SPECIAL_2_MISSION_ID = 12025;
    public const int GROWTH_PACKAGE_BASE_MISSIONID = 17001;

    /// <summary>
    /// Shop item IDs whose popup has already been shown, kept without duplicates until
    /// IsShowPopupStoreListRefresh clears them.
    /// </summary>
    private List<int> shownPopupStoreItemIds = new List<int>();
    private List<int> shownMiltipleCRMStoreIds = new List<int>();

    #region ShopProcess General
    /// <summary>
    /// Applies a purchase result to the other managers; the four currency balances are always
    /// overwritten with the server values, while the remaining updates run only when their field
    /// carries data.
    /// </summary>
    public static void ProcessShopResultProduct(ShopResultProduct resultProduct,ShopType shopType = ShopType.Normal)
    {
        Assets.Script.Engine.Engine.Instance.InventoryManager.CurrentGold = resultProduct.Gold;
        Assets.Script.Engine.Engine.Instance.InventoryManager.CurrentGem = resultProduct.Gem;
        Assets.Script.Engine.Engine.Instance.InventoryManager.CurrentHonor = resultProduct.HonorPoint;
        Assets.Script.Engine.Engine.Instance.InventoryManager.CurrentAkkad = resultProduct.Akkad;

        // A negative guild point, or any non-guild shop, leaves the guild total untouched.
        if(shopType == ShopType.Guild && resultProduct.GuildPoint >= 0)
        {
            Assets.Script.Engine.Engine.Instance.GuildManager.UpdateMyGuildPoint(resultProduct.GuildPoint);
        }

        if (resultProduct.MailBoxInfos.Length > 0)
        {
            Assets.Script.Engine.Engine.Instance.MailBoxManager.Refresh(resultProduct.MailBoxInfos);
        }

        // A ticket count of -1 means the result has no ticket data; the PVE ticket is replaced
        // only when a real count differs from the current one, carrying the new remaining seconds
        // with it.
        int curTicketCount = Assets.Script.Engine.Engine.Instance.TicketManager.GetUserTicketCount(UserTicketType.PVE);

        if (resultProduct.TicketCount != -1 && curTicketCount != resultProduct.TicketCount)
        {
            UserTicketInfo newInfo = new UserTicketInfo();
            newInfo.UserTicketType = UserTicketType.PVE;
            newInfo.TicketCount = resultProduct.TicketCount;
            newInfo.RemainSec = resultProduct.TicketRemainSec;
            Assets.Script.Engine.Engine.Instance.TicketManager.Set(UserTicketType.PVE, newInfo);
        }

        if (resultProduct.InventoryItems.Length != 0)
        {
            Assets.Script.Engine.Engine.Instance.InventoryManager.AddOrAppendItem(resultProduct.InventoryItems, true, true, false);
        }

        // Zero or negative mileage is ignored, so SetMileagePoint keeps its previous and old
        // values.
        if(resultProduct.MileagePoint > 0)
        {
            SetMileagePoint(resultProduct.MileagePoint);
        }
    }

#region CRM성장패키지
    /// <summary>
    /// Growth Package UI에 에 표시할 타입 구함
    /// </summary>
    /// <returns></returns>
    public static GrowthPackageType DecideDisplayGrowthPackageType()
    {
        // Checks special package 1, then special package 2, and returns the first that applies;
        // Base means neither does.
        var engine = Assets.Script.Engine.Engine.Instance;

        var shopDataManager = engine.ShopDataManager;
        ShopProductStateInfo specialGrowthPackage1ProductInfo;
        MissionSyncData syncData;

        int userLevel = engine.PlayerInfo.Level.RawValue;

        // 특별한 성장 패키지 1
        WrapShopItemInfo item = shopDataManager.GetShopItem(GROWTH_PACKAGE_SPECIAL_1_SHOP_TABLE_ID);
        // A missing shop item gives a null package, which makes the receive check below false
        // without a mission lookup.
        MissionGrowthPackageInfo growthPackageInfo = item != null
            ? ServerLibrary.Packets.MissionTable.GetMissionGrowthPackage(item.Info.GrowthPackageMissionID)
            : null;

        // Receivable when the package mission is in progress or repeat-complete, regardless of
        // level, so a bought package keeps showing after the level window passes.
        bool canSpecial1Receive = growthPackageInfo != null
                                  && growthPackageInfo.GetSyncData(out syncData)
                                  && (syncData.MissionStatus ==
                                      MissionStatusType.MISSION_STATUS_TYPE_IN_PROGRESS
                                      || syncData.MissionStatus ==
                                      MissionStatusType.MISSION_STATUS_TYPE_REPEAT_COMPLETE);

        bool canSpecial1Purchase = item != null
                                   && item.Info.GetShopProductStateInfo(out specialGrowthPackage1ProductInfo)
                                   && specialGrowthPackage1ProductInfo.PurchaseState ==
                                   ShopProductPurchaseState.SHOP_PRODUCT_STATE_AVAILABLE;

        // Example: at level 30 with the product available, 10 <= 30 and 30 < 46 hold, so Special1
        // is returned; at level 46 this check fails and control moves on to package 2.
        bool isSpecial1LevelOpen = (GROWTH_PACKAGE_1_REQUIRE_LEVEL <= userLevel
                                     && userLevel < GROWTH_PACKAGE_2_REQUIRE_LEVEL);

        if (canSpecial1Receive || (canSpecial1Purchase && isSpecial1LevelOpen))
        {
            return GrowthPackageType.Special1;
        }

        // 특별한 성장 패키지 2
        item = shopDataManager.GetShopItem(GROWTH_PACKAGE_SPECIAL_2_SHOP_TABLE_ID);
        growthPackageInfo = item != null
            ? ServerLibrary.Packets.MissionTable.GetMissionGrowthPackage(item.Info.GrowthPackageMissionID)
            : null;

        bool canSpecial2Receive = growthPackageInfo != null
                                  && growthPackageInfo.GetSyncData(out syncData)
                                  && (syncData.MissionStatus ==
                                      MissionStatusType.MISSION_STATUS_TYPE_IN_PROGRESS
                                      || syncData.MissionStatus ==
                                      MissionStatusType.MISSION_STATUS_TYPE_REPEAT_COMPLETE);

        bool canSpecial2Purchase = item != null
                                   && item.Info.GetShopProductStateInfo(out specialGrowthPackage1ProductInfo)
                                   && specialGrowthPackage1ProductInfo.PurchaseState ==
                                   ShopProductPurchaseState.SHOP_PRODUCT_STATE_AVAILABLE;

        // Package 2 has no upper bound: any level from 46 up opens it for purchase.
        bool isSpecial2LevelOpen = (userLevel >= GROWTH_PACKAGE_2_REQUIRE_LEVEL);

        if (canSpecial2Receive || (canSpecial2Purchase && isSpecial2LevelOpen))
        {
            return GrowthPackageType.Special2;
        }

        // Uses the package 2 mission looked up above; once its rewards are fully complete Special2
        // is still returned, so a finished package 2 doesn't fall back to Base.
        if (growthPackageInfo != null
                                  && growthPackageInfo.GetSyncData(out syncData)
                                  && (syncData.MissionStatus ==
                                      MissionStatusType.MISSION_STATUS_TYPE_REWARD_COMPLETE))
        {
            return GrowthPackageType.Special2;
        }

        return GrowthPackageType.Base;
    }
    #endregion
    #endregion

    #region SequenceShopTemp

    /// <summary>
    /// Sequential products from the server, in server order; GetNeedToOpenPopupStore walks this
    /// order.
    /// </summary>
    private List<SequentialShopProduct> _sequentialShopProducts =
            new List<SequentialShopProduct>();

    /// <summary>
    /// Replaces the whole list rather than merging; passing an empty list clears it.
    /// </summary>
    public void SetSequentialShopProduct(IList<SequentialShopProduct> products)
    {
        _sequentialShopProducts.Clear();
        _sequentialShopProducts.AddRange(products);
    }

    /// <summary>
    /// Returns a read-only view of the live list, so callers see later SetSequentialShopProduct
    /// changes but can't modify it.
    /// </summary>
    public IList<SequentialShopProduct> GetSequentialShopProduct()
    {
        return _sequentialShopProducts.AsReadOnly();
    }
    #endregion


    /// <summary>
    /// Guild and black market return their stored lists directly; every other type goes through the
    /// normal-shop filter.
    /// </summary>
    private List<WrapShopItemInfo> GetCurrentShopTypeList(ShopType type)
    {
        switch(type)
        {
            case ShopType.Guild:
                return m_guildShopItemInfos;
            case ShopType.BlackMarket:
                return m_blackMarketShopItemInfos;
        }

        return GetNormalWrappedShopInfos();
    }

    /// <summary>
    /// 상점 데이터를 등록함
    /// </summary>
    /// <param name="info"></param>
    public void AddShopItemInfos(ShopType type, WrapShopItemInfo info)
    {
        // Normal items go straight into m_shopItemInfos, because on the iOS review server
        // GetCurrentShopTypeList returns a freshly built filtered list and an item added to it
        // would be lost.
        var list = (type == ShopType.Guild || type == ShopType.BlackMarket) ? GetCurrentShopTypeList(type) : m_shopItemInfos;
        list.Add(info);
    }

    /// <summary>
    /// 상점 이벤트가 들어왔을 경우
    /// </summary>
    /// <param name="eventInfo"></param>
    public void OnAddedEventInfo(EventInfo eventInfo)
    {
        // Only free-count events are handled; the event's type index is used as the shop table ID.
        if (eventInfo.ServerEventType == ServerEventType.Shop_Free_Count)
        {
            var info = GetShopItem(eventInfo.EventTypeIndex);
            if (info == null)
            {
                return;
            }

            ShopProductStateInfo stateInfo = new ShopProductStateInfo();
            // Only a product waiting for its purchase count reset is reopened; any other state
            // leaves it and its linked product as they are.
            if (info.Info.GetShopProductStateInfo(out stateInfo)
                && stateInfo.PurchaseState == ShopProductPurchaseState.SHOP_PRODUCT_STATE_WAITING_PURCHASE_COUNT_RESET)
            {
                stateInfo.PurchaseState = ShopProductPurchaseState.SHOP_PRODUCT_STATE_AVAILABLE;
                SetShopProductStateInfo(stateInfo);

                //무료뽑기 이벤트를 이용해서 코스튬뽑기를 제어하기 위한 코드
                if(info.Info.HasLinkShopItem())
                {
                    // The linked product's stored state is fetched and marked closed, so the free
                    // draw replaces the linked draw while the event lasts.
                    var linkItem = GetShopItem(info.Info.LinkTableID);
                    var productInfo = new ShopProductStateInfo();
                    if(linkItem.Info.GetShopProductStateInfo(out productInfo))
                    {
                        productInfo.OpenState = ShopProductOpenState.SHOP_PRODUCT_OPEN_STATE_CLOSED;
                        SetShopProductStateInfo(productInfo);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 상점 탭에  설정된 아이템 리스트를 가져옴
    /// </summary>
    /// <param name="tabType">Tab Type</param>
    public WrapShopItemInfo[] GetAvailableItemList(ShopType shopType, int tabType)
    {
        /// 남은 테이블중에 현재 날짜 및 레벨에 맞는 데이터만 판매 목록에 추가함
        int level = Assets.Script.Engine.Engine.Instance.PlayerInfo.Level.RawValue;

        // IDs of products that visible items link to; those products are dropped from the result
        // after the loop.
        var linkItemList = new List<int>();

        List<WrapShopItemInfo> shopItemInfos = new List<WrapShopItemInfo>();

        // Picks the item list for the shop type.
        var currentShopList = GetCurrentShopTypeList(shopType);

        // On the iOS review server a request for tab 6 is served from tab 7.
        if(Assets.Script.Engine.Engine.ServerType == LoginConfirmPacket.ServerTypeEnum.IosReview &&
            tabType == 6)                       /// 이벤트,펫상점
        {
            tabType = 7;                        /// 이벤트
        }

        for (int i = 0; i < currentShopList.Count; i++)
        {
            WrapShopItemInfo wrapShopItemInfo = currentShopList[i];

            // Filters run in order: display flag, tab, old-class flag for class IDs above 2, then
            // product state, stock and level.
            if (wrapShopItemInfo.Info.Display_Flag == false)
            {
                continue;
            }

            else if (wrapShopItemInfo.Info.TabGroup != tabType)
            {
                continue;
            }

            else if (wrapShopItemInfo.Info.DisplayOldClass &&
                Assets.Script.Engine.Engine.Instance.Player.ClassID > 2)
            {
                continue;
            }

            // Items with no stored state skip the display check and fall through to the stock
            // check with the out value.
            ShopProductStateInfo stateInfo;
            if (wrapShopItemInfo.Info.GetShopProductStateInfo(out stateInfo))
            {
                if (stateInfo.CanDisplayProduct() == false)
                {
                    continue;
                }
            }

            if (stateInfo.PurchaseState == ShopProductPurchaseState.SHOP_PRODUCT_STATE_OUT_OF_STOCK)
            {
                continue;
            }

            // The link ID is recorded before the level check, so an item hidden by level still
            // hides the product it links to.
            if (wrapShopItemInfo.Info.HasLinkShopItem())
            {
                linkItemList.Add(wrapShopItemInfo.Info.LinkTableID);
            }

            // Example: min 10, max 20 at level 25 gives 20 < 25, so the item is out of range; at
            // level 15 it is in range.
            bool isLevelInRange = wrapShopItemInfo.Info.RequireMinLevel <= level && !(wrapShopItemInfo.Info.RequireMaxLevel < level);

            // A minimum level of -1 means no level limit, and the maximum is not checked in that
            // case.
            if (wrapShopItemInfo.Info.RequireMinLevel == -1 || isLevelInRange)
            {
                shopItemInfos.Add(wrapShopItemInfo);
                continue;
            }
        }

        /// 링크 되있는 상점 정보 삭제
        shopItemInfos.RemoveAll(info => linkItemList.Contains(info.Info.ShopTableID));

        // Returns a new array; an empty array, never null, when nothing passes.
        return shopItemInfos.ToArray();
    }

    /// <summary>
    /// 상점 아이템 정보를 가져옴
    /// </summary>
    /// <param name="tableID"></param>
    /// <returns></returns>
    public WrapShopItemInfo GetShopItem(ShopType type, int tableID)
    {
        // Linear search by table ID in the list for that type; returns null when the ID isn't
        // found.
        var list = GetCurrentShopTypeList(type);

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].Info.ShopTableID == tableID)
            {
                return list[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Searches black market, then guild, then normal, so if one ID is in several lists the first
    /// in that order wins; normal items in tab 6 are invisible here on the iOS review server.
    /// </summary>
    public WrapShopItemInfo GetShopItem(int tableID)
    {
        var info = GetShopItem(ShopType.BlackMarket, tableID)  ??
            GetShopItem(ShopType.Guild, tableID) ??
            GetShopItem(ShopType.Normal, tableID);

        return info;
    }

    /// <summary>
    /// 현재 가지고 있는 정보를 가지고 탭 정보를 세팅함.
    /// </summary>
    public void SetTabGroup(ShopType type)
    {
        // Builds tab names from item order: an item adds its TabName only when the list is still
        // shorter than or equal to its TabGroup.
        List<string> tabs = new List<string>();

        var list = GetCurrentShopTypeList(type);

        for (int i = 0; i < list.Count; i++)
        {
            // Example: items with tab groups 0, 0, 1, 3 add names from the first, third and fourth
            // items, giving three names, the last taken from the tab 3 item and sitting at index
            // 2.
            if (tabs.Count <= list[i].Info.TabGroup)
            {
                tabs.Add(list[i].Info.TabName);
            }
        }

        // The result replaces the stored tab array for that shop type only.
        if (type == ShopType.BlackMarket)
        {
            m_blackMarketShopTabInfos = tabs.ToArray();
        }
        else if(type == ShopType.Guild)
        {
            m_guildShopTabInfos = tabs.ToArray();
        }
        else
        {
            m_shopTabInfos = tabs.ToArray();
        }
    }

    /// <summary>
    /// 탭 목록을 가져옴
    /// </summary>
    /// <returns></returns>
    public String[] GetTabGroup(ShopType type)
    {
        // Guild and black-market tabs come back as stored and are null before SetTabGroup; normal
        // tabs go through the review filter.
        switch (type)
        {
            case ShopType.BlackMarket:
                return m_blackMarketShopTabInfos;

            case ShopType.Guild:
                return m_guildShopTabInfos;
        }

        return GetNormalTabGroup();
    }

    private string[] GetNormalTabGroup()
    {
        // Outside the iOS review server the stored array itself is returned, not a copy.
        if (Assets.Script.Engine.Engine.ServerType != LoginConfirmPacket.ServerTypeEnum.IosReview)
        {
            return m_shopTabInfos;
        }

        List<string> tabGroup = new List<string>();
        for (int i = 0; i < m_shopTabInfos.Length; ++i)
        {
            // On the review server index 6 is skipped, so every later tab name shifts down one
            // index in the returned array.
            if (i == 6)/// 이벤트,펫상점
            {
                continue;
            }

            tabGroup.Add(m_shopTabInfos[i]);
        }

        return tabGroup.ToArray();
    }

    private List<WrapShopItemInfo> GetNormalWrappedShopInfos()
    {
        // The unfiltered list is returned unless the server is the iOS review server and
        // Config.IOSReviewSetting is false.
        if (Assets.Script.Engine.Engine.ServerType != LoginConfirmPacket.ServerTypeEnum.IosReview || Config.IOSReviewSetting)
        {
            return m_shopItemInfos;
        }

        // A new list is built on each call, without the tab 6 items.
        var blockTabGurp = new List<WrapShopItemInfo>();

        for (int i = 0; i < m_shopItemInfos.Count; ++i)
        {
            if (m_shopItemInfos[i].Info.TabGroup == 6) //펫 코스튬 상점
            {
                continue;
            }

            blockTabGurp.Add(m_shopItemInfos[i]);
        }

        return blockTabGurp;
    }

    /// <summary>
    /// 상점 탭별 HOT 아이콘 설정
    /// </summary>
    public IList<ShopTabbuttonRibbonType> GetTabGroupRibbons(ShopType shopType = ShopType.Normal)
    {
        // One ribbon per tab, starting as the enum default; the length comes from GetTabGroup, so
        // tab names must already be set.
        var hotItems = new ShopTabbuttonRibbonType[GetTabGroup(shopType).Length];

        // A tab shown by any event shop item gets the Event ribbon unless it already has another
        // ribbon.
        var ids = Assets.Script.Engine.Engine.Instance.EventInfoManager.GetAllShopEventShopItemIds();

        for (int i = 0; i < ids.Count; ++i)
        {
            int shopItemId = ids[i];

            WrapShopItemInfo info = GetShopItem(shopType, shopItemId);

            if (info != null && hotItems[info.Info.TabGroup] == ShopTabbuttonRibbonType.None)
            {
                hotItems[info.Info.TabGroup] = ShopTabbuttonRibbonType.Event;
            }
        }


        // For the normal shop, tabs 0 to 3 and the last tab get fixed ribbons that override the
        // event ribbons set above, so the normal shop needs at least four tabs.
        if (shopType == ShopType.Normal)
        {
            hotItems[0] = ShopTabbuttonRibbonType.Hot;
            hotItems[1] = ShopTabbuttonRibbonType.None;
            hotItems[2] = ShopTabbuttonRibbonType.None;
            hotItems[3] = ShopTabbuttonRibbonType.Mileage;
            hotItems[hotItems.Length - 1] = ShopTabbuttonRibbonType.None;
        }

        return hotItems;
    }

    /// <summary>
    /// Marks each normal tab that has at least one free item: either a Free purchase type or a
    /// non-cash price of zero.
    /// </summary>
    public IList<bool> GetFreeItemTabGroups()
    {
        var isFreeItemTabGroups = new List<bool>(
            new bool[m_shopTabInfos.Length]
            );
        for (int i = 0; i < m_shopTabInfos.Length; i++)
        {
            // Runs the full GetAvailableItemList filter for every tab, so this costs one pass over
            // the normal list per tab.
            var itemList = GetAvailableItemList(ShopType.Normal, i);
            if (itemList != null)
            {
                for (int j = 0; j < itemList.Length; j++)
                {
                    ShopItemInfo shopItemInfo = itemList[j].Info.GetAvailableShopItemInfo();
                    if (shopItemInfo.PurchaseType == PurchaseType.Free
                        || (shopItemInfo.PurchaseType != PurchaseType.Cash && shopItemInfo.Price == 0))
                    {
                        // Items flagged for old classes are skipped for class IDs above 2 and the
                        // search in that tab goes on.
                        if (Assets.Script.Engine.Engine.Instance.PlayerInfo.ClassID > 2 && shopItemInfo.DisplayOldClass)
                        {
                            continue;
                        }

                        // On the iOS review server the flag is stored one index lower, and a free
                        // item in tab 0 sets no flag.
                        if (Assets.Script.Engine.Engine.ServerType == LoginConfirmPacket.ServerTypeEnum.IosReview)
                        {
                            if (i > 0)
                            {
                                isFreeItemTabGroups[i - 1] = true;
                            }
                        }
                        else
                        {
                            isFreeItemTabGroups[i] = true;
                        }

                        // The first free item found settles the tab, so the rest of its list isn't
                        // checked.
                        break;
                    }
                }
            }
        }

        return isFreeItemTabGroups;
    }

    #region SPP-405 [CL] CRM 상품 연동 처리

    /// <summary>
    /// Converts server-relative remaining seconds into absolute Unix times and stores each state by
    /// its ShopID, replacing any earlier entry.
    /// </summary>
    public void ProcessPacketShopProductStateInfos(ShopProductStateInfo[] infos)
    {
        int diff = Util.GetUnixTimeNow();

        for (int i = 0; i < infos.Length; i++)
        {
            // Zero means no timer and stays zero; example: OpenRemainSec 3600 received at time
            // 1000 becomes 4600.
            if(infos[i].OpenRemainSec != 0)
            {
                infos[i].OpenRemainSec += diff;
            }

            if(infos[i].NextAvailableRemainSec != 0)
            {
                infos[i].NextAvailableRemainSec += diff;
            }

            m_shopProductStateInfo[infos[i].ShopID] = infos[i];
        }
    }

    /// <summary>
    /// Stores or replaces the state under its own ShopID; later reads see this entry.
    /// </summary>
    public void SetShopProductStateInfo(ShopProductStateInfo info)
    {
        m_shopProductStateInfo[info.ShopID] = info;
    }

    /// <summary>
    /// Returns false and the default value when the table ID has no stored state.
    /// </summary>
    public bool GetShopProductStateInfo(int shopTableId, out ShopProductStateInfo info)
    {
        return m_shopProductStateInfo.TryGetValue(shopTableId, out info);
    }

    /// <summary>
    /// 캐시 슬립 중에는 서버 코맨드 시간을 계산해줄 수 없음. 프로토콜이 날아오지 않는 채로 캐시 슬립이 오래 지속될 수 있음.
    /// SubmitMissionComplete0x5DE5Command 반환값으로 ProcessMissionProgress0x64E4Response 가 올 수 있음. 따라서 0x5DE5 보낼때는 반드시 호출하자.
    /// <see cref="ShopDataManager.SetShopProductStateInfo"/>
    /// </summary>
    public void UpdateAllShopProductStateInfos()
    {
        // Expired states are collected and written back after the loop, so the dictionary isn't
        // changed while it is being enumerated.
        List<ShopProductStateInfo> info_list = new List<ShopProductStateInfo>();

        int unixTimeNow = Util.GetUnixTimeNow();
        foreach(KeyValuePair<int,ShopProductStateInfo> info in m_shopProductStateInfo)
        {
            ShopProductStateInfo value = info.Value;
            if(value.PurchaseState == ShopProductPurchaseState.SHOP_PRODUCT_STATE_WAITING_COOL_TIME ||
               value.PurchaseState == ShopProductPurchaseState.SHOP_PRODUCT_STATE_WAITING_PURCHASE_COUNT_RESET)
            {
                // Cooldown and reset waits end once the stored absolute time is at or before now;
                // the product becomes available and its timer is cleared.
                if(value.NextAvailableRemainSec <= unixTimeNow)
                {
                    value.PurchaseState = ShopProductPurchaseState.SHOP_PRODUCT_STATE_AVAILABLE;
                    value.NextAvailableRemainSec = 0;
                    info_list.Add(value);
                }
            }

            // Only temporary openings expire; their stored time is checked against now, they close
            // and their timer is cleared, so an entry can be collected twice when both timers ran
            // out.
            if(value.OpenState == ShopProductOpenState.SHOP_PRODUCT_OPEN_STATE_OPEN_TEMPORARILY && value.OpenRemainSec <= unixTimeNow)
            {
                value.OpenState = ShopProductOpenState.SHOP_PRODUCT_OPEN_STATE_CLOSED;
                value.OpenRemainSec = 0;
                info_list.Add(value);
            }
        }

        for (int i = 0; i < info_list.Count; i++)
        {
            SetShopProductStateInfo(info_list[i]);
        }
    }

#region CRM 팝업 3종
    /// <summary>
    /// Mileage point and reward step, -1 until first set; the old values keep the previous setting.
    /// </summary>
    private static int m_mileagePoint = -1;
    private static int m_mileageRewardStep = -1;

    private static int m_oldMileagePoint = -1;
    private static int m_oldMileageRewardStep = -1;

    /// <summary>
    /// Keeps the prior value as the old point; on the first call the old point equals the new one,
    /// so no change is reported. Example: 50 then 80 leaves old 50 and current 80.
    /// </summary>
    public static void SetMileagePoint(int mileagePoint)
    {
        m_oldMileagePoint = m_mileagePoint == -1 ? mileagePoint : m_mileagePoint;
        m_mileagePoint = mileagePoint;
    }

    public static int GetMileagePoint()
    {
        return m_mileagePoint;
    }

    public static int GetOldMileagePoint()
    {
        return m_oldMileagePoint;
    }

    /// <summary>
    /// Same old/current pattern as the mileage point, applied to the reward step.
    /// </summary>
    public static void SetMileageStep(int mileageRewardStep)
    {
        m_oldMileageRewardStep = m_mileageRewardStep == -1 ? mileageRewardStep : m_mileageRewardStep;
        m_mileageRewardStep = mileageRewardStep;
    }

    public static int GetMileageStep()
    {
        return m_mileageRewardStep;
    }

    public static int GetOldMileageStep()
    {
        return m_oldMileageRewardStep;
    }

    /// <summary>
    /// Sets point and step together, each through its own setter so both old values move in step.
    /// </summary>
    public static void SetMileageInfo(int mileagePoint, int mileageRewardStep)
    {
        SetMileagePoint(mileagePoint);
        SetMileageStep(mileageRewardStep);

        FormulaData formula = FormulaTable.Get(FormulaDataTitle.Max_Mileage_RewardStep);
        int availableRewardCount = formula.Value;
        int removeValue = MileageTable.Get(availableRewardCount).m_mileagePoint;

    }

    /// <summary>
    /// 특별한 성장 패키지 체크
    /// 레벨 변화 등으로 특별한 성장 패키지를 표기해야 하는 UI 표시해야 하는 지 체크
    /// </summary>
    /// <returns>특별한 성장 패키지를 표기해야 하는지</returns>
    public bool HasGrowthPackagePopupInfo()
    {
        // True when either special package applies, going by DecideDisplayGrowthPackageType.
        return DecideDisplayGrowthPackageType() != GrowthPackageType.Base;
    }

    /// <summary>
    /// 다른 CRM 팝업 体크
    /// 현재 성장패키지만 있지만 3종의 CRM 팝업이 개발 계획 중이라서 우선 CRM 팝업 3종 표시할 것을 대비해 만듬.
    /// </summary>
    /// <returns>CRM 팝업 3종 표시할 내용이 있는지</returns>
    public bool GetSomeCRMPopupInfo(out ShopProductStateInfo info)
    {
        // Shows at most once a day, only for an unbought special package 1 while the level is 10
        // to 45.
        bool enablePopup = GetShopProductStateInfo(ShopDataManager.GROWTH_PACKAGE_SPECIAL_1_SHOP_TABLE_ID, out info)
            && (info.PurchaseCount == 0);

        int userLevel = Assets.Script.Engine.Engine.Instance.PlayerInfo.Level.RawValue;

        enablePopup &= (ShopDataManager.GROWTH_PACKAGE_1_REQUIRE_LEVEL <= userLevel
                            && ShopDataManager.GROWTH_PACKAGE_2_REQUIRE_LEVEL > userLevel);
        // Compares only the day of the month with the saved day, and saves the new day before
        // returning true so later calls that day return false.
        if (LocalDataContainer.GrowthPackageDialogShowDay != DateTime.Now.Day && enablePopup)
        {
            LocalDataContainer.GrowthPackageDialogShowDay = DateTime.Now.Day;
            LocalDataContainer.SaveData();

            return true;
        }

        // On any false result the out state is reset to default, even when a stored state was
        // found above.
        info = default(ShopProductStateInfo);
        return false;
    }

    /// <summary>
    /// 받을 게 있는 성장 패키지 타입들을 받음
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool HasGrowthPackageSomethingToReceive(params GrowthPackageType[] types)
    {
        // For each type only the first package is used, through its main mission; the first type
        // whose main mission is repeat-complete returns true.
        for (int i = 0; i < types.Length; i++)
        {
            ServerLibrary.Packets.MissionGrowthPackageInfo[] infos =
                ServerLibrary.Packets.MissionTable.GetMissionGrowthPackage(types[i]);

            if (infos != null && infos.Length > 0 && infos[0] != null)
            {
                ServerLibrary.Packets.MissionGrowthPackageInfo mainPackageInfo =
                    ServerLibrary.Packets.MissionTable.GetMissionGrowthPackage(infos[0].MainMissionID);

                ServerLibrary.Packets.MissionSyncData syncData;
                if (mainPackageInfo.GetSyncData(out syncData))
                {
                    if (syncData.MissionStatus == ServerLibrary.Packets.MissionStatusType.MISSION_STATUS_TYPE_REPEAT_COMPLETE)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }
#endregion

    #region seq product popup related
    /// <summary>
    /// Adds the ID once; repeated calls keep a single entry.
    /// </summary>
    public void AddShownPopupStoreList(int shopItemId)
    {
        if(!shownPopupStoreItemIds.Contains(shopItemId))
        {
            shownPopupStoreItemIds.Add(shopItemId);
        }
    }

    public bool IsShownPopupStoreList(int shopItemId)
    {
        return shownPopupStoreItemIds.Contains(shopItemId);
    }

    /// <summary>
    /// Same no-duplicate rule, for multiple-CRM dialog indexes.
    /// </summary>
    public void AddShowMultipleCRMDialogList(int multipleShopIndex)
    {
        if (!shownMiltipleCRMStoreIds.Contains(multipleShopIndex))
        {
            shownMiltipleCRMStoreIds.Add(multipleShopIndex);
        }
    }

    public bool IsShownMultipleCRMDialogList(int multipleShopIndex)
    {
        return shownMiltipleCRMStoreIds.Contains(multipleShopIndex);
    }

    /// <summary>
    /// Clears the shown-popup IDs so every sequential product can open its popup again.
    /// </summary>
    public void IsShowPopupStoreListRefresh()
    {
        shownPopupStoreItemIds.Clear();
    }

    public void IsShowMultiplePopupStoreListRefresh()
    {
        shownMiltipleCRMStoreIds.Clear();
    }

    /// <summary>
    /// Returns the first positive sequential product ID whose popup hasn't been shown, in server
    /// order; -1 when there is none.
    /// </summary>
    public int GetNeedToOpenPopupStore()
    {
        for (int i = 0; i < _sequentialShopProducts.Count; i++)
        {
            if (0 < _sequentialShopProducts[i].ShopTableID)
            {
                if (!IsShownPopupStoreList(_sequentialShopProducts[i].ShopTableID))
                {
                    return _sequentialShopProducts[i].ShopTableID;
                }
            }
        }

        return -1;
    }
    #endregion
    #endregion
}

/// <summary>
/// Costume draw rewards for one shop ID: package ranges grouped by costume group ID, plus stackable
/// package items and image URLs.
/// </summary>
public class CostumeRewardInfo
{
    public int                                                   ShopID               = 0;                       // 상점 ID
    public Dictionary<int, List<CostumePackageInfo>>             PackageInfos         = new Dictionary<int, List<CostumePackageInfo>>(); // 상품 정보
    public PackageItemInfo[]                                     StackItemPackageInfo = null;                    // 무제한 보유 아이템
    public bool                                                  IsAllReceive         = false;                   // 모두 획득 여부
    public string                                                PrevShowImageURL     = "";                      // 예전 아이템 램뽑 목록
    public string                                                ThumbImageURL        = "";

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="shopID">Shop ID</param>
    /// <param name="packageInfos">Reward Infos</param>
    /// <param name="stackItemPackageInfo">Stackable Reward</param>
    /// <param name="isAllReceive">is All Reward</param>
    public CostumeRewardInfo(int shopID, Dictionary<int, List<CostumePackageInfo>> packageInfos, int[] stackItemPackageIDs, bool isAllReceive, string prevShowImageURL, string thumURL)
    {
        ShopID = shopID;
        PrevShowImageURL = prevShowImageURL;
        ThumbImageURL = thumURL;
        PackageInfos = packageInfos;
        // Stack item IDs are turned into package item records here, once, when the object is
        // built.
        StackItemPackageInfo = MakePackageItem(stackItemPackageIDs);
        IsAllReceive = isAllReceive;
    }

    /// <summary>
    /// 패키지 아이템을 만듬
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private PackageItemInfo[] MakePackageItem(int[] value)
    {
        // IDs below 1 and IDs the package table doesn't return are skipped, so the result can be
        // shorter than the input.
        List<PackageItemInfo> tmptItems = new List<PackageItemInfo>();
        for (int i = 0; i < value.Length; ++i)
        {
            if (1 <= value[i])
            {
                PackageItemInfo packageItem = PackageItemTable.Get(value[i]);

                if (packageItem != null)
                {
                    tmptItems.Add(packageItem);
                }
            }
        }

        return tmptItems.ToArray();
    }

    /// <summary>
    /// MaxPackage Count를 가져옴..
    /// </summary>
    /// <returns></returns>
    public int GetMaxPackageCount()
    {
        // Total package entries across all groups; example: groups holding 2 and 3 entries give 5.
        int count = 0;
        Dictionary<int, List<CostumePackageInfo>>.Enumerator enumerator = PackageInfos.GetEnumerator();
        while (enumerator.MoveNext())
        {
            count += enumerator.Current.Value.Count;
        }

        return count;
    }

    /// <summary>
    /// 아이템 리스트를 가져옴
    /// </summary>
    /// <returns></returns>
    public CostumePackageInfo[] GetItemList()
    {
        // Flattens every group's entries into one array, groups in dictionary enumeration order
        // and entries in list order.
        List<CostumePackageInfo> retValue = new List<CostumePackageInfo>();
        Dictionary<int, List<CostumePackageInfo>>.Enumerator enumerator = PackageInfos.GetEnumerator();

        for (; enumerator.MoveNext(); )
        {
            for (int index = 0; index < enumerator.Current.Value.Count; index++)
            {
                retValue.Add(enumerator.Current.Value[index]);
            }
        }

        return retValue.ToArray();
    }
}
/// <summary>
/// Static table of costume reward info keyed by shop ID, filled from CSV rows by Load.
/// </summary>
public static class ShopInformationTable
{
    #region Json Key
    private const string _ShopID = "Shop_ID";                                 // 상품 ID
    /// <summary>
    /// Numbered column prefixes: the index from 1 up to the row's count is appended, giving names
    /// like Costume_Group_1.
    /// </summary>
    private const string _GroupID = "Costume_Group_";                // 그룹 ID
    private const string _MinItemID = "Min_Item_ID_";                // Min 아이템 ID
    private const string _MaxItemID = "Max_Item_ID_";                // Max 아이템 ID
    private const string _ShopCount = "Shop_Count";                  // 뽑기의 횟수
    private const string _StackItemCount = "StackItem_Count";        // StackItem의 갯수
    private const string _StackItemID = "StackItem_ID_";             // StackItem의 ID
    private const string _IsAllReceive = "IsAllReceive";             // AllReceive 여부
    private const string _PrevImageURL = "PrevImageURL";			 // 예전 아이템 램뽑 목록
    private const string _ThumImageURL = "ThumbURL";				 // 수집 아이템 목록
    #endregion

    #region Containers
    /// <summary>
    /// Shared across the app; Load adds to it, and Clear empties it.
    /// </summary>
    private static Dictionary<int, CostumeRewardInfo> m_elements = new Dictionary<int, CostumeRewardInfo>();// Dictionary Table
    #endregion

    /// <summary>
    /// 컬럼 명 목록을 배열로 가져옴
    /// </summary>
    public static string[] CostumeShopInformationTableColumnName
    {
        get
        {
            return new string[] {
                _ShopID, _GroupID, _MinItemID, _MaxItemID, _ShopCount, _StackItemCount, _StackItemID, _IsAllReceive, _PrevImageURL
                , _ThumImageURL
            };
        }
    }

    /// <summary>
    /// 스트림에서 데이터를 로드함
    /// 상태 : CSV에 데이터 여러개 -> Class에 데이터 여러개 저장됨
    /// 가공 내용
    /// </summary>
    /// <param name="stream">stream</param>
    public static void Load(Stream stream)
    {
        // Each row gives one reward info; Dictionary.Add throws on a repeated Shop_ID, including
        // one already loaded, so Clear must run before loading again.
        CSVData csvData = CSVLoader.Load(stream, ',');
        for (int index = 0; index < csvData.RowCount; ++index)
        {
            CSVRow row = csvData.GetRow(index);

            int shopID = row.GetInt(_ShopID);
            int countColumn = row.GetInt(_ShopCount);

            Dictionary<int, List<CostumePackageInfo>> packageInfos = new Dictionary<int, List<CostumePackageInfo>>();
            // Example: Shop_Count 2 reads group, min and max from columns suffixed 1 and 2; two
            // ranges with the same group ID land in one list, in column order.
            for (int n = 1; n <= countColumn; ++n)
            {
                int groupID = row.GetInt(_GroupID + n);
                int minItemID = row.GetInt(_MinItemID + n);
                int maxItemID = row.GetInt(_MaxItemID + n);

                CostumePackageInfo costumePackageInfo = new CostumePackageInfo();
                costumePackageInfo.MinItemInfo = minItemID;
                costumePackageInfo.MaxItemInfo = maxItemID;

                List<CostumePackageInfo> tmpValue = null;
                if (packageInfos.TryGetValue(groupID, out tmpValue) == false)
                {
                    tmpValue = new List<CostumePackageInfo>();
                    packageInfos.Add(groupID, tmpValue);
                }

                tmpValue.Add(costumePackageInfo);
            }

            // StackItem_Count decides how many StackItem_ID columns are read, starting at suffix
            // 1.
            int countStackItem = row.GetInt(_StackItemCount);
            List<int> stackItemIDs = new List<int>();
            for (int n = 1; n <= countStackItem; ++n)
            {
                stackItemIDs.Add(row.GetInt(_StackItemID + n));
            }
            // Only the value 1 counts as true.
            bool isAllReceive = row.GetInt(_IsAllReceive) == 1;
            string prevImageURL = row.GetString(_PrevImageURL);
            string thumImageURL = row.GetString(_ThumImageURL);
            CostumeRewardInfo costumeRewardInfo = new CostumeRewardInfo(shopID, packageInfos, stackItemIDs.ToArray(), isAllReceive, prevImageURL, thumImageURL);
            m_elements.Add(shopID, costumeRewardInfo);
        }
    }

    /// <summary>
    /// Costume Reward Information을 가져옴
    /// </summary>
    /// <param name="shopID">Shop ID</param>
    /// <returns></returns>
    public static CostumeRewardInfo Get(int shopID)
    {
        // Lookup goes through the shared helper with the shop ID as key.
        CostumeRewardInfo retValue = Util.TryGetValue(m_elements, shopID);
        return retValue;
    }

    /// <summary>
    /// Clear Table
    /// </summary>
    public static void Clear()
    {
        m_elements.Clear();
    }
}

/// <summary>
/// Pairs a table shop item with two UI flags, guide button and question button, that start false
/// and are set by the callers.
/// </summary>
public class WrapShopItemInfo
{
    public readonly ShopItemInfo Info;
    public bool ShowGuideButton;
    public bool ShowQuestionButton;

    public WrapShopItemInfo(ShopItemInfo info)
    {
        Info = info;
    }

    public void SetGuideButtonState(bool state)
    {
        ShowGuideButton = state;
    }

    public void SetQuestionButtonState(bool state)
    {
        ShowQuestionButton = state;
    }
}
