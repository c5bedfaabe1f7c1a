/*
 * Keeps inspector-assigned dialog prefabs and creates each dialog instance on first use, caching
 * it in a private field so later calls reuse and refill the same object instead of spawning
 * another. Most creators follow the same pattern: null check, instantiate, parent under this
 * object, reset scale, then pass the call's data to the instance. Narrative dialogs are the
 * exception: the public overload loads a queue and may pause the game. Then
 * DequeueNextNarrativeDialog, which is also handed to every narrative dialog as a callback, shows
 * the next entry or, once the queue is empty, releases the stored battle-halt and no-damage
 * handles and clears the pause.
 */
using System;
using ServerLibrary.Packets;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Engine;
using Assets.Script;
using Assets.Script.Common;
using System.Collections;
using ServerLibrary;

public partial class AttachComponent : MonoBehaviour
{
	#region prefab

	/// <summary>
	/// Prefab templates assigned in the inspector. In the shown code they serve only as sources for
	/// Instantiate or NGUITools.AddChild, and the live copies go into the matching m_ fields below.
	/// </summary>
	[SerializeField] private Dimmer _dimmer;
	[SerializeField] private LoadingWaitingDialog _LoadingWaitingDialog;
	[SerializeField] private NormalDialog _NormalDialog;
	[SerializeField] private NormalDialog _NoticeDialog;
	[SerializeField] private NormalDialog _GoodsDialog;
	[SerializeField] private NormalDialog _PurchaseDialog;
	[SerializeField] private NormalInputDialog _NormalInputDialog;
	[SerializeField] private NormalDialog m_normalConfirmDialogPrefab;
	[SerializeField] private TimerDialog _TimerDialog;
	[SerializeField] private SelectionDialog _SelectionDialog;
	[SerializeField] private LootingWindow _LootingWindow;
	[SerializeField] private NoticeWindow _NoticeWindow;
	[SerializeField] private NoticeWindow _IngameNoticeWindow;
	[SerializeField] private NoticeWindow _rewardNoticeWindow;
	[SerializeField] private TreasureChestNoticeWindow _TreasureChestNoticeWindow;
	[SerializeField] private TreasureChestFullNoticeWindow _TreasureChestFullNoticeWindow;
	[SerializeField] private LeagueGradeChangeWindow _leagueGradeChangeWindow;
	[SerializeField] private PVPWaitingDialog _PvpWaitingDialog;
	[SerializeField] private ItemLevelUpDialog _itemLevelUpDialog;
	[SerializeField] private MultiPlayDialog _MultiPlayDialog;
	[SerializeField] private MultiPlayDialog _GuildWarFareMultiPlayDialog;
	[SerializeField] private ResultDialog _ResultDialog;
	[SerializeField] private CommunityMenuDialog _communityMenuDialog;
	[SerializeField] private EmotionDialog _emotionDialog;
	[SerializeField] private SkillTreeResetDialog _skillTreeResetDialog;
	[SerializeField] private NarrativeDialog _narrativeDialog;
	[SerializeField] private GachaDialog _gachaDialog;
	[SerializeField] private BetterEquipedItemDialog _betterEquipedItemDialog;
	[SerializeField] private BetterEquipedItemChangeValueListDialog _betterEquipedItemChangeValueListDialog;
	[SerializeField] private ItemDisassembleDialog _itemDisassembleDialog;
	[SerializeField] private ItemGradeSellDialog m_itemGradeSellDialogPrefeb;
	[SerializeField] private ItemGradeDisassembleDialog m_itemGradeDisassembleDialogPrefeb;
	[SerializeField] private GetItemDialog _getItemDialog;
	[SerializeField] private ItemLevelUpSuccessDialog _ItemLevelUpSuccessDialog;
	[SerializeField] private ItemExpUpDialog _ItemExpUpDialog;
	[SerializeField] private FriendChoiceDialog _friendChoiceDialog;
	[SerializeField] private TutorialDialog _tutorialDialog;
	[SerializeField] private BoolDialog _boolDialog;
	[SerializeField] private OptionChangeDialog _optionChangeDialog;
	[SerializeField] private ItemRewardCompleteDialog _itemRewardCompleteDialog;
	[SerializeField] private ItemRewardCompleteTextureDialog _itemRewardCompleteTextureDialog;
	[SerializeField] private ItemChangeResultDialog _itemChangeResultDialog;
	[SerializeField] private TooltipRenderer _tooltipRenderer;
	[SerializeField] private SkipButtonDialog _skipButtonDialog;
	[SerializeField] private SkipButtonDialog _cutSceneSkipButtonDialog;
    [SerializeField] private StorytellingDialog _storyTellingDialog;
    [SerializeField] private ItemBuyResultDialog _itemBuyResultDialog;
	[SerializeField] private ItemMultiBuyResultDialog _itemMultiButResultDialog;
	[SerializeField] private QuestionDialog _questionDialog;
	[SerializeField] private FriendInviteDialog _friendInviteDialog;
	[SerializeField] private InviteNoticeDialog _inviteNoticeDialog;
	[SerializeField] private BlockUserDialog _blockUserDialog;
	[SerializeField] private StorageItemMoveDialog _storageItemMoveDialog;
	[SerializeField] private CommonMenuBar _commonMenuBar;
	[SerializeField] private KnightageCreateDialog _knightageCreateDialog;
	[SerializeField] private SkillPointBuyDialog _skillPointBuyDialog;
	[SerializeField] private EventPopUp m_eventPopUpPrefab;
	[SerializeField] private EventNoticeDialog m_eventNoticePopUpPrefab;
	[SerializeField] private ItemRewardCompleteDialog _QuestRewardCompleteDialog;
	[SerializeField] private RewardsListDialog _RewardsListDialog;
	[SerializeField] private CountEventDialog _countEventDialog;
	[SerializeField] private ShopMiniDialog _ShopMiniDialog;
	[SerializeField] private HelpDialog _HelpDialog;
	[SerializeField] private NewStageDialog _NewStageDialog;
	[SerializeField] private NormalInputDialog _GuildChangeNotificationDialog;
	[SerializeField] private FailDialog _FailDialog;
	[SerializeField] private RankingListDialog _RankingListDialog;
	[SerializeField] private LevelupNoticeDialog _LevelupNoticeDialog;
	[SerializeField] private SetInfoDialog _setInfoDialog;
	[SerializeField] private GrowthPackagePopupDialog _growthPackageDialog;
	[SerializeField] private CaptionDialog _captionDialog;
	[SerializeField] private NoticeShopDialog _noticeShopDialog;
	[SerializeField] private FreeForAllWaiting _freeForAllWaitingDialog;
	[SerializeField] private BlessSelectDialog _BlessSelectDialog;
	[SerializeField] private NoticeWindow _blessNoticewindow;
	[SerializeField] private BlessRewardDialog _BlessRewardDialog;
	[SerializeField] private BlessNoticeDialog _BlessNoticeDialog;
	[SerializeField] private BlessChangeDialog _BlessChangeDialog;
	[SerializeField] private NormalDialog _noticeSubInfoDialog;
	[SerializeField] private AOSGameEndDialog _aosGameEndDialog;
	[SerializeField] private InventoryDialog _inventoryDialog;
	[SerializeField] private WorldMapDialog _worldMapDialog;
	[SerializeField] private WorldMapDialog _eliteWorldMapDialog;
	[SerializeField] private WorldMapRewardDialog _worldMapRewardDialog;
	[SerializeField] private PassRewardDialog _PassRewardDialog;
	[SerializeField] private PassTicketNoticeDialog _PassTicketNoticeDialog;
	[SerializeField] private AutoPlayProgressDialog _autoplayProgressDialog;
	[SerializeField] private PassTicketBuyDialog _passTicketBuyDialog;
	[SerializeField] private NormalDialog _restComfirmPopupDialog;
	[SerializeField] private ExpandInventoryDialog _expandInventoryDialog;
	[SerializeField] private WorldMapChoiceDialog _worldMapChoiceDialog;
	[SerializeField] private MakingDialog _MakingDialog;
	[SerializeField] private MakingMaterialInfoDialog _MakingMaterialInfoDialog;
	[SerializeField] private MakingLegendItemResultPopup _MakingLegendItemResultPopup;
	[SerializeField] private MakingResultEffectDialog _makingResultEffectDialog;
	[SerializeField] private ChatDialog _chatDialog;
	[SerializeField] private UIWidget m_chatObjContainer;
	[SerializeField] private NameChangeDialog _nameChangeDialog;
	[SerializeField] private MultipleCRMDialog _multipleCRMDialog;
	[SerializeField] private OptionInfoDialog _optionInfoDialog;
	[SerializeField] private MakingTypeSelectDialog _makingTypeSelectDialog;
	[SerializeField] private GuildBattleInGameDialog _guildBattleInGameDialog;
	[SerializeField] private GuildWarfareInGameDialog _guildWarfareInGameDialog;
	[SerializeField] private TreasureChestDialog _treasureChestDialog;
	[SerializeField] private TreasureChestRewardDialog _treasureChestRewardDialog;
	[SerializeField] private TreasureChestOpenPopupDialog _treasureChestOpenPopupDialog;
	[SerializeField] private GoodsRewardDialog _goodsRewardDialog;
	[SerializeField] private NormalTwoButtonDialog _normalTwoButtonDialog;
	[SerializeField] private ItemListDialog _itemListDialog;
	[SerializeField] private ItemListDialog _itemListVerticalScrollDialog;

	[Header("Exploration")]
	[SerializeField] private ExplorationChoiceDialog _explorationChoiceDialog;
	[SerializeField] private ExplorationDialog _explorationDialog;
	[SerializeField] private ExplorationDifficultChoicePopup _explorationDifficultChoicePopup;
	[SerializeField] private ExplorationRaidPopupDialog _explorationRaidPopupDialog;
	[SerializeField] private ExplorationMiniMapDialog _explorationMiniMapDialog;
	[SerializeField] private ExplorationMapDialog _explorationMapDialog;
	[SerializeField] private ExplorationRewardDialog _explorationRewardDialog;

	[Header("GuildWarFare")]
	[SerializeField] private GuildWarFareMiniMapDialog m_guildWarFareMiniMapDialogPrefab;

	[Space]
	public ItemSelectDialog _ItemSelectDialog;
	public JewelryItemSelectDialog _JewelryItemSelectDialog;
	public SelectOptionDialog _selectOptionDialog;

    [Space]
	[SerializeField] private AuctionDialog _auctionDialogPrefab;
	[SerializeField] private RewardImmortalItemDialog _rewardImmortalItemDialog;
	[SerializeField] private MagicChangeDialog _magicChangeDialog;
	[SerializeField] private ExistingOptionChagneDialog _existingOptionChagneDialog;
	[SerializeField] private RespawnDialog _respawnDialog;
	[SerializeField] private EquipItemTypeSelectDialog _equipItemTypeSelectDialog;

    [Space(20)]
	[SerializeField] private UIBundleComponent m_bundleLoaderPrefab;

	#endregion prefab

	#region dialog

	/// <summary>
	/// Cached live instances, null until their creator first runs. The null test in each creator is
	/// what decides between building a new dialog and reusing this one.
	/// </summary>
	private Dimmer m_dimmer;
	private LoadingWaitingDialog m_loadingWaitingDialog;
	private LoadingWaitingDialog m_objectloadingWaitingDialog;
	private LoadingWaitingDialog m_loadingWaitingDialogForPurchaseIAP;
	private LoadingWaitingDialog m_loadingWaitingDialogForRecoverIAP;
    
	private PVPWaitingDialog m_pvpWaitingDialog;
	private LootingWindow m_LootingWindow;
	private NoticeWindow m_NoticeWindow;
	private NoticeWindow m_IngameNoticeWindow;
	private NoticeWindow m_IngameNoticeWindowBottom;
	private NoticeWindow m_rewardNoticeWindow;
	private TreasureChestNoticeWindow m_treasureChestNoticeWindow;
	private TreasureChestFullNoticeWindow m_treasureChestFullNoticeWindow;
	private ItemLevelUpDialog m_itemLevelUpDialog;
	private MultiPlayDialog m_multiPlayDialog;
	private MultiPlayDialog m_guildWarFareMuitiPlayDialog;
	private FreeForAllWaiting m_freeForAllWaiting;
	private ResultDialog m_resultDialog;
	private CommunityMenuDialog m_communityMenuDialog;
	private EmotionDialog m_emotionDialog;
	private SkillTreeResetDialog m_skillTreeResetDialog;
	private GachaDialog m_gachaDialog;
	private ItemDisassembleDialog m_itemDisassembleDialog;
	private ItemGradeSellDialog m_itemGradeSellDialog;
	private ItemGradeDisassembleDialog m_itemGradeDisassembleDialog;
	private GetItemDialog m_getItemDialog;
	private AttendDialog m_attendDialog;
	private ItemLevelUpSuccessDialog m_itemLevelUpSuccessDialog;
	private ItemExpUpDialog m_itemExpUpDialog;
	private FriendChoiceDialog m_friendChoiceDialog;
	private TutorialDialog m_tutorialDialog;
	private BoolDialog m_boolDialog;
	private OptionChangeDialog m_optionChangeDialog;
	private ItemRewardCompleteDialog m_itemRewardCompleteDialog;
	private ItemRewardCompleteTextureDialog m_itemRewardCompleteTextureDialog;
	private ItemChangeResultDialog m_itemChangeResultDialog;
	private TooltipRenderer m_tooltipRenderer;
	private SkipButtonDialog m_skipButtonDialog;
	private StorytellingDialog m_storyTellingDialog;
	private ItemBuyResultDialog m_itemBuyResultDialog;
	private ItemMultiBuyResultDialog m_itemMultiButResultDialog;
	private QuestionDialog m_questionDialog;
	private FriendInviteDialog m_friendInviteDialog;
	private InviteNoticeDialog m_inviteNoticeDialog;
	private BlockUserDialog m_blockUserDialog;
	private StorageItemMoveDialog m_storageItemMoveDialog;
	private CommonMenuBar m_commonMenuBar;
	private KnightageCreateDialog m_knightageCreateDialog;
	private SkillPointBuyDialog m_skillPointBuyDialog;
	private EventPopUp m_eventPopUp;
	private EventNoticeDialog m_eventNoticePopUp;
	private ItemRewardCompleteDialog m_QuestRewardCompleteDialog;
	private RewardsListDialog m_RewardsListDialog;
	private CountEventDialog m_countEventDialog;
	private ShopMiniDialog m_shopMiniDialog;
	private HelpDialog m_helpDialog;
	private NewStageDialog m_newStageDialog;
	private NormalInputDialog m_guildChangeNotificationDialog;
	private FailDialog m_failDialog;
	private RankingListDialog m_rankingListDialog;
	private LevelupNoticeDialog m_levelupNoticeDialog;
	private SetInfoDialog m_setInfoDialog;
	private GrowthPackagePopupDialog m_growthPackageDialog;
	private CaptionDialog m_captionDialog;
	private NoticeShopDialog m_noticeShopDialog;
	private KingdomStoneGuidPopUpDialog m_kingdomStoneGuidPopupDialog;
	private BlessSelectDialog m_blessSelectDialog;
	private GuildRewardsInfoDialog m_guildRewardsInfoDialog;
	private GuildContributeRewardDialog m_guildContributeRewardInfoDialog;
	private NoticeWindow m_blessNoticeWindow;
	private BlessRewardDialog m_blessRewardDialog;
	private BlessNoticeDialog m_blessNoticeDialog;
	private BlessChangeDialog m_blessChangeDialog;
	private InventoryDialog m_inventoryDialog;
	private WorldMapDialog m_worldMapDialog;
	private WorldMapDialog m_eliteWorldMapDialog;
	private WorldMapRewardDialog m_worldMapRewardDialog;
	private PassRewardDialog m_passRewardDialog;
	private PassTicketNoticeDialog m_passTicketNoticeDialog;
	private AutoPlayProgressDialog m_autoplayProgressDialog;
	private PassTicketBuyDialog m_passTicketBuyDialog;
	private ExpandInventoryDialog m_expandInventoryDialog;
	private WorldMapChoiceDialog m_worldMapChoiceDialog;
	private MakingDialog m_makingDialog;
	private MakingMaterialInfoDialog m_makingMaterialInfoDialog;
	private MakingLegendItemResultPopup m_makingLegendItemResultPopup;
	private MakingResultEffectDialog m_makingResultEffectDialog;
	private ChatDialog m_chatDialog;
	private NameChangeDialog m_nameChangeDialog;
	private MultipleCRMDialog m_multipleCRMDialog;
	private ItemSelectDialog m_itemSelectDialog;
	private JewelryItemSelectDialog m_jewelryItemSelectDialog;
	private SelectOptionDialog m_selectOptionDialog;
	private GuildFlagDialog m_guildFlagDialog;
	private MakingTypeSelectDialog m_makingTypeSelectDialog;
	private GuildBattleInGameDialog m_guildBattleInGameDialog;
	private GuildWarfareInGameDialog m_guildWarfareInGameDialog;
	private AuctionDialog m_auctionDialog;
	private TreasureChestDialog m_treasureChestDialog;
	private TreasureChestRewardDialog m_treasureChestRewardDialog;
	private TreasureChestOpenPopupDialog m_treasureChestOpenPopupDialog;
	private GoodsRewardDialog m_goodsRewardDialog;
	private NormalTwoButtonDialog m_normalTwoButtonDialog;
	private NormalDialog m_normalConfirmDialog;
	private ItemListDialog m_itemListDialog;
	private ItemListDialog m_itemListVerticalScrollDialog;

	private ExplorationChoiceDialog m_explorationChoiceDialog;
	private ExplorationDialog m_explorationDialog;
	private ExplorationDifficultChoicePopup m_explorationDifficultChoicePopup;
	private ExplorationRaidPopupDialog m_explorationRaidPopupDialog;
	private ExplorationMiniMapDialog m_explorationMiniMapDialog;
	private ExplorationMapDialog m_explorationMapDialog;
	private ExplorationRewardDialog m_explorationRewardDialog;

	private GuildWarFareMiniMapDialog m_guildWarFareMiniMapDialog;

	private RewardImmortalItemDialog m_rewardImmortalItemDialog;
	private MagicChangeDialog m_magicChagneDialog;
	private ExistingOptionChagneDialog m_existingOptionChangeDialog;


    private RespawnDialog m_respawnDialog;
	private EquipItemTypeSelectDialog m_equipItemTypeSelectDialog;

    private UIBundleComponent m_bundleLoader;

	#endregion dialog

	/// <summary>
	/// Handles passed in with a narrative chain, held until the chain empties so
	/// DequeueNextNarrativeDialog can unlock them on the engine's BattleHalt and NoDamage objects.
	/// </summary>
	private Handle m_haltBattleHandle;
	private Handle m_noDamageHandle;

	private NarrativeDialog m_narrativeDialog;
	private Webview m_webView;
	private Webview m_gachaInfoWebView;

	private string m_withrawalURL = "http://www.gamestudio.example/terms/cancel.html/";
	private string m_gachaInfoURL = string.Empty;

	/// <summary>
	/// Reports whether an instance exists, not whether it is visible. Unity's overloaded equality
	/// also makes a destroyed instance compare equal to null, so this turns false once the object
	/// is gone even though the field is never reassigned.
	/// </summary>
	public bool IsShowingWaitingDialog => m_loadingWaitingDialog != null;

	public Dimmer GetDimmer => m_dimmer;

	public ChatDialog GetChatDialog => m_chatDialog;

	/// <summary>
	/// Dereferences the serialized container directly, so it requires m_chatObjContainer to be
	/// assigned in the inspector.
	/// </summary>
	public GameObject ChatObjContainer => m_chatObjContainer.gameObject;

	void Awake()
	{

	}

	// Use this for initialization
	void Start()
	{
		// Builds the bundle loader once; later Start calls, if any, see the field set and skip.
		// Without a prefab the method returns and m_bundleLoader stays null.
		if (m_bundleLoader == null)
		{
			if (m_bundleLoaderPrefab == null)
			{
				return;
			}

			m_bundleLoader = Instantiate(m_bundleLoaderPrefab);
			// Assigning transform.parent keeps the world transform, so the local scale and
			// position are reset afterwards to put the loader at the parent's origin with unit
			// scale.
			m_bundleLoader.transform.parent = transform;
			m_bundleLoader.transform.localScale = Vector3.one;
			m_bundleLoader.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Creates the dimmer lazily and then forwards every argument to it unchanged. The same
    /// instance serves all later calls.
    /// </summary>
    public void BlockScreen(bool dim, float delaySec_ = 0f, float? durationSec = null,
		Action onDimmed = null, Action onCleared = null)
	{
		if (m_dimmer == null)
		{
			// The dimmer is added under this object's parent, making it a sibling of this
			// component rather than a child, so transform.parent must exist when the first call is
			// made.
			m_dimmer = NGUITools.AddChild(transform.parent.gameObject, _dimmer.gameObject)
									  .GetComponent<Dimmer>();
		}

		m_dimmer.BlockScreen(dim, delaySec_, durationSec, onDimmed, onCleared);
	}

	/// <summary>
	/// Only deactivates the cached dimmer; the instance is kept for reuse by BlockScreen. Does
	/// nothing if no dimmer was ever created.
	/// </summary>
	public void DisableDimmer()
	{
		if (m_dimmer != null)
		{
			m_dimmer.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Unlike the other creators, this builds a fresh instance on every call and overwrites
	/// m_narrativeDialog without destroying the previous one. The last argument,
	/// DequeueNextNarrativeDialog, is the hook the dialog uses to advance the chain.
	/// </summary>
	private void createNarrativeDialog(NarrativeContents contents)
	{
		var dialog = Instantiate(_narrativeDialog);
		m_narrativeDialog = dialog;

		dialog.transform.parent = gameObject.transform;
		dialog.transform.localScale = Vector3.one;

		dialog.setData(
			contents.narratorImgUrl, 
			contents.npcName, 
			contents.narrativeStr, 
			contents.skipButtonEnabled, 
			contents.interfaceHide, 
			contents.lifeTime, 
			contents.buttonActiveTime, 
			contents.onEnd, 
			DequeueNextNarrativeDialog);
	}

	/// <summary>
	/// Entries still waiting to be shown. The queue is readonly and is cleared in place rather than
	/// replaced, so the field always refers to the same queue.
	/// </summary>
	private readonly Queue<NarrativeContents> m_narrativeContentsChaining = new Queue<NarrativeContents>();

	/// <summary>
	/// Returns early when no narrative dialog exists, which leaves any queued entries in place.
	/// </summary>
	public void ForceCloseNarativeDialog()
	{
		if (m_narrativeDialog == null)
		{
			return;
		}

		// The queue is emptied before the dialog is destroyed. If destruction fires the chaining
		// callback, DequeueNextNarrativeDialog then finds nothing left and takes its release path
		// instead of opening the next entry.
		m_narrativeContentsChaining.Clear();
		m_narrativeDialog.Destroy();
		m_narrativeDialog = null;
	}

	/// <summary>
	/// Stores the handles before anything else, so they are kept even when the sequence turns out
	/// to be empty. Any entries still pending from an earlier chain are discarded. With three
	/// contents, the first is shown at once and two stay queued.
	/// </summary>
	public void createNarrativeDialog(IEnumerable<NarrativeContents> narrativeContentsChaining, bool pause, Handle haltBattleHandle, Handle noDamageHandle)
	{
		m_haltBattleHandle = haltBattleHandle;
		m_noDamageHandle = noDamageHandle;

		m_narrativeContentsChaining.Clear();
		foreach (var narrativeContents in narrativeContentsChaining)
		{
			m_narrativeContentsChaining.Enqueue(narrativeContents);
		}

		// On an empty sequence it returns before pausing or showing anything; the handles stay
		// stored in the fields.
		if (m_narrativeContentsChaining.Count == 0)
		{
			return;
		}

		// setGamePause ignores the request during network combat, so the pause takes effect only
		// in local play.
		if (pause)
		{
			setGamePause(true);
		}

		DequeueNextNarrativeDialog();
	}

	/// <summary>
	/// Trace for a two-entry chain: the public overload dequeues entry one (one left); entry one's
	/// callback dequeues entry two (none left); entry two's callback reaches the empty branch below
	/// and releases everything.
	/// </summary>
	private void DequeueNextNarrativeDialog()
	{
		if (m_narrativeContentsChaining.Count == 0)
		{
			// Each handle is unlocked only if one was supplied, since either may be null.
			if (m_haltBattleHandle != null)
			{
				Engine.Instance.BattleHalt.UnlockHalt(m_haltBattleHandle);
			}

			if (m_noDamageHandle != null)
			{
				Engine.Instance.NoDamage.UnlockHalt(m_noDamageHandle);
			}

			// Clearing the fields after unlocking means a repeated call on an empty queue will not
			// unlock the same handles again.
			m_haltBattleHandle = null;
			m_noDamageHandle = null;

			// Unpauses whether or not the chain was started with pause set, so in local play this
			// clears any IsPaused value present at that moment.
			setGamePause(false);
			return;
		}

		var narrativeContents = m_narrativeContentsChaining.Dequeue();
		createNarrativeDialog(narrativeContents);
	}

	/// <summary>
	/// Refreshes friend status on the character info dialog, and does nothing when the bundle
	/// lookup returns null.
	/// </summary>
	public void UpdateCharacterInfoDialog()
	{
		var characterInfoDialog = GetLoadedDialog<CharacterInfoDialog>(UIBundleType.CharacterInfoDialog);
		if (characterInfoDialog != null)
		{
			characterInfoDialog.UpdateFriendStatus();
		}
	}

	private void setGamePause(bool pause)
	{
		// For network combat types the engine pause flag is left untouched.
		if (CombatTypeHelper.IsNetworkPlay(Engine.Instance.CombatType))
		{
			return;
		}

		Engine.Instance.IsPaused = pause;
	}

	/// <summary>
	/// Creates the dialog under this object with NGUITools.AddChild the first time, then rebinds
	/// both selection actions on every call before returning the cached instance.
	/// </summary>
	public SkillTreeResetDialog createSkillTreeResetDialog(Action selectAction0, Action selectAction1)
	{
		if (m_skillTreeResetDialog == null)
		{
			m_skillTreeResetDialog =
							   NGUITools.AddChild(gameObject, _skillTreeResetDialog.gameObject)
										.GetComponent<SkillTreeResetDialog>();
		}

		m_skillTreeResetDialog.SetData(selectAction0, selectAction1);

		return m_skillTreeResetDialog;
	}

	/// <summary>
	/// Only creates and returns the cached instance; no data is set here, so the caller fills it
	/// in.
	/// </summary>
	public TreasureChestDialog CreateTreasureChestDialog()
	{
		if (m_treasureChestDialog == null)
		{
			m_treasureChestDialog = Instantiate(_treasureChestDialog);
			m_treasureChestDialog.transform.parent = gameObject.transform;
			m_treasureChestDialog.transform.localScale = Vector3.one;
		}

		return m_treasureChestDialog;
	}

	/// <summary>
	/// Reuses one community menu. Each call overwrites the target creature, user, screen position,
	/// menu entries, block value and event receiver through setData.
	/// </summary>
	public CommunityMenuDialog CreateCommunityMenuButton(
		CreatureInfo creatureInfo,
		UserID userID,
		int xPosition,
		int yPosition,
		E_COMMUNITYMENU[] dataArguments,
		int blockArgument,
		Action<CreatureInfo, ClassID, UserID, int> eventReceiver,
		bool isModal = false)
	{
		if (m_communityMenuDialog == null)
		{
			m_communityMenuDialog = Instantiate(_communityMenuDialog);
			m_communityMenuDialog.transform.parent = gameObject.transform;
			m_communityMenuDialog.transform.localScale = Vector3.one;
		}

		m_communityMenuDialog.setData(creatureInfo, userID, xPosition, yPosition, dataArguments, blockArgument, eventReceiver);

		return m_communityMenuDialog;
	}

	/// <summary>
	/// The local position is reset only when the dialog is first created. The coordinates given on
	/// each call are passed to SetData, which places the dialog.
	/// </summary>
	public void CreateEmotionDialog(int xPos, int yPos)
	{
		if (m_emotionDialog == null)
		{
			m_emotionDialog = Instantiate(_emotionDialog);
			m_emotionDialog.transform.parent = gameObject.transform;
			m_emotionDialog.transform.localScale = Vector3.one;
			m_emotionDialog.transform.localPosition = Vector3.zero;
		}

		m_emotionDialog.SetData(xPos, yPos);
	}

	/// <summary>
	/// Reuses the single loading dialog. The animation flag only chooses between setData and
	/// setDataWithoutAnimation for showing the message.
	/// </summary>
	public void CreateLoadingWaitingDialog(string _value, bool animation = true)
	{
		if (m_loadingWaitingDialog == null)
		{
			m_loadingWaitingDialog = Instantiate(_LoadingWaitingDialog);
			m_loadingWaitingDialog.transform.parent = transform;
			m_loadingWaitingDialog.transform.localScale = Vector3.one;
		}

		if (animation)
		{
			m_loadingWaitingDialog.setData(_value);
		}
		else
		{
			m_loadingWaitingDialog.setDataWithoutAnimation(_value);
		}
	}

	/// <summary>
	/// Updates the text of an existing waiting dialog without animation, and does nothing when none
	/// exists.
	/// </summary>
	public void ChangeWaitingDialogMessage(string value)
	{
		if (m_loadingWaitingDialog == null)
		{
			return;
		}

		m_loadingWaitingDialog.setDataWithoutAnimation(value);
	}

	/// <summary>
	/// Shows the final message first, then ends the dialog. A null or empty message calls TryKill
	/// at once; any other message fades out over 3 seconds, so the text stays visible while it
	/// fades. The field is not cleared here.
	/// </summary>
	public void LoadingWaitingDialogDestroy(string _value)
	{
		if (m_loadingWaitingDialog == null)
		{
			return;
		}

		m_loadingWaitingDialog.setData(_value);

		if (string.IsNullOrEmpty(_value))
		{
			m_loadingWaitingDialog.TryKill();
		}
		else
		{
			m_loadingWaitingDialog.fadeOutEffect(3f);
		}
	}
}
