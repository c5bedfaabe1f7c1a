/*
 * Shows another player's character in a dialog. SetData fills the name, rank, title, guild and
 * four challenge-ranking labels, and spawns a dedicated preview camera. The coroutine Start waits
 * one frame, then spawns a preview creature at that camera, attaches an orbit camera controller
 * and the detail panel, and applies the visibility toggles. Start therefore relies on SetData
 * having set creatureInfo and the camera instance first. Tab clicks build the kingdom stone or
 * sealed book list the first time each is shown. Closing is ignored until loading completes;
 * OnDisable restores the lights, the UI alpha and the world marks.
 */
using System;
using System.Collections;
using Assets.Script;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

using System.Collections.Generic;

public class CharacterInfoDialog : DialogComponent {
	public TabContainer m_tabContainer;
	public GameObject m_showWindowCameraPrefab;
	public KingdomStoneRenderer _KingdomStoneRenender;
	public SealedBookRenderer _sealedBookRenderer;
	public UILabel m_windowNameLabel;

	public UILabel m_nameLabel;
	public LevelBackground m_levelBackground;
	public UISprite m_royalRankIcon;
	public UILabel	m_challengeSectionLabel;
	public UILabel m_emptyKingdomStoneLabel;
	public UILabel m_emptySealedBookLabel;

	public UILabel[] m_basicTitleLabels;
	public UILabel[] m_basicDataLabels;
	public UILabel[] m_challangeTitleLabels;
	public UILabel[] m_challangeDataLabels;

	public GameObject m_kingdomstoneListObject;
	public GameObject m_sealedBookListObject;
	public UIScrollView m_kingdomStoneScrollView;
	public UIGrid m_sealedBookListGrid;
	public InventoryEquipSlot m_itemEquipSlotPrefeb;

	public CharacterInfoDetail m_detailInfoPrefab;

	/// <summary>
	/// Added to the instantiated preview camera's position in SetData; Start spawns the preview
	/// creature at the camera's position, so the creature lands at the shifted spot too.
	/// </summary>
	Vector3 OFFSET = new Vector3(1000, 1000, 1000);
	private GameObject m_showWindowCameraInstance;            // 캐릭터들이 볼 수 있는 전용카메라
	private CreatureMarkContainer m_cretureMarkContainer;
	private CreatureScript m_showWindowCharacter;
	private CameraMoveManager m_cameraMoveManager;
	public EquipedItemDisplayer equipedItemDisplayer;

	/// <summary>
	/// The inspected character, set by SetData and read by Start, the tab lists, the pet button,
	/// the friend status and the item dialogs; those paths assume it is non-null.
	/// </summary>
	private CreatureInfo creatureInfo;

	public UILabel showHelmetToggleLabel;
	public UILabel showCloakToggleLabel;
	public UILabel showCostumeWeaponToggleLabel;
	public UILabel showCostumeArmorToggleLabel;
	public UILabel showCostumeUnderwearToggleLabel;
	public UILabel showEquipTypeButtonLabel;

	public GameObject equipItemContainer;
	public GameObject equipCostumeContainer;

	public UIToggle helmetVisibleToggle;
	public UIToggle cloakVisibleToggle;
	public UIToggle costumeWeaponVisibleToggle;
	public UIToggle costumeArmorVisibleToggle;
	public UIToggle costumeUnderwearVisibleToggle;

	[SerializeField] private UIButton m_showPetButton;
	[SerializeField] private UILabel m_showPetButtonLabel;
	[SerializeField] private PetInformationDialog m_petInfoPopupDialogPrefab;

	public ItemInformationDialog equipedItemDialogPrefab;
	private ItemInformationDialog equipedItemDialog;

	public ItemInformationDialog myEquipedItemDialogPrefab;
	private ItemInformationDialog myEquipedItemDialog;

	/// <summary>
	/// False shows the gear container and true shows the costume container; it is reset to false in
	/// Start and flipped by OnShowEquipSlotTypeClick.
	/// </summary>
	private bool m_isShowCostume = false;

	/// <summary>
	/// Linear scan that returns the first item whose equip target slot matches, with both compared
	/// as sbyte values; it returns null when no item sits in that slot.
	/// </summary>
	private static InventoryItem FindEquipedItemByType(IEnumerable<InventoryItem> items_, EquipIndex equipIndex) {
		foreach (InventoryItem item in items_) {
			if ((sbyte)item.EquipTargetIndex == (sbyte)equipIndex) {
				return item;
			}
		}

		return null;
	}

	/// <summary>
	/// Empty override with no base call, so the base Awake logic does not run for this dialog.
	/// </summary>
	protected override void Awake() {
	}

	CharacterInfoDetail m_detailInfo;

	public Action<bool> showCharacterInfoEvent;
	public Material m_bgMaterial;

	[SerializeField] private UIButton m_BtnFriend;
	[SerializeField] private UILabel m_lbFriend;
	
	PetInformationDialog m_petInfoPopupDialog;

	/// <summary>
	/// Set at the end of Start's loading; fadeOutEffect and DisposeDialog do nothing until then,
	/// since they use the preview creature and camera created in Start.
	/// </summary>
	bool m_bLoadCompleted = false;

	/// <summary>
	/// Coroutine. The first part sets labels, hides the creature marks over 0.2 seconds and drops
	/// the UI container alpha; it then yields one frame before creating the preview creature, the
	/// camera controller and the detail panel.
	/// </summary>
	private IEnumerator Start() {
		base.Start();

		m_windowNameLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ShowInformation);

		showHelmetToggleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Helmet);
		showCloakToggleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Cloak);
		showCostumeWeaponToggleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CostumeWeapon);
		showCostumeArmorToggleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CostumeArmor);
		showCostumeUnderwearToggleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CostumeUnderwear);
		showEquipTypeButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Costume);

		m_isShowCostume = false;

		m_cretureMarkContainer = Engine.Instance.UIRoot.GetComponentInChildren<UIContainer>().GetCretureMarkContainer();
		m_cretureMarkContainer.SetContainerVisibleMode(false, 0.2f);

		m_emptyKingdomStoneLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterDetailSectionNoKingdomStone);
		m_emptySealedBookLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterDetailSectionEmptySealedBook);
		// Near-zero alpha, matching the value OnEnable sets; OnDisable restores it to 1.
		Engine.Instance.UIContainer.alpha = 0.005f;

		yield return null;

		// Y rotation indexed by Engine.Instance.PCClassID; the six entries cover IDs 0 to 5, and
		// any other ID throws IndexOutOfRangeException.
		float[] CharacterRotationY = { 176.38f, -168.7f, 162.9f, 176.38f, -168.7f, 162.9f };

		var showWindowCamera = m_showWindowCameraInstance.GetComponent<Camera>();
		m_showWindowCharacter = Assets.Script.Engine.Engine.CreateShowWindowCreature(creatureInfo, showWindowCamera.transform.position, Quaternion.Euler(0, CharacterRotationY[Engine.Instance.PCClassID], 0), true, true);
		m_showWindowCharacter.Acting(new[] { "nonbattle_stand2_start", "nonbattle_stand2" });
		m_showWindowCharacter.ForceNextState(true);

		var camera = m_showWindowCameraInstance.GetComponent<Camera>();
		// The offset is given in 16:9 viewport terms and converted to the current screen; the rect
		// passed next spans the left 40 percent of the screen at full height, e.g. 768 by 1080 on
		// a 1920 by 1080 screen.
		Vector3 offset = Util.Viewport16x9ToCurrent(camera, new Vector3(0.085f, 0.003f, -0.3f));
		Rect rect = new Rect(0f, 0, Screen.width * 0.4f, Screen.height);
		m_cameraMoveManager = new CameraMoveManager(
			camera,
			offset,
			true,
			rect,
			new CameraMoveManager.InitValue(-20f, 35f, 30f, -3f),
			new CameraMoveManager.InitValue(5f, 12f, 3f, 12f, 12f),
			new CameraMoveManager.InitValue(5f, 50, 5f, 10f, 10f),
			true, -0, false);
		// Update drives the controller on every frame once it exists.
		m_cameraMoveManager.SetTarget(m_showWindowCharacter, m_showWindowCharacter.ClassID);
		m_cameraMoveManager.InitPet();

		// The detail panel takes the spawned creature's Stat, so it can only be built after the
		// creature exists; listeners are then told false, and OnDisable later sends true.
		CreateCharacterInfoDialog(m_showWindowCharacter.Stat, creatureInfo);
		if (showCharacterInfoEvent != null) {
			showCharacterInfoEvent(false);
		}

		OnIOSCheck();

		m_bLoadCompleted = true;

		// SetData set every toggle to true, so these calls pass false (visible) unless a toggle
		// changed in the meantime. Toggle clicks made before the creature existed returned early,
		// so the states are reapplied here. Each costume toggle covers both the Look and Stat
		// slots.
		SetInvisibleEquip(!helmetVisibleToggle.value, EquipIndex.Helmet);
		SetInvisibleEquip(!cloakVisibleToggle.value, EquipIndex.Cloak);
		SetInvisibleEquip(!costumeWeaponVisibleToggle.value, EquipIndex.LookCostumeWeapon);
		SetInvisibleEquip(!costumeWeaponVisibleToggle.value, EquipIndex.StatCostumeWeapon);
		SetInvisibleEquip(!costumeArmorVisibleToggle.value, EquipIndex.LookCostumeArmor);
		SetInvisibleEquip(!costumeArmorVisibleToggle.value, EquipIndex.StatCostumeArmor);
		SetInvisibleEquip(!costumeUnderwearVisibleToggle.value, EquipIndex.LookCostumeUnderwear);
		SetInvisibleEquip(!costumeUnderwearVisibleToggle.value, EquipIndex.StatCostumeUnderwear);

		equipItemContainer.SetActive(!m_isShowCostume);
		equipCostumeContainer.SetActive(m_isShowCostume);
	}

	/// <summary>
	/// m_cameraMoveManager stays null until Start's second phase, so this check skips the frames
	/// before it is built.
	/// </summary>
	void Update() {
		if (m_cameraMoveManager != null)
			m_cameraMoveManager.Update();
	}

	/// <summary>
	/// Entry point that must run before Start's deferred part. A null info throws in the editor and
	/// returns silently elsewhere, leaving the dialog unfilled.
	/// </summary>
	public void SetData(CreatureInfo info, CreatureRankingInfo rankingInfo, string guildName) {
		if (info == null) {
			if (Util.IsEditor) {
				throw new ArgumentNullException("CharacterInfoDialog info is null");
			}
			return;
		}

		creatureInfo = info;

		// Paired with Util.RestoreSceneLights in OnDisable.
		Util.HideSceneLights();
		
		m_nameLabel.text = info.CreatureName;
		m_levelBackground.SetData(info.Level);
		m_royalRankIcon.spriteName = MissionTable.GetRoyalRankInfo(info.RoyalRank).IconURL;

		// Kept for Start, which uses it as the creature spawn point and the controller camera, and
		// destroyed in fadeOutEffect.
		m_showWindowCameraInstance = Instantiate(m_showWindowCameraPrefab) as GameObject;
		
		ShowWindowScript showWindowScript = m_showWindowCameraInstance.GetComponent<ShowWindowScript>();
		showWindowScript.transform.position += OFFSET;

		if ( showWindowScript != null ) {
			showWindowScript.SetBackgroundMaterial( m_bgMaterial );
		}

		var showWindowCamera = m_showWindowCameraInstance.GetComponent<Camera>();
		Util.SetShowWindowCameraClearFlag(showWindowCamera);

		m_challengeSectionLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterDetailSectionTitleChallangeRanking);

		TitleInfo currentTitle = MissionTable.GetTitle(info.EquippedTitle);

		m_basicTitleLabels[0].text = UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterDetailKnightage);
		m_basicTitleLabels[1].text = UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterDetailEquipedTitle);
		m_basicTitleLabels[2].text = UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterDetailRoyalRank);
		m_basicTitleLabels[3].text = UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterDetailGuild);

		m_basicDataLabels[0].text = info.UserName;
		// Falls back to a no-title string when the equipped title ID is not found.
		m_basicDataLabels[1].text = currentTitle != null ? currentTitle.Name : UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterDetailNoTitle);
		m_basicDataLabels[2].text = MissionTable.GetRoyalRankInfo(info.RoyalRank).Name;
		m_basicDataLabels[3].text = string.IsNullOrEmpty(guildName) ? UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterDetailNoGuild) : guildName;

		string noRankingString = UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterDetailNoRanking);
		m_challangeTitleLabels[0].text = UIStringDatas.GetStringData(UIStringDatas.StringData.InfinityTower);
		m_challangeTitleLabels[1].text = UIStringDatas.GetStringData(UIStringDatas.StringData.AbyssDungeon);
		m_challangeTitleLabels[2].text = UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueBattle);
		m_challangeTitleLabels[3].text = UIStringDatas.GetStringData(UIStringDatas.StringData.FreeForAll);

		// A rank of 0 or below means unranked. Otherwise the format receives the rank and a
		// percent string made from the rank and the total users.
		if (rankingInfo.InfinityTowerRanking > 0) {
			string format = UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterDetailInfinityTowerRankingPercentFormat);
			m_challangeDataLabels[0].text = string.Format(format, rankingInfo.InfinityTowerRanking, Util.MakePercentString(rankingInfo.InfinityTowerRanking, rankingInfo.InfinityTowerTotalUser));
		}
		else {
			m_challangeDataLabels[0].text = noRankingString;
		}

		if (rankingInfo.DefenceModeRanking > 0) {
			string format = UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterDetailAbyssDungeonRankingPercentFormat);
			m_challangeDataLabels[1].text = string.Format(format, rankingInfo.DefenceModeRanking, Util.MakePercentString(rankingInfo.DefenceModeRanking, rankingInfo.DefenceModeTotalUser));
		}
		else {
			m_challangeDataLabels[1].text = noRankingString;
		}

		if (rankingInfo.PVPRanking > 0) {
			string format = UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterDetailLeagueRankingPercentFormat);
			// The league line also passes a short rank name built from the league class and the
			// rank.
			var rankName = UIDefines.GetPVPLeagueRankShort(rankingInfo.LeagueClass, rankingInfo.PVPRanking);
			m_challangeDataLabels[2].text = string.Format(format, rankName, rankingInfo.PVPRanking, Util.MakePercentString(rankingInfo.PVPRanking, rankingInfo.PVPTotalUser));
		}
		else {
			m_challangeDataLabels[2].text = noRankingString;
		}

		if (rankingInfo.FreeForAllRanking > 0) {
			// Percent computed inline as rank times 100 over total users, floored; e.g. rank 37 of
			// 500 gives 3700 / 500 = 7.4, shown as 7.
			var percent = Mathf.Floor((rankingInfo.FreeForAllRanking * 100) / rankingInfo.FreeForAllTotalUser).ToString();
			var format = UIStringDatas.GetStringData(UIStringDatas.StringData.FreeForAllTotalRanking);
			m_challangeDataLabels[3].text = string.Format(format, rankingInfo.FreeForAllRanking, percent);
		}
		else {
			m_challangeDataLabels[3].text = noRankingString;
		}

		// SetEquipItems resets the visibility toggles to visible, and SetTabContainer selects tab
		// 0, which can build the kingdom stone list.
		SetEquipItems(info.EquipItems);
		InitPetButton(info.EquipItems);
		UpdateFriendStatus();
		SetTabContainer();
	}

	private void SetTabContainer() {
		string[] tabName = {
			UIStringDatas.GetStringData(UIStringDatas.StringData.KingdomStone),
			UIStringDatas.GetStringData(UIStringDatas.StringData.SealedBookTitle),
		};

		m_tabContainer.SetTabbuttonText(tabName);
		// The handler is attached before index 0 is set, so if setting the index raises
		// OnTabSelected, the kingdom stone list gets built.
		m_tabContainer.OnTabSelected += OnClickTabButton;
		m_tabContainer.selectedTabbuttonIndex = 0;
	}

	/// <summary>
	/// Shows only the list for the selected index. A list is built only while its container has no
	/// children, so later switches reuse it. Any index other than 0 takes the sealed book branch.
	/// </summary>
	private void OnClickTabButton(int index) {
		m_kingdomstoneListObject.SetActive(index == 0);
		m_sealedBookListObject.SetActive(index == 1);

		if (index == 0) {
			if (m_kingdomStoneScrollView.transform.childCount <= 0) {
				SetKingdomstoneRenderers();
			}
		}
		else {
			if (m_sealedBookListGrid.transform.childCount <= 0) {
				SetSealedBookRenderers();
			}
		}
	}

	private void SetKingdomstoneRenderers() {
		// Sorts creatureInfo's array in place by ascending stone ID, so rows follow ID order;
		// entries with a negative level are skipped.
		Array.Sort(creatureInfo.KingdomStoneLevelInfos, (x, y) => x.KingdomStoneID.CompareTo(y.KingdomStoneID));

		foreach (var info in creatureInfo.KingdomStoneLevelInfos) {
			if (info.Level.m_value < 0)
				continue;

			var kingdomStoneTable = KingdomStoneTable.GetInfo(info.KingdomStoneID);

			var renderer = Instantiate(_KingdomStoneRenender) as KingdomStoneRenderer;
			renderer.transform.parent = m_kingdomStoneScrollView.transform;
			renderer.transform.localScale = Vector3.one;
			renderer.SetSimpleData(kingdomStoneTable, info.Level.m_value);
		}

		// The grid lays out the new children, then the scroll view returns to its start.
		m_kingdomStoneScrollView.GetComponent<UIGrid>().Reposition();
		m_kingdomStoneScrollView.ResetPosition();
	}

	/// <summary>
	/// Sorted in place by book ID; books with no equipped sockets are skipped. Each row's click
	/// callback opens a sealed book info dialog through the UI container.
	/// </summary>
	private void SetSealedBookRenderers() {
		Array.Sort(creatureInfo.SealedBookInfos, (x, y) => x.SealedBookID.CompareTo(y.SealedBookID));

		foreach (var info in creatureInfo.SealedBookInfos) {
			if (SealedBookDialog.GetEquipedSocketCount(info) <= 0)
				continue;

			var renderer = Instantiate(_sealedBookRenderer) as SealedBookRenderer;
			renderer.transform.parent = m_sealedBookListGrid.transform;
			renderer.transform.localScale = Vector3.one;
			renderer.transform.localPosition = Vector3.zero;
			renderer.SetData(info, delegate(SealedBookInfo sealedbookInfo) {
				Engine.Instance.UIContainer.CreateSealedBookInfoDialog(sealedbookInfo);
			});

		}

		m_sealedBookListGrid.Reposition();
	}

	/// <summary>
	/// Enables the pet button only if some equipped item is a pet; the first pet found ends the
	/// scan.
	/// </summary>
	private void InitPetButton(InventoryItem[] equipedItem) {
		m_showPetButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PetInfo);

		for (int i = 0; i < equipedItem.Length; ++i) {
			InventoryItem item = equipedItem[i];

			if (item.Info.Type == ItemType.Pet) {
				m_showPetButton.isEnabled = true;
				return;
			}
		}

		m_showPetButton.isEnabled = false;
	}

	/// <summary>
	/// Users not found in any list count as RandomList. The button is hidden for existing friends,
	/// shown but disabled for pending invites or requests, and clickable only for RandomList; any
	/// other list type gets empty text.
	/// </summary>
	public void UpdateFriendStatus() {
		FriendListType friendListType;

		if (Engine.Instance.FriendsManager.FindListType(creatureInfo.UserID, out friendListType) == false) {
			friendListType = FriendListType.RandomList;
		}

		m_BtnFriend.gameObject.SetActive(friendListType != FriendListType.FriendList);
		m_BtnFriend.isEnabled = friendListType == FriendListType.RandomList;

		if (friendListType == FriendListType.RandomList) {
			m_lbFriend.text = UIStringDatas.GetStringData(UIStringDatas.StringData.InviteFriendButton);
		} else if (friendListType == FriendListType.InvitedFriendList) {
			m_lbFriend.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AlreadyInviteFriend);
		} else if (friendListType == FriendListType.RequestFriendList) {
			m_lbFriend.text = UIStringDatas.GetStringData(UIStringDatas.StringData.WaitingApproval);
		} else {
			m_lbFriend.text = string.Empty;
		}

		m_lbFriend.SetDirty();
	}

	public void OnInviteFriendClick() {
		var action = Engine.Instance.ContentsLogicManager.Get<FriendInviteActions>();
		// UpdateFriendStatus is passed as the callback, so the action can refresh the button.
		action.Execute(creatureInfo.UserID, creatureInfo.CreatureName, UpdateFriendStatus);
	}

	/// <summary>
	/// Creates the detail panel once as a child at a fixed local position; each call refreshes its
	/// data.
	/// </summary>
	private void CreateCharacterInfoDialog(CreatureStat stat, CreatureInfo target) {
		if (m_detailInfo == null) {
			m_detailInfo = Instantiate(m_detailInfoPrefab) as CharacterInfoDetail;
			m_detailInfo.transform.parent = transform;
			m_detailInfo.transform.localScale = Vector3.one;
			m_detailInfo.transform.localPosition = new Vector3(-329, -320, 0);
		}

		m_detailInfo.SetCharacterDetailInfo(stat, target);
	}

	/// <summary>
	/// Routes slot clicks to DisplayItemData and resets all five visibility toggles to visible;
	/// Start reapplies them to the creature.
	/// </summary>
	private void SetEquipItems(InventoryItem[] items) {
		equipedItemDisplayer.OnClickEquipedSlotDelegate = DisplayItemData;
		equipedItemDisplayer.SetEquipedItems(items);
		equipedItemDisplayer.SetEquipItemPrefixData(items);

		helmetVisibleToggle.value = true;
		cloakVisibleToggle.value = true;
		costumeWeaponVisibleToggle.value = true;
		costumeArmorVisibleToggle.value = true;
		costumeUnderwearVisibleToggle.value = true;
	}

	/// <summary>
	/// Swaps between the gear and costume containers and relabels the button to match.
	/// </summary>
	public void OnShowEquipSlotTypeClick() {
		m_isShowCostume = !m_isShowCostume;
		showEquipTypeButtonLabel.text = UIStringDatas.GetStringData(m_isShowCostume ?
			UIStringDatas.StringData.CostumeToggle : UIStringDatas.StringData.EquipToggle);

		equipItemContainer.SetActive(!m_isShowCostume);
		equipCostumeContainer.SetActive(m_isShowCostume);
	}

	/// <summary>
	/// Receives the clicked toggle's GameObject. A toggle value of true means visible, so it is
	/// negated. Costume toggles update both the Look and Stat slots. Unmatched targets do nothing.
	/// </summary>
	public void InvisibleToggleClick(GameObject target) {
		if (target == helmetVisibleToggle.gameObject) {
			SetInvisibleEquip(!helmetVisibleToggle.value, EquipIndex.Helmet);
		} else if (target == cloakVisibleToggle.gameObject) {
			SetInvisibleEquip(!cloakVisibleToggle.value, EquipIndex.Cloak);
		} else if (target == costumeWeaponVisibleToggle.gameObject) {
			SetInvisibleEquip(!costumeWeaponVisibleToggle.value, EquipIndex.LookCostumeWeapon);
			SetInvisibleEquip(!costumeWeaponVisibleToggle.value, EquipIndex.StatCostumeWeapon);
		} else if (target == costumeArmorVisibleToggle.gameObject) {
			SetInvisibleEquip(!costumeArmorVisibleToggle.value, EquipIndex.LookCostumeArmor);
			SetInvisibleEquip(!costumeArmorVisibleToggle.value, EquipIndex.StatCostumeArmor);
		} else if (target == costumeUnderwearVisibleToggle.gameObject) {
			SetInvisibleEquip(!costumeUnderwearVisibleToggle.value, EquipIndex.LookCostumeUnderwear);
			SetInvisibleEquip(!costumeUnderwearVisibleToggle.value, EquipIndex.StatCostumeUnderwear);
		}
	}

	/// <summary>
	/// Returns without effect until Start creates the preview creature. If no item is equipped in
	/// the slot, nothing happens. Otherwise the item is hidden or shown, and the whole creature
	/// hierarchy is put on the ShowWindowCreature layer again.
	/// </summary>
	private void SetInvisibleEquip(bool isInvisible, EquipIndex equipIndex) {
		if (m_showWindowCharacter == null) {
			return;
		}

		var items = FindEquipedItemByType(creatureInfo.EquipItems, equipIndex);
		if (items != null) {
			m_showWindowCharacter.InvisibleEquip(items, isInvisible, true);
			Util.SetLayerRecursively(m_showWindowCharacter.gameObject, LayerMask.NameToLayer("ShowWindowCreature"));
		}
	}

	private void DisplayItemData(InventoryItem data) {
		CreateEquipedItemDialog(data);
	}

	/// <summary>
	/// A single item dialog is reused across clicks. It receives the inspected character's
	/// equipment and the clicked item, and its compare button calls CreateMyEquipedItemDialog.
	/// </summary>
	private void CreateEquipedItemDialog(InventoryItem item) {
		if (equipedItemDialog == null) {
			equipedItemDialog = NGUITools.AddChild(gameObject, equipedItemDialogPrefab.gameObject).GetComponent<ItemInformationDialog>();
		}

		equipedItemDialog.OnClickShowMyItemButtonDelegate = CreateMyEquipedItemDialog;
		equipedItemDialog.SetEquipItems(creatureInfo.EquipItems);
		equipedItemDialog.SetData(item);
	}

	/// <summary>
	/// Compares against the viewer's own item in the same slot. If the viewer has none there and a
	/// comparison dialog is open, that dialog is destroyed; Unity's == null then treats the field
	/// as null, so a later call creates a new one.
	/// </summary>
	private void CreateMyEquipedItemDialog(EquipIndex equipIndex) {
		InventoryItem currentMyItem = Engine.Instance.InventoryManager.GetEquippedItem(equipIndex);

		if (currentMyItem == null && myEquipedItemDialog != null) {
			Destroy(myEquipedItemDialog.gameObject);
			return;
		}

		if (myEquipedItemDialog == null) {
			myEquipedItemDialog = NGUITools.AddChild(gameObject, myEquipedItemDialogPrefab.gameObject).GetComponent<ItemInformationDialog>();
			myEquipedItemDialog.SetEquipItems(Engine.Instance.PlayerInfo.EquipItems);
		}

		if (currentMyItem != null) {
			myEquipedItemDialog.SetData(currentMyItem);
		}
	}



	private string FormatPecent(ValueBlock valueBlock, long addRaw = 0) {
		// Appends a percent sign to the block's float string, passing addRaw through.
		return valueBlock.FloatString(addRaw) + "%";
	}

	private string FormatOneToPecent(ValueBlock valueBlock, long addRaw = 0) {
		// Same as FormatPecent, but uses the block's one-to-percent conversion.
		return valueBlock.OneToPercentString(addRaw) + "%";
	}

	/// <summary>
	/// Closing goes through BlockScreen, whose callback runs fadeOutEffect with no delay.
	/// </summary>
	public void OnExitButtonClick() {
		Engine.Instance.UIContainer.BlockScreen(true, 0, null, () => {
			fadeOutEffect(0f);
		});
	}

	/// <summary>
	/// Opens the pet dialog for the first pet in the inspected character's equipment; the dialog is
	/// created once and reused.
	/// </summary>
	public void OnClickPetInfoButton() {
		for (int i = 0; i < creatureInfo.EquipItems.Length; ++i) {
			InventoryItem item = creatureInfo.EquipItems[i];

			if (item.Info.Type == ItemType.Pet) {
				if (m_petInfoPopupDialog == null) {
					m_petInfoPopupDialog = Instantiate(m_petInfoPopupDialogPrefab) as PetInformationDialog;
					m_petInfoPopupDialog.transform.parent = transform;
					m_petInfoPopupDialog.transform.localScale = Vector3.one;
					m_petInfoPopupDialog.transform.localPosition = Vector3.zero;
				}

				m_petInfoPopupDialog.SetData(item);
				break;
			}
		}
	}

	/// <summary>
	/// Lowers the UI alpha, raises the player's light quality and hides the guild map flag while
	/// open; OnDisable reverses each of these.
	/// </summary>
	void OnEnable() {
		base.OnEnable();

		Engine.Instance.UIContainer.alpha = 0.005f;

		if (Engine.Instance.Player != null) {
			Engine.Instance.Player.ChangeLimitLightQuality(CreatureShaderUtil.LightQuality.ManyPixelLight);
		}

		Engine.Instance.UIContainer.SetGuildMapGuildFlag(false);
	}

	/// <summary>
	/// Restores full UI alpha, one-pixel-light quality and the scene lights hidden in SetData,
	/// tells listeners true, and shows the guild map flag again.
	/// </summary>
	void OnDisable() {
		Engine.Instance.UIContainer.alpha = 1f;

		base.OnDisable();

		if (Engine.Instance.Player != null) {
			Engine.Instance.Player.ChangeLimitLightQuality(CreatureShaderUtil.LightQuality.OnePixelLight);
		}

		Util.RestoreSceneLights();

		if (showCharacterInfoEvent != null) {
			showCharacterInfoEvent(true);
		}

		Engine.Instance.UIContainer.SetGuildMapGuildFlag(true);
	}

	/// <summary>
	/// Ignored before loading completes. Restores the creature marks hidden in Start, destroys the
	/// preview creature and camera, and runs the base fade with zero delay whatever delayTime was.
	/// </summary>
	public override void fadeOutEffect(float delayTime = 0) {
		if (m_bLoadCompleted == false) {
			return;
		}

		m_cretureMarkContainer.SetContainerVisibleMode(true, 0.2f);
		m_showWindowCharacter.DestroyNow(true);
		Destroy(m_showWindowCameraInstance);

		base.fadeOutEffect(0);
	}

	/// <summary>
	/// Does nothing before loading completes; after that, it closes the same way the exit button
	/// does.
	/// </summary>
	public override void DisposeDialog() {
		if (m_bLoadCompleted == false) {
			return;
		}

		OnExitButtonClick();
	}

	/// <summary>
	/// On the iOS review server type, the pet button is hidden.
	/// </summary>
	private void OnIOSCheck() {
		if (Engine.ServerType == LoginConfirmPacket.ServerTypeEnum.IosReview) {
			m_showPetButton.gameObject.SetActive(false);
		}
	}
}
