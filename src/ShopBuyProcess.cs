/*
 * Runs one shop purchase at a time, from the confirmation dialog through the server round trip.
 * Trade records the selected shop table ID, the shop type and an optional result callback.
 * TryPurchase then shows a priced dialog, a free dialog, or no dialog for cash items. Each
 * confirmation runs ShopPacketBoomerang, which passes cash items to CashBuyer and sends a purchase
 * request packet for everything else. Every end path, whether cancel, failure or success, calls
 * UnLockShopTableID, which sets the ID back to -1 and clears the callback. A value of -1 therefore
 * means no purchase is in progress.
 */
using System;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.LoginServer;
using Assets.Script;
using Assets.Script.Engine;
using UnityEngine;
using Assets.Script.Common;

public class ShopBuyProcess
{
    private MonoBehaviour m_targetMono;

    /// <summary>
    /// -1 is the unlocked state. ShopPacketBoomerang does nothing while it holds that value.
    /// </summary>
    private int m_selectedShopTableID = -1;
    public int SelectedShopTableID
    {
        get {return m_selectedShopTableID; }
    }

    private Action<IPacket> m_ConFirmEvent = null;
    protected CashBuyer m_cashBuyer = null;

    private UIContainer m_uiContainer = null;
    private UIContainer UIContainer
    {
        get
        {
            if (m_uiContainer == null)
                m_uiContainer = Engine.Instance.UIContainer;

            return m_uiContainer;
        }
    }

    /// <summary>
    /// Creating a process first has the shared CashBuyer settle any pending purchase.
    /// </summary>
    public ShopBuyProcess()
    {
        m_cashBuyer = CashBuyer.Instance;
        m_cashBuyer.ProcessPendingPurchase();
    }

    private ShopType m_currentShopType = ShopType.Normal;

    /// <summary>
    /// The ID is locked before any check, so that dialogs and callbacks which close later can still
    /// refer to it.
    /// </summary>
    public void Trade(MonoBehaviour mono, ShopType type, ShopItemInfo shopItemInfo, Action<IPacket> OnConfirm = null)
    {
        m_targetMono = mono;

        m_currentShopType = type;

        LockShopTableID(shopItemInfo != null ? shopItemInfo.ShopTableID : -1);

        m_ConFirmEvent = OnConfirm;

        // With no item there is nothing to buy, so the lock taken just above is released at once.
        if (shopItemInfo == null)
        {
            UnLockShopTableID();
            return;
        }

        // UnLockShopTableID is passed along so the lock can be released when the item cannot be
        // bought, in which case this method stops here.
        if (!Engine.Instance.InventoryManager.CanBuy(shopItemInfo, true, UnLockShopTableID))
            return;

        TryPurchase(shopItemInfo);
    }

    private void TryPurchase(ShopItemInfo shopItem)
    {
        // Cash items go straight to the cash path with no price dialog. Guest accounts get their
        // own notice later, in ShopPacketBoomerang.
        if (shopItem.PurchaseType == PurchaseType.Cash)
        {
            ShopPacketBoomerang();
        }
        else
        {
            if (shopItem.Price > 0)
            {
                string buyNoticeString = String.Empty;
                if (shopItem.ProductType == ProductType.PackageCommon)
                {
                    buyNoticeString = "[acaaa0]" + shopItem.NameText + "\n" + UIStringDatas.GetStringData(UIStringDatas.StringData.BuyThisItem);
                }
                else if (shopItem.ProductType == ProductType.Gold)
                {
                    // For gold products PackageItemID holds the gold amount, and any event bonus
                    // is added on top of it. For example, 1000 plus an event value of 200 shows
                    // 1000 as the base and 1200 as the total.
                    int count = shopItem.PackageItemID;
                    EventInfoManager.Element eventElement;
                    if (shopItem.GetEventElementInfo(out eventElement))
                    {
                        count += eventElement.m_eventInfo.Value;
                    }

                    buyNoticeString = UIStringDatas.GetStringData(UIStringDatas.StringData.ShopBuyGoldNotice, Util.GetCurrencyFormat(shopItem.PackageItemID), Util.GetCurrencyFormat(count));
                }
                else
                {
                    buyNoticeString = "[acaaa0]" + shopItem.Desc + "\n" + shopItem.NameText + "\n" + UIStringDatas.GetStringData(UIStringDatas.StringData.BuyThisItem);
                }

                // Confirming sends the purchase through ShopPacketBoomerang, and cancelling
                // releases the lock.
                UIContainer.CreateGoodsDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.ItemBuy),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Buy), buyNoticeString,
                    shopItem.GetPriceString(), shopItem.PurchaseType, ShopPacketBoomerang, UnLockShopTableID, string.Empty);
            }
            else
            {
                // Items with a price of zero or less get a plain confirmation dialog with the same
                // confirm and cancel handlers.
                UIContainer.CreateDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.ItemBuy),
                   UIStringDatas.GetStringData(UIStringDatas.StringData.BuyFree),
                   shopItem.NameText +" "+ UIStringDatas.GetStringData(UIStringDatas.StringData.BuyThisItem)
                   , ShopPacketBoomerang,UnLockShopTableID,0);
            }
        }
    }

    // 펫, 아이템, 레벨업 아이템이면 가방 공간을 체크한다.
    public bool IsRemainInven(ShopItemInfo shopItemInfo)
    {
        // Pets are checked against pet slots, even though their bag count is read from the package
        // table. Package and level-package items are checked against free inventory slots. Any
        // other product passes, and a failed check releases the lock.
        if (shopItemInfo.IsPet) // 펫
        {
            int ItemLength = PackageItemTable.Get(shopItemInfo.PackageItemID).BagCount;

            // 펫 더 이상 구매 불가...
            if (IsRemainPet(ItemLength) == false)
                return false;
        }

        else if (shopItemInfo.ProductType == ProductType.PackageItem)
        {
            int ItemLength = PackageItemTable.Get(shopItemInfo.PackageItemID).BagCount;

            if (IsRemainInven(ItemLength) == false) // 아이템
                return false;
        }

        else if (shopItemInfo.ProductType == ProductType.LevelPackageItem)
        {
            int ItemLength = LevelPackageItemTable.Get(shopItemInfo.PackageItemID).BagCount;

            if (IsRemainInven(ItemLength) == false)//레벨업 아이템
                return false;
        }

        return true;
    }

    /// <summary>
    /// Fails when free inventory slots are fewer than the slots the product needs. Equal counts are
    /// enough.
    /// </summary>
    private bool IsRemainInven(int itemLength)
    {
        if (Engine.Instance.InventoryManager.RemainInventoryCount < itemLength)
        {
            UnLockShopTableID();
            return false;
        }

        return true;
    }

    private bool IsRemainPet(int itemLength)
    {
        if (Engine.Instance.InventoryManager.RemainPetCount < itemLength)
        {
            UnLockShopTableID();
            return false;
        }

        return true;
    }

    public void LockShopTableID(int val)
    {
        m_selectedShopTableID = val;
    }

    /// <summary>
    /// Also drops the result callback, so any code that needs it must run before this call.
    /// </summary>
    public void UnLockShopTableID()
    {
        m_selectedShopTableID = -1;
        m_ConFirmEvent = null;
    }

    private void ShopPacketBoomerang()
    {
        // Handles confirmation dialogs that fire after the lock was already released.
        if (m_selectedShopTableID == -1)
            return;

        // 캐시 아이템의 경우 비회원 확인창 체크 처리를 진행하고, 일반 상품은 즉시 구매 진행
        WrapShopItemInfo shopItemInfo = Engine.Instance.ShopDataManager.GetShopItem(m_currentShopType, m_selectedShopTableID);
        if (shopItemInfo.Info.PurchaseType == PurchaseType.Cash)
        {
            // Guests see a notice first; confirming it continues the cash purchase, and cancelling
            // it releases the lock.
            if (Engine.GuestLoginMode == true)
            {
                var dialog = UIContainer.CreateNoticeDialog(0,
                                                            UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                                                            UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                                                            UIStringDatas.GetStringData(UIStringDatas.StringData.GuestCashBuyNoticeStr),
                                                            CashBuyProcess,
                                                            -1.0f,
                                                            string.Empty,
                                                            true);
                dialog.OnCancel += UnLockShopTableID;
            }
            else
            {
                CashBuyProcess();
            }
        }
        else
            BuyPacketSending();
    }

    private void CashBuyProcess()
    {
        // CashBuyer finishes the purchase on its own and calls OnReceiveComplete, so the lock is
        // released at once. The result callback from Trade is never called on this path.
        m_cashBuyer.CashBuyProcess(m_selectedShopTableID, OnReceiveComplete);
        UnLockShopTableID();
    }

    private void BuyPacketSending()
    {
        Engine.Instance.UIContainer.BlockScreen(false);

        ShopPurchaseRequestPacket requestPacket = new ShopPurchaseRequestPacket(m_selectedShopTableID);
        EventInfoManager.Element eventElement;
        // The request marks whether the item currently has a shop event attached.
        requestPacket.IsEventGoods = Engine.Instance.EventInfoManager.FindShopEventInfo(m_selectedShopTableID, out eventElement);

        var boomerang = new PacketBoomerangForGameServer<ShopPurchaseRequestPacket, ShopPurchaseConfirmPacket>(
            requestPacket,
            UIStringDatas.GetStringData(UIStringDatas.StringData.ServerConnectingFailed),
            UIStringDatas.GetStringData(UIStringDatas.StringData.ServerNotResponse),
            UIStringDatas.GetStringData(UIStringDatas.StringData.Failed));

        // The round trip runs as a coroutine on the MonoBehaviour passed to Trade. Success goes to
        // ShopBuyConfirmPacket and failure to OnFailPacketReceive.
        m_targetMono.StartCoroutine(
            boomerang.Go(
                m_targetMono,
                ShopBuyConfirmPacket,
                true,
                OnFailPacketReceive,
                false)
            );
    }

    private void OnFailPacketReceive(PacketBoomerangResult packet)
    {
        Engine.Instance.UIContainer.DisableDimmer();
        UnLockShopTableID();
    }

    private void ShopBuyConfirmPacket(ShopPurchaseConfirmPacket packet)
    {
        // Only successful non-cash purchases are logged here.
        if(packet.IsSuccess && m_selectedShopTableID != -1)
        {
            WrapShopItemInfo shopItemInfo = Engine.Instance.ShopDataManager.GetShopItem(m_currentShopType, m_selectedShopTableID);
            if(shopItemInfo != null && shopItemInfo.Info.PurchaseType != PurchaseType.Cash)
            {
                AnalyticsSingleton.Instance.SendLogEvent("Purchase", m_selectedShopTableID.ToString());
            }
        }

        // The callback runs before the unlock, so code that reads SelectedShopTableID inside it
        // still sees the purchased ID.
        if (m_ConFirmEvent != null)
            m_ConFirmEvent(packet);

        Engine.Instance.UIContainer.DisableDimmer();

        UnLockShopTableID();

        // 이벤트 참가 정보 갱신
        AttendEventHelper.UpdatePurchaseInfo(packet.ResultProduct.PurchaseAttendInfos);

        // 상점 아이템 사용 미션 요청
        RequestMissionUpdate();
    }

    private void RequestMissionUpdate()
    {
        MissionStatusUpdateRequestPacket request = new MissionStatusUpdateRequestPacket();

        var boomerang = new PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket>(request);
        // The mission refresh runs on the shared StaticMonoBehaviour rather than on the
        // MonoBehaviour from Trade.
        StaticMonoBehaviour.Instance.StartCoroutine(
                boomerang.Go(StaticMonoBehaviour.Instance, OnMissionUpdated)
            );
    }

    private void OnMissionUpdated(MissionStatusUpdateConfirmPacket received)
    {
        var updatedMissions = received.UpdatedMissions;
        MissionTable.AppendOrRefreshSyncData(updatedMissions);
    }

    private void OnReceiveComplete()
    {
        RequestMissionUpdate();
    }
}
