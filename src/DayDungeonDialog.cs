/*
 * Shows one weekday dungeon at a chosen level, with five weekday tabs, its details, reward, bless
 * options and an enter button. SetData stores the start and shop callbacks, works out the
 * remaining tickets, names the tabs and loads one DayOfWeekInfo per day for the level. It then
 * lights the tab sprites playable on the current day type and selects the first one. Selecting a
 * tab goes through OnTabSelected to SetDetailData, which fills the panels and enables the start
 * button only when the map is unlocked, tickets remain and the tab is playable today. The start
 * button blocks the screen and passes StartStage as the callback; StartStage checks the player's
 * level and then calls the stored start action. Start warns about expired items once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ServerLibrary.Packets;
using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using Assets.Script.Common;

public class DayDungeonDialog : DialogComponent
{
    public TopGoodsBar topGoodsBarPrefab;

    public TabContainer tabContainer;

    public StageBlessSelector stageBlessSelector;

    public UIButton helpButton;

    public UILabel dungeonTitleLabel;
    public UILabel possibleDayLabel;
    public UILabel dungeonDescLabel;
    public UILabel stageBlessLabel;
    public UILabel selectStageBlessLabel;

    public UITextureLoaderFromAssetBundle backgroundTexture;
    public UITextureLoaderFromAssetBundle dungeonDisplayTexture;

    [Header("선택한 난이도 정보")]
    public UILabel selectLevelLabel;
    public UILabel levelLabel;
    public UILabel recommandValueLabel;
    public UILabel ticketCountLabel;
    public UITextureLoaderFromAssetBundle levelIcon;

    [Header("입장 버튼")]
    public UIButton startButton;
    public UILabel startLabel;
    public UILabel neededTicketLabel;
    public GameObject useTicketAniObject;
    public UILabel useTicketAniCountLabel;
    public UIParticleSystem startButtonParticleEffect;
    /// <summary>
    /// Tickets one entry costs; only used for the "x" label text and the ticket animation.
    /// </summary>
    public int needTicketCount = 1;

    [Header("완료 보상")]
    public UIButton rewardListButton;
    public UILabel completeRewardLabel;
    public UITextureLoaderFromAssetBundle rewardIconSprite;
    public UILabel rewardDesc;

    private TopGoodsBar m_topGoodsBar;
    private UIParticleSystem m_buttonParticleEffect;
    /// <summary>
    /// Remaining tickets, clamped at zero; StartButtonEnableStateChecker reads it to gate the start
    /// button.
    /// </summary>
    private int m_remainTicketCount;
    private WeekdayType m_dayType;
    private int m_selectedDungeonLevel;
    private MapID m_selectedMapId;
    /// <summary>
    /// One info per weekday for the selected level, filled by SetDungenInfoData and read by
    /// SetDetailData and SetData.
    /// </summary>
    private readonly Dictionary<WeekdayType, DayOfWeekInfo> m_dungeonInfos = new Dictionary<WeekdayType, DayOfWeekInfo>();
    private System.Action<int> onShopCreate;
    private CreateRoomDialog.StartAction startActionEvent;

    private List<MapClearInfo> m_clearInfos = new List<MapClearInfo>();

    protected override void Awake()
    {
        base.Awake();

        // The particle effect must exist before any tab selection, because SetDetailData switches
        // it on and off.
        InstantiatebuttonEffect();
        InitUIDate();
    }   

    protected override void Start()
    {
        base.Start();

        string title = UIStringDatas.GetStringData(UIStringDatas.StringData.System);
        string button = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);

        // Only the first matching expiry check raises a notice, in this order: equipped items,
        // sockets, sealed book sockets.
        if (Engine.Instance.InventoryManager.IsExistExpiredEquipItems())
        {
            string content = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUPWarning);
            Engine.Instance.UIContainer.CreateNoticeDialog(-1, title, button, content, OnOpenInventoryDialog);
        }
        else if (Engine.Instance.InventoryManager.IsExistExpiredSocket())
        {
            string content = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUPWarning01);
            Engine.Instance.UIContainer.CreateNoticeDialog(-1, title, button, content, OnOpenInventoryDialog);
        }
        else if (Engine.Instance.InventoryManager.IsExistExpiredSealedBookSocket())
        {
            string content = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUPWarning02);
            // The sealed book case opens the sealed book dialog instead of the inventory.
            Engine.Instance.UIContainer.CreateNoticeDialog(-1, title, button, content, OnOpenSocketBookDialog);
        }
    }

    private void OnOpenInventoryDialog()
    {
        // Expired items are unequipped before the inventory is shown.
        Engine.Instance.InventoryManager.OnUnEquipExpriedItems();

        VillageHUDScene villageHudScene = Engine.Instance.UIContainer.HudScene as VillageHUDScene;
        // The inventory only opens, and this dialog only fades, when the HUD is a VillageHUDScene;
        // the choice dialog below fades in either case.
        if (villageHudScene != null)
        {
            villageHudScene.showInventoryDialog();
            fadeOutEffect();
        }

        DayChoiceDialog dayChoiceDialog = Engine.Instance.UIContainer.GetLoadedDialog<DayChoiceDialog>(UIBundleType.DayChoiceDialog);
        if (dayChoiceDialog != null)
        {
            dayChoiceDialog.fadeOutEffect();
        }
    }

    private void OnOpenSocketBookDialog()
    {
        Engine.Instance.UIContainer.CreateSealedBookDialog();
        fadeOutEffect();

        DayChoiceDialog dayChoiceDialog = Engine.Instance.UIContainer.GetLoadedDialog<DayChoiceDialog>(UIBundleType.DayChoiceDialog);
        if (dayChoiceDialog != null)
        {
            dayChoiceDialog.fadeOutEffect();
        }
    }

    protected override void OnDisable()
    {
        // Drops the level-loaded hook set in SetData so it no longer points at this disabled
        // dialog.
        Engine.Instance.OnLoadLevelSuccessd = null;
        base.OnDisable();
    }

    private void InitUIDate()
    {
        backgroundTexture.SetTextureName("challenge_back_00");
        selectLevelLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SelectedDayDungeonLevel);
        stageBlessLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.BlessBuffItem);
        selectStageBlessLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SelectBlessBuffItems);
        completeRewardLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DayDungeonReward);
        startLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Join);
        // With needTicketCount 1 this shows "x1", which StartTicketButtonAni later copies.
        neededTicketLabel.text = "x" + needTicketCount;
    }

    public void SetData(CreateRoomDialog.StartAction onStart, System.Action<int> onShop, WeekdayType dayType, int level, int ticketCount)
    {
        startActionEvent = onStart;
        onShopCreate = onShop;

        m_selectedDungeonLevel = level;
        m_dayType = dayType;

        // SetTopGoodsBar must run before SetRemainTicketCount, which writes to m_topGoodsBar.
        SetTopGoodsBar();
        SetRemainTicketCount(ticketCount);
        SetTabContainer();

        // The infos must be loaded before any tab selection, because SetDetailData reads
        // m_dungeonInfos by day.
        SetDungenInfoData();

        int tabIndex = DayTypeToInt(m_dayType);
        // Monday to Friday (0 to 4) light only their own tab.
        if (tabIndex < 5)
        {
            SetActiveTabbuttons(tabIndex);
            tabContainer.selectedTabbuttonIndex = tabIndex;
        }
        else if(tabIndex == 5)
        {
            SetActiveTabbuttons(0, 1);
            tabContainer.selectedTabbuttonIndex = 0;
        }
        else if(tabIndex == 6)
        {
            SetActiveTabbuttons(2, 3, 4);
            tabContainer.selectedTabbuttonIndex = 2;
        }
        
        levelLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DayDungeonLevel, m_selectedDungeonLevel);
        // Reads the Monday entry whatever tab is selected, so the table needs a Monday row for
        // this level.
        levelIcon.SetTextureName(m_dungeonInfos[WeekdayType.Monday].GradeIconURL);
        // The engine calls this when a level load succeeds; OnDisable clears it again.
        Engine.Instance.OnLoadLevelSuccessd = StartTicketButtonAni;
    }

    private void SetTopGoodsBar()
    {
        if (topGoodsBarPrefab == null)
            return;


        m_topGoodsBar = (TopGoodsBar)Instantiate(topGoodsBarPrefab);
        m_topGoodsBar.transform.parent = transform;
        m_topGoodsBar.transform.localScale = Vector3.one;

        // Closing from the top bar runs DestroyDialog, which only fades the dialog out.
        m_topGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.WeekdayDungeon), DestroyDialog, onShopCreate, null, TopGoodsBarType.NormalType);
        m_topGoodsBar.InitTicketEventBadge(new ServerEventType[] { ServerEventType.Weekly_Dungeon });
    }

    private void StartTicketButtonAni()
    {
        useTicketAniObject.SetActive(true);
        useTicketAniCountLabel.text = neededTicketLabel.text;

    }

    private void SetRemainTicketCount(int usingTicketCount)
    {
        int maxTicketCount = GetMaxTicketCount();
        // usingTicketCount is the number already used, e.g. a max of 4 with 1 used leaves 3.
        m_remainTicketCount = (maxTicketCount - usingTicketCount) < 0 ? 0 : (maxTicketCount - usingTicketCount);

        m_topGoodsBar.ShowDailyMissionCount(m_remainTicketCount, maxTicketCount, false);

        ticketCountLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DayDungeonTicketCount, m_remainTicketCount, maxTicketCount);
    }

    private int GetMaxTicketCount()
    {
        // Always the weekday limit and weekly event, unlike DayChoiceDialog, which also handles
        // Everyday.
        int count = FormulaTable.Get(FormulaDataTitle.Max_Weekday_Dungeon_PlayCount).Value;
        EventInfoManager.Element[] element = Engine.Instance.EventInfoManager.GetElementByServerEventType(ServerEventType.Weekly_Dungeon);
        
        // Only the first event element adds to the base limit.
        if (element.Length > 0)
        {
            count += element[0].m_eventInfo.Value;
        }
        return count;
    }

    private void SetTabContainer()
    {
        string[] tabStrings = new string[]
        {
            UIStringDatas.GetStringData(UIStringDatas.StringData.Monday),
            UIStringDatas.GetStringData(UIStringDatas.StringData.Tuesday),
            UIStringDatas.GetStringData(UIStringDatas.StringData.Wednesday),
            UIStringDatas.GetStringData(UIStringDatas.StringData.Thursday),
            UIStringDatas.GetStringData(UIStringDatas.StringData.Friday),
        };

        tabContainer.SetTabbuttonText(tabStrings);
        // Subscribes with +=, so each SetData call adds another handler to the tab container.
        tabContainer.OnTabSelected += OnTabSelected;
    }

    private void InstantiatebuttonEffect()
    {
        // The guard keeps repeated calls from creating a second effect.
        if (m_buttonParticleEffect != null) return;
        
        m_buttonParticleEffect = (UIParticleSystem)Instantiate(startButtonParticleEffect);

        m_buttonParticleEffect.transform.parent = startButton.transform;
        m_buttonParticleEffect.transform.localPosition = Vector3.zero;
        m_buttonParticleEffect.transform.localScale = Vector3.one;
        // Placed 100 depth units above the button's sprite so it draws over the button.
        m_buttonParticleEffect.depth = startButton.GetComponentInChildren<UISprite>().depth + 100;
    }

    private void SetDungenInfoData()
    {
        DayOfWeekInfo[] infos = DayOfWeekTable.GetInfo(m_selectedDungeonLevel);

        for (int i = 0; i < infos.Length; i++)
        {
            // Only the first info per day is kept; later rows for the same day are skipped.
            if (!m_dungeonInfos.ContainsKey(infos[i].Day))
            {
                m_dungeonInfos.Add(infos[i].Day, infos[i]);
            }
        }
    }

    private void SetActiveTabbuttons(params int[] canPlayButtonIndices)
    {
        IList<TabButton> tabButtons = tabContainer.tabbuttons;
        for (int i = 0; i < canPlayButtonIndices.Length; i++)
        {
            // Only turns sprites on; tabs left inactive by the prefab stay off.
            tabButtons[canPlayButtonIndices[i]].sprite.gameObject.SetActive(true);
        }
    }

    private void OnTabSelected(int tabIndex)
    {
        SetDetailData(tabIndex);
    }

    private void SetDetailData(int tabIndex)
    {
        WeekdayType type = TabIndexToDayType(tabIndex);
        // The clear list is refreshed on every tab change, so unlock checks see the latest clears.
        DayOfWeekInfo info = m_dungeonInfos[type];

        m_clearInfos.Clear();
        m_clearInfos.AddRange(Engine.Instance.MapClearInfos);

        // Only a stored null value stops here; a day with no entry is caught by the dictionary
        // lookup above, not by this check.
        if (info == null)
        {
            return;
        }

        rewardIconSprite.SetTextureName(info.RewardIcon);
        rewardDesc.text = info.RewardDesc;

        MapTable.MapInfo mapInfo = MapTable.Get(new MapID(info.MapId));

        dungeonTitleLabel.text = info.MapName;
        possibleDayLabel.text = info.PossibleDay;
        dungeonDescLabel.text = info.MapDesc;
        dungeonDisplayTexture.SetTextureName(UIUnitConverter.GetDayDungeonMapTextureString(type));
        stageBlessSelector.Setup(new StageBlessKey(mapInfo.CombatType, mapInfo.BlessCondition), null, false);

        m_selectedMapId = new MapID(info.MapId);

        SetRecommendData(mapInfo);

        // Enabled only when the previous map is cleared, tickets remain and the selected tab is
        // playable today.
        startButton.isEnabled = IsUnlock(info.MapId) && StartButtonEnableStateChecker();
        // The button effect shows exactly when the button is enabled.
        m_buttonParticleEffect.gameObject.SetActive(startButton.isEnabled);
    }

    private bool IsUnlock(int mapid)
    {
        MapTable.MapInfo selectMapInfo = MapTable.Get(new MapID(mapid));
        if (selectMapInfo == null)
        {
            return false;
        }

        // Same rule as in DayChoiceDialog: unlocked when the previous map is in the clear list.
        return (m_clearInfos.Find(x => x.MapID == new MapID(selectMapInfo.PreviousMap)) != null);
    }

    private void SetRecommendData(MapTable.MapInfo info)
    {
        string recommendOffence = CheakColorString(Engine.Instance.Player.Stat.TotalOffence.Int, info.RecommendInfo.RecommendOffence);
        string recommendDeffence = CheakColorString(Engine.Instance.Player.Stat.TotalDefence.Int, info.RecommendInfo.RecommendDeffence);

        // Each colour prefix from CheakColorString is followed by the value and closed by "[-]",
        // so only the number is coloured.
        recommandValueLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DayDungeonRecommendValue, recommendOffence + info.RecommendInfo.RecommendOffence + "[-]", recommendDeffence + info.RecommendInfo.RecommendDeffence + "[-]");
    }

    private bool StartButtonEnableStateChecker()
    {
        // No tickets disables the button on every tab.
        if (m_remainTicketCount <= 0)
        {
            return false;
        }

        int selectedIndex = tabContainer.selectedTabbuttonIndex;

        int dayTypeToInt = DayTypeToInt(m_dayType);
        if (dayTypeToInt < 5)
        {
            // Example: Sunday maps to 6, so selected tabs 2, 3 and 4 return true.
            return dayTypeToInt == selectedIndex;
        }
        else if(dayTypeToInt == 5)
        {
            return selectedIndex == 0 || selectedIndex == 1;
        }
        else
        {
            return selectedIndex == 2 || selectedIndex == 3 || selectedIndex == 4;
        }
    }

    private int DayTypeToInt(WeekdayType day)
    {
        switch (day)
        {
            case WeekdayType.Monday:
                return 0;
            case WeekdayType.Tuesday:
                return 1;
            case WeekdayType.Wednesday:
                return 2;
            case WeekdayType.Thursday:
                return 3;
            case WeekdayType.Friday:
                return 4;
            case WeekdayType.Saturday:
                return 5;
            case WeekdayType.Sunday:
                return 6;
            // Day types outside Monday to Sunday, such as Everyday, count as Monday's tab.
            default:
                return 0;
        }
    }

    private WeekdayType TabIndexToDayType(int index)
    {
        switch (index)
        {
            case 0:
                return WeekdayType.Monday;
            case 1:
                return WeekdayType.Tuesday;
            case 2:
                return WeekdayType.Wednesday;
            case 3:
                return WeekdayType.Thursday;
            case 4:
                return WeekdayType.Friday;
            // Only five tabs exist; any other index falls back to the dialog's own day type.
            default:
                return m_dayType;
        }
    }

    public void OnClickButton(UIButton uiButton)
    {
        if (uiButton == startButton)
        {
            // Set before the screen block begins, so ESC handling from DialogComponent is ignored
            // from this point.
            IgnoreESCEvent = true;
            // StartStage is passed as the callback rather than called here.
            Engine.Instance.UIContainer.BlockScreen(false, 0.8f, null, StartStage);
        }
        else if (uiButton == helpButton)
        {
            Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_challenge, SubHelpType.Help_challenge_4);
        }
        else if (uiButton == rewardListButton)
        {
            CreateRewardListDialog();
        }
    }

    private void StartStage()
    {
        MapTable.MapInfo info = MapTable.Get(m_selectedMapId);
 
        // A player below the map's required level only sees a notice and nothing starts.
        if (info.RequireLevel > Engine.Instance.PlayerInfo.Level.RawValue)
        {
            UIContainer container = Engine.Instance.UIContainer;
            container.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.NotEnoughLevel));
            return;
        }

        // The four flags are the bless selector's slots 0 to 3, sent with the chosen map and no
        // combat ticket.
        startActionEvent(stageBlessSelector.IsSelected(0), stageBlessSelector.IsSelected(1), stageBlessSelector.IsSelected(2), stageBlessSelector.IsSelected(3), m_selectedMapId, CombatTicketType.None);
    }

    private void DestroyDialog()
    {
        fadeOutEffect();
    }

    private void CreateRewardListDialog()
    {
        int tabIndex = tabContainer.selectedTabbuttonIndex;
        // The reward list follows the selected tab, not the current day.
        WeekdayType type = TabIndexToDayType(tabIndex);

        Engine.Instance.UIContainer.CreateDayRewardPopupDialog(type);
    }

    // 요일던젼에서 사용하는 색이살짝 달라서.. 만들었음.
    public string CheakColorString(int value, int value1)
    {
          // Returns only an opening colour tag for the caller to fill and close; one colour when
          // value is at least value1, the other when it is lower, e.g. 900 against 1000 picks the
          // second.
          string Color = "[2CCA3AFF]";
          if (value < value1)
             Color = "[FF0000]";

          return Color;
    }
}
