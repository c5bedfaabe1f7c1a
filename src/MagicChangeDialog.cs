/*
 * Re-rolls the magic options of one item using a single material chosen from a scroll list.
 * SetData builds the menu bar, item slot, material list, material slot and set-effect list in that
 * order, because the material types it fixes first are read by the list and the slot. Picking a
 * material lowers its shown count and fills the slot, and removing it raises the count again. The
 * change button sends a request, first asking for an option type when the material is a
 * prefix-choice one. On success the item and inventory are updated and SetData runs again with the
 * old and new prefix names; on failure the material's count is restored.
 */
using UnityEngine;
using Engine = Assets.Script.Engine;
using System.Collections;
using System.Collections.Generic;
using ServerLibrary.Packets;
using Assets.Script;
using Assets.Script.Common;
using Assets.Script.Engine;

public class MagicChangeDialog : DialogComponent, ForgeLinker
{
    public ForgeMenuBar forgeMenuBarPrefab;
    public UIButton closeButton;
    [Header("마법 부여 정보")]
    public InventoryRenderer itemRendererPrefab;
    public NeedMaterialSlot needMaterialSlotPrefab;
    public MagicChangeSetInfoListRenderer setInfoRendererPrefab;
    public GameObject changeEffectPrefab;
    public Transform itemRendererPos;
    public Transform needMaterialSlotPos;
    public UIGrid setInfoListGrid;
    public UIButton magicChangeButton;
    public UIButton questionButton;
    public UILabel titleLabel;
    public UILabel setEffectLabel;
    public UILabel selectMaterialLabel;
    public UILabel setEffectListLabel;
    public UILabel magicChangeInfo1Label;
    public UILabel magicChangeInfo2Label;
    public UILabel magicChangeButtonLabel;
    public UILabel prevSetEffectLabel;
    public UILabel nextSetEffectLabel;

    [Header("재료 부분")]
    public MaterialScrollView materialScrollView;
    public UILabel materialTitleLabel;

    private ForgeMenuBar m_forgeMenuBar;

    /// <summary>
    /// Material types for the item's category. Entry 0 also supplies the placeholder shown in the
    /// empty material slot.
    /// </summary>
    private StackItemType[] m_materialStackItemTypes;
    private InventoryItem m_selectedItem;
    private InventoryRenderer m_selectedItemRenderer;
    /// <summary>
    /// The currently chosen material, or Invalid when the slot is empty. It also decides whether
    /// the change button is enabled.
    /// </summary>
    private StackItemTableID m_selectMaterialItemID = StackItemTableID.Invalid;
    /// <summary>
    /// The material of the request in flight, kept so a failed request can give its count back. It
    /// is cleared on success or after the count is returned.
    /// </summary>
    private StackItemTableID m_requestedMaterialItemID = StackItemTableID.Invalid;
    /// <summary>
    /// Type of the last chosen material. It selects the change type sent to the server and decides
    /// whether the option selection dialog is shown.
    /// </summary>
    private StackItemType m_selectedMaterialType;
    private NeedMaterialSlot m_needMaterialSlot;

    /// <summary>
    /// Prefix names saved by SetRefreshData before the item is updated, and shown by
    /// SetSetEffectData on the refresh pass.
    /// </summary>
    private string m_prevMagicPrefixText = string.Empty;
    private string m_nextMagicPrefixText = string.Empty;

    /// <summary>
    /// Set-effect rows, created on demand and reused by index; none are ever removed.
    /// </summary>
    private readonly List<MagicChangeSetInfoListRenderer> m_setInfoList = new List<MagicChangeSetInfoListRenderer>();

    protected override void Start()
    {
        base.Start();
        SetLabelDatas();
    }

    private void SetLabelDatas()
    {
        titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MagicChange);
        setEffectLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MagicSetEffect);
        selectMaterialLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SelectNeededMaterial);
        setEffectListLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MagicSetEffectList);
        magicChangeInfo1Label.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MagicChangeInfo1);
        magicChangeInfo2Label.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MagicChangeInfo2);
        materialTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.OwnMagicChangeMaterial);
        magicChangeButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MagicChange);
    }

    void CreateforgeMenuBar()
    {
        if (m_forgeMenuBar == null)
        {
            m_forgeMenuBar = (ForgeMenuBar)(Instantiate(forgeMenuBarPrefab));
            m_forgeMenuBar.transform.parent = transform;
            m_forgeMenuBar.transform.localPosition = Vector3.zero;
            m_forgeMenuBar.transform.localScale = Vector3.one;
        }
        // This runs on every SetData, so the menu bar always receives the current item.
        m_forgeMenuBar.SetData(ForgeMenuDialogType.MagicChange, m_selectedItem, this);
    }

    /// <summary>
    /// isRefresh is true only when SetRefreshData calls this after a successful change.
    /// </summary>
    public void SetData(InventoryItem item, bool isRefresh = false)
    {
        m_selectedItem = item;
        CreateforgeMenuBar();
        SetMaterialStackItemType(item.Info.NativeCategory);
        CreateSelectedItemInfoSlots();
        SetMaterialData();
        NeedMaterialSlotSetting();
        SetMagicChangeButtonState();
        SetSetEffectData(isRefresh);
    }

    private void SetSetEffectData(bool isRefresh)
    {
        if (isRefresh)
        {
            // On refresh, the labels show the prefix names from before and after the change, as
            // saved by SetRefreshData.
            prevSetEffectLabel.text = m_prevMagicPrefixText;
            nextSetEffectLabel.text = m_nextMagicPrefixText;
        }
        else
        {
            // A first show has no result yet, so the current prefix is shown as the previous one
            // and the next one is unknown.
            prevSetEffectLabel.text = GetMagicPrefixText(m_selectedItem.DynamicOptionGroupID);
            nextSetEffectLabel.text = "???";
        }

        string nowMagicPrefixText = GetMagicPrefixText(m_selectedItem.DynamicOptionGroupID);
        ItemType itemType = m_selectedItem.Info.Type;
        GradeType gradeType = m_selectedItem.Info.Grade;
        int regionID = m_selectedItem.Info.RegionID;
        // The choice table entry for the item's type, grade and region lists the prefix groups
        // this item can roll, and each group gets one row.
        OptionChoiceInfo optionChoiceInfo = OptionChoiceTable.Get(itemType, gradeType, regionID);

        for (int i = 0; i < optionChoiceInfo.OptionInfos.Length; i++)
        {
            int choiceGroupID = (int)optionChoiceInfo.OptionInfos[i];

            //머리말옵션 셋팅
            ItemPrefixCombineValue firstTableValue = ItemPrefixCombineTable.Get(choiceGroupID, 2);
            ItemPrefixCombineValue lastTableValue = ItemPrefixCombineTable.Get(choiceGroupID, 6);
            // The row whose group name matches the item's current prefix is highlighted. Its title
            // and value range come from the group's table entries keyed 2 and 6.
            bool isNowPrefix = firstTableValue.m_prefixTypeText == nowMagicPrefixText;

            // A row is created only when the list has no entry at this index yet, so later calls
            // reuse existing rows.
            if (m_setInfoList.Count <= i)
            {
                CreateSetInfoRenderer(i);
            }

            m_setInfoList[i].SetData(firstTableValue.m_prefixTypeText, firstTableValue.m_optionTableID, lastTableValue.m_optionTableID, isNowPrefix);
        }
        // Reposition lays out the grid immediately, and repositionNow asks for another layout on
        // the grid's next update.
        setInfoListGrid.Reposition();
        setInfoListGrid.repositionNow = true;
    }

    void CreateChagneEffect()
    {
        if(changeEffectPrefab == null)
        {
            return;
        }

        // The effect is parented under the next-prefix label and given the next free depth there,
        // so it draws above that label's widgets.
        GameObject changeEffect = NGUITools.AddChild(nextSetEffectLabel.gameObject, changeEffectPrefab);
        changeEffect.transform.localPosition = Vector3.zero;
        changeEffect.transform.localScale = Vector3.one;
        changeEffect.GetComponent<UIParticleSystem>().depth = NGUITools.CalculateNextDepth(nextSetEffectLabel.gameObject);
    }

    private string GetMagicPrefixText(int dynamicOptionGroupID)
    {
        DynamicOptionGroupElement element = DynamicOptionGroupTable.GetElement(dynamicOptionGroupID);

        return element.Name;
    }

    void CreateSetInfoRenderer(int index)
    {
        MagicChangeSetInfoListRenderer setInfoListRend = (MagicChangeSetInfoListRenderer)Instantiate(setInfoRendererPrefab);
        setInfoListRend.transform.parent = setInfoListGrid.transform;
        setInfoListRend.transform.localPosition = Vector3.zero;
        setInfoListRend.transform.localScale = Vector3.one;
        setInfoListRend.name = index.ToString();

        m_setInfoList.Add(setInfoListRend);
    }

    private void SetMaterialStackItemType(ItemCategory nativeCategory)
    {
        if (nativeCategory == ItemCategory.GuardianEquip)
        {
            // Guardian equipment uses the guardian materials and all other items use the normal
            // ones. Entry order matters, because entry 0 supplies the empty slot's placeholder.
            m_materialStackItemTypes = new StackItemType[] { StackItemType.GuardianOptionGroupMaterial, StackItemType.GuardianPrefixChoiceMaterial };
        }
        else
        {
            m_materialStackItemTypes = new StackItemType[] { StackItemType.OptionGroupMaterial, StackItemType.PrefixChoiceMaterial };
        }        
    }

    void NeedMaterialSlotSetting()
    {
        if (m_needMaterialSlot == null)
        {
            m_needMaterialSlot = (NeedMaterialSlot)(Instantiate(needMaterialSlotPrefab));
            m_needMaterialSlot.transform.parent = needMaterialSlotPos.transform;
            m_needMaterialSlot.transform.localPosition = Vector3.zero;
            m_needMaterialSlot.transform.localScale = Vector3.one;
        }

        // The slot starts empty, using the first material type's info as its placeholder, and
        // SelectMaterialSlotClick becomes its remove callback.
        StackItemInfo stackInfo = StackItemTable.GetStackItemInfo(m_materialStackItemTypes[0]);
        m_needMaterialSlot.SetData(stackInfo.ID, true, SelectMaterialSlotClick);
    }

    void CreateSelectedItemInfoSlots()
    {
        if (m_selectedItemRenderer == null)
        {
            m_selectedItemRenderer = (InventoryRenderer)Instantiate(itemRendererPrefab);
            m_selectedItemRenderer.transform.parent = itemRendererPos.transform;
            m_selectedItemRenderer.transform.localScale = new Vector3(0.88f, 0.88f, 0.0f);
            m_selectedItemRenderer.transform.localPosition = Vector3.zero;
        }

        m_selectedItemRenderer.setData(m_selectedItem, null);
    }

    void SelectMaterialSlotClick()
    {
        // Nothing is chosen, so there is no count to give back.
        if (m_selectMaterialItemID == StackItemTableID.Invalid)
        {
            return;
        }

        // The chosen material's count is given back before its ID is cleared, because
        // RendererCountChecker matches renderers by that ID.
        RendererCountChecker(m_selectMaterialItemID, false);
        m_selectMaterialItemID = StackItemTableID.Invalid;
        m_needMaterialSlot.DataClear();

        SetMagicChangeButtonState();
    }

    void SetMaterialData()
    {
        // Handlers are added only while the delegates are empty, so the repeated SetData on
        // refresh does not add a second copy.
        if (materialScrollView.OnInventoryStackItemClick == null)
        {
            materialScrollView.OnInventoryStackItemClick += OnMaterialItemClick;
        }

        if (materialScrollView.OnInventoryStackMinusItemClick == null)
        {
            materialScrollView.OnInventoryStackMinusItemClick += OnMinusMaterialItemClick;
        }

        List<StackInventoryItem> materialData = new List<StackInventoryItem>();

        // Materials of all types are joined in type order, so group materials come before
        // prefix-choice ones.
        for (int i = 0; i < m_materialStackItemTypes.Length; i++)
        {
            StackInventoryItem[] data = GetMaterialData(m_materialStackItemTypes[i]);

            for (int j = 0; j < data.Length; j++)
            {
                materialData.Add(data[j]);
            }
        }

        materialScrollView.setInventoryData(materialData.ToArray());
    }

    /// <summary>
    /// Returns one element per table entry of the given type, in table order. An entry the player
    /// does not own becomes a zero-count item when its LimitID is -1 and stays null otherwise.
    /// </summary>
    StackInventoryItem[] GetMaterialData(StackItemType stackItemType)
    {
        List<StackInventoryItem> itemList = new List<StackInventoryItem>();

        foreach (StackItemInfo stackItemInfo in StackItemTable.GetStackItemInfos(stackItemType))
        {
            StackInventoryItem item = Engine.Engine.Instance.InventoryManager.GetStackInventoryItem(stackItemInfo.ID);

            if (item == null)
            {
                //카운트 표시용 아이템, 표시를 하고싶으면 기간 표기 LimitId를 -1로 설정해줘야한다.
                if (stackItemInfo.LimitID == -1)
                {
                    item = new StackInventoryItem(stackItemInfo.ID, 0, 0);
                }
            }

            itemList.Add(item);
        }

        return itemList.ToArray();
    }

    public void OnMaterialItemClick(StackItemTableID ID)
    {
        StackInventoryItem selectedItem = Engine.Engine.Instance.InventoryManager.GetStackInventoryItem(ID);

        // Materials the player does not own cannot be chosen, and choosing the already chosen
        // material again changes nothing.
        if (selectedItem == null)
        {
            return;
        }

        if (m_selectMaterialItemID == ID)
        {
            return;
        }

		// Only one material can sit in the slot. Switching from A to B first gives A's count back,
		// then takes one from B.
		if(m_selectMaterialItemID != StackItemTableID.Invalid)
        {
            OnMinusMaterialItemClick(m_selectMaterialItemID);
		}

		m_selectedMaterialType = selectedItem.Info.StackItemType;
        m_selectMaterialItemID = ID;
        m_needMaterialSlot.SetData(ID, false, SelectMaterialSlotClick);

        // Passing true lowers the shown count of the chosen material in the list.
        RendererCountChecker(ID, true);

        SetMagicChangeButtonState();
    }

    public void OnMinusMaterialItemClick(StackItemTableID ID)
    {
        // The ID only has to be owned. Whatever material is currently chosen is cleared, through
        // the same path as the slot's remove button.
        var selectedItem = Engine.Engine.Instance.InventoryManager.GetStackInventoryItem(ID);

        if (selectedItem == null)
        {
            return;
        }

        SelectMaterialSlotClick();
    }

    void RendererCountChecker(StackItemTableID id, bool isEquipMaterial)
    {
        List<MaterialItemRenderer> rendList = materialScrollView.materialRendererList;

        // Every renderer with a matching ID is changed, so duplicate entries move together.
        for (int i = 0; i < rendList.Count; i++)
        {
            if (rendList[i].m_stackTableID == id)
            {
                if (isEquipMaterial)
                {
                    rendList[i].DecreaseBaseCount();
                }

                else
                {
                    rendList[i].IncreaseBaseCount();
                }
            }
        }
    }

    void SetMagicChangeButtonState()
    {
        // The button is enabled exactly when a material is chosen.
        magicChangeButton.isEnabled = m_selectMaterialItemID != StackItemTableID.Invalid;
    }

    public void OnButtonClick(GameObject target)
    {
        if (target == magicChangeButton.gameObject)
        {
            // Prefix-choice materials send nothing here. The option type is picked in a dialog,
            // and the request goes out from OnConfirmButtonFromSelectOptionDialog.
            if(m_selectedMaterialType == StackItemType.PrefixChoiceMaterial ||
                m_selectedMaterialType == StackItemType.GuardianPrefixChoiceMaterial)
            {
                Engine.Engine.Instance.UIContainer.CreateSelectOptionDialog(m_selectedItem, OnConfirmButtonFromSelectOptionDialog);
                return;
            }
            
            SendOptionChangeRequestPacket(DynamicOptionPrefixType.None);
            // The ID is cleared without raising the count, because the material now belongs to the
            // request; m_requestedMaterialItemID still holds it.
            m_selectMaterialItemID = StackItemTableID.Invalid;
            SetMagicChangeButtonState();
        }
        else if (target == questionButton.gameObject)
        {
            Engine.Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_Equip, SubHelpType.Help_Equip_3);
        }
        else if (target == closeButton.gameObject)
        {
            fadeOutEffect();
        }
    }

    void OnConfirmButtonFromSelectOptionDialog(DynamicOptionPrefixType selectedType)
    {
        // This follows the same steps as the direct path in OnButtonClick.
        SendOptionChangeRequestPacket(selectedType);
        m_selectMaterialItemID = StackItemTableID.Invalid;
        SetMagicChangeButtonState();
    }

    void SendOptionChangeRequestPacket(DynamicOptionPrefixType selectedType)
    {
        var packet = new ItemOptionChangeRequestPacket();
        packet.ItemID = m_selectedItem.ID;
        // The change type comes from the chosen material's type. The ID is copied to
        // m_requestedMaterialItemID before the caller clears the selection.
        packet.ChangeType = GetChangeTypeByStackItemID();
        packet.StackItemTableID = m_selectMaterialItemID;
        m_requestedMaterialItemID = m_selectMaterialItemID;
        // A type of None leaves MagicOptionType unset, which is what the direct path sends.
        if(selectedType > DynamicOptionPrefixType.None)
        {
            packet.MagicOptionType = selectedType;
        }

        var transmitter = new PacketBoomerangForGameServer<ItemOptionChangeRequestPacket, ItemOptionChangeConfirmPacket>(packet);
        // Replies go to ItemOptionChangePacketRecieved, and the lambda passed last also routes to
        // ReturnRequestedMaterial.
        StartCoroutine(transmitter.Go(this, ItemOptionChangePacketRecieved, true, (p) => { ReturnRequestedMaterial(); }));
    }

    void ReturnRequestedMaterial()
    {
        // A request that fails gives its material back to the list and, unless another one was
        // picked since, the slot goes back to its placeholder.
        if (m_requestedMaterialItemID != StackItemTableID.Invalid)
        {
            RendererCountChecker(m_requestedMaterialItemID, false);
            if (m_selectMaterialItemID == StackItemTableID.Invalid)
            {
                m_needMaterialSlot.DataClear();
            }
            // Clearing the ID means a repeated call leaves the counts alone.
            m_requestedMaterialItemID = StackItemTableID.Invalid;
        }
        SetMagicChangeButtonState();
    }

    private void ItemOptionChangePacketRecieved(ItemOptionChangeConfirmPacket packet)
    {
        if (packet.Result == PacketReturnCode.Success)
        {
            AudioController.Play("UI_Effect_conversion");
            // Cleared so the material stays used. The stack count itself is then set from the
            // reply in SetRefreshData.
            m_requestedMaterialItemID = StackItemTableID.Invalid;
            // This runs as a coroutine so it can wait one frame before rebuilding the dialog.
            StartCoroutine(SetRefreshData(packet));
        }
        else
        {
            ReturnRequestedMaterial();
        }
    }

    IEnumerator SetRefreshData(ItemOptionChangeConfirmPacket savePacket)
    {
        // The previous name is read from the item before its group ID is overwritten below, so
        // this order matters.
        m_prevMagicPrefixText = GetMagicPrefixText(m_selectedItem.DynamicOptionGroupID);
        m_nextMagicPrefixText = GetMagicPrefixText(savePacket.DynamicOptionGroupID);

        InventoryManager im = Engine.Engine.Instance.InventoryManager;

        //※재료 수량 소모
        im.RefreshStackItem(savePacket.StackInventoryItem.StackItemTableID, savePacket.StackInventoryItem.Count, savePacket.StackInventoryItem.RemainSec);

        //※변경된 매직 옵션 반영 
        List<DynamicOption> temptionsavePacket = new List<DynamicOption>();

        for (int i = 0; i < savePacket.dynamicOptions.Length; i++)
        {
            // A new DynamicOption is built for each entry from the reply's value ID and position.
            DynamicOption data = new DynamicOption();

            data.DynamicOptionValueID = savePacket.dynamicOptions[i].DynamicOptionValueID;
            data.OptionValuePosition = savePacket.dynamicOptions[i].OptionValuePosition;

            temptionsavePacket.Add(data);
        }

        m_selectedItem.DynamicOptions = temptionsavePacket.ToArray();
        m_selectedItem.DynamicOptionGroupID = savePacket.DynamicOptionGroupID;

        // The gem total is taken from the reply.
        im.CurrentGem = savePacket.Gem;

        // An equipped item is equipped again at the same index, now carrying its new options.
        if (m_selectedItem.IsEquip)
        {
            im.EquipItem(m_selectedItem.ID, m_selectedItem.EquipIndex);
        }

        CreateChagneEffect();
        // Waits one frame after adding the effect, then SetData rebuilds the dialog with the saved
        // prefix names.
        yield return null;
        SetData(m_selectedItem, true);
    }

    private ItemOptionChangeRequestPacket.OptionChangeType GetChangeTypeByStackItemID()
    {
        switch (m_selectedMaterialType)
        {
            case StackItemType.OptionGroupMaterial:
                return ItemOptionChangeRequestPacket.OptionChangeType.Group;
            case StackItemType.PrefixChoiceMaterial:
                return ItemOptionChangeRequestPacket.OptionChangeType.Choice;
            case StackItemType.GuardianOptionGroupMaterial:
                return ItemOptionChangeRequestPacket.OptionChangeType.Guardian_Group;
            case StackItemType.GuardianPrefixChoiceMaterial:
                return ItemOptionChangeRequestPacket.OptionChangeType.Guardian_Choice;
            default:
                // Any other type falls back to All.
                return ItemOptionChangeRequestPacket.OptionChangeType.All;
        }
    }

    public void OnForgeMenuClick()
    {
        fadeOutEffect();
    }
}
