/*
 * Runs a character's skill screen in two modes: a skill tree drawn on a fixed 4×3 grid of
 * renderers, and a mastery view for the selected tab. Start builds the twelve renderers once,
 * fills them from the selected tab's grown list and applies the current mode; tab, mode and
 * mastery-set changes rebuild the widgets from the player's managers. Learning, unlocking,
 * resetting, buying skill points and opening or switching mastery sets each send a request, and
 * the confirm callback copies the server's values into the engine's inventory and managers before
 * redrawing. Static fields keep the selected tab and skill across openings for the same class.
 * Unsaved mastery edits are guarded by a confirm dialog before the mode, tab or set changes or the
 * dialog closes.
 */
using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Common;

#region SKILL
/// <summary>
/// Overrides the DialogComponent lifecycle hooks (Awake, Start, FadeInFinished, fadeOutEffect,
/// DisposeDialog, DisposeImplement) to build the grid, toggle the camera culling mask and intercept
/// closing while mastery edits are pending.
/// </summary>
public class SkillDialog : DialogComponent {

    /// <summary>
    /// The grid is four cells wide and three high, twelve cells in all, stored row by row:
    /// CellPosToIndex(2, 1) = 2 + 1 * 4 = 6.
    /// </summary>
    private const int WidthCellCount = 4;
    private const int HeightCellCount = 3;
    private const int TotalCellCount = WidthCellCount * HeightCellCount;

    #region Variables

    public UIGrid m_scrollViewGrid;

    public UIPanel m_scrollViewPanel;

    public UILabel m_tabInfoSkillTitle;

    public UILabel m_tabInfoSkillInfo;

    public UILabel m_spBuyButtonLabel;

    public UILabel m_unlockButtonLabel;

    public UILabel m_accquireButtonLabel;

    public UILabel m_accquireButtonValueLabel;

    public UILabel m_allRefreshButtonLabel;

    public SkillDialogRenderer m_renderer;
    public TabContainer m_tabButtonContainer;
    public TopGoodsBar m_topGoodsBarPrefeb;
    public UIButton m_buySPButton;

    public UIButton m_skillPointRefreshButton;

    public UIButton m_unlockButton;

    public UIButton m_accquireButton;
    public UIButton m_questionButton;
    public SkillDialogInformation m_skillDialogInformation;

    public UILabel m_SPInfoLabel;

    /// <summary>
    /// Base value for renderer identifiers; CreateRenderersAndSetList gives the twelve renderers
    /// this value plus 1 through 12, in creation order.
    /// </summary>
    public int m_rendererIdentifierNumber;

    #region Mastery

    [Header("Mastery")]
    public SkillMasteryView m_SkillMasteryView;
    public MasteryComboBox m_masteryTypeComboBox;

    public Action<bool> ShowSystemDialog;

    /// <summary>
    /// OnCreateShopDialog calls this with no null check, so the opener must assign it before the
    /// top bar's shop callback can fire.
    /// </summary>
    public Action<int> ShowShopDialog;

    /// <summary>
    /// Per-tab skill name, description and icon for the player's class, loaded in Awake and indexed
    /// by the zero-based tab index.
    /// </summary>
    SkillDataTable.SkillDataInfo[] m_tabDescInfos;

    #region New Mark
    /// <summary>
    /// Filled lazily by NewSkillCountLabel from the first UILabel under m_newSkillMark.
    /// </summary>
    UILabel m_newSkillCountLabel;
    [Header("New Mark")]
    public GameObject m_newSkillMark;
    public GameObject m_newMasteryMark;
    #endregion

    /// <summary>
    /// Target set of the mastery change or purchase in progress. The price lookup, the open confirm
    /// and the type-change confirm all read it later, after the server answers, so it has to stay
    /// unchanged until the request chain ends.
    /// </summary>
    private ServerLibrary.Packets.SkillMasteryType m_changeSkillMasteryType;

    public UIButton m_skillModeButton;
    public UIButton m_masteryModeButton;
    public UIButton m_learnMasteryButton;

    /// <summary>
    /// SkillTree is the first member, so m_currentMode starts in skill-tree mode until OnChangeMode
    /// picks the other one.
    /// </summary>
    private enum ESkillMode {
        SkillTree,
        Mastery
    }

    private ESkillMode m_currentMode;

    /// <summary>
    /// Holds mastery edits saved when a tab change interrupts them. IsInvalid tells whether any
    /// edits are held, and setting SkillMasteryIDs to null drops them once they are restored or
    /// discarded.
    /// </summary>
    private ServerSkillMasteryInfo m_backupChangeInfo = new ServerSkillMasteryInfo();

    #endregion

    private UIContainer m_uiContainer;

    /// <summary>
    /// Slot i holds the renderer for the cell whose CellPosToIndex is i. Slots stay null until
    /// Start runs CreateRenderersAndSetList, which is why SetMode checks slot 0 first.
    /// </summary>
    private readonly SkillDialogRenderer[] m_renderDataArray = new SkillDialogRenderer[TotalCellCount];

    /// <summary>
    /// Keyed by the one-based group id, so lookups use m_selectedTabIndex + 1.
    /// </summary>
    private Dictionary<int, List<IGrown>> m_tabGrowns;

    private TopGoodsBar m_topGoodsBar;

    private UIScrollView m_scrollView;

    /// <summary>
    /// These three are static, so they outlive a closed dialog; Start resets them only when the
    /// player's class differs from the one last seen.
    /// </summary>
    private static ServerLibrary.Packets.SkillGrownID m_selectedSkillGrownId;

    private static ClassID m_lastSelectedClassID = ClassID.Invalid;

    private static int m_selectedTabIndex;

    #endregion

    #region Methods

    private bool IsSkillTreeMode
    {
        get
        {
            return m_currentMode == ESkillMode.SkillTree;
        }
    }

    /// <summary>
    /// Converts grid coordinates to an array slot, x across and y down; (3, 2) maps to the last
    /// slot, 11.
    /// </summary>
    private static int CellPosToIndex(int cellX, int cellY)
    {
        return cellX + (cellY * WidthCellCount);
    }

    #region UNITY CALLBACKS

    /// <summary>
    /// Creates the top goods bar once and parents it to this dialog at unit scale, then loads the
    /// tab data that Start and SetMainSkillData index into.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if (m_topGoodsBar == null)
        {
            m_topGoodsBar = Instantiate(m_topGoodsBarPrefeb);
            m_topGoodsBar.transform.parent = this.transform;
            m_topGoodsBar.transform.localScale = Vector3.one;
            m_topGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.SkillUpgrade), OnExitButtonClick, OnCreateShopDialog, null, TopGoodsBarType.NormalType);
        }

        m_tabDescInfos = SkillDataTable.GetClassSkillData(Engine.Instance.GetPcClassID().RawValue);

        // 특성 버튼 비활성화 및 스킬 모드로 고정
        if (LocalFormulaTable.Get(LocalFormulaDataTitle.UIControl_Skill_CharacteristicButton).Value == 0 && m_skillModeButton.gameObject.activeSelf && m_masteryModeButton.gameObject.activeSelf)
        {
            // A formula value of 0 hides both mode buttons, so OnChangeMode cannot be reached and
            // the dialog stays in skill-tree mode.
            m_skillModeButton.gameObject.SetActive(false);
            m_masteryModeButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows or hides each widget for the current mode and then refreshes the new-marks and the
    /// reset button. In mastery mode the view loads the one-based group of the selected tab, and
    /// the reset button loses its event badge.
    /// </summary>
    private void SetMode()
    {
        if (IsSkillTreeMode)
        {
            m_masteryTypeComboBox.gameObject.SetActive(false);
            m_SkillMasteryView.gameObject.SetActive(false);
            m_SPInfoLabel.gameObject.SetActive(true);
            m_buySPButton.gameObject.SetActive(true);
            

            // The grid is refilled only once Start has created the renderers.
            if (m_renderDataArray[0] != null)
            {
                RefreshGrownRendererDatas();
            }

            m_learnMasteryButton.gameObject.SetActive(false);
            m_scrollViewPanel.gameObject.SetActive(true);

            m_allRefreshButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ResetSkill);
            EventBadge resetBadge = m_skillPointRefreshButton.GetComponent<EventBadge>();
            // The badge tracks the Skill_Init server event, the same event that adjusts the gold
            // price in the skill-reset handlers.
            resetBadge.serverEventType = new ServerEventType[1] { ServerEventType.Skill_Init };
            resetBadge.SetEventBadge();

            m_topGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.SkillUpgrade), OnExitButtonClick, OnCreateShopDialog);
        }
        else
        {
            m_masteryTypeComboBox.gameObject.SetActive(true);
            m_SkillMasteryView.gameObject.SetActive(true);
            m_SkillMasteryView.SetData(m_selectedTabIndex + 1, this);
            m_SPInfoLabel.gameObject.SetActive(false);
            m_buySPButton.gameObject.SetActive(false);
            m_accquireButton.gameObject.SetActive(false);
            m_unlockButton.gameObject.SetActive(false);
            m_learnMasteryButton.gameObject.SetActive(true);

            m_scrollView.panel.gameObject.SetActive(false);

            m_allRefreshButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ResetMastery);
            EventBadge resetBadge = m_skillPointRefreshButton.GetComponent<EventBadge>();
            resetBadge.serverEventType = null;
            resetBadge.m_eventBadge.SetActive(false);

            m_topGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.MasteryTitle), OnExitButtonClick, OnCreateShopDialog);
        }

        SetNewInitButton();
    }

    /// <summary>
    /// The reset button is always enabled in skill-tree mode. In mastery mode it is enabled only
    /// when the mastery manager reports init data.
    /// </summary>
    private void SetInitButton()
    {
        if (IsSkillTreeMode)
        {
            m_skillPointRefreshButton.isEnabled = true;
        }
        else
        {
            m_skillPointRefreshButton.isEnabled = Engine.Instance.Player.SkillMasteryManager.HasInitData();
        }
    }

    /// <summary>
    /// Steps run in dependency order: static selection state is validated, labels and counters are
    /// set, m_tabGrowns is fetched before the grid is filled, tab buttons are set up before the
    /// saved tab index is restored, and renderers are created before RefreshGrownRendererDatas uses
    /// them. SetMode runs last, so mode-specific widgets override the defaults set here.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        // A class change, or a first opening, discards the remembered tab and skill, because they
        // index another class's tree.
        if (m_lastSelectedClassID == ClassID.Invalid || m_lastSelectedClassID != Engine.Instance.GetPcClassID())
        {
            m_lastSelectedClassID = Engine.Instance.GetPcClassID();
            m_selectedTabIndex = 0;
            m_selectedSkillGrownId = ServerLibrary.Packets.SkillGrownID.Invalid;
        }

        m_uiContainer = Engine.Instance.UIRoot.GetComponentInChildren<UIContainer>();
        
        m_spBuyButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SPBuyButton);
        m_accquireButtonValueLabel.text = string.Empty;
        m_unlockButtonLabel.text = string.Empty;
        m_allRefreshButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ResetSkill);
        
        SetRemainGoods();

        m_tabGrowns = Engine.Instance.Player.SkillGrownManager.ExtractTabGrownGroups;

        // With no skill given, the buttons show the disabled "mastered" state until a cell is
        // selected.
        RefeshLearnAndUnLockButton(null, 0);

        m_accquireButton.isEnabled = false;
        m_unlockButton.isEnabled = false;
        setTabButton( m_tabDescInfos );

        m_tabButtonContainer.OnTabSelected += OnConfirmChangeTab;
        m_tabButtonContainer.selectedTabbuttonIndex = m_selectedTabIndex;

        CreateRenderersAndSetList();
        RefreshGrownRendererDatas();

        SkillMasteryManager masteryManager = Engine.Instance.Player.SkillMasteryManager;
        // The byte cast binds before the subtraction, so a one-based set number such as 2 becomes
        // combo index 1.
        m_masteryTypeComboBox.SetData((byte)masteryManager.CurrentSetNum - 1, (byte)masteryManager.MasterySetOpenNum, OnChangeMasteryType);

        SetMode();
    }

    public override void DisposeDialog()
    {
        // As in fadeOutEffect, pending mastery edits are confirmed first only in mastery mode.
        if (!IsSkillTreeMode && m_SkillMasteryView.HasChange())
        {
            // Confirming fades the dialog out. Cancelling runs ExitMasteryDialog's default cancel,
            // which re-selects the current tab button and leaves the dialog open.
            ExitMasteryDialog(m_selectedTabIndex, OnOutSkillDialog);
        }
        else
        {
            base.DisposeDialog();
        }
    }

    /// <summary>
    /// The count label sits inside the new-skill mark, so it is looked up on first use and cached.
    /// </summary>
    UILabel NewSkillCountLabel {
        get {
            if (m_newSkillCountLabel == null) {
                m_newSkillCountLabel = m_newSkillMark.GetComponentInChildren<UILabel>();
            }
            return m_newSkillCountLabel;
        }
    }

    /// <summary>
    /// The skill mark shows only while unspent SP is above zero, with that count as its text; the
    /// mastery mark follows GetNewMastery.
    /// </summary>
    void SetNewMark() {
        int remainSPCount = Engine.Instance.InventoryManager.CurrentSP;
        m_newSkillMark.SetActive(remainSPCount > 0);
        NewSkillCountLabel.text = remainSPCount.ToString();
        m_newMasteryMark.SetActive(GetNewMastery());
    }

    /// <summary>
    /// Walks every group in the order of UsedSPCountByGroup, using array index + 1 as the group id,
    /// and returns true for the first group with a reachable mastery slot that the manager flags as
    /// new.
    /// </summary>
    bool GetNewMastery() {
        int[] skillPerGruop = Engine.Instance.Player.SkillGrownManager.UsedSPCountByGroup();
        for (int indexGroup = 0; indexGroup < skillPerGruop.Length; indexGroup++) {
            int groupID = indexGroup + 1;
            var grouprequireSPList = Engine.Instance.Player.SkillMasteryManager.GetSlotDatas(groupID);
            
            // Room for four slot thresholds, with -1 marking the unused ones; a group with more
            // than four slots would overflow this array.
            int[] sorted = new int[] { -1, -1, -1, -1 };

            int i = 0;
            // Keys are copied in the order the slot data enumerates them. Nothing here sorts them,
            // and the check below stops at the first threshold above the spent SP.
            foreach (var pair in grouprequireSPList) {
                sorted[i++] = pair.Key;
            }
            if (GetNewMastery(groupID, sorted, skillPerGruop[indexGroup])) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks thresholds in array order and stops at the -1 padding or at the first threshold above
    /// useSP. With thresholds {5, 10, -1, -1} and useSP 7, only 5 is checked; at 10 the loop
    /// breaks.
    /// </summary>
    bool GetNewMastery(int tabidx, int[] masteryRequireSPs, int useSP) {
        for (int i = 0; i < masteryRequireSPs.Length; i++) {
            if (masteryRequireSPs[i] == -1) {
                break;
            }
            if (useSP < masteryRequireSPs[i]) {
                break;
            }            
            
            if (Engine.Instance.Player.SkillMasteryManager.GetNewCheck(tabidx, masteryRequireSPs[i])) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Culling is switched off once the dialog has fully faded in. FadeOutDialog and
    /// DisposeImplement switch it back on.
    /// </summary>
    protected override void FadeInFinished()
    {
        base.FadeInFinished();
        Engine.CullingMask(false);
    }

    /// <summary>
    /// Only mastery mode with pending edits asks before closing. A confirmed close goes through
    /// OnOutSkillDialog with zero delay, not the delayTime passed in.
    /// </summary>
    public override void fadeOutEffect(float delayTime = 0)
    {
        if (IsSkillTreeMode)
        {
            FadeOutDialog(delayTime);
        }
        else if (m_SkillMasteryView.HasChange())
        {
            ExitMasteryDialog(m_selectedTabIndex, OnOutSkillDialog);
        }
        else
        {
            FadeOutDialog(delayTime);
        }
    }

    private void OnOutSkillDialog()
    {
        FadeOutDialog(0.0f);
    }

    /// <summary>
    /// Culling is restored before the base fade starts, so whatever the mask hides is visible again
    /// while the dialog fades.
    /// </summary>
    private void FadeOutDialog(float delayTime = 0)
    {
        Engine.CullingMask(true);
        base.fadeOutEffect(delayTime);
    }

    #endregion

    /// <summary>
    /// Shows unspent SP over total owned SP, for example "3/20".
    /// </summary>
    private void SetRemainGoods()
    {
        m_SPInfoLabel.text = string.Format("{0}/{1}", Engine.Instance.InventoryManager.CurrentSP, Engine.Instance.Player.SkillGrownManager.TotalOwnedSPCount);
    }

    /// <summary>
    /// Called once from Start. The outer variable named column walks y (0..2) and the inner one
    /// named row walks x (0..3), so slots fill in the same row-by-row order that CellPosToIndex
    /// uses. Calling it again would add twelve more children and overwrite every slot.
    /// </summary>
    private void CreateRenderersAndSetList()
    {
        int currentListIndex = 0;

        for (int column = 0; column < HeightCellCount; column++)
        {
            for (int row = 0; row < WidthCellCount; row++)
            {
                SkillDialogRenderer renderer = Instantiate(m_renderer);
                renderer.transform.parent = m_scrollViewGrid.transform;
                renderer.transform.localScale = Vector3.one;
                renderer.transform.localPosition = Vector3.zero;

                ++currentListIndex;

                if (renderer.m_identifier != null)
                {
                    renderer.m_identifier.m_identifier = m_rendererIdentifierNumber + currentListIndex;
                }

                string strColumn = column.ToString("00");
                string strRow = row.ToString("00");
                // The name is the y and x values, each padded to two digits: y 1, x 2 gives
                // "SkillRenderer0102".
                renderer.name = "SkillRenderer" + strColumn + strRow;
                m_renderDataArray[CellPosToIndex(row, column)] = renderer;
            }
        }
    }

    /// <summary>
    /// Clearing before filling is needed because the new tab may use fewer cells than the previous
    /// one.
    /// </summary>
    public void RefreshGrownRendererDatas()
    {
        ClearRendererDatas();
        FillRendererDatas();
    }

    private void ClearRendererDatas()
    {
        // 이전에 있던 랜더러 전부 회귀
        for (int i = 0; i < TotalCellCount; i++)
        {
            m_renderDataArray[i].setUnvisibleMode();
        }
    }

    /// <summary>
    /// Number of mastered grown entries in the current tab. FillRendererDatas recounts it, a
    /// successful learn adds one, and a value of zero removes the group-reset option from the reset
    /// dialog.
    /// </summary>
    int groupMasteredSkillPoint;
    /// <summary>
    /// Places each grown of the selected tab in its cell, counts the mastered ones and picks the
    /// cell to select. All twelve renderers, empty ones included, are then initialised with the
    /// cell size and the OnChangeDetails and CheckObstacle callbacks, and relationships are
    /// refreshed only after every cell is initialised, so each renderer sees its final neighbours.
    /// If the tab has no grown entries, slot 0 is selected.
    /// </summary>
    private void FillRendererDatas()
    {
        groupMasteredSkillPoint = 0;

        Vector2 cellSize = new Vector2(m_scrollViewGrid.cellWidth, m_scrollViewGrid.cellHeight);
        var renderGrowns = m_tabGrowns[m_selectedTabIndex + 1];

        int firstSelectIndex = 0;
        int iconSelectIndex = -1;

        int minColumn = HeightCellCount;
        int minRow = WidthCellCount;

        for (int i = 0; i < renderGrowns.Count; i++)
        {
            IGrown grown = renderGrowns[i];
            // Info.X must be 0..3 and Info.Y 0..2, or the index falls outside the twelve slots.
            int index = CellPosToIndex(grown.Info.X, grown.Info.Y);
            m_renderDataArray[index].setData(grown.Info.ID);

            if (grown.Mastered)
            {
                ++groupMasteredSkillPoint;
            }

            // minRow changes only when a grown sets a new smallest Y. Entries in order (2,1),
            // (0,2), (1,0) first pick slot 6, skip (0,2), then pick slot 1 for (1,0).
            if (minColumn > grown.Info.Y)
            {
                minColumn = grown.Info.Y;

                if (minRow > grown.Info.X)
                {
                    minRow = grown.Info.X;
                    firstSelectIndex = index;
                }
            }

            // A skill remembered from an earlier selection wins over the computed default,
            // provided it is in this tab.
            if (m_selectedSkillGrownId != ServerLibrary.Packets.SkillGrownID.Invalid && m_selectedSkillGrownId == grown.Info.ID)
            {
                iconSelectIndex = index;
            }
        }

        for (int i = 0; i < m_renderDataArray.Length; i++)
        {
            m_renderDataArray[i].Init(cellSize, OnChangeDetails, CheckObstacle);
        }

        for (int i = 0; i < m_renderDataArray.Length; i++)
        {
            m_renderDataArray[i].RefreshRelationship();
        }

        if (iconSelectIndex >= 0)
        {
            firstSelectIndex = iconSelectIndex;
        }

        // The toggle only marks the cell; OnChangeDetails is called directly so the info panel and
        // buttons match the selected cell's mastered and next ids.
        m_renderDataArray[firstSelectIndex].m_toggle.value = true;
        OnChangeDetails(m_renderDataArray[firstSelectIndex].MasteredGrownID, m_renderDataArray[firstSelectIndex].NextGrownID);
    }

    /// <summary>
    /// Returns the coordinate that stays fixed along a connector segment: x for vertical checks and
    /// y for horizontal ones, taken from start or end as the check names. Any other check value
    /// throws ArgumentException.
    /// </summary>
    private int GetBasisAxis(CellPoint start, CellPoint end, SkillTreeLineObstacleCheck check)
    {
        switch (check)
        {
            case SkillTreeLineObstacleCheck.StartVertical:
                return start.x;
            case SkillTreeLineObstacleCheck.EndVertical:
                return end.x;
            case SkillTreeLineObstacleCheck.StartHorizon:
                return start.y;
            case SkillTreeLineObstacleCheck.EndHorizon:
                return end.y;
        }
        throw new ArgumentException();
    }

    /// <summary>
    /// Returns the span along the moving axis: the x range for horizontal checks and the y range
    /// for vertical ones, ordered so that min &lt;= max whichever way the segment runs.
    /// </summary>
    private void GetMinMaxValue(CellPoint start, CellPoint end, SkillTreeLineObstacleCheck check, out int minValue, out int maxValue)
    {
        if (GetIsHorizon(check))
        {
            minValue = Mathf.Min(start.x, end.x);
            maxValue = Mathf.Max(start.x, end.x);
        }
        else
        {
            minValue = Mathf.Min(start.y, end.y);
            maxValue = Mathf.Max(start.y, end.y);
        }
    }

    private bool GetIsHorizon(SkillTreeLineObstacleCheck check)
    {
        return (check == SkillTreeLineObstacleCheck.StartHorizon || check == SkillTreeLineObstacleCheck.EndHorizon);
    }

    /// <summary>
    /// Reports whether any cell strictly between the segment's ends holds a skill. For start (0,0),
    /// end (3,1) and StartHorizon, y stays 0 and x runs from 0 to 3: (0,0) is skipped as the start,
    /// while (1,0), (2,0) and (3,0) are tested, since (3,0) is not the end point.
    /// </summary>
    private bool CheckObstacle(CellPoint start, CellPoint end, SkillTreeLineObstacleCheck check)
    {
        // GetIsHorizon 을 바로 쓸 경우, 컴파일러에서 "이 값"을 반복 호출해서 구하기 때문에
        // 상수성 변수로 캐시시켜서 좀 더 반복문의 성능을 높임
        bool isHorizon = GetIsHorizon(check);
        int basisAxis = GetBasisAxis(start, end, check);
        int minValue;
        int maxValue;
        GetMinMaxValue(start, end, check, out minValue, out maxValue);

        for (int i = minValue; i <= maxValue; ++i)
        {
            CellPoint point;

            if (isHorizon)
            {
                point = new CellPoint(i, basisAxis);
            }
            else
            {
                point = new CellPoint(basisAxis, i);
            }

            // The endpoints hold the linked skills themselves, so they never count as obstacles.
            if (point == start || point == end)
            {
                continue;
            }

            int index = point.ToIndex(WidthCellCount);

            if (!m_renderDataArray[index].IsEmpty())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Refreshes the SP counts on the tab buttons first, then sets each button's icon. Entries with
    /// SkillIndex 6 set a texture name and all others a sprite name. tabInfos is indexed by button
    /// position, so it needs at least as many entries as there are buttons.
    /// </summary>
    private void setTabButton(SkillDataTable.SkillDataInfo[] tabInfos)
    {
        InvalidateTabButtons(true);

        // 탭 버튼 텍스처 재생성

        IList<TabButton> tabArray = m_tabButtonContainer.tabbuttons;

		for ( int i = 0; i < tabArray.Count; i++) {
            if (tabInfos[i].SkillIndex == 6)
            {
                tabArray[i].TextureName = tabInfos[i].IconURL;

            }
            else
            {
                tabArray[i].spriteName = tabInfos[i].IconURL;


            }
        }
    }

    // 스킬 포인트 관련 수치 초기화
    private void InvalidateTabButtons(bool invalidateTabs = false)
    {
        // 스킬 포인트 누적치
        int[] usedSkillPointInGroups = Engine.Instance.Player.SkillGrownManager.UsedSPCountByGroup();
        // One label per group, holding the SP spent in that group, in the order of
        // UsedSPCountByGroup.
        string[] spStats = new string[usedSkillPointInGroups.Length];

        for (int i = 0; i < usedSkillPointInGroups.Length; ++i)
        {
            spStats[i] = usedSkillPointInGroups[i].ToString();
        }

        m_tabButtonContainer.SetTabbuttonText(spStats, true, invalidateTabs);

        SkillMasteryManager manager = Engine.Instance.Player.SkillMasteryManager;
        ServerSkillMasteryInfo[] infos = manager.GetServerInfos(manager.CurrentSetNum);
        // Feeds the current set's server mastery infos back into the manager, so every caller of
        // this method also refreshes the manager's data for that set.
        manager.Set(infos, manager.CurrentSetNum);
    }

    /// <summary>
    /// Fills the tab's title and description and places the description 25 units to the right of
    /// the title's right edge: a title at x 10 with width 120 puts it at x 155.
    /// </summary>
    private void SetMainSkillData(int tabIndex)
    {
        m_tabInfoSkillTitle.text = m_tabDescInfos[tabIndex].SkillName;
        m_tabInfoSkillInfo.text = m_tabDescInfos[tabIndex].SkillDesc;

        float newPos = m_tabInfoSkillTitle.transform.localPosition.x + m_tabInfoSkillTitle.width + 25.0f;
        m_tabInfoSkillInfo.transform.localPosition = new Vector3(newPos, m_tabInfoSkillInfo.transform.localPosition.y, 0.0f);
    }

    /// <summary>
    /// Switching sets with unsaved edits asks first. Confirming reads the combo's current choice,
    /// and cancelling puts the combo back on the active set.
    /// </summary>
    public void OnChangeMasteryType(int typeIdx) {
        if (m_SkillMasteryView.HasChange()) {
            ExitMasteryDialog(m_selectedTabIndex, OnConfirmChangeMasteryType, OnCancelChangeMasteryType);
        } else {
            ChangeMasteryType(typeIdx);
        }
    }

    private void OnCancelChangeMasteryType() {
        m_masteryTypeComboBox.SetChangeComboName((byte)Engine.Instance.Player.SkillMasteryManager.CurrentSetNum - 1);
    }

    private void OnConfirmChangeMasteryType() {
        ChangeMasteryType(m_masteryTypeComboBox.Select);
    }

    /// <summary>
    /// typeIdx is the zero-based combo index and set types are one-based, so index 1 means set type
    /// 2. Picking the active set does nothing. Picking a set that is not yet open starts a gem
    /// purchase instead of a switch, and only an open set is switched directly.
    /// </summary>
    private void ChangeMasteryType(int typeIdx) {
        m_changeSkillMasteryType = (ServerLibrary.Packets.SkillMasteryType)(System.Byte)(typeIdx + 1);

        if (Engine.Instance.Player.SkillMasteryManager.CurrentSetNum == m_changeSkillMasteryType) {
            return;
        }

        // Example: with one set open, picking index 2 gives 1 < 3, so the purchase path runs.
        if ((byte)Engine.Instance.Player.SkillMasteryManager.MasterySetOpenNum < typeIdx + 1) {
            // The target is replaced before the price is looked up, because
            // GetPriceMasteryTypeExpansion reads this field.
            m_changeSkillMasteryType = this.GetOpenMasteryType( typeIdx );

            int priceGem = GetPriceMasteryTypeExpansion();

            // When the player lacks the gems, the combo reverts and no dialog appears.
            if ( !Engine.Instance.InventoryManager.CanBuy( priceGem, PurchaseType.Gem ) ) {
                m_masteryTypeComboBox.SetChangeComboName( (byte)Engine.Instance.Player.SkillMasteryManager.CurrentSetNum - 1 );
                return;
            }

            // Mastery_B uses the second-extension text and any other target uses the third.
            string extentionName = m_changeSkillMasteryType == ServerLibrary.Packets.SkillMasteryType.Mastery_B
                                    ? UIStringDatas.GetStringData( UIStringDatas.StringData.MasterySetExtension2 )
                                    : UIStringDatas.GetStringData( UIStringDatas.StringData.MasterySetExtension3 );
            Engine.Instance.UIContainer.CreateGoodsDialog(
                0,
                UIStringDatas.GetStringData( UIStringDatas.StringData.Notice ),
                UIStringDatas.GetStringData(UIStringDatas.StringData.MasteryExtention),
                extentionName,
                Util.GetCurrencyFormat( priceGem, false ),
                PurchaseType.Gem,
                () => { RequestSkillMasteryOpen( m_changeSkillMasteryType ); },
                () => { m_masteryTypeComboBox.SetChangeComboName( (byte)Engine.Instance.Player.SkillMasteryManager.CurrentSetNum - 1 ); }
            );

            return;
        }

        RequestMasteryTypeChange(m_changeSkillMasteryType);
    }

    /// <summary>
    /// Maps a combo index to the set to purchase. Picking C while Engine.OpenSkillMastery is A
    /// targets B instead; every other pick maps directly to its own type.
    /// </summary>
    private ServerLibrary.Packets.SkillMasteryType GetOpenMasteryType(int typeIdx) {
        ServerLibrary.Packets.SkillMasteryType type = (ServerLibrary.Packets.SkillMasteryType)(System.Byte)(typeIdx + 1);

        if (type == ServerLibrary.Packets.SkillMasteryType.Mastery_C && Engine.Instance.OpenSkillMastery == ServerLibrary.Packets.SkillMasteryType.Mastery_A) {
            return ServerLibrary.Packets.SkillMasteryType.Mastery_B;
        }

        return type;
    }

    /// <summary>
    /// Mastery_B is priced by Mastery_Expansion_B and any other target by Mastery_Expansion_C, so
    /// m_changeSkillMasteryType must be set before this is called.
    /// </summary>
    private int GetPriceMasteryTypeExpansion() {
		FormulaDataTitle dataTitle = m_changeSkillMasteryType == ServerLibrary.Packets.SkillMasteryType.Mastery_B ? FormulaDataTitle.Mastery_Expansion_B : FormulaDataTitle.Mastery_Expansion_C;
		return FormulaTable.Get ( dataTitle ).Value;
    }

    private void RequestMasteryTypeChange(ServerLibrary.Packets.SkillMasteryType skillMasteryType) {
        Engine.Instance.Player.SkillMasteryManager.RequestSkillMasteryTypeChange(skillMasteryType, MasteryTypeChangeConfirm);
    }

    /// <summary>
    /// On failure only the combo label is reset from MasterySetOpenNum. On success the new set is
    /// recorded in PlayerInfo, loaded into the manager from the player's stored infos, redrawn, and
    /// the combo and marks are updated.
    /// </summary>
    private void MasteryTypeChangeConfirm(ServerLibrary.Packets.SkillMasteryTypeChangeConfirmPacket packet) {
        if (packet.IsSuccess == false) {
            m_masteryTypeComboBox.SetChangeComboName((byte)(Engine.Instance.Player.SkillMasteryManager.MasterySetOpenNum) - 1);
            return;
        }
        Engine.Instance.PlayerInfo.CurrentSkillMastery = m_changeSkillMasteryType;
        Engine.Instance.Player.SkillMasteryManager.Set(Engine.Instance.PlayerInfo.SkillMasteryInfos, m_changeSkillMasteryType);
        this.m_SkillMasteryView.Reflash(false);
        m_masteryTypeComboBox.SetChangeComboName((byte)Engine.Instance.PlayerInfo.CurrentSkillMastery - 1);
        SetNewInitButton();
    }

    private void RequestSkillMasteryOpen(ServerLibrary.Packets.SkillMasteryType openType) {
        Engine.Instance.Player.SkillMasteryManager.RequestSkillMasteryOpen(openType, OnSkillMasteryOpenConfirm);
    }

    /// <summary>
    /// A failed purchase returns without any visible change. On success the open set is recorded,
    /// the combo's locks are updated, the packet's client updates are applied, and the switch to
    /// the new set is requested, so a purchase always ends with that set active.
    /// </summary>
    private void OnSkillMasteryOpenConfirm(SkillMasteryOpenConfirmPacket packet) {
        if (packet.IsSuccess == false) {
            return;
        }

        Engine.Instance.OpenSkillMastery = m_changeSkillMasteryType;
        Engine.Instance.Player.SkillMasteryManager.OpenMasteryType(m_changeSkillMasteryType);
        m_masteryTypeComboBox.SetLocks((byte)Engine.Instance.OpenSkillMastery);

        ClientDataUpdater.ClientDataUpdate(packet._ClientUpdater);

        this.RequestMasteryTypeChange(m_changeSkillMasteryType);
    }

    /// <summary>
    /// Handles a tab selection. prevTabIndex is captured before m_selectedTabIndex is overwritten,
    /// so a cancelled mastery confirmation can restore the old tab button.
    /// </summary>
    private void OnConfirmChangeTab(int tabIndex)
    {
        int prevTabIndex = m_selectedTabIndex;
        m_selectedTabIndex = tabIndex;
        SetMainSkillData(m_selectedTabIndex);

        if (IsSkillTreeMode)
        {
            // Blanks the info panel, with -1 for the level and buff and no attribute, so nothing
            // from the previous tab stays on screen.
            m_skillDialogInformation.SetData(string.Empty, false, 0, string.Empty, string.Empty, string.Empty, -1, BuffAttribute.None,string.Empty);

            for (int i = 0; i < m_renderDataArray.Length; ++i)
            {
                UIToggle toggle = m_renderDataArray[i].GetComponent<UIToggle>();
                toggle.value = false;
            }

            ScrollViewPositionReset();
            RefreshGrownRendererDatas();
        }
        else
        {
            // Pending edits are copied to m_backupChangeInfo and cleared from the view before the
            // answer arrives. If the tab selection comes back while the view has no change but a
            // backup exists, the next branch reloads the view and puts those edits back.
            if (m_SkillMasteryView.HasChange())
            {
                m_backupChangeInfo = m_SkillMasteryView.GetChangeInfo();
                ExitMasteryDialog(prevTabIndex, OnConfirmChangeTab);
                m_SkillMasteryView.ClearChangeList();
            }
            else if (!m_backupChangeInfo.IsInvalid)
            {
                m_SkillMasteryView.SetData(m_selectedTabIndex + 1, this);
                m_SkillMasteryView.SetChangeList(m_backupChangeInfo);
                m_backupChangeInfo.SkillMasteryIDs = null;
            }
            else
            {
                m_SkillMasteryView.SetData(m_selectedTabIndex + 1, this);
            }
        }
    }

    /// <summary>
    /// Confirm path of a tab change: loads the new tab into the mastery view and drops the backup,
    /// discarding the edits made on the previous tab.
    /// </summary>
    private void OnConfirmChangeTab()
    {
        m_SkillMasteryView.SetData(m_selectedTabIndex + 1, this);
        m_backupChangeInfo.SkillMasteryIDs = null;
    }

    /// <summary>
    /// Asks whether to leave with unsaved mastery edits. Confirm runs onOutSkillDialog, which may
    /// be null. Cancel runs OnCancel if given, otherwise it selects prevTabIndex on the tab bar
    /// again.
    /// </summary>
    private void ExitMasteryDialog(int prevTabIndex, System.Action onOutSkillDialog = null, Action OnCancel = null)
    {
        Engine.Instance.UIContainer.CreateConfirmCancelNoticeDialog
        (
            0,
            UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
            UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
            UIStringDatas.GetStringData(UIStringDatas.StringData.MasteryDecisionCheck),
            onOutSkillDialog,
            () => 
            {
                if (OnCancel != null)
                {
                    OnCancel();
                }
                else
                {
                    m_tabButtonContainer.selectedTabbuttonIndex = prevTabIndex;
                }
            }
        );
    }

    /// <summary>
    /// Looks up the scroll view on first use, lays out the grid at once and flags another
    /// reposition, then scrolls back to the start.
    /// </summary>
    private void ScrollViewPositionReset()
    {
        if (m_scrollView == null)
        {
            m_scrollView = m_scrollViewPanel.GetComponent<UIScrollView>();
        }

        m_scrollViewGrid.Reposition();
        m_scrollViewGrid.repositionNow = true;
        m_scrollView.SetDragAmount(0.0f, 0.0f, false);
    }

    /// <summary>
    /// Leaving mastery mode with unsaved edits asks first. Otherwise the clicked button sets the
    /// mode; a target matching neither button keeps the mode, but SetMode still runs.
    /// </summary>
    public void OnChangeMode(GameObject target)
    {
        if (m_currentMode == ESkillMode.Mastery && m_SkillMasteryView.HasChange())
        {
            ExitMasteryDialog(m_selectedTabIndex, OnConfirmChangeMode, OnCancelChangeMode);
        }
        else
        {
            if (target == m_skillModeButton.gameObject)
            {
                m_currentMode = ESkillMode.SkillTree;
            }
            else if (target == m_masteryModeButton.gameObject)
            {
                m_currentMode = ESkillMode.Mastery;
            }

            SetMode();
        }
    }

    /// <summary>
    /// Cancelling the mode change sets the mastery toggle again, so the tab buttons match the mode
    /// that stays active.
    /// </summary>
    private void OnCancelChangeMode()
    {
        UIToggle toggle = m_masteryModeButton.gameObject.GetComponent<UIToggle>();

        if (toggle != null)
        {
            toggle.value = true;
        }
    }

    /// <summary>
    /// Only a switch away from mastery mode can reach this confirmation, so confirming always lands
    /// in skill-tree mode.
    /// </summary>
    private void OnConfirmChangeMode()
    {
        m_currentMode = ESkillMode.SkillTree;
        SetMode();
    }

    /// <summary>
    /// Fills the info panel for a cell. With both ids valid, it shows the next skill's icon, name
    /// and cost, with the mastered skill's description and buff and the next skill's description in
    /// second place. With only one id valid, that skill supplies everything. The shown skill
    /// becomes m_selectedSkillGrownId. When both ids are invalid, nothing changes.
    /// </summary>
    private void OnChangeDetails(ServerLibrary.Packets.SkillGrownID masteredGrownId, ServerLibrary.Packets.SkillGrownID nextGrownId)
    {
        if (masteredGrownId == ServerLibrary.Packets.SkillGrownID.Invalid && nextGrownId == ServerLibrary.Packets.SkillGrownID.Invalid)
        {
            return;
        }

        IGrown nextGrown = null;
        string IconUrl = string.Empty;
        string Name = string.Empty;
        string Desc = string.Empty;
        string masteredDesc = string.Empty;
        int UseSP = 0;
        int RequireLevel = -1;
        int buff=-1;

        if (masteredGrownId != ServerLibrary.Packets.SkillGrownID.Invalid && nextGrownId != ServerLibrary.Packets.SkillGrownID.Invalid)
        {
            IGrown masteredGrown = Engine.Instance.Player.SkillGrownManager.GetGrown(masteredGrownId);
            nextGrown = Engine.Instance.Player.SkillGrownManager.GetGrown(nextGrownId);
            RequireLevel = ServerLibrary.Packets.SkillGrownLockTable.Get(nextGrown.Info.LockID).RequireLevel;
            m_selectedSkillGrownId = nextGrownId;
            IconUrl = nextGrown.Info.IconURL;
            Name = nextGrown.Info.Name;
            UseSP = nextGrown.Info.UseSP;
            Desc = masteredGrown.Info.Desc;
            masteredDesc = nextGrown.Info.Desc;
            buff = masteredGrown.Info.affectedBySeal;
        }
        else if (masteredGrownId == ServerLibrary.Packets.SkillGrownID.Invalid && nextGrownId != ServerLibrary.Packets.SkillGrownID.Invalid)
        {
            nextGrown = Engine.Instance.Player.SkillGrownManager.GetGrown(nextGrownId);
            RequireLevel = ServerLibrary.Packets.SkillGrownLockTable.Get(nextGrown.Info.LockID).RequireLevel;
            m_selectedSkillGrownId = nextGrownId;
            IconUrl = nextGrown.Info.IconURL;
            Name = nextGrown.Info.Name;
            UseSP = nextGrown.Info.UseSP;
            Desc = nextGrown.Info.Desc;
            buff = nextGrown.Info.affectedBySeal;
        }
        else if (masteredGrownId != ServerLibrary.Packets.SkillGrownID.Invalid && nextGrownId == ServerLibrary.Packets.SkillGrownID.Invalid)
        {
            IGrown masteredGrown = Engine.Instance.Player.SkillGrownManager.GetGrown(masteredGrownId);
            RequireLevel = ServerLibrary.Packets.SkillGrownLockTable.Get(masteredGrown.Info.LockID).RequireLevel;
            m_selectedSkillGrownId = masteredGrownId;
            IconUrl = masteredGrown.Info.IconURL;
            Name = masteredGrown.Info.Name;
            Desc = masteredGrown.Info.Desc;
            buff = masteredGrown.Info.affectedBySeal;
        }

        BuffAttribute affectingBuff = BuffAttribute.None;
        string sealItemSprite = null;

        StackItemInfo sealItemInfo;

        BuffData requiredBuff;

        // When the inventory reports a seal, its buff attribute and item icon are shown beside the
        // skill; otherwise they stay None and null.
        if (Engine.Instance.InventoryManager.TryGetSealInfo(out sealItemInfo, out requiredBuff))
        {
            affectingBuff = requiredBuff.Attribute;
            sealItemSprite = sealItemInfo.IconID;
        }

        // nextGrown stays null for a fully mastered cell, and the buttons then show the "mastered"
        // state.
        bool isShowRenderer = RefeshLearnAndUnLockButton(nextGrown, UseSP);
        m_skillDialogInformation.SetData(IconUrl, isShowRenderer, RequireLevel, Name, Desc, masteredDesc, buff, affectingBuff, sealItemSprite);
    }

    /// <summary>
    /// Sets up the learn and unlock buttons for a grown and returns whether the info panel should
    /// show its renderer. Flags are tested in a fixed order: mastered, needs a prerequisite,
    /// locked, otherwise learnable. A null grown is treated as mastered. Only the locked branch
    /// returns false.
    /// </summary>
    private bool RefeshLearnAndUnLockButton(IGrown grown, int needSkillPoint)
    {
        if (grown == null)
        {
            m_accquireButton.gameObject.SetActive(false);
            m_unlockButton.gameObject.SetActive(true);
            m_unlockButton.isEnabled = false;
            m_unlockButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.IsMaster);
            return true;
        }

        bool isShowRenderer = false;

        GrownQueryFlag query = grown.MasterQuery(Engine.Instance.Player.Stat.Level, Engine.Instance.InventoryManager.CurrentSP);

        if (GrownQueryCheck.Mastered(query))
        {
            isShowRenderer = true;
            m_accquireButton.gameObject.SetActive(false);
            m_unlockButton.gameObject.SetActive(true);
            m_unlockButton.isEnabled = false;
            m_unlockButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.IsMaster);
        }
        else if (GrownQueryCheck.RequirePreMastered(query))
        {
            // A skill that needs a prerequisite and is also locked gets a disabled learn button
            // and a hidden renderer.
            if ( !GrownQueryCheck.Locked( query ) ) {
                isShowRenderer = true;
            }
            m_accquireButton.gameObject.SetActive(true);
            m_unlockButton.gameObject.SetActive(false);
            m_accquireButton.isEnabled = false;

            // In the format, x is literal text and #0 is the number, so 3 shows as "x3" and 0 as
            // "x0".
            m_accquireButtonValueLabel.text = needSkillPoint.ToString("x#0");
            m_accquireButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.LearnImpossible);
        }
        else if (GrownQueryCheck.Locked(query))
        {
            m_accquireButton.gameObject.SetActive(false);
            m_unlockButton.gameObject.SetActive(true);
            m_unlockButton.isEnabled = true;
            m_unlockButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.UnlockLevel);
        }
        else
        {
            isShowRenderer = true;
            m_unlockButton.gameObject.SetActive(false);
            m_accquireButton.gameObject.SetActive(true);
            m_accquireButton.isEnabled = true;

            m_accquireButtonValueLabel.text = needSkillPoint.ToString("x#0");
            m_accquireButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Learn);
        }

        return isShowRenderer;
    }

    /// <summary>
    /// Routes the shared button handler by which object was clicked; any other object is ignored.
    /// </summary>
    public void OnButtonClick(GameObject target)
    {
        if (target == m_accquireButton.gameObject)
        {
            learnSkillDialog();
        }
        else if (target == m_unlockButton.gameObject)
        {
            UnlockSkill();
        }
        else if ( target == m_questionButton.gameObject ) {
            ClickQuestion();
        }
        else if ( target == m_learnMasteryButton.gameObject ) {
            LearnMastery( m_selectedTabIndex + 1 );
        }
    }

    private void ClickQuestion() {
        if ( IsSkillTreeMode ) {
            Engine.Instance.UIContainer.CreateHelpDialog( HelpType.Help_Skill, SubHelpType.Help_Skill_1, null );
        }
        else {
            Engine.Instance.UIContainer.CreateHelpDialog( HelpType.Help_Skill, SubHelpType.Help_Skill_2, null );
        }
    }

    /// <summary>
    /// Asks for confirmation before learning. The confirm button plays "UI_Click" when SP is short
    /// and "UI_Move_Button" otherwise; confirming calls learnSkill.
    /// </summary>
    private void learnSkillDialog()
    {
        if (m_selectedSkillGrownId == ServerLibrary.Packets.SkillGrownID.Invalid)
        {
            return;
        }

        IGrown grown = Engine.Instance.Player.SkillGrownManager.GetGrown(m_selectedSkillGrownId);
        GrownQueryFlag query = grown.MasterQuery(Engine.Instance.Player.Stat.Level, Engine.Instance.InventoryManager.CurrentSP);

        string soundEffectName = GrownQueryCheck.NotEnoughSp(query) ? "UI_Click" : "UI_Move_Button";
        m_uiContainer.CreateNoticeDialog(0,
             UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
             UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
             UIStringDatas.GetStringData(UIStringDatas.StringData.LearnThisSkill), learnSkill, confirmButtonSound: soundEffectName);
    }

    /// <summary>
    /// Asks before saving mastery edits. The confirm lambda reads m_selectedTabIndex when it runs,
    /// not when the dialog opens; cancel runs onCancel if one is given.
    /// </summary>
    public void LearnMastery(int tabIndex, Action onCancel = null) {
        Engine.Instance.UIContainer.CreateConfirmCancelNoticeDialog(0,
             UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
             UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
             UIStringDatas.GetStringData(UIStringDatas.StringData.MasteryDecisionDesc), () => { LearnMastery( tabIndex, m_selectedTabIndex + 1 ); },
             () => {
                 if (onCancel != null) {
                     onCancel();
                 }
             } );
    }

    /// <summary>
    /// Sends whatever change info the mastery view holds. If that info is invalid, no request is
    /// made.
    /// </summary>
    public void LearnMastery(int tabIndex, int changeTabIndex)
    {
        ServerSkillMasteryInfo info = m_SkillMasteryView.GetChangeInfo();
        if (info.IsInvalid)
        {
            return;
        }

        Engine.Instance.Player.SkillMasteryManager.RequestSkillMasteryRegist(info, OnConfirmSkillMasteryRegist);
    }

    /// <summary>
    /// A failed save is ignored. On success the packet's info is stored in PlayerInfo and the
    /// manager, then the view and marks are redrawn.
    /// </summary>
    private void OnConfirmSkillMasteryRegist(SkillMasteryRegistConfirmPacket packet)
    {
        if (packet.IsSuccess == false)
        {
            return;
        }

        Engine.Instance.PlayerInfo.RegistSkillMasteryInfo(packet.SkillMasteryInfo);
        Engine.Instance.Player.SkillMasteryManager.Set(packet.SkillMasteryInfo);
        m_SkillMasteryView.Reflash(false);

        SetNewInitButton();
    }

    /// <summary>
    /// Queries the grown again at confirm time with the current level and SP, and sends only when
    /// it has no constraint. When SP is short it shows a notice instead, and any other flag
    /// combination does nothing.
    /// </summary>
    private void learnSkill()
    {
        if (m_selectedSkillGrownId == ServerLibrary.Packets.SkillGrownID.Invalid)
        {
            return;
        }

        IGrown grown = Engine.Instance.Player.SkillGrownManager.GetGrown(m_selectedSkillGrownId);
        GrownQueryFlag query = grown.MasterQuery(Engine.Instance.Player.Stat.Level, Engine.Instance.InventoryManager.CurrentSP);

        if (GrownQueryCheck.RequirePreMastered(query) || GrownQueryCheck.Mastered(query) || GrownQueryCheck.Locked(query))
        {
            // Learn 버튼이 비활성화 되어 있는데, 여기로 들어올수가 없으므로 프로그램 버그
            throw new Exception("Learn버튼이 비활성화 되어 있는데, 여기로 들어올수가 없음. 프로그램 버그");
        }

        if (GrownQueryCheck.NoConstraintForMaster(query))
        {
            SendLearnPacket();
        }
        else if (GrownQueryCheck.NotEnoughSp(query))
        {
            m_uiContainer.CreateNoticeDialog(0,
                UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.NotEnoughSkillPoint));
        }
    }

    /// <summary>
    /// Unlocking works only in skill-tree mode. The gem cost comes from the formula table; if the
    /// player has too few gems, a notice with the cost is shown. Otherwise a purchase dialog shows
    /// the required level, and confirming sends the unlock request.
    /// </summary>
    private void UnlockSkill()
    {
        if (IsSkillTreeMode)
        {
            int costGem = FormulaTable.Get(FormulaDataTitle.Skill_Unlock_Gem).Value;

            if (Engine.Instance.InventoryManager.CurrentGem.RawValue < costGem)
            {
				m_uiContainer.CreateNoticeDialog(0,
						UIStringDatas.GetStringData ( UIStringDatas.StringData.Notice ),
                        UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
						string.Format(UIStringDatas.GetStringData ( UIStringDatas.StringData.SkillLockInformationStr ), costGem ) );
                return;
            }

            SkillGrownTable.Info info = SkillGrownTable.GetInfo(m_selectedSkillGrownId);
            int level = SkillGrownLockTable.Get(info.LockID).RequireLevel;
            string levelStr = Util.MakeReadableLevel(level);
            string text = "[acaaa0]" + string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.SkillUnlock), levelStr);
            string OwnString = Util.GetCurrencyFormat(costGem, false);

            m_uiContainer.CreateGoodsDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                                text, OwnString, PurchaseType.Gem, SendUnlockPacket);
        }
    }

    /// <summary>
    /// Sends the lock id of the selected skill's table entry and handles the answer in
    /// OnRecieveUnlockSkill.
    /// </summary>
    private void SendUnlockPacket()
    {
        SkillLockRemoveRequestPacket packet = new SkillLockRemoveRequestPacket();
        SkillGrownTable.Info info = SkillGrownTable.GetInfo(m_selectedSkillGrownId);
        packet.UnlockID = info.LockID;

        var request = new PacketBoomerangForGameServer<SkillLockRemoveRequestPacket, SkillLockRemoveConfirmPacket>(
            packet,
            "Connecion Fail",
            "No Response Skill Grown",
            "Skill Unlock Fail");

        StartCoroutine(request.Go(this, OnRecieveUnlockSkill, true));
    }

    /// <summary>
    /// On failure it shows the result's enum name. On success it stores the server's gem total and
    /// unlocks the lock. Re-running OnConfirmChangeTab for the same tab rebuilds the grid, and the
    /// static selection keeps the same skill selected.
    /// </summary>
    private void OnRecieveUnlockSkill(SkillLockRemoveConfirmPacket packet)
    {
        if (packet.Result != SkillLockRemoveConfirmPacket.ResultType.SUCCESS)
        {
            m_uiContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Error),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                packet.Result.ToString());
            return;
        }

        Engine.Instance.InventoryManager.CurrentGem = packet.Gem;
        Engine.Instance.SkillGrownLockManager.Unlock(packet.UnlockID);
        OnConfirmChangeTab(m_selectedTabIndex);
    }

    /// <summary>
    /// Requests mastery of the selected skill. Nothing is sent when no skill is selected.
    /// </summary>
    private void SendLearnPacket()
    {
        if (m_selectedSkillGrownId == ServerLibrary.Packets.SkillGrownID.Invalid)
        {
            return;
        }

        SkillGrownRequestPacket packet = new SkillGrownRequestPacket();
        packet.SkillGrownTableID = m_selectedSkillGrownId;

        var request = new PacketBoomerangForGameServer<SkillGrownRequestPacket, SkillGrownConfirmPacket>(
            packet,
            "Connecion Fail",
            "No Response Skill Grown",
            "Skill Grown Fail");

        StartCoroutine(request.Go(this, OnReceiveSkillGrownConfirmPacket, true));
    }

    /// <summary>
    /// On success the server's SP total is stored and the grown is marked mastered and applied. The
    /// tab counts and SP label are refreshed, the cell advances to its next skill, and every
    /// relationship is recomputed, because other cells' links can depend on this one. The final
    /// click re-runs the cell's selection so the panel shows the new state.
    /// </summary>
    private void OnReceiveSkillGrownConfirmPacket(SkillGrownConfirmPacket packet)
    {
        if (packet.Result != SkillGrownResult.Success)
        {
            m_uiContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Error),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                packet.Result.ToString());
            return;
        }

        Engine.Instance.InventoryManager.CurrentSP = packet.RemainSP;

        IGrown grown = Engine.Instance.Player.SkillGrownManager.GetGrown(packet.SkillGrownTableID);
        grown.SetMastered(true);
        Engine.Instance.Player.SkillGrownManager.Apply();
        ++groupMasteredSkillPoint;

        InvalidateTabButtons();
        SetRemainGoods();

        int index = CellPosToIndex(grown.Info.X, grown.Info.Y);
        SkillDialogRenderer renderer = m_renderDataArray[index];
        renderer.GotoNext();

        for (int i = 0; i < m_renderDataArray.Length; i++)
        {
            m_renderDataArray[i].RefreshRelationship();
        }

        renderer.OnButtonClick();
        SetNewInitButton();
    }

    /// <summary>
    /// Marks and the reset button both depend on SP and mastery state, so every handler that
    /// changes either calls this.
    /// </summary>
    public void SetNewInitButton() {
        SetNewMark();
        SetInitButton();
    }

    /// <summary>
    /// Opens the reset dialog, passing null for any option that is unavailable. In skill-tree mode,
    /// group reset needs a mastered skill in this tab and full reset needs some spent SP. In
    /// mastery mode, each option needs its gem price from the formula table, and tab reset also
    /// needs init data for the tab.
    /// </summary>
    public void CreateSkillRefreshDialog() {
        if (IsSkillTreeMode) {
            SkillTreeResetDialog dialog = m_uiContainer.createSkillTreeResetDialog( groupMasteredSkillPoint > 0 ? OnGroupSkillInitButtonClick : null, Engine.Instance.Player.SkillGrownManager.TotalUseSPCount > 0 ? (Action)OnAllSkillInitButtonClick : null );
            dialog.SetSkillReset();
        }
        else {
            Gem gem = Engine.Instance.InventoryManager.CurrentGem;
            bool isMasterySlotOpen = Engine.Instance.Player.SkillMasteryManager.HasTabInitData( m_selectedTabIndex + 1 );
            SkillTreeResetDialog dialog = m_uiContainer.createSkillTreeResetDialog( gem.RawValue >= FormulaTable.Get ( FormulaDataTitle.Mastery_Group_Init_Gem ).Value && isMasterySlotOpen ? OnMasteryInitButtonClick : null, gem.RawValue >= FormulaTable.Get ( FormulaDataTitle.Mastery_All_Init_Gem ).Value ? OnAllMasteryInitButtonClick : null );
            dialog.SetDataMastery();
        }
    }

    /// <summary>
    /// Both mastery resets send the one-based tab id; only the init type differs.
    /// </summary>
    private void OnAllMasteryInitButtonClick() {
        Engine.Instance.Player.SkillMasteryManager.RequestSkillMasteryInit(ServerLibrary.Packets.SkillInitType.ALL, (System.Byte)(m_selectedTabIndex + 1), OnSkillMasteryInitConfirm);
    }

    private void OnMasteryInitButtonClick() {
        Engine.Instance.Player.SkillMasteryManager.RequestSkillMasteryInit(ServerLibrary.Packets.SkillInitType.Tab, (System.Byte)(m_selectedTabIndex + 1), OnSkillMasteryInitConfirm);
    }

    /// <summary>
    /// A failed reset is ignored. On success the packet's data is applied, then the view and the
    /// marks are redrawn.
    /// </summary>
    private void OnSkillMasteryInitConfirm(SkillMasteryInitConfirmPacket packet) {
        if (packet.IsSuccess == false) {
            return;
        }

        RegistSkillMastery(packet);

        this.m_SkillMasteryView.Reflash(false);

        SetNewInitButton();
    }

    /// <summary>
    /// Applies the packet's client updates, stores the returned infos, and loads them into the
    /// manager for the set currently active.
    /// </summary>
    private static void RegistSkillMastery(SkillMasteryInitConfirmPacket packet) {
        ClientDataUpdater.ClientDataUpdate(packet._ClientUpdater);

        Engine.Instance.PlayerInfo.RegistSkillMasteryInfo(packet.SkillMasteryInfos);
        Engine.Instance.Player.SkillMasteryManager.Set(packet.SkillMasteryInfos, Engine.Instance.Player.SkillMasteryManager.CurrentSetNum);
    }

    /// <summary>
    /// The group-reset gold price goes through the Skill_Init event adjustment. If the adjusted
    /// price is more than the gold held, a not-enough-gold dialog appears; otherwise a purchase
    /// dialog names the tab, and confirming sends the reset.
    /// </summary>
    private void OnGroupSkillInitButtonClick()
    {
        string message = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.SkillGroupRefresh),
                m_tabDescInfos[m_selectedTabIndex].SkillName);
        int costGold = FormulaTable.Get(FormulaDataTitle.Skill_Group_Init_Gold).Value;
        int realGoldCount = UIUnitConverter.GetCostWithCheckEvent(ServerEventType.Skill_Init, costGold);

        if (realGoldCount > Engine.Instance.InventoryManager.CurrentGold.RawValue)
        {
            Engine.Instance.UIContainer.CreateNotEnoughGoodsDialog(0, PurchaseType.Gold, realGoldCount, null);
            return;
        }

        m_uiContainer.CreateGoodsDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Apply),
                "[acaaa0]" + message,
                Util.GetCurrencyFormat(realGoldCount),
                PurchaseType.Gold, SendGroupSkillInitPacket);
    }


    /// <summary>
    /// Same price check and confirmation as the group reset, using the full-reset formula and
    /// sending a reset for every tab.
    /// </summary>
    private void OnAllSkillInitButtonClick()
    {
        int costGold = FormulaTable.Get(FormulaDataTitle.Skill_All_Init_Gold).Value;
        int realGoldCount = UIUnitConverter.GetCostWithCheckEvent(ServerEventType.Skill_Init, costGold);

        if (realGoldCount > Engine.Instance.InventoryManager.CurrentGold.RawValue)
        {
            Engine.Instance.UIContainer.CreateNotEnoughGoodsDialog(0, PurchaseType.Gold, realGoldCount, null);
            return;
        }

        m_uiContainer.CreateGoodsDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Apply),
                "[acaaa0]" + UIStringDatas.GetStringData(UIStringDatas.StringData.SkillRefresh),
                Util.GetCurrencyFormat(realGoldCount),
                PurchaseType.Gold, SendAllSkillInitPacket);
    }

    private void SendGroupSkillInitPacket()
    {
        SkillInitRequestPacket packet = new SkillInitRequestPacket();
        packet.SkillInitType = ServerLibrary.Packets.SkillInitType.Tab;
        // Sends only the current tab, as a one-based id.
        packet.TabIndices = new byte[] { (byte)(m_selectedTabIndex + 1) };
        SendSkillInitPacket(packet);
    }

    private void SendAllSkillInitPacket()
    {
        SkillInitRequestPacket packet = new SkillInitRequestPacket();
        packet.SkillInitType = ServerLibrary.Packets.SkillInitType.ALL;
        // A full reset sends an empty tab list.
        packet.TabIndices = new byte[0];
        SendSkillInitPacket(packet);
    }

    /// <summary>
    /// Shared sender for both skill resets, with localized connection, timeout and failure
    /// messages.
    /// </summary>
    private void SendSkillInitPacket(SkillInitRequestPacket packet)
    {
        var request = new PacketBoomerangForGameServer<SkillInitRequestPacket, SkillInitConfirmPacket>(
            packet,
            UIStringDatas.GetStringData(UIStringDatas.StringData.ServerConnectingFailed),
            UIStringDatas.GetStringData(UIStringDatas.StringData.ServerNotResponse),
            UIStringDatas.GetStringData(UIStringDatas.StringData.Failed));

        StartCoroutine(request.Go(this, OnRecieveSkillInitPacket, true));
    }

    /// <summary>
    /// On failure the error text comes from ErrorTable by result code. On success the server's SP
    /// and gold are stored, and either every tab or the listed tabs are reset and applied. The grid
    /// is rebuilt, which recounts groupMasteredSkillPoint, and then the SP label and tab counts are
    /// refreshed.
    /// </summary>
    private void OnRecieveSkillInitPacket(SkillInitConfirmPacket packet)
    {
        if (packet.Result != SkillInitConfirmPacket.ResultType.SUCCESS)
        {
            m_uiContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Error),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                ErrorTable.Get((int)packet.Result));
            return;
        }

        Engine.Instance.InventoryManager.CurrentSP = packet.RemainSP;
        Engine.Instance.InventoryManager.CurrentGold = packet.Gold;

        if (packet.SkillInitType == ServerLibrary.Packets.SkillInitType.ALL)
        {
            Engine.Instance.Player.SkillGrownManager.ResetMasteredAll();
        }
        else
        {
            Engine.Instance.Player.SkillGrownManager.ResetMasteredTabGroup(packet.TabIndices);
        }

        Engine.Instance.Player.SkillGrownManager.Apply();
        RefreshGrownRendererDatas();
        SetRemainGoods();
        InvalidateTabButtons();
    }

    public void OnBuySPPointButtonClick()
    {
        Engine.Instance.UIContainer.CreateSkillBuyDialog(1, SendBuySpPacket);
    }

    /// <summary>
    /// Requests the SP count chosen in the buy dialog.
    /// </summary>
    private void SendBuySpPacket(int spCount)
    {
        SkillPointPurchaseRequestPacket packet = new SkillPointPurchaseRequestPacket();
        packet.SkillPoint = spCount;

        var request = new PacketBoomerangForGameServer<SkillPointPurchaseRequestPacket, SkillPointPurchaseConfirmPacket>(
            packet,
            UIStringDatas.GetStringData(UIStringDatas.StringData.ServerConnectingFailed),
            UIStringDatas.GetStringData(UIStringDatas.StringData.ServerNotResponse),
            UIStringDatas.GetStringData(UIStringDatas.StringData.Failed));

        StartCoroutine(request.Go(this, ReceiveSkillPointPurchaseConfirmPacket, true));
    }

    /// <summary>
    /// On success the server's gem, SP and purchased-SP values replace the local ones, the SP label
    /// is refreshed, and a success dialog is shown.
    /// </summary>
    private void ReceiveSkillPointPurchaseConfirmPacket(SkillPointPurchaseConfirmPacket packet)
    {
        if (packet.Result != SkillPointPurchaseConfirmPacket.ResultType.SUCCESS)
        {
            m_uiContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Error),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                packet.Result.ToString());
            return;
        }

        Engine.Instance.InventoryManager.CurrentGem = packet.Gem;
        Engine.Instance.InventoryManager.CurrentSP = packet.RemainSP;
        Engine.Instance.InventoryManager.PurchaseSP = packet.PurchaseSP;
        SetRemainGoods();

        Engine.Instance.UIContainer.CreateDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.SPBuy),
            UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
            UIStringDatas.GetStringData(UIStringDatas.StringData.SkillPointBuySuccess));
    }

    private void OnCreateShopDialog(int index) {
        ShowShopDialog.Invoke( index );
    }

    /// <summary>
    /// Exit goes through fadeOutEffect, so unsaved mastery edits are checked before the dialog
    /// closes.
    /// </summary>
    public void OnExitButtonClick()
    {
        fadeOutEffect(0);
    }

    /// <summary>
    /// Culling is switched back on here as well, for disposal that skips the fade-out path.
    /// </summary>
    protected override void DisposeImplement()
    {
        Engine.CullingMask(true);
        base.DisposeImplement();
    }

    /// <summary>
    /// In mastery mode, enables the save button when isChange is true and shows the chosen
    /// mastery's data for the selected one-based tab. In skill-tree mode the call is ignored.
    /// </summary>
    public void SelectMastery(int useSPCount, int require_SP, bool isChange, int masterID, string attributeName, int masterSlotIdx) {
        // 특성 화면
        if (IsSkillTreeMode == false) {
            m_learnMasteryButton.isEnabled = isChange;            
            SkillMasteryTable.SkillMasteryData data = SkillMasteryTable.GetSkillMasteryData(masterID); 
            m_skillDialogInformation.SetDataMastery(m_selectedTabIndex + 1, useSPCount, require_SP, data, attributeName, masterSlotIdx);
        }
    }

    #endregion
}
#endregion
