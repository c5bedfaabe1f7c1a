/*
 * Runs the screen where the player changes one dynamic option of an equipment item by spending a
 * material. SetData is the entry point and runs again after every successful change. It resets the
 * material choice, picks the accepted material type from the item's category, and rebuilds the
 * item icon, option rows, owned-material list, required-material slot and confirm button. Picking
 * a material stores its ID in m_selectMaterialItemID and lowers its shown count, and deselecting
 * raises the count again. Confirming sends a request and keeps the spent ID in
 * m_requestedMaterialItemID until the reply, so a request that does not succeed can hand the count
 * back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

public class OptionChangeDialog : DialogComponent, ForgeLinker
{
	public ForgeMenuBar forgeMenuBarPrefab;
    public UIButton closeButton;

    [Header("옵션 변경 정보")]
    public InventoryRenderer itemRendererPrefab;
    public NeedMaterialSlot needMaterialSlotPrefab;
    public OptionChangeListRenderer optionListRendererPrefab;

    public Transform itemRendererPos;
    public Transform needMaterialSlotPos;
    public UIGrid optionListGrid;
    public UIButton questionButton;
    public UIButton optionChagneButton;
    public UIButton optionValueListButton;
    public UILabel titleLabel;

    public UILabel selectMaterialLabel;
    public UILabel optionChangeMaterialInfoLabel;

    public UILabel optionListLabel;
    public UILabel optionChangeInfo1Label;
    public UILabel optionChangeInfo2Label;
    public UILabel optionChangeButtonLabel;
    public UIAnimationEventTrigger itemRendererEffect;

    [Header("재료 부분")]
    public MaterialScrollView materialScrollView;
    public UILabel materialTitleLabel;

    /// <summary>
    /// ID of the material chosen for the next request. Invalid means none is chosen, which keeps
    /// the confirm button disabled.
    /// </summary>
    StackItemTableID m_selectMaterialItemID = StackItemTableID.Invalid;

    ForgeMenuBar m_forgeMenuBar;
    /// <summary>
    /// Material types this item accepts, set from its native category. The shown code always makes
    /// it one element long, and NeedMaterialSlotSetting reads element zero.
    /// </summary>
    StackItemType[] m_materialStackItemTypes;

    InventoryItem m_selectedItem;
    InventoryRenderer m_selectedItemRenderer ;
    /// <summary>
    /// Material ID sent with the pending request. It is cleared on success, or
    /// ReturnRequestedMaterial hands it back to the displayed counts.
    /// </summary>
    StackItemTableID m_requestedMaterialItemID = StackItemTableID.Invalid;

    /// <summary>
    /// Type of the last clicked material, which decides the change type written into the request.
    /// </summary>
    StackItemType m_selectedMaterialType;
    NeedMaterialSlot m_needMaterialSlot;

    /// <summary>
    /// Option rows created so far. They are reused across SetData calls, and each row's list index
    /// matches the option index it shows.
    /// </summary>
    private readonly List<OptionChangeListRenderer> m_optionRenderers = new List<OptionChangeListRenderer>();

    protected override void Start()
    {
        base.Start();
        SetLabelDatas();
        // The item effect is switched on after a successful change and hides itself when its
        // animation reports finished.
        itemRendererEffect.onFinishedEvent += SetDisableRendererEffect;
    }

    private void SetDisableRendererEffect(GameObject target)
    {
        itemRendererEffect.gameObject.SetActive(false);
    }

    private void SetLabelDatas()
    {
        titleLabel.text                 = UIStringDatas.GetStringData(UIStringDatas.StringData.OptionChange);
        selectMaterialLabel.text        = UIStringDatas.GetStringData(UIStringDatas.StringData.SelectNeededMaterial);
        optionChangeMaterialInfoLabel.text  = UIStringDatas.GetStringData(UIStringDatas.StringData.OptionChangeMaterialInfoLabel);
        optionListLabel.text                = UIStringDatas.GetStringData(UIStringDatas.StringData.OptionList);
        optionChangeInfo1Label.text     = UIStringDatas.GetStringData(UIStringDatas.StringData.OptionChangeInfo1);
        optionChangeInfo2Label.text     = UIStringDatas.GetStringData(UIStringDatas.StringData.OptionChangeInfo2);
        optionChangeButtonLabel.text    = UIStringDatas.GetStringData(UIStringDatas.StringData.OptionChange);
        materialTitleLabel.text         = UIStringDatas.GetStringData(UIStringDatas.StringData.OwnedOptionChangeMaterial);
    }

    /// <summary>
    /// Reset before rebuilding so that the button state computed at the end starts with no chosen
    /// material.
    /// </summary>
    public void SetData(InventoryItem item)
	{
        m_selectMaterialItemID = StackItemTableID.Invalid;

        m_selectedItem = item;

        CreateforgeMenuBar();
        // Must run before SetMaterialData and NeedMaterialSlotSetting, because both read
        // m_materialStackItemTypes.
        SetMaterialStackItemType(item.Info.NativeCategory);
        CreateSelectedItemInfoSlots();
        SetOptionListState();
        SetMaterialData();
        NeedMaterialSlotSetting();
        SetOptionChangeButtonState();
    }

    /// <summary>
    /// Guardian equipment takes GuardianOptionChoiceMaterial and every other category takes
    /// OptionSelectMaterial. Through m_selectedMaterialType, this choice later also picks the
    /// packet's change type.
    /// </summary>
    private void SetMaterialStackItemType(ItemCategory nativeCategory)
    {
        if (nativeCategory == ItemCategory.GuardianEquip)
        {
            m_materialStackItemTypes = new[] {StackItemType.GuardianOptionChoiceMaterial};
        }
        else
        {
            m_materialStackItemTypes = new[] { StackItemType.OptionSelectMaterial };
        }
    }

	private void CreateSelectedItemInfoSlots()
    {
        // Created once and reused, so repeated SetData calls only rebind the data.
        if (m_selectedItemRenderer == null)
		{
			m_selectedItemRenderer = Instantiate(itemRendererPrefab);
		    m_selectedItemRenderer.transform.parent = itemRendererPos.transform;
            m_selectedItemRenderer.transform.localScale = new Vector3(0.88f, 0.88f, 0);
            m_selectedItemRenderer.transform.localPosition = Vector3.zero;
		}
        m_selectedItemRenderer.setData(m_selectedItem, null);
    }

    private void SetOptionListState()
    {
        // A negative position means no option has been changed yet, so every row opens for choice;
        // otherwise only that row can be changed again. Example: position 2 with four options
        // gives rows 0, 1 and 3 Lock and row 2 Selected.
        sbyte index = m_selectedItem.ChangedDynamicOptionPosition;
        for (int i = 0; i < m_selectedItem.DynamicOptionValues.Length; i++)
        {
            // Rows are reused by index. Extra rows from an earlier item with more options are
            // hidden after this loop.
            OptionChangeListRenderer renderer = i < m_optionRenderers.Count ? m_optionRenderers[i] : CreateOptionListRenderer(i);
            renderer.gameObject.SetActive(true);

            OptionChangeListRenderer.state state = OptionChangeListRenderer.state.Lock;

            if (index < 0)
            {
                state = OptionChangeListRenderer.state.Open;
            }
            else if (index == i)
            {
                state = OptionChangeListRenderer.state.Selected;
            }

            // Each row calls SetOptionChangeButtonState when its toggle changes, so the button
            // follows the player's row pick.
            renderer.SetData(state, m_selectedItem.DynamicOptionValues[i], SetOptionChangeButtonState);
        }

        for (int i = m_selectedItem.DynamicOptionValues.Length; i < m_optionRenderers.Count; i++)
        {
            m_optionRenderers[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Builds a new row under the grid and appends it to m_optionRenderers, so its list index
    /// matches the option index it was created for.
    /// </summary>
    private OptionChangeListRenderer CreateOptionListRenderer(int index)
    {
        OptionChangeListRenderer renderer = Instantiate(optionListRendererPrefab);
        renderer.transform.parent = optionListGrid.transform;
        renderer.transform.localPosition = Vector3.zero;
        renderer.transform.localScale = Vector3.one;
        renderer.name = index.ToString();
        m_optionRenderers.Add(renderer);
        return renderer;
    }

    private void CreateforgeMenuBar()
    {
        if (m_forgeMenuBar == null)
		{
			m_forgeMenuBar = Instantiate(forgeMenuBarPrefab);
			m_forgeMenuBar.transform.parent = transform;
			m_forgeMenuBar.transform.localPosition = Vector3.zero;
			m_forgeMenuBar.transform.localScale = Vector3.one;
		}
        m_forgeMenuBar.SetData(ForgeMenuDialogType.OptionChange, m_selectedItem, this);
	}

    private void NeedMaterialSlotSetting()
    {
        if (m_needMaterialSlot == null)
        {
            m_needMaterialSlot = Instantiate(needMaterialSlotPrefab);
            m_needMaterialSlot.transform.parent        = needMaterialSlotPos.transform;
            m_needMaterialSlot.transform.localPosition = Vector3.zero;
            m_needMaterialSlot.transform.localScale    = Vector3.one;
        }

        // Before any material is picked, the slot shows the table entry of the first accepted
        // material type as the requirement.
        StackItemInfo materialInfo = StackItemTable.GetStackItemInfo(m_materialStackItemTypes[0]);
        m_needMaterialSlot.SetData(materialInfo.ID, true, SelectMaterialSlotClick);
    }

    private void SetMaterialData()
    {
        // Handlers are added only while the delegates are empty. SetMaterialData runs on every
        // SetData, so adding them unconditionally would stack duplicate subscriptions.
        if (materialScrollView.OnInventoryStackItemClick == null)
        {
            materialScrollView.OnInventoryStackItemClick += OnMaterialItemClick;
        }

        if (materialScrollView.OnInventoryStackMinusItemClick == null)
        {
            materialScrollView.OnInventoryStackMinusItemClick += OnMinusMaterialItemClick;
        }

        // Joins the entries of every accepted material type into one array for the scroll view.
        List<StackInventoryItem> list = new List<StackInventoryItem>();

        for (int i = 0; i < m_materialStackItemTypes.Length; i++)
        {
            StackInventoryItem[] items = GetMaterialData(this.m_materialStackItemTypes[i]);
            for (int j = 0; j < items.Length; j++)
            {
                list.Add(items[j]);
            }
        }
        materialScrollView.setInventoryData(list.ToArray());
    }

    private StackInventoryItem[] GetMaterialData(StackItemType stackItemType)
    {
        List<StackInventoryItem> inventoryItemList = new List<StackInventoryItem>();

        

        // Adds one entry per table row of this type. An entry the player does not own gets a
        // zero-count placeholder only when its LimitID is -1; otherwise the lookup result, null,
        // is added as it is.
        foreach (StackItemInfo stackItemInfo in StackItemTable.GetStackItemInfos(stackItemType))
        {
            var item = Engine.Instance.InventoryManager.GetStackInventoryItem(stackItemInfo.ID);
            if (item == null && stackItemInfo.LimitID == -1)
            {
                item = new StackInventoryItem(stackItemInfo.ID, 0, 0);
            }

            inventoryItemList.Add(item);
        }

        return inventoryItemList.ToArray();
    }

    public void OnButtonClick(GameObject target)
    {
        if (target == optionChagneButton.gameObject)
        {
            // The selection is cleared right after sending, so the button turns off until another
            // material is chosen. The sent ID stays in m_requestedMaterialItemID.
            SendOptionChangeRequestPacket();
            m_selectMaterialItemID = StackItemTableID.Invalid;
            SetOptionChangeButtonState();
           
        }
        else if (target == questionButton.gameObject)
        {
            Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_Equip, SubHelpType.Help_Equip_4);
        }
        else if (target == closeButton.gameObject)
        {
            fadeOutEffect(0);
        }
        else if (target == optionValueListButton.gameObject)
        {
            CreateOptionValueInfoList();
        }
    }

    private void CreateOptionValueInfoList()
    {
            // Resolves the item's option group to its prefix, then looks up the description by
            // item type, grade, region and prefix. OpenDaialog shows an empty list if that lookup
            // gives null.
            DynamicOptionGroupElement dynamicOptionGroup = DynamicOptionGroupTable.GetElement(m_selectedItem.DynamicOptionGroupID);
            DynamicOptionPrefixType prefixIndex = (DynamicOptionPrefixType)dynamicOptionGroup.PrefixIndex;

            ItemType itemType = m_selectedItem.Info.Type;
            GradeType gradeType = m_selectedItem.Info.Grade;
            int selectRegionId = m_selectedItem.Info.RegionID;

            OptionDescriptionTable.Info descriptionInfo = OptionDescriptionTable.Get(itemType, gradeType, selectRegionId, prefixIndex);

            OptionInfoDialog infoDialog = Engine.Instance.UIContainer.CreateOptionInfoDialog();
            infoDialog.OpenDaialog(descriptionInfo);

    }

    private void SendOptionChangeRequestPacket()
    {
        ItemOptionChangeRequestPacket packet = new ItemOptionChangeRequestPacket();
        packet.ItemID = m_selectedItem.ID;
        // Guardian materials request Guardian_Type and any other material requests Select.
        packet.ChangeType = m_selectedMaterialType ==
                            StackItemType.GuardianOptionChoiceMaterial
                                ? ItemOptionChangeRequestPacket.OptionChangeType
                                      .Guardian_Type
                                : ItemOptionChangeRequestPacket.OptionChangeType.Select;
        packet.StackItemTableID = m_selectMaterialItemID;

        // GetSelectedOptionIndex returns -1 when no row is selected, and casting -1 to byte gives
        // 255. That value therefore marks the no-selection case, and the request is not sent.
        byte selectedOptionIndex = (byte)GetSelectedOptionIndex();
        if (selectedOptionIndex == 255)
        {
            Debug.LogError("Need Check Selected Option Index");
            return;
        }

        packet.OptionPositions = new byte[] { selectedOptionIndex };
        // Stored before sending so the material can go back to the displayed counts if the request
        // does not succeed.
        m_requestedMaterialItemID = m_selectMaterialItemID;

        var boomerang = new PacketBoomerangForGameServer<ItemOptionChangeRequestPacket, ItemOptionChangeConfirmPacket>(packet);
        // ItemOptionChangePacketRecieved handles the reply, and the last callback also leads to
        // ReturnRequestedMaterial.
        StartCoroutine(boomerang.Go(this, ItemOptionChangePacketRecieved, true, p => ReturnRequestedMaterial()));
    }

    /// <summary>
    /// Raises the shown count of the pending material by one and, if no new material has been
    /// chosen since, empties the required-material slot. Clearing m_requestedMaterialItemID makes
    /// any later call leave the counts alone.
    /// </summary>
    private void ReturnRequestedMaterial()
    {
        if (m_requestedMaterialItemID != StackItemTableID.Invalid)
        {
            RendererCountChecker(m_requestedMaterialItemID, false);
            if (m_selectMaterialItemID == StackItemTableID.Invalid)
            {
                m_needMaterialSlot.DataClear();
            }
            m_requestedMaterialItemID = StackItemTableID.Invalid;
        }
        SetOptionChangeButtonState();
    }

    private void ItemOptionChangePacketRecieved(ItemOptionChangeConfirmPacket packet)
    {
        if (packet.Result == PacketResult.Success)
        {
            AudioController.Play("UI_Effect_conversion");
            // Cleared before SetRefreshData so the consumed material is not returned to the counts
            // later.
            m_requestedMaterialItemID = StackItemTableID.Invalid;
            SetRefreshData(packet);
        }
        else
        {
            ReturnRequestedMaterial();
        }
    }

    /// <summary>
    /// Applies the server's reply: the material's stack count, the new option list and group, and
    /// the gem total. It then marks the changed row and rebuilds the whole dialog.
    /// </summary>
    private void SetRefreshData(ItemOptionChangeConfirmPacket savePacket)
    {
        InventoryManager inventoryManager = Engine.Instance.InventoryManager;

        inventoryManager.RefreshStackItem(savePacket.StackInventoryItem.StackItemTableID,
                                          savePacket.StackInventoryItem.Count,
                                          savePacket.StackInventoryItem.RemainSec,
                                          false);
        List<DynamicOption> list = new List<DynamicOption>();
        for (int i = 0; i < savePacket.dynamicOptions.Length; i++)
        {
            DynamicOption op;
            op = new DynamicOption();
            op.DynamicOptionValueID = savePacket.dynamicOptions[i].DynamicOptionValueID;
            op.OptionValuePosition = savePacket.dynamicOptions[i].OptionValuePosition;
            list.Add(op);
        }

        this.m_selectedItem.DynamicOptions = list.ToArray();
        m_selectedItem.DynamicOptionGroupID = savePacket.DynamicOptionGroupID;
        // Reads the row selection before SetData rebuilds the rows. Storing it as the changed
        // position makes that row Selected and every other row Lock from now on.
        m_selectedItem.ChangedDynamicOptionPosition = (sbyte)GetSelectedOptionIndex();

        inventoryManager.CurrentGem = savePacket.Gem;

        // An equipped item is equipped again in its slot so the updated options apply.
        if (m_selectedItem.IsEquip)
        {
            inventoryManager.EquipItem(m_selectedItem.ID, m_selectedItem.EquipIndex);
        }
        // SetData reuses the same row objects, so the effect added here is not removed by the
        // rebuild.
        m_optionRenderers[GetSelectedOptionIndex()].CreateChangeEffect();
        itemRendererEffect.gameObject.SetActive(true);
        SetData(m_selectedItem);
    }

    /// <summary>
    /// Ignores materials the inventory does not hold and repeated clicks on the current choice, so
    /// a count is lowered only once per selection.
    /// </summary>
    public void OnMaterialItemClick(StackItemTableID ID)
	{
        StackInventoryItem material = Engine.Instance.InventoryManager.GetStackInventoryItem(ID);
        if (material == null)
        {
            return;
        }

        if (m_selectMaterialItemID == ID)
        {
            return;
        }

        m_selectedMaterialType = material.Info.StackItemType;
	    m_selectMaterialItemID = ID;
        m_needMaterialSlot.SetData(ID, false, SelectMaterialSlotClick);
        // Lowers the shown count by one to preview the consumption. SelectMaterialSlotClick and
        // ReturnRequestedMaterial raise it again.
        RendererCountChecker(ID, true);
        SetOptionChangeButtonState();
    }

    /// <summary>
    /// The minus button clears the current selection whatever ID was clicked, as long as that ID is
    /// in the inventory.
    /// </summary>
    public void OnMinusMaterialItemClick(StackItemTableID ID)
    {
        StackInventoryItem material = Engine.Instance.InventoryManager.GetStackInventoryItem(ID);
        if (material == null)
        {
            return;
        }
        SelectMaterialSlotClick();
    }

    /// <summary>
    /// Deselects the chosen material by restoring its shown count, emptying the slot and disabling
    /// the button. It does nothing when no material is chosen.
    /// </summary>
    private void SelectMaterialSlotClick()
    {
        if (m_selectMaterialItemID == StackItemTableID.Invalid)
        {
            return;
        }
        RendererCountChecker(m_selectMaterialItemID, false);
        m_selectMaterialItemID = StackItemTableID.Invalid;
        m_needMaterialSlot.DataClear();
        SetOptionChangeButtonState();
    }

    /// <summary>
    /// The button is enabled only when a material is chosen and an option row is selected.
    /// </summary>
    private void SetOptionChangeButtonState()
    {
        optionChagneButton.isEnabled = m_selectMaterialItemID != StackItemTableID.Invalid &&
                                       GetSelectedOptionIndex() > -1;
    }

    /// <summary>
    /// Returns the first active row whose toggle is on or whose state is Selected, or -1 when there
    /// is none. Hidden leftover rows are skipped.
    /// </summary>
    private int GetSelectedOptionIndex()
    {
        for (int i = 0; i < m_optionRenderers.Count; i++)
        {
            if (m_optionRenderers[i].gameObject.activeSelf && m_optionRenderers[i].IsSelected)
            {
                return i;
            }
        }

        return -1;
    }

	/// <summary>
	/// Adjusts the displayed count of every material renderer matching id. True lowers it by one
	/// for a pick, and false raises it by one for a return.
	/// </summary>
	private void RendererCountChecker(StackItemTableID id, bool isEquipMaterial)
	{
		var list = materialScrollView.materialRendererList;
		for(int i = 0; i < list.Count; i++)
		{
            if (list[i].m_stackTableID != id)
            {
                continue;
            }

            if (isEquipMaterial)
            {
                list[i].DecreaseBaseCount();
            }
            else
            {
                list[i].IncreaseBaseCount();
            }
        }
	}

    /// <summary>
    /// Leaving through the forge menu bar closes this dialog.
    /// </summary>
    public void OnForgeMenuClick()
    {
        fadeOutEffect(0);
    }
}
