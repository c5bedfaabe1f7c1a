/*
 * Runs the pet inventory screen. It shows the equipped pet as a 3D model with an info panel and an
 * action menu, and a tab switches a recycling scroll list between owned pets, pet upgrade
 * materials and runes. Awake subscribes to inventory manager events and Dispose removes them, so
 * equip, socket, size and lock changes made elsewhere drive the refresh methods here. Start builds
 * the goods bar, tabs and pet list before filling labels and the equipped-pet view. Clicking a row
 * or the equipped slot opens information dialogs that are kept in fields, created lazily, and
 * closed by fading out and nulling the field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Assets.Script.Engine;
using Assets.Script.Engine.Pet;

using ServerLibrary.Packets;
using Assets.Script.Common;

using Assets.Script.Common;

public class PetInventoryDialog : DialogComponent
{
    /// <summary>
    /// Values line up with tab indices because OnTabClick casts the index straight to this enum:
    /// Pet 0, Material 1 and Rune 2 follow the title order in InitializeTab. None means no tab
    /// choice has been recorded yet.
    /// </summary>
    public enum ECategory
    {
        None = -1,
        Pet,
        Material,
        Rune,
    }

    #region Private
    [SerializeField] private TopGoodsBar m_topGoodsbarPrefab;
    [SerializeField] private GameObject m_modelContainer;
    [SerializeField] private PetInfoWnd m_infoWnd;
    [SerializeField] private UITextureLoaderFromAssetBundle m_bgLoader;

    [SerializeField, Header("Empty Items")] private UILabel m_emptyInventoryLabel;
    [SerializeField] private GameObject m_emptyPetContainer;
    [SerializeField] private UILabel m_emptyPetLabel;
    [SerializeField] private UILabel m_equipPetGuildLabel;

    [SerializeField, Header("Pet Menu Buttons")] private TabContainer m_tabContainer;
    [SerializeField] private UIButton m_helpButton;
    [SerializeField] private UIButton m_expendInventoryButton;
    [SerializeField] private UILabel m_bagInformationLabel;
    [SerializeField] private UIButton m_disassembleButton;
    [SerializeField] private UILabel m_disassembleButtonLabel;
    [SerializeField] private UIButton m_sellButton;
    [SerializeField] private UILabel m_sellButtonLabel;
    [SerializeField] private UIButton m_shopButton;
    [SerializeField] private UILabel m_shopButtonLabel;
    [SerializeField] private GameObject m_menuContainer;
    [SerializeField] private UIButton m_levelUpButton;
    [SerializeField] private UILabel m_levelUpButtonLabel;
    [SerializeField] private UIButton m_upgradeButton;
    [SerializeField] private UILabel m_upgradeButtonLabel;
    [SerializeField] private UIButton m_runeButton;
    [SerializeField] private UILabel m_runeButtonLabel;

    /// <summary>
    /// One recycling list serves all three categories. SetItemList swaps its onInitializeItem
    /// callback together with its data, so rows are filled by OnInitItem for pets or
    /// OnInitStackItem for stack items.
    /// </summary>
    [SerializeField, Header("Pet Inventory")] private UIWrapContentEx m_wrappedContentsEx;
    [SerializeField] private EquipedItemDisplayer m_equipDisplayer;
    [SerializeField] private GameObject m_bagCountContainer;

    /// <summary>
    /// The pet dialog is for a clicked list pet. The equipped-pet dialog is opened beside it or
    /// from the equipped slot. The stack dialog is for materials and runes.
    /// </summary>
    [SerializeField, Header("UI Prefabs")] private PetInformationDialog m_informationDialogPrefab;
    [SerializeField] private PetInformationDialog m_equipedInformationDialogPrefab;
    [SerializeField] private StackItemInfomationDialog m_stackItemInformationDialogPrefab;

    // Model Settings
    [SerializeField] private PetScript m_petModelPrefab;
    /// <summary>
    /// These values are applied to each newly created model in UpdateEquipmentItem: position is
    /// local, scale multiplies Vector3.one (500 gives 500,500,500), and rotation is Euler angles in
    /// degrees.
    /// </summary>
    [SerializeField, Header("Model Setting")] private UIModelController m_modelController;
    [SerializeField] private Vector3 m_modelPosition = new Vector3(34, 0, 0f);
    [SerializeField] private Vector3 m_modelRotation = new Vector3(5f, -156f, 0f);
    [SerializeField] private float m_modelScale = 500f;

    private TopGoodsBar m_topGoodsBar = null;
    private PetScript m_modelObj = null;
    /// <summary>
    /// Open dialog instances, where null means not shown. Every close path calls fadeOutEffect and
    /// then nulls the field, so the Create methods build a fresh instance on the next click.
    /// </summary>
    private PetInformationDialog m_informationDialog = null;
    private PetInformationDialog m_equipedinformationDialog = null;
    private StackItemInfomationDialog m_stackItemInformationDialog = null;
    /// <summary>
    /// Only OnTabClick assigns this. It compares against it to skip reloading when the same tab is
    /// clicked again, and UpdateInventory reloads the list for it.
    /// </summary>
    private ECategory m_currentCategory = ECategory.None;
    /// <summary>
    /// Set by UpdateEquipmentItem when a pet is equipped, and not cleared on unequip. The menu
    /// buttons act on it, and the model is rebuilt when its Info.Pet differs from the newly
    /// equipped pet.
    /// </summary>
    private InventoryItem m_equipedItem = null;

    /// <summary>
    /// Only index 2 is read, in UpdateNewMark; while that object is active, the rune tab's new icon
    /// is suppressed.
    /// </summary>
    [SerializeField]
    private GameObject[] m_eventBadges;
    #endregion

    /// <summary>
    /// Each += here has a matching -= in Dispose. Both equip events share UpdateEquipmentItem and
    /// both socket events share UpdateSocket.
    /// </summary>
    protected override void Awake()
    {
        Assets.Script.Engine.Engine.Instance.InventoryManager.OnEquipItem += UpdateEquipmentItem;
        Assets.Script.Engine.Engine.Instance.InventoryManager.OnUnEquipItem += UpdateEquipmentItem;
        Assets.Script.Engine.Engine.Instance.InventoryManager.OnRefreshInventory += UpdateInventory;
        Assets.Script.Engine.Engine.Instance.InventoryManager.OnInstallSocket += UpdateSocket;
        Assets.Script.Engine.Engine.Instance.InventoryManager.OnUnInstallSocket += UpdateSocket;
        Assets.Script.Engine.Engine.Instance.InventoryManager.OnRefreshInventorySize += UpdateInventoryCount;
        Assets.Script.Engine.Engine.Instance.InventoryManager.OnUpdateLockState += UpdateInformationLocakState;

        m_bgLoader.SetTextureName("inven_back");
    }

    /// <summary>
    /// Handlers are removed in reverse order of Awake, so the manager keeps no delegate pointing at
    /// this dialog. The new-arrival state for pets, upgrade materials and runes is then reset
    /// before the base dispose runs.
    /// </summary>
    protected override void Dispose()
    {
        Assets.Script.Engine.Engine.Instance.InventoryManager.OnUpdateLockState -= UpdateInformationLocakState;
        Assets.Script.Engine.Engine.Instance.InventoryManager.OnRefreshInventorySize -= UpdateInventoryCount;
        Assets.Script.Engine.Engine.Instance.InventoryManager.OnUnInstallSocket -= UpdateSocket;
        Assets.Script.Engine.Engine.Instance.InventoryManager.OnInstallSocket -= UpdateSocket;
        Assets.Script.Engine.Engine.Instance.InventoryManager.OnRefreshInventory -= UpdateInventory;
        Assets.Script.Engine.Engine.Instance.InventoryManager.OnUnEquipItem -= UpdateEquipmentItem;
        Assets.Script.Engine.Engine.Instance.InventoryManager.OnEquipItem -= UpdateEquipmentItem;
        Assets.Script.Engine.Engine.Instance.InventoryManager.ResetNewArrivalPetItem();
        Assets.Script.Engine.Engine.Instance.InventoryManager.ResetNewArrivalStackItem(StackItemType.PetUpgradeMaterial);
        Assets.Script.Engine.Engine.Instance.InventoryManager.ResetNewArrivalStackItem(StackItemType.Rune);

        base.Dispose();
    }

    /// <summary>
    /// Order matters here. InitializeTab creates the tab buttons that UpdateNewMark indexes,
    /// InitializeInventory fills the list, and UpdateEquipmentItem comes last to set up the model,
    /// menu and button states.
    /// </summary>
    protected override void Start()
    {
        InitalizeGoodsBar();
        InitializeTab();
        InitializeInventory();

        m_emptyPetLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NoneSlotInPetNotice);
        m_equipPetGuildLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NoneSlotInPetSubNotice);
        m_disassembleButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ChooseConversion);
        m_sellButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ChooseSell);
        m_levelUpButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PetMenuBtn1);
        m_upgradeButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PetMenuBtn2);
        m_runeButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PetMenuBtn3);

        UpdateEquipmentItem();
        // UpdateInventoryCount does not read its argument; the parameter lets the same method
        // serve as the OnRefreshInventorySize handler.
        UpdateInventoryCount(ExpansionType.EXPANSION_TYPE_PET);
    }

    /// <summary>
    /// Creates the bar once, parented here with unit scale and zero offset. SetData runs on every
    /// call, wiring the exit callback to OnExit and the shop callback to OpenShopDialog.
    /// </summary>
    private void InitalizeGoodsBar()
    {
        if (m_topGoodsBar == null)
        {
            m_topGoodsBar = GameObject.Instantiate(m_topGoodsbarPrefab) as TopGoodsBar;
            m_topGoodsBar.transform.parent = this.transform;
            m_topGoodsBar.transform.localScale = Vector3.one;
            m_topGoodsBar.transform.localPosition = Vector3.zero;
        }
        m_topGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.PetMainTitle), OnExit, OpenShopDialog, null);
    }

    private void InitializeTab()
    {
        // Array order fixes the tab indices 0, 1 and 2, which OnTabClick casts to Pet, Material
        // and Rune. Any reordering here must match ECategory.
        string[] titleStrings = {
            UIStringDatas.GetStringData(UIStringDatas.StringData.PetTabMenu1),
            UIStringDatas.GetStringData(UIStringDatas.StringData.PetTabMenu2),
            UIStringDatas.GetStringData(UIStringDatas.StringData.Rune)
        };

        m_tabContainer.AddTabbuttons(titleStrings);
        m_tabContainer.initSelectIndex = 0;
        m_tabContainer.OnTabSelected += OnTabClick;

        UpdateNewMark();
    }

    /// <summary>
    /// Loads the pet list to match tab 0 selected in InitializeTab, then routes equipped-slot
    /// clicks to OnClickEquipedSlot.
    /// </summary>
    private void InitializeInventory()
    {
        SetItemList(ECategory.Pet);

        m_equipDisplayer.OnClickEquipedSlotDelegate = OnClickEquipedSlot;
    }

    /// <summary>
    /// The wrap list calls this for each row it fills or recycles; data is the element from the
    /// list given to SetDatas, here an InventoryItem. Clicks go to OnClickInventoryItem, and the
    /// badge reflects the pet's new-arrival flag.
    /// </summary>
    void OnInitItem(GameObject go, int wrapIndex, int realIndex, System.Object data)
    {
        InventoryItem item = data as InventoryItem;
        InventoryRenderer renderer = go.GetComponent<InventoryRenderer>();
        renderer.setData(item, OnClickInventoryItem);

        bool bNew = Assets.Script.Engine.Engine.Instance.InventoryManager.IsNewArrivalPet(item.ID);
        renderer.SetNewBadge(bNew);
    }

    /// <summary>
    /// This is the stack-item counterpart of OnInitItem. New-arrival state is keyed by
    /// StackItemTableID, so every row of the same table entry shows the same badge.
    /// </summary>
    void OnInitStackItem(GameObject go, int wrapIndex, int realIndex, System.Object data)
    {
        StackInventoryItem item = data as StackInventoryItem;
        InventoryRenderer renderer = go.GetComponent<InventoryRenderer>();
        renderer.setData(item, OnClickStackInventoryItem, false);

        bool bNew = Assets.Script.Engine.Engine.Instance.InventoryManager.IsNewArrivalStackItem(item.StackItemTableID);
        renderer.SetNewBadge(bNew);
    }

    private void OnExit()
    {
        fadeOutEffect(0f);
    }

    /// <summary>
    /// Ignores Invalid IDs and pets the manager no longer finds. A pet dialog and a stack dialog
    /// are never open together, so an open stack dialog is closed first. If a pet is equipped, the
    /// equipped-pet dialog is also opened or refreshed alongside.
    /// </summary>
    private void OnClickInventoryItem(ItemID itemId)
    {
        if (itemId == ItemID.Invalid)
            return;

        var item = Assets.Script.Engine.Engine.Instance.InventoryManager.FindPetItem(itemId);
        if (item != null)
        {
            if (m_stackItemInformationDialog != null)
            {
                m_stackItemInformationDialog.fadeOutEffect(0f);
                m_stackItemInformationDialog = null;
            }

            CreateItemInformationDialog();
            m_informationDialog.SetData(item);

            InventoryItem equipedItem = Assets.Script.Engine.Engine.Instance.InventoryManager.GetEquippedItem(EquipIndex.Pet);
            if (equipedItem != null)
            {
                CreateEquipItemInformationDialog();
                m_equipedinformationDialog.SetData(equipedItem);
            }
        }
    }

    /// <summary>
    /// Mirrors OnClickInventoryItem: it closes any pet dialog, then reuses or creates the stack
    /// dialog for the item the manager returns.
    /// </summary>
    private void OnClickStackInventoryItem(StackItemTableID itemId)
    {
        if (itemId == StackItemTableID.Invalid)
            return;

        var item = Assets.Script.Engine.Engine.Instance.InventoryManager.GetStackInventoryItem(itemId);
        if (item != null)
        {
            if (m_informationDialog != null)
            {
                m_informationDialog.fadeOutEffect(0f);
                m_informationDialog = null;
            }

            CreateStackItemInformationDialog();
            m_stackItemInformationDialog.SetData(item, (useItem) =>
            {
            });
        }
    }

    /// <summary>
    /// Opens or refreshes only the equipped-pet dialog; a list-pet dialog that is already open
    /// stays open.
    /// </summary>
    private void OnClickEquipedSlot(InventoryItem item)
    {
        CreateEquipItemInformationDialog();
        m_equipedinformationDialog.SetData(item);
    }

    #region Dialogs

    /// <summary>
    /// Reuses the open dialog if any, so repeated clicks only change its data. Its OnClickedMenu
    /// closes the equipped-pet dialog, and CreateEquipItemInformationDialog sets the mirror
    /// callback, so choosing a menu in either dialog leaves the other closed.
    /// </summary>
    private void CreateItemInformationDialog()
    {
        if (m_informationDialog == null)
        {
            m_informationDialog = GameObject.Instantiate(m_informationDialogPrefab) as PetInformationDialog;
            m_informationDialog.transform.parent = this.transform;
            m_informationDialog.transform.localScale = Vector3.one;
            m_informationDialog.transform.localPosition = Vector3.zero;

            m_informationDialog.OnClickedMenu = () =>
            {
                if (m_equipedinformationDialog != null)
                {
                    m_equipedinformationDialog.fadeOutEffect(0f);
                    m_equipedinformationDialog = null;
                }
            };
        }
    }

    /// <summary>
    /// Created lazily like the list-pet dialog. Its OnClickedMenu closes the list-pet dialog,
    /// mirroring the callback set in CreateItemInformationDialog.
    /// </summary>
    private void CreateEquipItemInformationDialog()
    {
        if (m_equipedinformationDialog == null)
        {
            m_equipedinformationDialog = GameObject.Instantiate(m_equipedInformationDialogPrefab) as PetInformationDialog;
            m_equipedinformationDialog.transform.parent = this.transform;
            m_equipedinformationDialog.transform.localScale = Vector3.one;
            m_equipedinformationDialog.transform.localPosition = Vector3.zero;

            m_equipedinformationDialog.OnClickedMenu = () =>
            {
                if (m_informationDialog != null)
                {
                    m_informationDialog.fadeOutEffect(0f);
                    m_informationDialog = null;
                }
            };

            // The pet menu is hidden while the equipped-pet dialog is open and restored when that
            // dialog is disposed if a pet is still equipped, so the two never overlap.
            m_menuContainer.SetActive(false);

            // The equipped pet is checked when the dialog is disposed, not when it is created, so
            // a pet unequipped in the meantime keeps the menu hidden.
            m_equipedinformationDialog.OnDispose = () =>
            {
                m_menuContainer.SetActive(Assets.Script.Engine.Engine.Instance.InventoryManager.GetEquippedItem(EquipIndex.Pet) != null);
            };
        }
    }

    /// <summary>
    /// Reused while open. Its request to open a making dialog is routed to CreateKMakingDialog.
    /// </summary>
    private void CreateStackItemInformationDialog()
    {
        if (m_stackItemInformationDialog == null)
        {
            m_stackItemInformationDialog = GameObject.Instantiate(m_stackItemInformationDialogPrefab) as StackItemInfomationDialog;
            m_stackItemInformationDialog.transform.parent = this.transform;
            m_stackItemInformationDialog.transform.localScale = Vector3.one;
            m_stackItemInformationDialog.transform.localPosition = Vector3.zero;

            m_stackItemInformationDialog.OnCreateMakingDialog = CreateKMakingDialog;
        }
    }

    /// <summary>
    /// Looks up the production entry and opens the making dialog with TabPosition minus one as the
    /// tab, so TabPosition 3 becomes index 2. An unknown producedID opens nothing.
    /// </summary>
    void CreateKMakingDialog(int producedID)
    {
        ItemProducedInfo Data = ItemProducedTable.GetByProduceID(producedID);
        if (Data != null)
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateMakingDialog(Data.TabPosition - 1, Data.ItemProducedID);
        }
        else
        {
        }
    }

    /// <summary>
    /// Fades out and nulls all three info dialogs. The menu handlers call this after opening a
    /// forge or socket dialog, and later clicks recreate the info dialogs from scratch.
    /// </summary>
    private void CloseInformationDialogs()
    {
        if (m_informationDialog != null)
        {
            m_informationDialog.fadeOutEffect(0f);
            m_informationDialog = null;
        }

        if (m_equipedinformationDialog != null)
        {
            m_equipedinformationDialog.fadeOutEffect(0f);
            m_equipedinformationDialog = null;
        }

        if (m_stackItemInformationDialog != null)
        {
            m_stackItemInformationDialog.fadeOutEffect(0f);
            m_stackItemInformationDialog = null;
        }
    }

    /// <summary>
    /// Opens the level-up dialog for the pet found by itemID; the callBack argument is not called
    /// here.
    /// </summary>
    void OnLevelUp(ItemID itemID, System.Action<int, ItemID> callBack)
    {
        InventoryItem targetItem = Assets.Script.Engine.Engine.Instance.InventoryManager.FindPetItem(itemID);
        Assets.Script.Engine.Engine.Instance.UIContainer.CreateItemLevelupDialog(targetItem);
    }
    #endregion

    /// <summary>
    /// Index 2 becomes Rune through the cast. Clicking the tab already stored in m_currentCategory
    /// returns without rebuilding the list.
    /// </summary>
    private void OnTabClick(int nIndex)
    {
        ECategory category = (ECategory)nIndex;
        if (m_currentCategory == category)
            return;

        SetItemList(category);
        m_currentCategory = category;
    }

    /// <summary>
    /// One handler serves every menu button, matching the sender against each button's GameObject;
    /// only the first matching branch runs.
    /// </summary>
    public void OnButtonClick(GameObject obj)
    {
        if (m_helpButton.gameObject == obj)
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_Equip, SubHelpType.Help_Equip_11);
        }
        else if (m_expendInventoryButton.gameObject == obj)
        {
            Assets.Script.Engine.Engine.Instance.InventoryManager.OnExtentPetInventorySize();
        }
        else if (m_disassembleButton.gameObject == obj)
        {
            ItemTab data = new ItemTab(true, 16);
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateGradeDisassembleDialog(data);
        }
        else if (m_sellButton.gameObject == obj)
        {
            ItemTab data = new ItemTab(true, 16);
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateGradeSellDialog(data);
        }
        else if (m_levelUpButton.gameObject == obj)
        {
            // Level-up needs the equipped pet's exp to be below its grade cap. A cap of 0, or exp
            // at or above the cap, shows a 1.5 second timed notice instead. For example, with cap
            // 1000, exp 400 opens the PetUpgrade forge menu, while exp 1000 is refused here.
            int nextExp = PetGradeTable.GetExp(m_equipedItem.GetGradeKey().ItemGrade);
            int currentExp = m_equipedItem.Exp;
            if (nextExp == 0 || currentExp >= nextExp)
            {
                Assets.Script.Engine.Engine.Instance.UIContainer.CreateNotice(false
                    , UIStringDatas.GetStringData(UIStringDatas.StringData.DoNotUpgradePetEXP)
                    , null
                    , string.Empty
                    , NoticeWindow.CloseType.Timer
                    , 1.5f);
                return;
            }

            ForgeMenuAction action = Assets.Script.Engine.Engine.Instance.ContentsLogicManager.Get<ForgeMenuAction>();
            action.Execute(ForgeMenuDialogType.PetUpgrade, m_equipedItem.ID);

            CloseInformationDialogs();
        }
        else if (m_upgradeButton.gameObject == obj)
        {
            // This is the inverse of the level-up check: evolution needs the cap reached. With cap
            // 1000, exp 1000 opens PetEvolution, while exp 400 or a cap of 0 shows the notice.
            // InvalideMenuButton enables the two buttons by the same rule.
            int nextExp = PetGradeTable.GetExp(m_equipedItem.GetGradeKey().ItemGrade);
            int currentExp = m_equipedItem.Exp;
            if (nextExp == 0 || currentExp < nextExp)
            {
                Assets.Script.Engine.Engine.Instance.UIContainer.CreateNotice(false
                    , UIStringDatas.GetStringData(UIStringDatas.StringData.DoNotUpgradePetEvo)
                    , null
                    , string.Empty
                    , NoticeWindow.CloseType.Timer
                    , 1.5f);
                return;
            }

            ForgeMenuAction action = Assets.Script.Engine.Engine.Instance.ContentsLogicManager.Get<ForgeMenuAction>();
            action.Execute(ForgeMenuDialogType.PetEvolution, m_equipedItem.ID);

            CloseInformationDialogs();
        }
        else if (m_runeButton.gameObject == obj)
        {
            // With no sockets the click does nothing, and the info dialogs stay open.
            if (m_equipedItem.SocketInfos.Length > 0)
            {
                Assets.Script.Engine.Engine.Instance.UIContainer.CreateItemSocketDialog(m_equipedItem, false);

                CloseInformationDialogs();
            }
        }
        else if (m_shopButton.gameObject == obj)
        {
            // The Rune category opens shop tab 5; Pet and Material open tab 6.
            int tabIndex = m_currentCategory == ECategory.Rune ? 5 : 6;
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateShopDialog(tabIndex);
        }
    }

    /// <summary>
    /// This is the goods bar's shop callback; without an argument it opens shop tab 0.
    /// </summary>
    void OpenShopDialog(int nIndex = 0)
    {
        Assets.Script.Engine.Engine.Instance.UIContainer.CreateShopDialog(nIndex);
    }

    /// <summary>
    /// Rebuilds the list for one category, then sets which controls fit it. The bag count,
    /// disassemble and sell buttons show only for pets, the shop button shows for all categories,
    /// and the list positions are reset last.
    /// </summary>
    private void SetItemList(ECategory category)
    {
        if (category == ECategory.Pet)
        {
            // A new List is built from the extracted pets, so the Remove and Sort below act on
            // this copy only.
            System.Collections.Generic.List<InventoryItem> items = new System.Collections.Generic.List<InventoryItem>(
                Assets.Script.Engine.Engine.Instance.InventoryManager.ExtractPetItems());

            // The equipped pet is left out of the list because the equipped slot shows it.
            InventoryItem item = Assets.Script.Engine.Engine.Instance.InventoryManager.GetEquippedItem(EquipIndex.Pet);
            if (item != null)
                items.Remove(item);

            // Sort keys, in order: new arrivals first, then pets whose exp reached their grade
            // cap, then locked pets, then higher grade. For example, two old, unlocked, below-cap
            // pets of grades 5 and 3 sort 5 then 3. List.Sort is not stable, so fully tied pets
            // can appear in any order.
            items.Sort((InventoryItem left, InventoryItem right) =>
            {
                bool lNew = Assets.Script.Engine.Engine.Instance.InventoryManager.IsNewArrivalPet(left.ID);
                bool rNew = Assets.Script.Engine.Engine.Instance.InventoryManager.IsNewArrivalPet(right.ID);
                if (lNew != rNew)
                {
                    if (lNew)
                        return -1;
                    else if (rNew)
                        return 1;                   
                }

                int lMax = PetGradeTable.GetExp(left.Info.Grade);
                int rMax = PetGradeTable.GetExp(right.Info.Grade);
                // A cap of 0 counts as not reached, so such pets never rise on this key.
                bool lMaxCheck = lMax != 0 ? left.Exp >= lMax : false;
                bool rMaxCheck = rMax != 0 ? right.Exp >= rMax : false;
                if (lMaxCheck != rMaxCheck)
                {
                    if (lMaxCheck)
                        return -1;
                    else if (rMaxCheck)
                        return 1;
                }

                if (left.ItemLock != right.ItemLock)
                {
                    if (left.ItemLock)
                        return -1;
                    else if (right.ItemLock)
                        return 1;
                }

                if (left.Info.Grade > right.Info.Grade)
                    return -1;
                else if (left.Info.Grade < right.Info.Grade)
                    return 1;

                return 0;
            });

            // Disassemble and sell are disabled once no unequipped pets remain, for example when
            // the only pet owned is the equipped one.
            SetMenuButtonEnabled(items.Count != 0);

            // The callback is swapped before SetDatas so the rows built for this data are filled
            // as pets.
            m_wrappedContentsEx.onInitializeItem = OnInitItem;
            m_wrappedContentsEx.SetDatas<InventoryItem>(items, false);
        }
        else if (category == ECategory.Material)
        {
            SetStackItemList(StackItemCategory.Material);
        }
        else
        {
            SetStackItemList(StackItemCategory.Rune);
        }

        SetEmptyLabel(category);
        m_bagCountContainer.SetActive(category == ECategory.Pet);
        m_disassembleButton.gameObject.SetActive(category == ECategory.Pet);
        m_sellButton.gameObject.SetActive(category == ECategory.Pet);
        m_shopButton.gameObject.SetActive(true);
        SetShopButtonLabel(category);

        m_wrappedContentsEx.ResetAllPosition();
    }

    private void SetEmptyLabel(ECategory category)
    {
        if (category == ECategory.Pet)
        {
            m_emptyInventoryLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NoneHavePetNotice);
        }
        else if (category == ECategory.Material)
        {
            m_emptyInventoryLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NoneHaveUpgradeMaterialeNotice);
        }
        else if (category == ECategory.Rune)
        {
            m_emptyInventoryLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NoneHaveRuneNotice);
        }
    }

    private void SetShopButtonLabel(ECategory category)
    {
        if (category == ECategory.Rune)
        {
            m_shopButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PartyResultGoShop);
        }
        else
        {
            m_shopButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PetBuy);
        }
    }

    private void SetMenuButtonEnabled(bool bEnabled)
    {
        m_disassembleButton.isEnabled = bEnabled;
        m_sellButton.isEnabled = bEnabled;
    }

    /// <summary>
    /// Keeps only runes and pet upgrade materials from the category's extracted items, then sorts
    /// new arrivals first and higher grade next.
    /// </summary>
    private void SetStackItemList(StackItemCategory category)
    {
		var list = new System.Collections.Generic.List<StackInventoryItem>(
			Assets.Script.Engine.Engine.Instance.InventoryManager.ExtractStackItems(category, false));
		for (int i = 0; i < list.Count; i++)
		{
			var item = list[i];
			if (item.Info.StackItemType != StackItemType.Rune && item.Info.StackItemType != StackItemType.PetUpgradeMaterial)
			{
				// After RemoveAt, the following items shift left, so stepping i back keeps the
				// next item from being skipped.
				list.RemoveAt(i);
				i--;
			}
		}

		list.Sort((StackInventoryItem left, StackInventoryItem right) =>
        {
            bool lNew = Assets.Script.Engine.Engine.Instance.InventoryManager.IsNewArrivalStackItem(left.StackItemTableID);
            bool rNew = Assets.Script.Engine.Engine.Instance.InventoryManager.IsNewArrivalStackItem(right.StackItemTableID);
            if (lNew != rNew)
            {
                if (lNew)
                    return -1;
                else if (rNew)
                    return 1;
            }

            if (left.Info.Grade > right.Info.Grade)
                return -1;
            else if (left.Info.Grade < right.Info.Grade)
                return 1;

            return 0;
        });

		// Row callback and data are set together so stack rows are never filled by the pet
		// handler.
		m_wrappedContentsEx.onInitializeItem = OnInitStackItem;
		m_wrappedContentsEx.SetDatas<StackInventoryItem>(list, false);
	}

    /// <summary>
    /// Syncs the equipped-pet area with the manager. With a pet, the menu, info window and model
    /// are shown and the empty notice is hidden; with none, the reverse happens. Any open
    /// equipped-pet dialog is closed at the end in both cases.
    /// </summary>
    private void UpdateEquipmentItem()
    {
        InventoryItem item = Assets.Script.Engine.Engine.Instance.InventoryManager.GetEquippedItem(EquipIndex.Pet);
        bool bEmpty = item == null;
        m_menuContainer.SetActive(!bEmpty);
        m_infoWnd.gameObject.SetActive(!bEmpty);
        m_emptyPetContainer.SetActive(bEmpty);

        m_modelContainer.SetActive(!bEmpty);
        if (!bEmpty)
        {
            // The model is destroyed only when the pet kind in Info.Pet changes. For the same kind
            // the object is kept and only its resource is reloaded from ItemTableID. On the first
            // call m_equipedItem is null and nothing is destroyed.
            if (m_equipedItem != null && m_equipedItem.Info.Pet != item.Info.Pet)
            {
                Destroy(m_modelObj.gameObject);
                m_modelObj = null;
            }

            if (m_modelObj == null)
            {
                // Position, scale and rotation come from the serialized model settings and are
                // applied once for each newly created model.
                m_modelObj = Instantiate<PetScript>(m_petModelPrefab);
                m_modelController.Attach(m_modelObj.gameObject);
                m_modelObj.transform.localPosition = m_modelPosition;
                m_modelObj.transform.localScale = Vector3.one * m_modelScale;
                m_modelObj.transform.localRotation = Quaternion.Euler(m_modelRotation);
            }

            m_modelObj.SetResource(item.ItemTableID);

            // m_equipedItem must be assigned before InvalideMenuButton, which reads it.
            m_equipedItem = item;
            m_infoWnd.SetData(item);
            m_equipDisplayer.SetEquipedItems(new InventoryItem[] { item });

            InvalideMenuButton();
        }
        else
        {
            // With no pet, the displayer gets an array of nulls, so no slot shows an item.
            m_equipDisplayer.SetEquipedItems(new InventoryItem[19]);
        }

        // Closed on every equipment change so it never shows a pet that is no longer the equipped
        // one.
        if (m_equipedinformationDialog != null)
        {
            m_equipedinformationDialog.fadeOutEffect(0f);
            m_equipedinformationDialog = null;
        }
    }

    /// <summary>
    /// The label shows pets in the bag over capacity, for example 12/30. The expand button stays
    /// enabled while the expansions used are below the formula-table maximum; with a maximum of 5,
    /// a count of 5 disables it.
    /// </summary>
    private void UpdateInventoryCount(ExpansionType expansionType)
    {
        int bagCount = Assets.Script.Engine.Engine.Instance.InventoryManager.PetItemCountInBag;
        int maxCount = Assets.Script.Engine.Engine.Instance.InventoryManager.TotalPetInventoryCount;
        m_bagInformationLabel.text = string.Format("{0}/{1}", bagCount, maxCount);

        int maxExpansionCount = FormulaTable.Get(FormulaDataTitle.Max_Pet_Inventory_Expansion_Count).Value;
        int extCount = Assets.Script.Engine.Engine.Instance.InventoryManager.PetExtentionCount;
        m_expendInventoryButton.isEnabled = extCount < maxExpansionCount;
    }

    /// <summary>
    /// Full refresh after an inventory change. Equipment is updated first so m_equipedItem is
    /// current when the info window is set again below. The lock-state refresh runs last, over the
    /// rows just rebuilt.
    /// </summary>
    private void UpdateInventory()
    {
        UpdateEquipmentItem();
        SetItemList(m_currentCategory);
        UpdateInventoryCount(ExpansionType.EXPANSION_TYPE_PET);
        UpdateNewMark();

        if (m_equipedItem != null)
            m_infoWnd.SetData(m_equipedItem);

        UpdateInformationLocakState();
    }
     
    /// <summary>
    /// Pushes lock changes to both open pet dialogs and to each row the wrap list currently holds.
    /// Rows without an InventoryRenderer are skipped.
    /// </summary>
    private void UpdateInformationLocakState()
    {
        if (m_informationDialog != null)
            m_informationDialog.UpdateLockState();

        if (m_equipedinformationDialog != null)
            m_equipedinformationDialog.UpdateLockState();

        for (int i = 0; i < m_wrappedContentsEx.renderers.Count; ++i)
        {
            InventoryRenderer renderer = m_wrappedContentsEx.renderers[i].GetComponent<InventoryRenderer>();
            if (renderer != null)
                renderer.UpdateLock();
        }
    }

    /// <summary>
    /// Any socket install or removal opens the socket dialog for that item with true as the second
    /// argument, whereas the rune button passes false.
    /// </summary>
    private void UpdateSocket(InventoryItem item)
    {
        Assets.Script.Engine.Engine.Instance.UIContainer.CreateItemSocketDialog(item, true);
    }

    /// <summary>
    /// Enables at most one of level-up and upgrade by comparing exp with the grade cap. A cap of 0
    /// disables both, exp below the cap enables level-up, and exp at or above it enables upgrade.
    /// With cap 800, exp 500 gives level-up and exp 800 gives upgrade.
    /// </summary>
    private void InvalideMenuButton()
    {
        int nextExp = PetGradeTable.GetExp(m_equipedItem.Info.GetGradeKey().ItemGrade);
        int currentExp = m_equipedItem.Exp;
        if(nextExp == 0)
        {
            m_levelUpButton.isEnabled = false;
            m_upgradeButton.isEnabled = false;
        }
        else if (currentExp < nextExp)
        {
            m_levelUpButton.isEnabled = true;
            m_upgradeButton.isEnabled = false;
        }
        else
        {
            m_levelUpButton.isEnabled = false;
            m_upgradeButton.isEnabled = true;
        }

        // The rune button needs at least one socket, judged here from Info.SocketCount.
        m_runeButton.isEnabled = m_equipedItem.Info.SocketCount > 0;
    }

    /// <summary>
    /// Relies on the three tabs made in InitializeTab and on m_eventBadges having at least three
    /// entries. The rune tab shows its new icon only when new runes exist and the event badge at
    /// index 2 is inactive.
    /// </summary>
    private void UpdateNewMark()
    {
        m_tabContainer.tabbuttons[0].newIconVisible = Assets.Script.Engine.Engine.Instance.InventoryManager.HasNewArrivalPet();
        m_tabContainer.tabbuttons[1].newIconVisible = Assets.Script.Engine.Engine.Instance.InventoryManager.IsNewArrivalStackItem(Assets.Script.Common.StackItemType.PetUpgradeMaterial);
        bool resetEventON = m_eventBadges[2].active;
        m_tabContainer.tabbuttons[2].newIconVisible = ((resetEventON == false) && Assets.Script.Engine.Engine.Instance.InventoryManager.IsNewArrivalStackItem(Assets.Script.Common.StackItemType.Rune));
    }
};
