/*
 * Shows the end-of-battle result screen and drives what happens after it. Awake builds hidden
 * reward slots, fades the dialog in and, outside auto mode, disables the buttons. setData then
 * fills the labels and compares the player's old and new level and exp to animate the gauge. It
 * also picks the map for the next or previous stage button, places the reward icons and starts the
 * auto-play check. Follow-up popups run as a chain stored in m_nextCheckEvent: each popup's close
 * callback re-enters CheckResultEvents, which moves on to the next step. Retry and next stage
 * first send a mission status update, and the reply handler then performs the remembered action.
 */
using ServerLibrary.Packets;
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Common;
using UnityEngine;
using ExpTable = ServerLibrary.Packets.Exp;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

public class ResultDialog : MonoBehaviour
{
    public UILabel _spendTimeLabel;
    public UILabel _levelNameLabel;
    public UILabel _expLabel;
    public UILabel _rewardEXPLabel;
    public UILabel _rewardGoldLabel;
    public UILabel _rewardSpendTime;
    public UILabel _rewardEXPValueLabel;
    public UILabel _rewardGoldValueLabel;

    public GameObject m_winContainer;
    public GameObject m_loseContainer;

    public UILabel m_inventoryButtonLabel;
    public UILabel m_exitButtonLabel;
    public UILabel m_retryButtonLabel;
    public UILabel m_nextStageButtonLabel;
    public UILabel m_worldmapButtonLabel;

    public UISprite m_winnerIcon0;
    public UISprite m_winnerIcon1;
    public UISprite m_winnerIcon2;

    /// <summary>
    /// setData activates the first _resultGrade + 1 sprites, so the array must be at least that
    /// long for any grade the server sends.
    /// </summary>
    public UISprite[] m_clearGradeSprites;

    public UIProgressEx _expGauge;
    public UISprite _expGuageEff;

    public UIButton m_inventoryButton;
    public UIButton m_exitButton;
    public UIButton m_retryButton;
    public UIButton m_worldMapButton;
    public UIButton m_nextStageButton;

    public InventoryEquipSlot m_inventoryEquipSlotPrefeb;
    /// <summary>
    /// Each position gets one reward slot in Awake, so this length caps how many reward items can
    /// be shown.
    /// </summary>
    public GameObject[] m_equipRendererPositions;
    public GameObject m_equipRendererEffectPrefab;

    public GameObject m_levelUpObject;

    public UIButton m_nextStageDisableButton;
    public UILabel m_nextStageDisableButtonLabel;

    /// <summary>
    /// Called by the exit button, and passed to the fail dialog as its exit action.
    /// </summary>
    public Action OnExit;
    public Action OnRevival;

    public UIGrid UiGrid;

    public UISprite expEventSprite;
    public UILabel expEvnetLabel;
    public UISprite goldEventSprite;
    public UILabel goldEvnetLabel;

    public QuestBarDialog questBarDialogPrefab;
    private QuestBarDialog m_questBar;

    /// <summary>
    /// Set from setData's new-stage argument; read by CreateNewStageDialog and by
    /// OnCompleteProgressAni to decide whether any popup step is needed.
    /// </summary>
    private bool m_isOpenNewStage;
    /// <summary>
    /// True when the battle result string equals the localized lose or dead text; it selects the
    /// lose layout, the previous-region button and the fail dialog.
    /// </summary>
    private bool m_isDeadResult;
    /// <summary>
    /// True only when the current level is above the level stored before the battle.
    /// </summary>
    private bool m_isLevelup;
    /// <summary>
    /// Retry is enabled only while this is true, even when the other buttons are enabled.
    /// </summary>
    private bool m_isCanRevival;

    /// <summary>
    /// The next step of the popup chain. It starts as LevelUp, the enum's first member, unless
    /// setData or OnCompleteProgressAni set it first.
    /// </summary>
    private resultEvent m_nextCheckEvent;

    /// <summary>
    /// Stays Invalid unless setData finds a previous map (on a loss) or a next Normal-combat map
    /// (on a win).
    /// </summary>
    public MapID MapIdToMove = MapID.Invalid;
    /// <summary>
    /// Holds one slot per entry of m_equipRendererPositions, at the same index.
    /// </summary>
    private List<InventoryEquipSlot> m_rendererList = new List<InventoryEquipSlot>();

    /// <summary>
    /// Seconds before Awake's Invoke calls ShowNewBox.
    /// </summary>
    public float m_time = 1F;

    /// <summary>
    /// Index of the next free reward slot; SetReward advances it and stops at m_rendererList.Count.
    /// </summary>
    private int m_rewardCount;

    [SerializeField]
    private GameObject m_guardianMissionObject;
    [SerializeField]
    private UIButton m_guardianMissionButton;
    [SerializeField]
    private TooltipRenderer m_tooltip;
    /// <summary>
    /// The whole guardian mission table, loaded once in InitGuardianMission.
    /// </summary>
    private GuardianMissionTableInfo[] m_totalGuardianMissionInfos;
    /// <summary>
    /// The mission shown in the guardian panel; read by the move button and the tooltip.
    /// </summary>
    private GuardianMissionTableInfo m_slectGuardianMissionInfo;

    [SerializeField]
    private UILabel m_selectMissionTitleLabel;
    [SerializeField]
    private UILabel m_selectMissionMissionLabel;
    [SerializeField]
    private UILabel m_selectMissionCountLabel;

    [SerializeField]
    private GameObject m_subCountObj;
    [SerializeField]
    private UILabel m_subTitleSubCountLabel;
    [SerializeField]
    private UILabel m_subCountLabel;
    /// <summary>
    /// Counts Sub missions in state 1 or 2. It is only added to, so InitGuardianMission must run
    /// once per dialog.
    /// </summary>
    private int m_subTotalCount = 0;

    /// <summary>
    /// Remembers which action is waiting for the mission update reply.
    /// </summary>
    private enum MapRepeatType
    {
        Retry,
        NextStage,
        None
    }

    private MapRepeatType m_worldMapRepeatType = MapRepeatType.None;

    /// <summary>
    /// Steps of the popup chain. CheckResultEvents runs them in the order LevelUp, OpenNewStage,
    /// Tutorial, Fail.
    /// </summary>
    private enum resultEvent
    {
        LevelUp,
        OpenNewStage,
        Fail,
        Tutorial
    }

    /// <summary>
    /// The quest bar is created before SetActiveButton runs below, so its reward buttons are
    /// disabled along with the others.
    /// </summary>
    void Awake()
    {
        InitGuardianMission();
        CreateQuestBar();

        // Each slot is parented to the grid but placed at the world position of its marker; marker
        // and slot stay hidden until SetReward fills the slot.
        for (int i = 0; i < m_equipRendererPositions.Length; ++i)
        {
            InventoryEquipSlot slot = Instantiate(m_inventoryEquipSlotPrefeb);
            slot.transform.parent = UiGrid.transform;
            slot.transform.localScale = Vector3.one;
            slot.transform.position = m_equipRendererPositions[i].transform.position;
            slot.gameObject.SetActive(false);
            m_equipRendererPositions[i].SetActive(false);
            m_rendererList.Add(slot);
        }

        // Fades the dialog's alpha from 0 to 1 over half a second; the finish callback is named by
        // string and sent to this object.
        TweenAlpha tweenAni = TweenAlpha.Begin(gameObject, 0.5f, 1f);
        tweenAni.from = 0f;
        tweenAni.eventReceiver = gameObject;
        tweenAni.callWhenFinished = "refreshFunction";

        m_worldmapButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RegionChoice);
        m_inventoryButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Bag);
        m_exitButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MoveToVillage);
        m_retryButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RetryPlay);

        // In manual play the buttons stay disabled until the popup chain re-enables them. In auto
        // mode they are left as they are, because CheckResultEvents returns early there.
        if (Assets.Script.Engine.Engine.Instance.AutoGameMode == AutoGameMode.None)
            SetActiveButton(false);

        // The string form of Invoke calls ShowNewBox by name after m_time seconds.
        Invoke("ShowNewBox", m_time);
    }

    /// <summary>
    /// The three expiry checks are independent, so up to three timed notices of 1.5 seconds can
    /// appear together.
    /// </summary>
    void Start()
    {
        if (Assets.Script.Engine.Engine.Instance.InventoryManager.IsExistExpiredEquipItems())
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateNotice(false, UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUpMessage), null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f);
        }

        if (Assets.Script.Engine.Engine.Instance.InventoryManager.IsExistExpiredSocket())
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateNotice(false, UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUpMessage01), null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f);
        }

        if (Assets.Script.Engine.Engine.Instance.InventoryManager.IsExistExpiredSealedBookSocket())
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateNotice(false, UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUpMessage02), null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f);
        }
    }

    public void ShowNewBox()
    {
        Assets.Script.Engine.Engine.Instance.TreasureChestManager.ShowNewBox();
    }

    public void setData(string _battleResult, int _resultGrade, string _spendTime, string _deathNumber, string _killMonster,
        Exp _rewardExp, int _rewardGold, bool _revivalEnabled, GachaResult[] defaultRewards, GachaResult gachaDatas, bool _isShowNewStageNotice)
    {
        // The result is decided by comparing localized text, so the caller must pass exactly the
        // lose or dead string from UIStringDatas.
        m_isDeadResult = _battleResult == UIStringDatas.GetStringData(UIStringDatas.StringData.ResultLose)
            || _battleResult == UIStringDatas.GetStringData(UIStringDatas.StringData.Dead);
        m_winContainer.SetActive(!m_isDeadResult);
        m_loseContainer.SetActive(m_isDeadResult);

        // The research link state is only updated while the local research dialog flag is false.
        if (!LocalDataContainer.ResearchDialogShowState)
        {
            ResearchURLLink(!m_isDeadResult);
        }

        m_isCanRevival = _revivalEnabled;
        CreatureScript player = Assets.Script.Engine.Engine.Instance.Player;
        // The gauge animates from the old real-number progress to the new one. Only the fractional
        // part is the starting fill: for example, 3.4 starts the bar at 0.4.
        float oldProgress = LevelTable.ExpToRealNumber(new ClassID(player.ClassID), Assets.Script.Engine.Engine.Instance.PlayerOldLevel, Assets.Script.Engine.Engine.Instance.PlayerOldExp);
        float progress = LevelTable.ExpToRealNumber(new ClassID(player.ClassID), player.Stat.Level, player.Stat.Exp);
        // Shows the old level's progress first; OnCompleteProgressAni replaces it with the current
        // values when the animation ends.
        _expLabel.text = UIUnitConverter.GetLevelProgressTxt(new ClassID(Assets.Script.Engine.Engine.Instance.Player.ClassID), Assets.Script.Engine.Engine.Instance.PlayerOldLevel, Assets.Script.Engine.Engine.Instance.PlayerOldExp);

        // The exp gained is computed from the old and new level and exp rather than taken from
        // _rewardExp, and it is used only for the reward label.
        long rewardExp = LevelTable.DiffExp(new ClassID(Assets.Script.Engine.Engine.Instance.Player.ClassID), Assets.Script.Engine.Engine.Instance.Player.Stat.Level, Assets.Script.Engine.Engine.Instance.Player.Stat.Exp, Assets.Script.Engine.Engine.Instance.PlayerOldLevel, Assets.Script.Engine.Engine.Instance.PlayerOldExp);
        if (player.Stat.Level > Assets.Script.Engine.Engine.Instance.PlayerOldLevel)
            m_isLevelup = true;

        m_isOpenNewStage = _isShowNewStageNotice;

        // At the class level cap, or at or above the guardian level cap, the gauge is drawn full
        // with no animation. OnCompleteProgressAni then never runs, so the chain starts at
        // OpenNewStage, skipping the level-up dialog, and begins before the rest of setData runs.
        if (Assets.Script.Engine.Engine.Instance.PlayerOldLevel.m_value == FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value
            || Assets.Script.Engine.Engine.Instance.PlayerOldLevel.GuardianValue >= FormulaTable.Get(FormulaDataTitle.Max_Class_GuardianLevel).Value)
        {
            _expGauge.value = 1;

            m_nextCheckEvent = resultEvent.OpenNewStage;
            CheckResultEvents();
        }
        else
        {
            _expGauge.value = oldProgress % 1f;
            // Plays for 2 seconds. OnEveryFullExpProgress runs whenever the bar passes full, and
            // OnCompleteProgressAni starts the popup chain.
            _expGauge.PlayProgress(2f, oldProgress, progress, "#.#0%", null, OnEveryFullExpProgress, OnCompleteProgressAni);
        }

        // The level text is wrapped in NGUI color markup; "[-]" closes the color before the player
        // name.
        _levelNameLabel.text = "[FFA800]" + Util.MakeReadableLevel(Assets.Script.Engine.Engine.Instance.Player.Stat.Level) + "[-] " + player.Name;

        // The grade is zero-based, so a grade of 2 activates sprites 0, 1 and 2.
        ++_resultGrade;
        for (int i = 0; i < _resultGrade; ++i)
        {
            m_clearGradeSprites[i].gameObject.SetActive(true);
        }

        if (m_isDeadResult)
        {
            // A loss greys the first two winner icons only.
            Color col = new Color(0.313f, 0.313f, 0.313f);
            m_winnerIcon0.color = col;
            m_winnerIcon1.color = col;

            m_nextStageButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PrevRegion);
            m_nextStageDisableButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PrevRegion);

            // On a loss the button leads to the previous Normal-combat map. The disabled copy is
            // shown instead when there is none, or when that map uses a different world-map
            // display type.
            MapIdToMove = MapTable.FindPrevMapInfo(Assets.Script.Engine.Engine.Instance.MapID, CombatType.Normal);
            MapTable.MapInfo currentMapData = MapTable.Get(Assets.Script.Engine.Engine.Instance.MapID);
            MapTable.MapInfo nextMapData = MapTable.Get(MapIdToMove);
            m_nextStageDisableButton.gameObject.SetActive(MapIdToMove == MapID.Invalid || currentMapData.GetMapDisplayType != nextMapData.GetMapDisplayType);
            m_nextStageButton.gameObject.SetActive(!m_nextStageDisableButton.gameObject.activeSelf);
        }
        else
        {
            m_nextStageButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NextRegion);
            m_nextStageDisableButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NextRegion);

            // The loop keeps the last Normal-combat map it finds. For next maps [A Normal, B
            // other, C Normal], MapIdToMove ends as C.
            MapID[] nextMapIds = MapTable.GetNextMapIds(Assets.Script.Engine.Engine.Instance.MapID);
            if (nextMapIds != null)
            {
                for (int i = 0; i < nextMapIds.Length; ++i)
                {
                    var info = MapTable.Get(nextMapIds[i]);

                    if (info != null && info.CombatType == CombatType.Normal)
                    {
                        MapIdToMove = nextMapIds[i];
                    }
                }
            }

            if (MapIdToMove != MapID.Invalid)
            {
                var currentMapData = MapTable.Get(Assets.Script.Engine.Engine.Instance.MapID);
                var nextMapData = MapTable.Get(MapIdToMove);

                // The enabled next stage button also needs the same display type, and a category
                // no later than the EndIndex for that map level.
                var enable = (MapIdToMove != MapID.Invalid && nextMapData != null);
                var equalMapDisplayType = (currentMapData.GetMapDisplayType == nextMapData.GetMapDisplayType);

                if (currentMapData.GetMapDisplayType == WorldMapDisplayType.NormalStage1)
                {
                    m_nextStageButton.gameObject.SetActive(enable && equalMapDisplayType && (nextMapData.Category <= WorldMapCategorySelector.NowShowType.EndIndex[nextMapData.Key.MapLevel]));
                }
                else
                {
                    m_nextStageButton.gameObject.SetActive(enable && equalMapDisplayType && nextMapData.Category <= WorldMapCategorySelector.NowShowType.EndIndex[nextMapData.Key.MapLevel]);
                }
            }
            else
            {
                m_nextStageButton.gameObject.SetActive(false);
            }

            // Exactly one of the enabled and disabled next-stage buttons is visible after either
            // branch.
            m_nextStageDisableButton.gameObject.SetActive(!m_nextStageButton.gameObject.activeSelf);
        }

        // The bonus percent is shown as a total multiplier: an IncExpPercent of 20 displays 120.
        // The bonus text is used only when the gain is above zero.
        if (player.Stat.IncExpPercent.Int > 0 && rewardExp > 0)
        {
            _rewardEXPValueLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ResultRewardExpExtra, Util.GetCurrencyFormat(rewardExp), (player.Stat.IncExpPercent.Int + 100));
        }
        else
        {
            _rewardEXPValueLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ResultRewardExp, Util.GetCurrencyFormat(rewardExp));
        }
        if (player.Stat.IncGoldPercent.Int > 0 && (_rewardGold > 0))
        {
            // "##,##0" groups thousands and keeps one digit for zero: 12345 becomes "12,345" and 0
            // becomes "0".
            _rewardGoldValueLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ResultRewardGoldExtra, _rewardGold.ToString("##,##0"), (player.Stat.IncGoldPercent.Int + 100));
        }
        else
        {
            _rewardGoldValueLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ResultRewardGold, _rewardGold.ToString("##,##0"));
        }

        _spendTimeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SpendTime);
        _rewardEXPLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GetEXP);
        _rewardGoldLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GetGold);
        _rewardSpendTime.text = _spendTime;

        // Default rewards fill slots first, then the gacha reward takes the next free slot through
        // the shared m_rewardCount.
        SetReward(defaultRewards);

        SetReward(UIUnitConverter.ItemInfoToGachaRendererData(gachaDatas));

        var engine = Engine.Instance;

        // Dying during repeat play ends it. Because the mode becomes None here, the next check
        // cannot show a second notice for the same result.
        if (m_isDeadResult
            && engine.AutoGameMode == AutoGameMode.RepeatCurrentLevel)
        {
            engine.AutoGameMode = AutoGameMode.None;
            engine.UIContainer.AutoPlayProgressDialogDestroy();
            engine.UIContainer.CreateNoticeDialog(0,
                UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.LinkAutoPlayFailed),
                null);
        }

        // Repeat play also stops, with a vibration and the battle count, when another run is
        // impossible because of tickets, bag space or expired items.
        if (engine.AutoGameMode == AutoGameMode.RepeatCurrentLevel &&
            !CheckAutoPlayPossible())
        {
            engine.Vibrate();
            engine.AutoGameMode = AutoGameMode.None;

            engine.UIContainer.AutoPlayProgressDialogDestroy();
            engine.UIContainer.CreateNoticeDialog(0,
                UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.ContinuousBattleFinished,
                    LocalDataContainer.BattleCount),
                null,
                -1f,
                string.Empty,
                true,
                true,
                false);
        }

        // Started on every result, even with auto mode off; the coroutine reads the mode only
        // after its waits.
        StartCoroutine(CheckAutoGame());
    }

    /// <summary>
    /// All five conditions must hold. For example, 100 bag slots with 95 used leaves 5, which must
    /// be at least the NormalModeNeedInventoryCount formula value.
    /// </summary>
    bool CheckAutoPlayPossible()
    {
        var currentMapInfo = MapTable.Get(Assets.Script.Engine.Engine.Instance.MapID);
        var inventory = Assets.Script.Engine.Engine.Instance.InventoryManager;
        var ticket = Assets.Script.Engine.Engine.Instance.TicketManager;

        bool validTicket = ticket.GetUserTicketCount(UserTicketType.PVE) >= currentMapInfo.SpendTicket;
        var needCount = FormulaTable.Get(FormulaDataTitle.NormalModeNeedInventoryCount).Value;
        var restCount = inventory.TotalInventoryCount - inventory.ItemCountInBag;

        return restCount >= needCount &&
            validTicket &&
            !inventory.IsExistExpiredEquipItems() &&
            !inventory.IsExistExpiredSocket() &&
            !inventory.IsExistExpiredSealedBookSocket();
    }

    /// <summary>
    /// The mode is read only after 3 seconds in total, so a reset made by setData or by the player
    /// in the meantime stops the automatic action.
    /// </summary>
    IEnumerator CheckAutoGame()
    {
        yield return new WaitForSeconds(1F);

        yield return new WaitForSeconds(2F);

        switch (Assets.Script.Engine.Engine.Instance.AutoGameMode)
        {
            // Retry goes through the mission update first, and the reply handler calls RetryMap.
            case AutoGameMode.RepeatCurrentLevel:
                m_worldMapRepeatType = MapRepeatType.Retry;
                MissionUpdate();
                break;
            case AutoGameMode.ProcessNextLevel:
                // Next level is taken directly, without the mission update, and only when the next
                // stage button is both visible and enabled.
                if (m_nextStageButton.gameObject.activeSelf && m_nextStageButton.isEnabled)
                {
                    GoNextStage();
                }
                break;
        }
    }

    /// <summary>
    /// Runs each time the gauge passes full; the level-up marker appears only if the level really
    /// went up.
    /// </summary>
    void OnEveryFullExpProgress()
    {
        if (m_isLevelup)
        {
            m_levelUpObject.SetActive(true);
        }
    }

    /// <summary>
    /// Each handler moves m_nextCheckEvent on before opening a dialog whose close callback calls
    /// back here. In any auto mode the whole chain is skipped.
    /// </summary>
    void CheckResultEvents()
    {
        if (Assets.Script.Engine.Engine.Instance.AutoGameMode != AutoGameMode.None)
            return;

        switch (m_nextCheckEvent)
        {
            case resultEvent.LevelUp:
                m_nextCheckEvent = resultEvent.OpenNewStage;
                CreateNewLevelDialog();
                break;
            case resultEvent.OpenNewStage:
                m_nextCheckEvent = resultEvent.Tutorial;
                CreateNewStageDialog();
                break;
            case resultEvent.Fail:
                CreateFailDialog();
                break;
            case resultEvent.Tutorial:
                CheckTutorial();
                break;
        }
    }

    /// <summary>
    /// The engine-wide research state is set to Win or Lose once it is not Done and some cleared
    /// map passes CheckLastClearMapID.
    /// </summary>
    private void ResearchURLLink(bool isWin)
    {
        if (Engine.ResearchLinkDialogState == ResearchNoticeState.Done)
        {
            return;
        }

        if (!CheckLastClearMapID())
        {
            return;
        }

        Engine.ResearchLinkDialogState = (isWin == true)
            ? ResearchNoticeState.Win
            : ResearchNoticeState.Lose;
    }

    /// <summary>
    /// True as soon as any cleared map's raw ID is at least 1100; false when there are no clear
    /// records.
    /// </summary>
    private bool CheckLastClearMapID()
    {
        var mapClearInfos = Assets.Script.Engine.Engine.Instance.MapClearInfos;

        int MapNumber = 1100;//노말 맵레벨 1, 카테고리 1의 맵넘버

        for (int i = 0; i < mapClearInfos.Length; ++i)
        {
            if (mapClearInfos[i].MapID.RawValue >= MapNumber)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The next stage button is changed only while visible, so a hidden one keeps its enabled
    /// state.
    /// </summary>
    void SetActiveButton(bool val)
    {
        m_exitButton.isEnabled = val;
        m_retryButton.isEnabled = val && m_isCanRevival;
        m_worldMapButton.isEnabled = val;
        m_inventoryButton.isEnabled = val;

        if (m_questBar != null)
            m_questBar.isEnableRewardButtons = val;

        if (m_nextStageButton.gameObject.activeSelf)
        {
            m_nextStageButton.isEnabled = val;
        }
    }

    /// <summary>
    /// Player buffs are cleared before the level-up notice. That notice's close callback resumes
    /// the chain at OpenNewStage, and without a level up the chain moves on at once.
    /// </summary>
    void CreateNewLevelDialog()
    {
        int PlayerLevel = Assets.Script.Engine.Engine.Instance.Player.Stat.Level.RawValue;

        if (m_isLevelup == true)
        {
            Assets.Script.Engine.Engine.Instance.Player.BuffManager.Clear();
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateLevelupNoticeDialog(PlayerLevel, CheckResultEvents);
        }
        else
        {
            CheckResultEvents();
        }
    }

    /// <summary>
    /// Shows the new-stage dialog only when the flag is set and the clear index for the shown map
    /// level is not past the shown category. The dialog gets the display page number of that clear
    /// index.
    /// </summary>
    void CreateNewStageDialog()
    {
        int mapLevel = WorldMapCategorySelector.NowShowType.MapInfoKey.MapLevel;

        if (m_isOpenNewStage && WorldMapCategorySelector.NowShowType.ClearIndex[mapLevel] <= WorldMapCategorySelector.NowShowType.MapInfoKey.Category)
        {
            int nowShowPageCount = WorldMapCategorySelector.CategoryToDisplayInt(WorldMapCategorySelector.NowShowType.ClearIndex[mapLevel]);
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateNewStageDialog(nowShowPageCount, CheckResultEvents);
        }
        else
        {
            CheckResultEvents();
        }
    }

    /// <summary>
    /// The last step of the chain, so nothing calls CheckResultEvents afterwards. The dialog
    /// appears only for a loss, and only when the tutorial index is -3 or map 1030 is cleared.
    /// </summary>
    void CreateFailDialog()
    {
        var isComplete = Assets.Script.Engine.Engine.Instance.TutorialGuideManager.TutorialIndex == -3;

        if (!isComplete)
            isComplete = Assets.Script.Engine.Engine.Instance.IsClearedMap(new MapID(1030));

        if (m_isDeadResult && isComplete)
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateFailDialog(OnOpenInventory, OnExit);
        }
    }

    /// <summary>
    /// Buttons are enabled before the tutorial check. If PlayStageEnd returns true, the chain stops
    /// here and no fail dialog is shown.
    /// </summary>
    void CheckTutorial()
    {
        SetActiveButton(true);

        if (Assets.Script.Engine.Engine.Instance.TutorialGuideManager.PlayStageEnd())
        {
            return;
        }

        m_nextCheckEvent = resultEvent.Fail;

        CheckResultEvents();
    }

    /// <summary>
    /// Resets the gauge glow tween and fades it out over half a second, then shows the current
    /// level's progress.
    /// </summary>
    void OnCompleteProgressAni()
    {
        _expGuageEff.GetComponent<UITweener>().ResetToBeginning();
        TweenAlpha.Begin(_expGuageEff.gameObject, 0.5f, 0);

        var playerStat = Assets.Script.Engine.Engine.Instance.Player.Stat;
        _expLabel.text = UIUnitConverter.GetLevelProgressTxt(new ClassID(Assets.Script.Engine.Engine.Instance.Player.ClassID), playerStat.Level, playerStat.Exp);

        // With no level up, no new stage and no loss, the chain jumps straight to Tutorial and the
        // buttons are enabled now. Otherwise it starts at the default LevelUp step, or at
        // OpenNewStage if the max-level path set it.
        if (!m_isLevelup && !m_isOpenNewStage && !m_isDeadResult)
        {
            m_nextCheckEvent = resultEvent.Tutorial;

            SetActiveButton(true);
        }

        CheckResultEvents();
    }

    /// <summary>
    /// A null array adds nothing. Entries past the number of positions are skipped here, and the
    /// single-item overload also checks the slot count.
    /// </summary>
    void SetReward(GachaResult[] data)
    {
        if (data == null) return;

        for (int i = 0; i < data.Length; ++i)
        {
            if (i >= m_equipRendererPositions.Length) continue;

            SetReward(UIUnitConverter.ItemInfoToGachaRendererData(data[i]));
        }
    }

    void SetReward(GachaData data)
    {
        // None and Gold entries are skipped without using a slot, because gold is shown only in
        // the label.
        if (data.gachaType == GachaType.None || data.gachaType == GachaType.Gold)
            return;

        // Rewards beyond the available display slots are dropped.
        if (m_rewardCount >= m_rendererList.Count)
            return;

        m_rendererList[m_rewardCount].SetData(data);
        // Glows are staggered by 0.3 seconds per slot: the third reward, at index 2, glows after
        // 0.6 seconds.
        StartCoroutine(AttachGlow(m_rewardCount * 0.3f, m_rewardCount));
        m_rendererList[m_rewardCount].gameObject.SetActive(true);
        m_rendererList[m_rewardCount].transform.position = m_equipRendererPositions[m_rewardCount].transform.position;

        m_rewardCount++;
    }

    /// <summary>
    /// After the delay the glow effect is added as a child of the slot, but only if the list still
    /// holds that index.
    /// </summary>
    IEnumerator AttachGlow(float delaySec_, int index)
    {
        yield return new WaitForSeconds(delaySec_);

        if (m_rendererList != null && index < m_rendererList.Count)
        {
            NGUITools.AddChild(m_rendererList[index].gameObject, m_equipRendererEffectPrefab);
        }
    }

    /// <summary>
    /// Fades out over half a second with ease-in, then Dispose is called by name to destroy the
    /// dialog.
    /// </summary>
    public void fadeOutEffect()
    {
        TweenAlpha tweenAni = TweenAlpha.Begin(gameObject, 0.5f, 0f);
        tweenAni.method = UITweener.Method.EaseIn;
        tweenAni.eventReceiver = gameObject;
        tweenAni.callWhenFinished = "Dispose";
    }

    void Dispose()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// The clicked object is compared with each button's GameObject. Retry and next stage wait for
    /// the mission update reply, while the world map, exit and inventory buttons act at once.
    /// </summary>
    public void OnButtonClick(GameObject target)
    {
        if (target == m_retryButton.gameObject)
        {
            m_worldMapRepeatType = MapRepeatType.Retry;
            MissionUpdate();
        }
        else if (target == m_worldMapButton.gameObject)
        {
            GoWorldMap();
        }
        else if (target == m_nextStageButton.gameObject)
        {
            m_worldMapRepeatType = MapRepeatType.NextStage;
            MissionUpdate();
        }
        else if (target == m_exitButton.gameObject)
        {
            // The exit callback runs before the fade-out, and the fade-out happens even when no
            // callback is set.
            if (OnExit != null)
                OnExit();

            fadeOutEffect();
        }
        else if (target == m_inventoryButton.gameObject)
        {
            OnOpenInventory();
        }
    }

    /// <summary>
    /// Does nothing when the combat HUD has no inventory handler.
    /// </summary>
    void OnOpenInventory()
    {
        if (Assets.Script.Engine.Engine.Instance.UIContainer.CombatHUDScene.OnOpenInventory != null)
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CombatHUDScene.OnOpenInventory(null);
        }
    }

    /// <summary>
    /// The reply goes to MissionUpdateRecieve, which performs whichever action m_worldMapRepeatType
    /// holds.
    /// </summary>
    void MissionUpdate()
    {
        PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket> mission = new PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket>(new MissionStatusUpdateRequestPacket());

        StartCoroutine(mission.Go(this, MissionUpdateRecieve, true, null, false));
    }

    void MissionUpdateRecieve(MissionStatusUpdateConfirmPacket packet)
    {
        MissionSyncData[] missionStaTable = packet.UpdatedMissions;
        // The updated missions are merged into MissionTable before the dialog leaves the result
        // screen.
        MissionTable.AppendOrRefreshSyncData(missionStaTable);

        if (m_worldMapRepeatType == MapRepeatType.Retry)
        {
            RetryMap();
        }
        else if (m_worldMapRepeatType == MapRepeatType.NextStage)
        {
            GoNextStage();
        }

        // Cleared after acting, so a later reply with no pending action does nothing.
        m_worldMapRepeatType = MapRepeatType.None;
    }

    //재도전 맵 실행
    protected void RetryMap()
    {
        // Selects the current map ID again through the world-selection action.
        SelectWorldAction action = Engine.Instance.ContentsLogicManager.Get<SelectWorldAction>();
        action.OnSelect(Engine.Instance.MapID);
    }

    //월드맵 보기
    protected void GoWorldMap()
    {
        MapTable.MapInfo mapInfo = MapTable.Get(Engine.Instance.MapID);

        // Normal stages reopen the world map at the current category, or at the next one when this
        // map is last in its category. The value is capped at EndIndex: category 3 with EndIndex 5
        // gives 4, and category 5 stays 5.
        if (mapInfo.GetMapDisplayType == WorldMapDisplayType.NormalStage1
            || mapInfo.GetMapDisplayType == WorldMapDisplayType.NormalStage2)
        {
            var nextCategory = MapTable.IsLastMapInCategory(mapInfo.ID, mapInfo.Key) ?
                Mathf.Min(mapInfo.Category + 1, WorldMapCategorySelector.NowShowType.EndIndex[mapInfo.Key.MapLevel])
                : Mathf.Min(mapInfo.Category, WorldMapCategorySelector.NowShowType.EndIndex[mapInfo.Key.MapLevel]);

            WorldMapCategorySelector.SetMapDisplayData(mapInfo.GetMapDisplayType, nextCategory, mapInfo.Key.MapLevel, false);

            if (Assets.Script.Engine.Engine.Instance.UIContainer.CombatHUDScene.OnOpenWorldMap != null)
            {
                Assets.Script.Engine.Engine.Instance.UIContainer.CombatHUDScene.OnOpenWorldMap(false);
            }
        }
        else
        {
            // Other display types use the same category rule, but always open the EliteStage1 view
            // and pass true to the world map handler.
            if(MapTable.IsLastMapInCategory(mapInfo.ID, mapInfo.Key))
            {
                var nextCategory = Mathf.Min(mapInfo.Category + 1, WorldMapCategorySelector.NowShowType.EndIndex[mapInfo.Key.MapLevel]);
                WorldMapCategorySelector.SetMapDisplayData(WorldMapDisplayType.EliteStage1, nextCategory, mapInfo.Key.MapLevel, false);
            }
            else
            {
                WorldMapCategorySelector.SetMapDisplayData(WorldMapDisplayType.EliteStage1, mapInfo.Category, mapInfo.Key.MapLevel, false);
            }

            if (Assets.Script.Engine.Engine.Instance.UIContainer.CombatHUDScene.OnOpenWorldMap != null)
            {
                Assets.Script.Engine.Engine.Instance.UIContainer.CombatHUDScene.OnOpenWorldMap(true);
            }
        }
    }

    //다음 맵 이동
    protected void GoNextStage()
    {
        var currentMapData = MapTable.Get(Assets.Script.Engine.Engine.Instance.MapID);

        //노말 맵인 경우 전체 맵정보로.
        if (currentMapData.GetMapDisplayType == WorldMapDisplayType.NormalStage1)
        {
            // Normal stages check the shown category from WorldMapCategorySelector, while other
            // types check the current map's own category. In both cases the move is dropped when
            // that category is past EndIndex.
            if (WorldMapCategorySelector.NowShowType.MapInfoKey.Category > WorldMapCategorySelector.NowShowType.EndIndex[currentMapData.Key.MapLevel])
            {
                return;
            }
        }
        else
        {
            if (currentMapData.Category > WorldMapCategorySelector.NowShowType.EndIndex[currentMapData.Key.MapLevel])
            {
                return;
            }
        }

        SelectWorldAction action = Engine.Instance.ContentsLogicManager.Get<SelectWorldAction>();
        // Moves to the map chosen in setData.
        action.OnSelect(MapIdToMove);
    }

    private void CloseDialog()
    {
    }

    /// <summary>
    /// The quest bar is created only for the two normal display types and only when a prefab is
    /// set. It sits at the dialog's origin at unit scale.
    /// </summary>
    private void CreateQuestBar()
    {
        if (WorldMapCategorySelector.NowShowType.MapDisplayType != WorldMapDisplayType.NormalStage1
            && WorldMapCategorySelector.NowShowType.MapDisplayType != WorldMapDisplayType.NormalStage2)
        {
            return;
        }

        if (questBarDialogPrefab == null)
            return;

        m_questBar = Instantiate(questBarDialogPrefab);
        m_questBar.transform.parent = transform;
        m_questBar.transform.localPosition = Vector3.zero;
        m_questBar.transform.localScale = Vector3.one;
    }

    [ContextMenu("씬플레이")]
    void ScenePlayTest()
    {
        for (int i = 0; i < 3; i++)
        {
            m_clearGradeSprites[i].GetComponent<UITweener>().ResetToBeginning();
            m_clearGradeSprites[i].GetComponent<UITweener>().PlayForward();
            m_clearGradeSprites[i].gameObject.SetActive(true);
        }

        _expGauge.value = 0.20000005f;
        _expGauge.PlayProgress(1F, 1.2f, 2.2f, null, null, null, OnCompleteProgressAni);
    }

    /// <summary>
    /// Adds the exp left in the old level, the added exp and an optional extra amount. For example,
    /// 1000, 700, 50 and 0 give 350.
    /// </summary>
    long SetLevelUpExp(long oldMaxExp, long oldExp, long addExp, long lvUpExp = 0)
    {
        return (oldMaxExp - oldExp) + addExp + lvUpExp;
    }

    /// <summary>
    /// Collects the completed Main missions (state 3) in table order and counts the Sub missions in
    /// state 1 or 2. The last completed Main mission then decides which mission the panel shows.
    /// </summary>
    public void InitGuardianMission()
    {
        m_totalGuardianMissionInfos = MissionTable.GetGuardianMissionInfos();

        List<GuardianMissionTableInfo> totalGuardianInfos = new List<GuardianMissionTableInfo>();
        for (int i = 0; i < m_totalGuardianMissionInfos.Length; ++i)
        {
            totalGuardianInfos.Add(m_totalGuardianMissionInfos[i]);
        }

        List<GuardianMissionTableInfo> mainGuardianInfos = new List<GuardianMissionTableInfo>();
        //수호자 타입이 메인중 완료한 것들을 리스트에 담는다
        for (int i = 0; i < totalGuardianInfos.Count; ++i)
        {
            if (totalGuardianInfos[i].GuardianMissionType == GuardianMission_Type.Main && totalGuardianInfos[i].QuestState == 3)
            {
                mainGuardianInfos.Add(totalGuardianInfos[i]);
            }

            if (totalGuardianInfos[i].GuardianMissionType == GuardianMission_Type.Sub)
            {
                if (totalGuardianInfos[i].QuestState == 1 || totalGuardianInfos[i].QuestState == 2)
                {
                    m_subTotalCount++;
                }
            }
        }

        // With no completed Main mission, the table's first entry is shown, so the table must not
        // be empty.
        if (mainGuardianInfos.Count == 0)
        {
            mainGuardianInfos.Add(totalGuardianInfos[0]);
            m_guardianMissionObject.gameObject.SetActive(true);

            m_slectGuardianMissionInfo = totalGuardianInfos[0];
            OnSetGuardianMissionData(m_slectGuardianMissionInfo);
        }
        else
        {
            if (mainGuardianInfos[mainGuardianInfos.Count - 1].Next_ID == -1)
            {
                //끝까지 모든 메인 퀘스트 완료하면 끝내준다
                m_guardianMissionObject.gameObject.SetActive(false);
                return;
            }

            // Shows the Main mission whose ID equals the last completed one's Next_ID, if its
            // count is not reached or it is in state 1 or 2. If none matches, the panel's active
            // state is left as it was.
            for (int i = 0; i < totalGuardianInfos.Count; ++i)
            {
                if (totalGuardianInfos[i].GuardianMissionType == GuardianMission_Type.Main)
                {
                    if (mainGuardianInfos[mainGuardianInfos.Count - 1].Next_ID == totalGuardianInfos[i].ID)
                    {
                        if (totalGuardianInfos[i].Repeat_Count != totalGuardianInfos[i].NowCount ||
                            totalGuardianInfos[i].QuestState == 1 || totalGuardianInfos[i].QuestState == 2)
                        {
                            m_guardianMissionObject.gameObject.SetActive(true);

                            m_slectGuardianMissionInfo = totalGuardianInfos[i];
                            OnSetGuardianMissionData(m_slectGuardianMissionInfo);
                            break;
                        }
                    }
                }
            }
        }
    }

    public void OnSetGuardianMissionData(GuardianMissionTableInfo info)
    {
        m_selectMissionTitleLabel.text = info.TypeText;
        m_selectMissionMissionLabel.text = info.MissionName;
        // The count text ends like "(2/5)", built from NowCount and Repeat_Count.
        m_selectMissionCountLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuardianMission04) + info.AimDesc + "(" + info.NowCount + "/" + info.Repeat_Count + ")";

        // With no active Sub missions the sub-count block is hidden, and its labels are not set.
        if(m_subTotalCount == 0)
        {
            m_subCountObj.gameObject.SetActive(false);
            return;
        }

        m_subCountObj.gameObject.SetActive(true);

        m_subTitleSubCountLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuardianSubMissionCount01);
        m_subCountLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuardianSubMissionCount02, m_subTotalCount);
    }

    /// <summary>
    /// Opens the screen that matches the selected mission's move type. It does nothing when no
    /// mission was selected or the type is ToKingdom.
    /// </summary>
    public void OnGuardianMissionMoveButton()
    {
        if (m_slectGuardianMissionInfo != null)
        {
            switch (m_slectGuardianMissionInfo.AutoMoveType)
            {
                case AutoMoveType.ToBag:
                    OnOpenInventory();
                    break;
                case AutoMoveType.ToShop:
                    Engine.Instance.UIContainer.CreateShopDialog(0);
                    break;
                case AutoMoveType.ToSkill:
                    Engine.Instance.UIContainer.CreateSkillDialog();
                    break;
                case AutoMoveType.ToForge:
                    Engine.Instance.UIContainer.CreateMakingDialog(0, -1);
                    break;
                case AutoMoveType.ToKingdom:
                    break;
                case AutoMoveType.ToDispatch:
                    Engine.Instance.UIContainer.CreateDispatchDialog(null);
                    break;
                case AutoMoveType.ToGuild:
                    GuildInfo myGuildInfo = Engine.Instance.GuildManager.myGuildInfo;
                    // A guild ID of -1 opens the guild list; any other ID opens the guild main
                    // dialog.
                    if (myGuildInfo.GuildID.RawValue != -1L)
                    {
                        Engine.Instance.UIContainer.CreateGuildMainDialog();
                    }
                    else
                    {
                        Engine.Instance.UIContainer.CreateGuildListDialog();
                    }
                    break;
                case AutoMoveType.ToChallenge:
                case AutoMoveType.ToChallenge_Explore:
                case AutoMoveType.ToChallenge_InfinityTower:
                case AutoMoveType.ToChallenge_FreeForAll:
                case AutoMoveType.ToChallenge_Abyss:
                case AutoMoveType.ToChallenge_ProofTower:
                case AutoMoveType.ToChallenge_WeekDungeon:
                case AutoMoveType.ToChallenge_Raid:
                case AutoMoveType.ToChallenge_PVP:
                    Engine.Instance.UIContainer.CreateGameModeDialog(null);
                    break;
                case AutoMoveType.ToMap:
                    GoWorldMap();
                    break;
                case AutoMoveType.ToMapID:
                    SelectWorldAction action = Engine.Instance.ContentsLogicManager.Get<SelectWorldAction>();
                    // Before selecting the map, the world map view is set to the mission's
                    // category and map level, with the display type worked out from the category.
                    MapID mapId = new MapID(m_slectGuardianMissionInfo.AutoMoveID);

                    WorldMapCategorySelector.NowShowType = WorldMapCategorySelector.SetMapDisplayData(
                        WorldMapCategorySelector.CheckWorldMapType(m_slectGuardianMissionInfo.CategortID),
                        m_slectGuardianMissionInfo.CategortID,
                        m_slectGuardianMissionInfo.MapLevel,
                        true);

                    action.OnSelect(mapId);
                    break;
            }
        }
    }

    /// <summary>
    /// Only one tooltip is made at a time. The x position scales the button's x by the camera's
    /// aspect ratio and half the UIRoot width; for example, x 0.5 at 1280x720 pixels with width
    /// 1280 gives 640 * 0.28125 = 180.
    /// </summary>
    public void OnButtonPress(GameObject target)
    {
        if (m_tooltip != null)
        {
            return;
        }

        Vector3 v = target.transform.position;

        float cameraSize = v.x * ((float)UICameraSingleton.Camera.pixelHeight / (float)UICameraSingleton.Camera.pixelWidth);

        int halfScreenWidth = Engine.Instance.UIRoot.GetComponent<UIRoot>().manualWidth / 2;
        int halfScreenHeight = Engine.Instance.UIRoot.GetComponent<UIRoot>().manualHeight / 2;

        // Uses the selected mission's help text, so a mission must have been selected by
        // InitGuardianMission.
        string guardianDescription = m_slectGuardianMissionInfo.HelpDesc;
        m_tooltip = Engine.Instance.UIContainer.CreateTooltipRenderer(guardianDescription, (int)(halfScreenWidth * cameraSize), (int)(halfScreenHeight * v.y), false, false, 0f);
    }

    /// <summary>
    /// Disposes the tooltip made by OnButtonPress; when there is none, nothing happens.
    /// </summary>
    public void OnButtonRelease(GameObject target)
    {
        if (m_tooltip == null)
        {
            return;
        }

        m_tooltip.DisposeDialog();
    }
}
