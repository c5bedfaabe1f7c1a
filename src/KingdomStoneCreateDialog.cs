/*
 * Runs a dialog that either creates a kingdom stone from a set of gear items or levels an existing
 * one with stackable materials. SetData picks the mode from whether the player already has a level
 * above zero for that stone. In create mode, clicks on the right-hand inventory list fill slots by
 * item type. Each slot change re-sums the items' stone experience and rebuilds the list without
 * the slotted items. In upgrade mode, owned-material renderers and a slider fill
 * m_selectedMaterialItems, whose experience sum drives the level preview and the m_isCanUpgrade
 * gate. On success, both paths write the confirmed level and experience into the engine's player
 * data, fire DataChange and mission hooks, then fade out and destroy the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServerLibrary.Packets;
using ServerLibrary.Packets.InfinityTower;
using ServerLibrary.Packets.KingdomStone;
using UnityEngine;
using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using Assets.Script.Common;

public class KingdomStoneCreateDialog : MonoBehaviour
{
    /// <summary>
    /// Number of slots Awake builds. Awake indexes m_createEquipSlots directly with it, so the
    /// inspector array needs at least this many entries or Awake throws IndexOutOfRangeException.
    /// </summary>
    private const int m_equipSlotCount = 5;

    #region 공통
    [Header("공통")]
	public UILabel m_titleLabel;
    public UILabel m_materialTitleLabel;
    public UILabel m_shopMiniButton0Label;
    public UILabel m_shopMiniButton1Label;
    public UIButton m_shopMiniButton0;
    public UIButton m_shopMiniButton1;
	public UIButton m_closeButton;
    public UIButton m_tipButton;
	public GameObject m_createRightContainer;
	public GameObject m_upgradeRightContainer;
	public GameObject m_createContainer;
	public GameObject m_upgradeContainer;

    #endregion 

    #region 킹덤스톤 정보
    [Header("킹덤스톤 정보")]
	public UITextureLoaderFromAssetBundle m_iconTexture;
    public UITextureLoaderFromAssetBundle m_kingdomstoneInfo;
    public UILabel m_kingdomStoneTitleLabel;
	public UILabel m_kingdomStoneInfoLabel;
    public UILabel m_expLabel;
    public UILabel m_kingdomStoneLevelLabel;
    public KingdomStoneGradeDialog m_kingdomStonrGradeDialogPrefeb;
    public UIButton m_levelInfoButton;
    public UIProgressBar m_expProgressBar;
    public UIProgressBar m_nextExpProgressBar;
    #endregion 

    #region 우측 보유한 제작 재료
    [Header("우측 보유한 제작 재료")]
	public UIWrapContentEx m_uiWrapContentExForCreate;
	public UILabel m_noHaveItem;
	public GameObject m_createNoHaveObject;
    #endregion 

    #region 좌측 선택한 제작 재료
    [Header("좌측 선택한 제작 재료")]
	public InventoryEquipSlot m_InventoryEquipSlotPrefeb;
	public UILabel m_gradeLabel;
    public UILabel m_onlyRegisterGradeLabel;
    public UILabel m_createConfirmButtonLabel;
    public UILabel m_setInfoTipLabel;
    public UIButton m_createConfirmButton;
    public EquipSlot[] m_createEquipSlots;
    #endregion

    #region 우측 보유한 승급 재료
    [Header("우측 보유한 승급 재료")]
    public MaterialItemRenderer m_ownedMaterialItemRendererPrefab;
    public UIScrollView m_uiScrollViewForOwnMaterial;
    public UIGrid m_uiGridForOwnMaterial;
    public UILabel m_noHaveUpgradeMaterail1Label;
    public UILabel m_noHoaveUpgradeMaterial2Label;
    public GameObject m_noHaveUpgradeMaterial;
    #endregion 

    #region 좌측 선택한 승급 재료
    [Header("좌측 선택한 승급 재료")]
    public MaterialItemRenderer m_selectedMaterialItemRendererPrefab;
    public UIScrollView m_uiScrollViewForSelectedMaterial;
    public UIGrid m_uiGridForSelectedMaterial;
    public UILabel m_changeConfirmButtonLabel;
    public UIButton m_changeConfirmButton;
    public UILabel m_noHaveUpgradeMaterialLabel;
    #endregion 

    /// <summary>
    /// Optional hook, null-checked before each call, fired after a successful creation or level-up.
    /// </summary>
    public Action OnMissionUpdate; 

    /// <summary>
    /// Upgrade-mode copy of the owned materials, rebuilt by GetAccessoryAndCloakItems; it stays
    /// null in create mode. After a level-up its counts are refreshed from the owned renderers
    /// before being pushed back to the inventory manager.
    /// </summary>
    private List<StackInventoryItem> stackInventoryData;
    private KingdomStoneTableInfo m_selectedKingdomStone;
    private KingdomStoneGradeDialog m_kingdomstoneGradeInfoDialog;
    /// <summary>
    /// True when no level entry for this stone is above zero; it picks which containers, shop
    /// captions and confirm flow are active.
    /// </summary>
    private bool m_isCreateNew;
    private KingdomStoneInfo m_kingdomStoneInfo;
    /// <summary>
    /// Item last clicked in the create-mode list; SetOblationSlot looks it up in the bag to place
    /// it.
    /// </summary>
    private ItemID m_selectedMaterialItem;
    /// <summary>
    /// Max stone level read from the formula table in SetData; it is -1 only until then.
    /// UpdateNextLevelData compares the previewed level against it.
    /// </summary>
    private int m_maxUpgradeLevel = -1;
    /// <summary>
    /// Recomputed by every UpdateNextLevelData. Once the preview reaches the max level, presses and
    /// clicks on owned materials are ignored, so no more experience can be queued.
    /// </summary>
    private bool m_isCanUpgrade = true;
    /// <summary>
    /// One renderer per owned material, in sorted order; looked up by stack table ID to step counts
    /// and set highlight state.
    /// </summary>
    private readonly List<MaterialItemRenderer> m_upgradeMaterialRenderers = new List<MaterialItemRenderer>();
    /// <summary>
    /// Materials queued for the level-up request, at most one entry per stack table ID. An entry
    /// can fall to count zero and stays in the list until its selected renderer is clicked.
    /// </summary>
    private readonly List<StackInventoryItem> m_selectedMaterialItems = new List<StackInventoryItem>();

    #region MonoBehaviour methods

    /// <summary>
    /// Runs when the dialog is instantiated, before SetData, which relies on every slot already
    /// having a renderer.
    /// </summary>
    private void Awake()
    {
        for (int i = 0; i < m_equipSlotCount; i++)
        {
            InitEquipSlot(i);
        }
		m_kingdomstoneInfo.SetTextureName("kingdom_00");
	}

	/// <summary>
	/// EquipSlot is a struct, so the writes below go through the array element itself; assigning
	/// through a local copy would leave the array's renderer null. The new slot sits at the
	/// inspector-placed marker's position and starts empty with its minus button hidden.
	/// </summary>
	private void InitEquipSlot(int index)
	{
		InventoryEquipSlot slot = Instantiate (m_InventoryEquipSlotPrefeb);
        slot.transform.parent = m_createContainer.transform;
		slot.transform.localScale = Vector3.one;
        slot.transform.localPosition = m_createEquipSlots[index].pos.transform.localPosition;
		slot.InventoryEquipedIndex = index;
		slot.EmptyData ();
        m_createEquipSlots[index].minus.SetActive(false); 
        m_createEquipSlots[index].renderer = slot;
	}

	// Use this for initialization
	private void Start ()
	{
        // Fixed captions are set once here. Mode-dependent captions, such as the second shop
        // button label, are set in SetData instead.
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DetailInfo);
        m_materialTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Material);
		m_gradeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Myth);
        m_onlyRegisterGradeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.OnlyRegisterGrade);
		m_createConfirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Create);
        m_changeConfirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Upgrade);
        m_shopMiniButton0Label.text = UIStringDatas.GetStringData(UIStringDatas.StringData.BuyDefenceItem);
        m_noHaveUpgradeMaterialLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.KingdomStoneNoHaveUpgradeMaterial); 
	}

	public void SetData(KingdomStoneTableInfo tableInfo)
	{
        // The max level, selected table info and current stone info are all set before the mode
        // branch, because the level preview and both material list builders read them.
        m_maxUpgradeLevel = FormulaTable.Get(FormulaDataTitle.Max_KingdomStone_Level).Value;
		m_isCreateNew = IsCreateNewKingdomstone (tableInfo.KingdomStoneID);
        m_selectedKingdomStone = tableInfo;
        m_kingdomStoneInfo = Engine.Instance.GetCurrentKingdomStoneInfo(tableInfo.KingdomStoneID);
		m_createContainer.gameObject.SetActive (m_isCreateNew);
		m_upgradeContainer.gameObject.SetActive (!m_isCreateNew);
		m_createRightContainer.SetActive (m_isCreateNew);
		m_upgradeRightContainer.SetActive (!m_isCreateNew);

        // Create mode refreshes from whatever slots are filled (none on a fresh dialog), which
        // also fills the inventory list. Upgrade mode lists owned materials and then previews the
        // current level with an empty selection, which leaves the upgrade button disabled.
        if (m_isCreateNew)
        {
            SetSelectedItemData();
            m_setInfoTipLabel.text = tableInfo.NeedSetName + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.NeedMythGradeSet);
            m_shopMiniButton0.gameObject.SetActive(true);
            m_shopMiniButton1Label.text = UIStringDatas.GetStringData(UIStringDatas.StringData.BuyWeaponItem);
		}
		else
		{
            GetAccessoryAndCloakItems();
            m_shopMiniButton0.gameObject.SetActive(false);
            m_shopMiniButton1Label.text = UIStringDatas.GetStringData(UIStringDatas.StringData.BuyAccessory);
            SetItemLevelData();
		}


		m_iconTexture.SetTextureName(tableInfo.IconURL);
        m_kingdomStoneTitleLabel.text = tableInfo.Name;
    }
	#endregion

	#region 킹덤스톤 제작

	//킹덤스톤 제작창/승급창 여부
	//활성화 되었던 킹덤스톤 여부
	bool IsCreateNewKingdomstone(int kingdomstoneId)
	{
		// Returns false as soon as any entry for this ID has a level above zero. No entry at all,
		// or only entries at level zero or below, means create mode.
		KingdomStoneLevelInfo[] levelInfoes = Engine.Instance.PlayerInfo.KingdomStoneLevelInfos;
		for (int i = 0; i < levelInfoes.Length; i++)
		{
			if (levelInfoes [i].KingdomStoneID != kingdomstoneId)
				continue;
			if (levelInfoes [i].Level.RawValue > 0)
				return false;
		}
		return true;
    }
    #region 참여할 재료 목록
    /// <summary>
    /// Central create-mode refresh, rerun after every slot change. Each filled slot shows its item
    /// with a ResetSlot callback and adds the stone experience from ItemLevelTable for the item's
    /// region, level and grade. For example, two slotted items worth 40 and 60 give 100, which
    /// UpdateNextLevelData previews as if fed to the stone. The list is then rebuilt so slotted
    /// items drop out, and create is enabled only when no slot is empty.
    /// </summary>
    private void SetSelectedItemData()
	{
        int totalKingdomStoneExp = 0;
		for (int i = 0; i < m_createEquipSlots.Length; i++)
		{
            if (m_createEquipSlots[i].equippedItem == null)
			    continue;

            m_createEquipSlots[i].renderer.SetData(m_createEquipSlots[i].equippedItem.Info,
                (int)m_createEquipSlots[i].equippedItem.Level, ResetSlot);
            m_createEquipSlots[i].minus.SetActive(true);
            ItemLevelKey key = new ItemLevelKey(m_createEquipSlots[i].equippedItem.Info.RegionID,
                                                m_createEquipSlots[i].equippedItem.Level, m_createEquipSlots[i].equippedItem.Info.Grade);
            ItemLevelInfo itemLevelInfo = ItemLevelTable.GetItemLevelInfo(key);
            totalKingdomStoneExp += itemLevelInfo.KingdomStoneExp;
		}

        UpdateNextLevelData(totalKingdomStoneExp);
        GetCreateMaterials(); 
        m_createConfirmButton.isEnabled = IsPossibleCreation();
	}

    /// <summary>
    /// Callback from a slot renderer with the index it reports. It clears that slot and reruns the
    /// full refresh, so the item returns to the list and the create button disables.
    /// </summary>
    public void ResetSlot(int itemIndex)
    {
        int index = itemIndex;
        m_createEquipSlots[index].equippedItem = null;
        m_createEquipSlots[index].renderer.EmptyData();
        m_createEquipSlots[index].minus.SetActive(false);
        SetSelectedItemData();
    }
    #endregion 
    #region 보유 재료 목록
    //[제작]보유한 물건 리스트
    public void SetInventoryData(List<InventoryItem> data)
	{
		// With an empty list the wrap content gets no new data. Its visible renderers are hidden
		// instead, and a tip naming the required set is shown.
		if (data.Count == 0) 
		{
            // 재료가 하나도 없을때. 
            ResetRenderer();
			m_createNoHaveObject.SetActive (true);
            m_noHaveUpgradeMaterial.SetActive(false); 
            m_noHaveItem.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NeedMythGradeSetTip , m_selectedKingdomStone.NeedSetName);
            return;
		}

		m_createNoHaveObject.SetActive (false);
        m_noHaveUpgradeMaterial.SetActive(false); 
		// The handler is assigned before SetDatas so that rows built from the new data are bound
		// to InventoryClick.
		m_uiWrapContentExForCreate.onInitializeItem = OnInitializeInventoryItem; 
		m_uiWrapContentExForCreate.SetDatas(data); 
	}

    // 보유한 아이템 정보만 비우는 처리. 
    private void ResetRenderer()
    {
        // Only deactivates the active renderers; the wrap content's stored data is left as it was.
        List<Transform> renderers = m_uiWrapContentExForCreate.GetActiveRenderers();
        if (renderers == null || renderers.Count <= 0)
            return;
        for (int i = 0; i < renderers.Count; i++)
        {
            renderers[i].gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Binds each wrap-content row to its InventoryItem; clicks come back through InventoryClick
	/// with the item's ID.
	/// </summary>
	protected virtual void OnInitializeInventoryItem(GameObject go, int wrapIndex, int realIndex, object data)
	{
		go.GetComponent<InventoryRenderer>().setData(data as InventoryItem, InventoryClick);
	}


    /// <summary>
    /// Candidates are gear items tied to this stone, excluding heir equipment, grade X, anything
    /// equipped and anything sharing an ItemTableID with a slotted item. This method is also passed
    /// as the refresh callback to shop dialogs so that purchases appear in the list.
    /// </summary>
    private void GetCreateMaterials()
    {
        List<InventoryItem> inventoryItems = new List<InventoryItem>();
        List<InventoryItem> inventoryGearItems = Engine.Instance.InventoryManager.ExtractItems(ItemCategory.Gear);
        for (int i = 0; i < inventoryGearItems.Count; i++)
		{
			if (inventoryGearItems [i].Info.KingdomStoneID != m_selectedKingdomStone.KingdomStoneID)
				continue;
			if (inventoryGearItems [i].Info.NativeCategory == ItemCategory.HeirEquip ||
			    inventoryGearItems[i].Info.Grade == GradeType.X ||
			    inventoryGearItems [i].IsEquip ||
			    IsSelectedItemForCreation(inventoryGearItems[i]))
				continue;
            
            inventoryItems.Add(inventoryGearItems[i]);
        }
        SetInventoryData(inventoryItems);
    }

	/// <summary>
	/// Matches by ItemTableID rather than item ID, so once one copy is slotted, other copies of the
	/// same table item are hidden too.
	/// </summary>
	private bool IsSelectedItemForCreation(InventoryItem item)
	{
		for (int i = 0; i < m_createEquipSlots.Length; i++)
		{
			if (m_createEquipSlots [i].equippedItem == null)
				continue;
			if (m_createEquipSlots [i].equippedItem.ItemTableID == item.ItemTableID)
				return true;
		}
		return false;
	}

    
	protected void InventoryClick(ItemID value)
    {
		m_selectedMaterialItem = value;
		SetOblationSlot ();
    }
    #endregion

    /// <summary>
    /// True only when every slot in the inspector array holds an item; an empty array yields true.
    /// </summary>
    private bool IsPossibleCreation()
	{
		for (int i = 0; i < m_createEquipSlots.Length; i++)
		{
			if (m_createEquipSlots [i].equippedItem == null)
				return false;
        }
        return true;
	}

	/// <summary>
	/// Placing an item into an occupied slot overwrites the earlier one, which then reappears in
	/// the list on refresh. The bounds check guards an inspector array shorter than the mapped
	/// index.
	/// </summary>
	private void SetOblationSlot()
	{
		InventoryManager manager = Engine.Instance.InventoryManager;
		InventoryItem selectedInventoryItem = manager.GetBagItem (m_selectedMaterialItem);
		int slotIndex = GetOblationSlotIndex (selectedInventoryItem.Info.Type);
		if (slotIndex >= m_createEquipSlots.Length)
			return;
		m_createEquipSlots [slotIndex].equippedItem = selectedInventoryItem;
		SetSelectedItemData ();
	}

	/// <summary>
	/// Helmet, armor, glove, boots and weapon map to slots 0 to 4; any other type also returns 0.
	/// </summary>
	private int GetOblationSlotIndex(ItemType itemType)
	{
		switch (itemType)
		{
			case ItemType.Helmet:
                return 0;
			case ItemType.Armor:
                return 1;
			case ItemType.Glove:
                return 2;
			case ItemType.Boots:
                return 3;
			case ItemType.Weapon:
                return 4;
			default:
			   return 0;
		}
	}
	#endregion

    #region 킹덤스톤 승급

    // 보유한 재료. 
	private void GetAccessoryAndCloakItems()
    {
        // The no-material message appears only when the inventory has no kingdom materials at all.
        // The filter below drops Mythology grade and higher as well as expired items, and can
        // leave the list empty without that message.
        StackInventoryItem[] inventoryGearItems = Engine.Instance.InventoryManager.ExtractStackItems(StackItemType.KingdomMaterial); 
        stackInventoryData = new List<StackInventoryItem>();
        if (inventoryGearItems.Length == 0)
        {
            // 강화할 수 있는 재료가 하나도 없을때. 
            m_noHaveUpgradeMaterial.SetActive(true);
            m_createNoHaveObject.SetActive(false);
            m_noHaveUpgradeMaterail1Label.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NotHaveKingdomStoneUpgradeMaterial1);
            m_noHoaveUpgradeMaterial2Label.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NotHaveKingdomStoneUpgradeMaterial2);
            return;
        }
        for (int i = 0; i < inventoryGearItems.Length; i++)
        {
            if (inventoryGearItems[i].Info.Grade < GradeType.Mythology && false == inventoryGearItems[i].IsExpired())
            {
                // Entries are new StackInventoryItem objects, so counts written into them after a
                // level-up reach the inventory only through RefreshStackItem.
                stackInventoryData.Add(new StackInventoryItem(inventoryGearItems[i].StackItemTableID, inventoryGearItems[i].Count, inventoryGearItems[i].RemainSec));
            }
        }
        // 정렬. 
        stackInventoryData.Sort(CompareGrade);
        SetInventoryData(stackInventoryData);
    }

    /// <summary>
    /// Sorts by grade in descending order, so higher grades come first. Equal grades return 0, and
    /// List.Sort is unstable, so their order among themselves is not kept.
    /// </summary>
    private int CompareGrade(StackInventoryItem x, StackInventoryItem y)
    { 
        if (x.Info.Grade > y.Info.Grade)
            return -1; 
        else if (x.Info.Grade < y.Info.Grade)
            return 1;
        else
            return 0;
    }

    /// <summary>
    /// Renderers are appended without clearing the grid or m_upgradeMaterialRenderers, so this
    /// expects a single call per dialog. Both no-material objects are hidden here even when the
    /// list is empty.
    /// </summary>
    void SetInventoryData(IList<StackInventoryItem> data_)
    {
        m_createNoHaveObject.SetActive(false);
        m_noHaveUpgradeMaterial.SetActive(false);

        for (int i = 0; i < data_.Count; i++)
        {
            MaterialItemRenderer own = Instantiate(m_ownedMaterialItemRendererPrefab) as MaterialItemRenderer;
            own.transform.parent = m_uiGridForOwnMaterial.transform;
            own.transform.localScale = new Vector3(0.81f, 0.81f, 1f);
            own.transform.localPosition = Vector3.zero;
            // A click steps the count through OnClickUpgradeMaterial, press-and-repeat selects and
            // steps, removal hands the count back, and the slider sets an absolute count.
            own.setData(data_[i], OnClickUpgradeMaterial, true, false);
            own.OnPressRepeatDelegate = OnPressOwnedMaterial;
            own.RemoveMaterialEvent = OnRemoveUpgadeMaterial;
            own.OnCountEventFromSlider = SetMaterialCountBySlider;
            m_upgradeMaterialRenderers.Add(own);
        }

        m_uiGridForOwnMaterial.Reposition();
        m_uiScrollViewForOwnMaterial.ResetPosition();
    }


    /// <summary>
    /// Linear search by stack table ID; returns null when no owned renderer matches.
    /// </summary>
    MaterialItemRenderer GetOwnedMaterialRenderer(StackItemTableID stackItemTableId_)
    {
        for (int i = 0; i < m_upgradeMaterialRenderers.Count; i++)
        {
            if (m_upgradeMaterialRenderers[i].m_stackTableID == stackItemTableId_)
                return m_upgradeMaterialRenderers[i];
        }
        return null;
    }
    /// <summary>
    /// 재료 높음 낮음 클릭 처리. 
    /// </summary>
    void OnClickUpgradeMaterial(StackItemTableID ownedMaterialID)
    {
        // Acts only after a press has selected some material and while the preview is below max
        // level. It steps the clicked renderer, which need not be the pressed one.
        if (m_selectedUpgradeMaterialItem == null)
            return;
        if (m_isCanUpgrade == false)
            return;

        MaterialItemRenderer renderer = GetOwnedMaterialRenderer(ownedMaterialID);
        renderer.DecreaseCountWithBase();
    }

    private void OnRemoveUpgadeMaterial(StackInventoryItem ownedMaterial)
    {
        // Gives the count back on the owned renderer that matches the removed material.
        MaterialItemRenderer renderer = GetOwnedMaterialRenderer(ownedMaterial.StackItemTableID);
        renderer.IncreaseCountWithBase();
    }

    /// <summary>
    /// Turns the slider's absolute value into a delta. With 3 queued, a slider value of 5 adds 2
    /// (capped at the owned count) and a value of 1 removes 2; an equal value does nothing. With
    /// nothing queued yet, the whole value is added.
    /// </summary>
    private void SetMaterialCountBySlider(StackInventoryItem selectedMaterial, int changedMaterialCount)
    {
        StackInventoryItem alreadyExistItem = null; 
        int changeCount;
        for (int i = 0; i < m_selectedMaterialItems.Count; i++)
        {
            if (m_selectedMaterialItems[i].StackItemTableID == selectedMaterial.StackItemTableID)
            {
                alreadyExistItem = m_selectedMaterialItems[i];
                break;
            }
        }

        if (alreadyExistItem == null || alreadyExistItem.Count < changedMaterialCount)
        {
            changeCount = alreadyExistItem == null ? changedMaterialCount : changedMaterialCount - alreadyExistItem.Count;
            AddUpgradeMaterial(selectedMaterial.StackItemTableID, changeCount, selectedMaterial.Count);
        }
        else if (alreadyExistItem.Count > changedMaterialCount)
        {
            RemoveUpgradeMaterial(selectedMaterial, (alreadyExistItem.Count - changedMaterialCount));
        }
    }

    /// <summary>
    /// Finds or creates the queued entry, starting new ones at 0, then clamps the new count to the
    /// range 0 to maxCount. For example, 4 queued plus 3 with 5 owned gives 5. The second search
    /// finds the same entry again to refresh its renderer.
    /// </summary>
    private void AddUpgradeMaterial(StackItemTableID materialId, int deltaCount, int maxCount)
    {
        AudioController.Play("UI_Effect_charge_count");
        // 이미 존재.
        StackInventoryItem alreadyExistItem = null;
        for (int i = 0; i < m_selectedMaterialItems.Count; i++)
        {
            if (m_selectedMaterialItems[i].StackItemTableID == materialId)
            {
                alreadyExistItem = m_selectedMaterialItems[i];
                break;
            }
        }
        // 추가. 
        if (alreadyExistItem == null)
        {
            alreadyExistItem = new StackInventoryItem(materialId, 0, 0);
            m_selectedMaterialItems.Add(alreadyExistItem);
        }
        alreadyExistItem.Count = Mathf.Clamp(alreadyExistItem.Count + deltaCount, 0, maxCount); 


        for (int j = 0; j < m_selectedMaterialItems.Count; j++)
        {
            if (m_selectedMaterialItems[j].StackItemTableID == materialId)
            {
                SetSelectedMaterials(m_selectedMaterialItems[j]);
                break;
            }
        }
    }

    /// <summary>
    /// Expects the entry to be queued already. The slider path guarantees this, since it reaches
    /// here only when a match was found. The count stops at zero, and a zero entry stays in the
    /// list and still enables the upgrade button.
    /// </summary>
    private void RemoveUpgradeMaterial(StackInventoryItem ownedMaterial, int deltaCount)
    {
        AudioController.Play("UI_Effect_charge_count");
        // ownedMaterial와 일치하는 아이템을 하나 삭제. 
        StackInventoryItem alreadyExistItem = null;
        for (int i = 0; i < m_selectedMaterialItems.Count; i++)
        {
            if (m_selectedMaterialItems[i].StackItemTableID == ownedMaterial.StackItemTableID)
            {
                alreadyExistItem = m_selectedMaterialItems[i];
                break;
            }
        }

        alreadyExistItem.Count = Mathf.Clamp(alreadyExistItem.Count - deltaCount, 0, ownedMaterial.Count);
        for (int i = 0; i < m_selectedMaterialItems.Count; i++)
        {
            if (m_selectedMaterialItems[i].StackItemTableID == ownedMaterial.StackItemTableID)
            {
                SetSelectedMaterials(m_selectedMaterialItems[i]);
                break;
            }
        }
    }


    /// <summary>
    /// If no selected renderer shows this material yet, the whole selected grid is rebuilt, which
    /// also refreshes the preview. Otherwise only that renderer's count changes before the preview
    /// refresh.
    /// </summary>
    private void SetSelectedMaterials(StackInventoryItem material)
    {
        MaterialItemRenderer renderer = GetSelectedUpgradeMaterialRenderer(material.StackItemTableID);
        if (renderer == null)
        {
            CreateSelectedMaterialRenderer();
            return;
        }
        renderer.SetBaseCount(material.Count);
        m_uiGridForSelectedMaterial.Reposition();

        SetItemLevelData();
    }

    /// <summary>
    /// Every child of the selected grid is expected to carry a MaterialItemRenderer.
    /// </summary>
    private MaterialItemRenderer GetSelectedUpgradeMaterialRenderer(StackItemTableID materialId)
    {
        List<Transform> renderers = m_uiGridForSelectedMaterial.GetChildList();
        for (int i = 0; i < renderers.Count; i++)
        {
            MaterialItemRenderer selected = renderers[i].GetComponent<MaterialItemRenderer>();
            if (selected.m_stackTableID == materialId)
            {
                return selected;
            }
        }
        return null;
    }

    /// <summary>
    /// Syncs the grid's children with m_selectedMaterialItems by index. Existing children are
    /// reused, missing ones instantiated and surplus ones destroyed from the end. For example, 3
    /// children and 2 entries rebind children 0 and 1 and destroy child 2. The grid is repositioned
    /// only when the child count changed.
    /// </summary>
    private void CreateSelectedMaterialRenderer()
    {
        bool isRepositionNeeded = false;
        List<Transform> renderers = m_uiGridForSelectedMaterial.GetChildList();
        for (int i = 0; i < m_selectedMaterialItems.Count; i++)
        {
            MaterialItemRenderer selected;
            if (renderers.Count <= i)
            {
                selected = Instantiate(m_selectedMaterialItemRendererPrefab) as MaterialItemRenderer;
                selected.transform.parent = m_uiGridForSelectedMaterial.transform;
                selected.transform.localPosition = Vector3.zero;
                selected.transform.localScale = Vector3.one;
                isRepositionNeeded = true;
            }
            else
            {
                selected = m_uiGridForSelectedMaterial.GetChild(i).GetComponent<MaterialItemRenderer>();
            }
            selected.setData(m_selectedMaterialItems[i], OnClickSelectedMaterial, true, false);
            selected.m_minusSprite.SetActive(true);
        }

        for (int i = renderers.Count - 1; i >= m_selectedMaterialItems.Count; i--)
        {
            Destroy(m_uiGridForSelectedMaterial.GetChild(i).gameObject);
            isRepositionNeeded = true;
        }

        if (isRepositionNeeded)
        {
            m_uiGridForSelectedMaterial.Reposition();
            m_uiScrollViewForSelectedMaterial.ResetPosition();
        }

        // The empty-selection label is shown exactly when nothing is queued.
        m_noHaveUpgradeMaterialLabel.gameObject.SetActive(m_selectedMaterialItems.Count == 0);
        SetItemLevelData();
    }

    /// <summary>
    /// 선택된 재료 클릭. 
    /// </summary>
    private void OnClickSelectedMaterial(StackItemTableID materialId)
    {
        // Clicking a queued material drops it entirely. It clears the pressed selection, so
        // OnClickUpgradeMaterial is ignored until the next press. It also removes the entry,
        // resets the owned count, rebuilds the grid and removes the highlight from every owned
        // renderer.
        AudioController.Play("UI_Effect_charge_count");
        m_selectedUpgradeMaterialItem = null;
        RemoveAllSelectedMaterial(materialId);
        CreateSelectedMaterialRenderer();

        ResetOwnedMaterialRendererState(); 
    }

    private void ResetOwnedMaterialRendererState()
    {
        for (int i = 0; i < m_upgradeMaterialRenderers.Count; i++)
            m_upgradeMaterialRenderers[i].SetSelected(false, true);
    }

    private void RemoveAllSelectedMaterial(StackItemTableID materialId)
    {
        // Removes only the first match; AddUpgradeMaterial keeps a single entry per ID.
        for (int i = 0; i < m_selectedMaterialItems.Count; i++)
        {
            if (m_selectedMaterialItems[i].StackItemTableID == materialId)
            {
                m_selectedMaterialItems.RemoveAt(i);
                break;
            }
        }

        MaterialItemRenderer renderer = GetOwnedMaterialRenderer(materialId);
        if (renderer != null)
            renderer.ResetCount();
    }


    /// <summary>
    /// Owned material last pressed. It is null until the first press and again after a queued
    /// material is clicked, and OnClickUpgradeMaterial requires it to be set.
    /// </summary>
    StackInventoryItem m_selectedUpgradeMaterialItem;
    protected void OnPressOwnedMaterial(StackInventoryItem item)
    {
        // Each press steps the pressed renderer's count. Highlight and max count are recomputed
        // only when the pressed material differs from the current selection, so repeated presses
        // on the same one skip that work.
        if (m_isCanUpgrade == false)
            return;

        MaterialItemRenderer ownedMaterialItemRenderer = GetOwnedMaterialRenderer(item.StackItemTableID);
        if (ownedMaterialItemRenderer != null)
        {
            ownedMaterialItemRenderer.DecreaseCountWithBase();
        }

        if (m_selectedUpgradeMaterialItem == null || m_selectedUpgradeMaterialItem.StackItemTableID != item.StackItemTableID)
        {
            SetSelectedUpgradeMaterialRenderer(item);
        }
        m_selectedUpgradeMaterialItem = item;
    }

    private void SetSelectedUpgradeMaterialRenderer(StackInventoryItem item)
    {
        for (int i = 0; i < m_upgradeMaterialRenderers.Count; i++)
        {
            // Only the matching renderer is highlighted, and only while upgrading is possible. Its
            // max usable count is set before the slider is positioned against it.
            m_upgradeMaterialRenderers[i].SetSelected((m_upgradeMaterialRenderers[i].m_stackTableID == item.StackItemTableID) && m_isCanUpgrade, true);
            if ((m_upgradeMaterialRenderers[i].m_stackTableID == item.StackItemTableID) && m_isCanUpgrade)
            {
                m_upgradeMaterialRenderers[i].m_canUseMaxCount = GetMaxCountBySelectedMaterial(item);
                m_upgradeMaterialRenderers[i].SetSliderValuePos();
            }
        }
    }

    /// <summary>
    /// 가진 숫자보다 최대값이 높으면 안되고 최대값을 넘어서는 숫자를 입력하지 못하도록. 
    /// </summary>
    private int GetMaxCountBySelectedMaterial(StackInventoryItem item)
    {
        // Computes the remaining experience divided by one unit's experience, rounded up and
        // capped at the owned count. For example, 1000 needed to reach the table's end, minus 300
        // from other queued materials, leaves 700. At 200 per unit, 700 % 200 = 100, so the result
        // is 3 + 1 = 4, or the owned count if that is smaller. Rounding up lets the last unit
        // overshoot.
        int countMax = -1;

        //최대레벨을 포함한 강화까지 필요한 총 경험치. 
        int totalNextExp = GetNeedTotalExp();
        // 현재 세팅한 선택된 재료의 총 경험치 합. 
        int addedSum = 0;
        for (int i = 0; i < m_selectedMaterialItems.Count; i++)
        {
            if (m_selectedMaterialItems[i].StackItemTableID == item.StackItemTableID)
                continue;

            addedSum += m_selectedMaterialItems[i].Info.KingdomStoneExp * m_selectedMaterialItems[i].Count;
        }
        int totalRemainExp = totalNextExp - addedSum;

        bool isCountUp = (totalRemainExp % item.Info.KingdomStoneExp) > 0;
        countMax = isCountUp ? (totalRemainExp / item.Info.KingdomStoneExp) + 1 : totalRemainExp / item.Info.KingdomStoneExp;
        if (item.Count < countMax)
            countMax = item.Count;
        return countMax;
    }

    /// <summary>
    /// Experience needed from the current state to the end of NextExps: the rest of the current
    /// level plus every later entry. For example, with NextExps [100, 200, 300], level 1 and 50
    /// experience give 150 + 300 = 450. Both the first term and the total are floored at zero.
    /// </summary>
    private int GetNeedTotalExp()
    {
        KingdomStoneTableInfo kingdomStoneTableInfo = KingdomStoneTable.GetInfo(m_selectedKingdomStone.KingdomStoneID);
        int currentExp = m_kingdomStoneInfo.ItemExp.RawValue;
        int currentLevel = (int)m_kingdomStoneInfo.ItemLevel.RawValue;
        int totalExp = Mathf.Max(0, kingdomStoneTableInfo.NextExps[currentLevel] - currentExp);
        for (int i = currentLevel + 1; i < kingdomStoneTableInfo.NextExps.Length; i++)
        {
            totalExp += kingdomStoneTableInfo.NextExps[i];
        }
        return Mathf.Max(0, totalExp);
    }
    #endregion 

    #region 킹덤스톤 아이템 레벨 정보들. 
    /// <summary>
    /// 선택된 승급 재료 합을 구한 레벨 정보. 
    /// </summary>
    private void SetItemLevelData()
    {
        // 선택된 재료의 총 경험치 합. 
        int materialSum = 0;
        // Sums experience times count; for example, 3 units at 200 and 1 at 50 give 650. The
        // upgrade button is enabled whenever any entry exists, even one with count zero.
        if (m_selectedMaterialItems != null)
        {
            for (int i = 0; i < m_selectedMaterialItems.Count; i++)
            {
                int materialExp = m_selectedMaterialItems[i].Info.KingdomStoneExp * m_selectedMaterialItems[i].Count;
                materialSum += materialExp;
            }
        }
        UpdateNextLevelData(materialSum);

        if (m_selectedMaterialItems != null)
            m_changeConfirmButton.isEnabled = m_selectedMaterialItems.Count > 0;
	}

    /// <summary>
    /// Previews the effect of adding materialSum without changing any state. It walks NextExps from
    /// the current level, subtracting each requirement the total covers, and stops at a -1 entry or
    /// the first unmet one. For example, level 0 with 50 experience, NextExps [100, 200, -1] and a
    /// sum of 300 gives 350, then level 1 with 250, then level 2 with 50, then the walk stops at
    /// -1. An Invalid level counts as 0.
    /// </summary>
    private void UpdateNextLevelData(int materialSum)
    {
        int currentExp = m_kingdomStoneInfo.ItemExp.RawValue;
        KingdomStoneTableInfo kingdomStoneTableInfo = KingdomStoneTable.GetInfo(m_selectedKingdomStone.KingdomStoneID);
        long currentLevel = (m_kingdomStoneInfo.ItemLevel == ItemLevel.Invalid) ? 0 : m_kingdomStoneInfo.ItemLevel.RawValue;

        //계산식. 
        int getExp = currentExp + materialSum; // 얻은 경험치. 
        long resultLevel = currentLevel; // 결과 레벨. 
        int startIndex = (int)currentLevel; // 레벨 시작 비교 위치.

        #region 현재 레벨 프로그래스바 정보. 
        // The current bar shows the current experience as a share of this level's requirement, or
        // full at max. The loop zeroes it once a level is gained, leaving only the next bar to
        // show progress.
        m_expProgressBar.value = resultLevel < m_maxUpgradeLevel ? ((float)currentExp / (float)kingdomStoneTableInfo.NextExps[startIndex]) : 1.0f;
        #endregion 

        for (int i = startIndex; i < kingdomStoneTableInfo.NextExps.Length; i++)
        {
            if (kingdomStoneTableInfo.NextExps[i] == -1)
                break;
            if (getExp >= kingdomStoneTableInfo.NextExps[i])
            {
                resultLevel++;
                getExp -= kingdomStoneTableInfo.NextExps[i];
                m_expProgressBar.value = 0f;
            }
            else
                break;
        }

        // 현재 레벨 업그레이드 가능 여부. 
        m_isCanUpgrade = resultLevel < m_maxUpgradeLevel;

        #region nextLevel 정보 처리
        // 다음 레블 아이템 경험치 양.
        int nextNeedExp = m_isCanUpgrade ? kingdomStoneTableInfo.NextExps[resultLevel] : getExp;
        // At max level the divisor is the leftover itself, so the ratio is 1 while the label reads
        // MAX.
        float nextExpProgressBar = (float)getExp / (float)(nextNeedExp);
        // Subtracting 0.005 keeps the "00.00" rounding from overstating progress. A ratio of
        // 0.99999 gives 99.999, which would print 100.00, while 99.994 prints 99.99. A negative
        // result from tiny ratios is clamped to 0.
        double perfectCalc = nextExpProgressBar * 100f - 0.005; 
        if (perfectCalc < 0)
            perfectCalc = 0.0;
        m_expLabel.text = m_isCanUpgrade ? perfectCalc.ToString("00.00") + "%" : "MAX";
        m_nextExpProgressBar.value = m_isCanUpgrade ? nextExpProgressBar : 1.0f;

        string levelDesc = resultLevel > 0 ? " : Lv." + resultLevel : string.Empty;
        m_kingdomStoneLevelLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.KingdomstoneLevel) + levelDesc;
        // The option is looked up for at least level 1, so a level-0 preview shows the level-1
        // option text.
        ItemLevel itemLevelBeforeMaxUpgrade = resultLevel > 0 ? new ItemLevel((sbyte)resultLevel) : new ItemLevel(1);
        OptionTableInfo optionInfo = OptionTable.GetInfo(kingdomStoneTableInfo.GetOption(itemLevelBeforeMaxUpgrade));
        m_kingdomStoneInfoLabel.text = optionInfo.GetDesc(1) + " : " + optionInfo.GetValue(1, false);
        #endregion

        // At max, the current bar is still 1 only when no level was gained in this preview; in
        // that case the next bar is cleared so that only one bar is filled.
        if (m_isCanUpgrade == false)
        {
            m_kingdomStoneLevelLabel.text += " (MAX)";
            if (m_expProgressBar.value > 0)
                m_nextExpProgressBar.value = 0; 
        }
    }
	#endregion 

    /// <summary>
    /// Dispatches by the clicked GameObject. The first shop button passes GetCreateMaterials so
    /// that purchases refresh the create list.
    /// </summary>
    public void OnButtonClick(GameObject target)
    {
        if (target == m_createConfirmButton.gameObject)
        {
            OnCreateKingdomStone();
        }
        else if (target == m_changeConfirmButton.gameObject)
        {
            SendRequestLevelUp();
        }
        else if (target == m_levelInfoButton.gameObject)
        {
            CreateKingdomStoneLevelInfoDialog(m_selectedKingdomStone);
        }
        else if (target == m_closeButton.gameObject)
        {
            FadeOutEffect();
        }
        else if (target == m_shopMiniButton0.gameObject)
        {
            Engine.Instance.UIContainer.CreateShopMiniDialog(LinkShopInfo.ShopLinkType.ItemGrade_Armor, UIStringDatas.GetStringData(UIStringDatas.StringData.BuyDefenceItem), GetCreateMaterials);
        }
        else if (target == m_shopMiniButton1.gameObject)
        {
            GoShopMiniDialog();
        }
        else if (target == m_tipButton.gameObject)
        {
            Engine.Instance.UIContainer.CreateKingdomStoneGuidePopupDialog(); 
        }

    }

    void GoShopMiniDialog()
    {
        // Only create mode passes a refresh callback; in upgrade mode the owned list is not
        // rebuilt after a purchase.
        if (m_isCreateNew)
        {
            // 무기
            Engine.Instance.UIContainer.CreateShopMiniDialog(LinkShopInfo.ShopLinkType.ItemGrade_Weapon, UIStringDatas.GetStringData(UIStringDatas.StringData.BuyWeaponItem), GetCreateMaterials);
        }
        else
        {
            // 악세사리
            Engine.Instance.UIContainer.CreateShopMiniDialog(LinkShopInfo.ShopLinkType.Kingdomstone, UIStringDatas.GetStringData(UIStringDatas.StringData.BuyAccessory));
        } 
    }

    private void CreateKingdomStoneLevelInfoDialog(KingdomStoneTableInfo info)
    {
        // Created once and parented under this dialog, so later clicks reuse it and it is
        // destroyed together with this dialog.
        if (m_kingdomstoneGradeInfoDialog == null)
        {
            m_kingdomstoneGradeInfoDialog = Instantiate(m_kingdomStonrGradeDialogPrefeb) as KingdomStoneGradeDialog; 
            m_kingdomstoneGradeInfoDialog.transform.parent = this.transform; 
            m_kingdomstoneGradeInfoDialog.transform.localScale = Vector3.one; 
            m_kingdomstoneGradeInfoDialog.transform.localPosition = Vector3.zero;
        }        
        m_kingdomstoneGradeInfoDialog.SetData(info); 
    }

    #region Hook

    /// <summary>
    /// Called without a null check in both success handlers, so the owner must assign it before a
    /// response arrives.
    /// </summary>
    public Action DataChange;

    private void SendRequestLevelUp()
    {
        // Every queued entry is sent, including zero-count ones. The response arrives through
        // RecieveConfirmLevelUp in a coroutine running on this dialog.
        KingdomStoneLevelupRequestPacket packet = new KingdomStoneLevelupRequestPacket();

        List<StackInventoryItem> useMaterialItems = new List<StackInventoryItem>();
        for (int i = 0; i < m_selectedMaterialItems.Count; i++)
        {
            useMaterialItems.Add(m_selectedMaterialItems[i]);
        }

        packet.KingdomStoneID = m_selectedKingdomStone.KingdomStoneID;
        packet.Materials = useMaterialItems.ToArray();

        PacketBoomerangForGameServer<KingdomStoneLevelupRequestPacket, KingdomStoneLevelupConfirmPacket> packetBoomerang =
            new PacketBoomerangForGameServer<KingdomStoneLevelupRequestPacket, KingdomStoneLevelupConfirmPacket>(packet);
        StartCoroutine(packetBoomerang.Go(this, RecieveConfirmLevelUp,true));
    }


    private void RecieveConfirmLevelUp(KingdomStoneLevelupConfirmPacket packet)
    {
        // On failure nothing happens; the dialog stays open with its selection intact.
        if (packet.IsSuccess)
        {
            // Owned renderers' counts are read back into stackInventoryData so RefreshStackItem
            // below receives the post-level-up counts. Entries without a renderer keep their old
            // count.
            for (int i = 0; i < stackInventoryData.Count; i++)
            {
                MaterialItemRenderer renderer = GetOwnedMaterialRenderer(stackInventoryData[i].StackItemTableID);
                if (renderer != null)
                {
                    int afterCount = renderer.GetStackItemCount;
                    stackInventoryData[i].Count = afterCount;
                }
            }

            KingdomStoneInfo before = Engine.Instance.GetCurrentKingdomStoneInfo(m_selectedKingdomStone.KingdomStoneID);
            // The before value must be read before the shared info is overwritten; the before and
            // after values both go to the success dialog.
            float beforeDotExp = KingdomStoneTable.GetItemLevelDotExp(before);
            before.ItemLevel = packet.ItemLevel;
            before.ItemExp = packet.ItemExp;
            float afterDotExp = KingdomStoneTable.GetItemLevelDotExp(before);

            KingdomStoneLevelInfo[] levelInfo = Engine.Instance.PlayerInfo.KingdomStoneLevelInfos;
            List<KingdomStoneLevelInfo> newLevelInfo = new List<KingdomStoneLevelInfo>();
            // contain
            bool isContaint = false;
            // The entry for this stone gets the new level; if none exists, one is appended. A new
            // array then replaces the player's level infos.
            for (int i = 0; i < levelInfo.Length; i++)
            {
                if (levelInfo[i].KingdomStoneID == m_selectedKingdomStone.KingdomStoneID)
                {
                    levelInfo[i].Level = packet.ItemLevel;
                    newLevelInfo.Add(levelInfo[i]);
                    isContaint = true;
                }
                else
                {
                    newLevelInfo.Add(levelInfo[i]);
                }
            }

            if (isContaint == false)
            {
                KingdomStoneLevelInfo newInfo = new KingdomStoneLevelInfo();
                newInfo.KingdomStoneID = m_selectedKingdomStone.KingdomStoneID;
                newInfo.Level = packet.ItemLevel;
                newLevelInfo.Add(newInfo);
            }

            // The level infos are replaced first, because the option manager refresh below reads
            // them.
            Engine.Instance.PlayerInfo.KingdomStoneLevelInfos = newLevelInfo.ToArray();
            Engine.Instance.InventoryManager.RefreshStackItem(stackInventoryData.ToArray());
            Engine.Instance.Player.KingdomStoneOptionManager.Refresh(Engine.Instance.PlayerInfo.KingdomStoneLevelInfos);

            DataChange();

            KingdomStoneTableInfo info = KingdomStoneTable.GetInfo(m_selectedKingdomStone.KingdomStoneID);
            Engine.Instance.UIContainer.CreateGrownSuccessDialog(info, (int)packet.ItemLevel.RawValue, afterDotExp, beforeDotExp);

            // 미션 업데이트.
            if (OnMissionUpdate != null)
                OnMissionUpdate();

            // Fading out ends in Dispose, which removes the dialog after success.
            FadeOutEffect();
        }
    }


    private void OnCreateKingdomStone()
    {
        // Gathers every slotted item for a confirmation popup; the conversion request is sent only
        // when the popup calls back. The helper returns null if a slot is empty, but the create
        // button is enabled only when every slot is filled.
        InventoryItem[] str = GetRequestConversionInventoryItems();

        Engine.Instance.UIContainer.CreateKingdomeStoneCreatePopupDialog(str, m_selectedKingdomStone.Name, RequestConversionKingdomStone);
    }

    private void RequestConversionKingdomStone()
    {
        KingdomStoneConversionRequestPacket reqPacket = new KingdomStoneConversionRequestPacket(m_selectedKingdomStone.KingdomStoneID);
        // The request carries the stone ID and the item ID of every slot.
        reqPacket.ItemIDs = GetRequestConversionItemIds();

        PacketBoomerangForGameServer<KingdomStoneConversionRequestPacket, KingdomStoneConversionConfirmPacket> packetBoom =
            new PacketBoomerangForGameServer<KingdomStoneConversionRequestPacket, KingdomStoneConversionConfirmPacket>(reqPacket);
        StartCoroutine(packetBoom.Go(this, RecieveConversionKingdomStone,true));
    }

    private void RecieveConversionKingdomStone(KingdomStoneConversionConfirmPacket packet)
    {
        if (packet.IsSuccess)
        {
            // Unlike the level-up path, a new level entry is always appended here, without
            // searching for an existing one.
            KingdomStoneInfo before = Engine.Instance.GetCurrentKingdomStoneInfo(m_selectedKingdomStone.KingdomStoneID);
            before.ItemLevel = packet.ItemLevel;
            before.ItemExp = packet.ItemExp;

            KingdomStoneLevelInfo[] levelInfo = Engine.Instance.PlayerInfo.KingdomStoneLevelInfos;
            List<KingdomStoneLevelInfo> newLevelInfo = new List<KingdomStoneLevelInfo>();

            for (int i = 0; i < levelInfo.Length; i++)
            {
                newLevelInfo.Add(levelInfo[i]);
            }

            KingdomStoneLevelInfo newInfo = new KingdomStoneLevelInfo();
            newInfo.KingdomStoneID = m_selectedKingdomStone.KingdomStoneID;
            newInfo.Level = packet.ItemLevel;
            newLevelInfo.Add(newInfo);
            KingdomStoneLevelInfo[] newInfoToArray = newLevelInfo.ToArray();
            Engine.Instance.PlayerInfo.KingdomStoneLevelInfos = newInfoToArray;
            Engine.Instance.Player.KingdomStoneOptionManager.Refresh(newInfoToArray);

            // 미션 업데이트.
            MissionTable.MissionsUpdated();

            DataChange();
            // 재료 인벤토리에서 지우기. 
            RemoveConversionInventoryItems();

            KingdomStoneTableInfo info = KingdomStoneTable.GetInfo(m_selectedKingdomStone.KingdomStoneID);
            Engine.Instance.UIContainer.CreateGrownSuccessDialog(info, (int)packet.ItemLevel.RawValue);

            // 미션 업데이트.
            if (OnMissionUpdate != null)
                OnMissionUpdate();

            FadeOutEffect();
        }
    }

    /// <summary>
    /// All or nothing: one empty slot makes the result null rather than a partial list.
    /// </summary>
    private ItemID[] GetRequestConversionItemIds()
    {
        List<ItemID> ids = new List<ItemID>();
        for (int i = 0; i < m_createEquipSlots.Length; i++)
        {
            if (m_createEquipSlots[i].equippedItem == null)
                return null;
            ids.Add(m_createEquipSlots[i].equippedItem.ID);
        }
        return ids.ToArray();
    }

    private InventoryItem[] GetRequestConversionInventoryItems()
    {
        List<InventoryItem> inventoryItems = new List<InventoryItem>();
        for (int i = 0; i < m_createEquipSlots.Length; i++)
        {
            if (m_createEquipSlots[i].equippedItem == null)
                return null;
            inventoryItems.Add(m_createEquipSlots[i].equippedItem);
        }
        return inventoryItems.ToArray();
    }

    /// <summary>
    /// Stops at the first empty slot; after a confirmed conversion every slot is filled.
    /// </summary>
    private void RemoveConversionInventoryItems()
    {
        for (int i = 0; i < m_createEquipSlots.Length; i++)
        {
            if (m_createEquipSlots[i].equippedItem == null)
                return;
            Engine.Instance.InventoryManager.RemoveItem(m_createEquipSlots[i].equippedItem.ID);
        }
    }

    private void FadeOutEffect()
    {
        // A 0.05 second fade to zero alpha. When it ends, Dispose is called by its string name
        // through eventReceiver, so renaming Dispose breaks the teardown.
        TweenAlpha tween = TweenAlpha.Begin(gameObject, 0.05f, 0.0f);
        tween.eventReceiver = gameObject;
        tween.callWhenFinished = "Dispose";
        tween.method = UITweener.Method.EaseOut;
    }

    private void Dispose()
    {
        Destroy(gameObject);
    }
    #endregion

    /// <summary>
    /// pos and minus are serialized fields set in the inspector. renderer and equippedItem are
    /// auto-properties, which Unity does not serialize, so they exist only at runtime and are set
    /// by InitEquipSlot and by inventory clicks.
    /// </summary>
    [Serializable]
    public struct EquipSlot
    {
		public GameObject pos;
        public GameObject minus;
		public InventoryEquipSlot renderer { get; set;}
		public InventoryItem equippedItem  { get; set;} 
    }

}
