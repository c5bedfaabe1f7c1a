/*
 * Drives the pre-battle screen for one stage: it shows the stage's details and lets the player
 * start a battle, auto-repeat it, or clear it instantly with extinct tickets. setData stores the
 * caller's callbacks and ticket counts, then SetMapInfo records the map and calls Invalidate.
 * Invalidate first rebuilds the tabs and the reward slots. It fills the labels, stars, navigation
 * and reward progress only after Start has set _isStarted. Starting a battle runs CanStartStage,
 * then StartStage, then CreateRoomStartEvent, which loads the combat level. Instant clears go
 * through server packets in OnExtinctStageEnd. Hard maps switch to a tag layout with a chosen sub
 * character, a buff and elemental readouts.
 */
using ServerLibrary.Packets;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using UnityEngine;
using Assets.Script.Common;
using Object = UnityEngine.Object;
using Assets.Script.Common;

// ReSharper disable once CheckNamespace
public class CreateRoomDialog : DialogComponent
{
    #region Field

    /// <summary>
    /// Set at the end of Start. Until then Invalidate returns after rebuilding the tabs, so a
    /// setData call made before Start only stores the map, and Start calls SetMapInfo again to fill
    /// in the rest.
    /// </summary>
    private bool _isStarted;

    public TopGoodsBar m_topGoodsBarPrefeb;
    public UIButton prevStageButton;
    public UIButton nextStageButton;
    public UIButton startButton;
    public UIButton questionButton;
    public UIButton m_extinct1StageButton;
    public UIButton m_extinctTicketExtentionButton;
    public UIButton m_autoPlayStage;
    public UIButton ShopButton;
    public UIButton InventoryButton;
    public UIButton AutoPlayDisableButton;
    public UIButton AutoClearDisableButton;

    public UITextureLoaderFromAssetBundle m_backGroundTexture;

    public UIParticleSystem m_confirmButtonShowEffect;
    public GameObject m_topInfoObj;

    public UILabel stageTitleLabel;
    public UILabel m_subTitleLabel;
    public UITextureLoaderFromAssetBundle npcPortrait;

    public UILabel stageInfoTitleLabel;
    public UILabel stageInfoLabel;

    public GameObject startConsumeEffect;
    public UILabel startConsumeEffectLabel;

    public UILabel startButtonTitle;
    public UILabel startButtonTicketData;

    public UILabel m_lenkedAutoPlayButtonLabel;
    public UILabel m_recommendOffenceTitleLabel;
    public UILabel m_recommendDeffenceTitleLabel;
    public UILabel m_recommendOffenceDataLabel;
    public UILabel m_recommendDeffenceDataLabel;
    public UILabel m_playerOffenceTitleLabel;
    public UILabel m_playerDeffenceTitleLabel;
    public UILabel m_playerOffenceDataLabel;
    public UILabel m_playerDeffenceDataLabel;
    /// <summary>
    /// Holds the reward, story or tag tab buttons. Invalidate clears and refills it on every map
    /// change, and ClickEvent reacts to the selected index.
    /// </summary>
    [SerializeField] private TabContainer m_tabContainer;
    [SerializeField] private UILabel m_skipCutSceneToggleLabel;

    /// <summary>
    /// Story text panel. ClickEvent shows it only on the story tab, and Invalidate resets its
    /// scroll position.
    /// </summary>
    [SerializeField] private GameObject m_storyLabelContainer;
    [SerializeField] private GameObject m_storyClippingCollider;

    /// <summary>
    /// Prefab for the countdown. CountDownShow clones a fresh copy for each second shown during an
    /// auto-play countdown.
    /// </summary>
    public CountDownComponent m_countDownComponent;

    //임시 추가
    public UILabel m_stageClearRewardTitleLabel;
    public UILabel m_stageClearRewardDescLabel;
    public UIProgressBar m_stageClearRewardProgressbar;
    public UILabel m_stageClearRewardProgressbarLabel;
    public UIButton m_stageClearRewardGetButton;
    public GameObject m_stageClearRewardGetButtonEffect;
    public UISprite m_stageClearRewardGetButtonType;
    public UILabel m_stageClearRewardGetButtonLabel;

    /// <summary>
    /// Clear stars for the normal layout. Star i is lit when i &lt;= m_clearCount.
    /// </summary>
    public UISprite[] m_mapClearStar;
    public GameObject m_container;

    [SerializeField]
    private UIToggle m_skipCutSceneToggle;

    [SerializeField]
    private UIButton m_skipCutSceneQuestionButton;

    //정예 창에서 가져온것
    [Header("정예 창에서 가져온것")]
    [SerializeField]
    [Space]
    private GameObject m_rewardClippingCollider;

    [SerializeField] private UIPanel _ScrollViewPanel;
    [SerializeField] private UIGrid _scrollViewGrid;
    [SerializeField] private InventoryEquipSlot _inventoryEquipSlot;
    [SerializeField] private UILabel _rewardTitleLabel;

    /// <summary>
    /// Fetched lazily from _ScrollViewPanel by scrollViewpositionReset.
    /// </summary>
    private UIScrollView m_scrollView;

    /// <summary>
    /// Stage shown now. MapID.Invalid makes Invalidate do nothing, and prev/next navigation
    /// replaces it through SetMapInfo.
    /// </summary>
    protected MapID m_mapId = MapID.Invalid;
    /// <summary>
    /// Map whose reward slots were last built. MakeRewardData rebuilds the slots only when m_mapId
    /// differs from it, so repeated Invalidate calls for the same map keep the existing slots.
    /// </summary>
    private MapID m_changedMapID = MapID.Invalid;
    private RoomType m_roomType;

    [Space]
    [HideInInspector]
    private List<InventoryEquipSlot> listRenderers = new List<InventoryEquipSlot>();

    /// <summary>
    /// Neighbour stages computed in Invalidate and again in AllButtonEnabled, then read by the
    /// prev/next buttons in OnButtonClick.
    /// </summary>
    private MapID prevStageMapId = MapID.Invalid;
    private MapID nextStageMapId = MapID.Invalid;
    #endregion

    /// <summary>
    /// Threshold on the raw id of the last cleared map. Once that id reaches this value, Invalidate
    /// disables the start button for a stage whose raw id is greater than any of the last cleared
    /// map's next ids.
    /// </summary>
    public int m_firstClearMapid = 1001010;

    public UILabel m_extinctStageTitleLabel;
    public UILabel m_extinctOwnTicketCountLabel;
    public UILabel m_extinctStageInfoLable;
    public UILabel m_extinctStageButtonLabel;
    public UILabel m_extinctStageNeedTicketLabel;
    public UISprite m_extinctTicketIconSprite;
    public UIButton m_helpExtinctStage;
    public UIProgressBar m_extinctStageProgressBar;

    /// <summary>
    /// Ticket counts come from setData, where the defaults are -1, and are later replaced by server
    /// replies. The gem index is the number of currency-paid clears so far; SetExtinctTicketInfo
    /// prices the next one at index + 1.
    /// </summary>
    private int m_remainExtinctTicket;
    private int m_maxExtinctTicket;
    private int m_accumulatedExtinctGemIndex;
    /// <summary>
    /// Currency and price for a clear when no tickets remain. SetExtinctTicketInfo sets them, and
    /// IsCheckExtinctStageByGem and CheckOwnTicket read them.
    /// </summary>
    private ProductType m_productTypeForExtinctStage;
    private int m_priceForExtinctStage;

    /// <summary>
    /// One confirm packet per completed clear in the current batch. OnClickExtincStage empties it,
    /// and OnExtinctStageEnd compares its count with m_extinctTicketCount to decide whether to send
    /// another request.
    /// </summary>
    private readonly List<ExtinctStageConfirmPacket> m_extinctResultDatas = new List<ExtinctStageConfirmPacket>();

    #region Field - ^.^
    /// <summary>
    /// Callbacks supplied by setData. ShopButton invokes OnShopCreate with 0, the top goods bar
    /// also receives it, and OnCreateInventoryDialog receives a callback that restores this dialog
    /// when the inventory closes.
    /// </summary>
    private Action<int> OnShopCreate;
    private TopGoodsBar m_topGoodsBar;
    private Action endEvent;
    private Action<Action> OnCreateInventoryDialog;
    private WorldMapDialog m_worldmapDialog;

    public StageBlessSelector stageBlessSelector;
    private UIParticleSystem m_particleEffect;
    /// <summary>
    /// Taken from the UI container in setData. Its show, dispose and abort events pause, resume or
    /// cancel the auto-play countdown.
    /// </summary>
    private AutoPlayProgressDialog m_autoPlayProgressDialog;
    /// <summary>
    /// Clear level of m_mapId from Engine.MapClearInfos, or -1 when there is no entry. A value of 2
    /// is the only one that allows auto play and cut-scene skipping.
    /// </summary>
    private int m_clearCount;
    #endregion
    #region Field Hard

    [Header("HardTagInfo")]
    private Action<int> ElementalcallBack;
    /// <summary>
    /// Set by Invalidate from the map key's level. Hard switches every branch to the tag layout.
    /// </summary>
    private MapLevelType m_mapLevelType;
    [SerializeField] private ProofTowerCharacterInfo[] m_characterInfos;
    [SerializeField] private GameObject[] m_subClassStates;
    [SerializeField] private GameObject m_tagInfoObject;
    [SerializeField] private UILabel m_buffTitleLabel;
    [SerializeField] private UILabel m_buffLabel;
    [SerializeField] private UILabel m_buffValueLabel;
    [SerializeField] private UIButton m_changeMemberButton;
    [SerializeField] private UILabel m_changeMemberButtonLabel;
    [SerializeField] private UIButton m_selectMemberButton;
    [SerializeField] private UILabel m_selectMemberButtonLabel;


    [SerializeField] private UILabel m_tagTitleLabel;
    [SerializeField] private UILabel m_tagSubTitleLabel;

    [SerializeField] private UILabel m_stageElementalValue;

    [SerializeField] private UISprite[] m_tagtMapClearStar;
    [SerializeField] private UISprite[] m_elementalSpriteIcon;

    [SerializeField] private UIButton m_mainElementalChangeButton;
    [SerializeField] private UIButton m_subElementalChangeButton;

    [SerializeField] private GameObject m_tagTopInfoObj;
    [SerializeField] private UISprite[] m_tagElementalSpriteIcon;
    [SerializeField] private UILabel[] m_tagElementalLabel;
    [SerializeField] private UILabel[] m_tagElementalValueLabel;
    [SerializeField] private UILabel[] m_tagElementalDefaultLabel;
    #endregion




    #region Implementation of DialogComponent

    /// <summary>
    /// Writes the localized static labels, creates the start-button particle effect, then marks the
    /// dialog as started so Invalidate can fill data-bound fields.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        m_skipCutSceneToggleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.StoryMovieJump);
        m_recommendOffenceTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RecommendOffence);
        m_recommendDeffenceTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RecommendDeffence);
        m_playerOffenceTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PlayerOffence);
        m_playerDeffenceTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PlayerDeffence);
        m_stageClearRewardTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.StageClearRewardTitle);
        m_stageClearRewardGetButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ReceiveReward);
        startButtonTitle.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DungeonJoin);
        m_backGroundTexture.SetTextureName("challenge_back_00");

        // Created only once and parented under the start button. Its depth is 100 above the
        // button's sprite so it draws on top.
        if (m_particleEffect == null)
        {
            m_particleEffect = Instantiate(m_confirmButtonShowEffect);
            m_particleEffect.transform.parent = startButton.transform;
            m_particleEffect.transform.localPosition = Vector3.zero;
            m_particleEffect.transform.localScale = Vector3.one;
            m_particleEffect.depth = startButton.GetComponentInChildren<UISprite>().depth + 100;
        }
        _isStarted = true;

        // Covers the case where setData ran before Start: the map was stored, but Invalidate
        // skipped its data half at that time.
        if (m_mapId != MapID.Invalid)
            SetMapInfo(m_mapId);


        m_extinctStageTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ExtincStageTitle);
        m_extinctStageInfoLable.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ExtincStageTicketDesc);
        m_extinctStageButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ExtincStage);
        m_lenkedAutoPlayButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.LinkedAutoPlay);



        m_buffTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerTitle);
        m_changeMemberButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterChangeBtn);
        m_selectMemberButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SubCharacterSelect);

        ElementalcallBack = UpdateChangeElemental;
    }

    /// <summary>
    /// Subscribes to mission updates so the clear-reward bar refreshes, and to inventory changes so
    /// the whole dialog re-runs Invalidate. OnDisable removes both.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        MissionTable.OnMissionsUpdated += InvalidateStageClearReward;

        UIEventListenerProxy.Get(gameObject).OnInventoryChanged += Invalidate;
    }

    protected override void OnDisable()
    {
        UIEventListenerProxy.Get(gameObject).OnInventoryChanged -= Invalidate;
        MissionTable.OnMissionsUpdated -= InvalidateStageClearReward;
        // Drops the level-load hook that setData installed, so StartTicketButtonAni cannot fire
        // for a dialog that is no longer enabled.
        Engine.Instance.OnLoadLevelSuccessd = null;

        base.OnDisable();
    }

    #endregion

    #region Met

    /// <summary>
    /// Entry point used by the opener. It stores callbacks and extinct ticket counts before
    /// SetMapInfo, because SetMapInfo runs Invalidate and that reads them through
    /// SetExtinctTicketInfo.
    /// </summary>
    public void setData(bool isOnVillage, MapID mapId, Action endActionEvent = null, Action<int> createShop = null,
        Action<Action> showInventoryDialog = null, WorldMapDialog worldmapDialog = null, int remainExtinctTicket = -1, int maxExtinctTicket = -1, int accumulatedExtinctGemIndex = -1 )
    {
        endEvent = endActionEvent;
        OnShopCreate = createShop;
        OnCreateInventoryDialog = showInventoryDialog;
        m_worldmapDialog = worldmapDialog;
        m_remainExtinctTicket = remainExtinctTicket;
        m_maxExtinctTicket = maxExtinctTicket;
        m_accumulatedExtinctGemIndex = accumulatedExtinctGemIndex;

        // After the combat level loads, the engine calls StartTicketButtonAni, which plays the
        // ticket-spend effect with the cost shown on the start button.
        Engine.Instance.OnLoadLevelSuccessd = StartTicketButtonAni;

        SetMapInfo(mapId);

        m_autoPlayProgressDialog = Engine.Instance.UIContainer.GetAutoPlayProgressDialog();
        if (m_autoPlayProgressDialog != null)
        {
            m_autoPlayProgressDialog.ShowDialog += PauseAutoGameMode;
            m_autoPlayProgressDialog.OnDispose += UnPauseAutoGameMode;
            m_autoPlayProgressDialog.AbortAutoPlay += AbortAutoPlay;
        }

        // Resumes auto repeat when the engine is still in an auto mode. If no run can be afforded,
        // the mode is cleared. Otherwise Update counts down from 5 seconds with every button
        // disabled and then starts the stage.
        if (Engine.Instance.AutoGameMode != AutoGameMode.None)
        {
            SetAutoPlayCount();

            if (m_autoPlayPossibleTotalCount < 1)
            {
                Engine.Instance.AutoGameMode = AutoGameMode.None;
            }
            else
            {
                m_countDown = 5.0f;
                AllButtonEnabled(false);
            }
        }

        // The help button is shown only when the dialog is opened from the village.
        questionButton.gameObject.SetActive(isOnVillage);
    }

    /// <summary>
    /// Maps the tab index to panels. Normal maps add the reward tab first (only if there are
    /// rewards) and then the story tab. With rewards, index 0 shows the reward list and index 1 the
    /// story. Without rewards, the flag is inverted, so the single tab at index 0 shows the story.
    /// Hard maps order the tabs as tag then reward.
    /// </summary>
    private void ClickEvent(int selectedTabIndex)
    {
        bool isStorySelect = true;
        if (m_mapLevelType != MapLevelType.Hard)
        {
            isStorySelect = selectedTabIndex == 0;

            if (m_haveReward == false)
            {
                isStorySelect = !isStorySelect;
            }

            // A true isStorySelect shows the reward scroll view and hides the story text; false
            // does the reverse.
            m_storyLabelContainer.SetActive(isStorySelect == false);
            m_storyClippingCollider.SetActive(isStorySelect == false);


            if (m_tagInfoObject.activeSelf)
            {
                m_tagInfoObject.SetActive(false);
            }
        }
        else
        {
            // On hard maps index 0 shows the tag info and index 1 the reward list. The story panel
            // is always hidden.
            isStorySelect = selectedTabIndex == 1;

            bool state = false;

            if (selectedTabIndex == 0)
            {
                state = true;
            }
            else
            {
                state = false;
            }

            m_tagInfoObject.SetActive(state);

            m_storyLabelContainer.SetActive(false);
            m_storyClippingCollider.SetActive(false);
        }

        _ScrollViewPanel.gameObject.SetActive(isStorySelect);
        m_rewardClippingCollider.SetActive(isStorySelect);
    }

    /// <summary>
    /// While paused, Update returns before touching the countdown, so the timer freezes while the
    /// auto-play progress dialog is shown.
    /// </summary>
    private void PauseAutoGameMode()
    {
        PauseCountDown = true;
    }

    private void UnPauseAutoGameMode()
    {
        PauseCountDown = false;
    }

    /// <summary>
    /// A countdown of 0 makes Update stop at its second guard, which cancels any pending automatic
    /// start.
    /// </summary>
    private void AbortAutoPlay()
    {
        m_countDown = 0.0f;
        AllButtonEnabled(true);
    }

    private bool PauseCountDown;
    private float m_countDown;
    private int m_countSec;
    private bool m_haveReward;
    private int m_autoPlayPossibleTotalCount;
    private int m_extinctTicketCount;
    private TooltipRenderer m_toolTip;

    /// <summary>
    /// Runs the auto-play countdown. It spawns a number each time the rounded-up seconds change,
    /// subtracts unscaled time so time scale does not affect it, and starts the stage when it
    /// reaches zero.
    /// </summary>
    private void Update()
    {
        if (PauseCountDown)
            return;

        // Exactly 0 means idle. Both AbortAutoPlay and the clamp below set it, so the countdown
        // stops after firing once.
        if (m_countDown == 0.0f)
            return;

        if (m_autoPlayProgressDialog != null && m_autoPlayProgressDialog.ShowEndDialog)
            return;

        // Example: from 5.0 the ceiling is 5 and differs from the stored second, so 5 is shown. It
        // stays 5 down to just above 4.0, and at 3.99 the ceiling becomes 4, which triggers the
        // next display.
        if (Math.Ceiling(m_countDown) != m_countSec)
        {
            m_countSec = (int)Math.Ceiling(m_countDown);
            CountDownShow(m_countSec);
        }

        m_countDown -= Engine.Instance.UnscaledDeltaTime;

        // Clamping to 0 before StartStage keeps the next Update idle even if StartStage returns
        // early.
        if (m_countDown <= 0.0f)
        {
            m_countDown = 0.0f;
            StartStage();
        }
    }

    /// <summary>
    /// Each call clones a new countdown object at the dialog's centre and passes it the second to
    /// display.
    /// </summary>
    public void CountDownShow(int _value)
    {
        CountDownComponent countdownComponent = Instantiate(m_countDownComponent);

        countdownComponent.transform.parent = transform;
        countdownComponent.transform.localScale = Vector3.one;
        countdownComponent.transform.localPosition = new Vector3(0f, 0f, 0f);
        countdownComponent.setData(_value);
    }

    #region Function : SetMapInfo
    /// <summary>
    /// Single path for changing stages: setData, Start and the prev/next buttons all go through
    /// here so Invalidate always sees the new map.
    /// </summary>
    protected void SetMapInfo(MapID mapId)
    {
        m_mapId = mapId;
        Invalidate();
    }

    /// <summary>
    /// Rebuilds the dialog for m_mapId in two halves. The tab half runs whenever a map is set. The
    /// data half runs only after Start and fills labels, stars, auto-play gating, blessings,
    /// navigation, clear reward and extinct info, and it may disable the start button.
    /// </summary>
    public virtual void Invalidate()
    {
        #region 탭 설정
        if (m_mapId != MapID.Invalid)
        {
            // Existing tab buttons are cleared and detached before new ones are added, so tabs
            // from the previous map do not remain.
            m_tabContainer.ClearAll();

            m_tabContainer.transform.DetachChildren();

            // Must run before the tabs are added, because the reward tab exists only when the
            // elite reward table has an entry for this map.
            m_haveReward = MakeRewardData();

            var mapInfo = MapTable.Get(m_mapId);
            m_mapLevelType = (MapLevelType)mapInfo.Key.MapLevel;

            if (m_mapLevelType != MapLevelType.Hard)
            {
                if (m_haveReward == true)
                {
                    m_tabContainer.AddTabbutton(UIStringDatas.GetStringData(UIStringDatas.StringData.ShowRewardBtn));
                }
                // Elite stages get no story tab and use RoomType.Elite; every other normal-level
                // map gets a story tab.
                if (mapInfo.GetMapDisplayType != WorldMapDisplayType.EliteStage1)
                {
                    m_tabContainer.AddTabbutton(UIStringDatas.GetStringData(UIStringDatas.StringData.ShowStoryBtn));
                }

                m_roomType = mapInfo.GetMapDisplayType == WorldMapDisplayType.EliteStage1 ? RoomType.Elite : RoomType.Normal;

                if (m_tagInfoObject.activeSelf)
                {
                    m_tagInfoObject.SetActive(false);
                }

                m_tagTopInfoObj.gameObject.SetActive(false);
                // Tells the engine whether the next battle uses tag mode. Hard maps set it true
                // below.
                Engine.Instance.IsBattleTagType = false;
            }
            else
            {
                Engine.Instance.IsBattleTagType = true;
                m_tabContainer.AddTabbutton(UIStringDatas.GetStringData(UIStringDatas.StringData.HardModeTagText));

                if (m_haveReward == true)
                {
                    m_tabContainer.AddTabbutton(UIStringDatas.GetStringData(UIStringDatas.StringData.ShowRewardBtn));
                }

                m_tagTopInfoObj.gameObject.SetActive(true);

                m_tagInfoObject.SetActive(true);

                // Slot 0 always shows the player's own class; UpdateSubCharInfo fills slot 1 with
                // the chosen sub character.
                m_characterInfos[0].SetClassID(Engine.Instance.PlayerInfo.ClassID);

                UpdateChangeElemental(Engine.Instance.PlayerInfo.ClassID);

                UpdateSubCharInfo();
            }

            m_tabContainer.OnTabSelected += ClickEvent;
            // After a rebuild the first tab is selected and the tab buttons are redrawn;
            // ClickEvent reacts to the selection.
            m_tabContainer.selectedTabbuttonIndex = 0;
            m_tabContainer.InvalidateTabbuttons();

            // A tooltip opened for the previous map's reward slot is closed.
            if (m_toolTip != null)
                m_toolTip.DisposeDialog();
        }
        #endregion  

        #region 데이터 설정
        // Only the data half needs _isStarted; the tabs above were already rebuilt.
        if (_isStarted == false || m_mapId == MapID.Invalid)
        {
            return;
        }

        var info = MapTable.Get(m_mapId);
        if (info == null)
        {
            Debug.LogError("Map not found for " + m_mapId);
            return;
        }
        int needPassTicketCount = info.SpendTicket;
        string stageStr = info.MapName;
        string stageName = info.DisplayName;
        string npcStr = string.Empty;
        if (info != null)
            npcStr = info.Npc;

        string storyTitle = info.MapDescTitle;
        string storyDesc = info.MapDesc;
        int recommendOffence = info.RecommendInfo.RecommendOffence;
        int recommendDeffence = info.RecommendInfo.RecommendDeffence;
        string titleCategoryNumber = UIUnitConverter.GetMapCategoryName(info.Category, info.GetMapDisplayType);

        // The goods bar is created once under m_container with close and shop callbacks; later
        // calls only change its category title.
        if (m_topGoodsBar == null)
        {
            m_topGoodsBar = Instantiate(m_topGoodsBarPrefeb);
            m_topGoodsBar.transform.parent = m_container.transform;
            m_topGoodsBar.transform.localScale = Vector3.one;
            m_topGoodsBar.SetData(titleCategoryNumber, DialogClose, OnShopCreate, null, TopGoodsBarType.NormalType);            
        }
        else
        {
            m_topGoodsBar.SetData(titleCategoryNumber);
        }

        // Elite stages prefix both subtitles with the elite label and all others with the stage
        // label, for example "<Stage> 3".
        if(info.GetMapDisplayType == WorldMapDisplayType.EliteStage1)            
        {
            m_subTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.EliteStageStringInfo) + " " + stageName;
            m_tagSubTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.EliteStageStringInfo) + " " + stageName;
        }
        else
        {
            m_subTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Stage) + " " + stageName;
            m_tagSubTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Stage) + " " + stageName;
        }
        
        // Shows the ticket cost, for example SpendTicket 6 gives "x6". StartTicketButtonAni copies
        // this text into the consume effect.
        startButtonTicketData.text = "x" + needPassTicketCount.ToString();

        if (m_mapLevelType != MapLevelType.Hard)
        {
            stageTitleLabel.text = stageStr;
            npcPortrait.SetTextureName(npcStr);
        }
        else
        {
            // Hard maps hide the normal top info and use the tag title instead.
            if (m_topInfoObj.activeSelf)
            {
                m_topInfoObj.SetActive(false);
            }

            m_tagTitleLabel.text = stageStr;

            // Stage element data is keyed by the map's raw id. Without an entry, the value text
            // and both icons are blanked.
            var elementalInfo = StageElementTable.GetStageElementInfo(info.ID.RawValue);

            if (elementalInfo != null)
            {
                SetStageElementalInfo(elementalInfo.Element_Icon, elementalInfo.Monster_Element);
            }
            else
            {
                m_stageElementalValue.text = string.Empty;
                m_elementalSpriteIcon[0].spriteName = string.Empty;
                m_elementalSpriteIcon[1].spriteName = string.Empty;
            }

            // A hard battle needs a sub character that is set and owned. Without one, the start
            // button is disabled here and by UpdateSubCharInfo.
            bool state = Engine.Instance.BattleTagSubClassId != ClassID.Invalid.RawValue && Engine.Instance.GetPlayerInfo(Engine.Instance.BattleTagSubClassId) != null ? true : false;
            if (m_mapLevelType == MapLevelType.Hard && state == false)
            {
                startButton.isEnabled = false;
            }
        }

        stageInfoTitleLabel.text = storyTitle;
        stageInfoLabel.text = storyDesc;

        m_recommendOffenceDataLabel.text = recommendOffence.ToString();
        m_recommendDeffenceDataLabel.text = recommendDeffence.ToString();

        m_storyLabelContainer.GetComponent<UIScrollView>().ResetPosition();

        // Compares the recommended offence and defence with the player's final stats to colour the
        // player values and add arrows.
        CheckRecommendData(recommendOffence, recommendDeffence,
            Engine.Instance.Player.Stat.FinalOffenceValue, Engine.Instance.Player.Stat.FinalDefenceValue);

        // Scans every clear record. If several records match, the last one wins, and the result
        // stays -1 when none match.
        MapClearInfo[] infos = Engine.Instance.MapClearInfos;
        m_clearCount = -1;
        for (int i = 0; i < infos.Length; ++i)
        {
            if (infos[i].MapID == m_mapId)
                m_clearCount = infos[i].Level.RawValue;
        }

        // Example: clear level 1 lights stars 0 and 1 and hides the rest; with -1 every star is
        // hidden. Hard maps use the tag star set.
        if (m_mapLevelType != MapLevelType.Hard)
        {
            if (m_clearCount != -1)
            {
                for (int i = 0; i < m_mapClearStar.Length; i++)
                {
                    if (i <= m_clearCount)
                    {
                        m_mapClearStar[i].alpha = 1.0f;
                    }
                    else
                    {
                        m_mapClearStar[i].alpha = 0.0f;
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_mapClearStar.Length; i++)
                    m_mapClearStar[i].alpha = 0.0f;
            }
        }
        else
        {
            if (m_clearCount != -1)
            {
                for (int i = 0; i < m_tagtMapClearStar.Length; i++)
                {
                    if (i <= m_clearCount)
                    {
                        m_tagtMapClearStar[i].alpha = 1.0f;
                    }
                    else
                    {
                        m_tagtMapClearStar[i].alpha = 0.0f;
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_tagtMapClearStar.Length; i++)
                {
                    m_tagtMapClearStar[i].alpha = 0.0f;
                }
            }
        }

        // Auto play, single clear and cut-scene skipping are offered only when the stage is at
        // clear level 2. Otherwise the disable buttons are shown, and they explain the rule
        // through the pass-ticket notice.
        bool possible = IsPossibleAutoPlay();
        AutoPlayDisableButton.gameObject.SetActive(!possible);
        AutoClearDisableButton.gameObject.SetActive(!possible);
        m_extinct1StageButton.gameObject.SetActive(possible);
        m_extinctTicketIconSprite.gameObject.SetActive(possible);
        m_extinctStageButtonLabel.gameObject.SetActive(possible);
        m_autoPlayStage.isEnabled = possible;
        m_skipCutSceneToggle.gameObject.GetComponent<UIButton>().isEnabled = possible;
        // The saved skip preference is restored only when skipping is allowed; otherwise the
        // toggle is forced off.
        if (possible == true)
            m_skipCutSceneToggle.value = Engine.Instance.SaveSkipCutScene;
        else
            m_skipCutSceneToggle.value = false;

        // Blessings always use the Normal combat key with the map's condition, and are restored
        // from the selection StartStage backed up last time. Tutorial maps force every blessing
        // off.
        var key = new StageBlessKey(CombatType.Normal, info.BlessCondition);
        stageBlessSelector.forceDisableAll = info.CombatType == CombatType.Tutorial;
        stageBlessSelector.Setup(key, Engine.Instance.BackupedStageBlessEnableArray);

        prevStageMapId = MapTable.FindPrevMapInfo(m_mapId, CombatType.Normal);
        nextStageMapId = MapTable.FindNextMapInfo(m_mapId, CombatType.Normal);
        var prevInfo = MapTable.Get(prevStageMapId);
        var display = WorldMapCategorySelector.GetMapDisplayData(info.Category);
        // Prev is enabled only for an opened map of the same display type, so navigation does not
        // cross between elite and normal stages.
        prevStageButton.isEnabled = prevStageMapId != MapID.Invalid
            && Engine.Instance.IsOpenedMap(prevStageMapId)
            && prevInfo.GetMapDisplayType == info.GetMapDisplayType;
        // Next is enabled only for an opened map whose category does not pass the end index of
        // this category's display range at the next map's level.
        nextStageButton.isEnabled = nextStageMapId != MapID.Invalid
            && Engine.Instance.IsOpenedMap(nextStageMapId)
            && MapTable.Get(nextStageMapId).Category <= display.EndIndex[MapTable.Get(nextStageMapId).Key.MapLevel];

        InvalidateStageClearReward();

        SetExtinctTicketInfo();
        // Passing true also scrolls the reward list back to its start.
        scrollViewpositionReset(true);


        _rewardTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CompensationListInfo);

        if (m_mapLevelType == MapLevelType.Hard)
        {
            m_skipCutSceneQuestionButton.gameObject.SetActive(false);
            m_skipCutSceneToggle.gameObject.SetActive(false);
        }

        // Example with made-up ids: if the last cleared map's next ids are {1001030} and this
        // map's id is 1001050, the id 1001030 is lower, so starting is blocked.
        if (Engine.Instance.LastCleardMapID.RawValue >= m_firstClearMapid)
        {
            MapID[] nextMapIDs = MapTable.GetNextMapIds(Engine.Instance.LastCleardMapID);

            if (nextMapIDs != null)
            {
                for (int i = 0; i < nextMapIDs.Length; ++i)
                {
                    if (nextMapIDs[i].RawValue < info.ID.RawValue)
                    {
                        startButton.isEnabled = false;
                        break;
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Shows the category's clear-count mission. Example: NowCount 3 and Repeat_Count 5 give a bar
    /// value of 0.6 with the button disabled. At 5/5 the claim button and its glow are enabled.
    /// Called from Invalidate and on every MissionTable update.
    /// </summary>
    private void InvalidateStageClearReward()
    {
        var info = MapTable.Get(m_mapId);
        if (info == null)
            return;

        var storyInfo = MissionTable.GetSyncedMissionStoryMode("ClearStoryInCategoryHistory", info.Category);
        if (storyInfo == null)
        {
            Debug.LogWarning("Couldn't find story mode info has Clear_Story_ID.");
            return;
        }

        // Elite stages use the short category name, and other stages use the category's display
        // number.
        string stage = info.GetMapDisplayType == WorldMapDisplayType.EliteStage1 ? UIUnitConverter.GetMapCategorySimpleName(info.Key, info.GetMapDisplayType) : WorldMapCategorySelector.CategoryToDisplayInt(info.Category).ToString();
        m_stageClearRewardDescLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.StageClearRewardDescFormat), stage, storyInfo.Repeat_Count);
        m_stageClearRewardProgressbar.value = (float)storyInfo.NowCount / storyInfo.Repeat_Count;
        m_stageClearRewardProgressbarLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.StageClearRewardProgressbarFormat), storyInfo.NowCount, storyInfo.Repeat_Count);
        m_stageClearRewardGetButton.isEnabled = storyInfo.NowCount >= storyInfo.Repeat_Count;
        m_stageClearRewardGetButtonEffect.SetActive(m_stageClearRewardGetButton.isEnabled);
    }

    /// <summary>
    /// Colours and arrows are computed separately for offence and defence against their recommended
    /// values.
    /// </summary>
    private void CheckRecommendData(int recommendOffence, int recommendDeffence, int playerOffence, int playerDeffence)
    {
        m_playerOffenceDataLabel.color = UIUnitConverter.TextColorChanger(recommendOffence, playerOffence);
        m_playerDeffenceDataLabel.color = UIUnitConverter.TextColorChanger(recommendDeffence, playerDeffence);
        m_playerOffenceDataLabel.text = playerOffence + ArrowUnit(recommendOffence, playerOffence);
        m_playerDeffenceDataLabel.text = playerDeffence + ArrowUnit(recommendDeffence, playerDeffence);
    }

    /// <summary>
    /// Uses a 5% band above the recommended value. Example with standard 1000: a value above 1050
    /// gets an up arrow, a value from 1000 through 1050 gets no arrow, and a value below 1000 gets
    /// a down arrow.
    /// </summary>
    private string ArrowUnit(int standard, int value)
    {
        string retString;
        float oper = standard * 1.05f;
        
        if (oper < value)
        {
            retString = " " + UIStringDatas.GetStringData(UIStringDatas.StringData.ArrowUp);
        }
        else if(standard <= value && oper >= value)
        {
            retString = string.Empty;
        }
        else
        {
            retString = " " + UIStringDatas.GetStringData(UIStringDatas.StringData.ArrowDown);
        }

        return retString;
    }

    /// <summary>
    /// Does nothing without the callback from setData. Otherwise it fades this dialog and the world
    /// map to transparent over 0.05 s, hides the start particle, and gives the opener
    /// OnDesposeInventory to undo the fade.
    /// </summary>
    private void CreateInventoryDialog()
    {
        if (OnCreateInventoryDialog != null)
        {
            if (m_worldmapDialog != null)
                TweenAlpha.Begin(m_worldmapDialog.gameObject, 0.05f, 0f);
            TweenAlpha.Begin(gameObject, 0.05f, 0f);

            m_particleEffect.gameObject.SetActive(false);
            OnCreateInventoryDialog(OnDesposeInventory);
        }
    }

    private void OnDesposeInventory()
    {
        if (m_worldmapDialog != null)
            TweenAlpha.Begin(m_worldmapDialog.gameObject, 0.05f, 1f);

        TweenAlpha.Begin(gameObject, 0.05f, 1f);

        m_particleEffect.gameObject.SetActive(true);
    }

    /// <summary>
    /// Routes every button click by comparing the clicked object with each known button.
    /// </summary>
    public void OnButtonClick(GameObject target)
    {
        if (target.transform == startButton.transform)
        {
            // Failing checks show their own notice, and the click ends there.
            if (CanStartStage() == false)
            {
                return;
            }

            IgnoreESCEvent = true;

            // ESC is ignored from here on, and StartStage runs as the screen-block callback.
            // StartStage checks CanStartStage again before loading.
            Engine.Instance.UIContainer.BlockScreen(false, 0.8f, null, StartStage);
        }
        else if (target == m_stageClearRewardGetButton.gameObject)
        {
            // Claiming the category reward is a server request through MissionRewardAction; the
            // bar refreshes when MissionTable reports the update.
            var mapInfo = MapTable.Get(m_mapId);
            if (mapInfo == null)
                return;

            var missionInfo = MissionTable.GetSyncedMissionStoryMode("ClearStoryInCategoryHistory", mapInfo.Category);
            if (missionInfo == null)
            {
                Debug.LogError("Couldn't find story mode info has Clear_Story_ID.");
                return;
            }

            var missionRewardAction = Engine.Instance.ContentsLogicManager.Get<MissionRewardAction>();
            missionRewardAction.OnRequestToServer(missionInfo.missionType, missionInfo.ID);
        }
        else if (target == prevStageButton.gameObject)
        {
            SetMapInfo(prevStageMapId);
        }
        else if (target == nextStageButton.gameObject)
        {
            SetMapInfo(nextStageMapId);
        }
        else if (target == questionButton.gameObject)
        {
            Engine.Instance.UIContainer.CreateHelpDialog(
                HelpType.Help_stage,
                SubHelpType.Help_stage_1);
        }
        else if (target == ShopButton.gameObject)
        {
            OnShopCreate(0);
        }
        else if (target == InventoryButton.gameObject)
        {
            CreateInventoryDialog();
        }
        else if (target == m_extinct1StageButton.gameObject)
        {
            // This button always requests a single clear; OnExtinctStageEnd stops once this many
            // results have arrived.
            m_extinctTicketCount = 1;
            OnClickExtincStage();
        }
        else if (target == m_extinctTicketExtentionButton.gameObject)
        {
            OnClickTicketExtention();
        }
        else if (target == m_autoPlayStage.gameObject)
        {
            AutoPlayStage();
        }
        else if (target == m_helpExtinctStage.gameObject)
        {
            ShowHelpDaiogForExtinctStage();
        }
        else if (target == AutoClearDisableButton.gameObject)
        {
            Engine.Instance.UIContainer.CreatePassTicketNoticeDialog(null, true);
        }
        else if (target == AutoPlayDisableButton.gameObject)
        {
            Engine.Instance.UIContainer.CreatePassTicketNoticeDialog(null, false);
        }
        else if (target == m_skipCutSceneQuestionButton.gameObject)
        {
            Engine.Instance.UIContainer.CreateHelpDialog(
                HelpType.Help_stage,
                SubHelpType.Help_stage_1);
        }
        else if (target == m_skipCutSceneToggle.gameObject)
        {
            // The skip preference can change only when skipping is allowed (clear level 2).
            if (IsPossibleAutoPlay() == false)
                return;

            Engine.Instance.SaveSkipCutScene = !m_skipCutSceneToggle.value;
        }
    }

    /// <summary>
    /// If either recommended stat exceeds the player's, a warning is shown first and confirming it
    /// continues to the count check; otherwise the count check runs directly.
    /// </summary>
    private void AutoPlayStage()
    {
        MapTable.MapInfo mapData = MapTable.Get(m_mapId);
        if (mapData.RecommendInfo.RecommendOffence > Engine.Instance.Player.Stat.FinalOffenceValue || mapData.RecommendInfo.RecommendDeffence > Engine.Instance.Player.Stat.FinalDefenceValue)
        {
            var container = Engine.Instance.UIContainer;
            container.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm)
            , UIStringDatas.GetStringData(UIStringDatas.StringData.LinkedAutoPlayRecommendsCheck), CheckAutoPlayPossibleCount);
        }
        else
        {
            CheckAutoPlayPossibleCount();
        }
    }

    /// <summary>
    /// Resets the stored battle counter before auto play begins; StartStage increments it after
    /// each run.
    /// </summary>
    private void CheckAutoPlayPossibleCount()
    {
        LocalDataContainer.BattleCount = 0;
        LocalDataContainer.SaveData();

        SetAutoPlayCount();

        CreateAutoPlayPossibleCountNotice();
    }

    /// <summary>
    /// Runs are limited by both tickets and free inventory. Example: 30 tickets with SpendTicket 6
    /// allow 5, while 100 slots with 90 used and 4 needed per run allow 10 / 4 = 2, so 2 runs are
    /// possible. Integer division drops remainders.
    /// </summary>
    private void SetAutoPlayCount()
    {
        MapTable.MapInfo mapData = MapTable.Get(m_mapId);
        m_autoPlayPossibleTotalCount = Engine.Instance.TicketManager.GetUserTicketCount(UserTicketType.PVE) / mapData.SpendTicket;

        int autoPlayPossibleInventoryCount = (Engine.Instance.InventoryManager.TotalInventoryCount - Engine.Instance.InventoryManager.ItemCountInBag) / FormulaTable.Get(FormulaDataTitle.NormalModeNeedInventoryCount).Value;
        if (m_autoPlayPossibleTotalCount > autoPlayPossibleInventoryCount)
            m_autoPlayPossibleTotalCount = autoPlayPossibleInventoryCount;
    }

    /// <summary>
    /// With at least one run possible, confirming the notice starts auto play; otherwise the notice
    /// has no follow-up.
    /// </summary>
    private void CreateAutoPlayPossibleCountNotice()
    {
        var container = Engine.Instance.UIContainer;
        if (m_autoPlayPossibleTotalCount >= 1)
        {
            container.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm)
            , UIStringDatas.GetStringData(UIStringDatas.StringData.LinkedAutoPlayPossibleCount), PlayAutoStage);
        }
        else
        {
            container.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm)
            , UIStringDatas.GetStringData(UIStringDatas.StringData.LinkedAutoPlayPossibleCountNotHave));
        }
    }

    /// <summary>
    /// Auto mode is set before StartStage so the engine repeats the level, and all buttons are
    /// disabled for the run.
    /// </summary>
    private void PlayAutoStage()
    {
        Engine.Instance.AutoGameMode = AutoGameMode.RepeatCurrentLevel;
        Engine.Instance.AutoGameModeLock = false;
        StartStage();
        AllButtonEnabled(false);
    }

    /// <summary>
    /// Enables or disables every interactive control at once. Prev/next here check only that the
    /// map exists and is opened, without Invalidate's display-type and category checks. The
    /// ticket-extension button ignores state and depends only on the max count. The claim button
    /// also needs a completed mission, and the four blessing buttons follow state.
    /// </summary>
    private void AllButtonEnabled(bool state)
    {
        prevStageMapId = MapTable.FindPrevMapInfo(m_mapId, CombatType.Normal);
        nextStageMapId = MapTable.FindNextMapInfo(m_mapId, CombatType.Normal);
        var info = MapTable.Get(m_mapId);
        if (info == null)
            return;
        var missionInfo = MissionTable.GetSyncedMissionStoryMode("ClearStoryInCategoryHistory", info.Category);

        prevStageButton.isEnabled = state && prevStageMapId != MapID.Invalid && Engine.Instance.IsOpenedMap(prevStageMapId);
        nextStageButton.isEnabled = state && nextStageMapId != MapID.Invalid && Engine.Instance.IsOpenedMap(nextStageMapId);
        startButton.isEnabled = state;
        questionButton.isEnabled = state;
        m_extinct1StageButton.isEnabled = state;
        m_autoPlayStage.isEnabled = state;
        bool isPossibleExtinctionTicketExtention = m_maxExtinctTicket < ExpandExtinctTicketTable.GetMaxCount();
        m_extinctTicketExtentionButton.isEnabled = isPossibleExtinctionTicketExtention;
        ShopButton.isEnabled = state;
        InventoryButton.isEnabled = state;
        m_stageClearRewardGetButton.isEnabled = state && missionInfo != null && missionInfo.NowCount >= missionInfo.Repeat_Count;
        m_helpExtinctStage.isEnabled = state;

        stageBlessSelector.buttons[0].button.isEnabled = state;
        stageBlessSelector.buttons[1].button.isEnabled = state;
        stageBlessSelector.buttons[2].button.isEnabled = state;
        stageBlessSelector.buttons[3].button.isEnabled = state;
    }

    /// <summary>
    /// Clear level 2 is the single value that unlocks auto play and cut-scene skipping.
    /// </summary>
    private bool IsPossibleAutoPlay()
    {
        return m_clearCount == 2;
    }

    /// <summary>
    /// Checks resources for extinctCount runs, but only when the engine reports a regular start;
    /// otherwise it always passes. Tickets must cover SpendTicket × count. Free slots (total minus
    /// used) must cover the formula's per-run need × count. Example: 100 total, 97 used, need 4: 97
    /// &gt; 96 fails.
    /// </summary>
    private bool CanStartStage(int extinctCount = 1)
    {
        if (Engine.Instance.IsRegularStart == true)
        {
            var mapInfo = MapTable.Get(m_mapId);
            int inventoryCount = FormulaTable.Get(FormulaDataTitle.NormalModeNeedInventoryCount).Value;
            if (Engine.Instance.TicketManager.GetUserTicketCount(UserTicketType.PVE) < mapInfo.SpendTicket * extinctCount)
            {
                // On a ticket shortfall, confirming the notice opens shop dialog 7.
                Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm)
                    , UIStringDatas.GetStringData(UIStringDatas.StringData.NotEnoughTicket), () => { Engine.Instance.UIContainer.CreateShopDialog(7); }); return false;
            }

            if (Engine.Instance.InventoryManager.ItemCountInBag > Engine.Instance.InventoryManager.TotalInventoryCount - inventoryCount * extinctCount)
            {
                // If the inventory can still grow, the expand dialog is offered; otherwise a
                // notice shows the needed slot count. Both lead on to the inventory dialog.
                if (IsPossibleInventoryExtention() == true)
                {
                    Engine.Instance.UIContainer.CreateExpandInventoryDialog(inventoryCount * extinctCount, CreateInventoryDialog);
                }
                else
                {
                    Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                        String.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.NotEnoughInventoryEmptyArea), inventoryCount * extinctCount), CreateInventoryDialog);

                }
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The ceiling is the default size plus the maximum expansions times slots per expansion, for
    /// example 100 + 10 × 20 = 300, and expansion is possible while the current size is below it.
    /// </summary>
    private bool IsPossibleInventoryExtention()
    {
        int maxInventoryCount = FormulaTable.Get(FormulaDataTitle.Default_Inventory_Count).Value + FormulaTable.Get(FormulaDataTitle.Max_Inventory_Expansion_Count).Value * FormulaTable.Get(FormulaDataTitle.Inventory_Add_Count).Value;
        return Engine.Instance.InventoryManager.TotalInventoryCount < maxInventoryCount;
    }

    /// <summary>
    /// Final step before combat. It checks resources again, sets the cut-scene skip, backs up the
    /// blessing choices for the next visit, loads the level and counts the battle locally.
    /// </summary>
    protected void StartStage()
    {
        if (!CanStartStage())
        {
            return;
        }

        if (IsPossibleAutoPlay() == true)
            Engine.Instance.SaveSkipCutScene = m_skipCutSceneToggle.value;
        // Skipping happens only when the toggle is on and allowed. Hard maps always skip, whatever
        // the toggle says.
        Engine.Instance.SkipCutScene = m_skipCutSceneToggle.value && IsPossibleAutoPlay() == true;
        if(m_mapLevelType == MapLevelType.Hard)
            Engine.Instance.SkipCutScene = true;

        // Copies all four selections into the engine array that Invalidate passes back to
        // stageBlessSelector.Setup.
        for (int i = 0; i < 4; ++i)
        {
            Engine.Instance.BackupedStageBlessEnableArray[i] = stageBlessSelector.IsSelected(i);
        }

        CreateRoomStartEvent(
            stageBlessSelector.IsSelected(0),
            stageBlessSelector.IsSelected(1),
            stageBlessSelector.IsSelected(2),
            stageBlessSelector.IsSelected(3),
            m_mapId);

        LocalDataContainer.BattleCount++;
        LocalDataContainer.SaveData();
    }

    /// <summary>
    /// Applies the blessings under the Normal combat type before loading the level, so the battle
    /// starts with them set.
    /// </summary>
    private void CreateRoomStartEvent(bool bless1, bool bless2, bool bless3, bool bless4, MapID stageindex)
    {
        Engine.Instance.SetStageBlessEnable(bless1, bless2, bless3, bless4, CombatType.Normal);

        Engine.Instance.LoadCombatLevel(stageindex);
    }

    /// <summary>
    /// Called through Engine.OnLoadLevelSuccessd and shows the spend effect with the start button's
    /// cost text.
    /// </summary>
    protected void StartTicketButtonAni()
    {
        startConsumeEffectLabel.text = startButtonTicketData.text;
        startConsumeEffect.SetActive(true);
    }
    #endregion


    /// <summary>
    /// Closes any reward tooltip and notifies the opener through endEvent before fading the dialog
    /// out.
    /// </summary>
    public virtual void DialogClose()
    {
        if (m_toolTip != null)
            m_toolTip.DisposeDialog();

        if (endEvent != null)
            endEvent();

        fadeOutEffect(0);
    }

    #endregion

    #region 정예 스테이지 정복하기
    //정예 스테이지 관련
    private void SetExtinctTicketInfo()
    {
        // Extension stays possible until the max reaches the table's highest count.
        bool isPossibleExtinctionTicketExtention = m_maxExtinctTicket < ExpandExtinctTicketTable.GetMaxCount();
        m_extinctTicketExtentionButton.isEnabled = isPossibleExtinctionTicketExtention;

        m_extinctOwnTicketCountLabel.text = m_remainExtinctTicket + "/" + m_maxExtinctTicket;
        m_extinctStageProgressBar.value = (float)m_remainExtinctTicket / m_maxExtinctTicket;


        string spriteName = string.Empty;
        string countValue = string.Empty;
        if (m_remainExtinctTicket < 1)
        {
            // Example: after two paid clears the index is 2, so the entry at 3 sets the price, the
            // currency and the gem or gold icon.
            AccumulatedExtinctInfo info = AccumulatedExtinctTable.GetInfo(m_accumulatedExtinctGemIndex + 1);
            if (info != null)
            {
                m_productTypeForExtinctStage = info.PurchaseType;
                m_priceForExtinctStage = info.Vlaue;
                countValue = "x" + info.Vlaue;
                spriteName = info.PurchaseType == ProductType.Gem ? "GemIcon" : "GoldIcon";
            }
            else
            {
                AccumulatedExtinctInfo lastInfo = AccumulatedExtinctTable.GetLastInfo();
                if (lastInfo != null)
                {
                    m_productTypeForExtinctStage = lastInfo.PurchaseType;
                    m_priceForExtinctStage = lastInfo.Vlaue;
                    countValue = "x" + lastInfo.Vlaue;
                    spriteName = lastInfo.PurchaseType == ProductType.Gem ? "GemIcon" : "GoldIcon";
                }
            }
        }
        else
        {
            spriteName = "pass_ticket";
            countValue = "x" + 1;
        }

        m_extinctTicketIconSprite.spriteName = spriteName;
        m_extinctStageNeedTicketLabel.text = countValue;
    }

    /// <summary>
    /// Starts a batch of instant clears. The results list is emptied first. The batch stops if
    /// resources are short, if the first-time notice is shown, or if the player must pay currency
    /// instead of tickets.
    /// </summary>
    private void OnClickExtincStage()
    {
        m_extinctResultDatas.Clear();

        if (!CanStartExtinctStage(m_extinctTicketCount)) { return; }
        if (IsShowFirstExtincStageNotice()) { return; }
        if (!IsCheckExtinctStageByGem()) { return; }

        SendExtinctStage();
    }

    /// <summary>
    /// Shows the notice once per local save. The flag is saved before the dialog opens, and the
    /// dialog's callback re-enters OnClickExtincStage, where this check then passes.
    /// </summary>
    private bool IsShowFirstExtincStageNotice()
    {
        if (LocalDataContainer.AutoClearNoticeShowState == true) return false;
        LocalDataContainer.AutoClearNoticeShowState = true;
        LocalDataContainer.SaveData();
        Engine.Instance.UIContainer.CreatePassTicketNoticeDialog(OnClickExtincStage, true);

        return true;
    }

    /// <summary>
    /// With no tickets left, the purchase dialog shows the price, and confirming it leads to
    /// CheckOwnTicket instead of sending directly.
    /// </summary>
    private bool IsCheckExtinctStageByGem()
    {
        if (m_remainExtinctTicket > 0) return true;

        Engine.Instance.UIContainer.CreatePurchaseDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice)
            , UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
            UIStringDatas.GetStringData(UIStringDatas.StringData.NotEnoughExtincTicket)
            + "\n" + string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.EnterUsingGam),
                m_priceForExtinctStage), m_priceForExtinctStage, m_productTypeForExtinctStage, CheckOwnTicket);

        return false;
    }

    /// <summary>
    /// Compares the price with the gem or gold balance matching m_productTypeForExtinctStage. If
    /// the balance is short, the not-enough-goods dialog opens and nothing is sent.
    /// </summary>
    private void CheckOwnTicket()
    {
        long gem = m_productTypeForExtinctStage == ProductType.Gem ? Engine.Instance.InventoryManager.CurrentGem.RawValue : Engine.Instance.InventoryManager.CurrentGold.RawValue;

        if (m_priceForExtinctStage > gem)
        {
            var purchaseType = m_productTypeForExtinctStage == ProductType.Gem ? PurchaseType.Gem : PurchaseType.Gold;
            Engine.Instance.UIContainer.CreateNotEnoughGoodsDialog(0, purchaseType, m_priceForExtinctStage);
            return;
        }

        //소모!
        SendExtinctStage();
    }

    /// <summary>
    /// Asks the server to raise the ticket limit; the id comes from the buy dialog opened by
    /// OnClickTicketExtention.
    /// </summary>
    private void SendExtinctTicketAdd(int id)
    {
        ExtinctTicketAddRequestPacket packet = new ExtinctTicketAddRequestPacket(id);
        StartCoroutine(new PacketBoomerangForGameServer<ExtinctTicketAddRequestPacket
            , ExtinctTicketAddConfirmPacket>(packet).Go(this, OnExtinctTicketAddEnd, true, OnExtinctTicketAddFail));
    }

    /// <summary>
    /// On success, the server's currency balances and ticket counts replace the local ones and the
    /// display is redrawn; a failed reply changes nothing.
    /// </summary>
    private void OnExtinctTicketAddEnd(ExtinctTicketAddConfirmPacket packet)
    {
        if (!packet.IsSuccess)
        {
            return;
        }

        Engine.Instance.InventoryManager.CurrentGem = packet.RemainGem;
        Engine.Instance.InventoryManager.CurrentGold = packet.RemainGold;

        m_remainExtinctTicket = packet.RemainTicketCount;
        m_maxExtinctTicket = packet.MaxTicketCount;
        SetExtinctTicketInfo();
    }

    private void OnExtinctTicketAddFail(PacketBoomerangResult result) { }

    /// <summary>
    /// Opens the buy dialog with the current max, and its choice comes back through
    /// SendExtinctTicketAdd.
    /// </summary>
    private void OnClickTicketExtention()
    {
        Engine.Instance.UIContainer.CreatePassTicketBuyDialog(m_maxExtinctTicket, SendExtinctTicketAdd);
    }


    /// <summary>
    /// Sends one instant clear. The screen is blocked and the current stats are stored as the old
    /// values on the engine before the request. The request flag is 0 when a ticket pays and 1 when
    /// currency pays.
    /// </summary>
    private void SendExtinctStage()
    {
        Engine.Instance.UIContainer.BlockScreen(false, 2);

        Engine.Instance.PlayerOldFinalDefenceValue = Engine.Instance.Player.Stat.FinalDefenceValue;
        Engine.Instance.PlayerOldFinalOffenceValue = Engine.Instance.Player.Stat.FinalOffenceValue;
        Engine.Instance.PlayerOldTotalMaxHpValue = Engine.Instance.Player.Stat.TotalMaxHp.Int;

        int isAutoPlay = m_remainExtinctTicket > 0 ? 0 : 1;
        ExtinctStageRequestPacket packet = new ExtinctStageRequestPacket(m_mapId, isAutoPlay);
        StartCoroutine(new PacketBoomerangForGameServer<ExtinctStageRequestPacket
            , ExtinctStageConfirmPacket>(packet).Go(this, OnExtinctStageEnd, true, OnExtinctStageFail));
    }

    /// <summary>
    /// Handles one clear result. It copies counts, currencies, items, skill points and stack items
    /// from the packet, applies level, tickets and rest time, and stores the packet. It sends again
    /// until the batch size is reached, then opens the reward dialog. Each reply also triggers a
    /// mission refresh.
    /// </summary>
    private void OnExtinctStageEnd(ExtinctStageConfirmPacket packet)
    {
        if (!packet.IsSuccess)
        {
            return;
        }

        m_remainExtinctTicket = packet.ExtinctTicketCount;
        m_maxExtinctTicket = packet.ExtinctMaxTicketCount;
        m_accumulatedExtinctGemIndex = packet.AccumulatedGemUseCount;

        Engine.Instance.InventoryManager.CurrentGem = packet.Gem;
        Engine.Instance.InventoryManager.CurrentGold = packet.Gold;
        Engine.Instance.InventoryManager.AddOrAppendItem(packet.Items, true, true, false);
        Engine.Instance.InventoryManager.CurrentSP = packet.SkillPoint;

        for (int j = 0; j < packet.StackItems.Length; j++)
        {
            StackInventoryItem stackInfo = packet.StackItems[j];
            Engine.Instance.InventoryManager.RefreshStackItem(stackInfo.StackItemTableID, stackInfo.Count, stackInfo.RemainSec, false);
        }

        RefreshSystemEnv(packet);

        m_extinctResultDatas.Add(packet);

        // With the single-clear button the count is 1, so the first reply ends the batch.
        if(m_extinctResultDatas.Count < m_extinctTicketCount)
        {
            SendExtinctStage();
        }
        else
        {
            // The reward dialog gets every collected result, and closing it runs the
            // better-equipment check.
            Engine.Instance.UIContainer.CreatePassRewardDialog(m_extinctTicketCount, m_extinctResultDatas.ToArray(), CheckBetterEquip);

            SetExtinctTicketInfo();
        }

        RequestMissionUpdate();

        Engine.Instance.UIContainer.DisableDimmer();
    }

    private void OnExtinctStageFail(PacketBoomerangResult result)
    {
        Engine.Instance.UIContainer.DisableDimmer();
    }

    /// <summary>
    /// Applies the account changes from a clear. Blessing option handles are disposed, and level
    /// and exp are stored as old values before the new ones are set so later screens can compare
    /// them. The PVE ticket state is rebuilt from the packet, and the potion stack is refreshed.
    /// </summary>
    private static void RefreshSystemEnv(ExtinctStageConfirmPacket packet)
    {
        if (Engine.Instance.StageBlessOptionHandleArray != null)
        {
            for (int i = 0; i < Engine.Instance.StageBlessOptionHandleArray.Count; ++i)
            {
                Engine.Instance.StageBlessOptionHandleArray[i].Dispose();
            }
        }

        Engine.Instance.PlayerOldLevel = Engine.Instance.PlayerInfo.Level;
        Engine.Instance.PlayerOldExp = Engine.Instance.PlayerInfo.Exp;

        UserTicketInfo ticketInfo;
        {
            ticketInfo = new UserTicketInfo();
            ticketInfo.UserTicketType = UserTicketType.PVE;
            ticketInfo.TicketCount = packet.NormalTicketCount;
            ticketInfo.RemainSec = packet.NormalTicketRemainSec;
        }

        Engine.Instance.SetCreatureLevelExp(packet.Level, packet.Exp);
        Engine.Instance.Player.Stat.DecideLevelAndExp(packet.Level, packet.Exp);
        Engine.Instance.TicketManager.Set(ticketInfo.UserTicketType, ticketInfo);

        if (packet.IsSuccess)
        {
            Engine.Instance.RestManager.RestTime = packet.RestSeconds;
        }

        Engine.Instance.InventoryManager.RefreshStackItem(packet.PotionStackItem.StackItemTableID, packet.PotionStackItem.Count, packet.PotionStackItem.RemainSec, false);
    }

    /// <summary>
    /// The resource check for an instant clear applies only on a regular start and scales with the
    /// requested count.
    /// </summary>
    private bool CanStartExtinctStage(int extinctCount)
    {
        if (Engine.Instance.IsRegularStart == true)
        {
            if (!CanStartStage(extinctCount))
            {
                return false;
            }
        }

        return true;
    }

    private void ShowHelpDaiogForExtinctStage()
    {
        HelpType helpType = HelpType.Help_stage;
        SubHelpType sub = SubHelpType.Help_stage_4;
        Engine.Instance.UIContainer.CreateHelpDialog(helpType, sub);
    }

    /// <summary>
    /// Fetches updated mission states from the server and merges them into MissionTable.
    /// </summary>
    public void RequestMissionUpdate()
    {
        MissionStatusUpdateRequestPacket packet = new MissionStatusUpdateRequestPacket();
        StartCoroutine(new PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket>(packet).Go(this, OnMissionStatusUpdateConfirmPacket, true));
    }

    private void OnMissionStatusUpdateConfirmPacket(MissionStatusUpdateConfirmPacket packet)
    {
        MissionSyncData[] missions = packet.UpdatedMissions;
        MissionTable.AppendOrRefreshSyncData(missions);
    }


    //보상아이템 착용
    private void CheckBetterEquip()
    {
        ShowBetterEquipItem();
    }

    public void ShowBetterEquipItem()
    {
        Engine.Instance.BetterEquipedItemManager.CheckBetterEquip();
    }
    #endregion

    #region 정예 스테이지 보상 가져오기

    /// <summary>
    /// Returns whether the elite reward table has an entry for m_mapId. The reward slots are
    /// rebuilt only when the map has changed since the last build.
    /// </summary>
    private bool MakeRewardData()
    {
        bool isReward = false;

        EliteStageTable.EliteStageInfo info = EliteStageTable.Get(m_mapId);

        if (m_mapId != m_changedMapID)
        {
            if (info != null)
                setInventoryData(info.RewardDatas);

            m_changedMapID = m_mapId;
        }

        if (info != null)
            isReward = true;

        return isReward;
    }

   /// <summary>
   /// Rebuilds the reward slots. Old slots are disposed and detached first. Item-group entries are
   /// resolved to a concrete item for the player's class, and group index -1 is skipped.
   /// </summary>
   public virtual void setInventoryData(GachaData[] _arguments)
    {
        DestroyRenderer();
        _scrollViewGrid.transform.DetachChildren();

		for (int i = 0; i < _arguments.Length; ++i)
		{
			GachaData iter = _arguments[i];
			GachaData itemInfo = new GachaData();

			if (iter.gachaType == GachaType.Item_Group)
			{
				if (iter.itemGroupIndex == -1) { continue; }

				// The group and the player's class together choose the item id, and that item's
				// grade, icon and info fill a plain Item entry for the slot.
				int itemTableId = ItemGroupTable.Get(iter.itemGroupIndex, Engine.Instance.PlayerInfo.ClassID);
				ItemInfo info = ItemTable.GetItemInfo(new ItemTableID(itemTableId));

				itemInfo.gachaType = GachaType.Item;
				itemInfo.itemGrade = info.Grade;
				itemInfo.iconURL = info.IconID;
				itemInfo.number = itemTableId;
				itemInfo.itemInfo = info;
			}

			InventoryEquipSlot inventoryEquipSlot = RendererInstantiate(i);
			// Group entries use the resolved itemInfo, and all other rewards use their own
			// data.
			inventoryEquipSlot.SetData((iter.gachaType == GachaType.Item_Group) ? itemInfo : iter, UIStringDatas.StringData.EOF, CreateToolTip);
			listRenderers.Add(inventoryEquipSlot);
		}

        OnSortRenderer();
    }

    /// <summary>
    /// Builds the tooltip text from the reward type: a name for items and stack items, and a label
    /// plus the amount for honor points, gold and gems. Any other type leaves the text empty, so
    /// ToolTipCreater shows nothing.
    /// </summary>
    private void CreateToolTip(GachaData data, Transform transform)
    {
        string toolTipData = String.Empty;

        switch (data.gachaType)
        {
            case GachaType.Item:
                toolTipData = data.itemInfo.Name;
                break;

            case GachaType.Stack_Item:
                toolTipData = data.stackItemInfo.Name;
                break;

            case GachaType.HonorPoint:
                toolTipData = UIStringDatas.GetStringData(UIStringDatas.StringData.HonorPoint) + " " + data.number;
                break;

            case GachaType.Gold:
                toolTipData = UIStringDatas.GetStringData(UIStringDatas.StringData.Gold) + " " + data.number;
                break;

            case GachaType.Gem:
                toolTipData = UIStringDatas.GetStringData(UIStringDatas.StringData.Gem) + " " + data.number;
                break;
        }

        ToolTipCreater(transform, toolTipData);
    }

    /// <summary>
    /// Converts the slot's world position to UI pixels. x and y are scaled by the camera's
    /// height-to-width ratio and half the UIRoot manual width, and the tooltip is raised 50 units.
    /// Example: 1920×1080 gives 0.5625, so x 0.8 becomes 0.45, and with a manual width of 1280 posX
    /// is 288.
    /// </summary>
    private void ToolTipCreater(Transform target, string toolTipData)
    {
        if (String.IsNullOrEmpty(toolTipData))
            return;

        // 해상도가 4:3이 아닐 수 있으므로 보정해주는 값
        float cameraScaleX = target.position.x * ((float)UICameraSingleton.Camera.pixelHeight / (float)UICameraSingleton.Camera.pixelWidth);
        float cameraScaleY = target.position.y * ((float)UICameraSingleton.Camera.pixelHeight / (float)UICameraSingleton.Camera.pixelWidth);

        int manualWidth = Engine.Instance.UIRoot.GetComponent<UIRoot>().manualWidth / 2;
        int posX = (int)(manualWidth * cameraScaleX);
        int posY = (int)(manualWidth * cameraScaleY) + 50;

        m_toolTip = Engine.Instance.UIContainer.CreateTooltipRenderer(toolTipData, posX, posY, true);
        // Drawn one depth above the reward panel so the tooltip is not hidden behind the slots.
        m_toolTip.SetPanelDepth(_ScrollViewPanel.depth + 1);
    }

    /// <summary>
    /// Clones a slot into the grid and adds UIDragScrollView so dragging on a slot scrolls the
    /// reward list.
    /// </summary>
    public InventoryEquipSlot RendererInstantiate(int value)
    {
        InventoryEquipSlot go = Instantiate(_inventoryEquipSlot) as InventoryEquipSlot;
        listRenderers.Add(go);
        go.transform.parent = _scrollViewGrid.transform;
        go.transform.localScale = Vector3.one;
        go.gameObject.AddComponent<UIDragScrollView>();

        return go;
    }

    /// <summary>
    /// Zero-padded to three digits, for example 7 gives "EliteStageRewards007".
    /// </summary>
    protected static string GetRendererName(int i)
    {
        return string.Format("EliteStageRewards{0:000}", i);
    }

    /// <summary>
    /// Renames the slots from startIndex onward after their position in listRenderers.
    /// </summary>
    protected virtual void Renaming(int startIndex)
    {
        for (int i = startIndex; i < listRenderers.Count; i++)
            listRenderers[i].name = GetRendererName(i);
    }

    protected virtual void OnSortRenderer()
    {
        Renaming(0);
        scrollViewpositionReset();
    }

    /// <summary>
    /// Disposes every tracked slot and empties the list before new slots are made.
    /// </summary>
    public void DestroyRenderer()
    {
        scrollViewpositionReset();

        for (int i = 0; i < listRenderers.Count; i++)
        {
            InventoryEquipSlot renderer = listRenderers[i];
            renderer.Dispose();
        }
        listRenderers.Clear();
    }

    /// <summary>
    /// Repositions the grid now and flags it to reposition again. Passing true also scrolls the
    /// view back to its start.
    /// </summary>
    public void scrollViewpositionReset(bool type = false)
    {
        if (m_scrollView == null)
            m_scrollView = _ScrollViewPanel.GetComponent<UIScrollView>();

        _scrollViewGrid.Reposition();
        _scrollViewGrid.repositionNow = true;

        if(type)
            m_scrollView.SetDragAmount(0, 0, false);
    }
    #endregion

    #region Met - ^.^
    /// <summary>
    /// Also closes an open reward tooltip before normal disposal.
    /// </summary>
    public override void DisposeDialog()
    {
        if (m_toolTip != null)
        {
            m_toolTip.DisposeDialog();
        }

        base.DisposeDialog();
    }
    #endregion

    #region Func - Tag
    /// <summary>
    /// Fills tag slot 1 from the stored sub class. When the sub class is set and owned, it shows
    /// the pair's buff and elemental info and enables start. Otherwise it shows the empty state
    /// with start disabled. The data half of Invalidate runs afterwards and can still disable
    /// start.
    /// </summary>
    private void UpdateSubCharInfo()
    {
        m_characterInfos[1].SetClassID(Engine.Instance.BattleTagSubClassId);
        bool state = Engine.Instance.BattleTagSubClassId != ClassID.Invalid.RawValue && Engine.Instance.GetPlayerInfo(Engine.Instance.BattleTagSubClassId) != null ? true : false;

        // State 0 is the "no partner" view and state 1 the "partner chosen" view; exactly one of
        // them is active.
        m_subClassStates[0].SetActive(!state);
        m_subClassStates[1].SetActive(state);

        if (state)
        {
            UpdateBuffData(Engine.Instance.PlayerInfo.ClassID, Engine.Instance.BattleTagSubClassId);

            //엘리멘탈 부분
            UpdateChangeElemental(Engine.Instance.BattleTagSubClassId);

            startButton.isEnabled = true;
        }
        else
        {
            m_buffLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerNoneTitle);
            m_buffValueLabel.text = string.Empty;
            startButton.isEnabled = false;
        }            
    }


    /// <summary>
    /// Looks up the tag buff for the class pair and then its buff definition; if either is missing,
    /// the placeholder title is shown. Options are joined as "desc value", separated by commas, for
    /// example "A 10, B 5" for two options.
    /// </summary>
    private void UpdateBuffData(int mainClassID, int subClassID)
    {
        var tagBuffData = Engine.Instance.DataManager.m_tagBuffTable.GetBuffData(mainClassID, subClassID);

        if (tagBuffData == null)
        {
            m_buffLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerNoneTitle);
            m_buffValueLabel.text = string.Empty;
            return;
        }

        var buffData = Engine.Instance.DataManager.m_buffTable.GetBuffData(new BuffTypeID(tagBuffData.buffTypeId));
        if (buffData == null)
        {
            m_buffLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerNoneTitle);
            m_buffValueLabel.text = string.Empty;
            return;
        }

        m_buffLabel.text = NameTable.GetFullName(buffData.NameTableID);

        OptionValue[] options = UICreatureHelper.GetBuffOption(buffData, 0);
        var sb = new StringBuilder();

        for (int i = 0; i < options.Length; i++)
        {
            OptionValue option = options[i];
            string format = options.Length == 1 || i == options.Length - 1 ? "{0} {1}" : "{0} {1}, ";
            sb.AppendFormat(format, option.GetDesc(), option.GetValue(false));
        }

        m_buffValueLabel.text = sb.ToString();
    }

    /// <summary>
    /// Stores the chosen partner on the engine and saves it locally under the main class, then
    /// refreshes the tag panel.
    /// </summary>
    private void OnSelectSubClass(int classID)
    {
        Engine.Instance.BattleTagSubClassId = classID;
        LocalDataContainer.SetSubClassID(Engine.Instance.PlayerInfo.ClassID, classID);
        LocalDataContainer.SaveData();
        UpdateSubCharInfo();
    }

    /// <summary>
    /// Passes -1 as the current choice when the stored sub class is not owned.
    /// </summary>
    private void OnGoSubClassSelectDialog()
    {
        int classID = Engine.Instance.BattleTagSubClassId;

        if (Engine.Instance.GetPlayerInfo(classID) == null)
        {
            classID = -1;
        }

        Engine.Instance.UIContainer.CreateProofTowerSubClassSelectDialog(classID, OnSelectSubClass, CurrentType.HardStage);
    }

    /// <summary>
    /// The change and select buttons both open the same partner selection dialog.
    /// </summary>
    public void OnTagCharacterChangeButtonClick(GameObject button)
    {
        if (m_changeMemberButton.gameObject == button.gameObject || m_selectMemberButton.gameObject == button.gameObject)
        {
            int classID = Engine.Instance.BattleTagSubClassId;

            if (Engine.Instance.GetPlayerInfo(classID) == null)
            {
                classID = -1;
            }

            Engine.Instance.UIContainer.CreateProofTowerSubClassSelectDialog(classID, OnSelectSubClass, CurrentType.HardStage);
        }
    }
    #endregion

    #region Func - Elemental
    /// <summary>
    /// The main button opens the elemental dialog for the player's class. The sub button needs a
    /// partner that is set and owned, and it opens the info dialog for that partner's class. Both
    /// report back through ElementalcallBack.
    /// </summary>
    public void OnElementalChangeButtonClick(GameObject button)
    {
        if (m_mainElementalChangeButton.gameObject == button.gameObject)
        {
            int classID = Engine.Instance.Player.ClassID;
            Engine.Instance.UIContainer.CreateElementalDialog(classID, ElementalcallBack);
        }
        else if (m_subElementalChangeButton.gameObject == button.gameObject)
        {
            int subClassId = Engine.Instance.BattleTagSubClassId;
            if (Engine.Instance.GetPlayerInfo(subClassId) == null || subClassId == ClassID.Invalid.RawValue)
                return;
            int classID = Engine.Instance.GetPlayerInfo(subClassId).ClassID;
            Engine.Instance.UIContainer.CreateCharacterElementalInfoDialog(classID, ElementalcallBack);
        }
    }

    /// <summary>
    /// Refreshes one elemental readout. The player's class writes slot 0, the owned sub class
    /// writes slot 1, and any other class blanks slot 1. A temporary mock creature built from the
    /// player info supplies the elemental value and is destroyed at the end.
    /// </summary>
    public void UpdateChangeElemental(int classId)
    {
        var player = Engine.Instance.GetPlayerInfo(classId);
        var mockCreature = Engine.Instance.InstantiateMockCreature(player);

        if (classId == Engine.Instance.Player.ClassID)
        {
            if (Engine.Instance.GetPlayerInfo(classId).ElementalType == ElementalType.None)
            {
                m_tagElementalDefaultLabel[0].text = UIStringDatas.GetStringData(UIStringDatas.StringData.ElementalPowerSetNone);
                m_tagElementalSpriteIcon[0].spriteName = UIUnitConverter.GetElementalIconName(-1);
                m_tagElementalValueLabel[0].text = string.Empty;
                m_tagElementalLabel[0].text = string.Empty;
            }
            else
            {
                if (player != null)
                {
                    // The mock takes the class's elemental type so CurrentElementalValue reflects
                    // that type.
                    mockCreature.ElementalType = Engine.Instance.GetPlayerInfo(classId).ElementalType;
                    m_tagElementalSpriteIcon[0].spriteName = UIUnitConverter.GetElementalIconName((int)Engine.Instance.GetPlayerInfo(classId).ElementalType);
                    m_tagElementalValueLabel[0].text = mockCreature.CurrentElementalValue.ToString();
                    m_tagElementalLabel[0].text = UIStringDatas.GetStringData(UIStringDatas.StringData.ElementalPower);
                    m_tagElementalDefaultLabel[0].text = string.Empty;
                }
            }
        }
        else if (classId == Engine.Instance.BattleTagSubClassId && Engine.Instance.GetPlayerInfo(Engine.Instance.BattleTagSubClassId) != null)
        {
            if (Engine.Instance.GetPlayerInfo(classId).ElementalType == ElementalType.None)
            {
                m_tagElementalDefaultLabel[1].text = UIStringDatas.GetStringData(UIStringDatas.StringData.ElementalPowerSetNone);
                m_tagElementalSpriteIcon[1].spriteName = UIUnitConverter.GetElementalIconName(-1);
                m_tagElementalValueLabel[1].text = string.Empty;
                m_tagElementalLabel[1].text = string.Empty;
            }
            else
            {
                if (player != null)
                {
                    mockCreature.ElementalType = Engine.Instance.GetPlayerInfo(classId).ElementalType;
                    m_tagElementalSpriteIcon[1].spriteName = UIUnitConverter.GetElementalIconName((int)Engine.Instance.GetPlayerInfo(classId).ElementalType);
                    m_tagElementalValueLabel[1].text = mockCreature.CurrentElementalValue.ToString();
                    m_tagElementalLabel[1].text = UIStringDatas.GetStringData(UIStringDatas.StringData.ElementalPower);
                    m_tagElementalDefaultLabel[1].text = string.Empty;
                }
            }
        }
        else
        {
            m_tagElementalDefaultLabel[1].text = string.Empty;
            m_tagElementalSpriteIcon[1].spriteName = UIUnitConverter.GetElementalIconName(-1);
            m_tagElementalValueLabel[1].text = string.Empty;
            m_tagElementalLabel[1].text = string.Empty;
        }

        Destroy(mockCreature.gameObject);
    }

    /// <summary>
    /// Shows the stage's monster element value and up to two icons. Fire, water and wood use icon
    /// indices 0, 1 and 2; single-element stages set the second icon to index -1.
    /// </summary>
    private void SetStageElementalInfo(StageElementalType type, int value = 0)
    {
        m_stageElementalValue.text = value.ToString();
        switch (type)
        {
            case StageElementalType.Elemental_FIRE:
                m_elementalSpriteIcon[0].spriteName = UIUnitConverter.GetElementalIconName(0);
                m_elementalSpriteIcon[1].spriteName = UIUnitConverter.GetElementalIconName(-1);
                break;
            case StageElementalType.Elemental_WATER:
                m_elementalSpriteIcon[0].spriteName = UIUnitConverter.GetElementalIconName(1);
                m_elementalSpriteIcon[1].spriteName = UIUnitConverter.GetElementalIconName(-1);
                break;
            case StageElementalType.Elemental_WOOD:
                m_elementalSpriteIcon[0].spriteName = UIUnitConverter.GetElementalIconName(2);
                m_elementalSpriteIcon[1].spriteName = UIUnitConverter.GetElementalIconName(-1);
                break;
            case StageElementalType.Elemental_FIRE_WATER:
                m_elementalSpriteIcon[0].spriteName = UIUnitConverter.GetElementalIconName(0);
                m_elementalSpriteIcon[1].spriteName = UIUnitConverter.GetElementalIconName(1);
                break;
            case StageElementalType.Elemental_FIRE_WOOD:
                m_elementalSpriteIcon[0].spriteName = UIUnitConverter.GetElementalIconName(0);
                m_elementalSpriteIcon[1].spriteName = UIUnitConverter.GetElementalIconName(2);
                break;
            case StageElementalType.Elemental_WATER_WOOD:
                m_elementalSpriteIcon[0].spriteName = UIUnitConverter.GetElementalIconName(1);
                m_elementalSpriteIcon[1].spriteName = UIUnitConverter.GetElementalIconName(2);
                break;
        }
    }
    #endregion

    /// <summary>
    /// Callback shape for starting a room with four blessing flags, a map and a combat ticket type
    /// that defaults to None.
    /// </summary>
    public delegate void StartAction(bool b1, bool b2, bool b3, bool b4, MapID id, CombatTicketType ticketType = CombatTicketType.None);
}
