/*
 * Drives the inventory screen: it shows the player's bag in five tabs, a 3D preview of the
 * character, the equipped items and potion slots, a stat panel, and pop-up dialogs for item
 * details. Selecting a tab sets the filter and calls OnRefresh, which picks equip or stack items,
 * filters them in the setInventoryData overloads, fills the scroll view and rebuilds any open info
 * dialog from the IDs it remembered. Awake subscribes to InventoryManager events that re-run these
 * refreshes, and OnDestroy removes the same handlers. Start builds the preview camera, character
 * and tabs over several frames and sets LoadComplete only at the end. OnRefreshDialog and OnClose
 * undo what Start changed in the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using ServerLibrary.Packets;
using Assets.Script;
using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using Assets.Script.Common;

using Assets.Script.Common;

public class InventoryWindow : InventoryScrollView
{
    public GameObject m_showWindowCameraPrefab;
    public InventoryEquipSlot m_inventoryEquipSlotPrefeb;
    public UILabel m_InventorySizeLabel;
    public CharacterInfoDetail m_detailInfoPrefab;
    public UILabel m_itemGradeSell;
    public UILabel m_itemGradeDisassemble;
    public UIButton m_itemGradeSellButton;
    public UIButton m_itemGradeDissassemButton;
    public UIButton m_inventoryExtentionButton;
    public TabContainer m_tabContainer;
    public GameObject[] m_tabNewBadges;
    public GameObject[] m_tabEventBadges;

    public ItemInformationDialog m_equipItemInformationDialog;
    public ItemInformationDialog m_inventoryItemInformationDialog;
    public StackItemInfomationDialog m_equipstackItemInformationDialog;
    public StackItemInfomationDialog m_stackItemInformationDialog;
    public TopGoodsBar m_topGoodsBarPrefeb;

    public int m_rendererIdentifierNumber;

    public Transform m_equipPotionSlotPosition;
	public Transform m_equipSpecialPoistionSlotPosition;

    [Header("Equip Item")]
    public GameObject m_equipItemContainer;
    public UIToggle m_helmetVisibleToggle;
    public UIToggle m_cloakVisibleToggle;
    public UILabel m_helmetToggleLabel;
    public UILabel m_cloakToggleLabel;

    [Header("Equip Costume")]
    public GameObject m_equipCostumeContainer;
    public UILabel m_costumeValueSlotLabel;
    public UILabel m_costumeLookSlotLabel;
    public UIToggle m_weaponVisibleToggle;
    public UIToggle m_armorVisibleToggle;
    public UIToggle m_underwearVisibleToggle;    
    public UIToggle m_petVisibleToggle;
    public UILabel m_weaponToggleLabel;
    public UILabel m_armorToggleLabel;
    public UILabel m_underwearToggleLabel;

    private CharacterInfoDetail m_detailInfo;

    private ItemInformationDialog m_equipInfoDialog;
    private ItemInformationDialog m_inventoryInfoDialog;

    private StackItemInfomationDialog m_equipStackItemInfoDialog;    
    private StackItemInfomationDialog m_stackItemInfoDialog;

	private GameObject m_showWindowCameraInstance;
    private CreatureMarkContainer m_cretureMarkContainer; 

    private CreatureScript m_showWindowCharacter;
    private TopGoodsBar m_topGoodsBar;
    private CameraMoveManager m_cameraMoveManager;
    private UIContainer m_uiContainer;
    private InventoryEquipSlot m_posionSlot;
    private InventoryEquipSlot m_specialPosionSlot;
    private List<InventoryItem> noEquipedItems = new List<InventoryItem>();
    private List<StackInventoryItem> noEquipedStackItems = new List<StackInventoryItem>();

    /// <summary>
    /// Built in the constructor, one entry per tab in display order: four equip categories and the
    /// stack-item tab at index 3. m_tabNameStrs, m_tabNewBadges, m_tabEventBadges and
    /// m_isCheckTabForNewItem are indexed by the same tab index, so all of them must keep this
    /// order.
    /// </summary>
    private readonly ItemTab[] m_tabs;
    /// <summary>
    /// Added to the preview camera's position in CreateShowWindowCamera; the preview character is
    /// then spawned at that camera position, so both end up shifted 1000 units along each axis.
    /// </summary>
    private Vector3 OFFSET = new Vector3(1000, 1000, 1000);

    private KingdomStoneInfoDialog m_kingdomStoneInfoDialog;
    public KingdomStoneInfoDialog m_kingdomStoneInfoDialogPrefab;

    public Material m_bgMaterial;
    public EquipedItemDisplayer equipedItemDisplayer;

    private InventoryManager m_inventoryManager;
    private int m_selectTabIndex = 0;

    /// <summary>
    /// Tab captions, in the same order as m_tabs; passed to the tab container in CreateTabButtons.
    /// </summary>
    private string[] m_tabNameStrs =
    {
        UIStringDatas.GetStringData(UIStringDatas.StringData.Weapon),
        UIStringDatas.GetStringData(UIStringDatas.StringData.DefenceItem),
        UIStringDatas.GetStringData(UIStringDatas.StringData.Accessorys),
        UIStringDatas.GetStringData(UIStringDatas.StringData.Material),
        UIStringDatas.GetStringData(UIStringDatas.StringData.Costume)
    };

    /// <summary>
    /// Best candidate item for each EquipTargetIndex value below 19, filled by CheckBestEquipItem
    /// and read by OnInitializeInventoryItem to show the best-item mark. Indices of 19 or more are
    /// skipped in both places.
    /// </summary>
    private InventoryItem[] m_bestItem = new InventoryItem[19];

    protected ItemID m_itemID = ItemID.Invalid;
    /// <summary>
    /// One flag per tab, set when the tab is opened; OnClose uses them so that only tabs the player
    /// actually opened lose their new-arrival marks.
    /// </summary>
    private bool[] m_isCheckTabForNewItem = new bool[5];

    /// <summary>
    /// The stack tab is built with false, which IsEquipTab reads through ItemTab.IsEquip to choose
    /// stack-item logic. Its category is a StackItemCategory, while the others hold ItemCategory
    /// values, so Category must be cast by kind.
    /// </summary>
    public InventoryWindow()
    {
        m_tabs = new[]
        {
            new ItemTab(true, (int)ItemCategory.Weapon),
            new ItemTab(true, (int)ItemCategory.DefenceItem),
            new ItemTab(true, (int)ItemCategory.Accessorys),
            new ItemTab(false, (int)StackItemCategory.All),
            new ItemTab(true, (int)ItemCategory.Costume),
        };
    }

    /// <summary>
    /// ID of the item last shown in the equipped-item dialog; the setInventoryData overloads look
    /// it up again to rebuild that dialog after a refresh.
    /// </summary>
    private ItemID m_equipInfoBack;
    /// <summary>
    /// ID of the item last shown in the bag-item dialog, used the same way as m_equipInfoBack.
    /// </summary>
    private ItemID m_itemInfoBack;

    /// <summary>
    /// Holds the stack item between UseBuffItem and OnUseBuffItem, because the notice dialog's
    /// confirm callback takes no arguments.
    /// </summary>
    private StackInventoryItem m_stackItem = null;

    public bool IsEquipTab
    {
        get
        {
            return CurrentTab.IsEquip;
        }
    }

    /// <summary>
    /// False from Awake until the last step of the Start coroutine, while the preview, tabs and
    /// stats are still being built across frames.
    /// </summary>
    public bool LoadComplete { get; private set; }

    /// <summary>
    /// Called after a socket is installed or removed: opens the socket dialog for the changed item,
    /// then redraws the equipped items, which also refreshes the stat panel.
    /// </summary>
    public void SocketDataChanged(InventoryItem newItem)
    {
        Engine.Instance.UIContainer.CreateItemSocketDialog(newItem, true);

        SetEquipItems();
    }

    /// <summary>
    /// Reads the tab container's live selection, not m_selectTabIndex, so it follows the tab
    /// buttons even before OnTabSelected has run.
    /// </summary>
    public ItemTab CurrentTab
    {
        get
        {
            return m_tabs[m_tabContainer.selectedTabbuttonIndex];
        }
    }

    /// <summary>
    /// Returns an empty list on the stack tab so callers never cast the stack category to
    /// ItemCategory.
    /// </summary>
    public List<InventoryItem> GetFilteredEquipItems()
    {
        if (!IsEquipTab)
        {
            return new List<InventoryItem>();
        }

        return m_inventoryManager.ExtractItems((ItemCategory)CurrentTab.Category);
    }

    public List<StackInventoryItem> GetFilteredStackItems()
    {
        if (IsEquipTab)
        {
            return new List<StackInventoryItem>();
        }

        return m_inventoryManager.ExtractStackItems((StackItemCategory)CurrentTab.Category, false);
    }

    /// <summary>
    /// Picks which dialogs to open for a clicked item. Equippable items are compared with whatever
    /// the player wears at the same EquipTargetIndex: the worn item goes in the equip dialog and
    /// the clicked one in the bag dialog, with the worn item passed for comparison. Items that
    /// can't be equipped, or whose slot is empty, open only the bag dialog.
    /// </summary>
    public void ShowItemInformationDialog(ItemID itemID)
    {
        InventoryItem item = m_inventoryManager.GetBagItem(itemID);


        bool isItemEquip = m_inventoryManager.GetBagItem(itemID).IsEquip;
        CreatureScript currentPlayer = Engine.Instance.Player;





        if (item.Info.Category.CanEquip())
        {
            // The clicked item is itself marked as equipped in one of the slot groups.
            if (isItemEquip)
            {
                // 해당 아이템이 Equip탭에 있는 경우
                InventoryItem PlayerEquipItem = m_inventoryManager.GetEquippedItem(item.EquipTargetIndex);

                if (PlayerEquipItem != null)
                {
                    CreateEquipInformationDialog(PlayerEquipItem);

                    // When both items are in the same slot group, only the equip dialog is opened;
                    // a second dialog is opened only when the clicked item sits in the other
                    // group, for example slot A against slot B.
                    if (item.EquipmentSlotGroup != PlayerEquipItem.EquipmentSlotGroup)
                    {
                        CreateInventoryInformationDialog(item, PlayerEquipItem);
                    }
                }
                else
                {
                    CreateInventoryInformationDialog(item);
                }

            }
            else if (!currentPlayer.IsEquipped(item.EquipTargetIndex))
            {
                //플레이어가 해당 장비를 착용하고 있지 않은 경우
                CreateInventoryInformationDialog(item);
            }
            else
            {
                // The player wears something in this slot and the clicked item is not it: show the
                // worn item, and the clicked one with it for comparison. If the lookup returns
                // null, the bag dialog still opens, given null as its comparison.
                InventoryItem PlayerEquipItem = m_inventoryManager.GetEquippedItem(item.EquipTargetIndex);

                if (PlayerEquipItem != null)
                {
                    CreateEquipInformationDialog(PlayerEquipItem);
                }

                CreateInventoryInformationDialog(item, PlayerEquipItem);
            }

        }
        else
        {
            CreateInventoryInformationDialog(item);
        }
    }

    /// <summary>
    /// Shows an equipped item. The dialog is created once, under this window at its local origin,
    /// and reused; its event handlers are therefore added only once. The equipped stack-item dialog
    /// is faded out first, as both are placed in the same spot.
    /// </summary>
    private void CreateEquipInformationDialog(InventoryItem item)
    {
        // Saved so that the setInventoryData overloads can reopen this dialog with fresh data
        // after the bag changes.
        m_equipInfoBack = item.ID;

        if(m_equipStackItemInfoDialog != null)
        {
            m_equipStackItemInfoDialog.fadeOutEffect();
        }

        if (m_equipInfoDialog == null)
        {
            m_equipInfoDialog = (ItemInformationDialog)Instantiate(m_equipItemInformationDialog);
            m_equipInfoDialog.transform.parent = transform;
            m_equipInfoDialog.transform.localScale = Vector3.one;
            m_equipInfoDialog.transform.localPosition = Vector3.zero;
            m_equipInfoDialog.OnRefreshIventory += RefrechInventoryData;
            m_equipInfoDialog.OnCreateKingdomstoneInfoDialog += CreateKingdomStoneInfoDialog;
        }

        m_equipInfoDialog.SetEquipItems(Engine.Instance.PlayerInfo.EquipItems);
        m_equipInfoDialog.SetData(item, null, false, true);
    }

    /// <summary>
    /// Shows a bag item, with the optional equipped item as a comparison. Like the equip dialog it
    /// is created once; its fade-out event closes both item dialogs through DestroyItemInfoDialogs.
    /// </summary>
    private void CreateInventoryInformationDialog(InventoryItem item, InventoryItem equipItem = null)
    {
        // A refresh can pass the result of a lookup by a remembered ID; when that yields nothing,
        // the dialog keeps whatever it showed before.
        if (item == null)
        {
            return;
        }


        m_itemInfoBack = item.ID;

        if(m_stackItemInfoDialog != null)
        {
            m_stackItemInfoDialog.fadeOutEffect();
        }

        if (m_inventoryInfoDialog == null)
        {
            m_inventoryInfoDialog = (ItemInformationDialog)Instantiate(m_inventoryItemInformationDialog);
            m_inventoryInfoDialog.transform.parent = transform;
            m_inventoryInfoDialog.transform.localScale = Vector3.one;
            m_inventoryInfoDialog.transform.localPosition = Vector3.zero;

            m_inventoryInfoDialog.CreateItemDisassembleDialog += CreateItemDisassembleDialog;
            m_inventoryInfoDialog.CreateItemSellDialog += CreateItemDisassembleDialog;
            m_inventoryInfoDialog.OnFadeOut += DestroyItemInfoDialogs;
            m_inventoryInfoDialog.OnRefreshIventory += RefrechInventoryData;
            m_inventoryInfoDialog.OnCreateKingdomstoneInfoDialog += CreateKingdomStoneInfoDialog;
        }

        m_inventoryInfoDialog.SetEquipItems(Engine.Instance.PlayerInfo.EquipItems);
        m_inventoryInfoDialog.SetData(item, equipItem, false, true);
    }

    /// <summary>
    /// Shows the item in a potion slot. It hides the equipped-item dialog first and creates its own
    /// dialog only once. LevelChangePotion items are given UseLevelUpItem as their use action;
    /// every other type is given UseBuffItem.
    /// </summary>
    private void CreateEquipedStackItemInformationDialog(StackInventoryItem stackItem)
    {
        if(m_equipInfoDialog != null)
        {
            m_equipInfoDialog.fadeOutEffect();
        }

        if (m_equipStackItemInfoDialog == null)
        {
            m_equipStackItemInfoDialog = (StackItemInfomationDialog)Instantiate(m_equipstackItemInformationDialog);
            m_equipStackItemInfoDialog.transform.parent = transform;
            m_equipStackItemInfoDialog.transform.localScale = Vector3.one;
            m_equipStackItemInfoDialog.transform.localPosition = Vector3.zero;
            m_equipStackItemInfoDialog.OnCreateMakingDialog = CreateKMakingDialog;
        }

        if (stackItem.Info.StackItemType == StackItemType.LevelChangePotion)
        {
            m_equipStackItemInfoDialog.SetData(stackItem, UseLevelUpItem);
        }
        else
        {
            m_equipStackItemInfoDialog.SetData(stackItem, UseBuffItem);
        }
    }

    /// <summary>
    /// Same as the equipped version, but for stack items clicked in the bag list, and it hides the
    /// bag-item dialog instead.
    /// </summary>
    private void CreateStackItemInformationDialog(StackInventoryItem stackItem)
    {
        if(m_inventoryInfoDialog != null)
        {
            m_inventoryInfoDialog.fadeOutEffect();
        }

        if (m_stackItemInfoDialog == null)
        {
            m_stackItemInfoDialog = (StackItemInfomationDialog)Instantiate(m_stackItemInformationDialog);
            m_stackItemInfoDialog.transform.parent = transform;
            m_stackItemInfoDialog.transform.localScale = Vector3.one;
            m_stackItemInfoDialog.transform.localPosition = Vector3.zero;
            m_stackItemInfoDialog.OnCreateMakingDialog = CreateKMakingDialog;
        }

        if (stackItem.Info.StackItemType == StackItemType.LevelChangePotion)
        {
            m_stackItemInfoDialog.SetData(stackItem, UseLevelUpItem);
        }
        else
        {
            m_stackItemInfoDialog.SetData(stackItem, UseBuffItem);
        }
    }

    /// <summary>
    /// Uses a buff item after checking the player's current timed buffs. Items whose
    /// StageOptionTableID is -1, or whose stage option row is missing, do nothing. An identical
    /// item buff already running shows one notice, and a running buff of the same type but another
    /// value shows a notice naming the type and level. In both cases the confirm button goes on to
    /// OnUseBuffItem.
    /// </summary>
    void UseBuffItem(StackInventoryItem stackItem)
    {
        m_stackItem = stackItem;
        int step = stackItem.Info.StageOptionTableID;

        if (step == -1)
            return;

        OptionTableID optionTableID = new OptionTableID(OptionTableID.OptionCat.Stage, step);
        OptionTableInfo optionInfo = OptionTable.GetInfo(optionTableID);

        if (optionInfo == null)
            return;

        //중복 체크
        if (Engine.Instance.TimeOptionManager.IsHaveSameTimeOption(optionInfo.OptionValue1.Type, TimeOptionStamp.Item, (int)optionInfo.OptionValue1.Value))
        {
            // A buff of the same type and value from an item is already running; confirming still
            // sends the use request.
            Engine.Instance.UIContainer.CreateNoticeDialog(
            0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
            UIStringDatas.GetStringData(UIStringDatas.StringData.UseBuffNotice2), OnUseBuffItem);
            return;
        }

        //레벨 체크
        int value = Engine.Instance.TimeOptionManager.GetHaveSameOptionTypeValue(optionInfo.OptionValue1.Type, TimeOptionStamp.Item);
        // -1 means no item-sourced buff of this option type is running, so the item is used at
        // once in the else branch.
        if (value != -1)
        {
            string str = "";
            // Only exp and gold buffs get a name; for any other type, str stays empty in the
            // message.
            if (optionInfo.OptionValue1.Type == OptionType.IncExp_Percent)
            {
                str = UIStringDatas.GetStringData(UIStringDatas.StringData.Exp);
            }
            else if (optionInfo.OptionValue1.Type == OptionType.IncGold_Percent)
            {
                str = UIStringDatas.GetStringData(UIStringDatas.StringData.Gold);
            }

            // Integer division, then plus one: a running value of 25000 gives 25000 / 10000 = 2,
            // so level 3; any value from 0 to 9999 gives level 1.
            int lv = value / 10000 + 1;

            Engine.Instance.UIContainer.CreateNoticeDialog(
                0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.UseBuffNotice1), str, lv), OnUseBuffItem);
        }
        else
        {
            OnUseBuffItem();
        }
    }

    /// <summary>
    /// Sends the potion request by table ID with no checks or confirmation.
    /// </summary>
    void UseLevelUpItem(StackInventoryItem stackItem)
    {
        Engine.Instance.InventoryManager.ReqUseLevelChangePotion(stackItem.StackItemTableID);
    }

    void OnUseBuffItem()
    {
        // 물약사용
        Engine.Instance.InventoryManager.ReqUseBuffStackItem(m_stackItem);
    }

    /// <summary>
    /// Registered as the bag dialog's fade-out handler, so closing that dialog also fades the
    /// equipped-item dialog.
    /// </summary>
    private void DestroyItemInfoDialogs()
    {
        if (m_inventoryInfoDialog != null)
        {
            m_inventoryInfoDialog.fadeOutEffect();
        }

        if (m_equipInfoDialog != null)
        {
            m_equipInfoDialog.fadeOutEffect();
        }
    }

    /// <summary>
    /// The inventory manager is cached first, since the handlers attached below and the later setup
    /// steps read it. Manager subscriptions are made here and removed in OnDestroy. The goods bar
    /// is built once, with OnExit and CreateShopDialog as its callbacks.
    /// </summary>
    void Awake()
    {
        m_inventoryManager = Engine.Instance.InventoryManager;

        OnInventoryItemClick += InventoryClick;
        OnInventoryStackItemClick += StackInventoryClick;

        if (m_topGoodsBar == null)
        {
            m_topGoodsBar = (TopGoodsBar)Instantiate(m_topGoodsBarPrefeb);
            m_topGoodsBar.transform.parent = transform;
            m_topGoodsBar.transform.localScale = Vector3.one;
            m_topGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.Bag),
                                    OnExit,
                                  CreateShopDialog);
        }
        // Attached in Awake, so manager events can reach this window before Start has built the
        // preview; handlers that need the preview check for it or fall back to the live player.
        OnAttachEvent();
        LoadComplete = false;

        SetEquipmentSlotButton();
        SetElementalButtoIcon();

        // Potion slots must exist before SetEquipItems runs in Start, since it writes to both of
        // them unconditionally.
        CreateEquipPotionSlots();
    }

    /// <summary>
    /// Builds the screen over several frames, yielding null between steps so each heavy step, such
    /// as camera, tabs and preview character, runs in its own frame. SetInvisibleEquip returns
    /// early until m_cameraMoveManager exists, so the saved visibility options are applied only
    /// after CreateShowWindow.
    /// </summary>
    IEnumerator Start()
    {
		AssetBundleUtil.FlushAssetsHeap ();

        SetLabels();

        // Each toggle shows "visible", so it takes the negation of the engine's invisibility flag.
        m_helmetVisibleToggle.value = !Engine.Instance.InvisibleHelmet;
        m_cloakVisibleToggle.value = !Engine.Instance.InvisibleCloak;
        m_weaponVisibleToggle.value = !Engine.Instance.InvisibleCostumeWeapon;
        m_armorVisibleToggle.value = !Engine.Instance.InvisibleCostumeArmor;
        m_underwearVisibleToggle.value = !Engine.Instance.InvisibleCostumeUnderwear;
        m_petVisibleToggle.value = !Engine.Instance.InvisiblePet;

        m_uiContainer = Engine.Instance.UIRoot.GetComponentInChildren<UIContainer>();
        m_cretureMarkContainer = m_uiContainer.GetCretureMarkContainer();
        // Hides the creature marks while the inventory is open; OnRefreshDialog shows them again.
        m_cretureMarkContainer.SetContainerVisibleMode(false, 0.2f);

        Camera showWindowCamera = CreateShowWindowCamera();

        yield return null;

        SetPetNewBadge();

        yield return null;

        CreateTabButtons();

        yield return null;

        CreateShowWindow(showWindowCamera);
        SetEquipItems();
        SetEquipmentSlotButton();
        OnIOSCheck();

        yield return null;

        SetCreatureStat(null);

        int classIndex = Engine.Instance.PCClassID;

        SetInvisibleEquip(Options.GetInvisibleHelmet(classIndex), EquipIndex.Helmet);
        SetInvisibleEquip(Options.GetInvisibleCloak(classIndex), EquipIndex.Cloak);
        SetInvisibleEquip(Options.GetInvisibleCostumeWeapon(classIndex), EquipIndex.LookCostumeWeapon);
        // The look and stat costume slots share one option, so each costume option is applied to
        // both EquipIndex entries.
        SetInvisibleEquip(Options.GetInvisibleCostumeWeapon(classIndex), EquipIndex.StatCostumeWeapon);
        SetInvisibleEquip(Options.GetInvisibleCostumeArmor(classIndex), EquipIndex.LookCostumeArmor);
        SetInvisibleEquip(Options.GetInvisibleCostumeArmor(classIndex), EquipIndex.StatCostumeArmor);
        SetInvisibleEquip(Options.GetInvisibleCostumeUnderwear(classIndex), EquipIndex.LookCostumeUnderwear);
        SetInvisibleEquip(Options.GetInvisibleCostumeUnderwear(classIndex), EquipIndex.StatCostumeUnderwear);
        SetInvisibleEquip(Options.GetInvisiblePet(classIndex), EquipIndex.Pet);

        LoadComplete = true;
    }

    /// <summary>
    /// Drops every manager subscription made in Awake, so the destroyed window gets no more
    /// inventory events.
    /// </summary>
    void OnDestroy()
    {
        OnDettachEvent();
    }

    /// <summary>
    /// Index 0 is the normal potion slot and index 1 the special one; both are placed under their
    /// anchor transforms at 0.8 scale.
    /// </summary>
    private void CreateEquipPotionSlots()
    {
        m_posionSlot = (InventoryEquipSlot)Instantiate(m_inventoryEquipSlotPrefeb);
        m_posionSlot.transform.parent = m_equipPotionSlotPosition;
        m_posionSlot.transform.localPosition = Vector3.zero;
        m_posionSlot.StackItemEquipedIndex = 0;
        m_posionSlot.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

        m_specialPosionSlot = (InventoryEquipSlot)Instantiate(m_inventoryEquipSlotPrefeb);
        m_specialPosionSlot.transform.parent = m_equipSpecialPoistionSlotPosition;
        m_specialPosionSlot.transform.localPosition = Vector3.zero;
        m_specialPosionSlot.StackItemEquipedIndex = 1;
        m_specialPosionSlot.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
    }

    /// <summary>
    /// Sets captions, hooks tab changes to OnTabSelected and selects the first tab.
    /// </summary>
    void CreateTabButtons()
    {
        m_tabContainer.SetTabbuttonText(m_tabNameStrs, true);
        m_tabContainer.OnTabSelected += OnTabSelected;
        m_tabContainer.selectedTabbuttonIndex = 0;
    }

	void OnAttachEvent()
	{
		Engine.Instance.InventoryManager.OnRefreshInventorySize += SetInventorySize;
		Engine.Instance.InventoryManager.OnRefreshInventory += OnRefresh;

		Engine.Instance.InventoryManager.OnEquipItem += OnEquipItem;
		Engine.Instance.InventoryManager.OnUnEquipItem += OnUnEquipItem;

        Engine.Instance.InventoryManager.OnInstallSocket += OnInstallSocket;
        Engine.Instance.InventoryManager.OnUnInstallSocket += OnUnInstallSocket;

        Engine.Instance.InventoryManager.OnEquipStackItem += OnEquipStackItem;
        Engine.Instance.InventoryManager.OnUnEquipStackItem += OnUnEquipStackItem;

        Engine.Instance.InventoryManager.OnDisassembleItems += OnDisassembleItems;
	}

	/// <summary>
	/// Removes the same handlers OnAttachEvent added, in reverse order; any handler added there
	/// must also be removed here.
	/// </summary>
	void OnDettachEvent()
	{
        Engine.Instance.InventoryManager.OnDisassembleItems -= OnDisassembleItems;

        Engine.Instance.InventoryManager.OnUnEquipStackItem -= OnUnEquipStackItem;
        Engine.Instance.InventoryManager.OnEquipStackItem -= OnEquipStackItem;

        Engine.Instance.InventoryManager.OnUnInstallSocket -= OnUnInstallSocket;
        Engine.Instance.InventoryManager.OnInstallSocket -= OnInstallSocket;

        Engine.Instance.InventoryManager.OnUnEquipItem -= OnUnEquipItem;
		Engine.Instance.InventoryManager.OnEquipItem -= OnEquipItem;

		Engine.Instance.InventoryManager.OnRefreshInventory -= OnRefresh;
		Engine.Instance.InventoryManager.OnRefreshInventorySize -= SetInventorySize;
	}

    void SetLabels()
    {
        m_helmetToggleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Helmet);
        m_cloakToggleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Cloak);

        m_weaponToggleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CostumeWeapon);
        m_armorToggleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CostumeArmor);
        m_underwearToggleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CostumeUnderwear);

        m_itemGradeSell.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GradeItemAllSell);
        m_itemGradeDisassemble.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ItemDisassembleAll);

        m_costumeValueSlotLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CostumeValueSlot);
        m_costumeLookSlotLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CostumeLookSlot);
    }

    /// <summary>
    /// The pet button's badge is on if any of three things is new: a pet, a rune stack item, or a
    /// pet upgrade material.
    /// </summary>
    private void SetPetNewBadge()
    {
        bool isNewArrival =
            (Engine.Instance.InventoryManager.HasNewArrivalPet() ||
            Engine.Instance.InventoryManager.IsNewArrivalStackItem(StackItemType.Rune)) ||
            Engine.Instance.InventoryManager.IsNewArrivalStackItem(StackItemType.PetUpgradeMaterial);
            
        m_petNewBagde.SetActive(isNewArrival);   
    }

    /// <summary>
    /// Mirrors the engine's current slot group onto the two toggles: A turns on the first and off
    /// the second; any other value turns on the second.
    /// </summary>
    private void SetEquipmentSlotButton()
    {
        if(Engine.Instance.CurrentEquipmentSlotGroup == EquipmentSlotGroup.EQUIPMENT_SLOT_A)
        {
            m_equipmentSlotGroup[0].value = true;
            m_equipmentSlotGroup[1].value = false;
        }
        else
        {
            m_equipmentSlotGroup[0].value = false;
            m_equipmentSlotGroup[1].value = true;
        }
    }

    /// <summary>
    /// Public refresh: reloads both item dialogs if they exist, then redraws equipped items, stats
    /// and the pet badge without rebuilding the bag list.
    /// </summary>
    public void RefreshData()
    {   
        if (m_equipInfoDialog != null)
        {
            m_equipInfoDialog.RefreshDialog();
        }

        if (m_inventoryInfoDialog != null)
        {
            m_inventoryInfoDialog.RefreshDialog();
        }

        SetEquipItems();
        SetCreatureStat(null);
        

        SetPetNewBadge();
    }

	/// <summary>
	/// Each argument falls back when null. The stat comes from the preview character, or the live
	/// player before the preview exists; the target defaults to the player info.
	/// </summary>
	public void SetCreatureStat(CreatureStat stat = null, CreatureInfo target = null)
	{
        CreatureStat tmpStat = stat ?? (m_showWindowCharacter ?? Engine.Instance.Player).Stat;
        CreatureInfo tmpTarget = target ?? Engine.Instance.PlayerInfo;

        CreateCharacterInfoDialog(tmpStat, tmpTarget);
    }

	/// <summary>
	/// Hides the scene lights for the preview, then creates the preview camera; OnClose restores
	/// the lights. The ShowWindowScript, if present, is moved by OFFSET and given the background
	/// material.
	/// </summary>
	Camera CreateShowWindowCamera()
    {
        Util.HideSceneLights();

        m_showWindowCameraInstance = (GameObject)Instantiate(m_showWindowCameraPrefab);

        ShowWindowScript script = m_showWindowCameraInstance.GetComponent<ShowWindowScript>();

        if(script != null)
        {
            script.transform.position += OFFSET;
            script.SetBackgroundMaterial(m_bgMaterial);
        }

        Camera camera = m_showWindowCameraInstance.GetComponent<Camera>();
        Util.SetShowWindowCameraClearFlag(camera);

        return camera;
    }

    /// <summary>
    /// Spawns the preview character at the camera position. Its yaw comes from classDir, indexed by
    /// PCClassID, so class IDs must stay within its six entries. It sets the idle animation and
    /// builds the camera controller that orbits it.
    /// </summary>
    void CreateShowWindow(Camera showWindowCamera)
    {
		float[] classDir = {176.38f, -168.70f, 162.90f, 176.38f, -168.7f, 162.9f };  

		m_showWindowCharacter = Engine.CreateShowWindowCreature(Engine.Instance.PlayerInfo, showWindowCamera.transform.position, Quaternion.Euler(0, classDir[Engine.Instance.PCClassID], 0), true, true);

        // In the village HUD, the stand-start clip plays before the looping stand clip; elsewhere
        // only the loop is set.
        if (Engine.Instance.UIContainer.HudScene is VillageHUDScene)
        {
            m_showWindowCharacter.Acting(new string[] { "nonbattle_stand2_start", "nonbattle_stand2" }, false, 0, null,
               0, false, 0, false, Turn.NotChange, Turn.NotChange, true, false, false, false, false, true, true, true, true, false, null, false, false);
        }
        else
        {
            m_showWindowCharacter.Acting("nonbattle_stand2", false, 0, null,
                0, false, 0, false, Turn.NotChange, Turn.NotChange, true, false, false, false, false, true, true, true, true, false, null, false, false);
        }

        // Moves the character into the state just set, so the preview shows the pose at once.
        m_showWindowCharacter.ForceNextState();

        Vector3 device3DValue = Util.Viewport16x9ToCurrent(showWindowCamera, new Vector3(0.085f, 0.003f, -0.300f));
        // The camera controller works only in the left 40% of the screen; on a 1920 x 1080 screen
        // that is a 768 x 1080 rectangle from the origin.
        Rect cameraViewRect = new Rect(0, 0, Screen.width * 0.4f, Screen.height);
        m_cameraMoveManager = new CameraMoveManager(showWindowCamera,
                                                    device3DValue, true, cameraViewRect,
                                                    new CameraMoveManager.InitValue(-20, 35, 30, -3), new CameraMoveManager.InitValue(5, 12, 3, 12, 12),
                                                    new CameraMoveManager.InitValue(5, 50, 5, 10, 10), true, 0, false);

        m_cameraMoveManager.SetTarget(m_showWindowCharacter, m_showWindowCharacter.ClassID);
    }

	/// <summary>
	/// Updates the preview camera after the frame's other Update calls; it does nothing until
	/// CreateShowWindow has run.
	/// </summary>
	void LateUpdate()
	{
		if (m_cameraMoveManager != null)
		{
			m_cameraMoveManager.Update();
		}
	}

    /// <summary>
    /// Sends a slot-group change only when the pressed group differs from the current one. Any
    /// object other than the first toggle is taken as a press on group B.
    /// </summary>
    public void OnEquipmentSlotGroupButton(GameObject gameObject)
    {
        if (gameObject == m_equipmentSlotGroup[0].gameObject)
        {
            if(Engine.Instance.CurrentEquipmentSlotGroup == EquipmentSlotGroup.EQUIPMENT_SLOT_A)
            {
                return;
            }  

            Engine.Instance.InventoryManager.ReqEquipmentSlotGroupChangePacket(EquipmentSlotGroup.EQUIPMENT_SLOT_A);
        }
        else
        {
            if (Engine.Instance.CurrentEquipmentSlotGroup == EquipmentSlotGroup.EQUIPMENT_SLOT_B)
            {
                return;
            }  

            Engine.Instance.InventoryManager.ReqEquipmentSlotGroupChangePacket(EquipmentSlotGroup.EQUIPMENT_SLOT_B);
        }
    }

    public void OnGradeButton(GameObject gameObject)
    {
        this.OnRefresh();
    }

    /// <summary>
    /// Filters kept between refreshes: the stack filter applies on the Material tab, and the
    /// item-type filter applies to the other tabs.
    /// </summary>
    private StackItemCategory m_fillterStackType = StackItemCategory.All;
    private ItemType m_fillterType = ItemType.All;

    private bool m_isAscending = true;

    /// <summary>
    /// The drop-down index is turned into a filter by UIDefines, using the current tab index for
    /// equip tabs, and the list is rebuilt at once.
    /// </summary>
    public void OnFillterTypeButton(int index)
    {
        if(m_selectTabIndex == (int)StackItemPositionCategory.Material)
        {
            m_fillterStackType = UIDefines.GetDropDownMenuStackItemtype(index);
        }
        else
        {
            m_fillterType = UIDefines.GetDropDownMenuItemtype(m_selectTabIndex, index);
        }
        
        OnRefresh();
    }

    /// <summary>
    /// Keeps only items matching m_fillterType, or all of them when it is ItemType.All. The base
    /// scroll view gets the filtered list, the bulk buttons follow its count, and any open dialog
    /// is reopened with fresh data. noEquipedItems is reused and cleared on every call.
    /// </summary>
    public override void setInventoryData(List<InventoryItem> _arguments, bool _isLockPosition = false)
    {
        noEquipedItems.Clear();

        ItemType type = m_fillterType;
        for (int i = 0; i < _arguments.Count; i++)
        {
            // Runs before the type filter, so items hidden by the drop-down still count as
            // best-item candidates.
            CheckBestEquipItem(_arguments[i]);

            ItemInfo iteminfo = ItemTable.GetItemInfo(_arguments[i].ItemTableID);

            if (type == ItemType.All || iteminfo.Type == type)
            {
                noEquipedItems.Add(_arguments[i]);
            }
        }

        base.setInventoryData(noEquipedItems, _isLockPosition);
        SetInventoryFillCount(noEquipedItems.Count);

        if (m_equipInfoDialog != null)
        {
            CreateEquipInformationDialog(m_inventoryManager.GetBagItem(m_equipInfoBack));
        }

        if (m_inventoryInfoDialog != null)
        {
            CreateInventoryInformationDialog(m_inventoryManager.GetBagItem(m_itemInfoBack));
        }

        SetTabNewBadges();
    }

    /// <summary>
    /// Stack version. The items in the two potion slots are left out of the list, since they appear
    /// in the slots, and the rest are filtered by m_fillterStackType. Open dialogs are then
    /// reopened as in the equip version.
    /// </summary>
    public override void setInventoryData(List<StackInventoryItem> _arguments, bool _isLockPosition = false)
    {
        noEquipedStackItems.Clear();

        for (int i = 0; i < _arguments.Count; i++)
        { 
            if(_arguments[i].StackItemTableID != m_inventoryManager.EquipPotionItem 
                && _arguments[i].StackItemTableID != m_inventoryManager.EquipSpecialPotionItem)
            {
                StackItemInfo stackiteminfo = StackItemTable.GetInfo(_arguments[i].StackItemTableID);

                if (m_fillterStackType == StackItemCategory.All || stackiteminfo.StackItemCategory == m_fillterStackType)
                {
                    noEquipedStackItems.Add(_arguments[i]);
                }
            }
        }

        base.setInventoryData(noEquipedStackItems, _isLockPosition);
        SetInventoryFillCount(noEquipedStackItems.Count);


        if (m_equipInfoDialog != null)
        {
            CreateEquipInformationDialog(m_inventoryManager.GetBagItem(m_equipInfoBack));
        }

        if (m_inventoryInfoDialog != null)
        {
            CreateInventoryInformationDialog(m_inventoryManager.GetBagItem(m_itemInfoBack));
        }
        
        SetTabNewBadges();
    }

    /// <summary>
    /// Per-row setup for the wrapping list. The best-item mark is shown only when the row holds the
    /// same object stored in m_bestItem, a reference check, and only if its target index is below
    /// 19.
    /// </summary>
    protected override void OnInitializeInventoryItem(GameObject go, int wrapIndex, int realIndex, object data)
    {
        base.OnInitializeInventoryItem(go, wrapIndex, realIndex, data);

        InventoryItem item = data as InventoryItem;
        InventoryRenderer renderer = go.GetComponent<InventoryRenderer>();
        renderer.isInventoryScene = true;       
        
        int type = (int)item.EquipTargetIndex;
        renderer.ShowBestItem(type < m_bestItem.Length && m_bestItem[type] == item);
        renderer.SetNewBadge(m_inventoryManager.IsNewArrivalItem(item.ID));
        // Each row gets an identifier offset by its real list position; with a base of 1000, the
        // fourth row, realIndex 3, gets 1003.
        renderer.m_identifier.m_identifier = m_rendererIdentifierNumber + realIndex;
    }

    protected override void OnInitializeInventoryStackItem(GameObject go, int wrapIndex, int realIndex, object data)
    {
        base.OnInitializeInventoryStackItem(go, wrapIndex, realIndex, data);

        StackInventoryItem item = data as StackInventoryItem;
        InventoryRenderer renderer = go.GetComponent<InventoryRenderer>();
        renderer.SetNewBadge(m_inventoryManager.IsNewArrivalStackItem(item.StackItemTableID));
        renderer.m_identifier.m_identifier = m_rendererIdentifierNumber + realIndex;
    }

    /// <summary>
    /// Bulk sell and disassemble are disabled when the filtered list is empty.
    /// </summary>
    private void SetInventoryFillCount(int count)
    {
        m_itemGradeDissassemButton.isEnabled = count > 0;
        m_itemGradeSellButton.isEnabled = count > 0;
    }

    /// <summary>
    /// Resets every row position of the wrapping list; registered as the dialogs' OnRefreshIventory
    /// handler.
    /// </summary>
    void RefrechInventoryData()
    {
        wrapContent.ResetAllPosition();
    }

    /// <summary>
    /// Keeps, per EquipTargetIndex, the candidate with the highest TotalValue. Items the player
    /// can't equip are skipped, and on a tie the first one seen stays.
    /// </summary>
    void CheckBestEquipItem(InventoryItem item)
    {
        if (!IsPossibleEquip(item.Info))
        {
            return;
        }

        int typeIndex = (short)item.EquipTargetIndex;

        if (typeIndex < m_bestItem.Length)
        {
            InventoryItem beforeItem = m_bestItem[typeIndex];

            if (beforeItem == null)
            {
                m_bestItem[typeIndex] = item;
            }
            else
            {
                if (m_bestItem[typeIndex].TotalValue < item.TotalValue)
                {
                    m_bestItem[typeIndex] = item;
                }
            }
        }
    }

	/// <summary>
	/// Class check first: the item must have the player's class, or a ClassID raw value of 10. Then
	/// the player's level must be at least the item's RequireLv. When Player is null, only the
	/// level check runs.
	/// </summary>
	bool IsPossibleEquip(ItemInfo info)
    {
        if (Engine.Instance.Player != null)
        {
            if (info.ClassID.RawValue != Engine.Instance.Player.ClassID)
            {
                if (info.ClassID.RawValue != 10)
                {
                    return false;
                }
            }
        }
        return info.RequireLv <= Engine.Instance.PlayerInfo.Level.RawValue;
    }   

    /// <summary>
    /// Redraws everything tied to equipped items: the slot display, whose clicks go to
    /// DisplayItemData, the two potion slots, the preview model, and finally the stat panel.
    /// </summary>
    public void SetEquipItems()
    {
        InventoryItem[] equipItems = m_inventoryManager.EquipedItems();

        equipedItemDisplayer.OnClickEquipedSlotDelegate = DisplayItemData;
        equipedItemDisplayer.SetEquipedItems(equipItems);
        equipedItemDisplayer.SetEquipItemPrefixData(equipItems);

		// Invalid means no potion is equipped in that slot, so the slot is cleared instead of
		// filled.
		StackItemTableID posionItemTableID = m_inventoryManager.EquipPotionItem;

		if (posionItemTableID != StackItemTableID.Invalid)
        {
            m_posionSlot.SetData(posionItemTableID, ShowEquipedPotionItem);
        }
        else
        {
            m_posionSlot.EmptyData();
        }

        StackItemTableID specialPosionItemTableID = m_inventoryManager.EquipSpecialPotionItem;

        if (specialPosionItemTableID != StackItemTableID.Invalid)
        {
            m_specialPosionSlot.SetData(specialPosionItemTableID, ShowEquipedPotionItem);
        }
        else
        {
            m_specialPosionSlot.EmptyData();
        }

        UICameraTargetEquipItems(equipItems);

        SetCreatureStat(null);
    }

    /// <summary>
    /// The slot passes an item, but the dialog is given the manager's current entry for the same
    /// table ID.
    /// </summary>
    void ShowEquipedPotionItem(StackInventoryItem item)
    {
        StackInventoryItem sitem = m_inventoryManager.GetStackInventoryItem(item.StackItemTableID);
        CreateEquipedStackItemInformationDialog(sitem);
    }

    /// <summary>
    /// Sends the equipped items and the six hide flags to the camera manager for the preview model;
    /// it does nothing before CreateShowWindow.
    /// </summary>
    void UICameraTargetEquipItems(InventoryItem[] equipItems)
    {
        if (m_cameraMoveManager == null)
        {
            return;
        }

        bool helmet = Engine.Instance.InvisibleHelmet;
        bool cloak = Engine.Instance.InvisibleCloak;
        bool weapon = Engine.Instance.InvisibleCostumeWeapon;
        bool cottume = Engine.Instance.InvisibleCostumeArmor;
        bool underWear = Engine.Instance.InvisibleCostumeUnderwear;
        bool pet = Engine.Instance.InvisiblePet;
        m_cameraMoveManager.SetTargetEquipItems(equipItems, helmet, cloak, weapon, cottume, underWear, pet);
    }

    /// <summary>
    /// Click handler for an equipped slot. It remembers the ID and opens the same dialogs as a bag
    /// click.
    /// </summary>
    void DisplayItemData(InventoryItem data)
    {
        InventoryItem itemData = m_inventoryManager.GetBagItem(data.ID);
        m_itemID = data.ID;

        ShowItemInformationDialog(itemData.ID);
    }

    /// <summary>
    /// Rebuilds the tab badges from scratch. The stack tab, index 3, lights if any stack item is
    /// new. Each other tab lights if at least one new-arrival item's category equals that tab's
    /// category; bag lookups that return null are skipped. Tabs with an active event badge then
    /// have their new badge hidden again.
    /// </summary>
    public void SetTabNewBadges()
    {
        ResetTabNewBadges();

        if (m_inventoryManager.HasNewArrivalStackItem())
        {
            m_tabNewBadges[3].SetActive(true);
        }

        if (m_inventoryManager.HasNewArrivalItem())
        {
            for (int i = 0; i < m_tabNewBadges.Length; i++)
            {
                if (i == (int)StackItemPositionCategory.Material)
                {
                    continue;
                }

                for (int j = 0; j < m_inventoryManager.GetNewArrivalItems.Count; j++)
                {
                    ItemID itemID = m_inventoryManager.GetNewArrivalItems[j];

                    InventoryItem item = m_inventoryManager.GetBagItem(itemID);

                    if (item == null)
                        continue;

                    if ((int)item.Info.Category != m_tabs[i].Category)
                        continue;

                    m_tabNewBadges[i].SetActive(true);
                    break;
                }
            }
        }

        CheckTabEventBadges();
    }

    private void ResetTabNewBadges()
    {
        for (int i = 0; i < m_tabNewBadges.Length; i++)
        {
            m_tabNewBadges[i].SetActive(false);
        }
    }

    /// <summary>
    /// Reads m_tabEventBadges with the index range of m_tabNewBadges, so the event array needs at
    /// least as many entries, each holding an EventBadge.
    /// </summary>
    private void CheckTabEventBadges()
    {
        for (int i = 0; i < m_tabNewBadges.Length; i++)
        {
            EventBadge badge = m_tabEventBadges[i].GetComponent<EventBadge>();
            if (badge.m_eventBadge.activeSelf == true)
            {
                m_tabNewBadges[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Clears new-arrival marks for the tabs opened this session. The Material tab resets all stack
    /// new flags; each other tab removes the new items of its category.
    /// </summary>
    private void CheckRemoveNewArrivalItems()
    {
        List<ItemID> itemIds = m_inventoryManager.GetNewArrivalItems;

        for (int tabIndex = 0; tabIndex < m_isCheckTabForNewItem.Length ; tabIndex++)
        {
            if (m_isCheckTabForNewItem[tabIndex] == false)
            {
                continue;
            }

            if (StackItemPositionCategory.Material == (StackItemPositionCategory)tabIndex)
            {
                if (m_inventoryManager.HasNewArrivalStackItem())
                {
                    m_inventoryManager.ResetNewArrivalStackItem();
                }
                continue;
            }

            for (int i = 0; i < itemIds.Count; i++)
            {
                InventoryItem item = m_inventoryManager.GetBagItem(itemIds[i]);

                if ((int)item.Info.Category == m_tabs[tabIndex].Category)
                {
                    // The post-decrement makes the next iteration read index i again after a
                    // removal, and Count is re-read on every pass.
                    m_inventoryManager.RemoveNewArrivalItem(itemIds[i--]);
                }
            }
        }  
    }

    /// <summary>
    /// Handler for a bag row click, attached in Awake through the base class's
    /// OnInventoryItemClick.
    /// </summary>
    protected void InventoryClick(ItemID _value)
    {
        m_itemID = _value;
        ShowItemInformationDialog(_value);
    }

    /// <summary>
    /// Handler for a stack row click; it opens the dialog with the manager's current entry for that
    /// table ID.
    /// </summary>
    protected void StackInventoryClick(StackItemTableID _value)
    {
        StackInventoryItem item = m_inventoryManager.GetStackInventoryItem(_value);
        CreateStackItemInformationDialog(item);
    }

    void OnSucessValueChangeEvent(InventoryItem item)
    {
        ShowItemInformationDialog(item.ID);
    }

    /// <summary>
    /// Looks the item up in the bag and opens the disassemble dialog from the shared UI container.
    /// </summary>
    private void CreateItemDisassembleDialog(ItemID itemID)
    {
        InventoryItem item = m_inventoryManager.GetBagItem(itemID);
        m_uiContainer.CreateItemDisassembleDialog(item);
    }

    void onClickedModal()
    {

    }

    /// <summary>
    /// Swaps the costume and regular equip panels on the tab's category and marks the tab as opened
    /// for OnClose. It then sets button visibility, stores the index used by the filter code,
    /// reloads the drop-down and refreshes the list.
    /// </summary>
    public void OnTabSelected(int tabIndex)
	{
        m_equipCostumeContainer.SetActive(m_tabs[tabIndex].Category == (int)ItemCategory.Costume);
        m_equipItemContainer.SetActive(m_tabs[tabIndex].Category != (int)ItemCategory.Costume);

        m_isCheckTabForNewItem[tabIndex] = true; 

        SetButtonVisible(tabIndex);
        
        m_selectTabIndex = tabIndex;
        SetDropDownMenu(tabIndex);
        OnRefresh();
    }

    private void SetDropDownMenu(int tabIndex)
    {
        // The handler is added only while the delegate is null, so switching tabs many times
        // doesn't stack repeat calls to OnFillterTypeButton.
        if(m_dropDownMenu.OnDropDownChange == null)
        {
            m_dropDownMenu.OnDropDownChange += OnFillterTypeButton;
        }

        m_dropDownMenu.ClearScrollView();
        m_dropDownMenu.UnusedList = true;
        m_dropDownMenu.UsePanelDepth = true;        
        m_dropDownMenu.SetData(UIDefines.GetDropDownMenuString(tabIndex), true);
    }

    /// <summary>
    /// Bulk sell and disassemble are hidden on the Material tab. The slot-group toggles and their
    /// help button are also hidden on index 4, which is the costume tab in m_tabs.
    /// </summary>
    private void SetButtonVisible(int index)
    {
        m_itemGradeDissassemButton.gameObject.SetActive(index != (int)StackItemPositionCategory.Material);
        m_itemGradeSellButton.gameObject.SetActive(index != (int)StackItemPositionCategory.Material);

        bool selectGroupAvailable = (index != (int)StackItemPositionCategory.Material && index != 4);

        m_equipmentSlotGroup[0].gameObject.SetActive(selectGroupAvailable);
        m_equipmentSlotGroup[1].gameObject.SetActive(selectGroupAvailable);

        m_equipmentSettingHelp.SetActive(selectGroupAvailable);        
    }

    /// <summary>
    /// Main refresh path: size label, the list for the current tab kind through the filter
    /// overloads, then equipped items and stats.
    /// </summary>
    private void OnRefresh()
    {
        bool isLock = false;

        SetInventorySize();

        if (IsEquipTab)
        {
            List<InventoryItem> data = GetFilteredEquipItems();
            setInventoryData(data, m_inventoryManager.LockPosition);
        }
        else
        {
            List<StackInventoryItem> data = GetFilteredStackItems();
            setInventoryData(data, m_inventoryManager.LockPosition);
        }

        SetEquipItems();
    }

    /// <summary>
    /// The parameter comes from the manager's size event signature and isn't read. The label shows
    /// used slots over total slots.
    /// </summary>
    void SetInventorySize(ExpansionType expansionType = ExpansionType.EXPANSION_TYPE_ITEM)
    {
        int size = Engine.Instance.InventoryManager.ItemCountInBag;
        int totalInventoryCount = Engine.Instance.InventoryManager.TotalInventoryCount;

        // Largest size the bag can reach: default + max expansions × slots per expansion; for
        // example, 50 + 10 × 5 = 100. Once the total reaches it, the expand button is disabled.
        int maxInventory = FormulaTable.Get(FormulaDataTitle.Default_Inventory_Count).Value + FormulaTable.Get(FormulaDataTitle.Max_Inventory_Expansion_Count).Value * FormulaTable.Get(FormulaDataTitle.Inventory_Add_Count).Value;

        m_InventorySizeLabel.text = size + " / " + totalInventoryCount;
        m_inventoryExtentionButton.isEnabled = totalInventoryCount < maxInventory;
    }

    public void ItemGradeAllSell()
    {
        m_uiContainer.CreateGradeSellDialog(CurrentTab);
    }

    public void ItemGradeDisassembleDialog()
    {
        m_uiContainer.CreateGradeDisassembleDialog(CurrentTab);
    }

    public void CreateShopDialog(int value)
    {
        Engine.Instance.UIContainer.CreateShopDialog(value);
    }

    /// <summary>
    /// A toggle's new value means visible, so the hidden flag is its negation. The flag is saved
    /// per class and applied at once. Options.Apply and SaveData run after every click, even when
    /// the target matches no toggle.
    /// </summary>
    public void InvisibleToggleClick(GameObject target)
    {
        int classIndex = Engine.Instance.PCClassID;

        if (target == m_helmetVisibleToggle.gameObject)
        {
            bool tf = !m_helmetVisibleToggle.value;

            Options.SetInvisibleHelmet(classIndex, tf);
            SetInvisibleEquip(tf, EquipIndex.Helmet);
        }
        else if (target == m_cloakVisibleToggle.gameObject)
        {
            bool tf = !m_cloakVisibleToggle.value;

            Options.SetInvisibleCloak(classIndex, tf);
            SetInvisibleEquip(tf, EquipIndex.Cloak);
        }
        else if (target == m_weaponVisibleToggle.gameObject)
        {
            bool tf = !m_weaponVisibleToggle.value;

            Options.SetInvisibleCostumeWeapon(classIndex, !m_weaponVisibleToggle.value);
            SetInvisibleEquip(tf, EquipIndex.LookCostumeWeapon);
            SetInvisibleEquip(tf, EquipIndex.StatCostumeWeapon);
        }
        else if (target == m_armorVisibleToggle.gameObject)
        {
            bool tf = !m_armorVisibleToggle.value;

            Options.SetInvisibleCostumeArmor(classIndex, tf);
            SetInvisibleEquip(tf, EquipIndex.LookCostumeArmor);
            SetInvisibleEquip(tf, EquipIndex.StatCostumeArmor);
        }
        else if (target == m_underwearVisibleToggle.gameObject)
        {
            bool tf = !m_underwearVisibleToggle.value;

            Options.SetInvisibleCostumeUnderwear(classIndex, tf);
            SetInvisibleEquip(tf, EquipIndex.LookCostumeUnderwear);
            SetInvisibleEquip(tf, EquipIndex.StatCostumeUnderwear);
        }
        else if(target == m_petVisibleToggle.gameObject)
        {
            bool tf = !m_petVisibleToggle.value;

            Options.SetInvisiblePet(classIndex, tf);
            SetInvisibleEquip(tf, EquipIndex.Pet);
        }

        Options.Apply();
        Options.SaveData();
    }

    /// <summary>
    /// Hides or shows one equipped item on both the live player and the preview model. It does
    /// nothing before the preview exists or when the slot is empty.
    /// </summary>
    private void SetInvisibleEquip(bool isInvisible, EquipIndex equipIndex)
    {
        if (m_cameraMoveManager == null)
        {
            return;
        }

        InventoryItem item = m_inventoryManager.GetEquippedItem(equipIndex);
        
        if (item == null)
        {
            return;
        }

        Engine.Instance.Player.InvisibleEquip(item, isInvisible, true);
        m_cameraMoveManager.InvisibleEquip(item, isInvisible);
    }

    /// <summary>
    /// Undoes the preview setup from Start: it destroys the preview character and camera, shows the
    /// creature marks again, and flushes asset memory.
    /// </summary>
    public void OnRefreshDialog()
    {
        m_showWindowCharacter.DestroyNow();       
        Destroy(m_showWindowCameraInstance);

        m_cretureMarkContainer.SetContainerVisibleMode(true, 0.2f);

        AssetBundleUtil.FlushAssetsHeap();
    }

    public void ExtendsInventorySize()
    { 
        m_inventoryManager.OnExtentInventorySize();
    }

    /// <summary>
    /// The stat panel is created once at a fixed local position and reused for every later stat
    /// update.
    /// </summary>
    void CreateCharacterInfoDialog(CreatureStat stat, CreatureInfo target)
    {
        if (m_detailInfo == null)
        {
            m_detailInfo = (CharacterInfoDetail)Instantiate(m_detailInfoPrefab);
            m_detailInfo.transform.parent = transform;
            m_detailInfo.transform.localScale = Vector3.one;
            m_detailInfo.transform.localPosition = new Vector3(-329f, -320f, 800);
        }

        m_detailInfo.SetCharacterDetailInfo(stat, target);
    }

    /// <summary>
    /// Exit goes through the InventoryDialog component on the same GameObject, so that component
    /// must be present.
    /// </summary>
    public void OnExit()
    {
        GetComponent<InventoryDialog>().OnExitButtonClick(gameObject);
    }

    /// <summary>
    /// Clears new marks for the tabs the player opened, and restores the scene lights hidden when
    /// the preview camera was made.
    /// </summary>
    public void OnClose()
    {
        CheckRemoveNewArrivalItems();
        Util.RestoreSceneLights();
    }

    /// <summary>
    /// Only SS-grade items with a kingdom stone table entry open this dialog. The bag dialog is
    /// faded first, and the stone dialog is created once; its action button leads to
    /// MoveKingdomStoneDialog.
    /// </summary>
    public void CreateKingdomStoneInfoDialog(InventoryItem item)
    {
        if (item.Info.Grade != GradeType.SS)
        {
            return;
        }

        KingdomStoneTableInfo info = KingdomStoneTable.GetInfo(item.Info.KingdomStoneID);

        if (info == null)
        {
            return;
        }

        if (m_inventoryInfoDialog != null)
        {
            m_inventoryInfoDialog.fadeOutEffect();
        }

        if (m_kingdomStoneInfoDialog == null)
        {
            m_kingdomStoneInfoDialog = (KingdomStoneInfoDialog)Instantiate(m_kingdomStoneInfoDialogPrefab);
            m_kingdomStoneInfoDialog.transform.parent = transform;
            m_kingdomStoneInfoDialog.transform.localScale = Vector3.one;
            m_kingdomStoneInfoDialog.transform.localPosition = Vector3.zero;
        }
        m_kingdomStoneInfoDialog.SetData(KingdomStoneTable.GetInfo(item.Info.KingdomStoneID), MoveKingdomStoneDialog);
    }

    /// <summary>
    /// Sort order for equip items, where negative puts x first. Nulls go last. Items in slot groups
    /// come before those without, ordered by group. Then equipped items, new arrivals and locked
    /// items go first. After that, higher RequireLv, Grade, Level and GetValue() come first. For
    /// example, two unlocked bag items with required levels 40 and 30 put the level-40 item first.
    /// </summary>
    public override int CompareInventoryItemsGeneral(InventoryItem x, InventoryItem y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        if (y == null)
        {
            return -1;
        }

        // 첫번째로 슬롯 그룹 검사

        if ( x.EquipmentSlotGroup != EquipmentSlotGroup.Empty 
          && y.EquipmentSlotGroup != EquipmentSlotGroup.Empty
          && x.EquipmentSlotGroup < y.EquipmentSlotGroup)
        {
            return -1;
        }

        if (x.EquipmentSlotGroup != EquipmentSlotGroup.Empty 
            && y.EquipmentSlotGroup != EquipmentSlotGroup.Empty 
            && x.EquipmentSlotGroup > y.EquipmentSlotGroup)
        {
            return 1;
        }

        // 슬롯 그룹이 있는 것들이 앞으로
        if (x.EquipmentSlotGroup != EquipmentSlotGroup.Empty 
            && y.EquipmentSlotGroup == EquipmentSlotGroup.Empty)
        {
            return -1;
        }

        if (x.EquipmentSlotGroup == EquipmentSlotGroup.Empty 
            && y.EquipmentSlotGroup != EquipmentSlotGroup.Empty)
        {
            return 1;
        }

        // 장비 지닌 아이템들 순으로
        if (x.IsEquip && !y.IsEquip)
        {
            return -1;
        }

        if (!x.IsEquip && y.IsEquip)
        {
            return 1;
        }

        // 신규 획득한 아이템 순으로
        if (m_inventoryManager.IsNewArrivalItem(x.ID) && !m_inventoryManager.IsNewArrivalItem(y.ID))
        {
            return -1;
        }
        if (!m_inventoryManager.IsNewArrivalItem(x.ID) && m_inventoryManager.IsNewArrivalItem(y.ID))
        {
            return 1;
        }

        // 락 아이템 순으로
        if (x.ItemLock && !y.ItemLock)
        {
            return -1;
        }

        if (!x.ItemLock && y.ItemLock)
        {
            return 1;
        }

        // 요구레벨 순으로
        if (x.Info.RequireLv > y.Info.RequireLv)
        {
            return -1;
        }

        if (x.Info.RequireLv < y.Info.RequireLv)
        {
            return 1;
        }

        // 아이템 등급별 순서
        if(x.Info.Grade > y.Info.Grade)
        {
            return -1;
        }

        if(x.Info.Grade < y.Info.Grade)
        {
            return 1;
        }

        // 각인 수치 순으로
        if (x.Level > y.Level)
        {
            return -1;
        }

        if (x.Level < y.Level)
        {
            return 1;
        }

        // value대로
        if (x.GetValue() > y.GetValue())
        {
            return -1;
        }

        if (x.GetValue() < y.GetValue())
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Sort order for stack items: new arrivals first, nulls last. Then higher grade, higher
    /// StackItemType value, and higher table ID come first. It returns 0 only when every key
    /// matches.
    /// </summary>
    public override int CompareInventoryStackItemsGeneral(StackInventoryItem x, StackInventoryItem y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        if (y == null)
        {
            return -1;
        }

        // 신규 획득한 아이템이 최우선
        if (m_inventoryManager.IsNewArrivalStackItem(x.StackItemTableID)
            && !m_inventoryManager.IsNewArrivalStackItem(y.StackItemTableID))
        {
            return -1;
        }

        if (!m_inventoryManager.IsNewArrivalStackItem(x.StackItemTableID)
            && m_inventoryManager.IsNewArrivalStackItem(y.StackItemTableID))
        {
            return 1;
        }

        // 등급 순으로
        if (x.Info.Grade > y.Info.Grade)
        {
            return -1;
        }

        if (x.Info.Grade < y.Info.Grade)
        {
            return 1;
        }

        // 스텍타잎 순으로
        if (x.Info.StackItemType > y.Info.StackItemType)
        {
            return -1;
        }

        if (x.Info.StackItemType < y.Info.StackItemType)
        {
            return 1;
        }

        // ID 순으로
        if (x.Info.ID.m_value > y.Info.ID.m_value)
        {
            return -1;
        }

        if (x.Info.ID.m_value < y.Info.ID.m_value)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Opens the Trial mission dialog, but only when the HUD has a village UI; elsewhere the button
    /// does nothing.
    /// </summary>
    public void MoveKingdomStoneDialog()
    {
        if(Engine.Instance.UIContainer.HudScene.villageUI != null)
        {
            Engine.Instance.UIContainer.HudScene.villageUI.CreateMissionDialog((int)MissionList.Trial);
        }
    }

    /// <summary>
    /// Callback from the elemental dialog. It updates the icon and stats only when the given class
    /// ID is the player's; the default argument 0 matches only a player whose ClassID is 0.
    /// </summary>
    public void RefreshElementalButton(int classID = 0)
    {
        if (Engine.Instance.PlayerInfo.ClassID == classID)
        {
            SetElementalButtoIcon();
            m_detailInfo.SetCharacterDetailInfo(Engine.Instance.Player.Stat, Engine.Instance.PlayerInfo);
        }
    }

    /// <summary>
    /// Picks the sprite by the player's elemental type; any type without a case uses the default
    /// sprite.
    /// </summary>
    public void SetElementalButtoIcon()
    {
        string iconName = string.Empty;

        switch(Engine.Instance.PlayerInfo.ElementalType)
        {
            case ElementalType.FireElemental:
                iconName = "FireElemental";
                break;
            case ElementalType.WaterElemental:
                iconName = "WaterElemental";
                break;
            case ElementalType.WoodElemental:
                iconName = "WoodElemental";
                break;
            default:
                iconName = "Elemental";
                break;
        }

        m_elementalButtonIcon.spriteName = iconName;
    }

    /// <summary>
    /// Fades all four item dialogs before opening the elemental dialog, which calls
    /// RefreshElementalButton when it reports back.
    /// </summary>
    public void OnElementalDialog(GameObject target)
    {
        if(target == m_elementalButton.gameObject)
        {
            if (m_inventoryInfoDialog != null)
            {
                m_inventoryInfoDialog.fadeOutEffect();
            }

            if (m_stackItemInfoDialog != null)
            {
                m_stackItemInfoDialog.fadeOutEffect();
            }

            if (m_equipStackItemInfoDialog != null)
            {
                m_equipStackItemInfoDialog.fadeOutEffect();
            }

            if (m_equipInfoDialog != null)
            {
                m_equipInfoDialog.fadeOutEffect();
            }

            Engine.Instance.UIContainer.CreateElementalDialog(Engine.Instance.PlayerInfo.ClassID, RefreshElementalButton);
        }
    }    

    /// <summary>
    /// Hides this window while the pet inventory is open. The callback refreshes the pet badge and
    /// shows the window again, so it stays inactive until the pet dialog invokes it.
    /// </summary>
    public void OnOpenPetInventoryDialog()
    {
        if (m_inventoryInfoDialog != null)
        {
            m_inventoryInfoDialog.fadeOutEffect();
        }

        if (m_stackItemInfoDialog != null)
        {
            m_stackItemInfoDialog.fadeOutEffect();
        }

        if (m_equipInfoDialog != null)
        {
            m_equipInfoDialog.fadeOutEffect();
        }

        gameObject.SetActive(false);

        Engine.Instance.UIContainer.CreatePetInventoryDialog(() =>
        {
            SetPetNewBadge();
            gameObject.SetActive(true);
        });
    }

    [SerializeField]
    private GameObject m_petNewBagde;

    [SerializeField]
    private UIButton m_petButton;

    [SerializeField]
    [Header("Drop Down Menu")]
    private DropDownMenu m_dropDownMenu;

    [SerializeField]
    private UILabel m_itemGradeAscending;

    /// <summary>
    /// Maps an active server event to its tooltip line; event types without a case give an empty
    /// string.
    /// </summary>
    string GetServerEventTypeString(ServerEventType useEventType)
    {
        switch(useEventType)
        {
            case ServerEventType.Rune_Change:
                return UIStringDatas.GetStringData(UIStringDatas.StringData.EventRuneChangeGold);
            case ServerEventType.Rune_Remove:
                return UIStringDatas.GetStringData(UIStringDatas.StringData.EventRuneReleaseCost);
            case ServerEventType.Rune_Upgrade:
                return UIStringDatas.GetStringData(UIStringDatas.StringData.EventRuneEvolutionHonor);
            case ServerEventType.Item_Value_Change:
                return UIStringDatas.GetStringData(UIStringDatas.StringData.EventEquipSpecChangeCost);
            case ServerEventType.Select_Option_Change:
                return UIStringDatas.GetStringData(UIStringDatas.StringData.EventEquipOptionChangeCost);
            case ServerEventType.Group_Option_Change:
                return UIStringDatas.GetStringData(UIStringDatas.StringData.EventEquip);
            case ServerEventType.Item_Upgrade:
                return UIStringDatas.GetStringData(UIStringDatas.StringData.EventEquipUpgradeCost);
            case ServerEventType.Elemental_Fire_Levelup:
                return UIStringDatas.GetStringData(UIStringDatas.StringData.FireElementEvent);
            case ServerEventType.Elemental_Water_Levelup:
                return UIStringDatas.GetStringData(UIStringDatas.StringData.WaterElementEvent);
            case ServerEventType.Elemental_Wood_Levelup:
                return UIStringDatas.GetStringData(UIStringDatas.StringData.WoodElementEvent);
        }

        return string.Empty;
    }

    /// <summary>
    /// Joins the lines for every configured event that the server reports as active, in
    /// m_serverEventType order. A newline goes before each line except the first, and the result is
    /// empty when none is active.
    /// </summary>
    public string MakeEventListString()
    {
        string str = string.Empty;
        for (int i = 0; i < m_serverEventType.Length; i++)
        {
            if (Engine.Instance.EventInfoManager.IsServerEventType(m_serverEventType[i]))
            {   
                if (str != string.Empty)
                {
                    str += "\n";
                }

                str += GetServerEventTypeString(m_serverEventType[i]);
            }
        }

        return str;
    }

    [Header("Equipment Slot Group")]
    [SerializeField]
    private UIToggle[] m_equipmentSlotGroup;

    [SerializeField]
    private GameObject m_equipmentSettingHelp;

    [Header("Event")]
    [SerializeField]
    private GameObject m_eventToolTip;

    [SerializeField]
    private GameObject m_eventObject;

    [SerializeField]      
    private UILabel m_eventToolTipLabel;

    [SerializeField]
    private ServerEventType[] m_serverEventType;

    [SerializeField]
    private UIButton m_elementalButton;

    [SerializeField]
    private UISprite m_elementalButtonIcon;

    /// <summary>
    /// Press-and-hold tooltip: pressing shows the event list and starts a watcher; releasing hides
    /// it and stops the watcher.
    /// </summary>
    public void OnEventListButtonPress()
    {
        if (!m_eventToolTip.activeSelf)
        {
            m_eventToolTip.SetActive(true);
            m_eventToolTipLabel.text = MakeEventListString();

            m_eventButtonCheckCoroutine = CheckEventButtonActive();
            StartCoroutine(m_eventButtonCheckCoroutine);
        }
    }

    public void OnEventListButtonRelease()
    {
        if (m_eventToolTip.activeSelf)
        {
            m_eventToolTip.SetActive(false);
            StopCoroutine(m_eventButtonCheckCoroutine);
            m_eventButtonCheckCoroutine = null;
        }
    }

    public void OnEquipItemSettingHelp(GameObject gameObject)
    {
         if (gameObject.name == "InfoButton")
        {
            Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_Equip, SubHelpType.Help_Equip_13);
        }
    }

    private IEnumerator m_eventButtonCheckCoroutine = null;

    /// <summary>
    /// Checks once a second and closes the tooltip when the event object has gone inactive while
    /// the tooltip is still shown, then stops its own coroutine.
    /// </summary>
    IEnumerator CheckEventButtonActive()
    {
        while (true)
        {
            if (m_eventToolTip.activeSelf && !m_eventObject.activeSelf)
            {
                m_eventToolTip.SetActive(false);
                StopCoroutine(m_eventButtonCheckCoroutine);
                m_eventButtonCheckCoroutine = null;
            }
            yield return new WaitForSeconds(1f);            
        }
    }

    #region IOS 확률 공개

    /// <summary>
    /// Opens the making dialog for a produce ID. TabPosition minus one is passed as the tab, so a
    /// TabPosition of 3 selects index 2; unknown IDs do nothing.
    /// </summary>
    private void CreateKMakingDialog(int producedID)
    {
        ItemProducedInfo item = ItemProducedTable.GetByProduceID(producedID);

        if (item != null)
        {
            Engine.Instance.UIContainer.CreateMakingDialog(item.TabPosition - 1, item.ItemProducedID);
        }
    }

    #endregion

    #region 패킷 이벤트 수신
    /// <summary>
    /// Equip event from the manager: it refreshes stats from the preview character, or the player
    /// before the preview exists, then equipped items and tab badges.
    /// </summary>
    void OnEquipItem()
    {
        CreatureScript creature = m_showWindowCharacter ?? Engine.Instance.Player;

        SetCreatureStat(creature.Stat);
        SetEquipItems();
        SetTabNewBadges();
    }

    void OnUnEquipItem()
    {
        CreatureScript creature = m_showWindowCharacter ?? Engine.Instance.Player;

        SetCreatureStat(creature.Stat);
        SetEquipItems();
    }

    /// <summary>
    /// Shows the socket dialog and redraws equipped items, then refreshes stats and equipped items
    /// once more from the preview character.
    /// </summary>
    void OnInstallSocket(InventoryItem item)
    {
        SocketDataChanged(item);

        CreatureScript creature = m_showWindowCharacter ?? Engine.Instance.Player;

        SetCreatureStat(creature.Stat);
        SetEquipItems();
    }

    void OnUnInstallSocket(InventoryItem item)
    {
        SocketDataChanged(item);
    }

    /// <summary>
    /// A potion slot change also changes which stack items appear in the list, so the whole list is
    /// refreshed as well as the slots.
    /// </summary>
    void OnEquipStackItem()
    {
        SetEquipItems();
        OnRefresh();
    }

    void OnUnEquipStackItem()
    {
        SetEquipItems();
        OnRefresh();
    }

    /// <summary>
    /// Disassembling can remove new-arrival items, so only the tab badges are recomputed.
    /// </summary>
    void OnDisassembleItems()
    {
        SetTabNewBadges();
    }

    /// <summary>
    /// Hides the pet visibility toggle and the pet button when the server type is IosReview.
    /// </summary>
    void OnIOSCheck()
    {
        bool ioscheck = Engine.ServerType == LoginConfirmPacket.ServerTypeEnum.IosReview;
        m_petVisibleToggle.gameObject.SetActive(!ioscheck);
        m_petButton.gameObject.SetActive(!ioscheck);

    }
    #endregion
}
