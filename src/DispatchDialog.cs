/*
 * Runs the dispatch screen: it lists dispatch maps with event maps first, lets the player pick
 * characters for the selected map, and shows that map's rewards, ticket cost and time. It sends
 * start, cancel, pay-to-finish and complete requests through the engine's DispatchManager. Start
 * builds the goods bar, caches the server event elements and then builds the map list. Choosing a
 * map sets m_selectMapID, and UIReflash rereads that map's server info and redraws every panel in
 * a fixed order. m_charList holds the pending pick and is cleared on map change and after a
 * confirmed cancel or completion, while TimeCounter ticks the remaining time and gem cost once a
 * second.
 */
using Engine = Assets.Script.Engine.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Common;

using Assets.Script.Common;

public class DispatchDialog : DialogComponent
{
    /// <summary>
    /// Cap on m_charList, enforced only in OnClickCharater, where a pick beyond it is ignored with
    /// no message.
    /// </summary>
    private const int Max_Dispatch_Count = 3;

    [Header("Information")]
    public UILabel m_mapNameLabel;
    public UILabel m_mapDescLabel;
    public UILabel m_ticketCountLabel;
    public UILabel m_eventLabel;
    public GameObject m_timeGO;
    public UILabel m_timeLabel;
    public UILabel m_immediateLabel;
    public UILabel m_tipLabel;
    public UILabel m_timedescLabel;

    [Header("Button")]
    public UIButton m_startButton;
    public UIButton m_immediateButton;
    public UIButton m_cancelButton;
    public UIButton m_completeButton;

    [Header("Grid")]
    public UIGrid m_mapListGrid;
    public UIGrid m_rewardListGrid;

    [Header("Character")]
    public DispatchCharacterRenderer[] m_characterRenderers;

    [Header("Renderer")]
    public DispatchMapListRenderer m_mapListRenderer;
    public DispatchRewardListRenderer m_rewardListRenderer;

	[Header("TopGoodsBar")]
	public TopGoodsBar				m_topGoodsBarPrefeb;
	private TopGoodsBar				m_topGoodsBar;

	[Header("OpenEffect")]
    public GameObject m_openEffectPrefab;

    /// <summary>
    /// Map whose details are shown; OnMapToggleChange returns early when the same ID arrives again,
    /// so reselecting a map does not clear the pick.
    /// </summary>
    private MapID m_selectMapID;
    private DispatchManager m_manager = null;
    /// <summary>
    /// Looked up from the engine on first use and reused afterwards; the click and request handlers
    /// read Engine.Instance.DispatchManager directly instead.
    /// </summary>
    private DispatchManager DispatchManager
    {
        get
        {
            if (m_manager == null)
            {
				m_manager = Engine.Instance.DispatchManager;
            }

            return m_manager;
        }
    }

    private float m_remainTime;
    /// <summary>
    /// Class IDs picked for the next dispatch, in click order; ClickDispatchStart copies them into
    /// the request in this order.
    /// </summary>
    private List<int> m_charList = new List<int>();
    /// <summary>
    /// Gem price to finish at once, rewritten by TimeCounter each second and checked by
    /// RequestEndPacket before a USEGEM request; it stays -1 until the counter has run.
    /// </summary>
    private int m_immadiateCost = -1;

    /// <summary>
    /// Filled by RegistEventInfo; GetEventMapElement, GetEventMapList and CheckRewardEvent loop
    /// over these arrays, so they must be set before the map list or any panel is drawn.
    /// </summary>
    private EventInfoManager.Element[] m_eventMapElements;
    private EventInfoManager.Element[] m_eventRewardElements;
    private EventInfoManager.Element[] m_eventRewardPackageElements;

    /// <summary>
    /// Local position of the time group as laid out, captured in Start so SetMapEvent can shift it
    /// and later restore it.
    /// </summary>
    private Vector3 m_backupPos;

    /// <summary>
    /// Server state for the selected map, or null when it has none; reread at the top of every
    /// UIReflash.
    /// </summary>
    private DispatchMapInfo m_selectMapServerInfo;
    /// <summary>
    /// Reward rows created by SetRewardList, in the same order as the reward data, so
    /// ChangeRewardProbability can pair them by index; ClearGridList empties it whichever grid it
    /// clears.
    /// </summary>
    private List<DispatchRewardListRenderer> m_rewardRendererList = new List<DispatchRewardListRenderer>();

    private void Start()
    {
        base.Start();

        // Taken before any refresh so the value stored is the untouched layout position.
        m_backupPos = m_timeGO.transform.localPosition;

		// The bar is built once, parented to this dialog at unit scale, titled with the dispatch
		// string and wired to exit and shop callbacks.
		if (m_topGoodsBar == null)
		{
			m_topGoodsBar							= Instantiate(m_topGoodsBarPrefeb) as TopGoodsBar;
			m_topGoodsBar.transform.parent			= transform;
			m_topGoodsBar.transform.localScale		= Vector3.one;

			m_topGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.Dispatch)
														,OnExitButtonClick, OnCreateShopDialog);
		}


		// Must run before SetMapList, which builds the event map list from these elements.
		RegistEventInfo();

		SetMapList();
    }

	private void OnCreateShopDialog(int index)
	{
		Engine.Instance.UIContainer.CreateShopDialog(index);
	}

    private void RegistEventInfo()
    {
        m_eventMapElements = Engine.Instance.EventInfoManager.GetElementByServerEventType(ServerLibrary.Packets.ServerEventType.Dispatch_Time);
        m_eventRewardElements = Engine.Instance.EventInfoManager.GetElementByServerEventType(ServerLibrary.Packets.ServerEventType.Dispatch_RewardItem);
        m_eventRewardPackageElements = Engine.Instance.EventInfoManager.GetElementByServerEventType(ServerLibrary.Packets.ServerEventType.Dispatch_RewardPackageItem);
    }

    /// <summary>
    /// Server info is read first because every panel depends on it. SetRewardList rebuilds the rows
    /// before SetCharacterList, whose ChangeRewardProbability updates those rows by index. isAll
    /// also rebuilds the map list, which the callers do after start, cancel, completion and when
    /// the timer runs out.
    /// </summary>
    private void UIReflash(bool isAll = false)
    {
        m_selectMapServerInfo = DispatchManager.GetServerDispatchMapInfo(m_selectMapID);

        if (isAll == true)
        {
            SetMapList();
        }

        SetSelectMapInfo();

        SetRewardList();
        SetButtons();

        SetMapEvent();
        SetCharacterList();

        SetTimeInfo();

        SetStartButton();
    }

    /// <summary>
    /// The event label shows only when the selected map has an element with a positive value;
    /// otherwise it is hidden and the time group moves to x = 0. The value is taken as minutes: 90
    /// becomes 5400 seconds before SecondToDays formats it.
    /// </summary>
    private void SetMapEvent()
    {
        var mapElement = GetEventMapElement();

        if (mapElement == null)
        {
            var pos = m_backupPos;
            pos.x = 0;
            m_timeGO.transform.localPosition = pos;
            m_eventLabel.gameObject.SetActive(false);
            return;
        }

        if (mapElement.m_eventInfo.Value <= 0)
        {
            var pos = m_backupPos;
            pos.x = 0;
            m_timeGO.transform.localPosition = pos;
            m_eventLabel.gameObject.SetActive(false);
            return;
        }

        var word = UIUnitConverter.SecondToDays(mapElement.m_eventInfo.Value * 60);
        m_eventLabel.text = string.Format(
            UIStringDatas.GetStringData(UIStringDatas.StringData.EventDispatchTimeFaster),
            word);

        m_timeGO.transform.localPosition = m_backupPos;
        m_eventLabel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns the first element whose EventTypeIndex equals the selected map's raw ID, or null if
    /// there is none.
    /// </summary>
    private EventInfoManager.Element GetEventMapElement()
    {
        foreach (var mapElement in m_eventMapElements)
        {
            if(m_selectMapID.RawValue == mapElement.m_eventInfo.EventTypeIndex)
            {
                return mapElement;
            }
        }

        return null;
    }

    /// <summary>
    /// Lead time is the table time less the event reduction in minutes, e.g. 3600 s with a value of
    /// 10 shows 3000 s. Only when the server info belongs to this map is the live remaining time
    /// shown instead, with the remaining-time caption.
    /// </summary>
    private void SetTimeInfo()
    {
        var tableInfo = DispatchMapTable.GetDispatchMapInfo(m_selectMapID);
        var mapElement = GetEventMapElement();
        var saveTime = 0;

        if(mapElement != null)
        {
            saveTime = mapElement.m_eventInfo.Value * 60;
        }

        if (m_selectMapServerInfo == null)
        {
            m_timeLabel.text = UIUnitConverter.TimeToKorLanguage(tableInfo.m_Map_Time - saveTime, true);
            m_timedescLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DispatchLeadTime);
        }
        else
        {
            if (m_selectMapServerInfo._TableMapID == m_selectMapID.RawValue)
            {
                m_timeLabel.text = UIUnitConverter.TimeToKorLanguage((int)DispatchManager.GetRemainTime().TotalSeconds, false);
                m_timedescLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DispatchRemainingTime);
            }
            else
            {
                m_timeLabel.text = UIUnitConverter.TimeToKorLanguage(tableInfo.m_Map_Time - saveTime, true);
                m_timedescLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DispatchLeadTime);
            }
        }
    }

    /// <summary>
    /// Each renderer's index doubles as the class ID passed to GetPlayerInfo and the membership
    /// checks. Reward probabilities are refreshed afterwards because they depend on how many
    /// characters are chosen.
    /// </summary>
    private void SetCharacterList()
    {
        var dispatchList = DispatchManager.GetDispatchCharList();
        var isSelectedMap = m_selectMapServerInfo != null && m_selectMapServerInfo._TableMapID == m_selectMapID.RawValue;

        for (int i = 0; i < m_characterRenderers.Length; i++)
        {
            var dispatchState = GetDispatchState(Engine.Instance.GetPlayerInfo(i), IsInnerClassID(i, dispatchList.ToArray()), IsInnerClassID(i, m_charList.ToArray()));
            m_characterRenderers[i].SetData(i, dispatchState, DispatchManager.IsDispatch(), isSelectedMap, OnClickCharater);
        }

        ChangeRewardProbability();
    }

    /// <summary>
    /// Checks run in priority order: no player info gives NonePlayer, the current player's own
    /// class gives Player, a dispatched class gives Dispatch or Complete by remaining time, a
    /// pending pick gives Choice, an uncleared required map gives Shortage, and anything else gives
    /// None.
    /// </summary>
    private DispatchManager.CharacterDispatchStateType GetDispatchState(CreatureInfo playerInfo, bool isDispatch, bool isReadyChar)
    {
        if (playerInfo == null)
        {
            return DispatchManager.CharacterDispatchStateType.NonePlayer;
        }

        if (Engine.Instance.PlayerInfo.ClassID == playerInfo.ClassID)
        {
            return DispatchManager.CharacterDispatchStateType.Player;
        }

        if (isDispatch)
        {
            if (DispatchManager.GetRemainTime().TotalSeconds > 0)
            {
                return DispatchManager.CharacterDispatchStateType.Dispatch;
            }
            else
            {
                return DispatchManager.CharacterDispatchStateType.Complete;
            }
        }

        if (isReadyChar)
        {
            return DispatchManager.CharacterDispatchStateType.Choice;
        }

        if (CheckRequireMap(playerInfo))
        {
            return DispatchManager.CharacterDispatchStateType.Shortage;
        }

        return DispatchManager.CharacterDispatchStateType.None;
    }

    /// <summary>
    /// Returns true only when the player has no clear entry for the selected map's m_MapRequireID;
    /// a map missing from the table counts as no requirement.
    /// </summary>
    private bool CheckRequireMap(CreatureInfo playerInfo)
    {
        var info = DispatchMapTable.GetDispatchMapInfo(m_selectMapID);

        if (info == null)
        {
            return false;
        }

        for (int i = 0; i < playerInfo.MapClearInfos.Length; i++)
        {
            if (info.m_MapRequireID == playerInfo.MapClearInfos[i].MapID)
            {
                return false;
            }
        }

        return true;
    }

    private bool IsInnerClassID(int classID, int[] characters)
    {
        for (int i = 0; i < characters.Length; i++)
        {
            if (classID == characters[i])
            {
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// While a dispatch runs, only a notice is shown and the pick stays unchanged. Otherwise a
    /// click removes an already-picked class or adds a new one while under the cap, so with three
    /// picked a fourth click does nothing.
    /// </summary>
    private void OnClickCharater(int classID)
    {
        if (DispatchManager.IsDispatch())
        {
            Engine.Instance.UIContainer.CreateNoticeDialog(0,
                                                                UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                                                                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                                                                UIStringDatas.GetStringData(UIStringDatas.StringData.DispatchProgressTip),
                                                                null);
            return;
        }

        if (m_charList.Contains(classID))
        {
            m_charList.Remove(classID);
        }
        else if (m_charList.Count < Max_Dispatch_Count)
        {
            m_charList.Add(classID);
        }

        SetCharacterList();

        SetStartButton();
    }

    /// <summary>
    /// A map missing from the table leaves the button as it is. With fewer PVE tickets than
    /// m_Use_Ticket, e.g. 1 owned against 2 needed, it is disabled; otherwise it is enabled only
    /// when no dispatch is running.
    /// </summary>
    private void SetStartButton()
    {
        var tableInfo = DispatchMapTable.GetDispatchMapInfo(m_selectMapID);

        if (tableInfo == null)
            return;

        if(Engine.Instance.TicketManager.GetUserTicketCount(ServerLibrary.Packets.UserTicketType.PVE) < tableInfo.m_Use_Ticket)
        {
            m_startButton.isEnabled = false;
            return;
        }

        if (DispatchManager.IsDispatch() == false)
        {
            m_startButton.isEnabled = true;
        }
        else
        {
            m_startButton.isEnabled = false;
        }
    }

    public void OnExitButtonClick()
    {
        fadeOutEffect(0f);
    }

    /// <summary>
    /// The pick is cleared because it belongs to one map. Each call that lands on the dispatched
    /// map starts another TimeCounter; an earlier loop stops once m_selectMapID no longer matches
    /// its map.
    /// </summary>
    private void OnMapToggleChange(MapID mapID)
    {
        if (m_selectMapID == mapID)
        {
            return;
        }

        m_selectMapID = mapID;
        m_charList.Clear();
        UIReflash();

        if (m_selectMapServerInfo != null && m_selectMapID.RawValue == m_selectMapServerInfo._TableMapID)
        {
            StartCoroutine(TimeCounter());
        }
    }

    /// <summary>
    /// The ticket label shows the count with an "x" prefix; the tip switches between progress and
    /// select-character text depending on whether a dispatch is running.
    /// </summary>
    private void SetSelectMapInfo()
    {
        var info = DispatchMapTable.GetDispatchMapInfo(m_selectMapID);

        m_mapNameLabel.text = info.m_Map_Name;
        m_mapDescLabel.text = info.m_Map_Desc;

        m_ticketCountLabel.text = "x" + info.m_Use_Ticket;

        if (DispatchManager.IsDispatch())
        {
            m_tipLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DispatchProgressTip);
        }
        else
        {
            m_tipLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DispatchSelectCharTip);
        }
    }

    /// <summary>
    /// Rows pair index by index the rewards for the current pick size with the one-character
    /// defaults, so the default list needs at least as many entries as rewardDatas.
    /// </summary>
    private void SetRewardList()
    {
        ClearGridList(m_rewardListGrid);

        var rewardDatas = GetRewardDataList();
        var defaultReward = DispatchRewardTable.Get(m_selectMapID, 1); //get default reward
        for (int i = 0; i < rewardDatas.Count; i++)
        {
            //이벤트가 존재하면 해당 이벤트 값을 넣어줌
            var eventProbability = CheckRewardEvent(rewardDatas[i]);
            var item = Instantiate(m_rewardListRenderer) as DispatchRewardListRenderer;
            item.transform.parent = m_rewardListGrid.transform;
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;

            item.SetData(defaultReward[i], rewardDatas[i], eventProbability);

            m_rewardRendererList.Add(item);
        }

        m_rewardListGrid.repositionNow = true;
        m_rewardListGrid.Reposition();
    }

    /// <summary>
    /// Package rewards match when the element's EventTypeIndex equals the package value. Other
    /// rewards match when EventTypeIndex, read as a MailType and converted, equals the reward type.
    /// The first match wins, and 0 means no event.
    /// </summary>
    private int CheckRewardEvent(DispatchRewardInfo.DispatchRewardData rewardData)
    {
        if (rewardData.m_type == RewardType.PackageItem)
        {
            foreach (var element in m_eventRewardPackageElements)
            {
                if (element.m_eventInfo.EventTypeIndex == rewardData.m_value)
                {
                    return element.m_eventInfo.Value;
                }
            } 
        }
        else
        {
            foreach (var element in m_eventRewardElements)
            {
                var mailRewardType = (MailType)element.m_eventInfo.EventTypeIndex;

                if(ConvertMailtypeToRewardType(mailRewardType) == rewardData.m_type)
                {
                    return element.m_eventInfo.Value;
                }
            }        
        
        }

        return 0;
    }

    /// <summary>
    /// Mail types with no case here become RewardType.None and so never match a reward in
    /// CheckRewardEvent.
    /// </summary>
    private RewardType ConvertMailtypeToRewardType(MailType type)
    {
        switch (type)
        {
            case MailType.Gold:
                return RewardType.Gold;
            case MailType.Gem:
                return RewardType.Gem;
            case MailType.HonorPoint:
                return RewardType.HonorPoint;
            case MailType.ItemPackage:
                return RewardType.PackageItem;
            case MailType.Akkad:
                return RewardType.Akkad;
            case MailType.PVE_TICKET:
                return RewardType.Ticket;
        }

        return RewardType.None;
    }

    /// <summary>
    /// An empty pick is treated as one character, so rewards are listed before anything is chosen.
    /// </summary>
    private List<DispatchRewardInfo.DispatchRewardData> GetRewardDataList()
    {
        int count = m_charList.Count == 0 ? 1 : m_charList.Count;
        var rewardDatas = DispatchRewardTable.Get(m_selectMapID, count);
        
        return rewardDatas;
    }

    /// <summary>
    /// For the dispatched map, the count is the server's character list; otherwise it is the pick
    /// size with a minimum of 1. rewardDatas is indexed by row, so it needs at least as many
    /// entries as there are renderers.
    /// </summary>
    private void ChangeRewardProbability()
    {
        int count = 0;

        if (m_selectMapServerInfo != null && m_selectMapID == new MapID(m_selectMapServerInfo._TableMapID))
        {
            count = DispatchManager.GetDispatchCharList().Count;
        }
        else
        {
            count = m_charList.Count == 0 ? 1 : m_charList.Count;
        }
        
        var rewardDatas = DispatchRewardTable.Get(m_selectMapID, count);
        for(int i = 0; i < m_rewardRendererList.Count; i++)
        {
            ChangeRewardProbability(m_rewardRendererList[i], rewardDatas[i]);
        }
    }

    private void ChangeRewardProbability(DispatchRewardListRenderer target, DispatchRewardInfo.DispatchRewardData data)
    {
        int eventProbability = CheckRewardEvent(data);
        target.ChangeProbability(data, DispatchManager.IsDispatch(), eventProbability);
    }

    /// <summary>
    /// DestroyImmediate removes children at once rather than at frame end, so the Reposition that
    /// follows does not lay out the old items.
    /// </summary>
    private void ClearGridList(UIGrid grid)
    {
        var childs = grid.GetChildList();
        for(int i = 0; i < childs.Count; i++)
        {
            DestroyImmediate(childs[i].gameObject);
        }

        m_rewardRendererList.Clear();
    }

    /// <summary>
    /// All four buttons are hidden first. No server info shows Start; with server info,
    /// CheckDispatchNewBad picks Complete when true, or Cancel and Immediate when false.
    /// </summary>
    private void SetButtons()
    {
        m_startButton.gameObject.SetActive(false);
        m_cancelButton.gameObject.SetActive(false);
        m_immediateButton.gameObject.SetActive(false);
        m_completeButton.gameObject.SetActive(false);

        if (m_selectMapServerInfo == null)
        {
            m_startButton.gameObject.SetActive(true);
        }
        else
        {
            var isCheckDispatchNewBad = DispatchManager.CheckDispatchNewBad();
            
            if (isCheckDispatchNewBad == true)
            {
                m_completeButton.gameObject.SetActive(true);
            }
            else
            {
                m_cancelButton.gameObject.SetActive(true);
                m_immediateButton.gameObject.SetActive(true);
            }
        }
    }


    /// <summary>
    /// Event maps are added before normal maps, and isFocused carries over between the two passes
    /// so only one map is focused by default.
    /// </summary>
    private void SetMapList()
    {
        var mapList = DispatchMapTable.GetDispatchMaps();
        var eventMapList = GetEventMapList();

        ClearGridList(m_mapListGrid);

        bool isFocused = SetEventMapList(eventMapList);
        SetMapList(mapList, eventMapList, false, isFocused);

        m_mapListGrid.repositionNow = true;
        m_mapListGrid.Reposition();
    }

    /// <summary>
    /// If a dispatch runs on an event-type map that has no current event element, that map is
    /// appended so it still appears. The list is modified in place, and SetMapList later uses it to
    /// flag normal maps that have an event.
    /// </summary>
    private bool SetEventMapList(List<DispatchMapTableInfo> eventMapList)
    {
        if(DispatchManager.IsDispatch())
        {
            var serverMapInfo = DispatchManager.GetDispatchMapInfo();
            
            var dispatchMapTableInfo = DispatchMapTable.GetDispatchMapInfo(new MapID(serverMapInfo._TableMapID));

            var target = eventMapList.Find(x => x.m_Map_ID.RawValue == serverMapInfo._TableMapID);

            if (target == null && dispatchMapTableInfo.m_Map_Type == DispatchMapTableInfo.DispatchMapType.Event)
            {
                eventMapList.Add(DispatchMapTable.GetDispatchMapInfo(new MapID(serverMapInfo._TableMapID)));
            }
        }

        bool isFocused = false;
        if (eventMapList.Count > 0)
        {
            isFocused = SetMapList(eventMapList, eventMapList, true, isFocused);
        }

        return isFocused;
    }

    /// <summary>
    /// Collects the table entry for each map named by a Dispatch_Time element, skipping IDs with no
    /// entry; two elements naming one map add it twice.
    /// </summary>
    private List<DispatchMapTableInfo> GetEventMapList()
    {
        var list = new List<DispatchMapTableInfo>();
        foreach(var element in  m_eventMapElements)
        {
            var targetID = new MapID(element.m_eventInfo.EventTypeIndex);
            var tableInfo = DispatchMapTable.GetDispatchMapInfo(targetID);

            if(tableInfo != null)
            {
                list.Add(tableInfo);
            }
        }

        return list;
    }

    /// <summary>
    /// Creates a renderer for each map whose type matches isEvent. With no dispatch, the first item
    /// created across both passes gets the toggle; during a dispatch, items whose map has server
    /// info are toggled. The updated focus flag is returned for the next pass.
    /// </summary>
    private bool SetMapList(IEnumerable<DispatchMapTableInfo> maps, List<DispatchMapTableInfo> eventMapList, bool isEvent, bool isFocused)
    {
        var isDispatch = DispatchManager.IsDispatch();

        foreach (var info in maps)
        {
            if (IsEventMap(info) != isEvent)
            {
                continue;
            }

            var item = Instantiate(m_mapListRenderer) as DispatchMapListRenderer;
            item.transform.parent = m_mapListGrid.transform;
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;

            bool isEventMap = false;
            if(!isEvent)
            {
                isEventMap = eventMapList.Find(x => x.m_Map_ID == info.m_Map_ID) != null;
            }
            else
            {
                isEventMap = true;
            }

            item.SetData(info, isEventMap, OnMapToggleChange);

            bool isFocus = false;

            if (isDispatch == false && isFocused == false)
            {
                isFocus = true;
                item.SetToggle(true);
                isFocused = true;
            }
            else
            {
                if (DispatchManager.GetServerDispatchMapInfo(info.m_Map_ID) != null)
                {
                    isFocus = true;
                }
            }

            item.SetToggle(isFocus);
        }

        return isFocused;
    }

    private static bool IsEventMap(DispatchMapTableInfo info)
    {
        return info.m_Map_Type == DispatchMapTableInfo.DispatchMapType.Event;
    }

    /// <summary>
    /// An empty pick shows a notice and sends nothing; otherwise the IDs are sent, and
    /// OnConfirmDispatchStart runs once the server confirms.
    /// </summary>
    public void ClickDispatchStart()
    {
        var classIDs = new int[m_charList.Count];

        if (classIDs.Length == 0)
        {
            Engine.Instance.UIContainer.CreateNoticeDialog(0,
                                                               UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                                                               UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                                                               UIStringDatas.GetStringData(UIStringDatas.StringData.DipatchNoticeSelectCharacter),
                                                               null);
            return;
        }   

        for (int i = 0; i < m_charList.Count; i++)
        {
            classIDs[i] = m_charList[i];
        }
        
        Engine.Instance.DispatchManager.RequestDispatchStart(this, m_selectMapID, classIDs, OnConfirmDispatchStart);
    }

    /// <summary>
    /// Asks for confirmation first; only accepting sends the REMOVE end request.
    /// </summary>
    public void ClickCancel()
    {
        Engine.Instance.UIContainer.CreateNoticeDialog(0,
                                                               UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                                                               UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                                                               UIStringDatas.GetStringData(UIStringDatas.StringData.DipatchNoticeCacelDispatch),
                                                               OnDispatchCancel);  
    }

    private void OnDispatchCancel()
    {
        RequestEndPacket(DispatchEndRequestPacket.OPCodeType.REMOVE);
    }

    private void OnConfirmCancel()
    {
        m_charList.Clear();
        UIReflash(true);
    }

    /// <summary>
    /// Reads m_selectMapServerInfo without a null check; SetButtons shows the Immediate button only
    /// when it is set. The price comes from the time left until the end time.
    /// </summary>
    public void ClickImmadiate()
    {
        var remainTime = DispatchManager.GetDispatchEndTime();

        var tableInfo = DispatchMapTable.GetDispatchMapInfo(new MapID(m_selectMapServerInfo._TableMapID));
        var time = (remainTime - Util.GetGameTimeSince());

        int cost = CalcOpenCost(m_selectMapServerInfo, tableInfo, time);

        Engine.Instance.UIContainer.CreateGoodsDialog(0,
                                                                UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                                                                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                                                                UIStringDatas.GetStringData(UIStringDatas.StringData.DispatchGemWarning),
                                                                Util.GetCurrencyFormat(cost), PurchaseType.GEM,
                                                                RequestSlotExpansion,
                                                                null);
    }

    /// <summary>
    /// Confirm action of the gem dialog; sends the USEGEM end request.
    /// </summary>
    private void RequestSlotExpansion()
    {
        RequestEndPacket(DispatchEndRequestPacket.OPCodeType.USEGEM);
    }

    /// <summary>
    /// After a confirmed start, the whole screen is rebuilt, the countdown starts and mission
    /// status is refreshed.
    /// </summary>
    private void OnConfirmDispatchStart()
    {
        UIReflash(true);

        StartCoroutine(TimeCounter());
        StartCoroutine(RequestMissionUpdate());
    }

    public void ClickDispatchRewardInfo()
    {
        RequestEndPacket(DispatchEndRequestPacket.OPCodeType.COMPLETE);
    }

    /// <summary>
    /// Only USEGEM is checked against m_immadiateCost before sending. REMOVE reports back to
    /// OnConfirmCancel, and USEGEM and COMPLETE report back to OnConfirmDispatchRewardInfo.
    /// </summary>
    private void RequestEndPacket(DispatchEndRequestPacket.OPCodeType type)
    {
        if (type != DispatchEndRequestPacket.OPCodeType.REMOVE && type != DispatchEndRequestPacket.OPCodeType.COMPLETE
            && Engine.Instance.InventoryManager.CanBuy(m_immadiateCost, PurchaseType.GEM, true) == false)
        {
            return;
        }

        if (type == DispatchEndRequestPacket.OPCodeType.REMOVE)
        {
            Engine.Instance.DispatchManager.RequestDispatchOpenEnd(this, m_selectMapID, type, OnConfirmCancel);
        }
        else
        {
            Engine.Instance.DispatchManager.RequestDispatchOpenEnd(this, m_selectMapID, type, OnConfirmDispatchRewardInfo);
        }
    }
    
    /// <summary>
    /// Once the server ends the dispatch, the pick is cleared and the screen rebuilt before the
    /// chest effect plays.
    /// </summary>
    private void OnConfirmDispatchRewardInfo()
    {
        m_charList.Clear();
        UIReflash(true);

        CreateOpenEffect();

        StartCoroutine(RequestMissionUpdate());
    }

    private void CreateOpenEffect()
    {
        var effect = Instantiate(m_openEffectPrefab) as GameObject;
        effect.transform.parent = gameObject.transform;
        effect.transform.localScale = Vector3.one;
        effect.transform.localPosition = Vector3.zero;

        // The effect gets the manager's reward list and info, and OnEffectFinish opens the reward
        // dialog once it ends.
        effect.GetComponent<TreasureChest_OpenEffect>().Init(DispatchManager.m_rewardList, DispatchManager.m_rewardInfo, OnEffectFinish);
    }

    private void OnEffectFinish()
    {
        CreateRewardDialog();
    }

    private void CreateRewardDialog()
    {
        Engine.Instance.UIContainer.DispatchFinishDialog(DispatchManager.m_rewardList, DispatchManager.m_rewardInfo, null);
    }
	public void ClickHelp()
	{
		Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_hero, SubHelpType.Help_hero_3);
	}
    /// <summary>
    /// DateTime.MinValue means no end time, so nothing runs. The loop lasts while a dispatch runs,
    /// the end is ahead, server info exists and the dispatched map is still selected. When time
    /// runs out on that map, the label shows zero and the screen is fully rebuilt.
    /// </summary>
    private IEnumerator TimeCounter()
    {
        if (DispatchManager.IsDispatch() && m_selectMapServerInfo != null)
        {
            var time = DispatchManager.GetDispatchEndTime();

            if (time != DateTime.MinValue)
            {
                var mapInfo = DispatchMapTable.GetDispatchMapInfo(new MapID(m_selectMapServerInfo._TableMapID));

                while (DispatchManager.IsDispatch() && time > Util.GetGameTimeSince() && m_selectMapServerInfo != null && mapInfo.m_Map_ID == m_selectMapID)
                {
                    var remainTime = (time - Util.GetGameTimeSince());
                    var timeStr = UIUnitConverter.TimeToKorLanguage((int)remainTime.TotalSeconds);
                    m_timeLabel.text = timeStr;
                    m_immadiateCost = CalcOpenCost(m_selectMapServerInfo, mapInfo, remainTime);
                    m_immediateLabel.text = m_immadiateCost.ToString();
                    yield return new WaitForSeconds(1.0f);
                }

                if (mapInfo.m_Map_ID == m_selectMapID)
                {
                    if (time < Util.GetGameTimeSince())
                    {
                        m_timeLabel.text = UIUnitConverter.TimeToKorLanguage(0);
                        UIReflash(true);
                    }
                }
                    
            }
        }
    }

    /// <summary>
    /// Base gems come from the reward table for the map and the number of dispatched classes, then
    /// are scaled by the map's total time and the seconds left.
    /// </summary>
    private int CalcOpenCost(DispatchMapInfo info, DispatchMapTableInfo mapTableInfo, TimeSpan remainTime)
    {
        int cost = DispatchRewardTable.GetFinishGem(new MapID(info._TableMapID), info._ClassType.Length);
        return Util.CalcOpenCost(mapTableInfo.m_Map_Time, (float)(remainTime.TotalSeconds), cost);
    }

    /// <summary>
    /// Sends a mission status update and waits for it; the handler below merges the confirmed
    /// missions.
    /// </summary>
    private IEnumerator RequestMissionUpdate()
    {
        var packet = new MissionStatusUpdateRequestPacket();
        var boomerang = new PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket>(packet);
        yield return StartCoroutine(boomerang.Go(this, OnMissionStatusUpdateConfirmPacket, true));

        if (boomerang.Result != PacketBoomerangResult.Success)
        {
            yield break;
        }
    }
    /// <summary>
    /// Merges the updated missions into the shared mission table.
    /// </summary>
    private void OnMissionStatusUpdateConfirmPacket(MissionStatusUpdateConfirmPacket packet)
    {
        var updatedMission = packet.UpdatedMissions;
        
        ServerLibrary.Packets.MissionTable.AppendOrRefreshSyncData(updatedMission);
    }
}
