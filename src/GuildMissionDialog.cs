/*
 * Shows guild missions in tabs: personal, cooperation, and weekly when a formula table switch is
 * on, with each tab mapped to a MissionTimeLimitType. Awake builds the tabs and the top goods bar,
 * and OpenDialog then fills the list for the diary type through SetScroll. SetScroll filters the
 * mission table by type, sorts it with MissionTimeLimitInfoCompare and gives the array to the wrap
 * content. The wrap content calls back for each row to bind a MissionListRenderer, whose reward
 * event sends a server request. When that request completes, the tab buttons, the list for
 * m_currentMissionType and the new icons are rebuilt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using Assets.Script.Common;

using Assets.Script.Common;

public class GuildMissionDialog : DialogComponent
{
    /// <summary>
    /// Fixed pixel offsets added to the tooltip position computed in OnToolTipCreater.
    /// </summary>
    private const float ToolTipXPosFix = -90.0f;
    private const float ToolTipYPosFix = 74.0f;

    [SerializeField]
    private UILabel[] m_titleLabel;

    [SerializeField]
    private UIToggle[] m_missionToggle;

    [SerializeField]
    private UIWrapContentEx m_wrapContent;

    [SerializeField]
    private GameObject[] m_newIcon;

    private List<MissionDiaryInfo> m_missionData = new List<MissionDiaryInfo>();

    public UIButton QuestionButton;

    [SerializeField]
    private TopGoodsBar m_topGoodsBarPrefab;

    [SerializeField]
    private TabContainer m_tabContainer;

    /// <summary>
    /// Holds the type whose list a refresh rebuilds; it is None until InitializeTab calls SetTab
    /// during Awake.
    /// </summary>
    private MissionTimeLimitType m_currentMissionType = MissionTimeLimitType.None;
    private TooltipRenderer m_toolTipRenderer;
    private TopGoodsBar m_topGoodsBar;

    /// <summary>
    /// Optional hooks set by the owner; each one is null-checked before it is raised.
    /// </summary>
    public Action m_invalidateGuildTabbuttons;
    public Action<int> m_showShopDialog;
    public Action m_dialogDisposeEvent;

    /// <summary>
    /// Pairs a mission with its position among the filtered missions, so the comparer can fall back
    /// to table order; List.Sort alone does not keep equal items in order.
    /// </summary>
    public class CompareMissionTimeLimitInfo
    {
        public int m_index;
        public MissionTimeLimitInfo info;

        public CompareMissionTimeLimitInfo(int idx)
        {
            m_index = idx;
        }
    }

    class MissionTimeLimitInfoCompare : IComparer<CompareMissionTimeLimitInfo>
    {
        /// <summary>
        /// Missions whose ConditionType is "Mission_Clear" come first. Among missions whose
        /// QuestState is not 2, a higher QuestState comes first, then the lower index. Two state-2
        /// missions are ordered by index, and any non-2 mission goes ahead of a state-2 one. For
        /// example, states 1, 0 and 2 sort to 1, 0, 2.
        /// </summary>
        public int Compare(CompareMissionTimeLimitInfo x, CompareMissionTimeLimitInfo y)
        {
            #region experiment

            if (x.info.ConditionType == "Mission_Clear" && y.info.ConditionType != "Mission_Clear")
            {
                return -1;
            }
            else if (x.info.ConditionType != "Mission_Clear" && y.info.ConditionType == "Mission_Clear")
            {
                return 1;
            }

            if (x.info.QuestState != 2 && y.info.QuestState != 2 && (x.info.QuestState > y.info.QuestState))
            {
                return -1;
            }
            else if (x.info.QuestState != 2 && y.info.QuestState != 2 && x.info.QuestState < y.info.QuestState)
            {
                return 1;
            }

            if (x.info.QuestState != 2 && y.info.QuestState != 2 && (x.m_index < y.m_index))
            {
                return -1;
            }
            else if (x.info.QuestState != 2 && y.info.QuestState != 2 && x.m_index > y.m_index)
            {
                return 1;
            }


            if (x.info.QuestState == 2 && y.info.QuestState == 2 && (x.info.QuestState > y.info.QuestState))
            {
                return -1;
            }
            else if (x.info.QuestState == 2 && y.info.QuestState == 2 && x.info.QuestState < y.info.QuestState)
            {
                return 1;
            }

            if (x.info.QuestState == 2 && y.info.QuestState == 2 && (x.m_index < y.m_index))
            {
                return -1;
            }
            else if (x.info.QuestState == 2 && y.info.QuestState == 2 && (x.m_index > y.m_index))
            {
                return 1;
            }

            if (x.info.QuestState != 2 && y.info.QuestState == 2)
            {
                return -1;
            }
            else if (x.info.QuestState == 2 && y.info.QuestState != 2)
            {
                return 1;
            }
            #endregion

            return 0;
        }

    }

    /// <summary>
    /// Tabs are built before the goods bar, and InitializeTab already sets the current type, so a
    /// refresh before OpenDialog still has a tab to rebuild.
    /// </summary>
    protected override void Awake()
    {
        InitializeTab();

        InitializeTopGoodsbar();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Subscribing here and unsubscribing in OnDisable keeps exactly one row handler while the
        // dialog is active, so enabling it again does not stack handlers.
        m_wrapContent.onInitializeItem += OnGuildMissionRnederer;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        m_wrapContent.onInitializeItem -= OnGuildMissionRnederer;
    }

    protected override void Dispose()
    {

        // The owner is told before base.Dispose runs.
        if (m_dialogDisposeEvent != null)
        {
            m_dialogDisposeEvent();
        }

        base.Dispose();
    }

    private void InitializeTab()
    {
        List<string> tabInfos = new List<string>();
        tabInfos.Add(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildMissionPersonal));
        tabInfos.Add(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildMissionCooperation));
        // The weekly label becomes tab index 2, the top of the range that IntToMissionEnum
        // accepts.
        if (IsWeeklyTab())
        {
            tabInfos.Add(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildMissionWeekly));
        }
        
        m_tabContainer.SetTabbuttonText(tabInfos.ToArray(), false, true);

        m_tabContainer.OnTabSelected += OnTabSelected;

        // Selects the diary tab and records its type without waiting for a selection event.
        m_tabContainer.selectedTabbuttonIndex = MissionEnumToInt(MissionTimeLimitType.GuildDiary);
        // Initialize
        SetTab(IntToMissionEnum(m_tabContainer.selectedTabbuttonIndex));
    }
    
    private void InitializeTopGoodsbar()
    {
        if (m_topGoodsBar == null)
        {
            // Uses bar type 0 when the player has no guild and 1 otherwise.
            TopGoodsBarType useType = (TopGoodsBarType)(Assets.Script.Engine.Engine.Instance.GuildManager.myGuildInfo.GuildID ==  GuildID.Invalid ? 0 : 1);
            // The null check above makes sure the bar is created only once per dialog.
            m_topGoodsBar = Instantiate(m_topGoodsBarPrefab);
            m_topGoodsBar.transform.parent = transform;
            m_topGoodsBar.transform.localScale = Vector3.one;

            m_topGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogTitle), OnExitButtonClick, OnCleateShopDialog, null, useType);
        }
    }

    public void CloseGuildMissionDialog()
    {
        Dispose();
    }

    public void OpenDialog()
    {
        InitStringLabel();
        InitGuildMissionData();
        // Opens on the diary list, which matches the tab selected in InitializeTab.
        InitGuildMissionDialog(MissionTimeLimitType.GuildDiary);
    }

    private void InitStringLabel()
    {
    }

    public int MissionEnumToInt(MissionTimeLimitType useType)
    {
        // Reverses IntToMissionEnum: an enum value of 5 gives tab 1, and any value below 4 gives
        // tab 0.
        return (int)useType >= 4 ? ((int)useType - 4) : 0;
    }

    public MissionTimeLimitType IntToMissionEnum(int tabIndex)
    {
        // Tab indexes 0 to 2 map to enum values 4 to 6. A larger index falls back to 0, so an
        // index of 7 gives value 4.
        tabIndex = tabIndex <= 2?tabIndex:0;
        return (MissionTimeLimitType)(4 + tabIndex);
    }

    public void OnTabSelected(int i)
    {
        // Records the tab first, so a later refresh rebuilds this list, and then fills it.
        MissionTimeLimitType tl = IntToMissionEnum(i);
        SetTab(IntToMissionEnum(i));
        SetScroll(tl);
        
     }

    public void OnMissionTabButton(GameObject target)
    {
        // Matched by object name; any name other than the first two opens the weekly list.
        if (target.name == "MissionToggle1")
        {
            SetScroll(MissionTimeLimitType.GuildDiary);
        }
        else if (target.name == "MissionToggle2")
        {
            SetScroll(MissionTimeLimitType.GuildCoop);
        }
        else
            SetScroll(MissionTimeLimitType.GuildWeekly);
    }

    public void OnGuildMissionRnederer(GameObject go, int wrapIndex, int realIndex, object data)
    {
        MissionListRenderer guildMissionRnederer = go.GetComponent<MissionListRenderer>();
        // The cast holds because SetScroll feeds the wrap content a MissionTimeLimitInfo array.
        MissionTimeLimitInfo missionInfo = (MissionTimeLimitInfo)data;
        guildMissionRnederer.setData(missionInfo, OnRendererReciveEvent, OnToolTipCreater);
    }

    public void OnRendererReciveEvent(int index)
    {
        MissionRewardAction action =
            Assets.Script.Engine.Engine.Instance.ContentsLogicManager.Get<MissionRewardAction>();

        // RefreshGuildMissionDialog is passed as the completion callback, so the list redraws
        // after the reward request.
        action.OnRequestToServer(MissionType.MISSION_TYPE_TIME_LIMIT, index, RefreshGuildMissionDialog);
    }

    private bool IsWeeklyTab()
    {
        // Only a formula value of exactly 1 turns on the weekly tab.
        if (GuildFormulaTable.GetGuildFormulaInfo(GuildFormulaName.UseGuildMissionWeeklyTab).Value == 1)
        {
            return true;
        }
        return false;
    }

    public void InitGuildMissionData()
    {
    }

    public void InitGuildMissionDialog(MissionTimeLimitType setType)
    {
        SetScroll(setType);

        SetNewIcon();
    }

    public void SetTab(MissionTimeLimitType setType)
    {
        m_currentMissionType = setType;
    }

    public void SetNewIcon()
    {
        // Entries 4, 5 and 6 of the returned array drive the diary, cooperation and weekly tabs; a
        // null array hides every new icon. The weekly button is touched only when that tab exists.
        int[] needToRenderings = MissionTable.GetClearCountForTab(MissionType.MISSION_TYPE_TIME_LIMIT);

        if (needToRenderings == null)
        {
            m_tabContainer.tabbuttons[MissionEnumToInt(MissionTimeLimitType.GuildDiary)].newIconVisible = false;
            m_tabContainer.tabbuttons[MissionEnumToInt(MissionTimeLimitType.GuildCoop)].newIconVisible = false;
            if (IsWeeklyTab())
            {
                m_tabContainer.tabbuttons[MissionEnumToInt(MissionTimeLimitType.GuildWeekly)].newIconVisible = false;
            }
        }
        else
        {
            m_tabContainer.tabbuttons[MissionEnumToInt(MissionTimeLimitType.GuildDiary)].newIconVisible = !(needToRenderings[4] == 0);
            m_tabContainer.tabbuttons[MissionEnumToInt(MissionTimeLimitType.GuildCoop)].newIconVisible = !(needToRenderings[5] == 0);
            if (IsWeeklyTab())
            {
                m_tabContainer.tabbuttons[MissionEnumToInt(MissionTimeLimitType.GuildWeekly)].newIconVisible = !(needToRenderings[6] == 0);
            }
        }
    }

    public void SetScroll(MissionTimeLimitType useMissionType)
    {
        MissionTimeLimitInfo[] allMissions = MissionTable.GetMissionTimeLimitInfos();
        MissionTimeLimitType tempDiaryId = useMissionType;
        List<MissionTimeLimitInfo> data = new List<MissionTimeLimitInfo>();
        List<CompareMissionTimeLimitInfo> compareData = new List<CompareMissionTimeLimitInfo>();
        int compareMissionCount = 0; 
        for (int i = 0; i < allMissions.Length; ++i)
        {
            // Missions with a negative QuestState are left out, and the index counts only the
            // missions kept, so it follows table order within this type.
            if (allMissions[i].TimeLimitType == tempDiaryId && allMissions[i].QuestState >= 0)
            {
                CompareMissionTimeLimitInfo temp = new CompareMissionTimeLimitInfo(compareMissionCount);
                temp.info = allMissions[i];
                compareData.Add(temp);
                compareMissionCount = compareMissionCount + 1;
            }
        }

        // Sorting is skipped for zero or one mission, since there is nothing to order.
        if (compareData.Count > 1)
        {
            compareData.Sort(new MissionTimeLimitInfoCompare());
        }

        for (int i = 0; i < compareData.Count; ++i)
        {
            data.Add( compareData[i].info);
        }
        
        // The array replaces the wrap content's data, and each visible row is then bound through
        // OnGuildMissionRnederer.
        m_wrapContent.SetDatas<MissionTimeLimitInfo>(data.ToArray(), false);
    }

    public void RefreshGuildMissionDialog()
    {
        // Lets the owner refresh its guild tab buttons before this dialog rebuilds the list and
        // new icons for the current tab.
        if (m_invalidateGuildTabbuttons != null)
        {
            m_invalidateGuildTabbuttons();
        }

        InitGuildMissionData();
        InitGuildMissionDialog(m_currentMissionType);
    }

    private void OnToolTipCreater(Transform trans,string spriteName)
    {
        // Scales the world position by the camera's height-to-width ratio and then by half of
        // UIRoot.manualWidth. For example, x = 0.5 on a 1920×1080 camera gives 0.28125; with a
        // manual width of 1280 that becomes 180, and the offset of -90 makes it 90.
        float worldCoordPosX = trans.position.x * ((float)UICameraSingleton.Camera.pixelHeight / (float)UICameraSingleton.Camera.pixelWidth);
        float worldCoordPosY = trans.position.y * ((float)UICameraSingleton.Camera.pixelHeight / (float)UICameraSingleton.Camera.pixelWidth);
        int halfMainWidth = (Assets.Script.Engine.Engine.Instance.UIRoot.GetComponent<UIRoot>().manualWidth) >> 1;
        string description;
        // Only the five listed sprite names have a description; any other sprite returns without
        // creating a tooltip.
        switch (spriteName)
        {
            case "Guild_Gold":
                description = Assets.Script.Engine.DialogTable.Get(2907).Desc;
                break;
            case "Guild_Point":
                description = Assets.Script.Engine.DialogTable.Get(2906).Desc;
                break;
            case "shop_gem_1":
                description = Assets.Script.Engine.DialogTable.Get(2904).Desc;
                break;
            case "shop_gold_1":
                description = Assets.Script.Engine.DialogTable.Get(2903).Desc;
                break;
            case "HonorIcon":
                description = Assets.Script.Engine.DialogTable.Get(2901).Desc;
                break;
            default:
                return;
        }
        // Each call creates a new tooltip and overwrites the stored reference.
        m_toolTipRenderer = Assets.Script.Engine.Engine.Instance.UIContainer.CreateTooltipRenderer(
            description
            , (int)((halfMainWidth * worldCoordPosX) + (int)ToolTipXPosFix)
            , (int)((halfMainWidth * worldCoordPosY) + (int)ToolTipYPosFix)
            , false
            , false
            , 2.0f);
    }

    public void OnButtonClick(GameObject target)
    {
        // Only the help button is handled; clicks from any other target are ignored.
        if (target == QuestionButton.gameObject)
        {
            QuestionInfoDialog();
        }
    }

    private void QuestionInfoDialog()
    {
        // help창 불러오기
        // 도움말이니깐 길드 미션에 관한 내용이 들어있어야 함
        Assets.Script.Engine.Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_Guild, SubHelpType.Help_Guild_3, null, true);
    }

    public void OnExitButtonClick()
    {
        // Closes the dialog through the fade-out effect instead of calling Dispose directly.
        fadeOutEffect();
    }

    public void OnCleateShopDialog(int index)
    {
        // Forwards the shop index from the top goods bar to the owner, if the owner set a handler.
        if (m_showShopDialog != null)
        {
            m_showShopDialog(index);
        }
    }
}
