/*
 * Drives a mailbox dialog: it builds one tab per mail category, lists the selected category's mail
 * in a wrapping scroll view sorted by remaining time, and claims mail through game-server
 * requests. A click on a mail stores its number in m_receiveMailBoxIndex, then either opens a
 * selection dialog or sends a receive request. The server reply updates the mailbox manager,
 * inventory, experience and tickets, queues reward notices, and rebuilds the list through
 * RemoveRenderer and setData. Receive-all and refresh requests follow the same reply-then-rebuild
 * path for the whole tab. The selected tab index is cast straight to MailBoxCategory throughout,
 * so tab order must follow enum order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ServerLibrary.Packets;
using Assets.Script.Engine;
using Assets.Script.Common;

/// <summary>
/// 우편함 오픈시 해당 카테고리 하나를 자동으로 클릭하고 넘어간다. 
/// 4개의 카테고리
/// 각 카테고리별로 메일수에 대한 표시
/// </summary>
public class MailBoxDialog : DialogComponent
{
    public UIWrapContentEx scrollViewWrap;
    public TopGoodsBar TopGoodsBarPrefeb;

    public UIButton receiveAllButton;
    public UIButton refreshButton;

    /// <summary>
    /// Mail of the currently selected tab, as returned by the mailbox manager and sorted in place;
    /// OnInitializeItemRenderer indexes into it, so it must match what was last handed to
    /// scrollViewWrap.
    /// </summary>
    private List<MailBoxInfo> m_mailInfos = new List<MailBoxInfo>();
    public UILabel infoLabel;

    public TabContainer tabContainer;

    public UILabel recieveAllButtonLabel;
    public UILabel m_emptyLabel;

    protected UIScrollView m_scrollViewTarget;

    /// <summary>
    /// Pending reward notices, shown one at a time by ShowReward; each receive handler clears it
    /// before filling it, so notices from an earlier claim are dropped.
    /// </summary>
    private Queue<RewardInfo> m_rewardElements = new Queue<RewardInfo>();

    Assets.Script.Engine.MailBoxManager mailboxManager;

    /// <summary>
    /// Refresh cooldown length in seconds, loaded into m_refreshButtonCooltime after every mail
    /// list reply.
    /// </summary>
    private const float m_refreshStateTime = 10f;
    /// <summary>
    /// Remaining cooldown seconds; -1 means idle, and Update skips the countdown while it is zero
    /// or below.
    /// </summary>
    private float m_refreshButtonCooltime = -1f;

    public Action OnClose;
    public Action<bool> dialogShow;
    public Action<int> ShopDialog;

    TopGoodsBar m_topGoodsBar = null;
    /// <summary>
    /// Set by the nickname and jewelry flows; once true, RemoveRenderer also tells the mailbox
    /// manager that the stored mail was received.
    /// </summary>
    private bool isNotStackItem;
    private float m_timeChecker = 0.0f;
    /// <summary>
    /// Number of the mail being claimed, shared between the click and the later server reply or
    /// selection dialog callback; the reply and failure handlers set it to -1.
    /// </summary>
    private long m_receiveMailBoxIndex = 0;

    /// <summary>
    /// Category sent with the last receive-all request, kept so the reply handler knows which list
    /// to clear, because the tab could change before the reply arrives.
    /// </summary>
    MailBoxCategory m_allRecieveCategory;

    protected override void Awake()
    {
        // Fades the dialog in from alpha 0 to 1 over 0.05 seconds; FadeInFinished is called by
        // name when it ends.
        var tween = TweenAlpha.Begin(this.gameObject, 0.05f, 1);
        tween.from = 0;
        tween.method = UITweener.Method.EaseOut;
        tween.eventReceiver = this.gameObject;
        tween.callWhenFinished = "FadeInFinished";

        mailboxManager = Assets.Script.Engine.Engine.Instance.MailBoxManager;

        setDefault();

        recieveAllButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AllReceive);
        infoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AllMailKeep30Days);
        
        var temp = Enum.GetValues(typeof(MailBoxCategory));

        m_emptyLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MailBoxEmptyStr);
        m_emptyLabel.gameObject.SetActive(false);
        receiveAllButton.isEnabled = false;
        
        // Adds one tab per MailBoxCategory value in enum order, so that tab index i later casts
        // back to the matching category.
        for (int i = 0, C = temp.Length; i < C; i++)
        {
            var typeName = temp.GetValue(i).ToString();
            var tabName = string.Empty;
            switch (typeName)
            {
                case "Presents":
                    tabName = UIStringDatas.GetStringData(UIStringDatas.StringData.PresentsBox);
                    break;
                case "Tickets":
                    tabName = UIStringDatas.GetStringData(UIStringDatas.StringData.Ticket);
                    break;
                case "Gachas":
                    tabName = UIStringDatas.GetStringData(UIStringDatas.StringData.ItemName);
                    break;
                // The Auction tab is added only when its formula value is non-zero; continue skips
                // AddTabbutton, so no tab is created for it.
                case "Auction":
                    if (LocalFormulaTable.Get(
                        LocalFormulaDataTitle.UIControl_Mail_AuctionTab).
                        Value == 0)
                        continue;

                    break;
            }

            tabContainer.AddTabbutton(tabName);
        }

        // The handler is attached before ToggleStateChange picks the starting tab.
        tabContainer.OnTabSelected += tabButtonChange;
        ToggleStateChange();

        InitDepth();

        // Must be set before the wrap content asks for items, because setData on a tab switch
        // fills the list through this callback.
        scrollViewWrap.onInitializeItem = new UIWrapContentEx.OnInitializeItem(OnInitializeItemRenderer);
    }

    private void OnInitializeItemRenderer(GameObject go, int wrapIndex, int realIndex, object data)
    {
        // The wrap content can pass a negative real index, so -3 reads element 3.
        realIndex = Mathf.Abs(realIndex);

        MailBoxListRenderer mailBoxListRenderer = go.GetComponent<MailBoxListRenderer>();
        // Rows without a renderer, or past the end of the list (index 5 with 5 mails), are hidden
        // instead of filled.
        if (mailBoxListRenderer == null || m_mailInfos.Count <= realIndex)
        {
            go.SetActive(false);
            return;
        }

        go.SetActive(true);

        mailBoxListRenderer.setData(m_mailInfos[realIndex], mailButtonClick);
    }

	private void Start()
	{
        base.Start();

        if (dialogShow != null)
            dialogShow(true);
    }

    /// <summary>
    /// Walks the tabs from last to first and overwrites the choice at every tab that has mail, so
    /// the lowest such index wins; with counts [0, 2, 5] the result is tab 1, and with no mail it
    /// stays 0.
    /// </summary>
    private void ToggleStateChange()
    {
        // Indexed by tab position, which relies on tabs having been added in enum order.
        var tabValues = (MailBoxCategory[])Enum.GetValues(typeof(MailBoxCategory));

        int firstTabWithMail = 0;
        for (int i = tabContainer.tabbuttons.Count - 1; i >= 0; --i)
        {
            int mailTypeCount = Assets.Script.Engine.Engine.Instance.MailBoxManager.GetMailTypeCount(tabValues[i]);
            if (mailTypeCount > 0)
                firstTabWithMail = i;
        }

        tabContainer.selectedTabbuttonIndex = firstTabWithMail;
    }

    private void Update()
    {
        // Re-reads every tab's mail count each frame so the new-mail icon follows the manager's
        // state.
        var tabValues = (MailBoxCategory[])Enum.GetValues(typeof(MailBoxCategory));

        for (int i = 0; i < tabContainer.tabbuttons.Count; i++)
        {
            int mailTypeCount = Assets.Script.Engine.Engine.Instance.MailBoxManager.GetMailTypeCount(tabValues[i]);
            tabContainer.tabbuttons[i].newIconVisible = (mailTypeCount == 0) ? false : true;
        }

        // Nothing to count down until a mail list reply has started the cooldown.
        if (m_refreshButtonCooltime <= 0.0f)
            return;

        // Unscaled time keeps the cooldown running even when time scale changes.
        m_timeChecker += Assets.Script.Engine.Engine.Instance.UnscaledDeltaTime;
        if (m_timeChecker >= 1f)
            RefreshButtonStateChecker();
    }

    /// <summary>
    /// Takes one second off the cooldown per call. CreateMailBox sets the cooldown to 10 and the
    /// checker to 1, so the first frame drops it to 9 and disables the button; nine more seconds
    /// bring it to 0 and enable the button again. A frame longer than one second consumes only one
    /// second, and the rest carries over to later frames.
    /// </summary>
    private void RefreshButtonStateChecker()
    {
        m_timeChecker -= 1f;
        m_refreshButtonCooltime--;
        refreshButton.isEnabled = m_refreshButtonCooltime <= 0.0f;
    }

    /// <summary>
    /// Creates the top goods bar only once per dialog; its close action is fadeoutEffect, so
    /// closing from the bar runs the fade-out path.
    /// </summary>
    public void SetShopDialog(Action<int> OnShopCreate) {
        this.ShopDialog = OnShopCreate;

        if (m_topGoodsBar == null)
        {
            m_topGoodsBar = Instantiate(TopGoodsBarPrefeb) as TopGoodsBar;
            m_topGoodsBar.transform.parent = this.transform;
            m_topGoodsBar.transform.localScale = Vector3.one;
            m_topGoodsBar.transform.localPosition = Vector3.zero;
            m_topGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.MailBox), fadeoutEffect, this.ShopDialog, null, TopGoodsBarType.NormalType);
            m_topGoodsBar.SetEnableMailBox(false);
        }
    }

    protected override void FadeInFinished()
    {
        base.FadeInFinished();

		// Culling is switched off once the dialog is fully shown; fadeoutEffect and
		// DisposeImplement switch it back on.
		Assets.Script.Engine.Engine.CullingMask(false);
    }

    /// <summary>
    /// Shared completion path after a mail is claimed: the selection dialogs call it with the mail
    /// number, and the reply handlers call it directly. It drops the matching entry from the local
    /// list and re-binds the scroll view.
    /// </summary>
    private void RemoveRenderer(long mailNo)
    {
        if(isNotStackItem)
        {
            MailBoxCategory mailBoxCategory = ((MailBoxCategory)tabContainer.selectedTabbuttonIndex);
            mailboxManager.ReceiveMail(mailBoxCategory, m_receiveMailBoxIndex);
        }

        // If the number appears more than once, the last match is removed; if none matches, the
        // list is re-bound unchanged.
        int findIndex = -1;

        for (int i = 0; i < m_mailInfos.Count; i++)
        {
            if (m_mailInfos[i].MailNO == mailNo)
            {
                findIndex = i;
            }
        }

        if (findIndex != -1)
            m_mailInfos.RemoveAt(findIndex);

        setData(m_mailInfos.ToArray());
    }

    /// <summary>
    /// Handles the reply to a single-mail receive request. Every delta is computed from the
    /// client's current values before they are overwritten with the packet's totals at the end, so
    /// this order must be kept.
    /// </summary>
    private void ProcessMailReceiveConfirmPackt(MailItemReceiveConfirmPacket packet)
    {
        // Cleared first so a repeated reply does not reuse the old mail number.
        m_receiveMailBoxIndex = -1;

        if (packet.Result == MailItemReceiveConfirmPacket.ResultType.SUCCESS)
        {
            MailBoxCategory mailBoxCategory = ((MailBoxCategory)tabContainer.selectedTabbuttonIndex);

            m_rewardElements.Clear();

            mailboxManager.ReceiveMail(mailBoxCategory, packet.MailNO);

            UIContainer uiContainer = Engine.Instance.UIContainer;
            InventoryManager inventoryManager = Engine.Instance.InventoryManager;

            //화폐
            long goldDelta = packet.Gold.RawValue - inventoryManager.CurrentGold.RawValue;
            long gemDelta = packet.Gem.RawValue - inventoryManager.CurrentGem.RawValue;
            int honorDelta = packet.HonorPoint - inventoryManager.CurrentHonor;
            int akkadDelta = packet.Akkad - inventoryManager.CurrentAkkad;
            int ticketDelta = packet.TicketCount - Assets.Script.Engine.Engine.Instance.TicketManager.GetUserTicketCount(UserTicketType.PVE);

            // The long gold and gem deltas are narrowed to int for RewardInfo.
            if (goldDelta > 0)
                m_rewardElements.Enqueue(new RewardInfo(RewardType.Gold, (int)goldDelta));

            if (gemDelta > 0)
                m_rewardElements.Enqueue(new RewardInfo(RewardType.Gem, (int)gemDelta));

            if (akkadDelta > 0)
                m_rewardElements.Enqueue(new RewardInfo(RewardType.Akkad, akkadDelta));

            if (honorDelta > 0)
                m_rewardElements.Enqueue(new RewardInfo(RewardType.Honor, honorDelta));

            //Player Exp, RoyalRank Exp, SKill Point
            long myExpDelta = packet.Exp.RawValue - Assets.Script.Engine.Engine.Instance.GetPlayerInfo(Assets.Script.Engine.Engine.Instance.Player.ClassID).Exp.RawValue;
            long royalRankExpDelta = packet.RoyalRankExp - Assets.Script.Engine.Engine.Instance.RoyalRankExp;
            int skillPointDelta = packet.SkillPoint - Assets.Script.Engine.Engine.Instance.InventoryManager.CurrentSP;

            if (myExpDelta > 0)
                m_rewardElements.Enqueue(new RewardInfo(RewardType.MailExp, myExpDelta));

            if (royalRankExpDelta > 0)
                m_rewardElements.Enqueue(new RewardInfo(RewardType.RoyalExp, royalRankExpDelta));

            if (skillPointDelta > 0)
                m_rewardElements.Enqueue(new RewardInfo(RewardType.SkillPoint, skillPointDelta));

            // Ticket gains are announced only while the Tickets tab is selected.
            bool ticketHasRefresh = tabContainer.selectedTabbuttonIndex == (int)MailBoxCategory.Tickets;

            if (ticketDelta > 0 && ticketHasRefresh)
                m_rewardElements.Enqueue(new RewardInfo(RewardType.RewardTicketCount, ticketDelta));

            // Starts the notice chain now; the following notices appear one after another as each
            // closes.
            ShowReward();

            int depth = 0;

            // Result dialogs are placed 50 depth above the scroll view's parent panel; without a
            // scroll view they use depth 0.
            if (m_scrollViewTarget != null)
            {
                var uiPanel = m_scrollViewTarget.transform.parent.GetComponent<UIPanel>();
                depth = uiPanel.depth + 50;
            }

            //아이템 획득
            if (packet.InventoryItem.Length != 0)
            {
                inventoryManager.AddOrAppendItem(packet.InventoryItem, false, true, false);

                // A single item opens the single-result dialog; two or more open the multi-result
                // dialog.
                if (packet.InventoryItem.Length == 1)
                {
                    uiContainer.CreateItemBuyResultDialog(packet.InventoryItem[0], UIDefines.ItemRecieveType.Reward, null, -1, PurchaseType.Mail, -1, depth);
                }
                else
                {
                    uiContainer.CreateItemMultiBuyResultDialog(packet.InventoryItem, null, PurchaseType.Mail, 0, 0);
                }
            }

            //누적 아이템 획득
            if (packet.StackInventoryItem.Length != 0)
            {
                // Builds the gained amount for each stack item before the inventory is refreshed:
                // owning 3 and receiving a total of 5 shows 2, and an item not yet owned shows the
                // full count.
                var ResultstackItems = new List<StackInventoryItem>();

                for (int i = 0; i < packet.StackInventoryItem.Length; ++i)
                {
                    var sourceList = new StackInventoryItem(packet.StackInventoryItem[i].StackItemTableID, packet.StackInventoryItem[i].Count, packet.StackInventoryItem[i].RemainSec);
                    var destination = Assets.Script.Engine.Engine.Instance.InventoryManager.GetStackInventoryItem(sourceList.StackItemTableID);
                    sourceList.Count = (destination != null) ? sourceList.Count - destination.Count : sourceList.Count;
                    ResultstackItems.Add(sourceList);
                }

                // Must run after the loop above, or the gained amounts would be measured against
                // the new totals.
                inventoryManager.RefreshStackItem(packet.StackInventoryItem);

                if (ResultstackItems.Count == 1)
                {
                    uiContainer.CreateItemBuyResultDialog(ResultstackItems[0], UIDefines.ItemRecieveType.Reward, depth);
                }
                else
                {
                    uiContainer.CreateItemMultiBuyResultDialog(ResultstackItems.ToArray(), null, PurchaseType.Mail, 0, 0);
                }

            }

            // A ticket count of -1 means the packet carries no ticket state, so the ticket manager
            // keeps its current value.
            if (packet.TicketCount != -1)
            {
                var ticket = new UserTicketInfo()
                {
                    TicketCount = packet.TicketCount,
                    RemainSec = packet.RemainTime
                };
                Engine.Instance.TicketManager.Set(UserTicketType.PVE, ticket);
            }

            // Rebinds the list before the totals below are written.
            RemoveRenderer(packet.MailNO);

            // Replaces the client totals with the server's values, which also sets the baseline
            // for the next delta.
            inventoryManager.CurrentGold = packet.Gold;
            inventoryManager.CurrentGem = packet.Gem;
            inventoryManager.CurrentHonor = packet.HonorPoint;
            inventoryManager.CurrentAkkad = packet.Akkad;

            Assets.Script.Engine.Engine.Instance.SetCreatureLevelExp(packet.Level, packet.Exp);
            Assets.Script.Engine.Engine.Instance.RoyalRankExp = packet.RoyalRankExp;

            Assets.Script.Engine.Engine.Instance.InventoryManager.CurrentSP = packet.SkillPoint;
        }

        else
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateNoticeDialog(0
                , UIStringDatas.GetStringData(UIStringDatas.StringData.Notice)
                , UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), ErrorTable.Get((int)packet.Result));
        }

        // Runs on success and on failure so the dimmer does not stay on screen.
        DisableDimmer();
    }

    /// <summary>
    /// Remembers the mail number for whichever flow follows, then sends the mail to a selection
    /// dialog by type; any other type is claimed directly through a receive request.
    /// </summary>
    private void mailButtonClick(long mailNo, MailType type, int mailTypeValue)
    {
        m_receiveMailBoxIndex = mailNo;

        switch (type)
        {
            case MailType.NickNameChange:
                onNickNameChange();
                break;
            case MailType.JewerlySelection:
                onJewelryItemSelect(mailTypeValue);
                break;
            case MailType.SelectedItem:
                OnEquipmentItemSelect(mailTypeValue);
                break;
            case MailType.SelectedRune:
                OnCreateRuneSelectDialog(mailTypeValue);
                break;
            default:
                onSendMailItem();
                break;
        }
    }

    private void OnCreateRuneSelectDialog(int mailTypeValue)
    {
        // The selection dialog's callback is RemoveRenderer.
        Engine.Instance.UIContainer.CreateRuneSelectDialog(mailTypeValue, m_receiveMailBoxIndex, RemoveRenderer);
    }

    private void onNickNameChange()
    {
        Engine.Instance.UIContainer.CreateNameChangeDialog(m_receiveMailBoxIndex, RemoveRenderer);
        // Set after the dialog is created, so RemoveRenderer later also reports the mail as
        // received to the manager.
        isNotStackItem = true;
    }

    private void onJewelryItemSelect(int mailId)
    {
        // A mail without a positive id opens no dialog and leaves isNotStackItem unchanged.
        if(mailId <= 0)
        {
            return;            
        }

        List<int> apperList = AccessoriesSelectTable.GetAccessoriesItemList(mailId);

        // The kinds this box allows (kept by the GetAccessoriesItemList call above) decide between
        // the full jewelry picker, for more than one, and a single-grade item picker.
        if(AccessoriesSelectTable.GetCheckAccessoriesList().Count > 1)
        {
            Engine.Instance.UIContainer.CreateJewarlySelectDialog(m_receiveMailBoxIndex, RemoveRenderer, mailId);
        }
        else
        {
            // Picks the last position whose value is 1: [0, 0, 1, 0] gives 2; with no 1 it stays
            // 0.
            int selectIndex = 0;
            for(int i = 0; i < apperList.Count; i++)
            {
                if(apperList[i] == 1)
                {
                    selectIndex = i;
                }
            }

            AccessoriesSelectInfo asInfo = AccessoriesSelectTable.Get(mailId);
            // No dialog opens when the table has no row for this id, but isNotStackItem is still
            // set below.
            if(asInfo != null)
            {
                Engine.Instance.UIContainer.CreateItemSelectDialog(m_receiveMailBoxIndex, selectIndex, asInfo.Grade, RemoveRenderer);
            }
        }
        isNotStackItem = true;
    }

    private void OnEquipmentItemSelect(int mileageStep)
    {
        // The method group resolves to the SendItemSelectedPacket overload that matches the
        // dialog's callback type.
        Engine.Instance.UIContainer.CreateEquipItemTypeSelectDialog(mileageStep, GradeType.X, SendItemSelectedPacket);
    }

    private void onSendMailItem()
    {
        // Blocks input for up to 3 seconds while the request is sent.
        Engine.Instance.UIContainer.BlockScreen(false, 3f);

        var request = new MailItemReceiveRequestPacket();
        request.MailNO = m_receiveMailBoxIndex;

        PacketBoomerangForGameServer<MailItemReceiveRequestPacket, MailItemReceiveConfirmPacket> packetBoomerang = new PacketBoomerangForGameServer<MailItemReceiveRequestPacket, MailItemReceiveConfirmPacket>(request);
        // The reply goes to ProcessMailReceiveConfirmPackt; a failed exchange goes to
        // OnFailPacketReceive, which resets the stored mail number.
        StartCoroutine(packetBoomerang.Go(this, ProcessMailReceiveConfirmPackt, true, OnFailPacketReceive, false));
    }

    private void setDefault()
    {
        // Starts a second fade-in on the same object, this time with ease-in.
        var tween = TweenAlpha.Begin(this.gameObject, 0.05f, 1);
        tween.method = UITweener.Method.EaseIn;
        tween.from = 0;
    }

    /// <summary>
    /// Updates the empty label and receive-all button first, then hands the array to the wrap
    /// content and scrolls back to the start.
    /// </summary>
    public void setData(MailBoxInfo[] _arguments)
    {
        RefreshRenderers();
        
        scrollViewWrap.SetDatas(_arguments);

        if(m_scrollViewTarget == null)
        {
            // Looked up once and cached; ProcessMailReceiveConfirmPackt and
            // ReceiveItemSelectedPacket also use it to place result dialogs.
            m_scrollViewTarget = scrollViewWrap.transform.parent.GetComponent<UIScrollView>();
        }

        m_scrollViewTarget.SetDragAmount(0.0f, 0.0f, false);
    }

    /// <summary>
    /// Sets the empty label and receive-all button from m_mailInfos. On the Gachas tab, receive-all
    /// is enabled only if some mail is a stack item or a package whose AllGetUse is above 0; with
    /// only other mail types, it stays disabled.
    /// </summary>
    private void RefreshRenderers()
    {
        m_emptyLabel.gameObject.SetActive(true);
        receiveAllButton.isEnabled = false;

        bool isHaveMail = (m_mailInfos != null && m_mailInfos.Count > 0);

        m_emptyLabel.gameObject.SetActive(!isHaveMail);

        bool isMailCategoryGachas = false;
        if (tabContainer.selectedTabbuttonIndex == (int)MailBoxCategory.Gachas && m_mailInfos != null && m_mailInfos.Count > 0)
        {
            for (int i = 0; i < m_mailInfos.Count; i++)
            {
                if (m_mailInfos[i].MailType == MailType.StackItem)
                {
                    isMailCategoryGachas = true;
                    break;
                }
                else if (m_mailInfos[i].MailType == MailType.PackageItemTable && PackageItemTable.Get(m_mailInfos[i].MailTypeValue).AllGetUse > 0)
                {
                    isMailCategoryGachas = true;
                    break;
                }
            }

            isHaveMail = isMailCategoryGachas;
        }

        receiveAllButton.isEnabled = isHaveMail;

        // With nothing claimable, the wrap content's count is forced to 0.
        if(!isHaveMail)
        {
            scrollViewWrap.totalDataCount = 0;
        }
    }

    /// <summary>
    /// The argument is ignored; the category always comes from the tab container's current
    /// selection.
    /// </summary>
    private void tabButtonChange(int _value)
    {
        m_mailInfos = mailboxManager.Get((MailBoxCategory)tabContainer.selectedTabbuttonIndex);

        // An empty or missing category only updates the label and button and returns before
        // sorting.
        if(m_mailInfos == null || m_mailInfos.Count <= 0)
        {
            RefreshRenderers();
            return;
        }

        // Sorts the manager's list in place, so the manager sees the same order.
        m_mailInfos.Sort(CompareMailBoxInfo);

        setData(m_mailInfos.ToArray());
    }

    /// <summary>
    /// Ascending by remaining seconds, so mail that expires soonest comes first: 3600 against 7200
    /// returns -1.
    /// </summary>
    public static int CompareMailBoxInfo(MailBoxInfo x, MailBoxInfo y)
    {
        if (x.RemainSec > y.RemainSec)
            return 1;

        if (x.RemainSec < y.RemainSec)
            return -1;

        return 0;
    }

    #region EventHandler

    /// <summary>
    /// Button targets are matched by GameObject; any other object is ignored.
    /// </summary>
    public void OnButtonClick(GameObject _target)
    {
        if (_target == refreshButton.gameObject)
        {
            ShowMailBox();
            return;
        }

        if (_target == receiveAllButton.gameObject)
        {
            MailBoxAllRecieveButtonClick();
            return;
        }
    }
    #endregion

    #region FadeOut
    private void fadeoutEffect()
    {
		// Restores culling before the fade-out starts, then the tween calls selfDestroyDialog by
		// name when it finishes.
		Assets.Script.Engine.Engine.CullingMask(true);

        if(OnClose != null)
            OnClose();
            
        var tween = TweenAlpha.Begin(gameObject, 0.05f, 0);
        tween.method = UITweener.Method.EaseOut;
        tween.eventReceiver = this.gameObject;
        tween.callWhenFinished = "selfDestroyDialog";
    }
    #endregion

    #region MailBoxAllRecieveButtonClick
    private void MailBoxAllRecieveButtonClick()
    {
        var request = new MailItemReceiveRequestAllPacket();

        // Maps the selected tab to its category; other tab indexes leave the category unset here.
        switch (this.tabContainer.selectedTabbuttonIndex)
        {
            case (int)MailBoxCategory.Presents:
                request.MailBoxCategory = MailBoxCategory.Presents;
                break;
            case (int)MailBoxCategory.Tickets:
                request.MailBoxCategory = MailBoxCategory.Tickets;
                break;
            case (int)MailBoxCategory.Gachas:
                request.MailBoxCategory = MailBoxCategory.Gachas;
                break;
        }

        m_allRecieveCategory = request.MailBoxCategory;

        PacketBoomerangForGameServer<MailItemReceiveRequestAllPacket, MailItemReceiveAllConfirmPacket> packetBoomerang = new PacketBoomerangForGameServer<MailItemReceiveRequestAllPacket, MailItemReceiveAllConfirmPacket>(request);
        // The reply is handled by RecieveAllMailsConfirmPacket; no failure callback is passed.
        StartCoroutine(packetBoomerang.Go(this, RecieveAllMailsConfirmPacket, true));
    }

    private void RecieveAllMailsConfirmPacket(MailItemReceiveAllConfirmPacket _packet)
    {
        if (_packet.IsSuccess)
        {
            // The Gachas reply carries items and the numbers of deleted mail, so it skips the
            // currency and experience updates below.
            if (m_allRecieveCategory == MailBoxCategory.Gachas)
            {
                ShowGachasItemReward(_packet.StackInventoryItem, _packet.DeleteMailNOs);
                return;
            }

            m_rewardElements.Clear();
           
            // Clears the list held by the manager for the claimed category.
            var mailboxElements = Engine.Instance.MailBoxManager.Get(m_allRecieveCategory);
            mailboxElements.Clear();

            long goldDelta = _packet.Gold.RawValue - Engine.Instance.InventoryManager.CurrentGold.RawValue;
            long gemDelta = _packet.Gem.RawValue - Engine.Instance.InventoryManager.CurrentGem.RawValue;
            int akkadDelta = _packet.Akkad - Engine.Instance.InventoryManager.CurrentAkkad;
            int honorDelta = _packet.HonorPoint - Engine.Instance.InventoryManager.CurrentHonor;
            // Unlike a single claim, ticket gains are announced here whatever tab is selected.
            int ticketDelta = _packet.TicketCount - Engine.Instance.TicketManager.GetUserTicketCount(UserTicketType.PVE);

            if (goldDelta > 0)
                m_rewardElements.Enqueue(new RewardInfo(RewardType.Gold, (int)goldDelta));
            if (gemDelta > 0)
                m_rewardElements.Enqueue(new RewardInfo(RewardType.Gem, (int)gemDelta));

            if (honorDelta > 0)
                m_rewardElements.Enqueue(new RewardInfo(RewardType.Honor, honorDelta));

            if (akkadDelta > 0)
                m_rewardElements.Enqueue(new RewardInfo(RewardType.Akkad, akkadDelta));

            if (ticketDelta > 0)
                m_rewardElements.Enqueue(new RewardInfo(RewardType.RewardTicketCount, ticketDelta));


            //Player Exp, RoyalRank Exp, SKill Point
            long myExpDelta = _packet.Exp.RawValue - Assets.Script.Engine.Engine.Instance.GetPlayerInfo(Engine.Instance.Player.ClassID).Exp.RawValue;
            long royalRankExpDelta = _packet.RoyalRankExp - Assets.Script.Engine.Engine.Instance.RoyalRankExp;
            int skillPointDelta = _packet.SkillPoint - Engine.Instance.InventoryManager.CurrentSP;

            if (myExpDelta > 0)
                m_rewardElements.Enqueue(new RewardInfo(RewardType.MailExp, myExpDelta));

            if (royalRankExpDelta > 0)
                m_rewardElements.Enqueue(new RewardInfo(RewardType.RoyalExp, royalRankExpDelta));

            if (skillPointDelta > 0)
                m_rewardElements.Enqueue(new RewardInfo(RewardType.SkillPoint, skillPointDelta));

            ShowReward();

            Engine.Instance.InventoryManager.CurrentGold = _packet.Gold;
            Engine.Instance.InventoryManager.CurrentGem = _packet.Gem;
            Engine.Instance.InventoryManager.CurrentHonor = _packet.HonorPoint;
            Engine.Instance.InventoryManager.CurrentAkkad = _packet.Akkad;


            Engine.Instance.SetCreatureLevelExp(_packet.Level, _packet.Exp);
            Engine.Instance.RoyalRankExp = _packet.RoyalRankExp;

            Engine.Instance.InventoryManager.CurrentSP = _packet.SkillPoint;

            // Ticket state is written from the packet without the -1 check used for single claims.
            UserTicketInfo ticket = new UserTicketInfo();
            ticket.UserTicketType = UserTicketType.PVE;
            ticket.TicketCount = _packet.TicketCount;
            ticket.RemainSec = _packet.RemainTime;

            Engine.Instance.TicketManager.Set(ticket.UserTicketType, ticket);


            // Runs before re-reading the list, so the label and button reflect the previous
            // m_mailInfos; setData below refreshes them again.
            RefreshRenderers();

            var Temp = mailboxManager.Get((MailBoxCategory)tabContainer.selectedTabbuttonIndex);
            Temp.Sort(CompareMailBoxInfo);

            setData(Temp.ToArray());
        }
        else
        {
            UIContainer uiContainer = Engine.Instance.UIContainer;
            uiContainer.CreateNoticeDialog(0
                , UIStringDatas.GetStringData(UIStringDatas.StringData.Failed)
                , UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm)
                , UIStringDatas.GetStringData(UIStringDatas.StringData.MailAllReceiveFailed));
        }
    }

    private void ShowGachasItemReward(StackInventoryItem[] itemArray, long[] DeleteMailNOs)
    {
        // An empty item array shows nothing and leaves the list untouched.
        if(itemArray.Length > 0)
        {
            Engine.Instance.UIContainer.CreateItemAllResultDialog(itemArray);

            RefresGachasItemReward(DeleteMailNOs);
        }
    }

    /// <summary>
    /// Keeps only mail whose number is not in DeleteMailNOs, clears the category list, passes the
    /// remaining mail to the manager's Refresh, and then re-binds the sorted result. With mails 1,
    /// 2, 3 and deleted numbers [2], mails 1 and 3 are kept.
    /// </summary>
    private void RefresGachasItemReward(long[] DeleteMailNOs)
    {
        var TempMailList = mailboxManager.Get((MailBoxCategory)tabContainer.selectedTabbuttonIndex);

        var deleteMail = new List<MailBoxInfo>();

        for(int i = 0; i < TempMailList.Count; i++)
        {
            // True means the mail was not deleted and stays in the list.
            bool isSameMail = true;

            for(int j = 0; j < DeleteMailNOs.Length; j++)
            {
                if(TempMailList[i].MailNO == DeleteMailNOs[j])
                {
                    isSameMail = false;
                }
            }

            if(isSameMail)
            {
                deleteMail.Add(TempMailList[i]);
            }
        }

        var TempMailBoxInfo = Engine.Instance.MailBoxManager.Get((MailBoxCategory)tabContainer.selectedTabbuttonIndex);
        TempMailBoxInfo.Clear();

        Engine.Instance.MailBoxManager.Refresh(deleteMail.ToArray());

        RefreshRenderers();

        var Temp = mailboxManager.Get((MailBoxCategory)tabContainer.selectedTabbuttonIndex);
        Temp.Sort(CompareMailBoxInfo);

        setData(Temp.ToArray());
    }

    /// <summary>
    /// Shows one queued notice and subscribes itself to that notice's DestroyComplete, so the queue
    /// drains one notice at a time until it is empty.
    /// </summary>
    private void ShowReward()
    {
        if (m_rewardElements.Count == 0)
            return;

        RewardInfo rewardInfo = m_rewardElements.Dequeue();

        UIContainer uiContainer = Engine.Instance.UIContainer;
        NoticeWindow noticeWindow = uiContainer.CreateRewardNotice(rewardInfo);
        noticeWindow.DestroyComplete += ShowReward;
    }
    #endregion

    #region selfDestroyDialog
    /// <summary>
    /// Tells the owner the dialog is hidden, then destroys it; fadeoutEffect reaches this through
    /// the tween's callback name.
    /// </summary>
    private void selfDestroyDialog()
    {
        if (dialogShow != null)
            dialogShow(false);

        Destroy(this.gameObject);
    }

    protected override void DisposeImplement() {

        selfDestroyDialog();
      
        Assets.Script.Engine.Engine.CullingMask(true);
    }
    #endregion

    #region ShowMailBox
    /// <summary>
    /// Requests the full mail list; the reply goes to CreateMailBox.
    /// </summary>
    public void ShowMailBox()
    {
        var request = new NewMailRequestPacket();
        PacketBoomerangForGameServer<NewMailRequestPacket, NewMailConfirmPacket> packetBoomerang = new PacketBoomerangForGameServer<NewMailRequestPacket, NewMailConfirmPacket>(request);
        StartCoroutine(packetBoomerang.Go(this, CreateMailBox, true));
    }

    /// <summary>
    /// The cooldown starts and the current tab is rebuilt even when the request failed, in which
    /// case the manager keeps its old data.
    /// </summary>
    private void CreateMailBox(NewMailConfirmPacket _packet)
    {
        if(_packet.IsSuccess)
        {
            Assets.Script.Engine.Engine.Instance.MailBoxManager.Refresh(_packet.MailBoxInfos);
        }

        m_refreshButtonCooltime = m_refreshStateTime;
        // A checker value of 1 makes the next Update consume the first second right away.
        m_timeChecker = 1f;
        tabButtonChange(tabContainer.selectedTabbuttonIndex);

        AttendEventHelper.UpdatePurchaseInfo(_packet.PurchaseAttendInfos);
    }

    #endregion
    /// <summary>
    /// Clears the stored mail number and the dimmer when a receive exchange fails.
    /// </summary>
    void OnFailPacketReceive(PacketBoomerangResult _packet)
    {
        m_receiveMailBoxIndex = -1;
        DisableDimmer();
    }

    /// <summary>
    /// This overload only clears the dimmer; it sends nothing.
    /// </summary>
    public void SendItemSelectedPacket(int idx)
    {
        Engine.Instance.UIContainer.DisableDimmer();
    }

    public void SendItemSelectedPacket(ItemType selectedType)
    {
        Engine.Instance.UIContainer.BlockScreen(false, 3f);

        var request = new ItemSelectedRequestPacket();
        // Pairs the chosen item type with the mail remembered from the click.
        request.MailNO = m_receiveMailBoxIndex;
        request.ItemType = selectedType;

        PacketBoomerangForGameServer<ItemSelectedRequestPacket, ItemSelectedConfirmPacket> packetBoomerang =
            new PacketBoomerangForGameServer<ItemSelectedRequestPacket, ItemSelectedConfirmPacket>(request,
                UIStringDatas.GetStringData(UIStringDatas.StringData.ServerConnectingFailed),
                UIStringDatas.GetStringData(UIStringDatas.StringData.ServerNotResponse),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Failed));
        StartCoroutine(packetBoomerang.Go(this, ReceiveItemSelectedPacket, true, FailItemSelectedPacket));
    }

    /// <summary>
    /// The dimmer is cleared first so it goes away on success and on failure alike.
    /// </summary>
    public void ReceiveItemSelectedPacket(ItemSelectedConfirmPacket packet)
    {
        Engine.Instance.UIContainer.DisableDimmer();

        if (packet.IsSuccess)
        {
            UIContainer uiContainer = Engine.Instance.UIContainer;
            InventoryManager inventoryManager = Engine.Instance.InventoryManager;

            int depth = 0;

            if (m_scrollViewTarget != null)
            {
                var uiPanel = m_scrollViewTarget.transform.parent.GetComponent<UIPanel>();
                depth = uiPanel.depth + 50;
            }

            if (packet.InventoryItem != null)
            {
                // A successful reply adds the single item, shows its result dialog above the list,
                // and removes the mail by the stored number.
                inventoryManager.AddOrAppendItem(packet.InventoryItem, false, false, false);
                uiContainer.CreateItemBuyResultDialog(packet.InventoryItem, UIDefines.ItemRecieveType.Reward, null, -1, PurchaseType.Mail, -1, depth);
            }

            RemoveRenderer(m_receiveMailBoxIndex);
        }
        else
        {
            Debug.Log("ItemSelectedConfirmPacket : Success : false");
        }
    }

    public void FailItemSelectedPacket(PacketBoomerangResult packet)
    {
        Engine.Instance.UIContainer.DisableDimmer();

        Debug.Log("ItemSelectedConfirmPacket : Fail");
    }

    private void DisableDimmer()
    {
        // Checks for null so the call does nothing when no dimmer exists.
        if (Engine.Instance.UIContainer.GetDimmer != null)
        {
            Engine.Instance.UIContainer.GetDimmer.gameObject.SetActive(false);
        }
    }
}
