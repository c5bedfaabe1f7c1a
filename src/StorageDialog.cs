/*
 * Runs a two-pane screen that shows the player's bag beside a shared storage and moves items
 * between them. Tab buttons and drop-down filters choose what each pane lists. The refresh methods
 * pull lists from the inventory and storage managers, filter them into reused buffers and hand
 * them to the scroll views. Clicking an item records its ID and opens one move dialog; its confirm
 * sends a PUT or POP request through the inventory manager, going through a count dialog for stack
 * items. Update redraws a pane when its manager is flagged dirty, and the shared-storage events
 * switch tabs so the moved item's category is shown on the receiving side.
 */
using Assets.Script.Engine;
using ServerLibrary.Packets;
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Common;

using Assets.Script.Common;

public class StorageDialog : DialogComponent
{
	public TopGoodsBar m_topGoodsBarPrefeb;

	public UIPanel StorageScrollViewPanel;

	public UIPanel InventoryScrollViewPanel;

	/// <summary>
	/// Bag tab buttons. A button's array position is the bag tab index RefreshBagUI switches on: 0
	/// weapon, 1 defence, 2 accessory, 3 stack items, 4 costume, and any higher index pet.
	/// </summary>
	public UIButton[] m_mainSortButtons;

	/// <summary>
	/// Storage tab buttons, in the same order as the bag tabs, so index 3 is the stack-item tab and
	/// 5 the pet tab.
	/// </summary>
	public UIButton[] m_storageSortButtons;

	public UILabel m_storageTitleLabel;

	public UILabel m_bagTitleLabel;

	public UILabel m_inventorySizeLabel;

	public UILabel m_storageSizeLabel;

	public GameObject m_arrowContainer;

	public StorageItemMoveDialog m_inventoryToStorageDialogPrefab;

	public Action<bool> ShowSystemDialog;

	public Action<int> ShowShopDialog;

	public InventoryRenderer InventoryRenderer;

	public Action<ItemID> ItemSendToStorage;

	public Action<ItemID> ItemSendToInventory;

	public Action<StackInventoryItem> StackItemSendToStorage;

	public Action<StackInventoryItem> StackItemSendToInventory;

	public InventoryScrollView m_storageScrollView;

	public InventoryScrollView m_inventoryScrollView;

	[SerializeField]
	[Header("Drop Down Menu")]
	private DropDownMenu m_storageDropDownMenu;

	[SerializeField]
	private DropDownMenu m_inventoryDropDownMenu;

	/// <summary>
	/// Buffer refilled by StorageFillteredType on every call; the same list instance is handed to
	/// the storage scroll view each time.
	/// </summary>
	private List<InventoryItem> m_StorageFillteredData = new List<InventoryItem>();

	/// <summary>
	/// Buffer for bag items, cleared and refilled by FillteredEquipItem on each bag refresh and
	/// passed to the scroll view as is.
	/// </summary>
	private List<InventoryItem> m_FillteredEquipItem = new List<InventoryItem>();

	private List<StackInventoryItem> m_StorageFillteredStackData = new List<StackInventoryItem>();

	private List<StackInventoryItem> m_FillteredEquipStackItem = new List<StackInventoryItem>();

	private int m_storageSelectedRemainSec;

	private int m_inventorySelectedReaminSec;

	/// <summary>
	/// Item-type filter for the storage pane; ItemType.All lets every item through. Only
	/// OnStorageFillterButton replaces it, so it carries over when the tab changes.
	/// </summary>
	private ItemType m_storageFillterType = ItemType.All;

	private ItemType m_inventoryFillterType = ItemType.All;

	/// <summary>
	/// Stack-item filter, read only while the storage stack tab (index 3) is shown.
	/// </summary>
	private StackItemCategory m_storageFillterStackType = StackItemCategory.All;

	private StackItemCategory m_inventoryFillterStackType = StackItemCategory.All;

	/// <summary>
	/// Selected storage item; Invalid means nothing is selected, and StorageToInventory checks it
	/// before sending a request.
	/// </summary>
	private ItemID m_storageSelectedItemID = ItemID.Invalid;

	private ItemID m_inventorySelectedItemID = ItemID.Invalid;

	private StackItemTableID m_storageSelectedStackItemID = StackItemTableID.Invalid;

	private StackItemTableID m_inventorySelectedStackItemID = StackItemTableID.Invalid;

	private InventoryManager m_inventoryManager;

	private StorageManager m_storageManager;

	/// <summary>
	/// One move dialog shared by all four click handlers; while it is alive, further clicks only
	/// change the recorded selection.
	/// </summary>
	private StorageItemMoveDialog m_inventoryToStorageDialog;

	private TopGoodsBar m_topGoodsBar;

	private int m_mainTabIndex;

	private int m_storageTabIndex;

	/// <summary>
	/// One-shot flag: when true, the next RefreshBagUI keeps the scroll position and then clears
	/// the flag.
	/// </summary>
	private bool m_isLockPositionBag;

	/// <summary>
	/// One-shot flag for the storage pane, consumed the same way by RefreshStorageUI.
	/// </summary>
	private bool m_isLockPositionStorage;

	protected override void Start()
	{
		base.Start();
		// The top bar is built only once. Its back callback OnButtonClick fades this dialog out.
		if (m_topGoodsBar == null)
		{
			m_topGoodsBar = UnityEngine.Object.Instantiate(m_topGoodsBarPrefeb);
			m_topGoodsBar.transform.parent = base.transform;
			m_topGoodsBar.transform.localScale = Vector3.one;
			m_topGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.Storage), OnButtonClick, ShowShopDialog, null, TopGoodsBarType.NormalType);
		}
		m_storageTitleLabel.text = Engine.Instance.PlayerInfo.UserName + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.Knightage) + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.Storage);
		m_bagTitleLabel.text = Engine.Instance.Player.Name + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.Bag);
		// Must run before the tab clicks below, because RefreshBagUI and RefreshStorageUI read the
		// manager references it caches.
		InitializeComponents();
		// Selecting the first tab of each pane builds its drop-down menu and fills both lists.
		inventoryMainTabButtonClick(m_mainSortButtons[0].gameObject);
		StorageTabButtonClick(m_storageSortButtons[0].gameObject);
		// Dispose removes these same two handlers.
		Engine.Instance.InventoryManager.OnSharedItemToStorage += OnSharedStorageItem;
		Engine.Instance.InventoryManager.OnSharedStackItemToStorage += OnSharedStorageStackItem;
	}

	protected override void Dispose()
	{
		base.Dispose();
		Engine.Instance.InventoryManager.OnSharedItemToStorage -= OnSharedStorageItem;
		Engine.Instance.InventoryManager.OnSharedStackItemToStorage -= OnSharedStorageStackItem;
	}

	private void InitializeComponents()
	{
		m_inventoryManager = Engine.Instance.InventoryManager;
		m_storageManager = Engine.Instance.StorageManager;
		m_storageScrollView.OnInventoryItemClick += SetStorageItemClick;
		m_storageScrollView.OnInventoryStackItemClick += SetStorageStackItemClick;
		m_inventoryScrollView.OnInventoryItemClick += SetInventoryItemClick;
		// Bag stack clicks resolve to the SetInventoryItemClick overload that takes a
		// StackItemTableID.
		m_inventoryScrollView.OnInventoryStackItemClick += SetInventoryItemClick;
	}

	/// <summary>
	/// Polls both dirty flags every frame, so each pane is redrawn at most once per frame. Clearing
	/// a flag after its refresh stops redrawing until the manager flags a new change.
	/// </summary>
	private void Update()
	{
		if (!(m_storageManager == null) && !(m_inventoryManager == null))
		{
			if (m_storageManager.DirtyFlag)
			{
				RefreshStorageUI();
				m_storageManager.ClearDirty();
			}
			if (m_inventoryManager.DirtyFlag)
			{
				RefreshBagUI();
				m_inventoryManager.ClearDirty();
			}
		}
	}

	/// <summary>
	/// Maps a slot number to an ItemCategory: 0 weapon, 1 defence, 2 accessory, 3 costume, any
	/// other value pet. The slot is not the tab index; RefreshBagUI passes 3 for tab 4 and 4 for
	/// tab 5 and above.
	/// </summary>
	public List<InventoryItem> GetFilteredEquipItems(int value)
	{
		ItemCategory category;
		switch (value)
		{
		case 0:
			category = ItemCategory.WeaponGear;
			break;
		case 1:
			category = ItemCategory.DefenceGear;
			break;
		case 2:
			category = ItemCategory.Accessory;
			break;
		case 3:
			category = ItemCategory.Costume;
			break;
		default:
			category = ItemCategory.Pet;
			break;
		}
		return m_inventoryManager.ExtractItems(category);
	}

	public List<StackInventoryItem> GetFilteredStackItems()
	{
		return m_inventoryManager.ExtractStackItems(StackItemCategory.All, false);
	}

	/// <summary>
	/// If no button matches the target, m_mainTabIndex keeps its previous value. The bag drop-down
	/// is rebuilt and the bag selection cleared before the redraw.
	/// </summary>
	private void inventoryMainTabButtonClick(GameObject target)
	{
		for (int i = 0; i < m_mainSortButtons.Length; i++)
		{
			if (target == m_mainSortButtons[i].gameObject)
			{
				m_mainTabIndex = i;
				break;
			}
		}
		SetInventoryDropDownMenu(m_mainTabIndex);
		m_inventorySelectedItemID = ItemID.Invalid;
		m_inventorySelectedStackItemID = StackItemTableID.Invalid;
		RefreshBagUI();
	}

	/// <summary>
	/// Same as the bag tab click, and it also zeroes the storage remaining-seconds value together
	/// with the storage selection.
	/// </summary>
	private void StorageTabButtonClick(GameObject target)
	{
		for (int i = 0; i < m_storageSortButtons.Length; i++)
		{
			if (target == m_storageSortButtons[i].gameObject)
			{
				m_storageTabIndex = i;
				break;
			}
		}
		SetStorageDropDownMenu(m_storageTabIndex);
		m_storageSelectedItemID = ItemID.Invalid;
		m_storageSelectedRemainSec = 0;
		m_storageSelectedStackItemID = StackItemTableID.Invalid;
		RefreshStorageUI();
	}

	/// <summary>
	/// The selection is recorded on every click, but the dialog is only built when none is alive;
	/// Unity compares a destroyed object equal to null. Its confirm routes to StorageToInventory,
	/// and closing it restores the arrows.
	/// </summary>
	private void SetStorageItemClick(ItemID id)
	{
		m_storageSelectedItemID = id;
		if (!(m_inventoryToStorageDialog != null))
		{
			m_inventoryToStorageDialog = UnityEngine.Object.Instantiate(m_inventoryToStorageDialogPrefab);
			m_inventoryToStorageDialog.transform.parent = base.transform;
			m_inventoryToStorageDialog.transform.localScale = Vector3.one;
			m_inventoryToStorageDialog.SetData(m_storageManager.GetInventoryItem(m_storageSelectedItemID), false, false, StorageItemMoveDialog.E_ALIGN.Left, false);
			m_inventoryToStorageDialog.MoveItem += StorageToInventory;
			m_inventoryToStorageDialog.OnDispose += ArrowContainerShow;
			m_arrowContainer.SetActive(value: false);
		}
	}

	private void SetInventoryItemClick(ItemID id)
	{
		m_inventorySelectedItemID = id;
		if (!(m_inventoryToStorageDialog != null))
		{
			m_inventoryToStorageDialog = UnityEngine.Object.Instantiate(m_inventoryToStorageDialogPrefab);
			m_inventoryToStorageDialog.transform.parent = base.transform;
			m_inventoryToStorageDialog.transform.localScale = Vector3.one;
			m_inventoryToStorageDialog.SetData(m_inventoryManager.GetBagItem(m_inventorySelectedItemID), true, false, StorageItemMoveDialog.E_ALIGN.Right, false);
			m_inventoryToStorageDialog.MoveItem += InventoryToStorage;
			m_inventoryToStorageDialog.OnDispose += ArrowContainerShow;
			m_arrowContainer.SetActive(value: false);
		}
	}

	/// <summary>
	/// Same pattern for a storage stack item; the move itself goes through the count dialog opened
	/// by StorageToInventory.
	/// </summary>
	private void SetStorageStackItemClick(StackItemTableID id)
	{
		m_storageSelectedStackItemID = id;
		if (!(m_inventoryToStorageDialog != null))
		{
			m_inventoryToStorageDialog = UnityEngine.Object.Instantiate(m_inventoryToStorageDialogPrefab);
			m_inventoryToStorageDialog.transform.parent = base.transform;
			m_inventoryToStorageDialog.transform.localScale = Vector3.one;
			m_inventoryToStorageDialog.SetData(m_storageManager.GetStackInventoryItem(m_storageSelectedStackItemID), false, StorageItemMoveDialog.E_ALIGN.Left, 0, 0, false);
			m_inventoryToStorageDialog.MoveItem += StorageToInventory;
			m_inventoryToStorageDialog.OnDispose += ArrowContainerShow;
			m_arrowContainer.SetActive(value: false);
		}
	}

	/// <summary>
	/// Restores the arrows that were hidden while a move dialog was open.
	/// </summary>
	private void ArrowContainerShow()
	{
		m_arrowContainer.SetActive(value: true);
	}

	/// <summary>
	/// Stack overload for the bag pane; the dialog's confirm goes to InventoryToStorage.
	/// </summary>
	private void SetInventoryItemClick(StackItemTableID id)
	{
		m_inventorySelectedStackItemID = id;
		if (!(m_inventoryToStorageDialog != null))
		{
			m_inventoryToStorageDialog = UnityEngine.Object.Instantiate(m_inventoryToStorageDialogPrefab);
			m_inventoryToStorageDialog.transform.parent = base.transform;
			m_inventoryToStorageDialog.transform.localScale = Vector3.one;
			m_inventoryToStorageDialog.SetData(m_inventoryManager.GetStackInventoryItem(m_inventorySelectedStackItemID), true, StorageItemMoveDialog.E_ALIGN.Right, 0, 0, false);
			m_inventoryToStorageDialog.MoveItem += InventoryToStorage;
			m_inventoryToStorageDialog.OnDispose += ArrowContainerShow;
			m_arrowContainer.SetActive(value: false);
		}
	}

	private void OnButtonClick()
	{
		fadeOutEffect(0f);
	}

	/// <summary>
	/// An equipment selection is handled first. It is checked for storage room and sent as PUT, and
	/// both selections are cleared so the stack branch below is skipped. With only a stack
	/// selected, a count dialog asks how many to move and InventoryToStorageStackItem sends the
	/// request.
	/// </summary>
	private void InventoryToStorage()
	{
		if (m_inventorySelectedItemID != ItemID.Invalid)
		{
			if (!IsValidateTranslateToStorage(m_inventorySelectedItemID))
			{
				// When there is no room, a notice is shown and the selection is kept for another
				// try.
				Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.System), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.InventoryChargeNotice));
				return;
			}
			Engine.Instance.InventoryManager.ReqSharedStorageItem(m_inventorySelectedItemID, SharedStorageType.PUT);
			m_inventorySelectedItemID = ItemID.Invalid;
			m_inventorySelectedStackItemID = StackItemTableID.Invalid;
		}
		if (m_inventorySelectedStackItemID != StackItemTableID.Invalid)
		{
			StackInventoryItem stackInventoryItem = m_inventoryManager.GetStackInventoryItem(m_inventorySelectedStackItemID);
			Engine.Instance.UIContainer.CreateCountEventDialog(false, stackInventoryItem, UIStringDatas.GetStringData(UIStringDatas.StringData.MoveToStorage), InventoryToStorageStackItem);
		}
	}

	/// <summary>
	/// Callback from the count dialog. It sends the chosen count with the stack's remaining
	/// seconds, or 0 when the stack can no longer be found in the bag.
	/// </summary>
	private void InventoryToStorageStackItem(int count)
	{
		StackInventoryItem stackInventoryItem = Engine.Instance.InventoryManager.GetStackInventoryItem(m_inventorySelectedStackItemID);
		int remainTime = stackInventoryItem?.RemainSec ?? 0;
		Engine.Instance.InventoryManager.ReqSharedStorageStackItem(m_inventorySelectedStackItemID, count, remainTime, SharedStorageType.PUT);
		m_inventorySelectedItemID = ItemID.Invalid;
		m_inventorySelectedStackItemID = StackItemTableID.Invalid;
	}

	/// <summary>
	/// Mirror of InventoryToStorage: the equipment selection is checked against bag room and sent
	/// as POP; otherwise a count dialog handles the stack selection.
	/// </summary>
	private void StorageToInventory()
	{
		if (m_storageSelectedItemID != ItemID.Invalid)
		{
			if (!IsValidateTranslateToInventory(m_storageSelectedItemID))
			{
				Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.System), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.InventoryChargeNotice));
				return;
			}
			Engine.Instance.InventoryManager.ReqSharedStorageItem(m_storageSelectedItemID, SharedStorageType.POP);
			m_storageSelectedItemID = ItemID.Invalid;
			m_storageSelectedStackItemID = StackItemTableID.Invalid;
		}
		if (m_storageSelectedStackItemID != StackItemTableID.Invalid)
		{
			StackInventoryItem stackInventoryItem = m_storageManager.GetStackInventoryItem(m_storageSelectedStackItemID);
			Engine.Instance.UIContainer.CreateCountEventDialog(false, stackInventoryItem, UIStringDatas.GetStringData(UIStringDatas.StringData.MoveToInventory), StorageToInventoryStackItem);
		}
	}

	/// <summary>
	/// Room check before moving out of storage: pets count against the bag's pet slots, everything
	/// else against general slots. For example, 29 of 30 passes and 30 of 30 fails; an ID not found
	/// in storage fails as well.
	/// </summary>
	private bool IsValidateTranslateToInventory(ItemID id)
	{
		InventoryItem inventoryItem = Engine.Instance.StorageManager.GetInventoryItem(id);
		if (inventoryItem == null)
		{
			return false;
		}
		int bagItemCount = 0;
		int bagCapacity = 0;
		if (inventoryItem.Info.Type == ItemType.Pet)
		{
			bagItemCount = Engine.Instance.InventoryManager.PetItemCountInBag;
			bagCapacity = Engine.Instance.InventoryManager.TotalPetInventoryCount;
		}
		else
		{
			bagItemCount = Engine.Instance.InventoryManager.ItemCountInBag;
			bagCapacity = Engine.Instance.InventoryManager.TotalInventoryCount;
		}
		if (bagItemCount < bagCapacity)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Room check before moving into storage, using the formula table's default counts as capacity.
	/// For example, with Default_Inventory_Count at 100 and 100 stored, it returns false and the
	/// caller shows the notice.
	/// </summary>
	private bool IsValidateTranslateToStorage(ItemID id)
	{
		InventoryItem bagItem = Engine.Instance.InventoryManager.GetBagItem(id);
		if (bagItem == null)
		{
			return false;
		}
		int storedItemCount = 0;
		int storageCapacity = 0;
		if (bagItem.Info.Type == ItemType.Pet)
		{
			storedItemCount = Engine.Instance.StorageManager.GetTotalPetCount;
			storageCapacity = FormulaTable.Get(FormulaDataTitle.Default_Pet_Inventory_Count).Value;
		}
		else
		{
			storedItemCount = Engine.Instance.StorageManager.GetTotalCount;
			storageCapacity = FormulaTable.Get(FormulaDataTitle.Default_Inventory_Count).Value;
		}
		if (storedItemCount < storageCapacity)
		{
			return true;
		}
		return false;
	}

	private void StorageToInventoryStackItem(int count)
	{
		StackInventoryItem stackInventoryItem = Engine.Instance.StorageManager.GetStackInventoryItem(m_storageSelectedStackItemID);
		int remainTime = stackInventoryItem?.RemainSec ?? 0;
		Engine.Instance.InventoryManager.ReqSharedStorageStackItem(m_storageSelectedStackItemID, count, remainTime, SharedStorageType.POP);
		m_storageSelectedItemID = ItemID.Invalid;
		m_storageSelectedStackItemID = StackItemTableID.Invalid;
	}

	/// <summary>
	/// Picks the source list by bag tab. Tab 3 uses stack items, tab 4 uses slot 3 (costume) and
	/// any higher index slot 4 (pet). The scroll position is kept only if the flag was set, and the
	/// flag is cleared afterwards so the lock applies once.
	/// </summary>
	public void RefreshBagUI()
	{
		bool isInventoryLockPosition = false;
		if (m_isLockPositionBag)
		{
			isInventoryLockPosition = true;
		}
		switch (m_mainTabIndex)
		{
		case 0:
		{
			List<InventoryItem> filteredEquipItems = GetFilteredEquipItems(0);
			m_inventoryScrollView.setInventoryData(FillteredEquipItem(filteredEquipItems), isInventoryLockPosition);
			break;
		}
		case 1:
		{
			List<InventoryItem> filteredEquipItems = GetFilteredEquipItems(1);
			m_inventoryScrollView.setInventoryData(FillteredEquipItem(filteredEquipItems), isInventoryLockPosition);
			break;
		}
		case 2:
		{
			List<InventoryItem> filteredEquipItems = GetFilteredEquipItems(2);
			m_inventoryScrollView.setInventoryData(FillteredEquipItem(filteredEquipItems), isInventoryLockPosition);
			break;
		}
		case 3:
		{
			List<StackInventoryItem> filteredEquipStackItems = GetFilteredStackItems();
			m_inventoryScrollView.setInventoryData(FillteredEquipItem(filteredEquipStackItems), isInventoryLockPosition);
			break;
		}
		case 4:
		{
			List<InventoryItem> filteredEquipItems = GetFilteredEquipItems(3);
			m_inventoryScrollView.setInventoryData(FillteredEquipItem(filteredEquipItems), isInventoryLockPosition);
			break;
		}
		default:
		{
			List<InventoryItem> filteredEquipItems = GetFilteredEquipItems(4);
			m_inventoryScrollView.setInventoryData(FillteredEquipItem(filteredEquipItems), isInventoryLockPosition);
			break;
		}
		}
		m_isLockPositionBag = false;
	}

	/// <summary>
	/// Drops equipped items and, unless the filter is All, items whose table type differs from the
	/// filter. Returns the shared buffer, so a later call overwrites this result.
	/// </summary>
	private List<InventoryItem> FillteredEquipItem(List<InventoryItem> datas)
	{
		m_FillteredEquipItem.Clear();
		for (int i = 0; i < datas.Count; i++)
		{
			if (!datas[i].IsEquip)
			{
				ItemInfo itemInfo = ItemTable.GetItemInfo(datas[i].ItemTableID);
				if (m_inventoryFillterType == ItemType.All || m_inventoryFillterType == itemInfo.Type)
				{
					m_FillteredEquipItem.Add(datas[i]);
				}
			}
		}
		return m_FillteredEquipItem;
	}

	/// <summary>
	/// Leaves out stacks whose table ID equals the equipped potion or equipped special potion, then
	/// applies the stack category filter.
	/// </summary>
	private List<StackInventoryItem> FillteredEquipItem(List<StackInventoryItem> datas)
	{
		m_FillteredEquipStackItem.Clear();
		StackItemTableID equipPotionItem = Engine.Instance.InventoryManager.EquipPotionItem;
		StackItemTableID equipSpecialPotionItem = Engine.Instance.InventoryManager.EquipSpecialPotionItem;
		for (int i = 0; i < datas.Count; i++)
		{
			if (datas[i].StackItemTableID != equipPotionItem && datas[i].StackItemTableID != equipSpecialPotionItem)
			{
				StackItemInfo info = StackItemTable.GetInfo(datas[i].StackItemTableID);
				if (m_inventoryFillterStackType == StackItemCategory.All || m_inventoryFillterStackType == info.StackItemCategory)
				{
					m_FillteredEquipStackItem.Add(datas[i]);
				}
			}
		}
		return m_FillteredEquipStackItem;
	}

	/// <summary>
	/// Storage counterpart of RefreshBagUI. A tab index outside 0 to 5 matches no case and leaves
	/// the list as it was, but the size label is still updated.
	/// </summary>
	public void RefreshStorageUI()
	{
		bool isStorageLockPosition = false;
		if (m_isLockPositionStorage)
		{
			isStorageLockPosition = true;
		}
		switch (m_storageTabIndex)
		{
		case 0:
		{
			List<InventoryItem> storageItems = m_storageManager.GetInventoryItem(ItemCategory.WeaponGear);
			m_storageScrollView.setInventoryData(StorageFillteredType(storageItems), isStorageLockPosition);
			break;
		}
		case 1:
		{
			List<InventoryItem> storageItems = m_storageManager.GetInventoryItem(ItemCategory.DefenceGear);
			m_storageScrollView.setInventoryData(StorageFillteredType(storageItems), isStorageLockPosition);
			break;
		}
		case 2:
		{
			List<InventoryItem> storageItems = m_storageManager.GetInventoryItem(ItemCategory.Accessory);
			m_storageScrollView.setInventoryData(StorageFillteredType(storageItems), isStorageLockPosition);
			break;
		}
		case 3:
		{
			List<StackInventoryItem> stackInventoryItems = m_storageManager.GetStackInventoryItems();
			m_storageScrollView.setInventoryData(StorageFillteredType(stackInventoryItems), isStorageLockPosition);
			break;
		}
		case 4:
		{
			List<InventoryItem> storageItems = m_storageManager.GetInventoryItem(ItemCategory.Costume);
			m_storageScrollView.setInventoryData(StorageFillteredType(storageItems), isStorageLockPosition);
			break;
		}
		case 5:
		{
			List<InventoryItem> storageItems = m_storageManager.GetInventoryItem(ItemCategory.Pet);
			m_storageScrollView.setInventoryData(StorageFillteredType(storageItems), isStorageLockPosition);
			break;
		}
		}
		// The pet tab shows pet count against pet capacity; every other tab shows the general
		// count, for example "12/100".
		if (m_storageTabIndex == 5)
		{
			m_storageSizeLabel.text = Engine.Instance.StorageManager.GetTotalPetCount + "/" + FormulaTable.Get(FormulaDataTitle.Default_Pet_Inventory_Count).Value;
		}
		else
		{
			m_storageSizeLabel.text = Engine.Instance.StorageManager.GetTotalCount + "/" + FormulaTable.Get(FormulaDataTitle.Default_Inventory_Count).Value;
		}
		m_isLockPositionStorage = false;
	}

	/// <summary>
	/// Runs after a single item moves. On POP it switches the bag to the tab with the storage tab's
	/// index, ticks that toggle and arms the storage scroll lock for the next storage refresh. On
	/// PUT it redraws the bag in place and switches storage to the bag's current tab.
	/// </summary>
	private void OnSharedStorageItem(SharedStorageType sharedType)
	{
		m_storageSelectedItemID = ItemID.Invalid;
		if (sharedType == SharedStorageType.POP)
		{
			// The bag buttons are indexed with the storage tab index, which lines up because both
			// tab rows share one order.
			inventoryMainTabButtonClick(m_mainSortButtons[m_storageTabIndex].gameObject);
			UIToggle bagTabToggle = m_mainSortButtons[m_storageTabIndex].GetComponent<UIToggle>();
			if (bagTabToggle != null)
			{
				bagTabToggle.value = true;
			}
			m_isLockPositionStorage = true;
			return;
		}
		// Set just before RefreshBagUI, which consumes it, so the bag keeps its scroll place while
		// the item disappears.
		m_isLockPositionBag = true;
		RefreshBagUI();
		StorageTabButtonClick(m_storageSortButtons[m_mainTabIndex].gameObject);
		UIToggle storageTabToggle = m_storageSortButtons[m_mainTabIndex].GetComponent<UIToggle>();
		if (storageTabToggle != null)
		{
			storageTabToggle.value = true;
		}
	}

	/// <summary>
	/// Same flow as OnSharedStorageItem for stack moves, except the storage lock is armed before
	/// the bag tab switch. inventoryMainTabButtonClick only refreshes the bag, so the storage lock
	/// is still pending afterwards.
	/// </summary>
	private void OnSharedStorageStackItem(SharedStorageType sharedType)
	{
		m_storageSelectedStackItemID = StackItemTableID.Invalid;
		if (sharedType == SharedStorageType.POP)
		{
			m_isLockPositionStorage = true;
			inventoryMainTabButtonClick(m_mainSortButtons[m_storageTabIndex].gameObject);
			UIToggle bagTabToggle = m_mainSortButtons[m_storageTabIndex].GetComponent<UIToggle>();
			if (bagTabToggle != null)
			{
				bagTabToggle.value = true;
			}
			return;
		}
		m_isLockPositionBag = true;
		RefreshBagUI();
		StorageTabButtonClick(m_storageSortButtons[m_mainTabIndex].gameObject);
		UIToggle storageTabToggle = m_storageSortButtons[m_mainTabIndex].GetComponent<UIToggle>();
		if (storageTabToggle != null)
		{
			storageTabToggle.value = true;
		}
	}

	/// <summary>
	/// Adds OnStorageFillterButton only while no handler is attached, so repeated tab switches
	/// don't stack subscriptions. It then reloads the options for the given tab.
	/// </summary>
	private void SetStorageDropDownMenu(int tabIndex)
	{
		if (m_storageDropDownMenu.OnDropDownChange == null)
		{
			m_storageDropDownMenu.OnDropDownChange += OnStorageFillterButton;
		}
		m_storageDropDownMenu.ClearScrollView();
		m_storageDropDownMenu.UnusedList = true;
		m_storageDropDownMenu.UsePanelDepth = true;
		m_storageDropDownMenu.SetData(UIDefines.GetDropDownMenuString(tabIndex), true);
	}

	private void SetInventoryDropDownMenu(int tabIndex)
	{
		if (m_inventoryDropDownMenu.OnDropDownChange == null)
		{
			m_inventoryDropDownMenu.OnDropDownChange += OnInventoryFillterButton;
		}
		m_inventoryDropDownMenu.ClearScrollView();
		m_inventoryDropDownMenu.UnusedList = true;
		m_inventoryDropDownMenu.UsePanelDepth = true;
		m_inventoryDropDownMenu.SetData(UIDefines.GetDropDownMenuString(tabIndex), true);
	}

	/// <summary>
	/// Storage filter: unlike the bag version, it keeps equipped-state items, matching only on item
	/// type.
	/// </summary>
	private List<InventoryItem> StorageFillteredType(List<InventoryItem> datas)
	{
		m_StorageFillteredData.Clear();
		for (int i = 0; i < datas.Count; i++)
		{
			ItemInfo itemInfo = ItemTable.GetItemInfo(datas[i].ItemTableID);
			if (m_storageFillterType == ItemType.All || m_storageFillterType == itemInfo.Type)
			{
				m_StorageFillteredData.Add(datas[i]);
			}
		}
		return m_StorageFillteredData;
	}

	private List<StackInventoryItem> StorageFillteredType(List<StackInventoryItem> datas)
	{
		m_StorageFillteredStackData.Clear();
		for (int i = 0; i < datas.Count; i++)
		{
			StackItemInfo info = StackItemTable.GetInfo(datas[i].StackItemTableID);
			if (m_storageFillterStackType == StackItemCategory.All || m_storageFillterStackType == info.StackItemCategory)
			{
				m_StorageFillteredStackData.Add(datas[i]);
			}
		}
		return m_StorageFillteredStackData;
	}

	/// <summary>
	/// Turns a drop-down option into a filter. The stack tab uses the stack-category mapping; other
	/// tabs map through both tab and option index, since each tab lists its own options.
	/// </summary>
	public void OnStorageFillterButton(int index)
	{
		if (m_storageTabIndex == 3)
		{
			m_storageFillterStackType = UIDefines.GetDropDownMenuStackItemtype(index);
		}
		else
		{
			m_storageFillterType = UIDefines.GetDropDownMenuItemtype(m_storageTabIndex, index);
		}
		RefreshStorageUI();
	}

	/// <summary>
	/// Bag counterpart of OnStorageFillterButton, keyed on the bag tab and followed by a bag
	/// redraw.
	/// </summary>
	public void OnInventoryFillterButton(int index)
	{
		if (m_mainTabIndex == 3)
		{
			m_inventoryFillterStackType = UIDefines.GetDropDownMenuStackItemtype(index);
		}
		else
		{
			m_inventoryFillterType = UIDefines.GetDropDownMenuItemtype(m_mainTabIndex, index);
		}
		RefreshBagUI();
	}
}
