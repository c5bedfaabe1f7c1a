/*
 * Shows a mission dialog with four tabs. Tab 0 lists guardian missions in a wrap list with a
 * detail popup, and tabs 1 to 3 build grid rows for daily, weekly and event time-limit missions.
 * Both mission arrays are read from MissionTable at Start and re-read whenever
 * MissionTable.OnMissionsUpdated fires, then the selected tab is rebuilt. Selecting a guardian
 * mission fills the popup and stores it as the current selection. The move button then either
 * claims that mission's reward through a server round trip, or closes the dialog and opens another
 * screen chosen by the mission's AutoMoveType.
 */
using Assets.Script.Engine;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Common;

using Assets.Script.Common;

public class MissionTimeLimitDialog : DialogComponent
{
    /// <summary>
    /// Prefab cloned once per time-limit mission in SetData; each clone is parented under
    /// _scrollViewGrid.
    /// </summary>
    public MissionListRenderer MissionListRenderer;   //퀘스트 랜더러
    public UIPanel _scrollViewPanel;                  //퀘스트 스크롤화면

    public UIGrid _scrollViewGrid;                    //그리드

    public UIButton m_questionButton;                 // '?' 버튼
    public TabContainer tabContainer;                 //탭버튼

    //구매 아이템창으로 이동
    public TopGoodsBar m_topGoodsBarPrefeb;

    /// <summary>
    /// Live row instances under the grid, kept in display order; DestroyRenderers disposes and
    /// clears them before every rebuild, and Renaming gives them names that follow their index.
    /// </summary>
    List<MissionListRenderer> m_questRendererArray = new List<MissionListRenderer>();
    /// <summary>
    /// Icon i is shown when entry i of MissionTable.GetClearCountForTab is nonzero, so that count
    /// array must be at least as long as this one.
    /// </summary>
    public GameObject[] m_newIconSprites;//NEW표시

    //Action delegate
    public Action<bool> ShowSystemDialog;
    /// <summary>
    /// Invoked by CreateShopDialog, which is the shop callback handed to the top bar, so the owner
    /// must assign it before that button can fire.
    /// </summary>
    public Action<int> ShowShopDialog;
    /// <summary>
    /// Shown only on the time-limit tabs; ScrollViewpositionReset reassigns it to the UIScrollView
    /// found on _scrollViewPanel.
    /// </summary>
    public UIScrollView _scrollViewTarget;

    //설정
    private MissionTimeLimitInfo[] m_totalInfos;      //전체 데이터

    //길드 미션

    //길드 mission UI
    public UIScrollView m_scrollViewPanel; //퀘스트 스크롤화면
    /// <summary>
    /// Wrap list for guardian missions; OnGuardianMissionRnederer fills each item from
    /// m_guardianMissionInfoList by its real index.
    /// </summary>
    public UIWrapContentEx m_scrollViewWrap;
    /// <summary>
    /// Wrap list for the selected guardian mission's rewards, fed from
    /// m_rewardGuardianMissionInfoList.
    /// </summary>
    public UIWrapContentEx m_rewardScrollViewWrap;

    /// <summary>
    /// Disabled when the selected mission's AutoMoveType is None or ToMission, enabled for every
    /// other type.
    /// </summary>
    public UIButton m_moveButton;

    private GuardianMissionTableInfo[] m_totalGuardianMissionInfos; //길드 퀘스트 정보 데이터
    /// <summary>
    /// Last mission picked in OnRendererClick; OnMoveButtonClick acts on it.
    /// </summary>
    private GuardianMissionTableInfo m_slectGuardianMissionInfo;

    /// <summary>
    /// Filled by OnMissionPopUpData only for a mission in state 2, and sent by RequestMissionUpdate
    /// as the reward request key.
    /// </summary>
    private MissionInfoKey m_infoKey;
    private RewardInfo RewardInfo;

    /// <summary>
    /// Backing list for m_scrollViewWrap; it must keep matching the data given to the wrap, because
    /// item callbacks index it by realIndex.
    /// </summary>
    private List<GuardianMissionTableInfo> m_guardianMissionInfoList = new List<GuardianMissionTableInfo>();

    /// <summary>
    /// Backing list for m_rewardScrollViewWrap, indexed the same way by
    /// OnRewardGuardianMissionRnederer.
    /// </summary>
    private List<RewardGuardianMissionInfo> m_rewardGuardianMissionInfoList = new List<RewardGuardianMissionInfo>();

    /// <summary>
    /// Detail popup, opened by OnRendererClick and hidden when a time-limit tab is selected.
    /// </summary>
    public GameObject m_selectMissionPopUp;

    public UILabel m_selectMissionPopUpTitleLabel;
    public UILabel m_selectMissionPopUpMissionLabel;
    public UILabel m_selectMissionPopUpCountLabel;
    public UILabel m_selectMissionPopUpTipLabel;
    public UILabel m_selectMissionPopUpRewardLabel;
    public UILabel m_selectMissionPopUpMoveLabel;
    /// <summary>
    /// Disabled only when the shown mission is in state 3.
    /// </summary>
    public UIButton m_gurdianMisssionButton;
    //선택창에서 상점창으로 이동

    private Action<int> OnShopCreate;
    /// <summary>
    /// Created once in Awake from m_topGoodsBarPrefeb and parented to this dialog.
    /// </summary>
    private TopGoodsBar m_topGoodsBar;

    //이거는 월드맵에서 관련되게 만들어놓은거예요.
    private WorldMapDialog m_worldMapDialog;
    private WorldMapDialog m_eliteWorldMapDialog;


    /// <summary>
    /// Time-limit type used as the filter in FillterCategory; tabs 1, 2 and 3 set it, and tab 0
    /// leaves its previous value in place.
    /// </summary>
    private MissionTimeLimitType m_category;

    protected override void Awake()
    {
        base.Awake();
        if (m_topGoodsBar == null)
        {
            // The bar is wired so its exit action fades this dialog out and its shop action goes
            // through CreateShopDialog.
            m_topGoodsBar = Instantiate(m_topGoodsBarPrefeb);
            m_topGoodsBar.transform.parent = transform;
            m_topGoodsBar.transform.localScale = UnityEngine.Vector3.one;
            m_topGoodsBar.SetData(
                UIStringDatas.GetStringData(UIStringDatas.StringData.Mission),
                OnExitButtonClick, CreateShopDialog, null, TopGoodsBarType.NormalType);
        }
    }

    protected override void Start()
    {
        base.Start();

        // Both tables are loaded before the tab handler is attached, because OnTabSelected filters
        // these arrays right away.
        m_totalInfos = MissionTable.GetMissionTimeLimitInfos();
        m_totalGuardianMissionInfos = MissionTable.GetGuardianMissionInfos();//길드 퀘스트 정보 데이터

        // The order of these labels fixes the tab indexes used everywhere else: 0 guardian, 1
        // daily, 2 weekly, 3 event.
        tabContainer.SetTabbuttonText(new string[]
        {                
                UIStringDatas.GetStringData(UIStringDatas.StringData.GuardianMission01),
                UIStringDatas.GetStringData(UIStringDatas.StringData.DailyMission),
                UIStringDatas.GetStringData(UIStringDatas.StringData.WeeklyMission),
                UIStringDatas.GetStringData(UIStringDatas.StringData.EventMission) 
        }, false, true);

        // The handler is attached before the index is set, so if the setter raises OnTabSelected,
        // the first tab is built against loaded data.
        tabContainer.OnTabSelected += OnTabSelected;
        tabContainer.selectedTabbuttonIndex = 0;

    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // These three subscriptions are paired with the removals in OnDisable, so a disabled
        // dialog neither rebuilds on table updates nor fills wrap items.
        MissionTable.OnMissionsUpdated += OnMissionUpdated;
        m_scrollViewWrap.onInitializeItem += OnGuardianMissionRnederer;
        m_rewardScrollViewWrap.onInitializeItem += OnRewardGuardianMissionRnederer;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        MissionTable.OnMissionsUpdated -= OnMissionUpdated;
        m_scrollViewWrap.onInitializeItem -= OnGuardianMissionRnederer;
        m_rewardScrollViewWrap.onInitializeItem -= OnRewardGuardianMissionRnederer;
    }

    protected override void FadeInFinished()
    {
        base.FadeInFinished();
        // CullingMask(false) runs only after the fade-in completes; fadeOutEffect and
        // DisposeImplement both call CullingMask(true), so leaving by either path restores it.
        Assets.Script.Engine.Engine.CullingMask(false);
    }

    public override void fadeOutEffect(float delayTime = 0)
    {
        Assets.Script.Engine.Engine.CullingMask(true);
        base.fadeOutEffect(delayTime);
    }

    private void OnMissionUpdated()
    {
        m_totalInfos = MissionTable.GetMissionTimeLimitInfos();
        m_totalGuardianMissionInfos = MissionTable.GetGuardianMissionInfos();

        // The selected tab decides which table is refiltered, and the array type picks the
        // matching FillterCategory and SetData overloads.
        int tabIndex = tabContainer.selectedTabbuttonIndex;

        if (tabIndex == 0)
        {
            SetData(FillterCategory(m_totalGuardianMissionInfos));
        }
        else
        {
            SetData(FillterCategory(m_totalInfos));
        }
    }

    //탭버튼 초기화
    MissionTimeLimitInfo[] FillterCategory(MissionTimeLimitInfo[] data)
    {
        // Any index of 3 or above falls into the Event branch.
        int tabIndex = tabContainer.selectedTabbuttonIndex;
        List<MissionTimeLimitInfo> list = new List<MissionTimeLimitInfo>();

        if (tabIndex == 0)
        {
        }
        else if (tabIndex == 1)
        {
            m_category = MissionTimeLimitType.Daily;
        }
        else if (tabIndex == 2)
        {
            m_category = MissionTimeLimitType.Weekly;
        }
        else
        {
            m_category = MissionTimeLimitType.Event;
        }

        // The filter keeps the table's order; the sort below sets the final order.
        for (int i = 0; i < data.Length; ++i)
        {
            if (data[i].TimeLimitType == m_category)
            {
                list.Add(data[i]);
            }
        }

        // The new-icon badges are refreshed on every filter, so they follow the latest clear
        // counts.
        int[] arrayNewCount = MissionTable.GetClearCountForTab(MissionType.MISSION_TYPE_TIME_LIMIT);

        for (int i = 0; i < m_newIconSprites.Length; i++)
        {
            m_newIconSprites[i].gameObject.SetActive(arrayNewCount[i] != 0);
        }

        //순서 재배치
        if (list.Count > 1)
        {
            // Example: entries (state 1, ID 5), (state 3, ID 7), (state 2, ID 1), (state 1, ID 2)
            // sort to 3/7, 1/2, 1/5, 2/1.
            list.Sort(new MissionTimeLimitInfoCompare());
        }

        return list.ToArray();
    }

    void OnTabSelected(int tabIndex)
    {
        if (tabIndex == 0)
        {
            // Tab 0 swaps the grid view out for the guardian wrap view before the data is built.
            m_scrollViewPanel.transform.gameObject.SetActive(true);
            _scrollViewTarget.transform.gameObject.SetActive(false);
            SetData(FillterCategory(m_totalGuardianMissionInfos));
            // Clicks the first wrap item so a mission is selected and the popup is filled; the
            // wrap must already hold at least one renderer.
            m_scrollViewWrap.renderers[0].GetComponent<GuardianMissionListRenderer>().OnButtonClick();
        }
        else
        {
            // The guardian popup would otherwise stay over the time-limit grid.
            if (m_selectMissionPopUp.gameObject.activeSelf == true)
            {
                m_selectMissionPopUp.SetActive(false);
            }
            m_scrollViewPanel.transform.gameObject.SetActive(false);
            _scrollViewTarget.transform.gameObject.SetActive(true);
            SetData(FillterCategory(m_totalInfos));
        }
    }

    /// <summary>
    /// 행 데이터
    /// </summary>
    public void SetData(MissionTimeLimitInfo[] _arguments)
    {
        // Old rows are disposed and detached first, so the grid holds only the rows created below.
        RefreshRenderers();

        for (int i = 0; i < _arguments.Length; i++)
        {
            var listElement = Instantiate(this.MissionListRenderer);
            listElement.transform.parent = _scrollViewGrid.transform;
            // Local position is zeroed only as a start; OnSortRenderer repositions the grid
            // afterwards.
            listElement.transform.localScale = Vector3.one;
            listElement.transform.localPosition = Vector3.zero;
            // Each row gets OnRendererButtonClick, so a claim from a row reaches the server
            // through MissionRewardAction.
            listElement.setData(_arguments[i], OnRendererButtonClick);
            m_questRendererArray.Add(listElement);
        }

        OnSortRenderer();
    }

    void OnSortRenderer()
    {
        // Renaming must finish before the grid repositions, so the names match the list order.
        Renaming(0);
        ScrollViewpositionReset();
    }

    private static string GetRendererName(int i)
    {
        // Pads to three digits, so i = 7 gives "MissionListRenderer007" and i = 1234 gives
        // "MissionListRenderer1234".
        return String.Format("MissionListRenderer{0:000}", i);
    }

    //행 데이터 초기화
    void RefreshRenderers()
    {
        // DetachChildren runs after disposal, so any leftover child is removed from the grid
        // before Reposition.
        DestroyRenderers();
        _scrollViewGrid.transform.DetachChildren();
    }

    //행 데이터 제거
    void DestroyRenderers()
    {
        for (int i = 0; i < m_questRendererArray.Count; i++)
        {
            MissionListRenderer g = m_questRendererArray[i];
            g.Dispose();
        }

        m_questRendererArray.Clear();
    }

    /// <summary>
    /// The index from the row is passed unchanged to the reward action as a time-limit mission,
    /// with no local callback.
    /// </summary>
    void OnRendererButtonClick(int index)
    {
        MissionRewardAction action = Assets.Script.Engine.Engine.Instance.ContentsLogicManager.Get<MissionRewardAction>();
        action.OnRequestToServer(MissionType.MISSION_TYPE_TIME_LIMIT, index, null);
    }

    MissionListRenderer SerchEventBubbleTarget(int id)
    {
        // Linear search on rendererIndex; the first match wins, and null is returned when no row
        // matches.
        for (int i = 0; i < m_questRendererArray.Count; i++)
        {
            if (m_questRendererArray[i].rendererIndex == id)
            {
                return m_questRendererArray[i];
            }
        }

        return null;
    }

    //GameObject 이름 재설정
    void Renaming(int startIndex)
    {
        // Renames from startIndex to the end; OnSortRenderer passes 0, so every row is renamed.
        for (long i = startIndex; i < m_questRendererArray.Count; i++)
        {
            m_questRendererArray[(int)i].name = MissionTimeLimitDialog.GetRendererName((int)i);
        }
    }

    //scroll View 위치 재설정
    void ScrollViewpositionReset()
    {
        // The panel is refreshed, then the grid is repositioned, then the scroll view is reset and
        // dragged to (0, 0), so the list opens at its start.
        _scrollViewTarget = _scrollViewPanel.transform.GetComponent<UIScrollView>();
        _scrollViewPanel.Refresh();
        _scrollViewGrid.Reposition();
        _scrollViewTarget.ResetPosition();
        _scrollViewTarget.SetDragAmount(0, 0, false);
    }

    public void OnButtonClick(GameObject target)
    {
        // Only the '?' button is handled; any other target does nothing.
        if (target == m_questionButton.gameObject)
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateHelpDialog(
                HelpType.Help_Mission, SubHelpType.None, null);
        }
    }

    public void CreateShopDialog(int value)
    {
        // Forwards the value unchanged to the owner's ShowShopDialog.
        ShowShopDialog(value);
    }

    public void OnExitButtonClick()
    {
        fadeOutEffect(0);
    }

    protected override void DisposeImplement()
    {
        // The culling mask is restored here too, in case the dialog is disposed without going
        // through fadeOutEffect.
        Assets.Script.Engine.Engine.CullingMask(true);
        base.DisposeImplement();
    }

    //길드 mission 코드 시작
    public void SetData(GuardianMissionTableInfo[] _arguments)
    {
        // The data is copied into the backing list before SetDatas, because item callbacks read
        // the entries from that list by index.
        m_guardianMissionInfoList.Clear();
        m_guardianMissionInfoList.AddRange(_arguments);
        m_scrollViewWrap.SetDatas(m_guardianMissionInfoList);
    }

    GuardianMissionTableInfo[] FillterCategory(GuardianMissionTableInfo[] data)
    {
        // Builds the display order: the current path mission (with at most one other path
        // mission), each followed by the sub missions its Unlock_Group_ID unlocks.
        List<GuardianMissionTableInfo> list = new List<GuardianMissionTableInfo>();

        for (int i = 0; i < data.Length; i++)
        {
            list.Add(data[i]);
        }

        List<GuardianMissionTableInfo> quest_path_list = new List<GuardianMissionTableInfo>();

        //path인 것들 분류
        for (int i = 0; i < list.Count; i++)
        {
            // Path missions in state 2 or 3 are gathered in table order.
            if (list[i].GuardianMissionType == GuardianMission_Type.Path)
            {
                if (list[i].QuestState == 3 || list[i].QuestState == 2)
                {
                    quest_path_list.Add(list[i]);
                }
            }
        }

        // When none qualify, the first table entry stands alone; this needs data to be non-empty.
        if(quest_path_list.Count == 0)
        {
            quest_path_list.Add(list[0]);
        }
        else
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].GuardianMissionType == GuardianMission_Type.Path)
                {

                    // Example: A(ID 1, state 3, Next_ID 2), B(ID 2, state 2, Next_ID 3), C(ID 3,
                    // state 0) gather as [A, B]. C follows B and B is not state 3, so B moves to
                    // the front: [B, A]. If B were state 3, C would go first: [C, A, B]. A Next_ID
                    // of -1 leaves the order unchanged.
                    if (quest_path_list[quest_path_list.Count - 1].Next_ID != -1 && quest_path_list[quest_path_list.Count - 1].Next_ID == list[i].ID)
                    {
                        if (quest_path_list[quest_path_list.Count - 1].QuestState == 3)//다음 밑에 거 보여주기
                        {
                            quest_path_list.Insert(0, list[i]);
                            break;
                        }
                        else//현재 진행중인 거
                        {
                            GuardianMissionTableInfo info = quest_path_list[quest_path_list.Count - 1];
                            quest_path_list.Remove(quest_path_list[quest_path_list.Count - 1]);
                            quest_path_list.Insert(0, info);
                            break;
                        }

                    }
                }
            }
        }



        //sub인 것들 분류
        List<GuardianMissionTableInfo> quest_sub_list = new List<GuardianMissionTableInfo>();
        // Sub missions are collected once and then matched to path entries by group.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].GuardianMissionType == GuardianMission_Type.Sub)
            {
                quest_sub_list.Add(list[i]);
            }
        }

        //맞는 quest_sub 찾기
        List<GuardianMissionTableInfo> quest_list = new List<GuardianMissionTableInfo>();
        for (int i = 0; i < quest_path_list.Count; i++)
        {
            quest_list.Add(quest_path_list[i]);
            if (quest_list.Count > 0)
            {
                // Sub missions are appended only after path entries; a lone non-path entry from
                // the empty case gets none.
                if (quest_path_list[i].GuardianMissionType == GuardianMission_Type.Path)
                {
                    for (int j = 0; j < quest_sub_list.Count; j++)
                    {
                        // Each sub mission whose Group equals the path's Unlock_Group_ID follows
                        // that path in table order, so the result for the example above is B, B's
                        // subs, A, A's subs.
                        if (quest_path_list[i].Unlock_Group_ID == quest_sub_list[j].Group)
                        {
                            quest_list.Add(quest_sub_list[j]);
                        }
                    }
                }
            }
        }


        // Same badge refresh as the time-limit filter, with the same time-limit clear counts.
        int[] arrayNewCount = MissionTable.GetClearCountForTab(MissionType.MISSION_TYPE_TIME_LIMIT);

        for (int i = 0; i < m_newIconSprites.Length; i++)
        {
            m_newIconSprites[i].gameObject.SetActive(arrayNewCount[i] != 0);
        }

        return quest_list.ToArray();
    }

    //세팅
    void OnRendererClick(GuardianMissionTableInfo info)
    {
        // A null info changes nothing, so the selection and popup stay as they were.
        if (info != null)
        {
            //보이기
            for(int i = 0; i < m_scrollViewWrap.renderers.Count; i++)
            {
                // Every renderer is cleared before the new selection is stored, then each is given
                // the selection so it can mark itself.
                m_scrollViewWrap.renderers[i].GetComponent<GuardianMissionListRenderer>().UnButtonClick();
            }

            m_slectGuardianMissionInfo = info;

            for (int i = 0; i < m_scrollViewWrap.renderers.Count; i++)
            {
                m_scrollViewWrap.renderers[i].GetComponent<GuardianMissionListRenderer>().OnSlectButtonClick(m_slectGuardianMissionInfo);
            }

            // None and ToMission have no destination screen, so the move button is disabled for
            // them.
            if (m_slectGuardianMissionInfo.AutoMoveType == AutoMoveType.None || m_slectGuardianMissionInfo.AutoMoveType == AutoMoveType.ToMission)
            {
                m_moveButton.isEnabled = false;
            }
            else
            {
                m_moveButton.isEnabled = true;
            }

            if (m_selectMissionPopUp.gameObject.activeSelf == false)
            {
                m_selectMissionPopUp.SetActive(true);
            }

            // The popup is opened before it is filled, so its labels and reward list show this
            // mission.
            OnMissionPopUpData(info);
        }
    }

    public void OnMoveButtonClick()
    {
        // State 2 claims the reward using the m_infoKey that OnMissionPopUpData stored for this
        // selection; every other state navigates.
        if(m_slectGuardianMissionInfo.QuestState == 2)
        {
            StartCoroutine(RequestMissionUpdate());
        }
        else
        {
            if (m_slectGuardianMissionInfo != null)
            {
                AutoMoveType type = m_slectGuardianMissionInfo.AutoMoveType;

                // The HUD is looked up before the fade starts; ToBag and ToMap check it for null.
                VillageHUDScene hud = Engine.Instance.UIContainer.HudScene.GetComponentInChildren<VillageHUDScene>();


                // This dialog fades out before the target screen is opened; None and ToMission
                // only close it.
                fadeOutEffect(0);

                switch (type)
                {
                    case AutoMoveType.ToBag:
                        if (hud != null)
                        {
                            hud.showInventoryDialog();
                        }
                        break;
                    case AutoMoveType.ToShop:
                        Engine.Instance.UIContainer.CreateShopDialog(0);
                        break;
                    case AutoMoveType.ToSkill:
                        Engine.Instance.UIContainer.CreateSkillDialog();
                        break;
                    case AutoMoveType.ToForge:
                        Engine.Instance.UIContainer.CreateMakingDialog();
                        break;
                    case AutoMoveType.ToKingdom:
                        Engine.Instance.UIContainer.CreateMissionDiaryDialog();
                        break;
                    case AutoMoveType.ToDispatch:
                        Engine.Instance.UIContainer.CreateDispatchDialog(null);
                        break;
                    case AutoMoveType.ToGuild:
                        GuildInfo guildInfo = Assets.Script.Engine.Engine.Instance.GuildManager.myGuildInfo;

                        // A RawValue of -1 leads to the guild list, and any other ID opens the
                        // guild main dialog.
                        if (guildInfo.GuildID.RawValue != -1)
                        {
                            Assets.Script.Engine.Engine.Instance.UIContainer.CreateGuildMainDialog();
                        }
                        else
                        {
                            //길드 list
                            Assets.Script.Engine.Engine.Instance.UIContainer.CreateGuildListDialog();
                        }
                        break;
                    // All challenge variants open the same game mode dialog with no argument.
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
                        // As with ToBag, nothing opens when the HUD scene has no village HUD.
                        if (hud == null)
                        {
                            break;
                        }
                        // An existing world map only switches to the current category. A new one
                        // is created and wired to the HUD's shop, mission, star reward and
                        // inventory handlers.
                        if (hud.m_worldMapDialog != null)
                        {
                            hud.m_worldMapDialog.setWorldMapNumber(WorldMapCategorySelector.NowShowType.MapInfoKey.Category);
                        }
                        else
                        {
                            hud.m_worldMapDialog = Engine.Instance.UIContainer.CreateWorldmapDialogSwitchingType();
                            hud.m_worldMapDialog.ShowShopDialog += hud.OnCreateShopDialog;
                            hud.m_worldMapDialog.ShowQuestDialog += hud.GetMissionData;
                            hud.m_worldMapDialog.ShowStarRewardsDialogDelegate += hud.TryShowWorldMapRewardDialog;
                            hud.m_worldMapDialog.OnCreateInventory += hud.showInventoryDialog;
                        }
                        break;
                    case AutoMoveType.ToMapID:
                        SelectWorldAction action = Engine.Instance.ContentsLogicManager.Get<SelectWorldAction>();

                        MapID ID = new MapID(m_slectGuardianMissionInfo.AutoMoveID);
                        // NowShowType is set from the mission's category and map level before
                        // OnSelect, so the map selection starts from that category.
                        WorldMapCategorySelector.NowShowType = WorldMapCategorySelector.SetMapDisplayData(WorldMapCategorySelector.CheckWorldMapType(m_slectGuardianMissionInfo.CategortID), m_slectGuardianMissionInfo.CategortID, m_slectGuardianMissionInfo.MapLevel, true);

                        action.OnSelect(ID);
                        break;
                }
            }
        }
    }

    void OnMissionPopUpData(GuardianMissionTableInfo info)
    {
        // State 2 enables the button, stores the reward key and shows the completed text; state 3
        // disables it, and other states show the guide text.
        if(info.QuestState == 2)
        {
            m_gurdianMisssionButton.isEnabled = true;

            m_infoKey.ID.m_value = info.ID;
            m_infoKey.MissionType = MissionType.MISSION_TYPE_GUARDIAN;
            
            m_selectMissionPopUpMoveLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuardianMissionMissionComplete);
        }
        else if(info.QuestState == 3)
        {
            m_gurdianMisssionButton.isEnabled = false;
            m_selectMissionPopUpMoveLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuardianMissionRewardComplete);
        }
        else
        {
            m_gurdianMisssionButton.isEnabled = true;
            m_selectMissionPopUpMoveLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuardianMission02);
        }

        m_selectMissionPopUpTitleLabel.text = info.MissionName;
        m_selectMissionPopUpMissionLabel.text = info.MissionDesc;
        // Example: with NowCount 3 and Repeat_Count 10, the label ends in "(3/10)" after the
        // prefix and AimDesc.
        m_selectMissionPopUpCountLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuardianMission04) + info.AimDesc + 
            "(" + info.NowCount + "/" + info.Repeat_Count + ")";
        m_selectMissionPopUpTipLabel.text = info.HelpDesc;
        m_selectMissionPopUpRewardLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuardianMission03);

        // The reward data is looked up by mission ID and the engine's reward type; a null result
        // returns before the reward list is touched.
        GuardianMissionTableInfo InfoClone = MissionTable.GetGuardianMissionRewardInfo(info.ID,Engine.Instance.GuardinRewardType);
        if (InfoClone == null)
        {

            return;
        }
        m_rewardGuardianMissionInfoList.Clear();
        // Reward and Reward_Type are read as parallel lists at the same index, so Reward_Type must
        // be at least as long as Reward.
        for(int i=0; i < InfoClone.Reward.Count; i++)
        {
            RewardGuardianMissionInfo Data = new RewardGuardianMissionInfo();
            Data.Id = InfoClone .Reward[i];
            Data.type = InfoClone.Reward_Type[i];
            m_rewardGuardianMissionInfoList.Add(Data);
        }
        m_rewardScrollViewWrap.SetDatas(m_rewardGuardianMissionInfoList);


    }

    public void OnGuardianMissionRnederer(GameObject go, int wrapIndex, int realIndex, object data)
    {
        GuardianMissionListRenderer renderer = go.GetComponent<GuardianMissionListRenderer>();
        // Each item gets the mission, its type and OnRendererClick, so clicking the item selects
        // that mission.
        renderer.SetData(m_guardianMissionInfoList[realIndex], m_guardianMissionInfoList[realIndex].GuardianMissionType, OnRendererClick);
    }

    public void OnRewardGuardianMissionRnederer(GameObject go, int wrapIndex, int realIndex, object data)
    {
        EliteRaidItemRenderer renderer = go.GetComponent<EliteRaidItemRenderer>();
        // Each reward item gets the reward ID and type stored at the same real index.
        renderer.SetData(m_rewardGuardianMissionInfoList[realIndex].Id, m_rewardGuardianMissionInfoList[realIndex].type);
    }

    private class MissionTimeLimitInfoCompare : System.Collections.Generic.IComparer<MissionTimeLimitInfo>
    {
        public int Compare(MissionTimeLimitInfo x, MissionTimeLimitInfo y)
        {
            // Missions not in state 2 come first, by descending QuestState and then ascending ID;
            // state 2 missions come last, by ascending ID; 0 means same state and ID.
            if (x.QuestState != 2 && y.QuestState != 2 && x.QuestState > y.QuestState)
            {
                return -1;
            }
            else if (x.QuestState != 2 && y.QuestState != 2 && x.QuestState < y.QuestState)
            {
                return 1;
            }
            else if (x.QuestState != 2 && y.QuestState != 2 && x.ID < y.ID)
            {
                return -1;
            }
            else if (x.QuestState != 2 && y.QuestState != 2 && x.ID > y.ID)
            {
                return 1;
            }
            else if (x.QuestState == 2 && y.QuestState == 2 && x.QuestState > y.QuestState)
            {
                return -1;
            }
            else if (x.QuestState == 2 && y.QuestState == 2 && x.QuestState < y.QuestState)
            {
                return 1;
            }
            else if (x.QuestState == 2 && y.QuestState == 2 && x.ID < y.ID)
            {
                return -1;
            }
            else if (x.QuestState == 2 && y.QuestState == 2 && x.ID > y.ID)
            {
                return 1;
            }
            else if (x.QuestState != 2 && y.QuestState == 2)
            {
                return -1;
            }
            else if (x.QuestState == 2 && y.QuestState != 2)
            {
                return 1;
            }
            return 0;
        }
    }

    private IEnumerator RequestMissionUpdate()
    {
        // The request carries m_infoKey, which is set only when a state 2 mission was shown in the
        // popup.
        PacketBoomerangForGameServer<MissionRewardRequestPacket, MissionRewardConfirmPacket> boomerang = new PacketBoomerangForGameServer<MissionRewardRequestPacket, MissionRewardConfirmPacket>(new MissionRewardRequestPacket()
        {
            MissionInfoKey = m_infoKey
        });

        // OnMissionsUpdateConfirmPacket is passed to boomerang.Go as the confirm handler; a
        // non-Success result simply ends the coroutine.
        yield return StartCoroutine(boomerang.Go(this, OnMissionsUpdateConfirmPacket));
        if (boomerang.Result != PacketBoomerangResult.Success)
        {
            yield break;
        }
    }

    private void OnMissionsUpdateConfirmPacket(MissionRewardConfirmPacket packet)
    {
        // Deletions are applied before updates, then the mailbox is refreshed; an empty array
        // skips its step.
        if (packet.DeletedMissions.Length > 0)
        {
            MissionTable.DeleteSyncData(packet.DeletedMissions);
        }

        if (packet.UpdatedMissions.Length > 0)
        {
            MissionTable.AppendOrRefreshSyncData(packet.UpdatedMissions);
        }

        if (packet.MailBoxInfos.Length > 0)
        {
            Engine.Instance.MailBoxManager.Refresh(packet.MailBoxInfos);
        }

        // The notice is built as a mailbox reward with value 0.
        RewardInfo = new RewardInfo(RewardType.RewardMailBox, 0);

        Engine.Instance.UIContainer.CreateRewardNotice(RewardInfo);

        // Rebuilds the selected tab from the updated table before reselecting.
        OnMissionUpdated();

        // Clicking the first renderer again refills the popup for the rebuilt list, which must
        // hold at least one item.
        m_scrollViewWrap.renderers[0].GetComponent<GuardianMissionListRenderer>().OnButtonClick();
    }

    /// <summary>
    /// One reward row, holding the reward ID and type copied from the parallel reward lists.
    /// </summary>
    public class RewardGuardianMissionInfo
    {
        public int Id;
        public RewardType type;
    }
}
