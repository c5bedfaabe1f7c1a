/*
 * A world-map dialog that shows one map category at one map level as a set of cloned dungeon
 * renderers, lets the player step between neighbouring categories, and shows the star-reward and
 * quest-book status for that category. Start builds the clear-level dictionary and the unlock set
 * from Engine.Instance.MapClearInfos and groups map infos per category with GetMapTableData. It
 * then calls setWorldMapNumber, the central refresh, which re-reads the shared static
 * WorldMapCategorySelector.NowShowType. The arrow buttons and the level toggle write their choice
 * into WorldMapCategorySelector first and then call setWorldMapNumber again. While the component
 * is enabled, mission updates refresh the star-reward panel and the quest badge.
 */
using System.Collections.Generic;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Engine;
using Assets.Script.Common;

using Assets.Script.Common;

public class WorldMapDialog : DialogComponent
{
    /// <summary>
    /// The display type now shown. GetMapTableData runs in Start before setWorldMapNumber assigns
    /// this, so the value it holds at that point decides which map types are grouped.
    /// </summary>
    public WorldMapDisplayType WorldMapCategoryType{get;set;}
    public const int				m_categoryTotalClearCount = 30;

	public UILabel					m_earnedStarStatusTitleLabel;
	public UILabel					m_earnedStarStatusLabel;
	public UILabel					m_starRewardsButtonLabel;

	public UILabel					m_normalStageLabel;
	public UILabel					m_bossStageLabel;
    public UILabel                  m_raidStageLabel;

	public UILabel					m_questButtonLabel;

	public UIButton					m_starRewardsInfoBtn;
	public UIButton					m_starRewardsButton;
    public GameObject               m_starRewardsButtonEffect;
	public UILabel					m_starRewardsButtonCompletedLabel;
	public UISprite					m_starRewardsIconContainer;
	public UITextureLoaderFromAssetBundle	m_starRewardsIconSprite;
	public UILabel					m_starRewardsTitleLabel;
	public UILabel					m_starRewardsValueLabel;

	public UIButton					m_questButton;
	public GameObject				m_questButtonBadge;
	public GameObject				m_questCompleteObject;
	public UILabel					m_questCompleteLabel;

	public UIButton					m_leftButton;
	public UIButton					m_rightButton;

    /// <summary>
    /// Prefab for the level toggle. CheckMapLevelToggleMake clones it into m_worldMapLevelChoice
    /// only when the category has at least one level.
    /// </summary>
    [SerializeField]
	private WorldmapLevelSelectToggle         m_worldmapLevelChoiceTogglePrefab;
	/// <summary>
	/// Created lazily by CheckMapLevelToggleMake. When it is null, the toggle steps are skipped and
	/// the stored MapLevel is used instead.
	/// </summary>
	private WorldmapLevelSelectToggle         m_worldMapLevelChoice;
    /// <summary>
    /// Local position given to the cloned level toggle.
    /// </summary>
    [SerializeField]
    private Vector3                 m_levelChoicePrefabPosition;


	public UILabel					m_shopButtonLabel;
	public UILabel					m_inventoryButtonLabel;
	public UILabel					m_skillButtonLabel;
    public UILabel                  m_skillCountLabel;
    public GameObject               m_skillCountIcon;
	public UIButton					m_shopButton;
	public UIButton					m_inventoryButton;
	public UIButton					m_skillButton;
    public UIButton                 m_worldMapButton;

	public GameObject				m_inventoryNewBadge;
	public GameObject				m_skillNewBadge;

	public GameObject				_ModalButtonBG;
	/// <summary>
	/// Prefab cloned once per map by setDungeonData.
	/// </summary>
	public WorldMapDungeonRenderer	_WorldMapRenderer;
	public EliteBossLevelChoiceDialog _eliteBossLevelChoiceDialog;

	public UIProgressBar			m_starRewardsClearProgress;

	public UILabel[]				m_starRewardsStepLabels;
	public Color					m_starRewardsLabelTextColor;

	public UITextureLoaderFromAssetBundle m_worldmapBackgroundTexture;

	/// <summary>
	/// Callbacks assigned by the owner. ShowStarRewardsDialogDelegate, ShowQuestDialog and
	/// OnCreateInventory are called directly by their buttons, so they must be set before those
	/// buttons can be clicked.
	/// </summary>
	public System.Action			OnInfinityTowerAction;
	public System.Action<MapID>		OnSpecialModeButtonAction;
	public System.Action			OnAbyssDungeonAction;
	public System.Action			OnRankingPVPAction;
	public System.Action<bool>		ShowSystemDialog;
	public System.Action<int>		ShowShopDialog;
	public System.Action<int,int,int>          ShowQuestDialog;
	public System.Action<System.Action>		OnCreateInventory;
	public System.Action<MapInfoKey>	ShowStarRewardsDialogDelegate;

	/// <summary>
	/// Cloned once in Awake into m_topGoodsBar.
	/// </summary>
	public TopGoodsBar				m_topGoodsBarPrefeb;

    /// <summary>
    /// Renderers for the maps now on screen. refreshDungeonRenderers disposes them and sets this
    /// field to null, and setDungeonData assigns a new list right after that.
    /// </summary>
    public List<WorldMapDungeonRenderer> DungeonRendererArray = new List<WorldMapDungeonRenderer>();
    /// <summary>
    /// Map infos per category key, rebuilt by GetMapTableData. GetMapRendererDataArray indexes it
    /// directly, so a key missing here throws KeyNotFoundException.
    /// </summary>
    public Dictionary<MapInfoKey,List<MapTable.MapInfo>> WorldMapDungeonRendererDataArrays = new Dictionary<MapInfoKey,List<MapTable.MapInfo>>();
    /// <summary>
    /// Built in Start from Engine.Instance.MapClearInfos. Dictionary.Add throws if the same MapID
    /// appears twice in that array.
    /// </summary>
    public Dictionary<MapID,ServerLibrary.Packets.MapClearLevel> m_worldMapClearInfos;  //MapID에대한 클리어 된 정보
    /// <summary>
    /// Works as a set: MapEnabledChecker tests only whether a key is present. Each value is true.
    /// </summary>
    public Dictionary<MapID,bool> m_mapUnLockList = new Dictionary<MapID,bool>();
    /// <summary>
    /// Snapshot of the selector state. It is refreshed at the start of every setWorldMapNumber
    /// call.
    /// </summary>
    private WorldMapCategorySelector.WorldMapData m_worldmapData;
    /// <summary>
    /// Every category key from MapTable, filled in Start before GetMapTableData walks it.
    /// </summary>
    private MapInfoKey[] mapCategoryIndices;
    /// <summary>
    /// Category index shown last. The arrows step from it and InvalidateQuestButton reads quest
    /// books for it.
    /// </summary>
    private int nowMapIndex;
    private TopGoodsBar m_topGoodsBar;

    /// <summary>
    /// Lowest category setWorldMapNumber will show. A smaller index is redirected to this category
    /// at limitMapLevel.
    /// </summary>
    public int limitMapIndex = 3001;
    public int limitMapLevel = 1;

    /// <summary>
    /// Mission claimed by the star-rewards button. InvalidateStarRewardsInfo resets its ID to
    /// Invalid on every pass and sets it only for a mission in QuestState 1.
    /// </summary>
    private MissionInfoKey m_starRewardsRequestMissionInfoKey = new MissionInfoKey(){MissionType = ServerLibrary.Packets.MissionType.MISSION_TYPE_STORY_MODE, ID = MissionTableID.Invalid};

    /// <summary>
    /// If this map appears in the clear infos, ShowEliteRaidLevelWarnningDialog shows no notice.
    /// </summary>
    private MapID EliteStage3Start = new MapID(121);

    /// <summary>
    /// Looks up the story-mode condition for the category. A condition Value of 0 yields an empty
    /// array; otherwise the synced missions for the condition's Key are returned.
    /// </summary>
    private static MissionStoryModeInfo[] GetSyncedMissionStoryModeInfos(MapInfoKey worldMapCategory)
    {
        var missionCondition = MissionTable.GetStoryModeConditionInfo(worldMapCategory.Category);
        if (missionCondition.Value == 0)
        {
            return new MissionStoryModeInfo[0];
        }

        var storyInfos = MissionTable.GetSyncedMissionStoryModes(missionCondition.Key);

        return storyInfos;
    }

    protected override void Awake()
	{
		base.Awake();

		if (m_topGoodsBar == null)
		{
			// Created only once; later Awake calls reuse the existing bar. Its close action fades
			// this dialog out, and its shop action goes through CreateShopDialog.
			m_topGoodsBar = Instantiate(m_topGoodsBarPrefeb) as TopGoodsBar;
			m_topGoodsBar.transform.parent = transform;
			m_topGoodsBar.transform.localScale = Vector3.one;
			m_topGoodsBar.SetData(string.Empty,OnCloseEvent,CreateShopDialog,null, TopGoodsBarType.NormalType);
		}

        // A local formula value of 0 hides the world-map choice button for the whole life of the
        // dialog.
        if (LocalFormulaTable.Get(LocalFormulaDataTitle.UIControl_Subjugation_WorldMapButton).Value == 0)
        {
            m_worldMapButton.gameObject.SetActive(false);
        }

	}

	protected override void OnEnable()
	{
		base.OnEnable();

		// Subscribed on enable and removed in OnDisable, so mission updates reach this dialog only
		// while it is active.
		MissionTable.OnMissionsUpdated += InvalidateStarRewardsInfo;
		MissionTable.OnMissionsUpdated += InvalidateQuestButton;
	}

	protected override void OnDisable()
	{
		MissionTable.OnMissionsUpdated -= InvalidateQuestButton;
		MissionTable.OnMissionsUpdated -= InvalidateStarRewardsInfo;

		base.OnDisable();
	}

	/// <summary>
	/// Polls every frame. The skill label is rewritten only while CurrentSP is above zero and its
	/// icon is visible.
	/// </summary>
	void Update ()
	{
		SetNewInventoryMark();
		m_skillCountIcon.SetActive(Assets.Script.Engine.Engine.Instance.InventoryManager.CurrentSP > 0);
		if (m_skillCountIcon.activeSelf)
        {
			m_skillCountLabel.text = Assets.Script.Engine.Engine.Instance.InventoryManager.CurrentSP.ToString();
        }
	}

    /// <summary>
    /// Central refresh for one category index. It runs the limit redirect and rebuilds the level
    /// toggle, title, arrows, renderers, background, quest button and star rewards. Start,
    /// moveWorldMap and LevelChangeFunction call it after updating WorldMapCategorySelector.
    /// </summary>
    public void setWorldMapNumber(int index)
    {
        WorldMapCategoryType = WorldMapCategorySelector.NowShowType.MapDisplayType;
        m_worldmapData = WorldMapCategorySelector.NowShowType;
        // The requested index replaces the stored category before the limit check below.
        m_worldmapData.MapInfoKey.Category = index;

        // Example: index 2001 with limitMapIndex 3001 sets NormalStage1, category 3001 and level 1
        // on the shared selector, so index becomes 3001.
        if (m_worldmapData.MapInfoKey.Category < limitMapIndex)
        {
            WorldMapCategorySelector.NowShowType.MapDisplayType = WorldMapDisplayType.NormalStage1;
            WorldMapCategorySelector.NowShowType.MapInfoKey.Category = limitMapIndex;
            WorldMapCategorySelector.NowShowType.MapInfoKey.MapLevel = limitMapLevel;
            m_worldmapData = WorldMapCategorySelector.NowShowType;
            index = WorldMapCategorySelector.NowShowType.MapInfoKey.Category;
        }

        // May create m_worldMapLevelChoice, which the next steps configure.
        CheckMapLevelToggleMake();

        var getArray = new List<MapTable.MapInfo>();
        var nowlevelIndex = m_worldmapData.MapInfoKey.MapLevel;

		if(m_worldMapLevelChoice != null)
        {
			m_worldMapLevelChoice.isWorldMapChoiceDialog = false;
			// Placed five depths above this panel's depth. A level picked here calls
			// LevelChangeFunction.
			m_worldMapLevelChoice.SetData( GetComponent<UIPanel>().depth + 5, 
                        m_worldmapData.CategoryLevelLimit, LevelChangeFunction);
        }
		if(m_topGoodsBar != null)
        {
			m_topGoodsBar.SetData(UIUnitConverter.GetMapCategoryName(index,WorldMapCategoryType));
        }
        
		// The left arrow hides at the level's first index and the right arrow at its last. Both
		// StartIndex and EndIndex are indexed by MapLevel.
		if (index == m_worldmapData.StartIndex[nowlevelIndex])
        {
			m_leftButton.gameObject.SetActive(false);
        }
        else
        {
			m_leftButton.gameObject.SetActive(true);
        }
        
		if (index == m_worldmapData.EndIndex[nowlevelIndex])
        {
			m_rightButton.gameObject.SetActive(false);
        }
        else
        {
			m_rightButton.gameObject.SetActive(true);
        }

		// Throws if this key was not stored by GetMapTableData.
		getArray = GetMapRendererDataArray(m_worldmapData.MapInfoKey);
		setDungeonData(getArray.ToArray(), index);

		if(m_worldMapLevelChoice != null)
		{
			m_worldMapLevelChoice.SelectedToggleIndex = nowlevelIndex;
		}

		nowMapIndex=index;

        // The background array is indexed from the level's start. With StartIndex 3001 and index
        // 3003, element 2 is used.
        string mapBackgroundImagPath = Assets.Script.Engine.Engine.Instance.DataManager.WorldmapDatas.GetMapBackgroundArray(WorldMapCategoryType)[index - m_worldmapData.StartIndex[m_worldmapData.MapInfoKey.MapLevel]];

        if (WorldMapCategoryType == WorldMapDisplayType.NormalStage1 || WorldMapCategoryType == WorldMapDisplayType.NormalStage2)
		{
			m_worldmapBackgroundTexture.SetTextureName(mapBackgroundImagPath);
            // The limit category always enables the quest button. Other categories enable it only
            // up to the level's ClearIndex; for example, ClearIndex 3004 enables 3004 but not
            // 3005.
            if (index == limitMapIndex)
            {
                m_questButton.isEnabled = true;
            }
            else
            {
                m_questButton.isEnabled = (index <= WorldMapCategorySelector.NowShowType.ClearIndex[m_worldmapData.MapInfoKey.MapLevel]);
            }
			var displayCategory = WorldMapCategorySelector.CategoryToDisplayInt(m_worldmapData.MapInfoKey.Category);
			// The label uses the display number from CategoryToDisplayInt, not the raw category
			// index.
			m_questButtonLabel.text = displayCategory.ToString() + UIStringDatas.GetStringData(UIStringDatas.StringData.QuestNumber);

			InvalidateQuestButton();
		}
		else
		{
			// Display types other than the two normal stages skip quest handling and may show the
			// elite level notice instead.
			ShowEliteRaidLevelWarnningDialog(index);
			m_worldmapBackgroundTexture.SetTextureName(mapBackgroundImagPath);
		}

		// Written again because the limit redirect above may have changed index.
		m_worldmapData.MapInfoKey.Category = index;

        InvalidateStarRewardsInfo();
    }

    private int CheckDisplayName(WorldMapCategorySelector.WorldMapData data)
    {

        var displayCategory = -1;
        if (data.MapInfoKey.MapLevel > 0)
            displayCategory = (data.MapInfoKey.Category - data.StartIndex[data.MapInfoKey.MapLevel] + 1);
        else
            displayCategory = data.MapInfoKey.Category;

        return displayCategory;
    }

    /// <summary>
    /// Creates the toggle the first time a category has CategoryLevelLimit of at least 1 and keeps
    /// it while that holds. Otherwise it disposes the toggle. Nothing happens when no prefab is
    /// set.
    /// </summary>
    private void CheckMapLevelToggleMake()
    {
        if (m_worldmapLevelChoiceTogglePrefab == null)
        {
            return;
        }

        if (m_worldMapLevelChoice == null && m_worldmapData.CategoryLevelLimit >= 1)
        {
			m_worldMapLevelChoice = Instantiate(m_worldmapLevelChoiceTogglePrefab) as WorldmapLevelSelectToggle;
            m_worldMapLevelChoice.transform.parent = transform;
            m_worldMapLevelChoice.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
            m_worldMapLevelChoice.transform.localPosition = m_levelChoicePrefabPosition;
        }

        if (m_worldmapData.CategoryLevelLimit >= 1)
        {
            return;
        }

		if(m_worldMapLevelChoice != null)
        {
			m_worldMapLevelChoice.Dispose();
        }
    }

    /// <summary>
    /// Acts only for index 1003. A notice is shown each time that category is displayed, unless the
    /// player is at maximum class level, has reached maximum guardian level, or has cleared
    /// EliteStage3Start.
    /// </summary>
    private void ShowEliteRaidLevelWarnningDialog(int value)
    {
		if(value != 1003)
        {
            return;
        }
		if(Engine.Instance.Player.Stat.Level.RawValue == FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value ||
			Engine.Instance.Player.Stat.Level.GuardianValue >= FormulaTable.Get(FormulaDataTitle.Max_Class_GuardianLevel).Value)
        {
			return;
        }
        for (int i = 0; i < Engine.Instance.MapClearInfos.Length; i++)
        {
            if (Engine.Instance.MapClearInfos[i].MapID == EliteStage3Start)
                return;
        }

		Engine.Instance.UIContainer.CreateNoticeDialog(NoticeDialog.BUTTONTYPE.CONFIRM,
                UIStringDatas.GetString(UIStringDatas.StringData.Notice),
				UIStringDatas.GetString(UIStringDatas.StringData.Confirm),
				UIStringDatas.GetString(UIStringDatas.StringData.ElitestageChapterStart17),
                null);
    }

    /// <summary>
    /// An unset ShowQuestDialog returns early and leaves both objects as they were.
    /// </summary>
    private void InvalidateQuestButton()
    {
        if (ShowQuestDialog == null)
        {
            return;
        }

        // The badge turns on if any quest is MISSION_CLEAR. The complete marker shows only if
        // every quest is MISSION_END. An empty list leaves the badge off and the complete marker
        // on.
        bool invalid = false;
        bool complete = true;

        MissionQuestBookInfo[] questBookInfos = MissionTable.GetMissionQuestBookInfos(nowMapIndex);
        for (int i = 0; i < questBookInfos.Length; ++i)
        {
            if (questBookInfos[i].QuestState == (int)MissionState.MISSION_CLEAR)
            {
                invalid = true;
            }

            if (questBookInfos[i].QuestState != (int)MissionState.MISSION_END)
            {
                complete = false;
            }
        }

        m_questButtonBadge.SetActive(invalid);
        m_questCompleteObject.SetActive(complete);
    }

    /// <summary>
    /// Fills the star-reward panel from the story-mode missions of the selector's current category.
    /// The first mission whose QuestState is 0 or 1 is the one shown.
    /// </summary>
    private void InvalidateStarRewardsInfo()
    {
        var missionCategory = WorldMapCategorySelector.NowShowType.MapInfoKey;
        MissionStoryModeInfo[] missionStoryMdoeInfos = GetSyncedMissionStoryModeInfos(missionCategory);
        if (missionStoryMdoeInfos.Length == 0)
        {
            Debug.LogWarning("No missions in category: " + missionCategory);
        }

        var maxCondition = 0;
        // Default used when no mission has state 0 or 1: the last mission is shown dimmed and the
        // completed label replaces the button.
        var lastMissionIndex = missionStoryMdoeInfos.Length - 1;
        var completedMissionFound = false;
        m_starRewardsRequestMissionInfoKey.ID = MissionTableID.Invalid;
        // m_starRewardsStepLabels needs at least one entry per mission, since it is indexed by i.
        for (var i = 0; i < missionStoryMdoeInfos.Length; ++i)
        {
            // maxCondition ends as the largest condition and becomes the progress denominator.
            maxCondition = Mathf.Max(maxCondition, missionStoryMdoeInfos[i].Condition);
            m_starRewardsStepLabels[i].alpha = 1f;
            m_starRewardsStepLabels[i].text = missionStoryMdoeInfos[i].Condition.ToString();

            // After the mission to show is found, later steps stay at full alpha and only update
            // their text and maxCondition.
            if (completedMissionFound)
            {
                continue;
            }

            // Example with states 2, 1, 0: step 0 is dimmed, step 1 is chosen and becomes the
            // request key, and step 2 stays bright.
            if (missionStoryMdoeInfos[i].QuestState == 0)
            {
                lastMissionIndex = i;
                completedMissionFound = true;
            }
            else if (missionStoryMdoeInfos[i].QuestState == 1)
            {
                lastMissionIndex = i;
                completedMissionFound = true;

                m_starRewardsRequestMissionInfoKey = missionStoryMdoeInfos[i].GenerateMissionInfoKey();
            }
            else
            {
                m_starRewardsStepLabels[i].alpha = 0.5f;
            }
               
        }

        // For an empty list this lifts -1 to 0, but the empty case then returns before any
        // indexing.
        lastMissionIndex = Mathf.Clamp(lastMissionIndex, 0, missionStoryMdoeInfos.Length - 1);
        if (missionStoryMdoeInfos.Length == 0)
        {
            return;
        }

        m_starRewardsIconSprite.SetTextureName(UIUnitConverter.GetSpriteNameByMissionRewardInfo(missionStoryMdoeInfos[lastMissionIndex].Reward_Type, missionStoryMdoeInfos[lastMissionIndex].Reward));


        m_starRewardsTitleLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.StarRewardsFormat), missionStoryMdoeInfos[lastMissionIndex].Condition);

        m_starRewardsIconContainer.alpha = completedMissionFound? 1f : 0.5f;


      // A package reward shows its StackCount, or x1 when that is not positive. A missing package
      // returns here and leaves the value, title status, progress and button unchanged.
      if (missionStoryMdoeInfos[lastMissionIndex].Reward_Type == RewardType.PackageItem)
        {
            PackageItemInfo item = PackageItemTable.Get(missionStoryMdoeInfos[lastMissionIndex].Reward);
            PackageItemInfo lastItem = PackageItemTable.Get(missionStoryMdoeInfos[lastMissionIndex].Reward);

            if (lastItem == null) return;


            int lastCount = lastItem.StackCount;
            int count = (item != null && lastCount > 0) ? lastCount : 1;
            m_starRewardsValueLabel.text = "x" + count;
        }
        else
        {
        // Other reward types show the Reward amount in currency format.
        m_starRewardsValueLabel.text = Util.GetCurrencyFormat(missionStoryMdoeInfos[lastMissionIndex].Reward);
        }

		WorldMapCategoryType = WorldMapCategorySelector.NowShowType.MapDisplayType;

		var categoryName = (WorldMapCategoryType == WorldMapDisplayType.NormalStage1 || WorldMapCategoryType == WorldMapDisplayType.NormalStage2)? 
			WorldMapCategorySelector.CategoryToDisplayInt(missionCategory.Category).ToString() : UIUnitConverter.GetMapCategorySimpleName(missionCategory,WorldMapCategoryType);
        m_earnedStarStatusTitleLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.EarnedStarTitleFormat), categoryName);

        // Number of map clear levels earned across the category, compared against maxCondition.
        var clearcount = Engine.Instance.GetMapClearLevelInCategory(MapTable.GetInCategory(missionCategory));

        m_earnedStarStatusLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.AcquisitionOfMedal), clearcount, maxCondition, Util.ColorToStirng(m_starRewardsLabelTextColor));

        // Example: 12 cleared of maxCondition 30 gives 0.4. A maxCondition of 0 shows a full bar.
        m_starRewardsClearProgress.value = maxCondition == 0? 1f : (float)clearcount / (float)maxCondition;

        // The claim button shows only when a mission in state 0 or 1 was found. It is enabled,
        // with its effect, only when a state-1 key was captured.
        m_starRewardsButton.gameObject.SetActive(completedMissionFound);
        m_starRewardsButtonCompletedLabel.gameObject.SetActive(!completedMissionFound);
        if (m_starRewardsButton.gameObject.activeSelf)
        {
            if (m_starRewardsRequestMissionInfoKey.ID == MissionTableID.Invalid)
            {
                m_starRewardsButton.isEnabled = false;
                m_starRewardsButtonEffect.SetActive(false);
            }
            else
            {
                m_starRewardsButton.isEnabled = true;
                m_starRewardsButtonEffect.SetActive(true);
            }
        }
        m_starRewardsButtonLabel.gameObject.SetActive(completedMissionFound);
    }
    /// <summary>
    /// Sets the static labels, builds the clear levels and unlock set, groups maps per category,
    /// fits the stored category into the level's range and shows it. At most one expiry notice
    /// follows, checked in the order equipment, socket, sealed-book socket.
    /// </summary>
    protected override void Start()
    {
		base.Start();

		m_starRewardsButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RequestEarenedStarRewardBtn);
		m_starRewardsButtonCompletedLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CompletedAllStarRewards);

		m_normalStageLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NormalStage);
		m_bossStageLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.BossStage);
        m_raidStageLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RaidStage);

		m_shopButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Shop);
		m_inventoryButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Bag);
		m_questCompleteLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.QuestBookComplete);

        m_worldmapData = WorldMapCategorySelector.NowShowType;
        var showIndex= m_worldmapData.MapInfoKey.Category;
		mapCategoryIndices = MapTable.GetAllCategoryIndices();

        var clearInfos = Engine.Instance.MapClearInfos;
        m_worldMapClearInfos = new Dictionary<MapID,ServerLibrary.Packets.MapClearLevel>();

        for(int i = 0 ; i < clearInfos.Length ; i++)
        {
            m_worldMapClearInfos.Add(clearInfos[i].MapID, clearInfos[i].Level);
            MapTable.MapInfo checkMapInfo = MapTable.Get(clearInfos[i].MapID);
            // Each cleared ID needs a MapTable entry, because its NextUnLockMapIds is read
            // directly.
            MapID[] nextUnLockMapIds = checkMapInfo.NextUnLockMapIds;

            if(nextUnLockMapIds.Length > 0)
            {
                for (int j = 0 ; j < nextUnLockMapIds.Length; j++)
                {
                    bool checkContains;
                    // A map unlocked by several cleared maps is added only once.
                    if(!m_mapUnLockList.TryGetValue(nextUnLockMapIds[j] , out checkContains))
                    m_mapUnLockList.Add(nextUnLockMapIds[j] , true);
                }
            }
        }

        GetMapTableData();
        var levelIndex = m_worldmapData.MapInfoKey.MapLevel;
        // An index past the level's last category is pulled back to EndIndex.
        if(showIndex > m_worldmapData.EndIndex[levelIndex])
        {
            showIndex = m_worldmapData.EndIndex[levelIndex];
        }
        if(showIndex < m_worldmapData.StartIndex[levelIndex])
        {
            showIndex = m_worldmapData.MapInfoKey.Category;
        }
        setWorldMapNumber(showIndex);

        var inspectionStr = UIStringDatas.GetStringData(UIStringDatas.StringData.System);
        var confirmStr = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);

        if (Engine.Instance.InventoryManager.IsExistExpiredEquipItems())
        {
            var noticemsg = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUPWarning);
            Engine.Instance.UIContainer.CreateNoticeDialog(NoticeDialog.BUTTONTYPE.NONE,
                inspectionStr,
                confirmStr,
                noticemsg,
                OnOpenInventoryDialog);
        }
        else if(Engine.Instance.InventoryManager.IsExistExpiredSocket())
        {
            var noticemsg = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUPWarning01);
            Engine.Instance.UIContainer.CreateNoticeDialog(NoticeDialog.BUTTONTYPE.NONE,
                inspectionStr,
                confirmStr,
                noticemsg,
                OnOpenInventoryDialog);
        }
        else if(Engine.Instance.InventoryManager.IsExistExpiredSealedBookSocket())
        {
            var noticemsg = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUPWarning02);
            Engine.Instance.UIContainer.CreateNoticeDialog(NoticeDialog.BUTTONTYPE.NONE,
                inspectionStr,
                confirmStr,
                noticemsg,
                OnOpenSocketBookDialog);
        }
    }

    /// <summary>
    /// Expired items are unequipped first. This dialog is destroyed and the inventory opened only
    /// when the HUD scene is a VillageHUDScene; otherwise the dialog stays.
    /// </summary>
    void OnOpenInventoryDialog()
    {
        Engine.Instance.InventoryManager.OnUnEquipExpriedItems();
        var tempObject = Engine.Instance.UIContainer.HudScene as VillageHUDScene;
        if (tempObject != null)
        {
            tempObject.showInventoryDialog();
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Opens the sealed-book dialog and always destroys this dialog.
    /// </summary>
    void OnOpenSocketBookDialog()
    {
        Engine.Instance.UIContainer.CreateSealedBookDialog();
        Destroy(gameObject);
    }

    /// <summary>
    /// Rebuilds the per-category lists from the current display type. Add throws if
    /// GetAllCategoryIndices returns the same key twice.
    /// </summary>
    void GetMapTableData()
    {
        WorldMapDungeonRendererDataArrays.Clear();
        MapType[] m_containTypes;

        // Normal display types keep Normal, Mission, Boss and MidBoss maps; any other type keeps
        // only EliteNormal and EliteNormalBoss.
        var isNormalMode = (WorldMapCategoryType == WorldMapDisplayType.NormalStage1 || WorldMapCategoryType == WorldMapDisplayType.NormalStage2);
        if(isNormalMode)
        {
            m_containTypes = new MapType[]{ MapType.Normal,MapType.Mission,MapType.Boss,MapType.MidBoss };
        }
        else
        {
            m_containTypes = new MapType[]{ MapType.EliteNormal,MapType.EliteNormalBoss};
        }

		for(int i = 0; i < mapCategoryIndices.Length ; i++)
        {
            var getArray = MapTable.GetInCategory(mapCategoryIndices[i],m_containTypes);
            var getMapInfos = MapIDsToMapInfos(getArray);
            WorldMapDungeonRendererDataArrays.Add(mapCategoryIndices[i],getMapInfos);
        }
    }

    /// <summary>
    /// Converts IDs to map infos in the same order. Map 1001000 is dropped when the player's level
    /// IsGuardianLevel.
    /// </summary>
    List<MapTable.MapInfo> MapIDsToMapInfos(List<MapID> arguments)
    {
        var valuableArray = new List<MapTable.MapInfo>();
        for (int i = 0; i < arguments.Count; i++)
        {
            var info = MapTable.Get(arguments[i]);
            if (info.ID == new MapID(1001000) && Engine.Instance.PlayerInfo.Level.IsGuardianLevel()) continue;

            valuableArray.Add(info);
        }
        return valuableArray;
    }

	List<MapTable.MapInfo> GetMapRendererDataArray(MapInfoKey index)
    {
		var getarray = WorldMapDungeonRendererDataArrays[index];
		return getarray;
    }

    /// <summary>
    /// Passes a renderer click on to SelectWorldAction with that map's ID.
    /// </summary>
    void OnDungeonListButtonClick(MapID mapID)
    {
        var selectAction = Engine.Instance.ContentsLogicManager.Get<SelectWorldAction>();
        selectAction.OnSelect(mapID);
    }

    /// <summary>
    /// Disposes the previous renderers, then clones one renderer per map at that map's icon
    /// coordinates.
    /// </summary>
    public void setDungeonData(MapTable.MapInfo[] _arguments, int region)
    {
        refreshDungeonRenderers();
		DungeonRendererArray = new List<WorldMapDungeonRenderer>();
        
        for (int i = 0; i < _arguments.Length; ++i)
        {
			var setData = _arguments[i];
			var getWorldMap = Instantiate(_WorldMapRenderer) as WorldMapDungeonRenderer;
            var getmaplevel = GetMapLevel(setData.ID);
            getWorldMap.transform.parent = transform;
            getWorldMap.transform.localScale = Vector3.one;
            getWorldMap.transform.localPosition = new Vector3(setData.IconXPosition, setData.IconYPosition, 0f);
            // The first map is forced open only when region is 0. Otherwise MapEnabledChecker
            // decides, and GetMapLevel supplies the clear level.
            getWorldMap.setData(i, setData, ((i == 0 && region == 0) || MapEnabledChecker(setData.ID)), getmaplevel,OnDungeonListButtonClick);
            DungeonRendererArray.Add(getWorldMap);				
        }
    }

    /// <summary>
    /// 해당 id의 맵이 활성화 되어 있는지 체크 하는 기능
    /// </summary>
    bool MapEnabledChecker(MapID id)
    {
        // Three fixed IDs and any map whose PreviousMap is -1 are always open. Any other map is
        // open only if a cleared map lists it in NextUnLockMapIds.
        if(id == new MapID(2001010))
        {
            return true;
        }
        if(id == new MapID(1001000))
        {
            return true;
        }
        if(id == new MapID(1010))
        {
            return true;
        }
        if (MapTable.Get(id).PreviousMap == -1)
        {
            return true;
        }

        bool mapOpen;
        return m_mapUnLockList.TryGetValue(id , out mapOpen);
    }

    /// <summary>
    /// Returns MapClearLevel.Invalid for maps with no clear record. Start must have built
    /// m_worldMapClearInfos first.
    /// </summary>
    public MapClearLevel GetMapLevel(MapID mapID)
    {
        var clearLevel = MapClearLevel.Invalid;
        var checkContains = m_worldMapClearInfos.TryGetValue(mapID , out clearLevel);
        if (checkContains)
        {
            return clearLevel;
        }

        return MapClearLevel.Invalid;
    }

    /// <summary>
    /// An empty or null list returns early. Otherwise each renderer is disposed and the field is
    /// left null.
    /// </summary>
    void refreshDungeonRenderers()
    {
        if (DungeonRendererArray == null ||
            DungeonRendererArray.Count == 0)
        {
            return;
        }

		for(int i = 0 ; i < DungeonRendererArray.Count ; i++)
		{
			var setData = DungeonRendererArray[i];
			setData.Dispose();
		}
		DungeonRendererArray.Clear();
		
		DungeonRendererArray = null;
    }

    /// <summary>
    /// Dispatches by comparing the clicked object with each button. An arrow click returns after
    /// moving, so no later branch runs.
    /// </summary>
    public void OnButtonClick(GameObject target)
    {
        if (target == m_leftButton.gameObject)
        {
            moveWorldMap(true);
        }

        if (target == m_rightButton.gameObject)
        {
            moveWorldMap(false);
        }

        if (target == m_leftButton.gameObject || target == m_rightButton.gameObject)
        {
            return;
        }

        if (target == m_starRewardsButton.gameObject)
        {
            var missionRewardAction = Engine.Instance.ContentsLogicManager.Get<MissionRewardAction>();
            missionRewardAction.OnRequestToServer(m_starRewardsRequestMissionInfoKey.MissionType, m_starRewardsRequestMissionInfoKey.ID.RawValue);

            return;
        }

        if (target == m_starRewardsInfoBtn.gameObject)
        {
            ShowStarRewardsDialogDelegate(m_worldmapData.MapInfoKey);
            return;
        }

        if (target == m_questButton.gameObject)
        {
            ShowQuestDialog(2, 0, -1);
            return;
        }

        

        if (target == m_shopButton.gameObject)
        {
            CreateShopDialog(0);
            return;
        }

        if (target == m_inventoryButton.gameObject)
        {
            OnCreateInventory(null);
            return;
        }

        if (target == m_skillButton.gameObject)
        {
            Engine.Instance.UIContainer.CreateSkillDialog();
            return;
        }

        // Closes the level toggle, then opens the world-map choice dialog at the toggle's selected
        // level, or at the stored level when no toggle exists. A choice made there reaches
        // WorldMapChange.
        if (target == m_worldMapButton.gameObject)
        {
            if (m_worldMapLevelChoice != null)
            {
                m_worldMapLevelChoice.ForceCloseToggle();
            }
            var getLevelValue = m_worldMapLevelChoice != null ? m_worldMapLevelChoice.SelectedToggleIndex : WorldMapCategorySelector.NowShowType.MapInfoKey.MapLevel;
            Engine.Instance.UIContainer.CreateWorldMapChoiceDialog((int)WorldMapCategoryType, getLevelValue, ShowShopDialog, WorldMapChange);

            return;
        }
    }

    /// <summary>
    /// Passes the chosen index to ShowQuestDialog, with 0 and -1 as the other arguments. Nothing
    /// happens when that callback is unset.
    /// </summary>
    private void WorldMapChange(int index)
    {
        if (ShowQuestDialog != null)
        {
            ShowQuestDialog(index, 0, -1);
        }
    }

    /// <summary>
    /// true steps left and false steps right, clamped to the level's StartIndex and EndIndex.
    /// </summary>
    void moveWorldMap(bool value)
    {
        var move = nowMapIndex;
        var levelIndex = m_worldmapData.MapInfoKey.MapLevel;
        if(value)
        {
            move--;
            if(move < m_worldmapData.StartIndex[levelIndex])
            {
                move = m_worldmapData.StartIndex[levelIndex];
            }
        }
        else
        {
            move++;
            if(move >= m_worldmapData.EndIndex[levelIndex])
            {
                move = m_worldmapData.EndIndex[levelIndex];
            }
        }

        // Example: at 3001 with StartIndex 3001, a left step stays at 3001 and returns without any
        // refresh.
        if(move == nowMapIndex)
        {
            return;
        }

        nowMapIndex = move;
        // The shared selector is updated first, because setWorldMapNumber re-reads it.
        WorldMapCategorySelector.SetMapDisplayData(WorldMapCategoryType, nowMapIndex, m_worldmapData.MapInfoKey.MapLevel);
        setWorldMapNumber(nowMapIndex);
    }

    /// <summary>
    /// Null-safe forward to ShowShopDialog. It also serves as the top goods bar's shop action.
    /// </summary>
    public void CreateShopDialog(int value)
    {
        if (ShowShopDialog != null)
        {
            ShowShopDialog(value);
        }
    }

    void SetNewInventoryMark()
    {
        var isexist = Engine.Instance.InventoryManager.HasNewArrivalAllItems();
        m_inventoryNewBadge.SetActive(isexist);
    }

    /// <summary>
    /// Keeps the display type and category, writes the chosen level to the selector, and shows the
    /// same category again under that level.
    /// </summary>
    void LevelChangeFunction(int currentLevel)
    {
        //데이터를 따로 빼둡니다.
        var getprevData = WorldMapCategorySelector.NowShowType;

        WorldMapCategorySelector.SetMapDisplayData(getprevData.MapDisplayType, getprevData.MapInfoKey.Category, currentLevel);
        setWorldMapNumber(getprevData.MapInfoKey.Category);
    }

	/// <summary>
	/// Close action of the top goods bar. It calls fadeOutEffect with 0.
	/// </summary>
	private void OnCloseEvent()
	{
        fadeOutEffect(0f);
	}

	/// <summary>
	/// Calls Engine.CullingMask(true) before the base disposal runs.
	/// </summary>
	protected override void DisposeImplement()
	{
		Engine.CullingMask(true);
		base.DisposeImplement();
	}
}
