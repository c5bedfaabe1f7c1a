/*
 * Runs the village heads-up display: it lays out and shows or hides the top, bottom and right-hand
 * buttons, sends most button clicks through OnButtonClick into dialogs, server requests and
 * content actions, and keeps badges and labels up to date. Unity calls Awake, then OnEnable, then
 * Start. Start relies on the badge resets done in Awake and creates the goods bar and the common
 * menu bar that later methods such as UIVisibleMode and SetVillageState use. Update, the inner
 * state machine and two once-a-second coroutines poll managers on Engine.Instance. Server requests
 * run as PacketBoomerangForGameServer coroutines whose confirm callbacks update MissionTable or
 * shop data before the matching dialog opens. The flags m_isPossibleButtonEvent and isButtonEnable
 * gate clicks; tween callbacks, the dialog creators and a half-second timer set them back to true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;


using Assets.Script.Common;
using Assets.Script.Engine;
using Assets.Script.Service;
using Assets.Script;

using ServerLibrary.Packets;
using static ServerLibrary.Packets.Level;
using ServerLibrary.Packets.Guild;
using ServerLibrary.Packets.InfinityTower;
/// <summary>
/// 마을에서 돌아다니는 용자.
/// 이 캐릭터를 조작하며 다른 정보를 UI로 보여준다.
/// 이 클래스를 중심으로 있는 Hero= 용자. 유저가 조종할 수 있는 진짜 클래스.
/// </summary>
public class VillageHUDScene : HUDScene
{

#region Anchor Top
    /// <summary>
    /// Root of the top anchor. RightMenuVisibleMode and IsMoving fade its alpha together with
    /// m_hideSpriteRight, so the top and right menus always appear and disappear as one.
    /// </summary>
    [HeaderAttribute("-Anchor Top")]
    [SerializeField]    
    private GameObject m_topObjectGameObject;

    /// <summary>
    /// Prefab cloned in Start only while m_villageTypeTopGoodsBar is still null. The clone is
    /// parented under m_hideSpriteRight, so it fades with the right menu.
    /// </summary>
    [SerializeField]    
    private VillageTypeTopGoodsBar m_TopGoodsBarPrefab;
    [SerializeField]
    private UIButton m_mailBoxButton;   
    [SerializeField]
    private UIButton m_chatButton;    
    [SerializeField]
    private UIButton m_chatEventButton;

    /// <summary>
    /// Hidden on iPhone in Awake. On other platforms, its active state as set in the scene decides
    /// where Awake places the mail box and chat event buttons.
    /// </summary>
    [SerializeField]    
    private UIButton m_cafeButton;    

    [SerializeField]    
    private GameObject m_chatButtonBadge;
   
    /// <summary>
    /// Its alpha is set together with m_hideSpriteRight in UIVisibleMode, so both side panels share
    /// one visibility value.
    /// </summary>
    [SerializeField]    
    private UISprite m_hideSpriteLeft;
  
    /// <summary>
    /// Parent of the goods bar and the common menu bar. Its alpha tween in RightMenuVisibleMode
    /// carries the finish callback that turns button events back on.
    /// </summary>
    [SerializeField]    
    private UISprite m_hideSpriteRight;

    public VillageMenuRenderer m_menuRenderer;

    /// <summary>
    /// Written by SetNewMailCount. A count of zero leaves the old text in place and only drops the
    /// alpha.
    /// </summary>
    [SerializeField]    
    private UILabel m_mailBoxCount;
   
    public ChannelMoveDialog m_channelMoveDialogPref;
#endregion

#region Tooltip
    /// <summary>
    /// Tooltip
    /// </summary>
    public TooltipRenderer m_tooltipRanderer;

    #endregion

#region Anchor Bottom

    /// <summary>
    /// Handed to the common menu bar as ModalOfHudScene in InitCommonMenuBar.
    /// </summary>
    [SerializeField]
    private GameObject m_modal;

    [SerializeField]
    private UILabel m_connectKeepButtonLabel;

    /// <summary>
    /// Hidden in Start. Its click goes to ConnectKeepButtonClick, which only forwards to
    /// OnConnectKeepRewardRequest.
    /// </summary>
    [SerializeField]
    private UIButton m_connectKeepButton;

    /// <summary>
    /// Shown only by SetRebornButton(true), and then only when the reincarnation switch is nonzero
    /// and the player level equals the max class level.
    /// </summary>
    [HeaderAttribute("-Anchor Bottom")]
    [SerializeField]    
    private UIButton m_rebornButton;
   
    /// <summary>
    /// Opens the world map through GetMissionData: type 4 when the current display type is
    /// EliteStage1, otherwise type 3.
    /// </summary>
    [SerializeField]    
    private UIButton m_combatButton;
 
    [SerializeField]    
    private UIButton m_challengeModeButton;

    [SerializeField]
    private UIButton m_randomRaidButton;
   
    [SerializeField]    
    private UIButton m_grownPackageButton;
    
	[SerializeField]    
	private UIButton m_partyButton;

   	[SerializeField]    
   	private UIButton m_exploreButton;
    
	[SerializeField]    
	private UIButton m_guildButton;
   
    [SerializeField]    
    private UIButton m_dispatchButton;

    [SerializeField]
    private UIButton m_marbleEventButton;
    
    /// <summary>
    /// Text and visibility come from DispatchManager once a second in InvalidateDispatchButton. An
    /// empty string hides it.
    /// </summary>
    public UILabel m_dispatchTime;

    /// <summary>
    /// Sprite name chosen by player class in SetChallengeButtonIconByClassType. The same name is
    /// copied to the challenge button's normal sprite.
    /// </summary>
    public UISprite m_challengeIconSprite;

    /// <summary>
    /// Shows the days left before shop item 7000001 can be bought again. RepeatUpdateStoreInfos
    /// hides it whenever that item is missing, has no state info or can be bought.
    /// </summary>
    [SerializeField]
    private UIContainerProxy m_flatRateButtonDayLabel;

    /// <summary>
    /// Prefab that InstantiateEffect clones under m_EliteRaidEffectPos. The clone is kept in
    /// m_EliteRaidEffect and destroyed again when neither the special boss event nor a raid time
    /// window is open.
    /// </summary>
    [SerializeField]
    private GameObject m_EliteRaidEffectObj;

    [SerializeField]
    private GameObject m_EliteRaidEffectPos;

    [SerializeField]
    private GameObject m_EliteRaidEffectSprite;
    public UISprite m_eliteRaidButtonSprite;
    /// <summary>
    /// Live clone of m_EliteRaidEffectObj, or null. The null checks before creating and destroying
    /// it rely on Unity treating a destroyed object as null.
    /// </summary>
    private GameObject m_EliteRaidEffect;

    /// <summary>
    /// Its particle enable flag is cleared in SetRebornButton, and RightMenuVisibleMode shows or
    /// hides it with the right menu.
    /// </summary>
    [SerializeField]
    private GameObject m_rebornButtonEffect;

    /// <summary>
    /// Map IDs from the last successful elite raid map reply. onEliteRaidTimeCheck walks every
    /// entry to find an open time window.
    /// </summary>
    private MapID[] m_eliteRaidMapIDs;

    /// <summary>
    /// Toggled once a second by OnGuildBattlePossibleTime, and only when the guild battle time
    /// check result differs from its current active state.
    /// </summary>
    [SerializeField]
    private GameObject m_guildBattlePossibleTimeObj;

    /// <summary>
    /// Read from WebEvent in Start and cleared when the event button is clicked.
    /// InvalidateSpecialPackageButton uses it for the notice board badge and for the shared event
    /// mark.
    /// </summary>
    bool m_noticeBoardNewMark;
#endregion

 #region Anchor Bottom Right
 /// <summary>
 /// ToggleDeactive forces this toggle and the shop toggle off before most actions. OnEventToogle
 /// sends the accrue reward request when this toggle is turned off.
 /// </summary>
 [HeaderAttribute("-Anchor Bottom Right")]
    [SerializeField]    
    private UIToggle m_eventToggle;

    [SerializeField]    
    private UIButton m_eventButton;

    [SerializeField]
    private UIButton m_packageEventButton;

    [SerializeField]
    private UIButton m_attendButton;

    [SerializeField]
    private UIButton m_eventMissionButton;

    [SerializeField]
    private UILabel m_eventMissionLabel;

    [SerializeField]    
    private UIToggle m_shopToggle;

    [SerializeField]    
    private UIButton m_shopButton;
    
    [SerializeField]    
    private UIButton m_flatRateButton;

    [SerializeField]    
    private UIButton m_blackMarketButton;

    [SerializeField]
    private UIButton m_treasureChestButton;

    [SerializeField]
    private UIButton m_tradeButton;

    [SerializeField]
    private GameObject m_treasureChestGameObject;

    [SerializeField]
    private GameObject m_treasureChestCountGameObject;

    [SerializeField]
    private UIButton m_inventoryButton;
	[SerializeField]
    private UIButton m_purchaseAttendButton;
    
    [SerializeField]
    private UIButton m_sealedBookButton;

    /// <summary>
    /// UpdateStretchedBG is called on both containers in Start, and again on this one whenever
    /// ShowPurchaseAttenButton changes a button inside it, so the background stays fitted to the
    /// visible buttons.
    /// </summary>
    [SerializeField]
    private MenuButtonContainer m_shopMenuContainer;

    [SerializeField]
    private MenuButtonContainer m_attendMenuContainer;
    
    [SerializeField]
    private UIButton m_accrueTimeEventButton;

    /// <summary>
    /// Rewritten once a second by UpdateAccrueTime with the accrued minutes, capped at the last
    /// reward table entry.
    /// </summary>
    [SerializeField]    
    private UILabel m_accrueTimeEventLabel;
  
    [SerializeField]    
    private Transform m_noticeBoardNewMarkTransform;
  #endregion

 #region Anchor Bottom Button New Mark
    /// <summary>
    /// Awake hides all of these badges. After that, the Invalidate methods called from
    /// RepeatUpdateStoreInfos drive them once a second.
    /// </summary>
    [HeaderAttribute("-Anchor Bottom Button Newbadge")]
    [SerializeField]
    private GameObject m_inventoryNewBadge;

    [SerializeField]    
    private GameObject m_noticeBoardNewBadge;
    
    [SerializeField]    
    private Transform m_treasureChestButtonNewBadge;

    [SerializeField]
    private Transform m_guildButtonNewBadge;

    [SerializeField]    
    private Transform m_dispatchButtonNewBadge;
  
    [SerializeField]    
    private Transform m_grownPackageNewBadge;

    [SerializeField]    
    private Transform m_eventMissionNewBadge;

    [SerializeField]    
    private Transform m_shopButtonNewBadge;
   
    [SerializeField]    
    private Transform m_treasureChestCountButtonNewBadge;

    /// <summary>
    /// Written by two methods in the same tick. InvalidateSpecialPackageButton sets it first, then
    /// InvalidateAccrueTimeButton reads its state and ORs in its own condition, so neither method
    /// clears the other's result.
    /// </summary>
    [SerializeField]    
    private Transform m_eventNewMark;

    [SerializeField]    
    private Transform m_shopNewMark;

    [SerializeField]    
    private Transform m_accrueTimeNewMark;

    /// <summary>
    /// Shown while any sealed book entry is in the repeat-complete state. It is refreshed in Awake
    /// and on every MissionTable.OnMissionsUpdated.
    /// </summary>
    [SerializeField]
    private GameObject m_sealedBookNewMark;

#endregion
    
    
    /// <summary>
    /// Hooks supplied by outside code. InitCommonMenuBar copies several of them (camp fire, town,
    /// village change, friend list, mission, time limit and storage) into m_commonMenuBar during
    /// Start. A delegate assigned afterwards therefore does not reach the menu bar.
    /// </summary>
    public System.Action<bool> OnCharacterStatusChanged = null;
    public System.Action<int> OnChangeEquip = null;
    public System.Action OnQuestList = null;
    public System.Action OnSkillList = null;
    public System.Action OnPartyCampEnter { get; set; }
    public System.Action<MapID> OnSpecialMode = null;
    public System.Action<FriendsListDialog> OnFriendListDialog = null;
    public System.Action<int> OnCreateFriendListDialog = null;
    public System.Action OnCampFireEnter = null;
    public System.Action OnTownEnter = null;
    public System.Action<int> OnChangeVillage = null;
    public System.Action OnConnectKeepRewardRequest = null;
    public System.Action OnItemLevelupSuccess = null;
    public System.Action<MapID> OnCreateInfinityTowerInfoDialog = null;
    public System.Action<MapID> OnAbyssDungeonInfoDialog = null;
    public System.Action OnStartRoomDialogAni = null;
    public System.Action PlayMissionRewardAni = null;
    public System.Action OnCreateTimeLimitDialog = null;
    public System.Action<int> OnCreateMissionDialog = null;
    public System.Action<System.Action> OnStorageDialog = null;

    /// <summary>
    /// 창
    /// </summary>    
    public WorldMapDialog m_worldMapDialog    = null;
    /// <summary>
    /// Unlike m_worldMapDialog, this field is replaced by a newly created dialog on every
    /// CreateEliteWorldMapDialog call.
    /// </summary>
    public WorldMapDialog m_eliteWorldMapDialog = null;

    /// <summary>
    /// While true, OnClickCollider leaves the common menu bar as it is.
    /// </summary>
    private bool m_isPlayingTutorial = false;
    /// <summary>
    /// Loop condition of onEliteRaidGoTime. It is set when a raid map is known and cleared while
    /// the special boss event is active, which ends the loop after its current one-second wait.
    /// </summary>
    [HideInInspector]
    public bool m_isNeedCheckEliteRaidBossTime = false;
    /// <summary>
    /// Stays Invalid until OnEilteRaidInfoReceived stores the first map ID from a successful reply.
    /// CheckEliteRaidSpecialBossOpenState uses it to choose between starting the time loop and
    /// asking the server again.
    /// </summary>
    private MapID EliteRaidMapID = MapID.Invalid;
    
    /// <summary>
    /// Once this holds a dialog, CreateWorldMapRewardDialog exits at once. Within the shown code,
    /// it is never reset to null.
    /// </summary>
    private WorldMapRewardDialog m_worldMapRewardDialog = null;
    private CommonMenuBar m_commonMenuBar = null;
    /// <summary>
    /// State machine stepped every frame by UpdateInnerState. It starts as MatchFailedNotice in
    /// Start and is replaced by MultipleCRMState when the package event button is clicked.
    /// </summary>
    private InnerState m_innerState;
    /// <summary>
    /// Set by IsMoving and consumed by the next SetJoyStickEnabled call, which then skips its menu
    /// tween once.
    /// </summary>
    private bool m_prevSceneIsBattleZone = false;
    /// <summary>
    /// Last mail count seen by Update. SetNewMailCount runs only when the manager's count differs
    /// from this value.
    /// </summary>
    private int m_mailBoxNewItemCount = 0;

    UIContainer m_uiContainer;
    EventNoticeDialog m_eventNoticeDialog = null;
    Webview m_webView = null;

    /// <summary>
    /// Cleared before each sequential popup request and set when a popup actually opens.
    /// OnPremiumCRMAllShow checks it to skip the remaining-time alert.
    /// </summary>
    bool m_premiumCRMShowCheck = false;   
    /// <summary>
    /// Passed as sequentialId by the flat rate button. Any value other than -1 limits the popup
    /// chain to the product whose SequentialShopProductTableID matches it.
    /// </summary>
    public int m_flatRateSequentialID = 0;
    [HideInInspector]
    public int m_latestCleardQuestWorldCategoryId = int.MinValue;
    /// <summary>
    /// Tab index saved by GetMissionData for the mission diary. The dialog creators reset it to -1
    /// once the dialog has been made.
    /// </summary>
    int m_showCurrentTab = -1;

    /// <summary>
    /// Set before an accrue reward request is sent and cleared when it finishes, so
    /// SendAccrueRewardUpdateConfirmPacket ignores calls while one is in flight.
    /// </summary>
    bool m_preventionAccruePacket = false;

    #region Guardian Mission

    [SerializeField]
    private GameObject m_guardianMissionObject;
    [SerializeField]
    private UIButton m_guardianMissionButton;

    /// <summary>
    /// Mission shown in the guardian mission panel. OnGuardianMissionMoveButton reads its
    /// AutoMoveType to decide where to go.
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
    /// Number of sub missions whose QuestState is 1 or 2. InitGuardianMission recounts it from
    /// zero, and a value of zero hides the sub count object.
    /// </summary>
    int m_subTotalCount = 0;

    #endregion

    /// <summary>
    /// True while the inventory dialog bundle is loaded. World map creation uses it to start the
    /// new dialog almost invisible.
    /// </summary>
    public bool IsOpenedInventory
    {
        get { return Engine.Instance.UIContainer.IsLoaded(UIBundleType.InventoryDialog); }
    }

    public bool IsPlayingTutorial
    {
        get { return m_isPlayingTutorial; }
        set { m_isPlayingTutorial = value; }
    }

    /// <summary>
    /// Fetches the DialogOpener on this object, or adds one if none exists. openDialogDelegate is
    /// reassigned to OpenDialog on every access, so the opener always calls back into this HUD.
    /// </summary>
    public DialogOpener dialogOpener
    {
        get
        {
            DialogOpener opener = GetComponent<DialogOpener>();
            if (opener == null)
            {
                opener = gameObject.AddComponent<DialogOpener>();
            }
            opener.openDialogDelegate = OpenDialog;
            return opener;
        }
    }

    /// <summary>
    /// Runs before Start. It places the right menu at once, hides every new badge, lays out the top
    /// buttons by platform, and applies the LocalFormulaTable button switches.
    /// </summary>
    private void Awake()
    {
        // HUD가 시작될 때는 위치를 제자리에 둔다. 
        RightMenuVisibleMode(false, 0f);
        
        // Every badge starts hidden, so nothing shows before the first once-a-second refresh has
        // read real data.
        m_grownPackageNewBadge.gameObject.SetActive(false);
        m_eventMissionNewBadge.gameObject.SetActive(false);
        m_shopButtonNewBadge.gameObject.SetActive(false);
        m_treasureChestButtonNewBadge.gameObject.SetActive(false);
        m_treasureChestCountButtonNewBadge.gameObject.SetActive(false);
        m_eventNewMark.gameObject.SetActive(false);
        m_shopNewMark.gameObject.SetActive(false);
        m_guildButtonNewBadge.gameObject.SetActive(false);
        m_dispatchButtonNewBadge.gameObject.SetActive(false);
        m_accrueTimeNewMark.gameObject.SetActive(false);

        SetSealedBookNewMark();

        // Starts the treasure box info request, with this component as the coroutine host, so the
        // badge data can arrive before the first refresh.
        Engine.Instance.TreasureChestManager.RequestTreasureBoxInfoRequestPacketGO(this);

        // The iPhone build never shows the cafe button, so the mail box and chat event buttons
        // take the two rightmost fixed positions.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            m_cafeButton.gameObject.SetActive(false);
            m_mailBoxButton.gameObject.transform.localPosition = new Vector3(590, -108, 0);
            m_chatEventButton.gameObject.transform.localPosition = new Vector3(520, -97, 0);
        }
        else
        {
            // Other platforms keep the cafe button's active state from the scene. When it is
            // visible, it takes the rightmost slot and the other two buttons shift one slot left.
            bool cafeButtonActiveState = m_cafeButton.gameObject.activeSelf;

            if(cafeButtonActiveState)
            {
                m_cafeButton.gameObject.transform.localPosition = new Vector3(590, -108, 0);
                m_mailBoxButton.gameObject.transform.localPosition = new Vector3(520, -108, 0);
                m_chatEventButton.gameObject.transform.localPosition = new Vector3(450, -97, 0); 
            }
            else
            {
                m_mailBoxButton.gameObject.transform.localPosition = new Vector3(590, -108, 0);
                m_chatEventButton.gameObject.transform.localPosition = new Vector3(520, -97, 0);
            }
        }

        // Each of these LocalFormulaTable switches hides its button when its value is 0. Any other
        // value leaves the button as set in the scene.
        if(LocalFormulaTable.Get(LocalFormulaDataTitle.UIControl_TreasureBoxButton).Value == 0)
        {
            m_treasureChestButton.gameObject.SetActive(false);
        }

        if(LocalFormulaTable.Get(LocalFormulaDataTitle.UIControl_SealedBookButton).Value == 0)
        {
            m_sealedBookButton.gameObject.SetActive(false);           
        }   

        if(LocalFormulaTable.Get(LocalFormulaDataTitle.UIControl_DispatchButton).Value == 0)
        {
            m_dispatchButton.gameObject.SetActive(false);
        }

        // The event mission button is set explicitly either way, because InitEventMission and
        // Start test its activeSelf afterwards.
        if(LocalFormulaTable.Get(LocalFormulaDataTitle.UIControl_Challenge_JermiEventButton).Value == 0)
        {
            m_eventMissionButton.gameObject.SetActive(false);
        }
        else
        {
            m_eventMissionButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Enables the event mission button only when MissionTable has at least one time-limit mission
    /// of type Jermi_Event. With none, the button is disabled and its label is shown; with three,
    /// for example, the button is enabled and the label hidden. It also runs on every
    /// OnMissionsUpdated.
    /// </summary>
    public void InitEventMission()
    {
        // A hidden button, whether switched off in Awake or hidden by the IosReview check in
        // Start, needs no update.
        if (!m_eventMissionButton.transform.gameObject.activeSelf)
        {
            return;
        }
        MissionTimeLimitInfo[] time_mission_arr = MissionTable.GetMissionTimeLimitInfos();
        MissionTimeLimitType type = MissionTimeLimitType.Jermi_Event;

        List<MissionTimeLimitInfo> missionList = new List<MissionTimeLimitInfo>();
        missionList.Clear();
        int time_mission_count = 0;

        for (int i = 0; i < time_mission_arr.Length; i++)
        {
            if (time_mission_arr[i].TimeLimitType == type)
            {
                time_mission_count++;
                missionList.Add(time_mission_arr[i]);
            }
        }

        if (time_mission_count == 0)
        {
            m_eventMissionButton.isEnabled = false;
            m_eventMissionLabel.transform.gameObject.SetActive(true);
        }
        else
        {
            m_eventMissionButton.isEnabled = true;
            m_eventMissionLabel.transform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets up the chat channels and refreshes the reborn button, with the level check enabled.
    /// </summary>
    public void InitializeDialogs()
    {        
        InitChatDialog();
        SetRebornButton(true);
    }

    /// <summary>
    /// Registers the four chat channels with the UI container, then fades the chat object out over
    /// 0.1 seconds so it starts hidden like the right menu.
    /// </summary>
    void InitChatDialog()
    {
        ChatType[] chatTypes = new ChatType[]
		{
			ChatType.All, 
			ChatType.Village,
			ChatType.Whisper,
			ChatType.Guild            
		};

        Engine.Instance.UIContainer.InitChat(chatTypes);        
        OnTweenChatUI(false, 0.1f);        
    }

    /// <summary>
    /// Needs m_uiContainer, so Start calls it only after that field is assigned. The bar is
    /// parented under m_hideSpriteRight to fade with the right menu.
    /// </summary>
    void InitCommonMenuBar()
    {
        m_commonMenuBar = m_uiContainer.CreateCommonMenuBar(transform);
        m_commonMenuBar.transform.parent = m_hideSpriteRight.transform;

        m_commonMenuBar.OnCampFireEnterDelegate = this.OnCampFireEnter;
        m_commonMenuBar.OnTownEnterDelegate = this.OnTownEnter;
        m_commonMenuBar.OnChangeVillageDelegate = this.OnChangeVillage;
        m_commonMenuBar.OnCreateFriendListDialog = this.OnCreateFriendListDialog;
        
		m_commonMenuBar.ModalOfHudScene = m_modal;
        m_commonMenuBar.onUseBuffEvent = villageUI.OnClickUseBuffEvent;
        m_commonMenuBar.OnCreateMissionDialog = this.OnCreateMissionDialog;
        m_commonMenuBar.OnCreateTimeLimitDialog = this.OnCreateTimeLimitDialog;
        m_commonMenuBar.OnStorageDialog = this.OnStorageDialog;
        // The auction entry goes through ReqEnterAuction, which shows a loading dialog while the
        // server request runs.
        m_commonMenuBar.OnActionDialog = () =>
        {
            ReqEnterAuction();
        };

        // Any menu bar button closes the event and shop toggles first.
        m_commonMenuBar.ButtonClickEvent = () =>
        {
            ToggleDeactive();
        };

        // Initialize is called only after every delegate above has been assigned.
        m_commonMenuBar.Initialize();
    }

    // Use this for initialization
    void Start()
    {
        // iOS 외부 결제 불가
        if (Engine.ServerType == LoginConfirmPacket.ServerTypeEnum.IosReview)
        {
            m_grownPackageButton.gameObject.SetActive(false);
            m_flatRateButton.gameObject.SetActive(false);
            m_attendButton.gameObject.SetActive(false);
            m_eventButton.gameObject.SetActive(false);
            m_packageEventButton.gameObject.SetActive(false);
            m_eventMissionButton.gameObject.SetActive(false);
            m_treasureChestButton.gameObject.SetActive(false);
            m_eventToggle.gameObject.SetActive(false);
            m_blackMarketButton.gameObject.SetActive(false);
            m_marbleEventButton.gameObject.SetActive(false);            
        }

        // The connect keep button starts hidden, and the mail count and inventory mark get their
        // first values before the once-a-second refresh.
        m_connectKeepButton.gameObject.SetActive(false);
        SetNewMailCount();
        ShowInventoryNewMark();
        
        // Must be assigned before InitCommonMenuBar and before any method that uses m_uiContainer,
        // such as showInventoryDialog or OnCreateShopDialog.
        m_uiContainer = Engine.Instance.UIContainer;
        
        // The goods bar is created only once; a later Start on the same object reuses it and only
        // refreshes its data.
        if(m_villageTypeTopGoodsBar == null)
        {
            m_villageTypeTopGoodsBar = GameObject.Instantiate(m_TopGoodsBarPrefab) as VillageTypeTopGoodsBar;
            m_villageTypeTopGoodsBar.transform.parent = m_hideSpriteRight.transform;
            m_villageTypeTopGoodsBar.transform.localScale = Vector3.one;
            m_villageTypeTopGoodsBar.transform.localPosition = new Vector3(-640, 0, 0);
        }
        m_villageTypeTopGoodsBar.SetData(this.OnCreateShopDialog, villageUI);

        // When the goods bar shows a dialog, it calls SetCommonMenuBarState, which closes the
        // toggles and slides the menu bar.
        m_villageTypeTopGoodsBar.onShowDialog = this.SetCommonMenuBarState;


        InitCommonMenuBar();

        m_noticeBoardNewMark = WebEvent.IsNewNotiBoard();


        // The inner state machine starts here. UpdateInnerState advances it from the next Update
        // onward.
        m_innerState = new MatchFailedNotice();
        m_innerState.Start(this);

        SetChallengeButtonIconByClassType();

        //최초 실행 주기전에 반드시 한번 호출 해 주어야한다.
        CashBuyer.Instance.ClearProcessingStates();
        CashBuyer.Instance.ProcessPendingPurchase();

        // The effect sprite starts hidden; CheckEliteRaidSpecialBossOpenState then shows it if the
        // special boss event or a raid window is open.
        m_EliteRaidEffectSprite.gameObject.SetActive(false);
        CheckEliteRaidSpecialBossOpenState();

        ShowPurchaseAttenButton();

        // Recalculated after every visibility change above, so both backgrounds match the buttons
        // that remain.
        m_shopMenuContainer.UpdateStretchedBG();
        m_attendMenuContainer.UpdateStretchedBG();

        // Runs for the life of this object, refreshing the accrue time label and the guild battle
        // marker once a second.
        StartCoroutine(OnGuildBattlePossibleTime());
    }

    /// <summary>
    /// Each subscription here has a matching removal in OnDisable, so repeated enable and disable
    /// cycles don't stack handlers.
    /// </summary>
    void OnEnable()
    {
        Engine.Instance.EventUIManager.AddOnUpdateEvent(CheckEliteRaidSpecialBossOpenState);

        MissionTable.OnMissionsUpdated += this.SetSealedBookNewMark;
        MissionTable.OnMissionsUpdated += this.InitEventMission;
        MissionTable.OnMissionsUpdated += InitGuardianMission;
    }

    void OnDisable()
    {
        Engine.Instance.EventUIManager.DeleteOnUpdateEvent(CheckEliteRaidSpecialBossOpenState);

        MissionTable.OnMissionsUpdated -= this.SetSealedBookNewMark;
        
        MissionTable.OnMissionsUpdated -= this.InitEventMission;
        MissionTable.OnMissionsUpdated -= InitGuardianMission;
    }

    /// <summary>
    /// Does nothing until InitCommonMenuBar has created the menu bar in Start.
    /// </summary>
    public void InvalidateCommonMenuButtons()
    {
        if (m_commonMenuBar != null)
        {
            m_commonMenuBar.OnMissionsUpdated();
        }
    }

    /// <summary>
    /// The purchase attend button is visible only when at least one purchase attend info exists,
    /// and never on the IosReview server. The shop container background is refitted afterwards.
    /// </summary>
    public void ShowPurchaseAttenButton()
    {
        if (Engine.ServerType == LoginConfirmPacket.ServerTypeEnum.IosReview)
        {
            m_purchaseAttendButton.gameObject.SetActive(false);
            return;
        }

        bool bEnable = Engine.Instance.PurchaseAttendInfos != null && Engine.Instance.PurchaseAttendInfos.Length > 0;

        m_purchaseAttendButton.gameObject.SetActive( bEnable );
        m_shopMenuContainer.UpdateStretchedBG();
    }
    
    /// <summary>
    /// Shows the research notice dialog only while ResearchLinkDialogState is none of Done, None or
    /// LoseAndDontShow. Afterwards it saves ResearchDialogShowState as true, which stops
    /// ShowResearchPopup from calling it again.
    /// </summary>
    void ShowAndroidResearchDialogShow( )
    {
        // android, ios만 검사   
        if(Engine.ResearchLinkDialogState == ResearchNoticeState.Done)
            return;  
        if(Engine.ResearchLinkDialogState == ResearchNoticeState.None)
            return;
        if(Engine.ResearchLinkDialogState == ResearchNoticeState.LoseAndDontShow)
            return;

        string androidURL = UIStringDatas.GetStringData(UIStringDatas.StringData.AndroidResearchURL);
        string iosURL = UIStringDatas.GetStringData(UIStringDatas.StringData.IosResearchURL);
        // Android opens the Android URL; every other platform opens the iOS URL.
        bool deviceType = (Application.platform == RuntimePlatform.Android) ? true : false;   
		UIContainer uiContainer = Engine.Instance.UIContainer
			;

        var researchDesc = UIStringDatas.GetStringData(UIStringDatas.StringData.ResearchNoticeDesc);   
		uiContainer.CreateNoticeDialog(
			(int)DialogOpenType.OkButton,
			UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
			UIStringDatas.GetStringData(UIStringDatas.StringData.WriteResearchButtonLabel),
			researchDesc,
			delegate() {
				Application.OpenURL(deviceType ? androidURL : iosURL);
			},
			-1f,
			string.Empty,
			true,
			false,
			false
		);
        // 이제 다시는 나타나지 않게 된다.
        LocalDataContainer.ResearchDialogShowState = true;
        LocalDataContainer.SaveData();;
    }


    /// <summary>
    /// Clears m_premiumCRMShowCheck before the request, so OnPremiumCRMAllShow sees only the result
    /// of this request's popups.
    /// </summary>
    public void RequestSequentialShopProductPopupRequestPacket(System.Action onComplete, int sequentialId = -1, bool isShowEvent = false)
    {
        m_premiumCRMShowCheck = false;

        StartCoroutine( RequestSequentialShopProductPopupRequestPacketCo(onComplete, sequentialId, isShowEvent));
    }

    /// <summary>
    /// Stores the server's sequential products and starts the popup chain. On any failed result,
    /// onComplete runs at once and no popup opens.
    /// </summary>
    IEnumerator RequestSequentialShopProductPopupRequestPacketCo(System.Action onComplete, int sequentialId, bool isShowEvent )
    {
        var boo = new PacketBoomerangForGameServer
            <SequentialShopProductPopupRequestPacket, SequentialShopProductPopupConfirmPacket>(
                new SequentialShopProductPopupRequestPacket( ));

        yield return boo.Go(this, null);
        if (boo.Result == PacketBoomerangResult.Success)
        {
            Engine.Instance.ShopDataManager.SetSequentialShopProduct(boo.receivedPacket.SequentialShopProducts );
            OpenSequentialProductPopupStore( onComplete, sequentialId, isShowEvent);
        }
        else
        {
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }

    /// <summary>
    /// Opens at most one notice shop dialog per call. The dialog's OnDispose calls this method
    /// again, so products appear one after another and onComplete runs only when a pass finds
    /// nothing more to show.
    /// </summary>
    void OpenSequentialProductPopupStore(System.Action onComplete, int sequentialID = -1, bool isShowEvent = false)
    {
        ShopDataManager shopDataManager = Engine.Instance.ShopDataManager;

        IList<SequentialShopProduct> shopList = shopDataManager.GetSequentialShopProduct();
            DontShowEventHistory eventHistory = null;
            if (isShowEvent)
            {
                eventHistory = new DontShowEventHistory();
                eventHistory.LoadFromData(DontShowEventHistory.ShowCrmHistoryDataPath);
            }

            for (int i = 0; i < shopList.Count; ++i)
            {
                SequentialShopProduct shopProduct = shopList[i];

                int shopTableID = shopProduct.ShopTableID;

                // With isShowEvent, products the user marked as not to be shown again are skipped.
                // Without it, eventHistory stays null and nothing is skipped here.
                if (eventHistory != null && shopTableID > 0 && eventHistory.IsDoNotShow(shopTableID.ToString()))
                {
                    continue;
                }

                // A product must have a positive ShopTableID and must not already be reported as
                // shown by the shop data manager.
                if (0 < shopList[i].ShopTableID && 
                    shopDataManager.IsShownPopupStoreList(shopList[i].ShopTableID) == false)
                {
                    // sequential id가 요청에 들어오면 하나만 보여준다.
                    if (-1 != sequentialID && sequentialID != shopList[i].SequentialShopProductTableID)
                    {
                        continue;
                    }
                    {
                        NoticeShopDialog dialog = Engine.Instance.UIContainer.CreateNoticeShopDialog(shopList[i].ShopTableID, true);
                        dialog.ShowCRMToggleState(isShowEvent);
                        if (dialog != null)
                        {
                            // On close, the user's do-not-show choice is saved first, then the
                            // chain continues with the same arguments, so the next product honours
                            // that choice.
                            dialog.OnDispose = () =>
                            {
                                if (isShowEvent)
                                {
                                    bool isDoNotShow = dialog.DoNotShowState();

                                    if (isDoNotShow)
                                    {
                                        eventHistory.DoNotShow(shopTableID.ToString());
                                    }
                                }

                                if (eventHistory != null)
                                {
                                    eventHistory.SaveData(DontShowEventHistory.ShowCrmHistoryDataPath);
                                }
                                OpenSequentialProductPopupStore(onComplete, sequentialID, isShowEvent);
                            };
                        }
                    }

                    // The early return leaves onComplete for the final pass of the chain, and the
                    // flag tells OnPremiumCRMAllShow that a popup was shown.
                    m_premiumCRMShowCheck = true;
                    return;
                }
            }

            if (eventHistory != null)
            {
                eventHistory.SaveData(DontShowEventHistory.ShowCrmHistoryDataPath);
            }

        // Reached only when no product passed the filters in this pass.
        if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// Refreshes mission data, then opens the quest book (type 2) with the cleared quest's ID
    /// passed as currentClearId.
    /// </summary>
    public void ReceiveQuestRewardConfirm(MissionQuestBookInfo info)
    {
        var kingdomId = info.ID;
        GetMissionData(2, 0, kingdomId);
    }

    /// <summary>
    /// 적절한 창을 보여준다.
    /// </summary>
    /// <returns></returns>
    public IEnumerator OpenDialog(DialogOpener.DialogOpenerType targetDialog, object[] params_)
    {
        // The reserved dialog opening is cleared to None before the switch, so the reservation is
        // consumed once.
        Engine.Instance.villageDialogOpener = new DialogOpener.DialogOpenerReserveInfo(DialogOpener.DialogOpenerType.None);
        var action = Engine.Instance.ContentsLogicManager.Get<SelectDungeonAction>();
        //인벤토리 오픈
        switch (targetDialog)
        {
            // Cases that read params_ cast the first element directly, so a caller must pass a
            // value of the exact expected type, or the cast throws InvalidCastException.
            case DialogOpener.DialogOpenerType.Inventory:
                showInventoryDialog();
                break;

            //상점 오픈
            case DialogOpener.DialogOpenerType.Shop:
                OnCreateShopDialog((int)params_[0]);
                break;

            //대전 모드 선택 창 오픈
            case DialogOpener.DialogOpenerType.GameModeSelection:
                CreateGameModeDialog();
                break;

            //인피니티 타워 선택 창 오픈
            case DialogOpener.DialogOpenerType.InfinityTowerSelection:
                action.OnInfinityTowerChoice();
                break;

            //인피니티 타워 선택 방 오픈
            case DialogOpener.DialogOpenerType.InfinityTowerRoom:
                action.OnInfinityTower((MapID)params_[0]);
                break;

            //PvP 창 오픈
            case DialogOpener.DialogOpenerType.League:
                action.OnPvpLeage();
                break;

            //레이드 방 선택 창 오픈
            case DialogOpener.DialogOpenerType.RaidSelection:
                action.OnRaid();
                break;

            //어비스 창 오픈
            case DialogOpener.DialogOpenerType.AbyssSelection:
                action.OnAbyss();
                break;

            //어비스 방 오픈
            case DialogOpener.DialogOpenerType.AbyssRoom:
                action.OnAbyssDungeonInfoDialog((MapID)params_[0]);
                break;

            //주간 던전 방 선택 창 오픈
            case DialogOpener.DialogOpenerType.DayDungeon:
                action.OnWeekDayDungeonChoice((int)WeekDungeonType.Weekday);
                break;

            //주간 던전 방 선택 창 오픈
            case DialogOpener.DialogOpenerType.WeekendDungeonRoom:
                action.OnWeekDayDungeonChoice((int)WeekDungeonType.Weekend);
                break;

            //주간 던전 방 선택 창 오픈
            case DialogOpener.DialogOpenerType.WeekdayGoldDungeon:
                action.OnWeekDayDungeonChoice((int)WeekDungeonType.CrystalEgg);
                break;

            //결투장 방 선택 창 오픈
            case DialogOpener.DialogOpenerType.FreeForAll:
                action.OnFreeForAll();
                break;

            //전선 승급후 보여줄 인벤토리 창
            case DialogOpener.DialogOpenerType.ResultSecneToInventory:
            // Both result-scene variants open the same inventory dialog.
            case DialogOpener.DialogOpenerType.ResultSecneToInventoryElite:
                this.showInventoryDialog();
                break;
            //전선 승급후 보여줄 상점 창
            case DialogOpener.DialogOpenerType.ResultSecneToShop:
                this.OnCreateShopDialog(0);
                break;
            //전선 승급후 보여줄 스킬 창
            case DialogOpener.DialogOpenerType.ResultSecneToSkill:
                Engine.Instance.UIContainer.CreateSkillDialog();
                break;

            //월드 맵 창 오픈
            case DialogOpener.DialogOpenerType.WorldMap:
                // Goes through GetMissionData, so the world map (type 3) or the elite world map
                // (type 4) opens only after the mission status reply arrives.
                GetMissionData(3);
                break;
            //월드 맵 엘리트 창 오픈
            case DialogOpener.DialogOpenerType.EliteWorldMap:
                GetMissionData(4);
                break;

            //길드 정보 창 오픈
            case DialogOpener.DialogOpenerType.GuildInfoDialog:
            case DialogOpener.DialogOpenerType.RecommendationGuildInfoDialog:
                // Both guild info cases expect params_[0] to be a GuildID and params_[1] an int.
                Engine.Instance.UIContainer.CreateGuildInfoDialog((GuildID)params_[0], (int)params_[1], false);
                break;

            //전선 승급후 보여줄 상점 창
            case DialogOpener.DialogOpenerType.ResultSecneToShopElite:
                this.OnCreateShopDialog(0);
                break;
            //전선 승급후 보여줄 스킬 창
            case DialogOpener.DialogOpenerType.ResultSecneToSkillElite:
                Engine.Instance.UIContainer.CreateSkillDialog();
                break;

            //길드 맵 창 오픈
            case DialogOpener.DialogOpenerType.GuildMapDialog:
                UIContainer uiContainer = Engine.Instance.UIContainer;
                uiContainer.CreateGuildMapDialog();
                break;

            //여건토벌전 창 오픈
            case DialogOpener.DialogOpenerType.GuildVersusDialog:
                Engine.Instance.UIContainer.CreateGuildVersusDialog();
                break;

            //길드전 창 오픈
            case DialogOpener.DialogOpenerType.GuildWarFareDialog:

                Engine.Instance.UIContainer.CreateGuildWarFareDialog((int)params_[0]);
                break;

            //길드 창 오픈
            case DialogOpener.DialogOpenerType.GuildMainDialog:
                Engine.Instance.UIContainer.CreateGuildMainDialog();
                break;

        }
        // The single yield makes the method a coroutine that ends on the next frame, after all the
        // work above has been done synchronously.
        yield return null;
    }

    /// <summary>
    /// 게임 내의 어떤 씬을 진입하거나 이동할 때 
    /// 로비 UI를 안보이도록 처리한다.
    /// </summary>
    public void IsMoving()
    {
        // The flag makes the next SetJoyStickEnabled skip its menu tween once. The alphas below
        // drop to 0 at once, with no fade.
        m_prevSceneIsBattleZone = true;
        base.SetJoyStickEnabled(true);

        TweenAlpha.Begin(m_hideSpriteRight.gameObject, 0, 0);
        TweenAlpha.Begin(m_topObjectGameObject, 0, 0);

        if(Engine.Instance.UIContainer.ChatObjContainer != null)
        {
            TweenAlpha.Begin(Engine.Instance.UIContainer.ChatObjContainer, 0, 0);
        }
    }

    void Update()
    {
        UpdateInnerState();

        // The mail label is rewritten only when the manager's total count differs from the last
        // count seen.
        if (Engine.Instance.MailBoxManager.GetTotalMailCount() != m_mailBoxNewItemCount)
        {
            m_mailBoxNewItemCount = Engine.Instance.MailBoxManager.GetTotalMailCount();
            SetNewMailCount();
        }
    }

    /// <summary>
    /// Stopping by name first ends a loop started earlier by name, so repeated calls keep only one
    /// loop running.
    /// </summary>
    public void StartRepeatUpdateStoreInfos()
    {
        StopCoroutine("RepeatUpdateStoreInfos");
        StartCoroutine("RepeatUpdateStoreInfos");
    }

    IEnumerator RepeatUpdateStoreInfos()
    {
        while (true)
        {
            // Work is skipped while this component is inactive, but the loop keeps waiting one
            // second per pass.
            if (NGUITools.GetActive(this))
            {
                Engine.Instance.ShopDataManager.UpdateAllShopProductStateInfos();

                // Shop item 7000001 drives the day label: it is shown only when the item exists,
                // has state info and cannot be bought now.
                var product = Engine.Instance.ShopDataManager.GetShopItem(7000001);
                ShopProductStateInfo productState;

                if (product != null &&
                    product.Info.GetShopProductStateInfo(out productState) &&
                    productState.CanBuyProduct() == false)
                {
                    var now = Util.ConvertUnix2DateTime(Util.GetUnixTimeNow());
                    var targetDate = Util.ConvertUnix2DateTime(productState.NextAvailableRemainSec);
                    // One day is added to the gap before formatting. For example, 1 day 22 hours
                    // left becomes 2 days 22 hours before Util.GetString formats it as days.
                    var diff = (targetDate - now).Add(new System.TimeSpan(1, 0, 0, 0));
                    m_flatRateButtonDayLabel.SetText(Util.GetString(diff, DateTimeFormatType.Day));
                    m_flatRateButtonDayLabel.gameObject.SetActive(true);
                }
                else
                {
                    m_flatRateButtonDayLabel.gameObject.SetActive(false);
                }

                // On the IosReview server, badges and popups are not refreshed, which matches the
                // buttons hidden in Start.
                if (Engine.ServerType != LoginConfirmPacket.ServerTypeEnum.IosReview)
                {
                    // inventory
                    // 아이템 발생 마크는 1초마다 멈칫멈칫 보인다. 표시 된 이후로 계속 표시 해 줘야 하기 때문.
                    ShowInventoryNewMark();

                    // shop
                    TryOpenNextPopupStore();

                    // InvalidateSpecialPackageButton must run before InvalidateAccrueTimeButton,
                    // because the latter reads m_eventNewMark's state as set by the former and ORs
                    // in its own result.
                    InvalidateSpecialPackageButton();
                    InvalidateShopButton();
                    InvalidateTreasureChestButton();
                    InvalidateGuildButton();
                    InvalidateDispatchButton();
                    InvalidateEventMissionButton();
                    InvalidateAccrueTimeButton();
                }
            }

            // Each pass waits one second, so badges lag real changes by up to a second.
            yield return new WaitForSeconds(1);
        }
    }


    /// <summary>
    /// BadgeType None hides both badges. New_Badge shows only the new badge. Any other value is
    /// cast to int and shown as a count on the count badge; a value whose integer is 2, for
    /// example, shows "2".
    /// </summary>
    void InvalidateTreasureChestButton()
    {
        if (Engine.Instance.TreasureChestManager.BadgeType() == TreasureChestManager.ETreasureBadgeType.None)
        {
            m_treasureChestButtonNewBadge.gameObject.SetActive(false);
            m_treasureChestCountButtonNewBadge.gameObject.SetActive(false);
            return;
        }

        // 신규 보물상자
        if (Engine.Instance.TreasureChestManager.BadgeType() == TreasureChestManager.ETreasureBadgeType.New_Badge)
        {
            if (m_treasureChestButtonNewBadge != null)
            {
                m_treasureChestButtonNewBadge.gameObject.SetActive(true);
            }
            
            m_treasureChestCountButtonNewBadge.gameObject.SetActive(false);
        }
        // 보물상자
        else
        {
            if( m_treasureChestCountButtonNewBadge != null)
            {
                m_treasureChestCountButtonNewBadge.gameObject.SetActive(true);
                var count = (int)Engine.Instance.TreasureChestManager.BadgeType();
                // The count label is found by the child name "Label" on each refresh, so renaming
                // that child breaks this lookup.
                m_treasureChestCountButtonNewBadge.FindChild("Label").GetComponent<UILabel>().text = count.ToString();
            }

            m_treasureChestButtonNewBadge.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The growth package badge is on when any of the Base, Special1 or Special2 packages has
    /// something to receive. The event mark is on when that is true or when the notice board has
    /// something new.
    /// </summary>
    void InvalidateSpecialPackageButton()
    {
        bool isOn = Engine.Instance.ShopDataManager.HasGrowthPackageSomethingToReceive(new GrowthPackageType[] 
            { GrowthPackageType.Base, GrowthPackageType.Special1, GrowthPackageType.Special2 } );

        m_grownPackageNewBadge.gameObject.SetActive(isOn);
        m_noticeBoardNewBadge.gameObject.SetActive(m_noticeBoardNewMark);

        m_eventNewMark.gameObject.SetActive(isOn || m_noticeBoardNewMark);
    }

    /// <summary>
    /// Runs only when the event mission switch is nonzero, and shows the badge when MissionTable
    /// reports a time-limit event mission clear.
    /// </summary>
    void InvalidateEventMissionButton()
    {
        if (LocalFormulaTable.Get(LocalFormulaDataTitle.UIControl_Challenge_JermiEventButton).Value != 0)
        {
            bool bIsTimeMissionActive = false;
            bIsTimeMissionActive = MissionTable.IsEventMissionTimeLimitClearInfos();
            m_eventMissionNewBadge.gameObject.SetActive(bIsTimeMissionActive);
        }
    }

    /// <summary>
    /// Shows the mark while the stored reward step is below the step earned by the current accrued
    /// minutes. For example, a stored step of 2 and a table step of 3 shows it. The result is ORed
    /// into m_eventNewMark, keeping whatever the special package check set.
    /// </summary>
    void InvalidateAccrueTimeButton()
    {
        bool isShowAccrueTimeNewMark = Engine.Instance.AccrueTimeRewardStep < AccrueRewardTable.GetRewardStep(Util.GetAccrueTimeMinute());
        bool isShowEventNewMark = m_eventNewMark.gameObject.activeSelf;

        m_accrueTimeNewMark.gameObject.SetActive(isShowAccrueTimeNewMark);
        m_eventNewMark.gameObject.SetActive(isShowAccrueTimeNewMark || isShowEventNewMark);
    }

    /// <summary>
    /// The badge and mark are on when any free item tab group is flagged; IndexOf(true) returns -1
    /// when none is.
    /// </summary>
    void InvalidateShopButton()
    {
        IList<bool> tabs = Engine.Instance.ShopDataManager.GetFreeItemTabGroups();
        bool isOn = 0 <= tabs.IndexOf(true);

        if (m_shopButtonNewBadge != null)
        {
            m_shopButtonNewBadge.gameObject.SetActive(isOn);
            m_shopNewMark.gameObject.SetActive(isOn);
        }
    }
    /// <summary>
    /// Only guild members get the badge. Pending accept infos turn it on outright; otherwise the
    /// guild formula UseGuildMissionWeeklyTab decides which mission clear check applies (0 uses the
    /// not-weekly check).
    /// </summary>
    void InvalidateGuildButton()
    {
        bool isOn = false;
        if (Engine.Instance.GuildManager.HasJoinedGuild())
        {
            if (Engine.Instance.GuildManager.myGuildAcceptInfos.Count > 0)
            {
                isOn = true;
            }
            else
            {
                if (GuildFormulaTable.GetGuildFormulaInfo(GuildFormulaName.UseGuildMissionWeeklyTab).Value == 0)
                {
                    isOn = Engine.Instance.GuildManager.IsGuildMissionClearNotWeekly();
                }
                else
                {
                    isOn = Engine.Instance.GuildManager.IsGuildMissionClear();
                }
            }
        }

        m_guildButtonNewBadge.gameObject.SetActive(isOn);
    }

    void InvalidateDispatchButton()
    {//파견 알림
        // The badge and the time label are driven separately: the badge from CheckDispatchNewBad,
        // the label from the time string.
        bool IsOn = Engine.Instance.DispatchManager.CheckDispatchNewBad();
        m_dispatchButtonNewBadge.gameObject.SetActive(IsOn);
        string timeStr = Engine.Instance.DispatchManager.CheckDispatchTimeStaring();
        if (Util.IsNullOrEmpty(timeStr))
        {
            m_dispatchTime.gameObject.SetActive(false);
        }
        else
        {
            m_dispatchTime.gameObject.SetActive(true);
            m_dispatchTime.text = timeStr;
        }
    }

    /// <summary>
    /// 상품권을 여는 기능이랑 연결해서 확실한 시나리오의 안전 함수로 고쳤다.
    /// </summary>
    void TryOpenNextPopupStore()
    {
        var engine = Engine.Instance;
        ShopProductStateInfo info;
        // Opens one CRM popup if the shop data manager reports one. Its OnDispose calls this
        // method again, so queued popups open one at a time; RepeatUpdateStoreInfos also calls it
        // once a second.
        if (engine.ShopDataManager.GetSomeCRMPopupInfo(out info))
        {
            NoticeShopDialog dialog = engine.UIContainer.CreateNoticeShopDialog(info.ShopID, true);
            if (dialog != null)
            {
                dialog.OnDispose = TryOpenNextPopupStore;

            }
        }
    }
    /// <summary>
    /// 연구소 팝업 보여주기
    /// </summary>
    public void ShowResearchPopup()
    {
        // The research dialog is offered only while the saved show state is still false.
        if (LocalDataContainer.ResearchDialogShowState == false)
        {
            ShowAndroidResearchDialogShow();
        }
    }

    /// <summary>
    /// 지형 선택 화면에서 처음엔 LTAB버튼을 가립니다.
    /// </summary>
    public void SetStartMenuVisibleMode(bool isOpenerType)
    {
        // Dialog-opener callers pass true, so the menu appears at once with no tween; then
        // RightMenuVisibleMode turns button events on immediately, since the duration is 0.
        float duration = 0.3f;
        if (isOpenerType)
        {
            duration = 0f;
        }
        RightMenuVisibleMode(true, duration);
    }
    
    /// <summary>
    /// The current state's Update returns true to keep running. On false, End is called,
    /// GetNextState supplies the successor and that state is started; a null successor stops the
    /// machine until a new state is assigned.
    /// </summary>
    void UpdateInnerState()
    {
        if (m_innerState == null) 
            return;

        if(m_innerState.Update(this))
            return;

        m_innerState.End(this);
        m_innerState = m_innerState.GetNextState();
        if (m_innerState != null)
        {
            m_innerState.Start(this);
        }
    }

    /// <summary>
    /// Guardian, Scion, Archer, Priest and Sage each map to a fixed sprite name; every other class
    /// ID falls back to "ChallengeIcon5".
    /// </summary>
    void SetChallengeButtonIconByClassType()
    {        
        int classId = Engine.Instance.Player.ClassID;
        string classSprite;
        if (classId == (int)ClassType.Guardian)
        {
            classSprite = "ChallengeIcon";    
        }
        else if (classId == (int)ClassType.Scion)
        {
            classSprite = "ChallengeIcon3";           
        }
        else if (classId == (int)ClassType.Archer)
        {
            classSprite = "ChallengeIcon2";
        }
        else if (classId == (int)ClassType.Priest)
        {
            classSprite = "ChallengeIcon4";
        }
        else if (classId == (int)ClassType.Sage)
        {
            classSprite = "ChallengeIcon6";
        }
        else
        {
            classSprite = "ChallengeIcon5";
        }

        m_challengeIconSprite.spriteName = classSprite;
        m_challengeModeButton.normalSprite = classSprite;
    }

    /// <summary>
    /// 창이 닫혔을 때 외부에서 이 클래스의 함수로 알림
    /// 
    /// 주인공이 움직이고 있을 때에는
    /// LTAB 같은 혜택 버튼들을 숨겨 둔다.
    /// 주인공이 방금 움직임을 멈췄을 때 그 버튼을 다시 표시해준다.
    /// </summary>
    public override void SetJoyStickEnabled(bool state)
    {
        // The menu is shown when the joystick is disabled and hidden when it is enabled, using a
        // 0.3-second tween.
        base.SetJoyStickEnabled(state);

        // 주인공이 창을 벗어난 후에 멈춰서 조작을 활성화 할 때
        if (m_prevSceneIsBattleZone)
        {
            m_prevSceneIsBattleZone = false;
            return;
        }

        RightMenuVisibleMode(!state, 0.3f);
    }
	#region script
    /// <summary>
    /// 스크립트에 의해 주인공을 조작할 때 안내 문구와 실드막 등을 쓰게 된다.
    /// 이 함수는 그럴 때 버튼들의 기능을 일시 정지 해 주기 위해 활용된다.
    /// </summary>
    public void AllButtonActiveState(bool value)    
    {
        // Shows or hides the main buttons. The reborn button goes through SetRebornButton, so even
        // with value true it appears only at max class level.
        m_mailBoxButton.gameObject.SetActive(value);
        m_inventoryButton.gameObject.SetActive(value);
        m_combatButton.gameObject.SetActive(value);
        m_challengeModeButton.gameObject.SetActive(value);   
        m_shopButton.gameObject.SetActive(value);         
        m_chatButton.gameObject.SetActive(value);        
        SetRebornButton(value);
    }
    #endregion
    public void SetRebornButton(bool value = false)
    {        
        // A reincarnation switch of 0 hides the button whatever the value argument is.
        if(LocalFormulaTable.Get(LocalFormulaDataTitle.UIControl_Reincarnation).Value == 0)
        {
            m_rebornButton.gameObject.SetActive(false);
            return;
        }

        Level maxClassLevel = new Level(FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value);
        if(m_rebornButtonEffect != null)
        {
            // The particle enable flag on the effect is cleared on every call, whether or not the
            // button ends up visible.
            m_rebornButtonEffect.GetComponent<UIParticleSystem>().NotUseParticleEnable = false;
        }

        // 레벨제한 해제
        if (value)
        {
            // The level must equal the max class level exactly; this matches the check
            // OnButtonClick repeats before opening the reborn dialog.
            if(Engine.Instance.PlayerInfo.Level == maxClassLevel)
            {
                m_rebornButton.gameObject.SetActive(true);
            }
            else
            {
                m_rebornButton.gameObject.SetActive(false);
            }            
        }
        else
        {
            m_rebornButton.gameObject.SetActive(false);
        }
    }

    public void SetNewMailCount()
    {
        int mailCount = Engine.Instance.MailBoxManager.GetTotalMailCount();
        
        if (mailCount == 0)
        {
            // A zero count drops the label to 0.001 alpha and leaves its old text unchanged.
            m_mailBoxCount.alpha = 0.001f;
            return;
        }

        m_mailBoxCount.alpha = 1f;
        m_mailBoxCount.text = mailCount.ToString();
    }
        
    public bool MaxLevelCheck()
    {
        int maxClassLevel = FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value;
        // Uses >= against the raw level, so any level at or above the max class level counts,
        // unlike the exact match in SetRebornButton.
        bool maxLvCheck = Engine.Instance.Player.Stat.Level.RawValue >= maxClassLevel;
        
        return maxLvCheck;
    }

    /// <summary>
    /// 인벤토리 버튼에 new마크 표시 기능
    /// Update함수에서 1초 간격으로 업데이트 해 준다.
    /// </summary>
    void ShowInventoryNewMark()
    {
        // Skipped on the IosReview server, which also hides the purchase-related buttons.
        if(Engine.ServerType == LoginConfirmPacket.ServerTypeEnum.IosReview) return;

        // 모든 인벤토리에 새로운 아이템이 있는지.
        bool newArrivalItems = Engine.Instance.InventoryManager.HasNewArrivalAllItems();

        // 펫과 잠재석 리소스에 새로운 게 있는지.
        bool newArrivalPets =
            Engine.Instance.InventoryManager.HasNewArrivalPet() |
            Engine.Instance.InventoryManager.IsNewArrivalStackItem(StackItemType.Rune) |
            Engine.Instance.InventoryManager.IsNewArrivalStackItem( StackItemType.PetUpgradeMaterial);

        // A single new item of any tracked kind turns the badge on.
        SetNewInventoryMark(newArrivalItems || newArrivalPets);
    }

    void SetNewInventoryMark(bool state)
    {
        m_inventoryNewBadge.SetActive(state);
    }

    /// <summary>
    /// 주인공이 데스티네이션 좌표로 이동을 시작했을 때나 사냥기능 버튼등 주인공 움직임과 연관된 버튼들을 제어하고 있다.
    /// </summary>
    /// <param name="state">메뉴 보여줄 것인지</param>    
    public void RightMenuVisibleMode(bool state, float duration = 0.3f)
    {
        // Closes the toggles and blocks button events first. Events come back immediately when the
        // duration is 0, through the tween finish callback when showing, and otherwise only when
        // another method sets m_isPossibleButtonEvent.
        ToggleDeactive();
        m_isPossibleButtonEvent = false;

        // Target alpha is 1 to show and 0 to hide. The top object and the chat fade over the same
        // duration.
        TweenAlpha channelBackGroundTweener = TweenAlpha.Begin(m_hideSpriteRight.gameObject, duration, (state == true) ? 1 : 0);
            
        TweenAlpha.Begin(m_topObjectGameObject, duration, (state == true) ? 1 : 0);
        OnTweenChatUI(state, duration);

        if(duration <= 0)
        {
            m_isPossibleButtonEvent = true;            
        }

        if(state)
        {
            // SetButtonEventState is called by its string name when the fade-in finishes, so
            // renaming that method breaks the callback.
            channelBackGroundTweener.eventReceiver = gameObject;
            channelBackGroundTweener.callWhenFinished = "SetButtonEventState";
        }

        if(m_rebornButtonEffect != null)
        {
            m_rebornButtonEffect.SetActive(state);
        }
    }    

    /// <summary>
    /// Does nothing when the UI container has no chat object yet.
    /// </summary>
    void OnTweenChatUI(bool state, float duration = 0.1f)
    {
        if(Engine.Instance.UIContainer.ChatObjContainer != null)
                TweenAlpha.Begin(Engine.Instance.UIContainer.ChatObjContainer, duration, (state == true) ? 1 : 0);
    }

    /// <summary>
    /// Called by name from the tween finish callback in RightMenuVisibleMode.
    /// </summary>
    public void SetButtonEventState()
    {
        m_isPossibleButtonEvent = true;
    }

    /// <summary>
    /// 인벤토리 창을 보여준다
    /// </summary>
    public void showInventoryDialog(Action onDispose = null)
    {
       	// The first callback passes the inventory show state to OnCharacterStatusChanged and
       	// UIVisibleMode, which hides the HUD while the inventory is shown. The second runs
       	// onDispose, then shows the speech bubbles again.
       	Engine.Instance.UIContainer.CreateInventoryDialog(delegate(bool bShow){
				if (OnCharacterStatusChanged != null)
				{
					OnCharacterStatusChanged(bShow);
				}

				UIVisibleMode(bShow);
			}, delegate{ 
                if (onDispose != null)
                {
                    onDispose();
                }
                SpeechBubbleVisibleRefresh();
		 }
		);

        // Speech bubbles fade out over 0.2 seconds when the inventory opens, and
        // SpeechBubbleVisibleRefresh fades them back in on dispose.
        m_uiContainer.GetSpeechBubbleContainers().SetContainerVisibleMode(false, 0.2f);
        isButtonEnable = true;
    }

    void SpeechBubbleVisibleRefresh()
    {
        m_uiContainer.GetSpeechBubbleContainers().SetContainerVisibleMode(true, 0.2f);
    }

    /// <summary>
    /// 메일함 창을 보여준다
    /// </summary>
    /// <param name="nDepth">다른 창과의 탭 순서</param>
    public void ShowMailBox(int nDepth)
    {
        // nDepth is passed unchanged to the mail box action's Show.
        var action = Engine.Instance.ContentsLogicManager.Get<MailBoxAction>();
        action.Show(nDepth);
        isButtonEnable = true;
    }
   
    /// <summary>
    /// 선택한 유저의 캐릭터 정보창을 보여준다
    /// </summary>
    /// <param name="target">캐릭터 정보 컴포넌트</param>
    /// <param name="rankingInfo">캐릭터 랭킹 정보</param>
    /// <param name="guildName">캐릭터의 길드 이름</param>
    public void CreateCharacterInfoDialog(CreatureInfo target, CreatureRankingInfo rankingInfo, string guildName)
    {
        m_uiContainer.CreateCharacterInfoDialog(target, rankingInfo, guildName);
    }


    /// <summary>
    /// 전선 선택 화면에 표시할 스테이지들의 정보를 보내줌    
    /// </summary>
    public void onDungeonAction(MapID mapID)
    {
        // The selected map is handed to the world selection action.
        var action = Engine.Instance.ContentsLogicManager.Get<SelectWorldAction>();
        action.OnSelect(mapID);
    }

    void onMailButtonClick()
    {
        onMouseClicked(gameObject);
    }	


    /// <summary>
    /// Both toggles are forced off; setting the event toggle's value can fire OnEventToogle through
    /// its bound handler.
    /// </summary>
    void ToggleDeactive()
    {
        m_eventToggle.value = false;		
        m_shopToggle.value = false;        
    }
    public void OnButtonClick(GameObject target)
    {
        // The toggles close and the menu bar slides in even for a click that the checks below then
        // reject.
        ToggleDeactive();
        SetCommonMenuBarState(false);

        // Button events stay off while a menu fade is running or while UIVisibleMode has hidden
        // the HUD.
        if (false == IsPossibleButtonEvent)
        {
            return;
        }

        // 버튼 반복 클릭 방지
        if (isButtonEnable == false)
        {
            return;
        }

        // Blocks further clicks. onButtonsEnableTrue turns them back on after 0.5 seconds, and
        // dialog creators such as OnCreateShopDialog may do so sooner.
        isButtonEnable = false;

        // 카페 홈으로 이동
        if (target == m_cafeButton.gameObject && Application.isEditor == false)
        {
            SingletonMonoBehaviour<AnalyticsSingleton>.Instance.ExecuteNcSdkHome();
        }
        if (target == m_mailBoxButton.gameObject)
        {      
            ShowMailBox(0);
        }


        if (target == m_inventoryButton.gameObject)
        {		
			showInventoryDialog();
        }

        if (target == m_combatButton.gameObject)
        {
			// 출전
			// 챌린지 같은 곳에서는 월드맵 UI위치로
            

            if (WorldMapCategorySelector.NowShowType.MapDisplayType == WorldMapDisplayType.EliteStage1)
            {
                GetMissionData(4);
            }
            else
            {
                GetMissionData(3);
            }                    
        }

        if (target == m_challengeModeButton.gameObject)
        {           		
            CreateGameModeDialog();           
        }

        if (target == m_shopButton.gameObject)
        {        
            OnCreateShopDialog(0);
        }

        if (target == m_grownPackageButton.gameObject)
        {
            
            CreateGrowthPackageDialog();
        }

        if (target == m_flatRateButton.gameObject)
        {   
            OnPremiumPackageButtonClick();
        }

        if (target == m_attendButton.gameObject)
        {
            Engine.Instance.UIContainer.CreateAttenDialog(false);
        }

        if (target == m_eventMissionButton.gameObject)
        {
            Engine.Instance.UIContainer.CreateEventMissionDialog(false);
        }

        if (target == m_eventButton.gameObject)
        {
            // Clicking clears the notice board mark, closes any earlier web view before creating a
            // new one, and gives the notice dialog CloseWebView and the web view back action as
            // its callbacks.
            m_noticeBoardNewMark = false;
            WebEvent.DisableIsNewNotiBoard(this);
			CloseWebView();

            m_webView = Util.CreateWebView(Engine.Instance.UIRoot, WebEvent.GetEventNotiBoardUrl(), new Vector2(0, 90f), new Vector2(0, 0), OnPageLoadFinished);
			m_eventNoticeDialog = Engine.Instance.UIContainer.CreateEventNoticePopUp(UIStringDatas.GetStringData(UIStringDatas.StringData.PushTitleNotice), null, CloseWebView, OnClickBackButton);
        }

        if (target == m_packageEventButton.gameObject)
        {
            // The multiple CRM history file is deleted and both popup store lists are refreshed
            // before MultipleCRMState starts, so the state begins with no stored do-not-show
            // choices.
            System.IO.File.Delete(DontShowEventHistory.MultipleCrmHistoryDataPath);
            Engine.Instance.ShopDataManager.IsShowPopupStoreListRefresh();
            Engine.Instance.ShopDataManager.IsShowMultiplePopupStoreListRefresh();
            m_innerState = new MultipleCRMState();
            m_innerState.Start(this);
        }

        if (target == m_randomRaidButton.gameObject)
        {
            var action = Engine.Instance.ContentsLogicManager.Get<SelectDungeonAction>();
            action.OnEliteRaid();
        }

        if (target == m_partyButton.gameObject)
        {
            CreateParty();
        }

        if (target == m_treasureChestButton.gameObject)
        {
            CreateTreasureChest();
        }

        if (target == m_guildButton.gameObject)
        {  
            GuildManager guildManager = Engine.Instance.GuildManager;
            if (guildManager.myGuildInfo.IsValidGuildInfo())
            {
                Engine.Instance.UIContainer.CreateGuildMainDialog();
            }
            else
            {
                Engine.Instance.UIContainer.CreateGuildListDialog();
            }
        }

        if (target == m_dispatchButton.gameObject)
        {  
            Engine.Instance.UIContainer.CreateDispatchDialog();
        }

        if (target == m_tradeButton.gameObject)
        {
            Engine.Instance.UIContainer.CreateTradeDialog();
        }
        if (target == m_blackMarketButton.gameObject)
        {
            Engine.Instance.UIContainer.CreateShopDialog(ShopType.Cash, 0, null);
        }

        // 환생 
        if (target == m_rebornButton.gameObject && Engine.Instance.PlayerInfo.Level == new Level(FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value)
            && LocalFormulaTable.Get(LocalFormulaDataTitle.UIControl_Reincarnation).Value != 0)
        {
            CreateRebornConfirmDialog();
        }

        if (target == m_purchaseAttendButton.gameObject)
        {
            OnShowPurchaseAttendDialog(0);
        }

        if (m_sealedBookButton != null && target == m_sealedBookButton.gameObject)
        {
            CreateSealedBookDialog();
        }

        if (target == m_accrueTimeEventButton.gameObject)
        {
            Engine.Instance.UIContainer.CreateAccrueTimeEventDialog();
        }

        if (m_marbleEventButton != null && target == m_marbleEventButton.gameObject)
        {
            Engine.Instance.MarbleEventManager.RequestOpenEvent();
        }

        // Every accepted click, whatever its target, ends by starting the 0.5-second re-enable
        // timer.
        StartCoroutine(onButtonsEnableTrue());
    }

    public void OnEventToogle(GameObject target)
    {
        // The toggle's value is already false here once it has been turned off, so the accrue
        // request goes out when the event menu closes.
        if(m_eventToggle.value == false && target == m_eventToggle.gameObject)
        {
            SendAccrueRewardUpdateConfirmPacket();
        }
    }

    void OnShowPurchaseAttendDialog( int nStartIdx = 0 )
    {
        // Opens the purchase attend dialog for one index, and closing it queues the next index.
        // With three infos, dialogs 0, 1 and 2 open in turn, and index 3 fails the length check
        // and ends the chain.
        if (Engine.Instance.PurchaseAttendInfos == null || Engine.Instance.PurchaseAttendInfos.Length <= nStartIdx)
            return;

        var attendInfo = Engine.Instance.PurchaseAttendInfos[nStartIdx];

        Engine.Instance.UIContainer.CreateAttendPurchaseDialog( attendInfo, false, () =>
            {
                StartCoroutine( QueuingShowPurchaseAttendDialog(nStartIdx + 1));
            }
        );
    }

    IEnumerator QueuingShowPurchaseAttendDialog( int nIndex )
    {
        // Waits until the previous dialog bundle is unloaded, plus one more frame, so two attend
        // dialogs never overlap.
        while(Engine.Instance.UIContainer.IsLoaded(UIBundleType.AttendPurchaseDialog))
            yield return null;
        yield return null;

        OnShowPurchaseAttendDialog(nIndex);
    }

    public void CreateRebornConfirmDialog()
    {
        // After the reborn confirm dialog, RebornComplete runs, then FirstGuardianLevelup.
        Engine.Instance.UIContainer.CreateRebornConfirmDialog(RebornComplete);
    }

    void RebornComplete()
    {
        // The goods bar icon is reset to the new class and the reborn button is checked again
        // before the completion dialog opens.
        SetCharacter(Engine.Instance.PCClassID);
        SetRebornButton(true);

        Engine.Instance.UIContainer.CreateRebornComplete(FirstGuardianLevelup);
    }

    void FirstGuardianLevelup()
    {
        // The third argument to the level-up notice is passed as true.
        Engine.Instance.UIContainer.CreateLevelupNoticeDialog(Engine.Instance.PlayerInfo.Level.RawValue, null, true);
    }

    #region 파티
    /// <summary>
    /// 파티창 
    /// </summary>
    private void CreateParty()
    {
    }
    #endregion


    #region 보물상자
    private void CreateTreasureChest()
    {
        // Opens the treasure chest dialog through the UI container.
        Engine.Instance.UIContainer.CreateTreasureChestDialog();
    }
    #endregion

	/// <summary>
	/// 웹뷰 페이지가 모두 로딩 된 후, 뒤로가기 가능 여부 액션
	/// </summary>
	/// <param name="canGoBack">뒤로가기 가능 여부</param>
	void OnPageLoadFinished(bool canGoBack)
	{
		// Forwards the web view's back-history state to the notice dialog's back button.
		m_eventNoticeDialog.ToggleBackButton(canGoBack);
	}

	/// <summary>
	/// 웹뷰 뒤로가기
	/// </summary>
	void OnClickBackButton()
	{
		// A back press after the web view has been closed does nothing.
		if (m_webView == null)
		{
			return;
		}

		m_webView.Back();
	}

	/// <summary>
	/// 웹뷰를 닫는다
	/// </summary>
	private void CloseWebView()
	{
		// The field is nulled after Close, so a second call returns early.
		if (m_webView == null)
		{
			return;
		}

		m_webView.Close();
		m_webView = null;
	}
    
  
    IEnumerator onButtonsEnableTrue()
    {
        // The half-second wait is the repeat-click lockout started at the end of OnButtonClick.
        yield return new WaitForSeconds(0.5f);
        isButtonEnable = true;
    }

    /// <summary>
    /// m_isPossibleButtonEvent tracks HUD fades and visibility; isButtonEnable is the short
    /// repeat-click lock. OnButtonClick needs both to be true.
    /// </summary>
    bool m_isPossibleButtonEvent = true;
    bool isButtonEnable = true;
    public override bool IsPossibleButtonEvent
    {
        get { return m_isPossibleButtonEvent; }                
    }

    void OnPremiumPackageButtonClick()
    {
        // The popup store list is refreshed first, then the sequential popup chain runs with
        // OnPremiumCRMAllShow as its completion.
        Engine.Instance.ShopDataManager.IsShowPopupStoreListRefresh();
        RequestSequentialShopProductPopupRequestPacket(OnPremiumCRMAllShow, m_flatRateSequentialID);
    }

    void OnPremiumCRMAllShow()
    {
        // When the chain showed a popup, no remaining-time alert appears, and isButtonEnable is
        // left to the half-second timer.
        if( m_premiumCRMShowCheck )
        {
            return;
        }

        var premiumProduct = Engine.Instance.ShopDataManager.GetShopItem(7000001);
        ShopProductStateInfo productState;
        
        if (premiumProduct != null && 
            premiumProduct.Info.GetShopProductStateInfo(out productState) &&
            productState.CanBuyProduct() == false)
        {
            var now = Util.ConvertUnix2DateTime(Util.GetUnixTimeNow());
            var targetDate = Util.ConvertUnix2DateTime(productState.NextAvailableRemainSec);
            // The same one-day padding as the button label: 0 days 5 hours left is reported as 1
            // day 5 hours.
            var diff = (targetDate - now).Add(new System.TimeSpan(1, 0, 0, 0));

            string secondString = Util.GetString(diff, DateTimeFormatType.Day);

            m_uiContainer.CreateDialog((int)DialogOpenType.OkButton,
                                    UIStringDatas.GetString(UIStringDatas.StringData.SystemDialogNotice),
                                    UIStringDatas.GetString(UIStringDatas.StringData.Confirm),
                                    UIStringDatas.GetString(UIStringDatas.StringData.FlatRateRemainTimeAlert,secondString));
        }
        isButtonEnable = true;
    }


    


    void CreateGrowthPackageDialog()
    {
        // These creators turn isButtonEnable back on at once instead of waiting for the timer.
        m_uiContainer.CreateGrowthPackageDialog();
        isButtonEnable = true;
    }

    public void CreateGameModeDialog()
    {
        m_uiContainer.CreateGameModeDialog(OnCreateShopDialog);
        isButtonEnable = true;
    }

    public void EventMissionShow(Action onComplete = null)
    {
        Engine.Instance.UIContainer.CreateEventMissionDialog(true, onComplete);
    }

    /// <summary>
    /// Refreshes mission status, then opens a dialog by type: 1 the mission diary, 2 the quest
    /// book, 3 the world map, 4 the elite world map. Any other type only logs an error. showCurTab
    /// is stored before the request, so the diary can read it in its callback.
    /// </summary>
    public void GetMissionData(int type, int showCurTab = 0, int currentClearId = -1)
    {
        MissionStatusUpdateRequestPacket packet = new MissionStatusUpdateRequestPacket();
        var boomerang = new PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket>(packet);

		m_showCurrentTab = showCurTab;

        if (type == 1)
        {
            StartCoroutine(boomerang.Go(this, CreateMissionDiaryWindow));
        }
        else if (type == 2)
        {
			StartCoroutine(boomerang.Go(this, delegate(MissionStatusUpdateConfirmPacket p) { CreateQuestBookDialog(p, currentClearId); }));
        }
        else if (type == 3)
        {
            StartCoroutine(boomerang.Go(this, CreateWorldMapDialog));
        }
        else if (type == 4)
        {
            StartCoroutine(boomerang.Go(this, CreateEliteWorldMapDialog));
        }
        else
        {
            Debug.LogError("Invalid type: " + type);
        }
    }

    public void RequestMissionUpdateAndInvalidate()
    {
        MissionStatusUpdateRequestPacket packet = new MissionStatusUpdateRequestPacket();
        var boomerang = new PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket>(packet);
        // Only merges the updated missions into MissionTable; no dialog is opened.
        StartCoroutine(boomerang.Go(this, OnMissionStatusUpdateConfirmPacket));
    }

    void InstantiateEffect()
    {
        // Nothing is created when no effect prefab is assigned. The clone's particle depth is set
        // to the next free depth under its parent.
        if (m_EliteRaidEffectObj == null)
        {
            return;
        }

        m_EliteRaidEffect = NGUITools.AddChild(m_EliteRaidEffectPos.gameObject, m_EliteRaidEffectObj);
        m_EliteRaidEffect.GetComponent<UIParticleSystem>().depth = NGUITools.CalculateNextDepth(m_EliteRaidEffectPos);
        m_EliteRaidEffect.GetComponent<UIParticleSystem>().NotUseParticleEnable = false;
    }

    public void OnClickCollider()
    {
        // Collider clicks slide the common menu bar in, except during a tutorial.
        if (m_isPlayingTutorial)
        {
            return;
        }

        SetCommonMenuBarState(false);
    }

    void SetCommonMenuBarState(bool state)
    {
        ToggleDeactive();

        // Unity's bool conversion also treats a destroyed menu bar as missing.
        if (!m_commonMenuBar)
        {
            return;
        }

        // The slide and its sound happen only when the requested state differs from the bar's
        // current isSlideIn.
        if (m_commonMenuBar.isSlideIn != state)
        {
            AudioController.Play("UI_Slide_Button");
            m_commonMenuBar.Slide(state);
        }
    }

    void CreateMissionDiaryWindow(MissionStatusUpdateConfirmPacket packet)
    {
        // Mission data is merged before the diary opens, so the dialog reads fresh state; the
        // stored tab is then cleared to -1.
        OnMissionStatusUpdateConfirmPacket(packet);
        m_uiContainer.CreateMissionDiaryDialog(m_showCurrentTab, villageUI.RequestMissionUpdate, OnCloseMissionDiaryDialog);
        m_showCurrentTab = -1;
        isButtonEnable = true;
    }

    void OnCloseMissionDiaryDialog()
    {
        // When the diary closes, an open inventory refreshes its window data.
        InventoryDialog inventoryDialog = Engine.Instance.UIContainer.GetLoadedDialog<InventoryDialog>(UIBundleType.InventoryDialog);
        if (inventoryDialog != null)
        {
            inventoryDialog.Window.RefreshData();
        }
    }

    public void TryShowWorldMapRewardDialog(MapInfoKey worldMapCategory)
    {
        // A category of -1 means the map category currently being shown.
        if (worldMapCategory.Category == -1)
        {
            worldMapCategory = WorldMapCategorySelector.NowShowType.MapInfoKey;
        }

        StartCoroutine(CreateWorldMapRewardDialog(worldMapCategory));
    }

    void CreateQuestBookDialog(MissionStatusUpdateConfirmPacket packet, int currentClearId = -1)
    {
        OnMissionStatusUpdateConfirmPacket(packet);

        // The current world map category is used unless a cleared quest's category was stored,
        // which is used once and then reset.
        int worldCategoryId = WorldMapCategorySelector.NowShowType.MapInfoKey.Category;
        if (m_latestCleardQuestWorldCategoryId != int.MinValue)
        {
            worldCategoryId = m_latestCleardQuestWorldCategoryId;
            m_latestCleardQuestWorldCategoryId = int.MinValue;
        }

        m_uiContainer.CreateQuestDialog(worldCategoryId, onDungeonAction, currentClearId);
        m_showCurrentTab = -1;
        isButtonEnable = true;
    }

    void CreateWorldMapDialog(MissionStatusUpdateConfirmPacket packet)
    {
        OnMissionStatusUpdateConfirmPacket(packet);
        // Any open world map choice dialog is destroyed first. An existing world map dialog is
        // only switched to the current category and keeps its handlers, so they are added once.
        Engine.Instance.UIContainer.DestroyWorldMapChoiceDialog();
        isButtonEnable = true;

        if (m_worldMapDialog != null)
        {
            m_worldMapDialog.setWorldMapNumber(WorldMapCategorySelector.NowShowType.MapInfoKey.Category);
            return;
        }

        m_worldMapDialog = Engine.Instance.UIContainer.CreateWorldmapDialogSwitchingType();
        m_worldMapDialog.ShowShopDialog += OnCreateShopDialog;
        m_worldMapDialog.ShowQuestDialog += GetMissionData;
        m_worldMapDialog.ShowStarRewardsDialogDelegate += this.TryShowWorldMapRewardDialog;
        m_worldMapDialog.OnCreateInventory += this.showInventoryDialog;
        m_showCurrentTab = -1;

        // With the inventory open, the new map fades to 0.005 alpha over 0.05 seconds;
        // UIVisibleMode brings it back when the inventory closes.
        if (IsOpenedInventory)
        {
            TweenAlpha.Begin(m_worldMapDialog.gameObject, 0.05f, 0.005f);
        }
    }

    void CreateEliteWorldMapDialog(MissionStatusUpdateConfirmPacket packet)
    {
        OnMissionStatusUpdateConfirmPacket(packet);
        Engine.Instance.UIContainer.DestroyWorldMapChoiceDialog();
        isButtonEnable = true;

        // A new elite world map dialog is created on each call, and its handlers are added to that
        // new dialog.
        m_eliteWorldMapDialog = Engine.Instance.UIContainer.CreateWorldmapDialogSwitchingType();
        m_eliteWorldMapDialog.ShowShopDialog += OnCreateShopDialog;
        m_eliteWorldMapDialog.ShowQuestDialog += GetMissionData;
        m_eliteWorldMapDialog.ShowStarRewardsDialogDelegate += this.TryShowWorldMapRewardDialog;
        m_eliteWorldMapDialog.OnCreateInventory += this.showInventoryDialog;
        m_showCurrentTab = -1;

        if (IsOpenedInventory)
        {
            TweenAlpha.Begin(m_eliteWorldMapDialog.gameObject, 0.05f, 0.005f);
        }
    }

    public WorldMapDialog GetWorldMapDialog()
    {
        return m_worldMapDialog;
    }

    public void CloseWorldmapDialog()
    {
        // Fades the normal world map out at once; the field keeps its reference.
        if (m_worldMapDialog != null)
        {
            m_worldMapDialog.fadeOutEffect(0f);
        }
    }

    public WorldMapDialog GetEliteWorldMapDialog()
    {
        return m_eliteWorldMapDialog;
    }

    public void CloseEliteWorldmapDialog()
    {
        if (m_eliteWorldMapDialog != null)
        {
            m_eliteWorldMapDialog.fadeOutEffect(0f);
        }
    }

    public void CheckEliteRaidSpecialBossOpenState()
    {
        // Runs in Start and on each EventUIManager update event. An active special boss event
        // shows the sprite and effect and stops the time loop; otherwise the effect is removed and
        // the raid time windows decide.
        EventInfoManager.Element[] elements = Engine.Instance.EventInfoManager.GetElementByServerEventType(ServerEventType.EliteRaid_SpecialBoss);
        bool state = (elements.Length > 0) ? true : false;

        if (state)
        {
            if (m_isNeedCheckEliteRaidBossTime)
            {
                m_isNeedCheckEliteRaidBossTime = false;
            }
            m_EliteRaidEffectSprite.SetActive(true);
            if (m_EliteRaidEffect == null)
            {
                InstantiateEffect();
            }
        }
        else
        {
            if (m_EliteRaidEffect != null)
            {
                UnityEngine.Object.Destroy(m_EliteRaidEffect);
            }

            m_EliteRaidEffectSprite.SetActive(false);

            // With a known raid map, the time loop is restarted; without one, the raid map IDs are
            // requested from the server first.
            if (EliteRaidMapID != MapID.Invalid)
            {
                m_isNeedCheckEliteRaidBossTime = true;
                StartCoroutine(onEliteRaidGoTime());
            }
            else
            {
                setDataEliteRaidDungeon();
            }
        }
    }

    void setDataEliteRaidDungeon()
    {
        // The three strings are passed as the request's connection failure, no response and
        // failure messages.
        var packet = new CoopEliteBattleMapIDRequestPacket();
        var Boomerang = new PacketBoomerangForGameServer<CoopEliteBattleMapIDRequestPacket, CoopEliteBattleMapIDConfirmPacket>(packet,
                                                                                                                               UIStringDatas.GetStringData(UIStringDatas.StringData.ServerConnectingFailed),
                                                                                                                               UIStringDatas.GetStringData(UIStringDatas.StringData.ServerNotResponse),
                                                                                                                               UIStringDatas.GetStringData(UIStringDatas.StringData.Failed));
        StartCoroutine(Boomerang.Go(this, OnEilteRaidInfoReceived));
    }

    void OnEilteRaidInfoReceived(CoopEliteBattleMapIDConfirmPacket packet)
    {
        // A failed reply, or an Invalid first map ID, leaves EliteRaidMapID unchanged and starts
        // no loop.
        if (packet.IsSuccess == true)
        {
            if (packet.MapIDs[0] == MapID.Invalid)
            {
                return;
            }
            EliteRaidMapID = packet.MapIDs[0];
            m_eliteRaidMapIDs = packet.MapIDs;
            m_isNeedCheckEliteRaidBossTime = true;

            StartCoroutine(onEliteRaidGoTime());
        }
    }

    IEnumerator onEliteRaidGoTime()
    {
        // Once a second, the effect is shown while any raid window is open and removed otherwise,
        // until m_isNeedCheckEliteRaidBossTime is cleared.
        while (m_isNeedCheckEliteRaidBossTime)
        {
            bool chk = onEliteRaidTimeCheck();
            if (chk)
            {
                if (m_EliteRaidEffect != null)
                {
                    UnityEngine.Object.Destroy(m_EliteRaidEffect);
                }
                m_EliteRaidEffectSprite.SetActive(false);
            }
            else
            {
                if (m_EliteRaidEffect == null)
                {
                    InstantiateEffect();
                }
                m_EliteRaidEffectSprite.SetActive(true);
            }
            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    /// Returns false when the local time falls inside any raid window, after the start and up to
    /// the end inclusive, and true when none is open. For a window from 10:00 to 11:00, 10:30
    /// returns false, and the caller shows the effect.
    /// </summary>
    bool onEliteRaidTimeCheck()
    {
        DateTime currTime = DateTime.Now;

        for (int i = 0; i < m_eliteRaidMapIDs.Length; i++)
        {
            string[] startTimes = EliteCoopMatchingTable.GetStartTimesByMapID(m_eliteRaidMapIDs[i].m_value);
            string[] endTimes = EliteCoopMatchingTable.GetEndTimesByMapID(m_eliteRaidMapIDs[i].m_value);
            int maxCount = EliteCoopMatchingTable.GetTimeCount(m_eliteRaidMapIDs[i].m_value);

            for (int j = 0; j < maxCount; j++)
            {
                // Each end time is parsed only when its start time has already passed.
                DateTime startTime = DateTime.Parse(startTimes[j]);

                if (currTime > startTime)
                {
                    DateTime endTime = DateTime.Parse(endTimes[j]);

                    if (currTime <= endTime)
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    void UpdateAccrueTime()
    {
        // The shown minutes are capped at the time of the entry at index GetTableCount(); with 500
        // minutes accrued and a cap of 300, for example, the label shows 300.
        int maxTime = AccrueRewardTable.Get(AccrueRewardTable.GetTableCount()).m_time;
        int currTime = Math.Min(Util.GetAccrueTimeMinute(), maxTime);
        m_accrueTimeEventLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.AccrueRewardTime1, currTime);
    }
    
    IEnumerator OnGuildBattlePossibleTime()
    {
        // The accrue label is refreshed every second even when there is no guild manager.
        while (true)
        {
            UpdateAccrueTime();

            if (Engine.Instance.GuildManager != null)
            {
                bool isTime = Engine.Instance.GuildManager.OnGuildContentTimeCheck(CombatType.GuildBattle, GuildMethod.Battle);

                if (m_guildBattlePossibleTimeObj.activeSelf != isTime)
                {
                    m_guildBattlePossibleTimeObj.SetActive(isTime);
                }
            }
            
            yield return new WaitForSeconds(1);
        }
    }

    IEnumerator CreateWorldMapRewardDialog(MapInfoKey worldMapCategory)
    {
        // Only one reward dialog is ever created, because the field is not reset within the code
        // shown.
        if (m_worldMapRewardDialog != null)
        {
            yield break;
        }

        var packet = new MissionStatusUpdateRequestPacket();
        var boomerang = new PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket>(packet);

        // Waits for the mission status reply; the reward dialog opens only after a successful one,
        // so it reads fresh mission data.
        yield return StartCoroutine(boomerang.Go(this, OnMissionStatusUpdateConfirmPacket));

        if (boomerang.Result != PacketBoomerangResult.Success)
        {
            yield break;
        }

        m_worldMapRewardDialog = Engine.Instance.UIContainer.CreateWorldMapRewardDialog(worldMapCategory);
    }

    void OnMissionStatusUpdateConfirmPacket(MissionStatusUpdateConfirmPacket packet)
    {
        // Every mission refresh path in this class goes through here to merge the updated missions
        // into MissionTable.
        MissionSyncData[] syncDatas = packet.UpdatedMissions;
        MissionTable.AppendOrRefreshSyncData(syncDatas);
    }

    public void ConnectKeepButtonClick()
    {
        // Does nothing when no handler is set.
        if(OnConnectKeepRewardRequest != null)
        {
            OnConnectKeepRewardRequest();
        }
    }

    public void OnCreateShopDialog(int index)
    {
        // The toggles close and the menu bar slides in before the shop dialog opens, and the click
        // lock is released at once.
        ToggleDeactive();
        SetCommonMenuBarState(false);

        m_uiContainer.CreateShopDialog(index);
        isButtonEnable = true;
    }

    /// <summary>
    /// A true state means a full-screen dialog is showing: the HUD hides and button events stop.
    /// False restores both. Needs m_commonMenuBar, so it is valid only after Start.
    /// </summary>
    public void UIVisibleMode(bool state)
    {
        //[S] 삽질의 흔적2 하나만 실행하는 방법이 없어서 ㅠ
        if (m_worldMapDialog != null)
        {
            int worldMapFadeValue = 0;

            // Hiding the HUD brings the world map to alpha 1 at once; showing the HUD fades it to
            // 0 over 0.05 seconds.
            if (state == false)
            {
                worldMapFadeValue = 1;
            }
            
            float worldMapFadeDelay = (state == true) ? 0.05f : 0.0f;

            TweenAlpha.Begin(m_worldMapDialog.gameObject, worldMapFadeDelay, worldMapFadeValue);
        }

        if (m_eliteWorldMapDialog != null)
        {
            int worldMapFadeValue = 0;

            if (state == false)
            {
                worldMapFadeValue = 1;
            }

            float worldMapFadeDelay = (state == true) ? 0.05f : 0.0f;

            TweenAlpha.Begin(m_eliteWorldMapDialog.gameObject, worldMapFadeDelay, worldMapFadeValue);
        }

        m_isPossibleButtonEvent = !state;

        float alphaValue = (state == false) ? 1 : 0;
        // Both side panels jump straight to the new alpha with no tween.
        m_hideSpriteRight.alpha = m_hideSpriteLeft.alpha = alphaValue;

        m_commonMenuBar.Show(!state);

        Engine.Instance.UIContainer.GetChatDialog.SetVisibleMode(!state);
    }

    public override void SetVisibleUI(bool val)
    {
        // The base class hook maps directly onto UIVisibleMode.
        UIVisibleMode(val);
    }

    /// <summary>
    /// 캐릭터 클릭시(surface)    
    /// </summary>
    void onMouseClicked(GameObject _target)
    {
    }

    public void SetVillageState(int villageId, bool showNotice)
    {
        // The village ID is stored before the menu bar refreshes, so it shows the new village.
        // With village 3, for example, the notice reads "3 " followed by the channel string.
        Engine.Instance.VillageID = villageId;
        m_commonMenuBar.Invalidate();

        if (showNotice)
        {
            string message = villageId + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.InCommingChannel);
            setNoticeLabel(0, message);
        }
    }

    void ReqEnterAuction()
    {

        // The loading dialog stays up until the reply; success replaces it with the auction dialog
        // using the returned AuthKey, and failure only closes it.
        var Packet = new EnterAuctionRequestPacket();
        var Boomerang = new PacketBoomerangForGameServer<EnterAuctionRequestPacket, EnterAuctionConfirmPacket>(Packet);

        Engine.Instance.UIContainer.CreateLoadingWaitingDialog("Load Action Pages..", true);

        StartCoroutine(
            Boomerang.Go(this, (EnterAuctionConfirmPacket ack) =>
            {
                Engine.Instance.UIContainer.LoadingWaitingDialogDestroy("Load Auction Complete!");
                Engine.Instance.UIContainer.CreateAuctionDialog(ack.AuthKey);
            }
            , true, (PacketBoomerangResult result) =>
            {
                Engine.Instance.UIContainer.LoadingWaitingDialogDestroy("Load Auction Failed!");
            }
          , false)
        );

    }

    void SetSealedBookNewMark()
    {
        // The mark is on when at least one sealed book entry is in the repeat-complete state; the
        // loop stops at the first match.
        bool isNewMark = false;

        List<SealedBookTableInfo> sealedBookInfo = MissionTable.GetAllSealedBookTableInfo();
        for (int i = 0; i < sealedBookInfo.Count; i++)                      
        {
            if (sealedBookInfo[i].State == MissionStatusType.MISSION_STATUS_TYPE_REPEAT_COMPLETE)
            {
                isNewMark = true;
                break;
            }
        }

        m_sealedBookNewMark.SetActive(isNewMark);
    }

    private void CreateSealedBookDialog()
    {
        // Mission data is merged before the sealed book dialog opens.
        var packet = new MissionStatusUpdateRequestPacket();
        var boomerang = new PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket>(packet);

        StartCoroutine(boomerang.Go(this, (p) => 
        {
            OnMissionStatusUpdateConfirmPacket(p);
            Engine.Instance.UIContainer.CreateSealedBookDialog(); 
        } ) );
    }

    public void OnSelectCreature()
    {
        // Does nothing until the menu bar has been created.
        if(m_commonMenuBar != null)
        {
            m_commonMenuBar.Invalidate();
        }
    }

    public void SetCharacter(int classID)
    {
        // Does nothing when the goods bar has not been created yet.
        if(m_villageTypeTopGoodsBar != null)
        {
            m_villageTypeTopGoodsBar.SetCharacterIcon(classID);
            m_villageTypeTopGoodsBar.SetCharacterInfo();
        }
    }

    public void CheckUIButtonIdentifierHide()
    {
        // Resets button hiding, reapplies the class icon, starts tutorial button hiding unless
        // TutorialIndex is -3, then refreshes the reborn button.
        UIButtonIdentifierManager.ResetHide();

        SetChallengeButtonIconByClassType();

        if (Engine.Instance.TutorialGuideManager.TutorialIndex != -3)
        {
            Engine.Instance.TutorialGuideManager.StartButtonHide();
        }

        SetRebornButton(true);
    }

    public void SendAccrueRewardUpdateConfirmPacket()
    {
        // Calls made while a request is in flight are dropped.
        if (m_preventionAccruePacket)
            return;


        AccrueRewardUpdateRequestPacket Packet = new AccrueRewardUpdateRequestPacket();
        var Boomerang = new PacketBoomerangForGameServer<AccrueRewardUpdateRequestPacket, AccrueRewardUpdateConfirmPacket>(Packet,
                                                                                                                   UIStringDatas.GetStringData(UIStringDatas.StringData.ServerConnectingFailed),
                                                                                                                   UIStringDatas.GetStringData(UIStringDatas.StringData.ServerNotResponse),
                                                                                                                   UIStringDatas.GetStringData(UIStringDatas.StringData.Failed));
        // 일주일이 계속 넘어가고 보상 단계가 오르는 문제를 막기 위해 패킷 보낸 후(ack) 플래그를 잡도록 수정
        m_preventionAccruePacket = true;
        // The coroutine clears the flag when the request finishes, whatever its result.
        StartCoroutine(SendAccrueRewardUpdateCo(Boomerang));
    }

    private IEnumerator SendAccrueRewardUpdateCo(PacketBoomerangForGameServer<AccrueRewardUpdateRequestPacket, AccrueRewardUpdateConfirmPacket> boomerang)
    {
        // Waits for the whole request, so the flag is cleared only after any success callback has
        // run.
        yield return StartCoroutine(boomerang.Go(this, ReceiveAccrueRewardUpdateConfirmPacket));
        m_preventionAccruePacket = false;
    }

    public void ReceiveAccrueRewardUpdateConfirmPacket(AccrueRewardUpdateConfirmPacket packet)
    {
        // Only a successful reply updates the accrued time and the highest received reward step.
        if (packet.IsSuccess)
        {
            Util.SetAccrueTime(packet._AccrueSec);
            Engine.Instance.AccrueTimeRewardStep = packet._MaxReceivedReward;
        }
        m_preventionAccruePacket = false;
    }

    public void InitGuardianMission()
    {
        // Rebuilds the panel from MissionTable. The last main mission in QuestState 3 decides what
        // comes next, and sub missions in QuestState 1 or 2 are counted. An empty mission table
        // makes info_list[0] below throw ArgumentOutOfRangeException.
        m_subTotalCount = 0;
        GuardianMissionTableInfo[] guardianInfo_arr = MissionTable.GetGuardianMissionInfos();
        List<GuardianMissionTableInfo> info_list = new List<GuardianMissionTableInfo>();
        for (int i = 0; i < guardianInfo_arr.Length; i++)
        {
            info_list.Add(guardianInfo_arr[i]);
        }

        List<GuardianMissionTableInfo> temp_list = new List<GuardianMissionTableInfo>();
        for (int i = 0; i < info_list.Count; i++)
        {
            if ( info_list[i].GuardianMissionType == GuardianMission_Type.Main && info_list[i].QuestState == 3)
            {
                temp_list.Add(info_list[i]);                
            }

            if (info_list[i].GuardianMissionType == GuardianMission_Type.Sub)
            {
                if (info_list[i].QuestState == 1 || info_list[i].QuestState == 2)
                {
                    m_subTotalCount++;
                }
            }
        }

        // When no main mission has QuestState 3, the first table entry is shown.
        if (temp_list.Count == 0)
        {
            temp_list.Add(info_list[0]);
            m_slectGuardianMissionInfo = info_list[0];                       
            m_guardianMissionObject.gameObject.SetActive(true);
            OnSetGuardianMissionData(m_slectGuardianMissionInfo);
        }
        else
        {
            // A Next_ID of -1 on the last QuestState 3 main mission hides the panel.
            if (temp_list[temp_list.Count - 1].Next_ID == -1)
            {
                m_guardianMissionObject.gameObject.SetActive(false);
            }
            else
            {
                // Finds the main mission whose ID is that Next_ID and shows it unless its count
                // equals Repeat_Count with a QuestState other than 1 or 2. With no match, the
                // panel keeps its previous visibility and selection.
                for (int i = 0; i < info_list.Count; i++)
                {
                    if (info_list[i].GuardianMissionType == GuardianMission_Type.Main)
                    {
                        if (temp_list[temp_list.Count - 1].Next_ID == info_list[i].ID)
                        {
                            if (info_list[i].Repeat_Count != info_list[i].NowCount ||
                                info_list[i].QuestState == 1 ||
                                info_list[i].QuestState == 2)
                            {
                                m_guardianMissionObject.gameObject.SetActive(true);
                                m_slectGuardianMissionInfo = info_list[i];
                                OnSetGuardianMissionData(m_slectGuardianMissionInfo);
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    public void OnSetGuardianMissionData(GuardianMissionTableInfo info)
    {
        // The count line joins a prefix string, AimDesc and the progress, such as "(2/5)" for
        // NowCount 2 and Repeat_Count 5.
        m_selectMissionTitleLabel.text = info.TypeText;
        m_selectMissionMissionLabel.text = info.MissionName;
        m_selectMissionCountLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuardianMission04) + info.AimDesc + "(" + info.NowCount + "/" + info.Repeat_Count + ")";

        // Uses m_subTotalCount from the latest InitGuardianMission, so it must run after that
        // count.
        if (m_subTotalCount == 0)
        {
            m_subCountObj.gameObject.SetActive(false);
        }
        else
        {
            m_subCountObj.gameObject.SetActive(true);
            m_subTitleSubCountLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuardianSubMissionCount01);
            m_subCountLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuardianSubMissionCount02, m_subTotalCount);
        }
    }

    public void RefreshGuardianMission()
    {
        // Recomputes the whole panel, the same as the OnMissionsUpdated handler does.
        InitGuardianMission();
    }

    public void OnGuardianMissionButton()
    {
        // Each guardian mission button slides the common menu bar in before it acts.
        SetCommonMenuBarState(false);
        Engine.Instance.UIContainer.CreateTimeLimitMissionDialog();
    }

    public void OnGuardianMissionMoveButton()
    {
        SetCommonMenuBarState(false);
        // Nothing happens without a selected mission. Each AutoMoveType opens the matching dialog.
        if (m_slectGuardianMissionInfo != null)
        {
            switch (m_slectGuardianMissionInfo.AutoMoveType)
            {
                case AutoMoveType.None:
                    break;

                case AutoMoveType.ToBag:
                    showInventoryDialog();
                    break;

                case AutoMoveType.ToShop:
                    Engine.Instance.UIContainer.CreateShopDialog();
                    break;

                case AutoMoveType.ToSkill:
                    // 스킬
                    Engine.Instance.UIContainer.CreateSkillDialog();
                    break;

                case AutoMoveType.ToForge:
                    // 대장간
                    Engine.Instance.UIContainer.CreateMakingDialog();
                    break;

                case AutoMoveType.ToKingdom:
                    // 퀘스트
                    Engine.Instance.UIContainer.CreateMissionDiaryDialog(3);
                    break;

                case AutoMoveType.ToDispatch:
                    // 파견
                    Engine.Instance.UIContainer.CreateDispatchDialog();
                    break;

                case AutoMoveType.ToGuild:
                    // 길드
                    GuildInfo guildInfo = Engine.Instance.GuildManager.myGuildInfo;
                    // Guild membership is judged here by a GuildID raw value other than -1.
                    if (guildInfo.GuildID.RawValue != -1)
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
                    // 챌린지 - 도전 열기
                    Engine.Instance.UIContainer.CreateGameModeDialog(null);
                    break;

                // Mirrors CreateWorldMapDialog but without a mission refresh: an existing dialog
                // only switches category, and a new one gets the same handlers.
                case AutoMoveType.ToMap:
                    // 월드맵 열기 
                    if (m_worldMapDialog != null)
                    {
                        m_worldMapDialog.setWorldMapNumber(WorldMapCategorySelector.NowShowType.MapInfoKey.Category);
                    }
                    else
                    {
                        m_worldMapDialog = Engine.Instance.UIContainer.CreateWorldmapDialogSwitchingType();
                        m_worldMapDialog.ShowShopDialog += OnCreateShopDialog;
                        m_worldMapDialog.ShowQuestDialog += GetMissionData;
                        m_worldMapDialog.ShowStarRewardsDialogDelegate += this.TryShowWorldMapRewardDialog;
                        m_worldMapDialog.OnCreateInventory += this.showInventoryDialog;
                    }
                    break;

                case AutoMoveType.ToMapID:
                    // 맵 아이디로 이동

                    SelectWorldAction action = Engine.Instance.ContentsLogicManager.Get<SelectWorldAction>();
                    // The world map display data is built from the mission's category and map
                    // level and stored in NowShowType before OnSelect, so the selection uses that
                    // category.
                    MapID mapID = new MapID(m_slectGuardianMissionInfo.AutoMoveID);

                    // 카테고리 아이디, 레벨
                    
                    WorldMapCategorySelector.NowShowType = WorldMapCategorySelector.SetMapDisplayData(WorldMapCategorySelector.CheckWorldMapType(m_slectGuardianMissionInfo.CategortID), m_slectGuardianMissionInfo.CategortID, m_slectGuardianMissionInfo.MapLevel, true);
                    action.OnSelect(mapID);
                    
                    break;


            }
        }
    }
}
