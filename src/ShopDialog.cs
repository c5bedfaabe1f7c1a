/*
 * Runs the in-game shop window: it shows a chosen shop type with its tab buttons, item list,
 * banner, top currency bar, withdrawal button and a mileage gauge with rewards, and it handles the
 * purchase that opens further guild shop steps. SetData is the entry point. It stores the shop
 * type, builds the tab buttons and selects a tab. Selecting a tab through SetTabChoice loads that
 * tab's items into the wrapped list and refreshes the withdrawal button and the mileage panel.
 * m_currentShopType and m_tabType are shared by every refresh path, and setting m_tabType to -1
 * forces the next selection to reload. Rewards from purchases and mileage claims sit in a queue
 * and are shown one window at a time, each one opening when the previous window closes.
 */
using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Common;

using Assets.Script.Common;

public class ShopDialog : ShopBaseDialog
{
    /// <summary>
    /// Inspector-set rule for the iOS review server: it lists shop table IDs to hide in one shop
    /// type and tab. Inside this class the name Exception refers to this struct, not to
    /// System.Exception.
    /// </summary>
    [System.Serializable]
    public struct Exception
    {
        public ShopType shopType;
        public int tabIndex;
        /// <summary>
        /// Compared against ShopItemInfo.ShopTableID in CheckIOSException; a match hides that item.
        /// </summary>
        public int[] itemList;
    }

    #region FIELD
    [SerializeField]
    private UIWrapContentEx m_wrappedContentEx;
    [SerializeField]
    [Header("텝")]
    private UIButton _inventoryMenuTabButtonRenderer;

    [SerializeField]
    private UIGrid m_tabContainerGrid;
    [SerializeField]
    private GameObject _shopMenuBar;
    [SerializeField]
    private GameObject _withdrawalGameObject;
    [SerializeField]
    private TopGoodsBar m_topGoodsBarPrefeb;
    [SerializeField]
    private UITextureLoaderFromAssetBundle m_backgroundTexture;

    /// <summary>
    /// Base value added to each row's data index in OnInitItem to form the renderer identifier.
    /// </summary>
    [SerializeField]
    private int m_rendererIdentifireNumber;
    /// <summary>
    /// Base value added to the creation-loop index in CreateTabButtons to form each new tab
    /// button's identifier.
    /// </summary>
    [SerializeField]
    private int m_tabIdentifireNumber;

    [SerializeField]
    [Header("청약 철회")]
    private UILabel m_infoButtonLabel;

    /// <summary>
    /// Index of the selected tab. It is -1 when no tab is selected or a reload is wanted, because
    /// SetTabChoice does nothing when asked for the tab already stored here.
    /// </summary>
    private int m_tabType = -1;

    [SerializeField]
    private ShopBanner m_banner;
    [SerializeField]
    private ShopNavigation m_naviagation;

    [SerializeField]
    [Header("상점 안내문구 출력부")]
    protected UILabel m_speechLabel;
    [SerializeField]
    protected int[] m_npcSpeechStrs;
    [SerializeField]
    protected float m_speechDisplayTime;

    [SerializeField]
    private CostumePrevShowDialog m_costumePrevShowDialogPrefab;
    /// <summary>
    /// Created from the prefab the first time SetCostumeShow runs and reused after that.
    /// </summary>
    private CostumePrevShowDialog m_costumePrevShowDialog;

    private int m_showNarrativeIndex;

    [SerializeField]
    [Header("IOS Review Exception Option")]
    private Exception[] m_iosReviewExceptions;

    [SerializeField]
    [Header("Banner List")]
    private string[] m_normalBannerList;
    [SerializeField]
    private string[] m_guildBannerList;
    [SerializeField]
    private string[] m_blackMarkBannerList;
    [SerializeField]
    private string[] m_iosReviewBannerList;

    #region ADD Mileage Field

    [SerializeField]
    [Header("마일리지")]
    private GameObject m_mileageObject;
    [SerializeField]
    private UIButton m_mileageRewardButton;
    [SerializeField]
    private UIButton m_helpButton;

    [SerializeField]
    private GameObject[] m_gaugeMark;
    [SerializeField]
    private GameObject[] m_gaugeRewardIcon;
    [SerializeField]
    private UILabel[] m_gaugeLabel;

    [SerializeField]
    private UISlider m_gaugeSlier;
    [SerializeField]
    private UILabel m_currentMileageLabel;

    [SerializeField]
    private MileageRewardPopup m_mileageRewardPopup;

    #endregion

    #region ADD Extend Guild Field

    [SerializeField]
    [Header("길드 탭 오픈")]
    private GameObject m_extendGuildTabContainer;
    [SerializeField]
    private UILabel m_extendGuildInfoLabel;
    [SerializeField]
    private UIButton m_extendGuildTabButton;

    #endregion
    #endregion

    /// <summary>
    /// Pool of tab buttons shared by all shop types. Code in this class only adds to it, and
    /// buttons beyond the current type's tab count are deactivated instead of destroyed.
    /// </summary>
    private List<InventoryTabButton> m_tabMenuList = new List<InventoryTabButton>();
    /// <summary>
    /// Holds the items shown for the current tab. It is cleared and refilled by SetShopItem on each
    /// load.
    /// </summary>
    private List<WrapShopItemInfo> m_itemInfoList = new List<WrapShopItemInfo>();

    private UIScrollView m__scrollViewTarget;
    private TopGoodsBar m_topGoodsBar;

    public System.Action<bool> ShowSystemDialog;
    public System.Action OnCloseEvent;

    private const int buttonTabWidth = 160;

    protected override void Awake()
    {
        base.Awake();
        InitDepth();
    }
   
    /// <summary>
    /// Runs every frame so that the new-item badges on the tabs follow the free-item state kept by
    /// ShopDataManager.
    /// </summary>
    private void Update()
    {
        InvaliateTabButtonNewBadges();
    }

    /// <summary>
    /// Creates the top bar once and parents it to this dialog, then sets its title and style for
    /// the current shop type. A shop type not listed in the switch gets an empty title and
    /// NormalType.
    /// </summary>
    private void SetTopGoodsBar()
    {
        if (m_topGoodsBar == null)
        {
            m_topGoodsBar = Instantiate(m_topGoodsBarPrefeb);
            m_topGoodsBar.transform.parent = transform;
            m_topGoodsBar.transform.localScale = Vector3.one;
        }

        string dialogTitle = string.Empty;
        TopGoodsBarType topGoodsBarType = TopGoodsBarType.NormalType;
        switch (m_currentShopType)
        {
            case ShopType.Normal:
                dialogTitle = UIStringDatas.GetStringData(UIStringDatas.StringData.Shop);
                topGoodsBarType = TopGoodsBarType.NormalType;
                break;
            case ShopType.BlackMarket:
                dialogTitle = UIStringDatas.GetStringData(UIStringDatas.StringData.BlackMarketShopTitleStr);
                topGoodsBarType = TopGoodsBarType.AkkadType;
                break;
            case ShopType.Guild:
                dialogTitle = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildShopTitleStr);
                topGoodsBarType = TopGoodsBarType.GuildType;
                break;
        }

        m_topGoodsBar.SetData(
            dialogTitle,
            () =>
            {
                OnButtonClick();
            },
            (resetCount) =>
            {
                // The value the bar passes back is used as the tab index, and this callback always
                // switches back to the Normal shop.
                SetData(ShopType.Normal, resetCount);
            },
            null,
            topGoodsBarType);
    }


    /// <summary>
    /// Data is set only when the preview dialog is first created. While that instance still exists,
    /// later calls do nothing.
    /// </summary>
    private void SetCostumeShow(CostumeRewardInfo data)
    {
        if (m_costumePrevShowDialog == null)
        {
            m_costumePrevShowDialog = Instantiate(m_costumePrevShowDialogPrefab);
            m_costumePrevShowDialog.transform.parent = transform;
            m_costumePrevShowDialog.transform.localPosition = Vector3.zero;
            m_costumePrevShowDialog.transform.localScale = Vector3.one;
            m_costumePrevShowDialog.SetData(data);
        }
    }



    /// <summary>
    /// The shop type must be stored before SetTopGoodsBar reads it, and CreateTabButtons must run
    /// before SetTabChoice indexes m_tabMenuList. The clamp keeps the index inside the pool: with 3
    /// buttons, 7 becomes 2 and -1 becomes 0.
    /// </summary>
    public void SetData(ShopType shopType, int tabIndex)
    {
        m_currentShopType = shopType;
        this.SetTopGoodsBar();

        CreateTabButtons(m_currentShopType);
        this.SetTabChoice(Mathf.Clamp(tabIndex, 0, m_tabMenuList.Count - 1));
        this.SetBanner(shopType);
        SetIOSReviewServerException();
        m_naviagation.Init( shopType);
        // Lets a shop type chosen in the navigation bar reload this dialog through
        // OnSelectShopType.
        m_naviagation.OnSelectButton += OnSelectShopType;
    }

    /// <summary>
    /// On the iOS review server the navigation bar is hidden, so the shop type given to SetData
    /// cannot be changed from it.
    /// </summary>
    private void SetIOSReviewServerException()
    {
        if (Engine.ServerType == ServerLibrary.Packets.LoginConfirmPacket.ServerTypeEnum.IosReview)
            m_naviagation.gameObject.SetActive(false);
        else
            m_naviagation.gameObject.SetActive(true);
    }

    /// <summary>
    /// Resetting m_tabType to -1 makes SetTabChoice(0) reload even if tab 0 was selected in the
    /// previous shop.
    /// </summary>
    private void OnSelectShopType(ShopType shopType)
    {
        this.m_currentShopType = shopType;
        this.m_tabType = -1;

        // For the guild shop, a fresh guild info request is sent for the player's own guild ID.
        if (shopType == ShopType.Guild)
        {
           GuildInfo myGuildInfo =   Engine.Instance.GuildManager.myGuildInfo;
           Engine.Instance.GuildManager.SendGuildInfoRequestPacket(myGuildInfo.GuildID, false);
        }

        this.SetTopGoodsBar();
        this.SetTabChoice(0);
        this.SetBanner(shopType);
        this.CreateTabButtons(m_currentShopType);
    }

    /// <summary>
    /// The iOS review banner list takes precedence over the shop type. A shop type not matched here
    /// leaves the banner unchanged.
    /// </summary>
    private void SetBanner(ShopType type)
    {
        if (Engine.ServerType == ServerLibrary.Packets.LoginConfirmPacket.ServerTypeEnum.IosReview)
        {
            m_banner.SetData(m_iosReviewBannerList);
        }
        else if (type == ShopType.Normal)
        {
            m_banner.SetData(m_normalBannerList);
        }
        else if (type == ShopType.Guild)
        {
            m_banner.SetData(m_guildBannerList);
        }
        else if (type == ShopType.BlackMarket)
        {
            m_banner.SetData(m_blackMarkBannerList);
        }
    }

    /// <summary>
    /// Fetches the tab's available items and keeps only those CheckIOSException allows. The result
    /// goes to the wrapped list, whose positions are reset before and after the data change.
    /// OnInitItem then fills each row the list asks for.
    /// </summary>
    private void SetShopItem(ShopType shopType, int tabIndex)
    {
        var items = Engine.Instance.ShopDataManager.GetAvailableItemList(shopType, tabIndex);
        m_itemInfoList.Clear();

        if (IsValidateShopItem(shopType, tabIndex))
        {
            for (int i = 0; i < items.Length; ++i)
            {
                if (CheckIOSException(shopType, tabIndex, items[i].Info))
                {
                    m_itemInfoList.Add(items[i]);
                }
            }
        }

        m_wrappedContentEx.ResetAllPosition();
        m_wrappedContentEx.SetDatas<WrapShopItemInfo>(m_itemInfoList);
        m_wrappedContentEx.onInitializeItem = OnInitItem;
        m_wrappedContentEx.ResetAllPosition();
    }

    /// <summary>
    /// Hides the guild-extension container and returns true, so this check lets every item through.
    /// </summary>
    private bool IsValidateShopItem(ShopType shopType, int tabIndex)
    {
        m_extendGuildTabContainer.SetActive(false);
        return true;
    }

    /// <summary>
    /// Returns true (show the item) on any server other than iOS review. On that server an item is
    /// hidden when some rule matches both the shop type and the tab and lists the item's table ID.
    /// For example, a rule {Normal, 1, [501, 502]} hides ID 502 in Normal tab 1 but not in tab 2.
    /// </summary>
    private bool CheckIOSException(ShopType type, int tabIndex, ShopItemInfo info)
    {
        if(Engine.ServerType != ServerLibrary.Packets.LoginConfirmPacket.ServerTypeEnum.IosReview)
            return true;

        for (int i = 0; i < m_iosReviewExceptions.Length; i++)
        {
            Exception e = m_iosReviewExceptions[i];
            if (type == e.shopType && tabIndex == e.tabIndex)
            {
                for (int j = 0; j < e.itemList.Length; j++)
                {
                    if (info.ShopTableID == e.itemList[j])
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }
    /// <summary>
    /// Called by the wrapped list for each row it fills. Data that is not a WrapShopItemInfo leaves
    /// the row untouched. The second argument is true when the item has no level requirement. The
    /// identifier is the base number plus the data index: with base 1000, the row for item 4 gets
    /// 1004.
    /// </summary>
    private void OnInitItem(GameObject go, int wrapIndex, int realIndex, object data)
    {
        WrapShopItemInfo wrapObj = data as WrapShopItemInfo;

        if (wrapObj == null)
            return;

        ShopRenderer m_shopRenderer = go.GetComponent<ShopRenderer>();

        if (m_shopRenderer != null)
        {
            m_shopRenderer.SetData(
                wrapObj,
                wrapObj.Info.RequireMinLevel == 0,
                index => OnShopClick(index),
                null,
                SetCostumeShow);

            m_shopRenderer.CurrentShopType = m_currentShopType;
            m_shopRenderer.m_identifier.m_identifier = m_rendererIdentifireNumber + realIndex;
        }
    }

    /// <summary>
    /// Grows the button pool until it matches the tab count for the type, then fills the first
    /// tabNames.Length buttons and hides the rest. New buttons are numbered from the base by their
    /// position in this batch: with 3 pooled and 5 needed, the two new buttons get base+0 and
    /// base+1.
    /// </summary>
    private void CreateTabButtons(ShopType type)
    {
        var tabNames = Engine.Instance.ShopDataManager.GetTabGroup(type);

        if (tabNames.Length > m_tabMenuList.Count)
        {
            var tabCnt = tabNames.Length - m_tabMenuList.Count;

            for (int i = 0; i < tabCnt; ++i)
            {
                var tabObject = Instantiate(_inventoryMenuTabButtonRenderer);
                InventoryTabButton tab = tabObject.transform.GetComponent<InventoryTabButton>();
                tab.m_identifier.m_identifier = m_tabIdentifireNumber + i;

                tabObject.transform.parent = _shopMenuBar.transform;
                tabObject.transform.localScale = Vector3.one;

                m_tabMenuList.Add(tab);
            }
        }
        // Indexed with the same i as tabNames, so it needs at least one entry per tab name.
        var ribbons = Engine.Instance.ShopDataManager.GetTabGroupRibbons(type);

        for (int i = 0; i < m_tabMenuList.Count; ++i)
        {
            var menu = m_tabMenuList[i];

            // Surplus buttons are turned off and their toggles cleared, so a button hidden from an
            // earlier shop type does not stay selected.
            if (i >= tabNames.Length)
            {
                menu.gameObject.SetActive(false);

                UIToggle uibutton = menu.GetComponent<UIToggle>();
                if (uibutton != null)
                    uibutton.value = false;
            }
            else
            {
                menu.setData(tabNames[i], i, SetTabChoice);
                menu.ShowRibbon(ribbons[i]);
                menu.gameObject.SetActive(true);
            }
        }

        m_tabContainerGrid.enabled = true;
    }

    /// <summary>
    /// Loading the items and the withdrawal button depends on the button having a UIToggle, but the
    /// mileage panel is refreshed either way. Index must be a valid position in m_tabMenuList.
    /// </summary>
    public void SetTabChoice(int index)
    {
        if (m_tabType == index)
            return;

        UIToggle tabbutton = m_tabMenuList[index].GetComponent<UIToggle>();
        if (tabbutton != null)
        {
            tabbutton.value = true;
            m_tabType = index;
            this.SetShopItem(m_currentShopType, index);
            SetWithDrawal(m_currentShopType, index);
        }

        SetMileageInfo(index);
    }

    /// <summary>
    /// Listeners to OnCloseEvent are notified before the fade-out starts.
    /// </summary>
    public void OnButtonClick()
    {
        if (this.OnCloseEvent != null)
            this.OnCloseEvent();
        fadeOutEffect(0f);
    }

    public void OnWithdrawalButtonClick()
    {
        Assets.Script.Engine.Engine.Instance.UIContainer.ShowWithdrawalWebView();
    }

    /// <summary>
    /// The next step is the guild's current open step plus one, so an open step of 2 looks up the
    /// upgrade info for step 3. The confirm dialog shows its cost. On confirm, the currency is
    /// checked by purchase type, then the guild level, and the open request is sent only if both
    /// pass.
    /// </summary>
    public void OnExtendGuildTabButtonClick()
    {
        int nextStepID = Assets.Script.Engine.Engine.Instance.GuildManager.myGuildShopInfo.GuildShopOpenStep + 1;
        GuildShopUpgradeTable.UpgradeInfo upgradeInfo = GuildShopUpgradeTable.GetUpgradeInfo(nextStepID);

        string titleTxt = UIStringDatas.GetStringData(UIStringDatas.StringData.ShopOpenBtn);
        string okTxt = UIStringDatas.GetStringData(UIStringDatas.StringData.Buy);
        string okTarget = UIStringDatas.GetStringData(UIStringDatas.StringData.ShopOpenCheck,nextStepID);

        Assets.Script.Engine.Engine.Instance.UIContainer.CreateGoodsDialog(0, titleTxt, okTxt, okTarget, upgradeInfo.Value.ToString(), upgradeInfo.PurchaseType,
            () => 
            {
                // Only guild gold and gems are checked here. Any other purchase type goes straight
                // on to the level check.
                switch(upgradeInfo.PurchaseType)
                {
                    case PurchaseType.GuildGold:
                        if (Assets.Script.Engine.Engine.Instance.GuildManager.myGuildInfo.GuildGold < upgradeInfo.Value)
                        {
                            Assets.Script.Engine.Engine.Instance.UIContainer.CreateNoticeDialog(0, titleTxt,
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.GuildGoldNeed), null);
                            return;
                        }
                        break;
                    case PurchaseType.Gem:
                        if (Assets.Script.Engine.Engine.Instance.InventoryManager.CurrentGem.RawValue < upgradeInfo.Value)
                        {
                            Assets.Script.Engine.Engine.Instance.UIContainer.CreateNoticeDialog(0, titleTxt,
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.NotEnoughGemStartParty), null);
                            return;
                        }
                        break;
                }

                // 길드 단계 검증
                ServerLibrary.Packets.Guild.GuildInfo received = Assets.Script.Engine.Engine.Instance.GuildManager.myGuildInfo;
                // A failed level check shows a notice and stops before the request is sent.
                if (received.GuildLevel.RawValue < upgradeInfo.GuildLevel)
                {
                    Assets.Script.Engine.Engine.Instance.UIContainer.CreateNoticeDialog(0, titleTxt,
                            UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.GuildLevelNeed), null);
                    return;
                }

                Assets.Script.Engine.Engine.Instance.GuildManager.SendGuildShopOpenRequestPacket(nextStepID, OnReceiveGuildShopOpenConfirmCallback);
            }
            , null,string.Empty);
    }

    /// <summary>
    /// On success it shows a notice with the new open step and reloads the current tab. m_tabType
    /// is set to -1 first because SetTabChoice ignores the tab already stored there. Nothing is
    /// done here on failure.
    /// </summary>
    private void OnReceiveGuildShopOpenConfirmCallback(bool isSuccess, GuildShopOpenRequestPacket sent, GuildShopOpenConfirmPacket received)
    {
        if (isSuccess)
        {
            string message = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildShopOpneNt, received.GuildShopInfo.GuildShopOpenStep);
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateNotice(false, message);

            int tab = m_tabType;
            m_tabType = -1;
            SetTabChoice(tab);
        }
    }

    /// <summary>
    /// After the base handling, the selected table ID is unlocked and the mileage panel is
    /// refreshed, since a purchase can change mileage points.
    /// </summary>
    protected override void ShopBuyConfirmPacket(ShopPurchaseConfirmPacket packet)
    {
        base.ShopBuyConfirmPacket(packet);
        m_shopBuyProcess.UnLockShopTableID();
        SetMileageInfo(m_tabType);
    }

    /// <summary>
    /// After the base handling queues the rewards, they start showing. The bought item is found
    /// again by the selected table ID for the result display.
    /// </summary>
    protected override void RecieveItemProcess(ShopResultProduct resultProduct)
    {
        base.RecieveItemProcess(resultProduct);
        ShowReward();

        WrapShopItemInfo curShopItem = Engine.Instance.ShopDataManager.GetShopItem(m_currentShopType, m_shopBuyProcess.SelectedShopTableID);
            
        UIRecieveItemResult(resultProduct,curShopItem.Info);
    }

    /// <summary>
    /// Shows the next queued reward and hooks its window's close event back to this method. The
    /// chain runs until the queue is empty, so rewards appear one after another.
    /// </summary>
    protected override void ShowReward()
    {
        if (m_rewardElements.Count == 0)
            return;

        RewardInfo info = m_rewardElements.Dequeue();

        if (info.RewardType == RewardType.RewardMailBox)
        {
            NoticeWindow nw = Engine.Instance.UIContainer.CreateRewardNotice(info);
            nw.DestroyComplete += ShowReward;
        }
        else
        {
            ItemRewardCompleteDialog dialog = Engine.Instance.UIContainer.CreateItemRewardCompleteDialog(GetItemCause.Buy, info);
            dialog.OnDispose += ShowReward;
        }
    }

    /// <summary>
    /// Badge i follows free-item flag i, and the loop stops at the shorter of the two lists.
    /// Nothing changes on the iOS review server.
    /// </summary>
    private void InvaliateTabButtonNewBadges()
    {
        var freeitemtabgroups = Engine.Instance.ShopDataManager.GetFreeItemTabGroups();

        if (Engine.ServerType == ServerLibrary.Packets.LoginConfirmPacket.ServerTypeEnum.IosReview)
            return;

        for (int i = 0; i < Mathf.Min(m_tabMenuList.Count, freeitemtabgroups.Count); ++i)
        {
            if (m_tabMenuList[i] != null)
            {
                var tabbutton = m_tabMenuList[i].GetComponent<TabButton>();
                if (tabbutton != null)
                    tabbutton.newIconVisible = freeitemtabgroups[i];
            }
        }
    }

    /// <summary>
    /// The withdrawal button appears only on non-review servers, in the Normal shop, on tabs 0 and
    /// 1.
    /// </summary>
    private void SetWithDrawal(ShopType shopType, int tabIndex)
    {

        if (Engine.ServerType != ServerLibrary.Packets.LoginConfirmPacket.ServerTypeEnum.IosReview
            && shopType == ShopType.Normal && (tabIndex == 0 || tabIndex == 1))
        {
            _withdrawalGameObject.SetActive(true);
        }
        else
        {
            _withdrawalGameObject.SetActive(false);
        }
    }
   
    /// <summary>
    /// The banner and the mileage panel are shown one at a time. The banner is toggled only when
    /// its state equals isActive, meaning it must flip. When it comes back, its list is reloaded
    /// for the current shop type.
    /// </summary>
    private void SetMileageUI(bool isActive)
    {
        if (m_banner.gameObject.activeSelf == isActive)
        {
            m_banner.gameObject.SetActive(!isActive);

            if (isActive == false)
            {
                SetBanner(m_currentShopType);
            }
        }

        if (m_mileageObject.activeSelf != isActive)
        {
            m_mileageObject.SetActive(isActive);
        }
    }

    /// <summary>
    /// The panel appears only for Normal shop tab 3, and only when the local formula flag is
    /// nonzero; otherwise the banner is restored. The "##,##0" format adds group separators, so
    /// 12500 shows as "12,500" and 0 shows as "0".
    /// </summary>
    private void SetMileageInfo(int tabIndex)
    {
        if (m_currentShopType != ShopType.Normal || tabIndex != 3 ||
            LocalFormulaTable.Get(LocalFormulaDataTitle.UIControl_Shop_Banner_Millege).Value == 0)
        {
            SetMileageUI(false);
            return;
        }

        // The banner rotation is stopped before the banner is hidden.
        m_banner.StopShopBanner();
        SetMileageUI(true);

        int mileagePoint = ShopDataManager.GetMileagePoint();
        int mileageStep = ShopDataManager.GetMileageStep();

        // Fills labels only for steps 1 to 3, so m_gaugeLabel needs at least three entries.
        for (int i = 0; i < 3; i++)
        {
            int nextStep = i + 1;
            MileageTable.MileageInfo info = MileageTable.Get(nextStep);
            m_gaugeLabel[i].text = info.m_mileagePoint.ToString("##,##0");
        }

        m_currentMileageLabel.text = mileagePoint.ToString("##,##0");

        SetMileageGaugePosition();
        SetMileageSlider();
        SetMileageRewardButton();
        SetMileageRewardIcon();
    }

    /// <summary>
    /// The slider value is the current points divided by the last step's threshold. With a last
    /// threshold of 3000 and 1500 points, the value is 0.5.
    /// </summary>
    private void SetMileageSlider()
    {
        int lastMileageStep = FormulaTable.Get(FormulaDataTitle.Max_Mileage_RewardStep).Value;
        float lastMileageStepPoint = MileageTable.Get(lastMileageStep).m_mileagePoint;
        float currentMileagePoint = (float)ShopDataManager.GetMileagePoint();
        float slideValue = currentMileagePoint / lastMileageStepPoint;

        m_gaugeSlier.value = slideValue;
    }

    /// <summary>
    /// Each step mark sits along a 600-unit track starting at the slider's x, in proportion to its
    /// threshold. A 1000-point step with a last threshold of 3000 lands 200 units right of the
    /// slider. m_gaugeMark needs one entry per step.
    /// </summary>
    private void SetMileageGaugePosition()
    {
        int lastMileageStep = FormulaTable.Get(FormulaDataTitle.Max_Mileage_RewardStep).Value;
        float lastMileageStepPoint = MileageTable.Get(lastMileageStep).m_mileagePoint;
        float sliderXPosition = m_gaugeSlier.gameObject.transform.localPosition.x;
        float sliderLength = 600f;

        for (int i = 0; i < FormulaTable.Get(FormulaDataTitle.Max_Mileage_RewardStep).Value; i++)
        {
            int nextStep = i + 1;
            MileageTable.MileageInfo info = MileageTable.Get(nextStep);
            float markLocalXPosition = sliderLength * (float)info.m_mileagePoint / lastMileageStepPoint;

            m_gaugeMark[i].transform.localPosition = new Vector3(sliderXPosition + markLocalXPosition,
                                                                    m_gaugeMark[i].transform.localPosition.y,
                                                                    m_gaugeMark[i].transform.localPosition.z);
        }
    }

    private void SetMileageRewardButton()
    {
        if (IsMileageRewardPossible() == true)
        {
            m_mileageRewardButton.isEnabled = true;
        }
        else
        {
            m_mileageRewardButton.isEnabled = false;
        }
    }

    /// <summary>
    /// A step's reward icon shows when the points reach its threshold but the step is not yet
    /// claimed. With thresholds 1000/2000/3000, 2000 points and step 1 claimed, only the step 2
    /// icon shows.
    /// </summary>
    private void SetMileageRewardIcon()
    {
        int mileagePoint = ShopDataManager.GetMileagePoint();
        int mileageStep = ShopDataManager.GetMileageStep();
        int lastMileageStep = FormulaTable.Get(FormulaDataTitle.Max_Mileage_RewardStep).Value;

        for (int i = 0; i < lastMileageStep; i++)
        {
            int nextStep = i + 1;
            MileageTable.MileageInfo info = MileageTable.Get(nextStep);

            if (mileagePoint >= info.m_mileagePoint)
            {
                if (mileageStep < nextStep)
                {
                    m_gaugeRewardIcon[i].SetActive(true);
                }
                else
                {
                    m_gaugeRewardIcon[i].SetActive(false);
                }
            }
            else
            {
                m_gaugeRewardIcon[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns false once the claimed step reaches the last step. Otherwise only the next step's
    /// threshold is checked: with step 1 claimed and step 2 needing 2000, 1800 points gives false.
    /// </summary>
    private bool IsMileageRewardPossible()
    {
        int mileagePoint = ShopDataManager.GetMileagePoint();
        int mileageStep = ShopDataManager.GetMileageStep();

        int lastMileageStep = FormulaTable.Get(FormulaDataTitle.Max_Mileage_RewardStep).Value;
        if (mileageStep >= lastMileageStep)
            return false;

        int nextStep = mileageStep + 1;
        MileageTable.MileageInfo info = MileageTable.Get(nextStep);

        if (mileagePoint >= info.m_mileagePoint)
            return true;
        else
            return false;
    }

    private void OpenQuestionInfoDialog()
    {
        Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_Mileage, SubHelpType.Help_Mileage_1, null);
    }

    /// <summary>
    /// The handlers receive the pressed object and act only when it is their own button.
    /// </summary>
    public void OnMileageRewardButton(GameObject gameObject)
    {
        if (gameObject == m_mileageRewardButton.gameObject)
        {
            if (IsMileageRewardPossible() == true)
            {
                SendMileageRewardPacket();
            }
        }
    }

    /// <summary>
    /// Opens the reward list only if it is closed, so repeated clicks do not reopen it.
    /// </summary>
    public void OnMileageRewardListButton(GameObject gameObejct)
    {
        if (m_mileageRewardPopup.gameObject.activeSelf == false)
        {
            m_mileageRewardPopup.gameObject.SetActive(true);
            m_mileageRewardPopup.OpenDialog();
        }
    }

    /// <summary>
    /// Press opens the list and release closes it, so it stays visible only while held.
    /// </summary>
    public void OnMileageRewardListButtonPress()
    {
        if (m_mileageRewardPopup.gameObject.activeSelf == false)
        {
            m_mileageRewardPopup.gameObject.SetActive(true);
            m_mileageRewardPopup.OpenDialog();
        }
    }

    public void OnMileageRewardListButtonRelease()
    {
        if (m_mileageRewardPopup.gameObject.activeSelf == true)
        {
            m_mileageRewardPopup.gameObject.SetActive(false);
        }
    }

    public void OnQuestionButton(GameObject gameObject)
    {
        if (gameObject == m_helpButton.gameObject)
        {
            OpenQuestionInfoDialog();
        }
    }

    /// <summary>
    /// Blocks the screen (with a 3.0 argument) and sends the claim request in a coroutine. Success
    /// goes to ReceiveMileageRewardPacket and failure to FailMileageRewardPacket, and both clear
    /// the dimmer.
    /// </summary>
    private void SendMileageRewardPacket()
    {
        Engine.Instance.UIContainer.BlockScreen(false, 3.0f);

        MileageRewardRequestPacket packet = new MileageRewardRequestPacket();
        PacketBoomerangForGameServer<MileageRewardRequestPacket, MileageRewardConfirmPacket> boomerang = new PacketBoomerangForGameServer<MileageRewardRequestPacket, MileageRewardConfirmPacket>
            (packet,
            UIStringDatas.GetStringData(UIStringDatas.StringData.ServerConnectingFailed),
            UIStringDatas.GetStringData(UIStringDatas.StringData.ServerNotResponse),
            UIStringDatas.GetStringData(UIStringDatas.StringData.Failed));

        StartCoroutine(boomerang.Go(this, ReceiveMileageRewardPacket, true, FailMileageRewardPacket));
    }

    /// <summary>
    /// On success the new points and step are stored before the panel is redrawn, because the panel
    /// reads them from ShopDataManager. The queue is cleared so only this claim's rewards show. All
    /// mailbox items count as a single notice entry.
    /// </summary>
    private void ReceiveMileageRewardPacket(MileageRewardConfirmPacket packet)
    {
        Engine.Instance.UIContainer.DisableDimmer();

        if (packet.IsSuccess == true)
        {
            ShopDataManager.SetMileageInfo(packet.MileagePoint, packet.MileageRewardStep);
            SetMileageInfo(m_tabType);

            m_rewardElements.Clear();

            if (packet.MailBoxInfos.Length > 0)
            {
                RewardInfo mailBoxInfo = new RewardInfo(RewardType.RewardMailBox, packet.MailBoxInfos.Length);
                Engine.Instance.MailBoxManager.Refresh(packet.MailBoxInfos);
                m_rewardElements.Enqueue(mailBoxInfo);
            }

            ShowRewardMileage();
        }
        else
        {
            Debug.Log("MileageRewardConfirmPacket : Success : false");
        }
    }

    private void FailMileageRewardPacket(PacketBoomerangResult packet)
    {
        Engine.Instance.UIContainer.DisableDimmer();
        Debug.Log("MileageRewardConfirmPacket : Fail");
    }

    /// <summary>
    /// Works like ShowReward, but once the queue is empty it checks for the full-gauge notice.
    /// </summary>
    private void ShowRewardMileage()
    {
        if (m_rewardElements.Count == 0)
        {
            CheckAllMileageNotice();
            return;
        }

        RewardInfo info = m_rewardElements.Dequeue();

        if (info.RewardType == RewardType.RewardMailBox)
        {
            NoticeWindow nw = Engine.Instance.UIContainer.CreateRewardNotice(info);
            nw.DestroyComplete += ShowRewardMileage;
        }
        else
        {
            ItemRewardCompleteDialog dialog = Engine.Instance.UIContainer.CreateItemRewardCompleteDialog(GetItemCause.Buy, info);
            dialog.OnDispose += ShowRewardMileage;
        }
    }

    /// <summary>
    /// Does nothing if the points are unchanged or either value is -1. The notice is shown only
    /// when the old points had reached the last step's threshold and the claimed step has gone
    /// down. It then lists the steps whose thresholds the current points meet.
    /// </summary>
    private void CheckAllMileageNotice()
    {
        int mileagePoint = ShopDataManager.GetMileagePoint();
        int mileageStep = ShopDataManager.GetMileageStep();
        int oldMileageStep = ShopDataManager.GetOldMileageStep();
        int oldMileagePoint = ShopDataManager.GetOldMileagePoint();
        int lastMileageStep = FormulaTable.Get(FormulaDataTitle.Max_Mileage_RewardStep).Value;

        if (mileagePoint == oldMileagePoint || mileagePoint == -1 || oldMileagePoint == -1)
        {
            return;
        }

        MileageTable.MileageInfo lastStep = MileageTable.Get(lastMileageStep);
        string rewardSteps = string.Empty;
        string messageBody = UIStringDatas.GetStringData(UIStringDatas.StringData.MileageRewardStepInformation4);
        //마일리지 100% 찼을 때 보상 알림임 단계별 보상 안됨!
        if (oldMileagePoint >= lastStep.m_mileagePoint && mileageStep < oldMileageStep)
        {
            for (int i = 0; i < lastMileageStep; i++)
            {
                int nextStep = i + 1;
                MileageTable.MileageInfo rewardStep = MileageTable.Get(nextStep);

                // Step 1 starts the text and each later step is appended, so meeting steps 1 and 2
                // gives "1, 2".
                if (mileagePoint >= rewardStep.m_mileagePoint)
                {
                    if (nextStep == 1)
                    {
                        rewardSteps = "1";
                    }
                    else
                    {
                        rewardSteps = rewardSteps + ", " + nextStep.ToString();
                    }
                }
            }
            // If the current points meet no step, no notice is shown.
            if (rewardSteps == string.Empty)
            {
                return;
            }

            string message = string.Format(messageBody, rewardSteps);
            Engine.Instance.UIContainer.CreateNotice(true, message);
        }
    }
}
