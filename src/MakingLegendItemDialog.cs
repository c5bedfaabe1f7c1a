/*
 * A Unity UI dialog where the player picks an eligible inventory item, chooses a produce recipe
 * and a set of optional stats, and then sends a produce request to the game server. SetData opens
 * the dialog in one of two modes and SetItemList fills the wrap-content list. A click on an entry
 * runs through OnInventoryItemClick and SetMaterials: legend mode opens the attribute popup to
 * pick a recipe, while heaven mode goes straight to the option popup. The selection is shared
 * across these steps in m_selectedInventoryItem, m_selectedGroupInfo, m_selectedItemProducedInfo
 * and m_selectedOptions, and SetEmptyMaterialData resets the detail panel. The making buttons open
 * a confirmation popup whose callback calls RequestMakingPacket; a successful reply updates the
 * inventory, chains the result dialogs, closes the popups and requests a mission status refresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ServerLibrary.Packets;
using Assets.Script.Engine;
using Assets.Script.Common;

using Assets.Script.Common;

public class MakingLegendItemDialog : MonoBehaviour 
{
	// ============================ ENUMS             ============================
	public enum MakingType
	{
		/// <summary>
		/// MAKING_LEGEND lists SS-or-higher items of level 10 and up and picks a recipe through the
		/// attribute popup; MAKING_HEAVEN lists SSS_3 and X grade items of level 20 and up and
		/// always uses the group's first recipe.
		/// </summary>
		MAKING_LEGEND,
		MAKING_HEAVEN,
	}

	// ============================ UPROPERTIES       ============================
	public MakingType m_makingType;
	[Header("장비 선택")]
	public InventoryRenderer	    m_invnentoryRendererPrefab;
	public UIScrollView				m_uiScrollView;
	public UIWrapContentEx			m_wrapContent;
	public UILabel					m_possibleItemListLabel;
	public UILabel					m_selectPossibleItemLabel;
	public UILabel				    m_emptyLabel1;
	public UILabel				    m_emptyLabel2;

	[Header("속성 선택")]
	public GameObject				m_attributeChoicePopup;
	/// <summary>
	/// Instantiated once by CreateInventoryRenderer under m_inventoryRendererPos to show the
	/// selected seed item; the instance is then reused.
	/// </summary>
	public InventoryRenderer		m_inventoryRendererPrefab;
	/// <summary>
	/// Instantiated into m_attributeUiGrid on demand, one renderer per recipe slot index of the
	/// selected group.
	/// </summary>
	public MakingAttributeRenderer	m_makingAttributeRendererPrefab;
	public Transform				m_inventoryRendererPos;
	public UIScrollView				m_attributeUiScrollView;
	public UIGrid					m_attributeUiGrid;
	public UIButton					m_attributeCloseButton;
	public UILabel					m_attributeOptionTitle;

	[Header("옵션 선택")]
	public GameObject				m_optionListPopup;
	/// <summary>
	/// Instantiated into m_optionUiGrid on demand, one renderer per entry of the selected recipe's
	/// DynamicValues.
	/// </summary>
	public MakingLegendItemsOptionPenderer	m_optionRendererPrefab;
	public UIScrollView				m_optionUiScrollView;
	public UIGrid					m_optionUiGrid;
	public UIButton					m_optionCloseButton;
	public UIButton					m_changeOptionButton;
	public UILabel					m_changeOptionButtonLabel;
	public UILabel					m_selectOptionTitleLabel;
	public UILabel					m_selectOptionTipLabel;

	[Header("공통")]
	public MakingLegendItemMaterialRenderer m_materialRendererPrefab;
	/// <summary>
	/// Awake creates one material renderer per transform here, so this array's length is the number
	/// of material slots; SetNeedMaterials fills renderer i with material i, so a recipe is
	/// expected to have no more StackMaterials than this.
	/// </summary>
	public Transform[]				m_materialRendererPos;
	public UILabel					m_itemTitleLabel;
	public UILabel					m_itemDescLabel;
	public UILabel				    m_emptyDescLabel;
	public UILabel					m_itemValueLabel;
	public UILabel					m_itemOptionsLabel;
	public GameObject				m_itemTitleArrowObject;
	public UISprite					m_itemAttributeLightSprite;
	public UITextureLoaderFromAssetBundle		m_itemAttributeIcon;
	public UISprite					m_attributeFrameSprite;
	public UIButton					m_makingFreeButton;
	public UILabel					m_makingFreeButtonLabel;
	public UIButton					m_makingButton;
	public UISprite					m_makingTypeIcon;
	public UILabel					m_makingPrice;
	public UILabel					m_makingButtonLabel;
	public UILabel					m_legendLevelLabel;

	// ============================ FIELDS            ============================
	private InventoryItem			m_selectedInventoryItem;
	/// <summary>
	/// Recipe group of the seed; while it is non-null, RefreshData also redraws the materials.
	/// </summary>
	private ItemProducedGroupTableInfo	m_selectedGroupInfo;
	/// <summary>
	/// Concrete recipe in use. Null means nothing is chosen, which blanks the materials and
	/// disables both making buttons.
	/// </summary>
	private ItemProducedInfo		m_selectedItemProducedInfo;

	private InventoryRenderer		m_inventoryRenderer;

	/// <summary>
	/// Pooled renderers: the attribute, option and material renderers are reused by index and are
	/// never destroyed by this class.
	/// </summary>
	private List<MakingAttributeRenderer>			m_attrubuteRenderers = new List<MakingAttributeRenderer>();
	private List<MakingLegendItemsOptionPenderer>	m_optionRenderers = new List<MakingLegendItemsOptionPenderer>();
	private List<MakingLegendItemMaterialRenderer>	m_materialRenderers = new List<MakingLegendItemMaterialRenderer>();
	/// <summary>
	/// Option IDs (values taken from DynamicValues) the player has toggled on, in click order and
	/// without duplicates; OnSelectOption caps the count at SelectDynamicOptionCount.
	/// </summary>
	private List<int>								m_selectedOptions = new List<int>();

	/// <summary>
	/// Holds the produced item between the server reply and the reward dialog callback that
	/// displays it.
	/// </summary>
	private InventoryItem							_tmpInventoryItem;

	// ============================ MB CALLBACKS      ============================
	private void OnEnable()
	{
		// The subscription exists only while the dialog is enabled, so equip changes rebuild the
		// list (equipped items are filtered out); OnDisable removes the same delegate.
		Engine.Instance.BetterEquipedItemManager.AddOrRemoveEquipEvent(SetItemList, true);
	}

	private void OnDisable()
	{
		Engine.Instance.BetterEquipedItemManager.AddOrRemoveEquipEvent(SetItemList, false);
	}

	private void Awake()
	{
		// Material slots are built once per instance, before SetData can call SetEmptyMaterialData
		// on them.
		CreateMaterialRenderers();
	}
	// ============================ METHODS           ============================
	public void SetData(MakingType type = MakingType.MAKING_LEGEND)
	{
		m_makingType = type;
		// Both popups are hidden before the reset so that a reopened dialog starts with no recipe
		// or option choice showing.
		m_attributeChoicePopup.SetActive(false);
		m_optionListPopup.SetActive(false);
		SetStringData(m_makingType);
		SetEmptyMaterialData();
		SetItemList();
	}

	public void SetStringData(MakingType type)
	{
		// Both modes share most strings; they differ only in the empty-list and empty-description
		// texts and in whether the attribute frame is shown, since heaven mode never offers an
		// attribute choice.
		if (type == MakingType.MAKING_LEGEND)
		{
			m_possibleItemListLabel.text		= UIStringDatas.GetStringData(UIStringDatas.StringData.MakingLegendItemPossibleItems);
			m_makingButtonLabel.text			= UIStringDatas.GetStringData(UIStringDatas.StringData.MakingTitle);
			m_makingFreeButtonLabel.text		= UIStringDatas.GetStringData(UIStringDatas.StringData.MakingTitle);
			m_attributeOptionTitle.text			= UIStringDatas.GetStringData(UIStringDatas.StringData.MakingAttributeOptionTitle);
			m_emptyLabel1.text				    = UIStringDatas.GetStringData(UIStringDatas.StringData.MakingLegendItemListEmptyMsg1);
			m_emptyLabel2.text					= UIStringDatas.GetStringData(UIStringDatas.StringData.MakingLegendItemListEmptyMsg2);
			m_changeOptionButtonLabel.text		= UIStringDatas.GetStringData(UIStringDatas.StringData.MakingLegendItemChangeOptionButton);
			m_emptyDescLabel.text				= UIStringDatas.GetStringData(UIStringDatas.StringData.MakingLegendItemEmmptyDesc);

			if (m_attributeFrameSprite.gameObject.activeSelf == false)
			{
				m_attributeFrameSprite.gameObject.SetActive(true);
			}
		}
		else
		{
			m_possibleItemListLabel.text		= UIStringDatas.GetStringData(UIStringDatas.StringData.MakingLegendItemPossibleItems);
			m_makingButtonLabel.text			= UIStringDatas.GetStringData(UIStringDatas.StringData.MakingTitle);
			m_makingFreeButtonLabel.text		= UIStringDatas.GetStringData(UIStringDatas.StringData.MakingTitle);
			m_attributeOptionTitle.text			= UIStringDatas.GetStringData(UIStringDatas.StringData.MakingAttributeOptionTitle);
			m_emptyLabel1.text					= UIStringDatas.GetStringData(UIStringDatas.StringData.MakingHeavenEquipListItemEmmptyDesc1);
			m_emptyLabel2.text					= UIStringDatas.GetStringData(UIStringDatas.StringData.MakingHeavenEquipListItemEmmptyDesc2);
			m_changeOptionButtonLabel.text		= UIStringDatas.GetStringData(UIStringDatas.StringData.MakingLegendItemChangeOptionButton);
			m_emptyDescLabel.text				= UIStringDatas.GetStringData(UIStringDatas.StringData.MakingHeavenEquipDesc);

			if (m_attributeFrameSprite.gameObject.activeSelf)
			{
				m_attributeFrameSprite.gameObject.SetActive(false);
			}
		}
	}

	public void RefreshData()
	{
		// Rebuilds from the current inventory without resetting the selection; the attribute list
		// is redrawn only if its popup is open, and the materials only if a group is chosen.
		SetItemList();
		if( m_attributeChoicePopup.activeSelf )
		{
			SetAttributeListData();
		}
		if( m_selectedGroupInfo != null )
		{
			SetNeedMaterials();
		}
		SetMakingButtonState();
	}

	private void CreateMaterialRenderers()
	{
		if (m_makingAttributeRendererPrefab == null)
		{
			return;
		}

		for (int i = 0; i < m_materialRendererPos.Length; ++i)
		{
			// Each renderer is parented to its slot transform with zero offset and unit scale so
			// that it sits exactly on the slot.
			MakingLegendItemMaterialRenderer item = Instantiate(m_materialRendererPrefab) as MakingLegendItemMaterialRenderer;
			item.transform.parent = m_materialRendererPos[i];
			item.transform.localPosition = Vector3.zero;
			item.transform.localScale = Vector3.one;
			m_materialRenderers.Add(item);
		}
	}

	private void SetItemList()
	{
		// Assigned on every call so the wrap content invokes OnInitializeItemRenderer for each row
		// it shows.
		m_wrapContent.onInitializeItem = OnInitializeItemRenderer;

		if (m_makingType == MakingType.MAKING_LEGEND)
		{
			List<InventoryItem> items = Engine.Instance.InventoryManager.ExtractItemsByMakingLegendSelectedGradeOrHigher(GradeType.SS);
			List<InventoryItem> legendItems = new List<InventoryItem>();
			for (int i = 0; i < items.Count; ++i)
			{
				// A first produced group ID of -1 marks an item with no recipe, and such items are
				// skipped along with any below level 10. Example: an SS item at level 9 is left
				// out; at level 10, unequipped and unlocked, it is listed.
				if (items[i].Info.ProducedGroupIDs[0] == -1 || items[i].Level < 10)
					continue;
				
				// Equipped and locked items are excluded because a successful production removes
				// the seed from the inventory.
				if (items[i].IsEquip == false && items[i].ItemLock == false)
				{                       
					legendItems.Add(items[i]);
				}
			}

			m_wrapContent.SetDatas(legendItems, false);
		}
		else if( m_makingType == MakingType.MAKING_HEAVEN )
		{
			// Heaven mode combines two grade lists, adding SSS_3 items first and then X grade
			// items, with the same rules for each: a recipe group, level 20 or more, not equipped
			// and not locked.
			List<InventoryItem> items = Engine.Instance.InventoryManager.ExtractItemsByItemGrade(GradeType.SSS_3);
			List<InventoryItem> weaponItems = Engine.Instance.InventoryManager.ExtractItemsByItemGrade(GradeType.X);
			List<InventoryItem> heavenItems = new List<InventoryItem>();

			for( int i=0; i<items.Count; ++i )
			{
				if (items[i].Info.ProducedGroupIDs[0] == -1 || items[i].Level < 20)
					continue;

				if( items[i].IsEquip == false && items[i].ItemLock == false )
				{                       
					heavenItems.Add( items[i] );
				}
			}

			for (int i = 0; i < weaponItems.Count; ++i)
			{
				if (weaponItems[i].Info.ProducedGroupIDs[0] == -1 || weaponItems[i].Level < 20)
					continue;

				if (weaponItems[i].IsEquip == false && weaponItems[i].ItemLock == false)
				{
					heavenItems.Add(weaponItems[i]);
				}
			}

			m_wrapContent.SetDatas( heavenItems, false );
		}
	}

	private void OnInitializeItemRenderer(GameObject go, int wrapIndex, int realIndex, object data)
	{
		// data is an InventoryItem from the list passed to SetDatas, and a click on the row calls
		// OnInventoryItemClick with that item's ID.
		go.GetComponent<InventoryRenderer>().setData(data as InventoryItem, OnInventoryItemClick);
	}

	private void SetEmptyMaterialData()
	{
		for (int i = 0; i < m_materialRenderers.Count; ++i)
		{
			m_materialRenderers[i].SetEmptyMaterailData();
		}

		// The recipe is cleared before InactiveOptionList and SetMakingButtonState run below, so
		// InactiveOptionList skips SetOptionDatas and the free making button is shown but
		// disabled. The seed and group fields are left as they are.
		m_selectedItemProducedInfo	= null;
		m_itemTitleLabel.text		= UIStringDatas.GetStringData(UIStringDatas.StringData.MakingLegendItemEmmptyTitle);
		m_selectPossibleItemLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MakingSelectPossibleItem);
		m_itemDescLabel.text		= string.Empty;
		m_changeOptionButton.gameObject.SetActive(false);
		m_emptyDescLabel.gameObject.SetActive(true);
		m_selectPossibleItemLabel.gameObject.SetActive(true);
		m_inventoryRendererPos.gameObject.SetActive(false);
		m_itemValueLabel.text		= string.Empty;
		m_itemOptionsLabel.text		= string.Empty;
		m_itemTitleArrowObject.SetActive(false);
		m_itemAttributeLightSprite.gameObject.SetActive(false);
		m_makingPrice.text			= "0";
		m_makingTypeIcon.spriteName = string.Empty;
		m_itemAttributeIcon.SetTextureName(string.Empty);
		InactiveOptionList();
		SetMakingButtonState();
		// With no recipe and the options just cleared, passing true still leaves the change-option
		// button disabled; the button is also hidden above.
		SetChangeOptionButtonState(true);
		m_legendLevelLabel.gameObject.SetActive(false);
	}

	private void OnInventoryItemClick(ItemID itemID)
	{
		// The item is looked up again in the bag by ID; if it is no longer there, the selection
		// becomes null and nothing else changes.
		m_selectedInventoryItem = Engine.Instance.InventoryManager.GetBagItem(itemID);
		if( m_selectedInventoryItem == null )
		{
			return;
		}

		int[] produceGroupIDs = m_selectedInventoryItem.Info.ProducedGroupIDs;
		if( produceGroupIDs.Length == 0 )
		{
			return;
		}

		// Cloaks in legend mode are given a type-select dialog that receives every group ID and
		// calls SetMaterials with the chosen one; all other cases use the first group ID directly.
		if (m_selectedInventoryItem.Info.Type == ItemType.Cloak && m_makingType != MakingType.MAKING_HEAVEN)
		{
			Engine.Instance.UIContainer.CreateMakingTypeSelectDialog(produceGroupIDs, SetMaterials);
		}
		else
		{
			SetMaterials(produceGroupIDs[0]);
		}
	}

	private void SetMaterials( int groupId )
	{
		// An unknown group ID leaves m_selectedGroupInfo null and ends the selection here.
		m_selectedGroupInfo = ItemProducedGroupTable.GetByGroupID( groupId );
        if( m_selectedGroupInfo == null )
        {
            return;
        }

        // Legend mode opens the attribute popup so the player can pick a recipe, while heaven mode
        // clears any options, takes the first recipe and goes straight to the option list.
        if (m_makingType == MakingType.MAKING_LEGEND)
        {
            SetAttributeListData();
        }
        else if (m_makingType == MakingType.MAKING_HEAVEN)
        {
            InactiveOptionList();
            SetHeavenListData();
        }

        // This runs after the popup setup because opening a closed attribute popup calls
        // SetEmptyMaterialData, which hides the seed renderer; SetSelectedItem shows it again.
        SetSelectedItem();
    }
    
    private void SetHeavenListData()
    {
        int[] itemProducedIDs = m_selectedGroupInfo.ItemProducedIDs;
        if (itemProducedIDs.Length <= 0)
        {
            return;
        }

        // Only the group's first recipe is used in heaven mode; it becomes the selected recipe
        // before the option popup and materials are filled.
        ItemProducedInfo producedInfo = ItemProducedTable.GetByProduceID(m_selectedGroupInfo.ItemProducedIDs[0]);
        m_selectedItemProducedInfo = ItemProducedTable.GetByProduceID(producedInfo.ItemProducedID);

        SetOptionPopup();
        SetNeedMaterials();
    }
    private void SetSelectedItem()
    {
        // The seed renderer is created lazily on the first selection and reused for later ones.
        if (m_inventoryRenderer == null)
        {
            m_inventoryRenderer = CreateInventoryRenderer();
        }

        m_inventoryRendererPos.gameObject.SetActive(true);
        m_selectPossibleItemLabel.gameObject.SetActive(false);
        m_inventoryRenderer.setData(m_selectedInventoryItem, null);
        m_itemValueLabel.text = m_selectedInventoryItem.GetValueDesc();
        m_itemOptionsLabel.text = m_selectedInventoryItem.UniqueDescAppendValue;

        // Only cloaks get the grade label shown here, set from the grade of the first recipe's
        // reward item converted for display; if that item is missing, the label is left unchanged.
        if (m_selectedInventoryItem.Info.Type == ItemType.Cloak)
        {
            ItemProducedInfo producedInfo = ItemProducedTable.GetByProduceID(m_selectedGroupInfo.ItemProducedIDs[0]);
            ItemInfo itemInfo = ItemTable.GetItemInfo(new ItemTableID(producedInfo.RewardID));
            if (itemInfo == null)
            {
                return;
            }

            m_legendLevelLabel.text = UIDefines.SystemGradeToDisplayGrade(itemInfo.Grade);
            m_legendLevelLabel.gameObject.SetActive(true);
        }
    }

    private InventoryRenderer CreateInventoryRenderer()
    {
        if (m_inventoryRendererPrefab == null)
        {
            return null;
        }

        InventoryRenderer go = Instantiate(m_inventoryRendererPrefab) as InventoryRenderer;
        go.transform.parent = m_inventoryRendererPos;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.transform.localScale = Vector3.one;
        return go;
    }

	private void CreateAttributeRenderer()
	{
		MakingAttributeRenderer item = Instantiate(m_makingAttributeRendererPrefab) as MakingAttributeRenderer;
		item.transform.parent = m_attributeUiGrid.transform;
		item.transform.localPosition = Vector3.zero;
		item.transform.localScale = Vector3.one;
		// Created hidden; SetAttributeListData activates only the indices it fills.
		item.gameObject.SetActive(false);
		m_attrubuteRenderers.Add(item);
	}

	private void SetAttributeListData()
	{
		// Every existing renderer is hidden and untoggled first, so slots left over from a larger
		// previous group do not show.
		InactiveAttributeRenderers();

		int[] itemProducedIDs = m_selectedGroupInfo.ItemProducedIDs;
		// An empty group returns before the popup opens, leaving the list hidden.
		if( itemProducedIDs.Length <= 0 )
		{
			return;
		}

		for( int i=0; i<itemProducedIDs.Length; ++i )
		{
			if( itemProducedIDs[i] == -1 )
			{
				continue;
			}

			// Renderers are matched to table positions by index, so a -1 slot skipped above still
			// occupies its index; a renderer created for it when a later slot needs a higher index
			// stays hidden.
			while( m_attrubuteRenderers.Count <= i )
			{
				CreateAttributeRenderer();
			}

			ItemProducedInfo producedInfo = ItemProducedTable.GetByProduceID(m_selectedGroupInfo.ItemProducedIDs[i]);
			m_attrubuteRenderers[i].SetData( producedInfo, OnClickAttributeRenderer );
			m_attrubuteRenderers[i].gameObject.SetActive(true);
		}

		// The grid is repositioned after all activations so its layout matches the renderers now
		// shown, and the scroll view is then reset before the popup opens.
		m_attributeUiGrid.Reposition();
		m_attributeUiScrollView.SetDragAmount( 0,0, false );
		m_attributeUiScrollView.ResetPosition();
		SetActiveAttributeChoicePopup( true );
	}

	private void InactiveAttributeRenderers()
	{
		for( int i=0; i<m_attrubuteRenderers.Count; ++i )
		{
			// Toggles are cleared along with the renderers so that no attribute appears chosen
			// when the list is filled again.
			m_attrubuteRenderers[i].GetComponent<UIToggle>().value = false;
			m_attrubuteRenderers[i].gameObject.SetActive( false );
		}
	}

	private void SetActiveAttributeChoicePopup( bool val )
	{
		// Returns early when the popup is already in the requested state, so a second open keeps
		// the current detail panel instead of resetting it.
		if(  m_attributeChoicePopup.activeSelf == val )
		{
			return;
		}

		// Closing drops the seed and group selection, so RefreshData stops redrawing materials
		// afterwards.
		if(val == false )
		{
			m_selectedInventoryItem = null;
			m_selectedGroupInfo = null;
		}
		m_attributeChoicePopup.SetActive( val );

		// Both opening and closing reset the detail panel, clearing any chosen recipe and options.
		SetEmptyMaterialData();
	}

	private void OnClickAttributeRenderer( int producedId )
	{
		m_selectedItemProducedInfo = ItemProducedTable.GetByProduceID(producedId);
		if( m_selectedItemProducedInfo == null )
		{
			SetEmptyMaterialData();
			return;
		}

		// Options chosen earlier belong to the previous recipe, so they are cleared before the new
		// recipe's option list is built.
		InactiveOptionList();

		m_itemAttributeLightSprite.gameObject.SetActive( true );
		m_itemAttributeLightSprite.color = UIUnitConverter.GetLegendItemLightColor( m_selectedItemProducedInfo.LegendType );
		m_itemAttributeIcon.SetTextureName(m_selectedItemProducedInfo.Icon);

		SetOptionPopup();
		SetNeedMaterials();

		ItemInfo itemData = ItemTable.GetItemInfo( new ItemTableID(m_selectedItemProducedInfo.RewardID) );
		if( itemData == null )
		{
			return;
		}
		
		// maxValue is the gap between the reward item's MaxValue and the seed's current value.
		// Example: MaxValue 500 and current 420 give " +80"; MaxValue 420 and current 500 give "
		// -80", because the minus comes from the number itself; equal values give " 0".
		int currentValue = m_selectedInventoryItem.GetValue();
		int maxValue = itemData.MaxValue-currentValue;
		string plusValueString = itemData.MaxValue > currentValue ? " +" : " ";

		m_itemTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MaingLegendItemMaxValue) + " " + m_selectedInventoryItem.ValueTypeString + plusValueString + maxValue;
	}

	private void SetNeedMaterials()
	{
		if( m_selectedItemProducedInfo == null )
		{
			return;
		}

		ProduceMaterialData[] stackMaterials = m_selectedItemProducedInfo.StackMaterials;

		// Material i goes into renderer i, and the remaining renderers are blanked so that
		// materials from a previously shown recipe do not linger.
		for( int i=0; i<stackMaterials.Length; ++i )
		{
			m_materialRenderers[i].SetData( stackMaterials[i], OnClickMaterialItem );
		}

		for( int i=stackMaterials.Length; i<m_materialRenderers.Count; ++i )
		{
			m_materialRenderers[i].SetEmptyMaterailData();
		}

		m_makingTypeIcon.spriteName = UIUnitConverter.PurchaseTypeToIconImageString(m_selectedItemProducedInfo.NeedType);
		// "##,##0" groups thousands with the current culture's separator and always prints at
		// least one digit; for example, 12500 becomes 12,500 in an English culture and 0 stays 0.
		m_makingPrice.text = m_selectedItemProducedInfo.NeedCount.ToString("##,##0");
    }

    private void SetOptionPopup()
    {
        // Each DynamicValues entry is an option ID shown by renderer i. Renderers past the array's
        // length are not touched here, and both callers hide every option renderer with
        // InactiveOptionList beforehand.
        int[] optionIDs = m_selectedItemProducedInfo.DynamicValues;

        for (int i = 0; i < optionIDs.Length; ++i)
        {
            // Renderers are filled in order, so when one is missing the new one lands at index i.
            if (m_optionRenderers.Count <= i)
            {
                CreateOptionRenderer(i);
            }

            m_optionRenderers[i].SetData(optionIDs[i], OnSelectOption);
            m_optionRenderers[i].gameObject.SetActive(true);
        }

        m_optionUiGrid.Reposition();
        m_optionUiScrollView.ResetPosition();
        m_optionUiScrollView.SetDragAmount(0, 0, false);
        // The tip text is formatted with the number of options the recipe allows.
        m_selectOptionTipLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MakingLegendItemSelectOptionTip, m_selectedItemProducedInfo.SelectDynamicOptionCount);
        SetActiveOptionListPopup(true);
    }

	private void CreateOptionRenderer( int index )
	{
		if( m_optionRendererPrefab == null )
		{
			return;
		}

		MakingLegendItemsOptionPenderer item = Instantiate(m_optionRendererPrefab) as MakingLegendItemsOptionPenderer;
		item.transform.parent = m_optionUiGrid.transform;
		item.transform.localPosition = Vector3.zero;
		item.transform.localScale = Vector3.one;
		item.name = "Renderer"+index;
		m_optionRenderers.Add(item);
	}

	private void SetActiveOptionListPopup(bool val)
	{
		SetMakingButtonState();
		// The change-option button is enabled only while the option list is closed, because that
		// button is what reopens the list.
		SetChangeOptionButtonState(!val);
		m_optionListPopup.SetActive( val );
	}

	private void OnSelectOption( int optionID, UIToggle tartget )
	{
		// tartget.value already holds the new toggle state. Turning an option on at the limit is
		// undone: with SelectDynamicOptionCount 2 and two options chosen, a third toggle is set
		// back to false and nothing else changes.
		if( tartget.value && m_selectedOptions.Count >= m_selectedItemProducedInfo.SelectDynamicOptionCount  )
		{
			tartget.value = false;
			return;
		}

		if( tartget.value )
		{
			AddOption( optionID );
		}
		else
		{
			RemoveOption( optionID );
		}

		SetOptionDatas();
		SetMakingButtonState();
	}

	private void AddOption( int optionID )
	{
		// A duplicate is ignored so that repeated on-events do not count twice against the
		// selection limit.
		if( m_selectedOptions.Contains(optionID) )
		{
			return;
		}
		m_selectedOptions.Add(optionID);
	}

	private void RemoveOption( int optionID )
	{
		// Only the first match is removed; AddOption keeps the IDs unique, so there is at most
		// one.
		for( int i=0; i<m_selectedOptions.Count; ++i )
		{
			if( m_selectedOptions[i] != optionID )
			{
				continue;
			}

			m_selectedOptions.RemoveAt(i);
			break;
		}
	}

	private void SetOptionDatas()
	{
		int selectedCount = m_selectedOptions.Count;
		int totalCount = m_selectedItemProducedInfo.SelectDynamicOptionCount;
		// The selected and total counts (for example 1 of 3) are written into both the detail
		// panel and the popup title, and the empty description gives way to the change-option
		// button.
		m_itemDescLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MakingLegendItemSelectedOptionCount, selectedCount, totalCount);
		m_selectOptionTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MakingLegendItemSelectOption, selectedCount, totalCount);
		m_changeOptionButton.gameObject.SetActive(true);
		m_emptyDescLabel.gameObject.SetActive(false);
	}

	private void SetMakingButtonState()
	{
		// Exactly one making button is shown: the free one when no recipe is chosen or the
		// recipe's NeedType is Free, and the paid one otherwise.
		bool isFreeButton = true;

		if( m_selectedItemProducedInfo != null && m_selectedItemProducedInfo.NeedType != PurchaseType.Free )
		{
			isFreeButton = false;
		}

		m_makingButton.gameObject.SetActive( !isFreeButton );
		m_makingFreeButton.gameObject.SetActive( isFreeButton );
		if( isFreeButton )
		{
			// Either button is enabled only when a recipe is chosen,
			// ItemProducedTable.IsPossibleMaking accepts it and at least one option is selected.
			m_makingFreeButton.isEnabled = m_selectedItemProducedInfo != null &&
														ItemProducedTable.IsPossibleMaking(m_selectedItemProducedInfo.ItemProducedID) &&
														m_selectedOptions.Count>0;
		}
		else
		{
			m_makingButton.isEnabled = m_selectedItemProducedInfo != null &&
														ItemProducedTable.IsPossibleMaking(m_selectedItemProducedInfo.ItemProducedID) &&
														m_selectedOptions.Count>0;
		}
	}

	private void SetChangeOptionButtonState( bool val )
	{
		// Enabled only when val is true and a recipe is chosen or an option is selected.
		m_changeOptionButton.isEnabled = val && (m_selectedOptions.Count>0 || m_selectedItemProducedInfo != null);
	}

	private void InactiveOptionList()
	{
		for( int i=0; i<m_optionRenderers.Count; ++i )
		{
			UIToggle toggle = m_optionRenderers[i].GetComponentInChildren<UIToggle>();
			if( toggle != null )
			{
				toggle.value = false;
			}

			m_optionRenderers[i].gameObject.SetActive( false );
		}

		// Clearing the list here resets the count that SetOptionDatas shows to zero.
		m_selectedOptions.Clear();

		// SetOptionDatas reads the recipe's SelectDynamicOptionCount, so the labels are refreshed
		// only when a recipe is chosen.
		if( m_selectedItemProducedInfo != null )
		{
			SetOptionDatas();
		}
	}

	//-------------------------------------------------------------------------
	// Packet
	//-------------------------------------------------------------------------
	private void RequestMakingPacket( int producedID )
	{
		// Runs as the confirmation popup's callback. If the player cannot pay, CheckEnoughGoods
		// shows its dialog and no packet is built.
		if( CheckEnoughGoods() == false )
		{
			return;
		}

		ItemProducedRequestPacket packet = new ItemProducedRequestPacket();
		packet.ItemProducedID = m_selectedItemProducedInfo.ItemProducedID;
		// Exactly one item is produced from the selected seed, and SelectPoss carries the chosen
		// options as positions in DynamicValues rather than as option IDs.
		packet.ProducedCount = 1;
		packet.SeedItemID = m_selectedInventoryItem.ID;
		packet.SelectPoss = ConvertByteArrayFromDinamicOptionIDs();

		PacketBoomerangForGameServer< ItemProducedRequestPacket, ItemProducedConfirmPacket > boomerang = new PacketBoomerangForGameServer<ItemProducedRequestPacket, ItemProducedConfirmPacket> (packet);
		// The boomerang sends the request and hands the confirm packet to
		// OnRecievedProducedPacket; the coroutine runs on this component, so it stops if the
		// object is disabled.
		StartCoroutine(boomerang.Go(this, OnRecievedProducedPacket, true));
	}

	private bool CheckEnoughGoods()
	{
		if (UIUnitConverter.IsPossiblePurchase(m_selectedItemProducedInfo.NeedType, m_selectedItemProducedInfo.NeedCount))
		{
			return true;
		}

		// The not-enough-goods dialog is told which currency and amount the recipe needs.
		Engine.Instance.UIContainer.CreateNotEnoughGoodsDialog( 0, m_selectedItemProducedInfo.NeedType, m_selectedItemProducedInfo.NeedCount, null, null );
		return false;
	}

	private void OnRecievedProducedPacket( ItemProducedConfirmPacket packet )
	{
		// Any result other than success is ignored, which leaves the selection and popups as they
		// were.
		if( packet.Result == ItemProducedConfirmPacket.ResultType.SUCCESS )
		{
			InventoryManager inven = Engine.Instance.InventoryManager;

			// The inventory is brought in line with the server: stack counts are refreshed, the
			// new items added, the consumed materials and the seed removed, and gold and gem set
			// to the server's totals.
			inven.RefreshStackItem( packet.MaterialInfos );
			inven.RefreshStackItem( packet.StackInventoryItems );
			inven.AddOrAppendItem( packet.InventoryItems, false, true, false );
			inven.RemoveItem(packet.ItemMaterialIDs);
			inven.RemoveItem( packet.SeedItemID );
			inven.CurrentGold = packet.Gold;
			inven.CurrentGem = packet.Gem;

			// The first returned item is kept for the reward dialog that follows the result
			// effect.
			_tmpInventoryItem = packet.InventoryItems[0];

			CreateResutEffectDialog();

			// Heaven mode never opens the attribute popup, so closing it below would return early;
			// its detail panel is therefore reset here. In legend mode, closing that popup
			// performs the reset.
			if (m_makingType == MakingType.MAKING_HEAVEN)
			{
				SetEmptyMaterialData();
			}

			// The list is rebuilt after the inventory update, so the consumed seed no longer
			// appears.
			SetItemList();

			SetActiveOptionListPopup(false);
			SetActiveAttributeChoicePopup(false);

			StartCoroutine(RequestMissionUpdate());
		}
	}

	private void CreateResutEffectDialog()
	{
		// CreateRewardItemDialog is passed as the effect dialog's callback; it shows
		// _tmpInventoryItem and then clears it.
		Engine.Instance.UIContainer.CreateMakingResultEffectDialog(CreateRewardItemDialog);
	}

	private void CreateRewardItemDialog()
	{  
		Engine.Instance.UIContainer.CreateItemBuyResultDialog(_tmpInventoryItem, UIDefines.ItemRecieveType.Making, null, -1, PurchaseType.None, -1, 0);
		_tmpInventoryItem = null;
	}

	private byte[] ConvertByteArrayFromDinamicOptionIDs()
	{
		// Builds the indexes into DynamicValues whose option ID is selected, in array order.
		// Example: DynamicValues {7, 12, 30} with 30 and 7 selected gives the bytes {0, 2}.
		List<byte> result = new List<byte>();
		int[] dinamicIDs = m_selectedItemProducedInfo.DynamicValues;
		for (int i = 0; i < dinamicIDs.Length; ++i)
		{
			if (m_selectedOptions.Contains(dinamicIDs[i]))
			{
				result.Add((byte)i);
			}
		}

		return result.ToArray();
	}

	//-------------------------------------------------------------------------
	// Events
	public void OnClickButton(GameObject targetGameObject)
	{
		// Dispatches by comparing the clicked GameObject with each button. Either making button
		// opens a confirmation popup with the recipe and the chosen option IDs, and
		// RequestMakingPacket runs only through that popup's callback.
		if( m_changeOptionButton.gameObject == targetGameObject )
		{
			SetActiveOptionListPopup( true );
		}
		else if( m_optionCloseButton.gameObject == targetGameObject )
		{
			SetActiveOptionListPopup( false );
		}
		else if( m_attributeCloseButton.gameObject == targetGameObject )
		{
			SetActiveAttributeChoicePopup( false );
		}
		else if( m_makingButton.gameObject == targetGameObject || m_makingFreeButton.gameObject == targetGameObject )
		{
			Engine.Instance.UIContainer.CreateMakingLegendItemResultPopup(m_selectedItemProducedInfo, m_selectedOptions.ToArray(), RequestMakingPacket);
		}
	}

	private void OnClickMaterialItem( StackItemTableID stackItemTableId, int needCount )
	{
		Engine.Instance.UIContainer.CreateMakingMaterialInfoDialog(stackItemTableId);
	}

	private IEnumerator RequestMissionUpdate()
	{
		// Requested after each successful production; yielding on the inner coroutine keeps this
		// one running until the reply has been handled.
		MissionStatusUpdateRequestPacket packet = new MissionStatusUpdateRequestPacket();
		PacketBoomerangForGameServer< MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket > boomerang = new PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket> (packet);

		yield return StartCoroutine(boomerang.Go(this, OnMissionStatusUpdateConfirmPacket, true));
	}

	private void OnMissionStatusUpdateConfirmPacket( MissionStatusUpdateConfirmPacket packet )
	{
		// The updated missions from the reply are merged into MissionTable's synced data.
		var missions = packet.UpdatedMissions;
		MissionTable.AppendOrRefreshSyncData(missions);
	}

}
