/*
 * Builds the level-choice list for one weekday or everyday dungeon and reports the chosen level
 * back to the caller. SetData stores two callbacks, copies the player's map clears, and records
 * the day type and tickets used so far. It then builds the top bar, shows the remaining tickets
 * and creates one DayDungeonRenderer per level row from DayOfWeekTable. Each row is unlocked when
 * its map's previous map is in the copied clear list. Clicking a row sends the day type, the row's
 * level and the used ticket count to the dungeon callback.
 */
using UnityEngine;
using System.Collections.Generic;
using ServerLibrary.Packets;
using Assets.Script.Engine;
using Assets.Script.Common;

public class DayChoiceDialog : DialogComponent
{
    public TopGoodsBar topGoodsBarPrefab;

    public DayDungeonRenderer rendererPrefab;

    public Transform topGoodsBarTrans;

    public UIPanel scrollViewPanel;
    public UIGrid scrollViewGrid;

    public UILabel titleLabel;
    public UILabel ticketCountLabel;

    private TopGoodsBar m_topGoodsBar;
    private UISelectItemScrollView m_scrollView;
    private WeekdayType m_dayType;
    /// <summary>
    /// Tickets already used, as passed to SetData; the remaining count is derived from it and never
    /// stored here.
    /// </summary>
    private int m_usedTicketCount;

    private System.Action<int> onCreateShopDialog;
    private System.Action<WeekdayType, int, int> onCreateDayDungeon;

    /// <summary>
    /// Cast to int and handed to each renderer, so the order matters: DUNGEO_DAY is 0 and
    /// DUNGEO_GOLD is 1, the value DayDungeonRenderer.SetLockData tests for.
    /// </summary>
    public enum SelectDungeo
    {
        DUNGEO_DAY,
        DUNGEO_GOLD
    };

    private SelectDungeo m_SelectDungeo;

    /// <summary>
    /// Copy of Engine.MapClearInfos taken in SetData; IsUnlock reads only this copy, so clears made
    /// later are not seen until SetData runs again.
    /// </summary>
    private List<MapClearInfo> m_clearInfos = new List<MapClearInfo>();

    public void SetData(System.Action<WeekdayType, int, int> onDayDungeon, System.Action<int> onCreateShop, WeekdayType dayType, int ticketCount)
    {
        onCreateDayDungeon = onDayDungeon;
        onCreateShopDialog = onCreateShop;

        // Cleared before the copy so a second SetData does not add the clears twice; this must
        // happen before CreateLevelRenderers, or every row would test against an empty list and
        // show as locked.
        m_clearInfos.Clear();
        m_clearInfos.AddRange(Engine.Instance.MapClearInfos);

        m_dayType = dayType;
        m_usedTicketCount = ticketCount;

        titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SelectedDayDungeon);

        // SetTopGoodsBar must run first, because SetRemainTicketCount writes the ticket count into
        // m_topGoodsBar.
        SetTopGoodsBar();
        SetRemainTicketCount();
        CreateLevelRenderers();
    }

    private void SetTopGoodsBar()
    {
        if (topGoodsBarPrefab == null)
            return;
        
        m_topGoodsBar = (TopGoodsBar)Instantiate(topGoodsBarPrefab);
        m_topGoodsBar.transform.parent = this.transform;
        m_topGoodsBar.transform.localScale = Vector3.one;

        UIStringDatas.StringData titleString = m_dayType == WeekdayType.Everyday ? UIStringDatas.StringData.DayTypeEveryDay : UIStringDatas.StringData.DayType;
        m_topGoodsBar.SetData(UIStringDatas.GetStringData(titleString), OnCloseDialog, onCreateShopDialog, null, TopGoodsBarType.NormalType);

        m_topGoodsBar.InitTicketEventBadge(new ServerEventType[]{ServerEventType.Gold_Dungeon,ServerEventType.Weekly_Dungeon });
    }

    private void SetRemainTicketCount()
    {
        int maxTicketCount = GetMaxTicketCount();
        // Clamped at zero, e.g. a max of 5 with 7 used shows 0 of 5 rather than -2.
        int remainTicketCount = (maxTicketCount - m_usedTicketCount) < 0 ? 0 : (maxTicketCount - m_usedTicketCount);
        ticketCountLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DayDungeonTicketCount, remainTicketCount, maxTicketCount);

        m_topGoodsBar.ShowDailyMissionCount(remainTicketCount, maxTicketCount, false);
    }

    private int GetMaxTicketCount()
    {
        // Everyday uses the everyday limit and the gold event; every other day type uses the
        // weekday limit and the weekly event.
        FormulaDataTitle formulaDataTitle = m_dayType == WeekdayType.Everyday ? FormulaDataTitle.Max_Everyday_Dungeon_PlayCount : FormulaDataTitle.Max_Weekday_Dungeon_PlayCount;
        ServerEventType type = m_dayType == WeekdayType.Everyday ? ServerEventType.Gold_Dungeon : ServerEventType.Weekly_Dungeon;

        int count = FormulaTable.Get(formulaDataTitle).Value;
        EventInfoManager.Element[] element = Engine.Instance.EventInfoManager.GetElementByServerEventType(type);

        // Only the first matching event element adds to the limit, e.g. a base of 3 plus an event
        // value of 2 gives 5.
        if (element.Length > 0)
        {
            count += element[0].m_eventInfo.Value;
        }

        return count;
    }

    private void OnCloseDialog()
    {
        fadeOutEffect();
    }

    public void CreateLevelRenderers()
    {
        // Saturday reads Monday's level rows and Sunday reads Wednesday's; m_dayType itself is
        // left unchanged for the callbacks.
        WeekdayType currentWeekDay = m_dayType;
        if (m_dayType == WeekdayType.Saturday)
        {
            currentWeekDay = WeekdayType.Monday;
        }
        else if (m_dayType == WeekdayType.Sunday)
        {
            currentWeekDay = WeekdayType.Wednesday;
        }

        DayOfWeekInfo[] infos = DayOfWeekTable.GetInfo(currentWeekDay);
        // Everyday rows are the gold dungeon and every other day is the day dungeon; this kind
        // also decides the lock thumbnail and the identifier range.
        if(m_dayType == WeekdayType.Everyday)
            m_SelectDungeo = SelectDungeo.DUNGEO_GOLD;
        else
            m_SelectDungeo = SelectDungeo.DUNGEO_DAY;

        // With no table rows nothing is created and the scroll view is not reset.
        if (infos == null)
        {
            return;
        }


        for (int i = 0; i < infos.Length; i++)
        {
            DayDungeonRenderer renderer = (DayDungeonRenderer)Instantiate(rendererPrefab);
            renderer.transform.parent = scrollViewGrid.transform;
            renderer.transform.localScale = Vector3.one;
            renderer.transform.localPosition = Vector3.zero;
            // Levels are numbered from 1, so row i shows level i + 1 when it falls back to the
            // lock display.
            renderer.SetData(infos[i], i + 1, IsUnlock(infos[i].MapId), OnClickLevelRenderer, (int)m_SelectDungeo);
            // Identifiers run on from a fixed start per dungeon kind, e.g. the third day row (i =
            // 2) gets 26000003.
            int MAX_VALUE = (m_SelectDungeo == SelectDungeo.DUNGEO_DAY) ? DAY_IDENTIFIER_START_INDEX : GOLD_IDENTIFIER_START_INDEX;
            renderer.SetIdentifier(MAX_VALUE + i);
        }

        scrollViewpositionReset(infos.Length);
    }

    private const int GOLD_IDENTIFIER_START_INDEX = 27000005;
    private const int DAY_IDENTIFIER_START_INDEX = 26000001;

    private bool IsUnlock(int mapid)
    {
        MapTable.MapInfo selectMapInfo = MapTable.Get(new MapID(mapid));
        if (selectMapInfo == null)
        {
            return false;
        }

        // A level counts as unlocked when its previous map appears in the clear list; a map
        // missing from MapTable counts as locked.
        return (m_clearInfos.Find(x => x.MapID == new MapID(selectMapInfo.PreviousMap)) != null);
    }

    private void scrollViewpositionReset(int count)
    {
        if (m_scrollView == null)
        {
            m_scrollView = scrollViewPanel.GetComponent<UISelectItemScrollView>();
        }

        // The cell width is cast to int before multiplying, e.g. 250.7 wide with 4 rows gives 250
        // * 4 = 1000.
        m_scrollView.SetMaxPositionX((int)scrollViewGrid.cellWidth * count);
        scrollViewGrid.Reposition();
        // Reposition lays the grid out at once and repositionNow asks for another layout on the
        // grid's next update.
        scrollViewGrid.repositionNow = true;
    }

    private void OnClickLevelRenderer(int level)
    {
        // The level comes from the clicked renderer, and the day type and used count are passed
        // through as SetData received them.
        onCreateDayDungeon.Invoke(m_dayType, level, m_usedTicketCount);
    }

    // Help 버튼을 눌렀을 때 호출됨.
      public void OnClickHelpButton()
      {
         SubHelpType subHelpType = SubHelpType.Help_challenge_4;
         Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_challenge, subHelpType);
      }
}
