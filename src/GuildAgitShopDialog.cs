/*
 * Shows the guild agit shop for the player's guild territory, with items split into tabs by tab
 * group. Awake builds the top goods bar, the guild emblem colours, the guild-master flag and the
 * banner. SetData must be called afterwards to load the territory's shop entries, fill the wrapped
 * scroll view for the current tab and build the tab buttons. Scroll rows are filled through the
 * wrap's item callback. A purchase passes an affordability check, a confirmation dialog and a
 * server request, then refreshes the list and shows a timed notice.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;

public class GuildAgitShopDialog : DialogComponent
{
    [SerializeField]
    TopGoodsBar m_topGoodsBarPrefab;
    [SerializeField]
    private UIScrollView m_guildScrollView;
    [SerializeField]
    [Header("Wrapped")]
    private UIScrollView m_scrollViewPanel;
    [SerializeField]
    private UIWrapContentEx m_scrollViewWrap;

    [SerializeField]
    [Header("[Guild Info]")]
    private UITexture m_guildbaseInnerTexture;
    [SerializeField]
    private UITexture m_guildbaseOutterTexture;
    [SerializeField]
    private UITextureLoaderFromAssetBundle m_guildMarkTexture;

    [SerializeField]
    [Header("[Banner]")]
    ShopBanner m_banner;
    [SerializeField]
    string[] m_guildAgitBannerList;

    [SerializeField]
    [Header("[Tab]")]
    private TabContainer m_tabContainer;
    [SerializeField]
    private UIGrid m_tabContainerGrid;

    public System.Action<int> m_showShopDialog;

    /// <summary>
    /// Tab names in tab-group order, so a name's position matches its group number.
    /// </summary>
    private List<string> m_tabList = new List<string>();
    private TopGoodsBar m_topGoodsBar;
    private bool m_isGuildMaster;
    /// <summary>
    /// Selected tab group, which is 0 until a tab is picked, so the first group is shown initially.
    /// </summary>
    private int m_tabIndex;

    private List<GuildAgitTable.GuildAgitTableInfo> m_itemInfoList;
    /// <summary>
    /// Entries of the current tab only; the wrap callback's realIndex indexes into this list.
    /// </summary>
    private List<GuildAgitTable.GuildAgitTableInfo> m_tabItemList;

    /// <summary>
    /// Item chosen for purchase, kept so the confirmation callback can read its shop id when it
    /// runs later.
    /// </summary>
    private GuildAgitTable.GuildAgitTableInfo m_guildAgitTableInfo;

    #region [ Monobehavior method ]
    protected override void Awake()
    {
        InitializeTopGoodsbar();
        SetMyGuildInfo();
        SetBanner();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Subscribed here and removed in OnDisable, so rows are only filled while the dialog is
        // active and repeated enables do not stack handlers.
        m_scrollViewWrap.onInitializeItem += OnGuildAgitRnederer;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        m_scrollViewWrap.onInitializeItem -= OnGuildAgitRnederer;
    }
    #endregion

    public void SetData()
    {
        SetItemInfoList();
        // A territory id of -1 leaves m_itemInfoList unchanged, which is null before any
        // successful load, so nothing is built.
        if (m_itemInfoList == null || m_itemInfoList.Count == 0)
            return;

        // Items are filtered before the tabs exist, using the current m_tabIndex.
        SetGuildAgitShopItem();
        SetTabList();
        CreateTabButtons();
    }

    private void SetItemInfoList()
    {
        int territoryId = Engine.Instance.GuildManager.GetMyTerritoryId();
        if (territoryId  == -1)
            return;

        m_itemInfoList = GuildAgitTable.GetShopInfos(territoryId);
    }

    private void SetTabList()
    {
        m_tabList.Clear();

        for (int i = 0; i < m_itemInfoList.Count; i++)
        {
            ShopItemInfo shopItemInfo = ShopTable.GetGuildAgitItemInfo(m_itemInfoList[i].m_shopTableID).Info;
            // A name is appended only when the list is not longer than the item's group number.
            // With groups 0, 0, 1, the first and third entries supply names, giving two tabs.
            if (m_tabList.Count <= shopItemInfo.TabGroup)
                m_tabList.Add(shopItemInfo.TabName);
        }
    }

    private void SetGuildAgitShopItem()
    {
        // A new list is built on every call, so a tab switch or a completed purchase replaces the
        // rows shown.
        m_tabItemList = new List<GuildAgitTable.GuildAgitTableInfo>();

        for (int i = 0; i < m_itemInfoList.Count; i++)
        {
            ShopItemInfo shopItemInfo = ShopTable.GetGuildAgitItemInfo(m_itemInfoList[i].m_shopTableID).Info;
            if (shopItemInfo.TabGroup == m_tabIndex)
                m_tabItemList.Add(m_itemInfoList[i]);
        }

        m_scrollViewWrap.SetDatas<GuildAgitTable.GuildAgitTableInfo>(m_tabItemList, false);
    }

    private void OnGuildAgitRnederer(GameObject go, int wrapIndex, int realIndex, object data)
    {
        GuildAgitShopRenderer renderer = go.GetComponent<GuildAgitShopRenderer>();
        if (renderer == null)
            return;

        // Each row gets its entry, the guild-master flag and the buy handler.
        renderer.SetData(m_tabItemList[realIndex], m_isGuildMaster, OnBuyActiveAgitItem);
    }

    private void OnBuyActiveAgitItem(GuildAgitTable.GuildAgitTableInfo guildAgitTableInfo)
    {
        m_guildAgitTableInfo = guildAgitTableInfo;

        // Stops if the item's possession value cannot be paid with the Meister purchase type.
        if (!Engine.Instance.InventoryManager.CanBuy(guildAgitTableInfo.m_possessionValue, PurchaseType.Meister, true, null))
            return;

        Engine.Instance.UIContainer.CreateGuildBuffBuyDialog(guildAgitTableInfo, () => RequestBuyShopItem(m_guildAgitTableInfo.m_shopTableID));
    }


    private void RequestBuyShopItem(int shopTableID)
    {
        Engine.Instance.GuildManager.SendGuildshoActivePacket(shopTableID, OnReceived);
    }

    private void OnReceived(bool succeeded, AgitShopActiveRquestPacket send, AgitShopActiveConfirmPacket received)
    {
        if (succeeded == false)
            return;

        // On success the current tab is rebuilt so rows reflect the activated item; a failed
        // request changes nothing.
        SetGuildAgitShopItem();

        Engine.Instance.UIContainer.CreateBlessNotice(false
          , UIStringDatas.GetStringData(UIStringDatas.StringData.AgitApplyBuffNotice)
          , UIStringDatas.GetStringData(UIStringDatas.StringData.AgitApplyBuffNotice2)
          , null
          , string.Empty
          , NoticeWindow.CloseType.Timer
          , 1.5f);
    }

    #region [ Set Info ]
    private void InitializeTopGoodsbar()
    {
        if (m_topGoodsBar == null)
        {
            // A player without a guild gets the All goods bar type, others get Current.
            TopGoodsBarType topGoodsBarType = Engine.Instance.GuildManager.myGuildInfo.GuildID == GuildID.Invalid ? TopGoodsBarType.All : TopGoodsBarType.Current;
            m_topGoodsBar = Instantiate(m_topGoodsBarPrefab);
            // Parented under the dialog with its scale reset to one after instantiation.
            m_topGoodsBar.transform.parent = this.transform;
            m_topGoodsBar.transform.localScale = Vector3.one;
            m_topGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildAgitShop), OnExitButtonClick, OnGoShop, null, topGoodsBarType);
        }
    }

    private void SetMyGuildInfo()
    {
        m_guildMarkTexture.SetTextureName(GuildFlagMainMarkTable.GetGuildFlagMainMarkInfo(Engine.Instance.GuildManager.myGuildInfo.GuildEmblem.MainIndex).IconName);
        UITexture texture = m_guildMarkTexture.GetComponent<UITexture>();
        texture.color = Util.IntToColor(Engine.Instance.GuildManager.myGuildInfo.GuildEmblem.MainColor);
        m_guildbaseInnerTexture.color = Util.IntToColor(Engine.Instance.GuildManager.myGuildInfo.GuildEmblem.BaseInnerColor);
        m_guildbaseOutterTexture.color = Util.IntToColor(Engine.Instance.GuildManager.myGuildInfo.GuildEmblem.BaseOutterColor);

        IList<GuildMemberInfo> guildmemberInfos = Engine.Instance.GuildManager.myGuildMemberInfos;
        for (int i = 0; i < guildmemberInfos.Count; i++)
        {
            // The flag is true for Leader or Part_Master; if the player is not found among the
            // members it stays false.
            if(guildmemberInfos[i].UserID == Engine.Instance.PlayerInfo.UserID)
                m_isGuildMaster = guildmemberInfos[i].GuildMemberGrade == GuildMemberGrade.Leader || guildmemberInfos[i].GuildMemberGrade == GuildMemberGrade.Part_Master ? true : false;
        }
    }

    private void CreateTabButtons()
    {
        for (int i = 0; i < m_tabList.Count; i++)
        {
            m_tabContainer.AddTabbutton(m_tabList[i]);
            // The handler is attached once per loop pass, so with three tabs each selection runs
            // OnTabSelected three times.
            m_tabContainer.OnTabSelected += OnTabSelected;
            m_tabContainer.InvalidateTabbuttons();
            m_tabContainer.selectedTabbuttonIndex = m_tabIndex;
        }
    }

    #endregion

    public void OnTabSelected(int tabIndex)
    {
        // Store the selection first, because the rebuild filters by m_tabIndex.
        m_tabIndex = tabIndex;
        SetGuildAgitShopItem();
    }

    private void SetBanner()
    {
        // The banner is set only when a list is assigned.
        if (m_guildAgitBannerList != null)
            m_banner.SetData(m_guildAgitBannerList);
    }

    #region [ Button Event ]
    public void OnExitButtonClick()
    {
        fadeOutEffect(0f);
    }

    public void OnGoShop(int index)
    {
        // Forwards the index only when a listener is assigned.
        if (m_showShopDialog != null)
            m_showShopDialog(index);
    }

    #endregion
}
