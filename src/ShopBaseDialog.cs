/*
 * Shared purchase flow for shop dialogs. A click on a shop entry locks it in a ShopBuyProcess and
 * checks inventory room, then trades either directly or after a package confirm popup. The server
 * reply comes back through ShopBuyConfirm to ShopBuyConfirmPacket, which updates shop data, queues
 * rewards in m_rewardElements, raises a mileage step notice and updates attendance purchase info.
 * When the inventory is full it offers a gem-priced expansion instead, or reports that the limit
 * is reached. Derived dialogs can override the virtual steps and use UIRecieveItemResult to show
 * bought items.
 */
using System.Collections.Generic;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;
using System.Linq;
using Assets.Script.Common;

public class ShopBaseDialog : DialogComponent
{
    protected UIContainer m_uiContainer;
    protected ShopBuyProcess m_shopBuyProcess;
    protected ShopType m_currentShopType;

    /// <summary>
    /// Rewards from the latest purchase only, refilled by RecieveItemProcess in a fixed order.
    /// </summary>
    protected Queue<RewardInfo> m_rewardElements = new Queue<RewardInfo>();

    protected override void Awake()
    {
        base.Awake();

        // Every purchase path uses this one ShopBuyProcess, so its locked shop table ID is shared
        // by all clicks on the dialog.
        m_shopBuyProcess = new ShopBuyProcess();
    }

    protected virtual void OnShopClick(int shopTableID)
    {
        // A locked ID other than -1 means a purchase is still in progress, so further clicks are
        // ignored until the lock is released.
        if (m_shopBuyProcess.SelectedShopTableID != -1)
        {
            return;
        }

        // The lock is taken before any check. It is released by the not-found branch, by the
        // package popup's cancel and by the limit notices.
        m_shopBuyProcess.LockShopTableID(shopTableID);
        var shopItem = Assets.Script.Engine.Engine.Instance.ShopDataManager.GetShopItem(m_currentShopType, shopTableID);
        if (shopItem == null)
        {
            // @Notice 미개방상품
            m_shopBuyProcess.UnLockShopTableID();
            return;
        }

        //판매 상품중 인벤 수량 체크
        if (!m_shopBuyProcess.IsRemainInven(shopItem.Info))
        {
            // Pets are checked against the pet expansion counters and formulas, other items
            // against the item ones. Either way this click ends without a trade.
            if (!shopItem.Info.IsPet)
            {
                TryExpansionInventory();
            }
            else
            {
                TryExpansionPetInventory();
            }

            return;
        }

        //구입 확정 다이얼로그 처리
        if (shopItem.Info.ProductType == ProductType.PackageCommon)
            OnShowPackageInfoPopup(shopItem.Info);
        
        else
            m_shopBuyProcess.Trade(this, m_currentShopType, shopItem.Info, ShopBuyConfirm);
    }

    /// <summary>
    /// Package products need an extra confirmation. The popup shows the price, the product name
    /// with its recommendation text on the next line, and a notice. Confirming runs the same trade
    /// as other products, and cancelling releases the lock.
    /// </summary>
    private void OnShowPackageInfoPopup(ShopItemInfo shopItem)
    {
        var notice = UIStringDatas.GetStringData(UIStringDatas.StringData.Notice);
        var priceString = shopItem.GetPriceString();
        var description = UIStringDatas.GetStringData(UIStringDatas.StringData.ShopPackageBuyNotice);
        var toggle = string.Format(
            "{0}\n{1}",
            UIStringDatas.GetStringData(UIStringDatas.StringData.ShopPackageBuyNoticeName, shopItem.NameText),
            shopItem.Recommand
            );
        Engine.Instance.UIContainer.CreateNormalConfirmDialog(notice, priceString, toggle, description,
            () =>
            {
                m_shopBuyProcess.Trade(this, m_currentShopType, shopItem, ShopBuyConfirm);
            },
            () =>
            {
                m_shopBuyProcess.UnLockShopTableID();
            }
            );
    }

    private void ShopBuyConfirm(ServerLibrary.IPacket packet)
    {
        // The reply must be a ShopPurchaseConfirmPacket; the as cast gives null for any other
        // type, and ShopBuyConfirmPacket does not check for null.
        var confirmPacket = packet as ShopPurchaseConfirmPacket;
        ShopBuyConfirmPacket(confirmPacket);
    }

    public void TryExpansionInventory()
    {
        var im = Engine.Instance.InventoryManager;
        // The price grows with each expansion already bought: with a base of 50 gems and 2
        // expansions done, the next costs 50 * 3 = 150.
        var useGem = FormulaTable.Get(FormulaDataTitle.Default_Inven_Expansion_Using_Gem).Value * (im.InventoryExpansionCount + 1);
        // The offer appears only while the count is below the configured maximum. Otherwise an
        // error notice appears, and either of its buttons releases the lock.
        if (im.InventoryExpansionCount < FormulaTable.Get(FormulaDataTitle.Max_Inventory_Expansion_Count).Value)
        {
            // Confirming sends the item-inventory expansion request; the cancel action is null.
            Engine.Instance.UIContainer.CreateGoodsDialog(0,
                UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Extention),
                UIStringDatas.GetStringData(UIStringDatas.StringData.InventoryUpgradeNotice),
                Util.GetCurrencyFormat(useGem),
                PurchaseType.Gem,
                () => InventoryExpnsionBoomerang(ServerLibrary.Packets.ExpansionType.EXPANSION_TYPE_ITEM),
                null
                );
        }
        else
        {
            Engine.Instance.UIContainer.CreateConfirmCancelNoticeDialog(0,
                UIStringDatas.GetStringData(UIStringDatas.StringData.Error),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.NotEnoughInventoryArea),
                m_shopBuyProcess.UnLockShopTableID,
                m_shopBuyProcess.UnLockShopTableID);
        }
    }

    public void TryExpansionPetInventory()
    {
        var im = Engine.Instance.InventoryManager;
        // Same pricing and limit rules as TryExpansionInventory, using the pet counters and
        // formulas; e.g. a base of 50 with 1 pet expansion done costs 100.
        var useGem = FormulaTable.Get(FormulaDataTitle.Default_Pet_Inven_Expansion_Using_Gem).Value * (im.PetExtentionCount + 1);
        if (im.PetExtentionCount < FormulaTable.Get(FormulaDataTitle.Max_Pet_Inventory_Expansion_Count).Value)
        {
            Engine.Instance.UIContainer.CreateGoodsDialog(0,
                UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Extention),
                UIStringDatas.GetStringData(UIStringDatas.StringData.PetInventoryUpgradeNotice),
                Util.GetCurrencyFormat(useGem),
                PurchaseType.Gem,
                () => InventoryExpnsionBoomerang(ServerLibrary.Packets.ExpansionType.EXPANSION_TYPE_PET),
                null
                );
        }
        else
        {
            Engine.Instance.UIContainer.CreateConfirmCancelNoticeDialog(0,
                UIStringDatas.GetStringData(UIStringDatas.StringData.Error),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.PetNotEnoughInventoryArea),
                m_shopBuyProcess.UnLockShopTableID,
                m_shopBuyProcess.UnLockShopTableID);
        }
    }

    void InventoryExpnsionBoomerang(ServerLibrary.Packets.ExpansionType type)
    {
        // Only sends the request; nothing here waits for or handles the reply.
        Engine.Instance.InventoryManager.ReqExntentInventorySize(type);
    }

    void OnRecieveInventoryExtendsConfirmPacket(ServerLibrary.Packets.InventoryExpansionConfirmPacket packet)
    {
    }

    protected virtual void ShopBuyConfirmPacket(ServerLibrary.Packets.ShopPurchaseConfirmPacket packet)
    {
        // A failed purchase shows a notice and stops before any shop data, reward or mileage
        // processing.
        if (!packet.IsSuccess)
        {
            m_uiContainer.CreateNoticeDialog(0,
                UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.FailedBuyItem), null, -1f, string.Empty, true, false);
            return;
        }

        ShopDataManager.ProcessShopResultProduct(packet.ResultProduct, m_currentShopType);

        RecieveItemProcess(packet.ResultProduct);

        //@Notice 마일리지 스탭 팝업
        CheckMileageNotice();

        AttendEventHelper.UpdatePurchaseInfo(packet.ResultProduct.PurchaseAttendInfos);
    }

    protected virtual void RecieveItemProcess(ServerLibrary.Packets.ShopResultProduct resultProduct)
    {
        // Cleared first so the queue holds only this purchase's rewards.
        m_rewardElements.Clear();

        var gold = resultProduct.RewardGold.RawValue;
        var gem = resultProduct.RewardGem.RawValue;
        var honor = resultProduct.RewardHonorPoint;
        var reward = resultProduct.RewardTicketCount;
        var reward_mailbox = resultProduct.MailBoxInfos.Length;

        // Zero or negative amounts are skipped, and the order is fixed: gold, gem, honor, tickets,
        // then mailbox. For example, 0 gold, 30 gems and 2 mailbox entries give Gem 30 then
        // RewardMailBox 2.
        if (gold > 0)
        {
            m_rewardElements.Enqueue(new RewardInfo(RewardType.Gold, (int)gold));
        }
        if (gem > 0)
        {
            m_rewardElements.Enqueue(new RewardInfo(RewardType.Gem, (int)gem));
        }
        if (honor > 0)
        {
            m_rewardElements.Enqueue(new RewardInfo(RewardType.Honor, honor));
        }
        if (reward > 0)
        {
            m_rewardElements.Enqueue(new RewardInfo(RewardType.RewardTicketCount, reward));
        }
        if (reward_mailbox > 0)
        {
            // The mailbox reward amount is the number of mailbox entries, not anything inside
            // them.
            m_rewardElements.Enqueue(new RewardInfo(RewardType.RewardMailBox, reward_mailbox));
        }
    }

    /// <summary>
    /// Empty here; derived dialogs can override it.
    /// </summary>
    protected virtual void ShowReward()
    {
    }

    //@Notice 구매 연출
    protected void UIRecieveItemResult(ServerLibrary.Packets.ShopResultProduct resultProduct, ShopItemInfo shopItem)
    {
        // Inventory items and stack items are handled separately, so one purchase can open both
        // kinds of result dialog.
        if (resultProduct.InventoryItems.Length != 0)
        {
            // Several items open the multi-result dialog, a single pet opens the pet dialog, and
            // any other single item opens the item dialog. Each gets OnShopClick and the locked
            // shop table ID to call back with.
            if (resultProduct.InventoryItems.Length > 1)
            {
                Engine.Instance.UIContainer.CreateItemMultiBuyResultDialog(resultProduct.InventoryItems, OnShopClick, shopItem.PurchaseType, shopItem.Price, m_shopBuyProcess.SelectedShopTableID);
            }
            else if (resultProduct.InventoryItems.Length == 1)
            {
                if (resultProduct.InventoryItems[0].Info.Type == ItemType.Pet)
                {
                    Engine.Instance.UIContainer.CreatePetBuyResultDialog(resultProduct.InventoryItems[0], m_shopBuyProcess.SelectedShopTableID, shopItem.Price, OnShopClick);
                }
                else
                {
                    Engine.Instance.UIContainer.CreateItemBuyResultDialog(resultProduct.InventoryItems[0], UIDefines.ItemRecieveType.Buy, OnShopClick, m_shopBuyProcess.SelectedShopTableID, shopItem.PurchaseType, shopItem.Price);
                }
            }
        }

        if (resultProduct.StackInventoryItems.Length != 0)
        {
            // RecieveStackItemCount turns each received total into the gained amount and refreshes
            // the stored count as a side effect. The single-item dialog here gets no callback.
            if (resultProduct.StackInventoryItems.Length == 1)
                Engine.Instance.UIContainer.CreateItemBuyResultDialog(RecieveStackItemCount(resultProduct.StackInventoryItems[0]), UIDefines.ItemRecieveType.Buy);
            else if (resultProduct.StackInventoryItems.Length > 1)
                Engine.Instance.UIContainer.CreateItemMultiBuyResultDialog(RecieveStackItemCount(resultProduct.StackInventoryItems), OnShopClick, shopItem.PurchaseType, shopItem.Price, m_shopBuyProcess.SelectedShopTableID);
        }
    }

    protected void CheckMileageNotice()
    {
        var currentMileage = ShopDataManager.GetMileagePoint();
        var currentStep = ShopDataManager.GetMileageStep();
        var oldMileage = ShopDataManager.GetOldMileagePoint();
        var maxMileageStep = FormulaTable.Get(FormulaDataTitle.Max_Mileage_RewardStep).Value;

        //@Notice : 마일리지가 변하지 않으면 넘어감
        if (currentMileage == oldMileage || currentMileage == -1 || oldMileage == -1)
        {
            // Nothing is shown when the total is unchanged or either reading is -1.
            return;
        }

        for (int i = 0; i < maxMileageStep; ++i)
        {
            int step = i + 1;
            // MileageTable needs an entry for every step up to the maximum, since the result is
            // read without a null check.
            var mileageInfo = MileageTable.Get(step);

            // A step counts when its threshold lies in (oldMileage, currentMileage] and is above
            // the current step. With thresholds 100, 300, 600, old 80, current 350 and step 0,
            // step 1 matches first, and step 2 is never reached.
            if (currentMileage >= mileageInfo.m_mileagePoint && oldMileage < mileageInfo.m_mileagePoint && currentStep < step)
            {
                string stringValue = string.Empty;

                // Only steps 1 to 3 have text; a higher step shows a notice with an empty string.
                switch (step)
                {
                    case 1:
                        stringValue = UIStringDatas.GetStringData(UIStringDatas.StringData.MileageRewardStepInformation1);
                        break;
                    case 2:
                        stringValue = UIStringDatas.GetStringData(UIStringDatas.StringData.MileageRewardStepInformation2);
                        break;
                    case 3:
                        stringValue = UIStringDatas.GetStringData(UIStringDatas.StringData.MileageRewardStepInformation3);
                        break;
                }

                Engine.Instance.UIContainer.CreateNotice(true, stringValue);

                return; // 스탭은 하나만 올라감
            }
        }
    }

    /// <summary>
    /// Keeps input order; each element updates the inventory as it is converted.
    /// </summary>
    public static ServerLibrary.Packets.StackInventoryItem[] RecieveStackItemCount(ServerLibrary.Packets.StackInventoryItem[] recieveItems)
    {
        List<ServerLibrary.Packets.StackInventoryItem> recieveItemList = new List<ServerLibrary.Packets.StackInventoryItem>();
        for (int i = 0; i < recieveItems.Length; ++i)
        {
            recieveItemList.Add(RecieveStackItemCount(recieveItems[i]));
        }

        return recieveItemList.ToArray();
    }

    public static ServerLibrary.Packets.StackInventoryItem RecieveStackItemCount(ServerLibrary.Packets.StackInventoryItem recieveItem)
    {
        var originStackInventoryItem = Engine.Instance.InventoryManager.GetStackInventoryItem(recieveItem.StackItemTableID);
        ServerLibrary.Packets.StackInventoryItem stackItem = new ServerLibrary.Packets.StackInventoryItem();

        // The packet count is treated as the new total. Holding 5 and receiving 8 returns a count
        // of 3, and RefreshStackItem is then called with 8. With nothing held, the full 8 is
        // returned.
        var recieveCount = recieveItem.Count;
        stackItem.Count = recieveItem.Count;
        stackItem.StackItemTableID = recieveItem.StackItemTableID;
        stackItem.RemainSec = recieveItem.RemainSec;
        if (originStackInventoryItem != null)
        {
            stackItem.Count -= originStackInventoryItem.Count;
        }

        // The difference is taken before this refresh, which matters if the refresh changes the
        // held item read above.
        Engine.Instance.InventoryManager.RefreshStackItem(recieveItem.StackItemTableID, recieveCount, recieveItem.RemainSec);
        return stackItem;
    }
}
