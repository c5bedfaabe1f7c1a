/*
 * Drives a four-tab friends list screen backed by a scrolling wrap that pulls rows on demand.
 * SetMyPlayerFriendList or SetOtherPlayerFriendsList fills m_frienInfoList with one array per tab,
 * in m_listType order; for another player only index 0 is filled. SetData then tells the wrap how
 * many rows exist, and the wrap calls OnInitializeItemRenderer to bind each FriendsListRenderer to
 * an entry and to the five ButtonEvent handlers. Those handlers turn a row button into one of the
 * public request delegates, chosen by the selected tab's list type. For the local player, Update
 * rebuilds the arrays whenever the shared friends manager reports a change, and the sort buttons
 * reorder the current tab's array until that rebuild.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using ServerLibrary.Packets;
using Assets.Script;
using Assets.Script.Engine;
using Assets.Script.Common;


public class FriendsListDialog : DialogComponent
{
    public UIWrapContentEx scrollViewWrap;
    public UILabel m_refreshButtonLabel;
    public TopGoodsBar m_topGoodsBarPrefeb;

    public TabContainer tabContainer;

    public UILabel m_friendCountLabel;
    public UILabel m_emptyLabel;
    
    public UILabel m_sortByLevelButtonLabel;
    public UILabel m_sortByConnectTimeButtonLabel;
    public UILabel m_sendAllTicketButtonLabel;
    public UILabel m_waitingCountLabel;
    public UIInput m_searchFriendTextField;

    public UIButton refreshButton;
    public UIButton searchButton;
    public UIButton sendAllButton;

    public GameObject[] m_tabButtonNewBadges;

    public GameObject m_sortingButtonContainer;
    public UIButton m_sortByLevelButton;
    public UIButton m_sortByConnectTimeButton;

    public Action<bool> ShowSystemDialog;
    public Action<int> ShowShopDialog;

    FriendsListManager m_friendsListManager;
    TopGoodsBar m_topGoodsBar;

    public FriendsListRenderer m_friendRenderer;
    /// <summary>
    /// Indexed by tab, so entry i holds the list for m_listType[i]. It holds four arrays after
    /// DataArrayRefresh but only one after SetOtherPlayerFriendsList, which is why the row binder
    /// checks Count before indexing.
    /// </summary>
    readonly List<WarppedFriendInfo[]> m_frienInfoList = new List<WarppedFriendInfo[]>();

    public Action<WarppedFriendInfo> OnDeleteFriendRequest;
    public Action<WarppedFriendInfo> OnInviteFriendRequest;
    public Action<WarppedFriendInfo> OnRequestFriendAcceptRequest;
    public Action<WarppedFriendInfo> OnRequestFriendCancelRequest;
    public Action<WarppedFriendInfo> OnSendTicketRequest;
    public Action<WarppedFriendInfo> OnMoveFriendsVillageRequest;
    public Action<WarppedFriendInfo> OnAsyncBattleRequest;
    public Action<WarppedFriendInfo> OnCharacterInfoRequest;
    public Action<WarppedFriendInfo> OnInvitedFriendCacnelRequest;
    public Action<String> OnSearchFriend;
    public Action OnRandomFriendRefreshRequest;
    public Action OnSendAllTicketRequest;

    bool m_otherPlayer = false;
    /// <summary>
    /// Starts true, so Update does not poll the manager; only SetMyPlayerFriendList clears it.
    /// </summary>
    bool m_refreshLock = true;
    /// <summary>
    /// Sort direction flags. True means the next click gives the comparer's descending order; false
    /// means that order will be reversed. They also choose the arrow shown on each sort button.
    /// </summary>
    bool m_isSortLevel = true;
    bool m_isSortConnectTime = true;
    /// <summary>
    /// Seconds accumulated on the friends tab toward the next once-a-minute redraw of ticket
    /// countdowns.
    /// </summary>
    float m_minuteCheck = 0;

    NormalInputDialog m_normalInputDialog;

    public int startTabIndex = 0;

    /// <summary>
    /// Maps tab index to list type: tab 0 is friends, 1 received requests, 2 invited, 3 random.
    /// EmptyString and the ButtonEvent handlers rely on this same order.
    /// </summary>
    FriendListType[] m_listType = { FriendListType.FriendList, FriendListType.RequestFriendList, FriendListType.InvitedFriendList, FriendListType.RandomList };


    protected override void Awake()
	{
        base.Awake();

        if (m_topGoodsBar == null)
        {
            // Created only once. Assigning transform.parent keeps the world scale, so localScale
            // is reset to one to fit the dialog. Closing from the bar fades the dialog out, and
            // the bar's shop callback goes through CreateShopDialog.
            m_topGoodsBar = Instantiate(m_topGoodsBarPrefeb);
            m_topGoodsBar.transform.parent = this.transform;
            m_topGoodsBar.transform.localScale = Vector3.one;

            m_topGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.Friend), OnCloseEvent, CreateShopDialog, null, TopGoodsBarType.NormalType);
        }

        // The wrap calls this back for every row it shows, so it is hooked here before any data
        // count is set.
        scrollViewWrap.onInitializeItem = OnInitializeItemRenderer;
	}

    protected override void Start()
    {
        base.Start();

        // Refresh stays hidden until a list is chosen. The sort labels start with up arrows,
        // matching the initial true sort flags.
        refreshButton.gameObject.SetActive(false);
        m_refreshButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RandomFriendRefresh);
        m_sendAllTicketButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SendAllTicket);
        m_sortByLevelButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SortByFriendsLevel) + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.ArrowUp);
        m_sortByConnectTimeButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SortByFriendsConnectTime) + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.ArrowUp);

        // This reads m_frienInfoList[0], so a friends list must already have been set before Start
        // runs.
        SetButtonsUsingFriendsList(true);
    }

    void InvalidateTabButtons()
    {
        // The badge on the requests tab appears only when the manager holds a request list with at
        // least one entry. It reads the engine's manager directly rather than
        // m_friendsListManager.
        m_tabButtonNewBadges[1].SetActive(Assets.Script.Engine.Engine.Instance.FriendsManager.HasSameTypeList(FriendListType.RequestFriendList) && Assets.Script.Engine.Engine.Instance.FriendsManager.GetList(FriendListType.RequestFriendList).Length > 0);
    }

    protected override void FadeInFinished()
    {
        // Turned off once the dialog has faded in; fadeOutEffect and DisposeDialog turn it back
        // on, so either way out of the dialog restores it.
        Assets.Script.Engine.Engine.CullingMask(false);

        base.FadeInFinished();
    }

    public override void fadeOutEffect(float delayTime = 0)
    {
        Assets.Script.Engine.Engine.CullingMask(true);

        base.fadeOutEffect(delayTime);
    }

    void DataArrayRefresh()
    {
        // Rebuilds all four arrays from the manager in m_listType order, so list index equals tab
        // index. Any earlier sort is discarded here.
        m_frienInfoList.Clear();
        m_frienInfoList.Add(m_friendsListManager.GetList(m_listType[0]));
        m_frienInfoList.Add(m_friendsListManager.GetList(m_listType[1]));
        m_frienInfoList.Add(m_friendsListManager.GetList(m_listType[2]));
        m_frienInfoList.Add(m_friendsListManager.GetList(m_listType[3]));

        WarppedFriendInfo[] temp_DataArray = m_frienInfoList[tabContainer.selectedTabbuttonIndex].ToArray();

        // Only the selected tab's length reaches SetData; the wrap reads the entries later through
        // OnInitializeItemRenderer.
        m_emptyLabel.text = EmptyString(tabContainer.selectedTabbuttonIndex);
        SetData(temp_DataArray);
        // Clearing the flag stops Update from rebuilding again until the manager changes.
        m_friendsListManager.ClearDirty();
        // Shows the number of friends against the Max_Friend_Count formula value. The waiting
        // count below is the number of received requests.
        m_friendCountLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.NowFriendsCount), m_frienInfoList[0].Length, FormulaTable.Get(FormulaDataTitle.Max_Friend_Count).Value);
        m_waitingCountLabel.text = m_frienInfoList[1].Length.ToString();

        InvalidateTabButtons();
    }

    /// <summary>
    /// Returns the empty-list message for a tab index; any index other than 0, 1 or 2 gets the
    /// recommendation message.
    /// </summary>
    string EmptyString(int value)
    {
        string returnValue = string.Empty;
        if (value == 0)
        {
            returnValue = UIStringDatas.GetStringData(UIStringDatas.StringData.FriendsListNotHaveFriends);
        }
        else if (value == 1)
        {
            returnValue = UIStringDatas.GetStringData(UIStringDatas.StringData.FriendsListNoHaveRequest);
        }
        else if (value == 2)
        {
            returnValue = UIStringDatas.GetStringData(UIStringDatas.StringData.FriendsListNotHaveInvite);
        }
        else
        {
            returnValue = UIStringDatas.GetStringData(UIStringDatas.StringData.FriendsListNoHaveRecommend);
        }

        return returnValue;
    }

    public void SetMyPlayerFriendList()
    {
        // Unlocks Update's dirty polling, so manager changes reach this dialog.
        m_refreshLock = false;
        m_otherPlayer = false;

        tabContainer.SetTabbuttonText(new string[]{
			UIStringDatas.GetStringData(UIStringDatas.StringData.FriendsListGameFriend),
			UIStringDatas.GetStringData(UIStringDatas.StringData.FriendsListRecieveWaiting),
			UIStringDatas.GetStringData(UIStringDatas.StringData.InvitedFriend),
			UIStringDatas.GetStringData(UIStringDatas.StringData.FriendsListRecommendFriends)}, false, true);

        // Tab changes go through OnSelectedTab, which resets sorting and rebuilds the arrays.
        tabContainer.OnTabSelected += OnSelectedTab;

        // Set before DataArrayRefresh, which picks the array to display from this index.
        tabContainer.selectedTabbuttonIndex = startTabIndex;
        m_friendsListManager = Assets.Script.Engine.Engine.Instance.FriendsManager;

        refreshButton.gameObject.SetActive(!m_otherPlayer);

        DataArrayRefresh();
    }

    /// <summary>
    /// Shows someone else's friends: wraps each FriendInfo, stores them as the only array at index
    /// 0, and hides search. m_refreshLock is left as it is, and rows receive OtherPlayer true,
    /// which hides their buttons.
    /// </summary>
    public void SetOtherPlayerFriendsList(FriendInfo[] list)
    {
        m_otherPlayer = true;

        if (m_otherPlayer)
        {
            SetOtherPlayerInteractionHide();
        }
                
        m_frienInfoList.Clear();
        List<WarppedFriendInfo> array = new List<WarppedFriendInfo>();

        for (int i = 0; i < list.Length; i++)
        {
            WarppedFriendInfo info = new WarppedFriendInfo(list[i]);
            array.Add(info);
        }
        // The stored array and the one given to SetData are separate arrays; only the stored one
        // is read when rows are bound.
        m_frienInfoList.Add(array.ToArray());
        SetData(array.ToArray());
        refreshButton.gameObject.SetActive(!m_otherPlayer);
    }

    void SetOtherPlayerInteractionHide()
    {
        searchButton.isEnabled = false;
        searchButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// The ticket timer runs every frame. The list rebuild happens only for the local player and
    /// only when the manager is dirty.
    /// </summary>
    void Update()
    {        
        RendererTicketTimeUpdate();

        if (m_refreshLock)
        {
            return;
        }
        
        if (!m_friendsListManager.DirtyFlag())
        {
            return;
        }

        DataArrayRefresh();
    }

    /// <summary>
    /// On the friends tab, once 60 accumulated seconds pass, every visible row's ticket countdown
    /// is redrawn and the counter restarts; leaving the tab zeroes it. For example, at 0.02 per
    /// frame the redraw comes every 3000 frames.
    /// </summary>
    void RendererTicketTimeUpdate()
    {
        if (tabContainer.selectedTabbuttonIndex == 0)
        {
            m_minuteCheck += Assets.Script.Engine.Engine.Instance.FixedDeltaTime;
            if (m_minuteCheck >= 60)
            {
                RenderersTicketTimeRefresh();
            }
        }
        else
        {
            m_minuteCheck = 0;
        }
    }

    void RenderersTicketTimeRefresh()
    {
        m_minuteCheck = 0;
        // Only rows the wrap currently shows are redrawn; rows bound later get current times from
        // setData.
        List<Transform> list = scrollViewWrap.GetActiveRenderers();

        for (int i = 0; i < list.Count; i++)
        {
            FriendsListRenderer renderer = list[i].GetComponent<FriendsListRenderer>();
            if (renderer != null)
            {
                renderer.SetTicketTimeRefresh();
            }
        }
    }

    public void SetData(WarppedFriendInfo[] arguments)
    {
        // The empty message shows exactly when the array has no entries.
        m_emptyLabel.gameObject.SetActive(arguments.Length < 1);

        scrollViewWrap.totalDataCount = arguments.Length;
    }

    void OnInitializeItemRenderer(GameObject go, int wrapIndex, int realIndex, object data)
    {
        // A negative index is folded to its absolute value, so -3 reads entry 3.
        realIndex = Mathf.Abs(realIndex);

        int selectedIndex = tabContainer.selectedTabbuttonIndex;

        FriendsListRenderer renderer = go.GetComponent<FriendsListRenderer>();

        // Rows past the end of the selected array, or rows for a tab with no array (another
        // player's list has only index 0), are hidden instead of bound.
        if (renderer == null || m_frienInfoList.Count <= selectedIndex || m_frienInfoList[selectedIndex].Length <= realIndex)
        {
            go.SetActive(false);
            return;
        }
        go.SetActive(true);

        // OtherPlayer is set before SetType because SetType reads it to hide the row's buttons.
        renderer.setData(m_frienInfoList[selectedIndex][realIndex], ButtonEvent0, ButtonEvent1, ButtonEvent2, ButtonEvent3, ButtonEvent4);
        renderer.OtherPlayer = m_otherPlayer;
        renderer.SetType(m_listType[selectedIndex]);
    }

    /// <summary>
    /// Resets the wrap's positions after the backing array changed. For the friends list it also
    /// recomputes the send-all and sort button states.
    /// </summary>
    public void RendererDataChange(FriendListType type, WarppedFriendInfo info)
    {
        scrollViewWrap.ResetAllPosition();

        if (type == FriendListType.FriendList)
        {
            SetButtonsUsingFriendsList(true);
        }
    }

    /// <summary>
    /// Button 0 sends a ticket on friends rows, opens the character view and fades out on random or
    /// invited rows, and cancels on received-request rows. Like the other handlers, it invokes the
    /// delegate without a null check, so the owner must assign it first.
    /// </summary>
    void ButtonEvent0(WarppedFriendInfo infoID)
    {
        int selectedIndex = tabContainer.selectedTabbuttonIndex;
        if (m_listType[selectedIndex] == FriendListType.FriendList)
        {
            OnSendTicketRequest(infoID);
        }
        if (m_listType[selectedIndex] == FriendListType.RandomList || m_listType[selectedIndex] == FriendListType.InvitedFriendList)
        {
            OnCharacterInfoRequest(infoID);
            fadeOutEffect();
        }
        if (m_listType[selectedIndex] == FriendListType.RequestFriendList)
        {
            OnRequestFriendCancelRequest(infoID);
        }
    }

    /// <summary>
    /// Button 1 deletes a friend, cancels an invitation, invites a random player or accepts a
    /// received request, depending on the tab.
    /// </summary>
    void ButtonEvent1(WarppedFriendInfo infoID)
    {
        int selectedIndex = tabContainer.selectedTabbuttonIndex;
        if (m_listType[selectedIndex] == FriendListType.FriendList)
        {
            OnDeleteFriendRequest(infoID);
        }
        if (m_listType[selectedIndex] == FriendListType.InvitedFriendList)
        {
            OnInvitedFriendCacnelRequest(infoID);
        }
        if (m_listType[selectedIndex] == FriendListType.RandomList)
        {
            OnInviteFriendRequest(infoID);
        }
        if (m_listType[selectedIndex] == FriendListType.RequestFriendList)
        {
            OnRequestFriendAcceptRequest(infoID);
        }
    }

    /// <summary>
    /// Button 2 acts only on the friends tab, where it moves to the friend's village, and on the
    /// requests tab, where it opens the character view and then fades out.
    /// </summary>
    void ButtonEvent2(WarppedFriendInfo infoID)
    {
        int selectedIndex = tabContainer.selectedTabbuttonIndex;
        if (m_listType[selectedIndex] == FriendListType.FriendList)
        {
            OnMoveFriendsVillageRequest(infoID);
        }
        if (m_listType[selectedIndex] == FriendListType.RequestFriendList)
        {
            OnCharacterInfoRequest(infoID);
            fadeOutEffect();
        }
    }

    /// <summary>
    /// Buttons 3 and 4 are shown only on friends rows: button 3 opens the character view and fades
    /// out, button 4 starts an async battle.
    /// </summary>
    void ButtonEvent3(WarppedFriendInfo infoID)
    {
        OnCharacterInfoRequest(infoID);
        fadeOutEffect();
    }

    void ButtonEvent4(WarppedFriendInfo infoID)
    {
        OnAsyncBattleRequest(infoID);
    }

    /// <summary>
    /// Send-all and sorting show only on tab 0; refresh and search show only on tab 3. Both sort
    /// flags reset, so the next sort starts descending.
    /// </summary>
    void OnSelectedTab(int tabIndex)
    {
        SetButtonsUsingFriendsList(tabIndex == 0);
        refreshButton.gameObject.SetActive(tabIndex == 3);
        searchButton.gameObject.SetActive(tabIndex == 3);

        m_isSortLevel = true;
        m_isSortConnectTime = true;

        DataArrayRefresh();
    }

    /// <summary>
    /// Send-all is hidden on the IosReview server type whatever val is. Sorting needs at least two
    /// friends, and send-all is enabled if any friend has IsSend false; with three friends all
    /// already sent, it stays disabled.
    /// </summary>
    public void SetButtonsUsingFriendsList(bool val)
    {
        sendAllButton.gameObject.SetActive(val);
        if (Assets.Script.Engine.Engine.ServerType == LoginConfirmPacket.ServerTypeEnum.IosReview)
        {
            sendAllButton.gameObject.SetActive(false);
        }
        m_sortingButtonContainer.SetActive(val);

        if (val)
        {
            sendAllButton.isEnabled = false;
            m_sortByLevelButton.isEnabled = m_frienInfoList[0].Length > 1;
            m_sortByConnectTimeButton.isEnabled = m_frienInfoList[0].Length > 1;

            foreach (WarppedFriendInfo i in m_frienInfoList[0])
            {
                if (!i.m_info.IsSend)
                {
                    sendAllButton.isEnabled = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Dispatches clicks from the dialog's own buttons. Search opens an input dialog whose submit
    /// goes to FriendSearchButtonClick.
    /// </summary>
    public void OnButtonClick(GameObject target)
    {
        if (target == refreshButton.gameObject)
        {
            OnRandomFriendRefreshRequest();
        }
        else if (target == searchButton.gameObject)
        {
            m_normalInputDialog = Assets.Script.Engine.Engine.Instance.UIContainer.CreateNormalInputDialog(UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.FriendInviteNoticeStr),
                string.Empty, 
                UIStringDatas.GetStringData(UIStringDatas.StringData.FriendInviteNoticeDefaultStr) ,
                10, UIStringDatas.GetStringData(UIStringDatas.StringData.Invite));
            m_normalInputDialog.OnSubmit += FriendSearchButtonClick;
        }
        else if (target == sendAllButton.gameObject)
        {
            OnSendAllTicketRequest();
        }
        else if (target == m_sortByLevelButton.gameObject)
        {
            SortByOrder(true);
        }
        else if (target == m_sortByConnectTimeButton.gameObject)
        {
            SortByOrder(false);
        }
    }

    /// <summary>
    /// Forwards the typed text when a handler exists, then closes the input dialog.
    /// </summary>
    void FriendSearchButtonClick(DialogComponent data, string searchTarget)
    {
        if (OnSearchFriend != null)
        {
            OnSearchFriend(searchTarget);
        }

        m_normalInputDialog.Close();
    }

    /// <summary>
    /// Used as the top bar's shop callback and forwards the value to ShowShopDialog.
    /// </summary>
    public void CreateShopDialog(int value)
    {
        ShowShopDialog(value);
    }

    /// <summary>
    /// The first click on a key sorts descending and flips that key's flag; the next click reverses
    /// to ascending. Sorting by one key resets the other to descending. For example, levels 5, 12,
    /// 8 give 12, 8, 5 and then 5, 8, 12. The sorted array replaces the current tab's entry until
    /// DataArrayRefresh rebuilds it.
    /// </summary>
    void SortByOrder(bool isByLevel)
    {
        int selectedIndex = tabContainer.selectedTabbuttonIndex;
        if (m_frienInfoList[selectedIndex].Length > 0)
        {
            if (isByLevel)
            {
                List<WarppedFriendInfo> sortedList = GetSortingListByOrder(ComparerByLevel);
                if (sortedList == null)
                {
                    return;
                }

                if (!m_isSortLevel)
                {
                    sortedList.Reverse();
                }

                m_frienInfoList[selectedIndex] = sortedList.ToArray();

                RendererDataChange(m_listType[selectedIndex], null);
                if (m_friendsListManager != null)
                    m_friendsListManager.DirtyFlag();

                m_isSortLevel = !m_isSortLevel;
                m_isSortConnectTime = true;
            }
            else
            {
                List<WarppedFriendInfo> sortedList = GetSortingListByOrder(ComparerByConnectTime);
                if (sortedList == null)
                {
                    return;
                }

                if (!m_isSortConnectTime)
                {
                    sortedList.Reverse();
                }

                m_frienInfoList[selectedIndex] = sortedList.ToArray();

                RendererDataChange(m_listType[selectedIndex], null);
                if (m_friendsListManager != null)
                    m_friendsListManager.DirtyFlag();

                m_isSortConnectTime = !m_isSortConnectTime;
                m_isSortLevel = true;
            }
        }

        // The arrows follow the flags after the toggle, so after a descending level sort the level
        // label shows ArrowDown.
        string levelArrow = m_isSortLevel ? " " + UIStringDatas.GetStringData(UIStringDatas.StringData.ArrowUp) : " " + UIStringDatas.GetStringData(UIStringDatas.StringData.ArrowDown);
        string connectTimeArrow = m_isSortConnectTime ? " " + UIStringDatas.GetStringData(UIStringDatas.StringData.ArrowUp) : " " + UIStringDatas.GetStringData(UIStringDatas.StringData.ArrowDown);
        m_sortByLevelButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SortByFriendsLevel) + levelArrow;
        m_sortByConnectTimeButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SortByFriendsConnectTime) + connectTimeArrow;
    }

    /// <summary>
    /// Copies the selected array into a new list before sorting, so the existing array is not
    /// reordered. Returns null for an empty array.
    /// </summary>
    List<WarppedFriendInfo> GetSortingListByOrder(Comparison<WarppedFriendInfo> order)
    {
        int selectedIndex = tabContainer.selectedTabbuttonIndex;

        if (m_frienInfoList[selectedIndex].Count() == 0)
        {
            return null;
        }

        List<WarppedFriendInfo> returnList = new List<WarppedFriendInfo>();

        foreach (WarppedFriendInfo i in m_frienInfoList[selectedIndex])
            returnList.Add(i);

        returnList.Sort(order);
        
        return returnList;
    }

    /// <summary>
    /// Nulls sort last. A higher level comes first, and ties are broken by the larger ConnectTime
    /// first; for example, level 10 comes before level 7, and two level-10 entries are ordered by
    /// ConnectTime.
    /// </summary>
    int ComparerByLevel(WarppedFriendInfo x, WarppedFriendInfo y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        if (y == null)
        {
            return -1;
        }

        else
        {
            if (x.m_info.Level > y.m_info.Level)
            {
                return -1;
            }
            else if (x.m_info.Level < y.m_info.Level)
            {
                return 1;
            }
            else
            {
                if (x.m_info.ConnectTime > y.m_info.ConnectTime)
                    return -1;
                else if (x.m_info.ConnectTime < y.m_info.ConnectTime)
                    return 1;
                else
                    return 0;
            }
        }
    }

    /// <summary>
    /// Same rules as ComparerByLevel with the keys swapped: larger ConnectTime first, then higher
    /// level, and nulls last.
    /// </summary>
    int ComparerByConnectTime(WarppedFriendInfo x, WarppedFriendInfo y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        if (y == null)
        {
            return -1;
        }

        else
        {
            if (x.m_info.ConnectTime > y.m_info.ConnectTime)
                return -1;
            else if (x.m_info.ConnectTime < y.m_info.ConnectTime)
                return 1;
            else
            {
                if (x.m_info.Level > y.m_info.Level)
                {
                    return -1;
                }
                else if (x.m_info.Level < y.m_info.Level)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }
    }

    void OnCloseEvent()
    {
        fadeOutEffect();
    }

    /// <summary>
    /// Restores the culling mask before disposing, as fading out does.
    /// </summary>
    public override void DisposeDialog()
    {
        Assets.Script.Engine.Engine.CullingMask(true);

        DisposeImplement();
    }
}
