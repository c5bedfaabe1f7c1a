/*
 * Runs in-app purchases end to end. A start packet to the game server returns a payload, the store
 * purchase is made with it, and an end packet carrying the store result lets the server grant the
 * goods, after which reward dialogs are shown one at a time. Store results arrive through the
 * purchase callback, and results left pending in the store are replayed in sequence when the store
 * is ready. A per-product state blocks sending the same end packet twice, a shared processing flag
 * serializes the replays, and a Retryer resends a failed end packet after connection errors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Script;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

public class CashBuyer : MonoBehaviour
{
    private static CashBuyer instance = null;
    public Action OnAllRewardProcessComplete = null;
    Action OnReceiveComplete = null;

    /// <summary>
    /// Keyed by store product ID. ProcessingState is a class, so changes made to a value fetched
    /// with TryGetValue update the stored entry.
    /// </summary>
    Dictionary<string, ProcessingState> processingStates = new Dictionary<string, ProcessingState>();

    /// <summary>
    /// Raised when an end packet is sent. It is cleared when the reward dialogs close, or when a
    /// failure has no retry left. The pending replay waits on it.
    /// </summary>
    bool processing = false;

    /// <summary>
    /// Only one Retryer is kept, and each new store response replaces it.
    /// </summary>
    Retryer retryer = null;

    /// <summary>
    /// The instance is created on first access on a new object that survives scene loads.
    /// Initialize then hooks the store callback and replays pending purchases.
    /// </summary>
    public static CashBuyer Instance
    {
        get
        {
            if (instance != null)
            {
                return instance;
            }
            
            var gameObject = new GameObject();
            gameObject.name = typeof(CashBuyer).ToString();
            DontDestroyOnLoad(gameObject);
            instance = gameObject.AddComponent<CashBuyer>();
            instance.Initialize();

            return instance;            
        }
    }

    public void Start()
    {
        // If another CashBuyer exists when this one starts, this component removes itself and logs
        // an error.
        if (FindObjectsOfType<CashBuyer>().Count() >= 2)
        {
            Destroy(this);
            Debug.LogError("CashBuyer is singleton. Can't be used for AddComponent on editor");
        }
    }

    void Initialize()
    {
        if (Purchaser.Instance != null)
        {
            Purchaser.Instance.PurchaseCallback = OnPurchaseResponse;
            ProcessPendingPurchase();
        }
    }

    void OnDestroy()
    {
        Purchaser.Instance.PurchaseCallback = null;
    }

    public void CashBuyProcess(int shopTableID, Action onReceiveComplete)
    {
        SingletonMonoBehaviour<AnalyticsSingleton>.Instance.InitLogEventPurchaseWith(shopTableID); 
        
        // Without an initialized store, the purchase fails up front with a dialog and no packet is
        // sent.
        if (Purchaser.Instance.IsInitialized() == false)
        {
            CreateDialog(UIStringDatas.GetStringData(UIStringDatas.StringData.CashBuyerFailed));
            return;
        }

        Assets.Script.Engine.Engine.Instance.UIContainer.ShowLoadingWaitingDialogForPurchaseIAP(true);
        try
        {
            OnReceiveComplete = onReceiveComplete;

            string productID = string.Empty;
            var shopInfo = Assets.Script.Engine.Engine.Instance.ShopDataManager.GetShopItem(shopTableID);
            productID = Application.platform == RuntimePlatform.IPhonePlayer ? shopInfo.Info.IOSMarketProductID : shopInfo.Info.AOSMarketProductID;
                        
            var startPacket = new IAPStartRequestPacket(shopTableID);
            EventInfoManager.Element element;
            // The start packet is flagged as event goods when the event manager finds event info
            // for this shop item.
            startPacket.IsEventGoods = Assets.Script.Engine.Engine.Instance.EventInfoManager.FindShopEventInfo(shopTableID, out element);
            var boomerang = new PacketBoomerangForGameServer<IAPStartRequestPacket, IAPStartConfirmPacket>(startPacket);
            // On confirmation, the store purchase starts with the server's payload. On failure,
            // the loading dialog closes and the failure dialog is shown.
            var onSuccess = new Action<IAPStartConfirmPacket>((IAPStartConfirmPacket p) => { StartCoroutine(BuyResultCoroutine(productID, p.Payload)); });
            var onFail = new Action<PacketBoomerangResult>((result) =>
            {
                Assets.Script.Engine.Engine.Instance.UIContainer.ShowLoadingWaitingDialogForPurchaseIAP(false);
                CreateDialog(UIStringDatas.GetStringData(UIStringDatas.StringData.CashBuyerFailed));
            });

            StartCoroutine(boomerang.Go(this, onSuccess, onFail: onFail));
        }
        catch (Exception)
        {
           Assets.Script.Engine.Engine.Instance.UIContainer.ShowLoadingWaitingDialogForPurchaseIAP(false);
           throw;
        }

    }

    IEnumerator BuyResultCoroutine(string productId, long payload)
    {
        // Polls once per frame until the store is initialized, then starts the store purchase with
        // the payload.
        while (!Purchaser.Instance.IsInitialized())
        {
            yield return null;
        }

        var buyResult = Purchaser.Instance.BuyProductID(productId, payload);
        // When the store call reports failure, the end step runs at once with whatever pending
        // data the store holds for this product. On success, the result arrives later through the
        // purchase callback.
        if (!buyResult)
        {
            EndProcess(productId, Purchaser.Instance.pendingPurchaseses.Get(productId));
        }
    }

    public void ClearProcessingStates()
    {
        processingStates.Clear();
    }

    void EndProcess(string productId, PendingPurchaseData data)
    {
        ProcessingState state;
        // A product is skipped while its end packet is in flight. It is also skipped when this
        // data's transaction ID equals the last one the server answered for it, so one transaction
        // is not sent twice.
        if (processingStates.TryGetValue(productId, out state) == true)
        {
            if (state.IsProcessing == true)
            {
                return;
            }
            else if (!string.IsNullOrEmpty(state.LastTransactionId) && data.transactionId == state.LastTransactionId)
            {
                return;
            }
        }
        else
        {
            state = new ProcessingState();
        }

        // Locks the product, clears its last transaction and raises the shared flag before the end
        // packet goes out. OnSuccess and OnFail undo these.
        state.IsProcessing = true;
        state.LastTransactionId = string.Empty;
        processingStates[productId] = state;
        processing = true;
        
        var endPacket = new IAPEndRequestPacket(data.purchaseResult);
        var boomerang = new PacketBoomerangForGameServer<IAPEndRequestPacket, IAPEndConfirmPacket>(endPacket);
        var onSuccess = new Action<IAPEndConfirmPacket>((IAPEndConfirmPacket p) => { OnSuccess(p, productId, data.transactionId); });
        var onFail = new Action<PacketBoomerangResult>((r) => { OnFail(r, productId, boomerang, data.transactionId); });
        StartCoroutine(boomerang.Go(this, onSuccess, onFail: onFail));
    }

    void OnPurchaseResponse(string productId, PendingPurchaseData data)
    {
        // The Retryer constructor calls Try at once, so EndProcess runs here synchronously. Later
        // retries come from OnFail.
        retryer = new Retryer((() => { EndProcess(productId, data); }));
    }

    public void ProcessPendingPurchase()
    {
        if (Purchaser.Instance == null || !Purchaser.Instance.IsInitialized())
        {
            return;
        }

        if (!processingPendingPurchase)
        {
            StartCoroutine(_ProcessPendingPurchase());
        }        
    }

    bool processingPendingPurchase = false;

    IEnumerator _ProcessPendingPurchase()
    {
        processing = false;
        processingPendingPurchase = true;
        
        // Iterates a copy of the store's pending dictionary, so entries the store adds or removes
        // while this coroutine yields do not disturb the loop.
        var datas = new Dictionary<string, PendingPurchaseData>(Purchaser.Instance.pendingPurchaseses.dictionary);

        if (datas.Count <= 0)
        {
            processingPendingPurchase = false;
            yield break;
        }

        Assets.Script.Engine.Engine.Instance.UIContainer.ShowLoadingWaitingDialogForRecoverIAP(true);

        foreach (var kv in datas)
        {
            if (kv.Value.purchaseResult.Success != true)
            {
                processing = false;
                continue;
            }

            // Waits until the previous end packet is finished, so replays are sent one at a time.
            // EndProcess raises the flag again synchronously inside OnPurchaseResponse.
            yield return new WaitWhile(()=> processing);
            OnPurchaseResponse(kv.Key, kv.Value);
        }

        processingPendingPurchase = false;
        // If the last end packet is still running, the recovery dialog stays up. OnSuccess or
        // OnFail closes it later, because the replay flag is now false.
        if (!processing)
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.ShowLoadingWaitingDialogForRecoverIAP(false);
        }

        Purchaser.Instance.FinishPendingTransactions();
    }

    void OnSuccess(IAPEndConfirmPacket packet, string productId, string transactionId)
    {
        Assets.Script.Engine.Engine.Instance.UIContainer.ShowLoadingWaitingDialogForPurchaseIAP(false);
        
        // Rewards are applied and their dialogs opened. The shared flag is cleared and
        // OnAllRewardProcessComplete fires only after the last queued dialog closes, while
        // OnReceiveComplete fires right away.
        if (packet.IsSuccess)
        {
            ShopDataManager.ProcessShopResultProduct(packet.ResultProduct, ShopType.Normal);
            OpenBuyResultDialog1by1(packet.ShopTableID, packet.ResultProduct,
                () =>
                {
                    processing = false;
                    if (OnAllRewardProcessComplete != null)
                    {
                        OnAllRewardProcessComplete();
                    }
                    if (!processingPendingPurchase)
                    {
                        Assets.Script.Engine.Engine.Instance.UIContainer.ShowLoadingWaitingDialogForRecoverIAP(false);  
                    }
                    
                });

            if (OnReceiveComplete != null)
            {
                OnReceiveComplete();
            }
            AttendEventHelper.UpdatePurchaseInfo(packet.ResultProduct.PurchaseAttendInfos);
        }

        // The receipt is confirmed to the store whenever the server asks for it, whether or not
        // the purchase succeeded.
        if (packet.DeleteReceipt)
        {
            Purchaser.Instance.ConfirmPurchase(productId, transactionId);
        }

        ProcessingState state;
        // Unlocking the product and recording this transaction ID makes EndProcess ignore a later
        // response that carries the same transaction.
        if (processingStates.TryGetValue(productId, out state) == true)
        {
            state.IsProcessing = false;
            state.LastTransactionId = transactionId;
        }
    }

    /// <summary>
    /// Currency rewards above zero are queued in the order gold, gem, honor, tickets, and gold and
    /// gem are cast to int. Item dialogs open directly: a multi-result dialog for several items or
    /// a single one for one item, for both normal and stack items. Mailbox items only record the
    /// shop item name for a closing notice.
    /// </summary>
    void OpenBuyResultDialog1by1(int shopTableId, ShopResultProduct resultProduct, Action onComplete)
    {
        var shopItem = Assets.Script.Engine.Engine.Instance.ShopDataManager.GetShopItem(shopTableId);
        var shopItemName = shopItem != null ? shopItem.Info.NameText : string.Empty;

        var purchaseType = shopItem != null ? shopItem.Info.PurchaseType : PurchaseType.None;
        var price = shopItem != null ? shopItem.Info.Price : 0;
        
        var gold = resultProduct.RewardGold.RawValue;
        var gem = resultProduct.RewardGem.RawValue;
        var honor = resultProduct.RewardHonorPoint;
        var ticketCount = resultProduct.RewardTicketCount;

        if (gold > 0)
        {
            buyResultQItemInfos.Enqueue(new RewardInfo(RewardType.Gold, (int)gold));
        }

        if (gem > 0)
        {
            buyResultQItemInfos.Enqueue(new RewardInfo(RewardType.Gem, (int)gem));
        }

        if (honor > 0)
        {
            buyResultQItemInfos.Enqueue(new RewardInfo(RewardType.Honor, honor));
        }

        if (ticketCount > 0)
        {
            buyResultQItemInfos.Enqueue(new RewardInfo(RewardType.RewardTicketCount, ticketCount));
        }

        if (resultProduct.MailBoxInfos != null && resultProduct.MailBoxInfos.Length > 0)
        {
            buyResultQItemNameInMailbox = shopItemName;
        }

        if (resultProduct.InventoryItems != null && resultProduct.InventoryItems.Length != 0)
        {
            if (resultProduct.InventoryItems.Length > 1)
            {
                Assets.Script.Engine.Engine.Instance.UIContainer.CreateItemMultiBuyResultDialog(resultProduct.InventoryItems, null, purchaseType, price, shopTableId);
            }
            else if (resultProduct.InventoryItems.Length == 1)
            {
                Assets.Script.Engine.Engine.Instance.UIContainer.CreateItemBuyResultDialog(resultProduct.InventoryItems[0], UIDefines.ItemRecieveType.Buy,
                    null, -1, PurchaseType.Invalid, -1, 0);
            }
        }

        if (resultProduct.StackInventoryItems != null && resultProduct.StackInventoryItems.Length != 0)
        {
            if (resultProduct.StackInventoryItems.Length == 1)
            {
                Assets.Script.Engine.Engine.Instance.UIContainer.CreateItemBuyResultDialog(ShopBaseDialog.RecieveStackItemCount(resultProduct.StackInventoryItems[0]),
                    UIDefines.ItemRecieveType.Buy);
            }
            else if (resultProduct.StackInventoryItems.Length > 1)
            {
                Assets.Script.Engine.Engine.Instance.UIContainer.CreateItemMultiBuyResultDialog(ShopBaseDialog.RecieveStackItemCount(resultProduct.StackInventoryItems), null, purchaseType, price, shopTableId);
            }
        }

        OpenNextBuyResultDialog(onComplete, shopItemName + " ");
    }

    void OpenNextBuyResultDialog(Action onComplete, string shopItemName)
    {
        // Each dialog's close callback calls this method again, so rewards are shown one after
        // another. With gold 100, gem 50 and mailbox items, the chain is gold dialog, gem dialog,
        // mailbox notice, then onComplete.
        Action onDestroyComplete = () => OpenNextBuyResultDialog(onComplete, shopItemName);

        if (0 < buyResultQItemInfos.Count)
        {
            var info = buyResultQItemInfos.Dequeue();
            if (info.RewardType == RewardType.RewardMailBox)
            {
                var noticeWindow = Assets.Script.Engine.Engine.Instance.UIContainer.CreateRewardNotice(info, shopItemName);
                noticeWindow.DestroyComplete = onDestroyComplete;
            }
            else
            {
                var itemReward = Assets.Script.Engine.Engine.Instance.UIContainer.CreateItemRewardCompleteDialog(GetItemCause.Buy, info, shopItemName);
                itemReward.OnDispose = onDestroyComplete;   
            }
        }
        else if (!string.IsNullOrEmpty(buyResultQItemNameInMailbox))
        {
            var itemName = "[FFD62C]" + buyResultQItemNameInMailbox + "[-] " +
                           UIStringDatas.GetStringData(UIStringDatas.StringData.ResultSendToMailBox);
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateDialog(0,
                UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), itemName,
                onDestroyComplete, onDestroyComplete);
            // Clearing the name makes the mailbox notice appear only once. Both its confirm and
            // its cancel continue the chain.
            buyResultQItemNameInMailbox = null;
        }
        else if(onComplete != null)
        {
            onComplete();
        }
    }

    Queue<RewardInfo> buyResultQItemInfos = new Queue<RewardInfo>();
    string buyResultQItemNameInMailbox = null;

    void OnFail(PacketBoomerangResult result, string productId, PacketBoomerangForGameServer<IAPEndRequestPacket, IAPEndConfirmPacket> boomerang, string transactionId)
    {
        Assets.Script.Engine.Engine.Instance.UIContainer.ShowLoadingWaitingDialogForPurchaseIAP(false);
        var callback = new Action(() =>
        {
            // The failed end packet is no longer in flight, so the product is unlocked before a
            // retry sends it again; when no retry is left, a later response can send it.
            ProcessingState state;
            if (processingStates.TryGetValue(productId, out state) == true)
            {
                state.IsProcessing = false;
            }

            // While tries remain, the retryer runs EndProcess again. Once none remain, or there is
            // no retryer, the shared flag is cleared so a pending replay can move on, and the
            // recovery dialog closes unless a replay is running.
            if (retryer == null || (retryer != null && !retryer.Try()))
            {
                processing = false;
                if (!processingPendingPurchase)
                {
                    Assets.Script.Engine.Engine.Instance.UIContainer.ShowLoadingWaitingDialogForRecoverIAP(false);                      
                }
            }
        });
        switch (result)
        {
            // Connection failure and no response keep the retryer, so the callback retries the end
            // packet. Any other result drops it, and a plain failure also confirms the receipt
            // when the server asks.
            case PacketBoomerangResult.ConnectionFail:
            case PacketBoomerangResult.NoResponse:
                break;
            case PacketBoomerangResult.Fail:
                if (boomerang.receivedPacket.DeleteReceipt)
                {
                    Purchaser.Instance.ConfirmPurchase(productId, transactionId);
                }
                retryer = null;
                break;
            default:
                retryer = null;
                break;
        }

        if (boomerang.receivedPacket != null)
        {
            switch (boomerang.receivedPacket.MessageIndex)
            {
                // For these two message indices, the callback runs at once with no dialog. For any
                // other, it runs when the player confirms the message dialog.
                case 12141:
                case 12142:
                        callback();
                        return;
            }
        }
        CreateDialog(boomerang.GetMessage(), callback);
    }

    void CreateDialog(string info, Action onConfirm = null)
    {
        Assets.Script.Engine.Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), info, onConfirm);
    }

    /// <summary>
    /// Runs an action up to a fixed number of times, once on construction and once per later Try.
    /// With the default 3, the constructor's Try sets tried to 1 and runs the action, two more Try
    /// calls run it with tried at 2 and 3, and a fourth Try returns false without running it.
    /// </summary>
    public class Retryer
    {
        const int DefualtTryCount = 3;
        readonly int tryCount;
        readonly Action delegated;
        readonly IEnumerator task;

        public Retryer(Action delegated, int tryCount = DefualtTryCount)
        {
            this.tryCount = tryCount;
            this.delegated = delegated;
            task = Task();
            Try();
        }
        public int tried { get; internal set; }

        IEnumerator Task()
        {
            do
            {
                tried++;
                delegated();
                yield return null;
            } while (tried < tryCount);
        }

        public bool Try()
        {
            return task.MoveNext();
        }
    }
    
    /// <summary>
    /// Per-product lock for the end packet, plus the last transaction the server answered.
    /// </summary>
    public class ProcessingState
    {
        public bool IsProcessing;
        public string LastTransactionId;
    }
}
