/*
 * Shows the quest book for one world-map category, with one row per mission, a category-wide
 * progress bar and a reward button. SetData clamps the requested category to the range for the
 * current level in WorldMapCategorySelector.NowShowType and loads that category's mission entries.
 * It then fills a fixed pool of QuestRenderer rows and the category total, and the chosen row
 * drives the NPC panel. The entry whose condition key is "Mission_Clear" becomes the category
 * total and gets no row. While enabled, the dialog listens to MissionTable.OnMissionsUpdated and
 * re-runs SetData for the stored category once data has been set. Row clicks either open a linked
 * dungeon through OnClickLinkDungeon or request a reward from MissionRewardAction.
 */
using ServerLibrary;
using ServerLibrary.Packets;
using System.Collections.Generic;
using System;
using UnityEngine;
using Assets.Script.Engine;
using Assets.Script.Common;

using Assets.Script.Common;

public class QuestDialog : DialogComponent
{
    public UILabel m_titleSubLabel;
    public UILabel m_subTitleLabel;
    public UILabel m_npcDescLabel;
    public UILabel m_npcNameLabel;
    public UILabel m_questWorldMapLabel;
    public UILabel m_categoryClearStateTitleLabel;
    public UILabel m_categoryClearStateLabel;
    public UITextureLoaderFromAssetBundle m_portraitIcon;
    public UIButton m_questMapButton;
    public UIButton m_recieveTotalRewardButton;
    public UIButton m_questionButton;
    public UITextureLoaderFromAssetBundle m_recieveTotalRewardButtonIcon;
    public UILabel m_recieveTotalRewardButtonValueLabel;
    public UILabel m_recieveTotalRewardButtonLabel;
    public UITextureLoaderFromAssetBundle m_upperBGTexture;

    public UISlider m_categoryQuestClearBar;

    public GameObject m_container;
    public QuestRenderer m_questListRenderer;
    public TopGoodsBar m_topGoodsBarPrefeb;

    public UIPanel m_scrollViewPanel;
    public UIGrid m_scrollViewGrid;

    public UIButton m_prevButton;
    public UIButton m_nextButton;

    UIScrollView m_scrollView;

    /// <summary>
    /// Row pool built once by CreateRenderer; row i always shows mission entry i of the current
    /// category.
    /// </summary>
    private List<QuestRenderer> m_renderers = new List<QuestRenderer>();
    /// <summary>
    /// Current category id, already clamped to the level's start and end range by SetData.
    /// </summary>
    private int infoID;

    public Action<MapID> OnClickLinkDungeon;

    /// <summary>
    /// Every mission entry of the current category, including the category-total entry.
    /// OnRendererClick indexes it by row.
    /// </summary>
    private MissionQuestBookInfo[] m_categoryDatas;
    /// <summary>
    /// The "Mission_Clear" entry found by CreateRenderer. SetTotalRendererDatas and the total
    /// reward button read it.
    /// </summary>
    private MissionQuestBookInfo m_totalClearInfo;
    /// <summary>
    /// Set by the first complete CreateRenderer. Until then OnMissionUpdated ignores updates, so no
    /// refresh runs before a category is known.
    /// </summary>
    private bool m_setData;

    private TopGoodsBar m_topGoodsBar;
    private UIContainer m_uiContainer;
    private VillageHUDScene m_villageHUDScene;

    /// <summary>
    /// Row to highlight; -1 means none chosen yet. SetData resets it only when the category
    /// changes, so a refresh of the same category keeps the selection.
    /// </summary>
    private int selectedRendererIndex = -1;
    /// <summary>
    /// Mission id to preselect on the next fill, or -1 for none. CreateRenderer sets it back to -1
    /// once it matches, so it selects only once.
    /// </summary>
    private int m_currentClearMissionId;

    /// <summary>
    /// The top goods bar is created once and reparented under m_container. Setting the parent keeps
    /// world scale, so local scale is reset to one.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if (m_topGoodsBar == null)
        {
            m_topGoodsBar = Instantiate(m_topGoodsBarPrefeb) as TopGoodsBar;
            m_topGoodsBar.transform.parent = m_container.transform;
            m_topGoodsBar.transform.localScale = Vector3.one;
        }
    }

    protected override void Start()
    {
        base.Start();
        m_questWorldMapLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.QuestWorldMap);        
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable means a hidden dialog gets no refreshes and
    /// repeated enables add no duplicate handlers.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        MissionTable.OnMissionsUpdated += OnMissionUpdated;
    }

    protected override void OnDisable()
    {
        MissionTable.OnMissionsUpdated -= OnMissionUpdated;
        base.OnDisable();
    }
	
    /// <summary>
    /// Refreshes with the stored category; the clamp in SetData keeps it in range.
    /// </summary>
    private void OnMissionUpdated()
    {
        if (!m_setData)
        {
            return;
        }

        SetData(infoID);
    }

    /// <summary>
    /// Loads a category and redraws the whole dialog. Prev and next buttons and mission updates
    /// also call it, so each one goes through the same clamp.
    /// </summary>
    public void SetData(int id, int currentClearId = -1)
    {
        WorldMapCategorySelector.WorldMapData categoryData = WorldMapCategorySelector.NowShowType;
        int level = categoryData.MapInfoKey.MapLevel;

        // Example: with StartIndex[level] = 3 and EndIndex[level] = 7, a request for 8 becomes 7
        // and a request for 2 becomes 3.
        id = Mathf.Clamp(id, categoryData.StartIndex[level], categoryData.EndIndex[level]);

        m_upperBGTexture.SetTextureName("WorldMap_2");
        
        // A different category invalidates the old row choice; the same category keeps it.
        if (id != infoID)
        {
            selectedRendererIndex = -1;
        }

        infoID = id;
        m_currentClearMissionId = currentClearId;
        categoryData.MapInfoKey.Category = infoID;

        // Prev is enabled only when the category is above the level's first one.
        m_prevButton.isEnabled = infoID > categoryData.StartIndex[level];
        // Next also needs the following category to be at most ClearIndex. Example: infoID 5 with
        // ClearIndex 5 leaves Next disabled even if EndIndex is 7.
        m_nextButton.isEnabled = infoID < categoryData.EndIndex[level] && infoID + 1 <= categoryData.ClearIndex[level];

        SetQuestMapButton(categoryData.MapDisplayType);
        string categoryString = UIUnitConverter.GetMapCategoryName(infoID, categoryData.MapDisplayType);
        m_categoryDatas = MissionTable.GetMissionQuestBookInfos(infoID);
        // RefreshDatas must run first, because CreateRenderer sets m_totalClearInfo, which
        // SetTotalRendererDatas reads.
        RefreshDatas();
        SetTotalRendererDatas();

        m_topGoodsBar.SetData(categoryString, CloseDialog, OnCleateShopDialog, null, TopGoodsBarType.NormalType);
        // The UI container and village HUD are looked up only on the first call and then cached.
        if (!m_uiContainer)
        {
            m_uiContainer = Engine.Instance.UIContainer;
        }
        if (!m_villageHUDScene)
        {
            m_villageHUDScene = m_uiContainer.GetComponentInChildren<VillageHUDScene>();
        }
    }

    private void SetQuestMapButton(WorldMapDisplayType displayType)
    {
        m_questMapButton.gameObject.SetActive(displayType == WorldMapDisplayType.NormalStage1 || displayType == WorldMapDisplayType.NormalStage2);
    }

    /// <summary>
    /// Fills the category-total area from m_totalClearInfo. The label and button depend on whether
    /// the total reward was received, closed, or is still open.
    /// </summary>
    private void SetTotalRendererDatas()
    {
        int categoryIndex = WorldMapCategorySelector.CategoryToDisplayInt(infoID);

        m_categoryClearStateTitleLabel.text = categoryIndex + UIStringDatas.GetStringData(UIStringDatas.StringData.QuestClearState);
        // Fraction of category missions done. Example: NowCount 3 and RepeatCount 5 give 0.6.
        m_categoryQuestClearBar.value = (float)m_totalClearInfo.NowCount / (float)m_totalClearInfo.RepeatCount;

        m_recieveTotalRewardButtonIcon.SetTextureName(UIUnitConverter.MissionRewardTypeToIcon(m_totalClearInfo.RewardType, m_totalClearInfo.RewardValue));
        int rewardCount = RewardCountCheck(m_totalClearInfo);
        m_recieveTotalRewardButtonValueLabel.text = "x" + rewardCount;

        // A received or closed total reward leaves the button disabled, with only the label text
        // changed.
        if (m_totalClearInfo.QuestState == (int)MissionState.MISSION_END)
        {
            m_categoryClearStateLabel.text = m_totalClearInfo.NowCount + " / " + m_totalClearInfo.RepeatCount;
            m_recieveTotalRewardButton.isEnabled = false;
            m_recieveTotalRewardButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RewardComplete);
        }
        else if (m_totalClearInfo.QuestState == (int)MissionState.MISSION_CLOSE)
        {
            m_categoryClearStateLabel.text = m_totalClearInfo.NowCount + " / " + m_totalClearInfo.RepeatCount;
            m_recieveTotalRewardButton.isEnabled = false;
            m_recieveTotalRewardButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MissionClosed);
        }
        else
        {
            m_categoryClearStateLabel.text = m_totalClearInfo.NowCount + " / " + m_totalClearInfo.RepeatCount;
            // An open total reward can be claimed only when the count is full, for example 5 / 5.
            m_recieveTotalRewardButton.isEnabled = (m_totalClearInfo.NowCount == m_totalClearInfo.RepeatCount);
            m_recieveTotalRewardButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ReceiveReward);
        }
    }

    /// <summary>
    /// Number shown after "x" on the total reward button. A package item shows its stack count, 1
    /// when the count is not positive, or 0 when the package is not in the table. Any other type
    /// shows the raw reward value, for example 500 for a 500 gold reward.
    /// </summary>
    private int RewardCountCheck(MissionQuestBookInfo reward)
    {
        if(m_totalClearInfo.RewardType == RewardType.PackageItem)
        {
            PackageItemInfo packageInfo = PackageItemTable.Get(reward.RewardValue);
            if (packageInfo == null)
                return 0;

            if (packageInfo.StackCount > 0)
                return packageInfo.StackCount;
            return 1;
        }


        return reward.RewardValue;
    }

    /// <summary>
    /// Builds the pool on the first call, then assigns entries to rows and picks the selected row.
    /// The selection priority is: a matching current clear id, then a row whose reward was just
    /// received, then the first claimable row, then row 0.
    /// </summary>
    public void CreateRenderer(MissionQuestBookInfo[] datas)
    {
        // Four rows are created once and then reused for every category.
        if (m_renderers.Count < 4)
        {
            for (int i = 0; i < 4; ++i)
            {
                QuestRenderer renderer = Instantiate(m_questListRenderer) as QuestRenderer;
                renderer.transform.parent = m_scrollViewGrid.transform;
                renderer.transform.localScale = Vector3.one;
                m_renderers.Add(renderer);
            }

            // Only a new pool needs its grid laid out and scrolled to the start.
            scrollViewpositionReset();
        }

        for (int i = 0; i < datas.Length; ++i)
        {
            // Selects the row of the mission the caller asked for, then clears the request so
            // later refreshes don't jump back to it.
            if( m_currentClearMissionId != -1 && datas[i].ID == m_currentClearMissionId )
            {
                selectedRendererIndex = i;
                m_currentClearMissionId = -1;
            }

            // This entry is the category total; it is stored and skipped for row setup, so its row
            // keeps its old data.
            if(datas[i].ConditionInfo.Key == "Mission_Clear")
            {
                m_totalClearInfo = datas[i];
            }
            else
            {
                // The first claimable mission wins only when nothing is selected yet.
                if (datas[i].QuestState == (int)MissionState.MISSION_CLEAR && selectedRendererIndex < 0)
                {
                    selectedRendererIndex = i;
                }

                //보상 받은 컨디션이 변했을 경우 entitle 해주기 위해!
                bool Entitle = false;
                // The row still holds the quest id and state from its previous SetData, so this
                // compares old and new before the row is overwritten. Example: the same quest
                // moving from MISSION_CLEAR to MISSION_END marks it as just rewarded, and
                // PlayClearSpriteAni can then animate it.
                if (m_renderers[i].questID == datas[i].ID && m_renderers[i].questState != datas[i].QuestState && datas[i].QuestState == (int)MissionState.MISSION_END)
                {
                    selectedRendererIndex = i;
                    Entitle = true;
                }

                m_renderers[i].SetData(datas[i], i, Entitle, OnClickEvent, OnRendererClick);
            }
        }

        // Falls back to the first row when no rule picked one.
        if (selectedRendererIndex < 0)
        {
            selectedRendererIndex = 0;
        }

        // The row toggle is set directly, so OnRendererClick is called by hand to fill the NPC
        // panel.
        m_renderers[selectedRendererIndex].GetComponent<UIToggle>().value = true;
        OnRendererClick(selectedRendererIndex);

        m_setData = true;
    }

    private void RefreshDatas()
    {
        CreateRenderer(m_categoryDatas);
    }

    private void SetPlayRewardAni()
    {
        if (m_renderers.Count <= 0)
        {
            return;
        }

        foreach (QuestRenderer renderer in m_renderers)
        {
            renderer.PlayClearSpriteAni();
        }
    }

    /// <summary>
    /// value is a quest id from QuestRenderer.RewardButtonClick. A mission in progress opens its
    /// linked dungeon and closes this dialog. Any other state sends a reward request with
    /// SetPlayRewardAni as its callback.
    /// </summary>
    private void OnClickEvent(int value)
    {
        MissionQuestBookInfo info = MissionTable.GetMissionQuestBookInfo(value);
        if (info.QuestState == (int)MissionState.MISSION_ON_PROGRESS)
        {            
            if (OnClickLinkDungeon != null)
            {
                OnClickLinkDungeon(new MapID(info.UIMove));
            }
   
            fadeOutEffect();            
        }
        else
        {
            MissionRewardAction rewardAction = Engine.Instance.ContentsLogicManager.Get<MissionRewardAction>();
            rewardAction.OnRequestToServer(MissionType.MISSION_TYPE_QUEST_BOOK, value, SetPlayRewardAni, false);
        }
    }

    /// <summary>
    /// value is a row index, which equals the index into m_categoryDatas, and it becomes the new
    /// selection.
    /// </summary>
    private void OnRendererClick(int value)
    {
        selectedRendererIndex = value;
        MissionQuestBookInfo info = m_categoryDatas[value];
        m_subTitleLabel.text = info.MissionName;
        m_titleSubLabel.text = info.NpcSubText;
        m_portraitIcon.SetTextureName(info.NpcID);
        m_npcDescLabel.text = info.NpcText;
        m_npcNameLabel.text = info.NpcName;
    }

    /// <summary>
    /// Dispatches on the clicked GameObject. Prev and next go through SetData, which clamps the
    /// category.
    /// </summary>
    public void OnButtonClick(GameObject target)
    {
        if (target == m_questMapButton.gameObject)
        {
            Engine.Instance.UIContainer.CreateQuestMapDialog();
        }
        else if (target == m_recieveTotalRewardButton.gameObject)
        {
            MissionRewardAction rewardAction = Engine.Instance.ContentsLogicManager.Get<MissionRewardAction>();
            // Requests the category-total reward with no callback, so no row animation is
            // attached.
            rewardAction.OnRequestToServer(MissionType.MISSION_TYPE_QUEST_BOOK, m_totalClearInfo.ID, null, false);   
        }
        else if (target == m_prevButton.gameObject)
        {
            SetData(infoID - 1);
        }
        else if (target == m_nextButton.gameObject)
        {
            SetData(infoID + 1);
        }
        else if(target == m_questionButton.gameObject)
        {
            Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_stage, SubHelpType.Help_stage_2);
        }

    }

    private void OnCleateShopDialog(int index)
    {
        Engine.Instance.UIContainer.CreateShopDialog(index);
    }

    /// <summary>
    /// Before fading out, passes the current category back to the world map dialog, taken from the
    /// village HUD if there is one and otherwise from the UI container.
    /// </summary>
    public void CloseDialog()
    {
        VillageHUDScene villageHudScene = (Engine.Instance.UIContainer.HudScene as VillageHUDScene);
        if (villageHudScene != null)
        {
            WorldMapDialog worldMapDialog = villageHudScene.GetWorldMapDialog();
            if (worldMapDialog != null)
            {
                worldMapDialog.setWorldMapNumber(infoID);
            }
        }
        else
        {
            WorldMapDialog worldDialog = Engine.Instance.UIContainer.GetWorldMapDialog();
            if (worldDialog != null)
            {
                worldDialog.setWorldMapNumber(infoID);

                // Only the non-village path also stores the display type, category and level back
                // in the selector.
                var selectType = WorldMapCategorySelector.NowShowType;
                WorldMapCategorySelector.SetMapDisplayData(WorldMapCategorySelector.NowShowType.MapDisplayType, infoID, selectType.MapInfoKey.MapLevel);
            }
        }
        fadeOutEffect();
    }

    /// <summary>
    /// The scroll view component is fetched on first use. The grid is laid out now and flagged for
    /// another pass, and the drag position returns to the start.
    /// </summary>
    private void scrollViewpositionReset()
    {
        if (m_scrollView == null)
            m_scrollView = m_scrollViewPanel.GetComponent<UIScrollView>();

        m_scrollViewGrid.Reposition();
        m_scrollViewGrid.repositionNow = true;
        m_scrollView.SetDragAmount(0f, 0f, false);
    }
}
