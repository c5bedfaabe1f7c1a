/*
 * Lets the player reroll an equipment item's dynamic options, either for chosen option slots
 * (select change) or for the whole set (group change), paid with gems or with a material stack
 * item picked from the scroll view. SetData fills the labels, toggles, prices and material slots.
 * Toggle clicks recompute the select price through CostCalculator. OnButtonClick routes each
 * button to a gem confirmation, a prefix choice dialog or straight to
 * SendOptionChangeRequestPacket. A successful server reply goes through
 * ItemOptionChangePacketRecieved and SetRefreshData, which write the new options into the item and
 * call SetData again in refresh mode, where m_isGroupOptionChange (set just before each request)
 * decides which rows are marked new.
 */
using ServerLibrary.Packets;
using Assets.Script.Engine;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Common;

using Assets.Script.Common;

/// <summary>
/// Passed to the forge menu bar as its ForgeLinker in CreateMenuBar.
/// </summary>
public class ExistingOptionChagneDialog : DialogComponent, ForgeLinker
{
    public UILabel m_titleLabel;
    public UILabel m_costData;
    public UILabel m_itemRefreshCost;
    public UILabel m_confirmButtonLabel;
    public UILabel m_OptionChangeInfo;
    public UILabel m_needMaterialTitleLabel;
    public UILabel m_itemTitleLabel;
    /// <summary>
    /// These arrays and m_newLabelObject are indexed in parallel with m_toggles, so each needs at
    /// least four entries and at least as many as the item has option values.
    /// </summary>
    public UILabel[] m_toggleTitleLabels;
    public UILabel[] m_toggleDataLabels;
    public GameObject[] m_newLabelObject;

    public ForgeMenuBar m_forgeMenuBarPrefab;

    public NeedMaterialSlot m_materialSlotPrefab;

    public GameObject m_uiPanel;

    public UIToggle m_toggle0;
    public UIToggle m_toggle1;
    public UIToggle m_toggle2;
    public UIToggle m_toggle3;
    public GameObject m_toggleEffect;

    public UIButton m_selectChangeUseGemConfirmButton;
    public UIButton m_selectChangeConfirmButton;
    public UIButton m_groupChangeUseGemConfirmButton;
    public UIButton m_groupChangeConfirmButton;
    public UIButton m_cancelButton;
    public UIButton m_questionButton;

    public InventoryRenderer m_equipItemPrefeb;

    public GameObject m_groupMaterialContainer;
    public GameObject m_selectMaterialContainer;

    public MaterialScrollView m_materialScrollView;

    public GameObject m_changeEffect;
    public GameObject m_changeEffectPos;
    public GameObject m_nextOptionPopup;

    /// <summary>
    /// Downward offset for an option row's labels while the row is shown as newly changed; rows not
    /// marked new go back to y 0.
    /// </summary>
    float m_newOptionLabelPosY = 7;

    List<UIToggle> m_toggles = new List<UIToggle>();

    private InventoryRenderer m_targetItemRenderer;

    private InventoryItem m_selectedItem;

    /// <summary>
    /// Select-change price from the item's grade; CostCalculator starts from it.
    /// </summary>
    private int m_oneCellPrice;
    /// <summary>
    /// Current select-change price from CostCalculator, 0 when nothing is selected; CheckGemStone
    /// compares the player's gems against it.
    /// </summary>
    private int m_selectedChangePrice;
    /// <summary>
    /// Group-change price from the item's grade, used as is by CheckGemStone.
    /// </summary>
    private int m_groupChangePrice;

    private ForgeMenuBar m_forgeMenuBar;

    private NeedMaterialSlot m_groupChangeMaterialSlot;
    private NeedMaterialSlot m_selectChangeMaterialSlot;

    /// <summary>
    /// Held material IDs; StackItemTableID.Invalid means no material is held and that mode shows
    /// its gem button.
    /// </summary>
    private StackItemTableID m_groupMaterialItemID;
    private StackItemTableID m_selectMaterialItemID;

    /// <summary>
    /// Set just before each request and read after the reply: when true, every option row is marked
    /// new on refresh and the change effect plays.
    /// </summary>
    private bool m_isGroupOptionChange = false;

    private NormalDialog m_noticeDialog;

    /// <summary>
    /// Extra gem cost for each option slot left unselected in a select change.
    /// </summary>
    private int UnSelectedSlotCountCost;

    /// <summary>
    /// Material kinds listed in the scroll view, in this order.
    /// </summary>
    private StackItemType[] m_materialStackItemTypes;
    /// <summary>
    /// Kind of the last material clicked; decides whether group confirm opens the prefix choice
    /// dialog and whether the request carries a prefix type.
    /// </summary>
    private StackItemType m_selectedMaterialType;

    /// <summary>
    /// Last successful reply, cleared before each reply is handled; SetRefreshData reads from it.
    /// </summary>
    private ItemOptionChangeConfirmPacket m_savePacket;

    protected override void Start()
    {
        base.Start();

        UnSelectedSlotCountCost = FormulaTable.Get(FormulaDataTitle.Option_Change_Select_Add_Gem).Value;

        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.OptionChange);
        m_confirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.OptionChangeButtonStr);
        m_OptionChangeInfo.text = UIStringDatas.GetStringData(UIStringDatas.StringData.OptionChangeInformation);
        m_needMaterialTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.OwnedOptionChangeMaterial);
    }

    private void CreateStackItemInfoSlots()
    {
        // The renderer is built once and reused on every later SetData.
        if (null != m_targetItemRenderer)
            return;

        m_targetItemRenderer = GameObject.Instantiate(m_equipItemPrefeb) as InventoryRenderer;
        m_targetItemRenderer.transform.parent = m_uiPanel.transform;
        m_targetItemRenderer.transform.localScale = new Vector3(0.88f, 0.88f, 0);
        m_targetItemRenderer.transform.localPosition = Vector3.zero;
    }


    /// <summary>
    /// Rebuilds the whole view from the item. isRefresh is true only after a successful change; it
    /// then keeps the select toggles as the player left them and marks the changed rows.
    /// </summary>
    public void SetData(InventoryItem item, bool isRefresh = false)
    {
        m_materialStackItemTypes = new StackItemType[]
        {
            StackItemType.OptionSelectMaterial, StackItemType.OptionGroupMaterial, StackItemType.PrefixChoiceMaterial
        };
                
        CreateStackItemInfoSlots();

        m_selectedItem = item;

        CreateMenuBar();

        // Held materials are forgotten here; SetMaterialData and NeedMaterialSlotSetting below
        // pass new data to the scroll view and to both slots.
        m_groupMaterialItemID = StackItemTableID.Invalid;
        m_selectMaterialItemID = StackItemTableID.Invalid;

        // Rebuilt on each call so the list always holds the four toggles in index order.
        m_toggles.Clear();

        m_toggles.Add(m_toggle0);
        m_toggles.Add(m_toggle1);
        m_toggles.Add(m_toggle2);
        m_toggles.Add(m_toggle3);

        m_itemTitleLabel.text = item.NameForRenderer;

        ItemGradeInfo gradeInfo = ItemGradeTable.GetGradeInfo(item.GetGradeKey());
        m_oneCellPrice = gradeInfo.Need_SelectOptionChangeGem;
        m_selectedChangePrice = m_oneCellPrice;

        m_groupChangePrice = gradeInfo.Need_GroupOptionChangeGem;

        // The ##,### format prints nothing for 0, so OnToggleClick writes "0" itself. The text
        // shows the event-checked price, while the stored fields keep the grade price.
        m_costData.text = UIUnitConverter.GetCostWithCheckEvent(ServerEventType.Select_Option_Change, m_oneCellPrice).ToString("##,###");
        m_itemRefreshCost.text = UIUnitConverter.GetCostWithCheckEvent(ServerEventType.Group_Option_Change, m_groupChangePrice).ToString("##,###");

        m_targetItemRenderer.setData(item, null);


        for (int i = 0; i < m_toggles.Count; i++)
        {
            bool hasOption;
            // Slot i is shown only when the item has more than i option values; with 2 values,
            // toggles 2 and 3 are hidden.
            if (item.DynamicOptionValues.Length > i)
                hasOption = true;
            else
                hasOption = false;

            m_toggles[i].gameObject.SetActive(hasOption);

            // First open and group refreshes select every existing option; a select refresh keeps
            // the player's selection so the same slots can be rerolled again.
            if(!isRefresh ||m_isGroupOptionChange)
                m_toggles[i].value = hasOption;

            m_newLabelObject[i].SetActive(false);
            m_toggleTitleLabels[i].gameObject.SetActive(hasOption);
            m_toggleDataLabels[i].gameObject.SetActive(hasOption);

            UILabel toggleTitleLabel = m_toggleTitleLabels[i];
            Color toggleTitleColor = NGUIMath.HexToColor(0xffffffff);

            m_toggleDataLabels[i].color = toggleTitleColor;
            toggleTitleLabel.color = toggleTitleColor;
        }
        

        for (int i = 0; i < item.DynamicOptionValues.Length; i++)
        {
            m_toggleTitleLabels[i].text = item.DynamicOptionValues[i].GetDesc();
            m_toggleDataLabels[i].text = item.DynamicOptionValues[i].GetValue();

            // On refresh a row counts as new when its toggle was on (the slots just rerolled) or
            // when the whole group changed; it moves down by m_newOptionLabelPosY and gets the new
            // label and a particle effect.
            if (isRefresh && (m_toggles[i].value || m_isGroupOptionChange))
            {
                m_toggleTitleLabels[i].transform.localPosition = new Vector3(m_toggleTitleLabels[i].transform.localPosition.x, -m_newOptionLabelPosY, 0);
                m_toggleDataLabels[i].transform.localPosition = new Vector3(m_toggleDataLabels[i].transform.localPosition.x, -m_newOptionLabelPosY, 0);
                m_newLabelObject[i].SetActive(true);
                SetToggleEffect(i);
            }
            else
            {
                m_toggleTitleLabels[i].transform.localPosition = new Vector3(m_toggleTitleLabels[i].transform.localPosition.x, 0, 0);
                m_toggleDataLabels[i].transform.localPosition = new Vector3(m_toggleDataLabels[i].transform.localPosition.x, 0, 0);
            }
        }

        // Recomputes the select price and the select button enablement from the toggle values just
        // set.
        OnToggleClick();

        m_materialScrollView.OnInventoryStackItemClick += OnMaterialItemClick;
        m_materialScrollView.OnInventoryStackMinusItemClick += OnMinusMaterialItemClick;

        SetMaterialData();

        NeedMaterialSlotSetting();

        // Both modes start on their gem buttons until a material is picked.
        SelectOptionChangeButtonState(true);
        GroupOptionChangeButtonState(true);
    }

    private void CreateMenuBar()
    {
        if (null == m_forgeMenuBar)
        {
            m_forgeMenuBar = GameObject.Instantiate(m_forgeMenuBarPrefab) as ForgeMenuBar;
            m_forgeMenuBar.transform.parent = transform;
            m_forgeMenuBar.transform.localPosition = Vector3.zero;
            m_forgeMenuBar.transform.localScale = Vector3.one;
        }

        // Runs on every call so the bar reflects the current item.
        m_forgeMenuBar.SetData(ForgeMenuDialogType.ExistingOptionChange, m_selectedItem, this);
    }

    /// <summary>
    /// Creates each slot once, then shows that material kind with the true flag, which
    /// OnMaterialItemClick replaces with false once a material is held; a slot click releases the
    /// held material.
    /// </summary>
    private void NeedMaterialSlotSetting()
    {
        if (null == m_groupChangeMaterialSlot)
        {
            m_groupChangeMaterialSlot = GameObject.Instantiate(m_materialSlotPrefab) as NeedMaterialSlot;
            m_groupChangeMaterialSlot.transform.parent = m_groupMaterialContainer.transform;
            m_groupChangeMaterialSlot.transform.localPosition = Vector3.zero;
            m_groupChangeMaterialSlot.transform.localScale = Vector3.one;
        }

        StackItemInfo groupChangeScrollInfo = StackItemTable.GetStackItemInfo(StackItemType.OptionGroupMaterial);

        m_groupChangeMaterialSlot.SetData(groupChangeScrollInfo.ID, true, GroupMaterialSlotClick);

        if (null == m_selectChangeMaterialSlot)
        {
            m_selectChangeMaterialSlot = GameObject.Instantiate(m_materialSlotPrefab) as NeedMaterialSlot;
            m_selectChangeMaterialSlot.transform.parent = m_selectMaterialContainer.transform;
            m_selectChangeMaterialSlot.transform.localPosition = Vector3.zero;
            m_selectChangeMaterialSlot.transform.localScale = Vector3.one;
        }
        
        StackItemInfo selectChangeScrollInfo = StackItemTable.GetStackItemInfo(StackItemType.OptionSelectMaterial);
        m_selectChangeMaterialSlot.SetData(selectChangeScrollInfo.ID, true, SelectMaterialSlotClick);
    }

    /// <summary>
    /// Collects one entry per material kind for the scroll view; kinds with no table entry are
    /// skipped.
    /// </summary>
    private void SetMaterialData()
    {
        List<StackInventoryItem> itemList = new List<StackInventoryItem>();

        for (int i = 0;i < m_materialStackItemTypes.Length; i++)
        {
            StackInventoryItem stackItem = GetMaterialData(m_materialStackItemTypes[i]);
            if (stackItem != null)
                itemList.Add(stackItem);
        }
        
        m_materialScrollView.setInventoryData(itemList.ToArray());
    }

    /// <summary>
    /// Returns the owned stack, or a placeholder built from the table with zeros when none is
    /// owned, so unowned kinds still appear; null only when the table has no entry.
    /// </summary>
    private StackInventoryItem GetMaterialData(StackItemType stackItemType)
    {
        StackInventoryItem stackItem = Engine.Instance.InventoryManager.GetStackInventoryItem(stackItemType);
        if (stackItem == null)
        {
            StackItemInfo stackItemInfo = StackItemTable.GetStackItemInfo(stackItemType);
            if (stackItemInfo == null)
                return null;

            stackItem = new StackInventoryItem(stackItemInfo.ID, 0, 0);
        }

        return stackItem;
    }

    /// <summary>
    /// Counts toggles that are both visible and on, so hidden rows never add to the price.
    /// </summary>
    public void OnToggleClick()
    {
        int selectCount = 0;

        for (int i = 0; i < m_toggles.Count; i++)
        {
            if (m_toggles[i].gameObject.activeSelf && m_toggles[i].value)
                selectCount++;
        }

        m_selectedChangePrice = CostCalculator(selectCount);

        m_costData.text = m_selectedChangePrice == 0 ? "0" : UIUnitConverter.GetCostWithCheckEvent(ServerEventType.Select_Option_Change, m_selectedChangePrice).ToString("##,###");
    }

    /// <summary>
    /// Returns the select price and, as a side effect, enables both select confirm buttons only
    /// when something is selected. With a grade price of 100, an extra cost of 30 and 4 slots: 4
    /// selected gives 100, 1 selected gives 100 + 30 × 3 = 190, and 0 selected gives 0 with the
    /// buttons disabled.
    /// </summary>
    private int CostCalculator(int count)
    {
        int cost = m_oneCellPrice;

        m_selectChangeUseGemConfirmButton.isEnabled = true;
        m_selectChangeConfirmButton.isEnabled = true;

        if (m_selectedItem.DynamicOptions == null || count == 0)
        {
            m_selectChangeUseGemConfirmButton.isEnabled = false;
            m_selectChangeConfirmButton.isEnabled = false;
            return 0;
        }
        
        // Unselected slots are counted against the length of the item's DynamicOptions.
        int slotCount = m_selectedItem.DynamicOptions.Length;

        if (count == slotCount) //모든 슬롯을 선택한 경우
            return cost;

        int remainCellCount = slotCount - count;

        return cost + (UnSelectedSlotCountCost * remainCellCount);
    }


    /// <summary>
    /// Dispatches every button in the dialog by comparing the clicked GameObject.
    /// </summary>
    public void OnButtonClick(GameObject target)
    {
        if (target == m_selectChangeUseGemConfirmButton.gameObject)
        {
            // Gem payment goes through a confirm dialog first; its confirm callback sends the
            // request and its cancel callback destroys the dialog.
            m_noticeDialog = Engine.Instance.UIContainer.CreateConfirmCancelNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.OptionChangeUseGemStoneStr), OnConfirmByBackButton, OnCancelByBackButton);
        }
        else if (target == m_selectChangeConfirmButton.gameObject)
        {
            m_isGroupOptionChange = false;
            // Material payment sends at once with the held select material ID.
            SendOptionChangeRequestPacket(m_selectedItem.ID, false, m_selectMaterialItemID, false, GetToggleState());

        }
        else if (target == m_groupChangeUseGemConfirmButton.gameObject)
        {
            m_noticeDialog = Engine.Instance.UIContainer.CreateConfirmCancelNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.OptionGroupChangeUseGemStoneStr), OnConfirmgroupByBackButton, OnCancelByBackButton);
        }
        else if (target == m_groupChangeConfirmButton.gameObject)
        {
            // A held prefix choice material first asks for a prefix; the chosen type arrives in
            // OnConfirmButtonFromSelectOptionDialog.
            if (m_selectedMaterialType == StackItemType.PrefixChoiceMaterial)
            {
                Engine.Instance.UIContainer.CreateSelectOptionDialog(m_selectedItem, OnConfirmButtonFromSelectOptionDialog);
            }
            else
            {
                m_isGroupOptionChange = true;
                SendOptionChangeRequestPacket(m_selectedItem.ID, false, m_groupMaterialItemID, true, GetToggleState());
            }
        }
        else if(target == m_questionButton.gameObject)
        {
            Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_Equip, SubHelpType.Help_Equip_3);
        }
        else if (target == m_cancelButton.gameObject)
        {
            fadeOutEffect();
        }
        else if(target == m_nextOptionPopup.gameObject)
        {
            CreateOptionValueInfoList();
        }
    }

    /// <summary>
    /// Shows what the item can roll, looked up by its type, grade, region and the prefix index of
    /// its current option group.
    /// </summary>
    private void CreateOptionValueInfoList()
    {
        DynamicOptionGroupElement dynamicOptionElement = DynamicOptionGroupTable.GetElement(m_selectedItem.DynamicOptionGroupID);
        DynamicOptionPrefixType optionChoiceType = (DynamicOptionPrefixType)dynamicOptionElement.PrefixIndex;

        ItemType type = m_selectedItem.Info.Type;
        GradeType grade = m_selectedItem.Info.Grade;
        int regionID = m_selectedItem.Info.RegionID;

        OptionDescriptionTable.Info OptionDescriptionInfo = OptionDescriptionTable.Get(type, grade, regionID, optionChoiceType);

        OptionInfoDialog optionInfoDialog = Engine.Instance.UIContainer.CreateOptionInfoDialog();
        optionInfoDialog.OpenDaialog(OptionDescriptionInfo);
    }

    /// <summary>
    /// Gem-paid select change; no material ID goes with it.
    /// </summary>
    void OnConfirmByBackButton()
    {
        m_isGroupOptionChange = false;
        SendOptionChangeRequestPacket(m_selectedItem.ID, true, StackItemTableID.Invalid, false, GetToggleState());
    }

    void OnConfirmgroupByBackButton()
    {
        m_isGroupOptionChange = true;
        SendOptionChangeRequestPacket(m_selectedItem.ID, true, StackItemTableID.Invalid, true, GetToggleState());
    }

    void OnCancelByBackButton()
    {
        Destroy(m_noticeDialog);
        m_noticeDialog = null;
    }

    void OnConfirmButtonFromSelectOptionDialog(DynamicOptionPrefixType prefixType)
    {        
        m_isGroupOptionChange = true;
        SendOptionChangeRequestPacket(m_selectedItem.ID, false, m_groupMaterialItemID, true, GetToggleState(), prefixType);        
    }

    /// <summary>
    /// Builds and sends one change request. Gem requests must pass CheckGemStone first and leave
    /// StackItemTableID unset. type picks Group over Select, and any prefix other than None makes
    /// it a Choice change. chageState lists the option indices to change.
    /// </summary>
    void SendOptionChangeRequestPacket(ItemID id, bool useGemStone, StackItemTableID stackItemID, bool type, byte[] chageState, DynamicOptionPrefixType prefixType = DynamicOptionPrefixType.None)
    {
        if (useGemStone)
        {
            if (!CheckGemStone(type))                
                return ;
        }

        ItemOptionChangeRequestPacket requestPacket = new ItemOptionChangeRequestPacket();
        requestPacket.ItemID = id;
        requestPacket.UseGem = useGemStone;

        if(prefixType != DynamicOptionPrefixType.None)
            requestPacket.ChangeType = ItemOptionChangeRequestPacket.OptionChangeType.Choice;
        else
            requestPacket.ChangeType = type ? ItemOptionChangeRequestPacket.OptionChangeType.Group : ItemOptionChangeRequestPacket.OptionChangeType.Select;
                
        if (!useGemStone)
            requestPacket.StackItemTableID = stackItemID;

        // Toggled indices are sent with group changes too.
        requestPacket.OptionPositions = chageState;

        // The prefix is attached only when the last material clicked was a prefix choice material.
        if(m_selectedMaterialType == StackItemType.PrefixChoiceMaterial )
            requestPacket.MagicOptionType = prefixType;

        PacketBoomerangForGameServer<ItemOptionChangeRequestPacket, ItemOptionChangeConfirmPacket> boom = new PacketBoomerangForGameServer<ItemOptionChangeRequestPacket, ItemOptionChangeConfirmPacket>(requestPacket);

        // Runs the send-and-wait as a coroutine on this component; ItemOptionChangePacketRecieved
        // gets the reply.
        StartCoroutine(boom.Go(this, ItemOptionChangePacketRecieved));
    }

    /// <summary>
    /// Compares the player's gems with the stored price for the mode, where an equal amount passes;
    /// when short, it opens the not-enough-goods dialog with that price and returns false.
    /// </summary>
    bool CheckGemStone(bool isGroup)
    {
        long userGem = Engine.Instance.InventoryManager.CurrentGem.RawValue;

        if (isGroup)
        {
            if (userGem >= m_groupChangePrice)
                return true;
        }
        else
        {
            if (userGem >= m_selectedChangePrice)
                return true;
        }

        Engine.Instance.UIContainer.CreateNotEnoughGoodsDialog(0, PurchaseType.GemStone, isGroup ? m_groupChangePrice: m_selectedChangePrice);
        return false;

    }


    void ItemOptionChangePacketRecieved(ItemOptionChangeConfirmPacket packet)
    {
        // Any result other than Success only clears m_savePacket and leaves the view unchanged.
        m_savePacket = null;

        if (packet.Result == ItemOptionChangeConfirmPacket.ErrorCode.Success)
        {
            m_savePacket = packet;
            AudioController.Play("UI_Effect_conversion");
            
            if(m_isGroupOptionChange)
                InstantiateEffect();

            SetRefreshData();
        }
    }

    /// <summary>
    /// Applies the reply in this order: material stack count and time, new options and group ID,
    /// gem total, re-equip if worn, then a refresh SetData, which needs the updated options to
    /// label the rows.
    /// </summary>
    void SetRefreshData()
    {
        //선택, 젬스톤, 그룹재생성 //개수, 남은시간
        InventoryManager inventoryManager = Engine.Instance.InventoryManager;
        inventoryManager.RefreshStackItem(m_savePacket.StackInventoryItem.StackItemTableID, m_savePacket.StackInventoryItem.Count, m_savePacket.StackInventoryItem.RemainSec, false);

        //변경된 옵션 정보 갱신
        List<DynamicOption> optionValue = new List<DynamicOption>();

        for (int i = 0; i < m_savePacket.dynamicOptions.Length; i++)
        {
            DynamicOption dynamicData = new DynamicOption();
            dynamicData.DynamicOptionValueID = m_savePacket.dynamicOptions[i].DynamicOptionValueID;
            dynamicData.OptionValuePosition = m_savePacket.dynamicOptions[i].OptionValuePosition;
            optionValue.Add(dynamicData);
        }
        
        m_selectedItem.DynamicOptions = optionValue.ToArray();
        m_selectedItem.DynamicOptionGroupID = m_savePacket.DynamicOptionGroupID;

        //젬스톤 갱신
        inventoryManager.CurrentGem = m_savePacket.Gem;

        if (m_selectedItem.IsEquip)
        {
            inventoryManager.EquipItem(m_selectedItem.ID, m_selectedItem.EquipIndex);
        }
        
        SetData(m_selectedItem, true);

    }

    void InstantiateEffect()
    {
        if (m_changeEffect == null)
            return ;

        GameObject effect = NGUITools.AddChild(m_changeEffectPos.gameObject, m_changeEffect);
        // The particle depth is set to the next free depth under the anchor so the effect draws
        // above it; the effect prefab needs a UIParticleSystem.
        effect.GetComponent<UIParticleSystem>().depth = NGUITools.CalculateNextDepth(m_changeEffectPos);
    }

    void SetToggleEffect(int parentIndex)
    {
        if (m_toggleEffect == null)
            return ;

        // Parented under the row's new label at a fixed offset so the effect follows that row.
        GameObject effect = NGUITools.AddChild(m_newLabelObject[parentIndex].gameObject, m_toggleEffect);
        effect.transform.localPosition = new Vector3(125, -10, 0);
        effect.GetComponent<UIParticleSystem>().depth = NGUITools.CalculateNextDepth(m_newLabelObject[parentIndex]);
    }

    /// <summary>
    /// Holds a clicked material. At most one material is held at a time, so taking a select
    /// material releases a held group material and the other way round. Each held material lowers
    /// its scroll view count by one until it is released.
    /// </summary>
    public void OnMaterialItemClick(StackItemTableID ID)
    {
        StackInventoryItem stackInventoryItem = Engine.Instance.InventoryManager.GetStackInventoryItem(ID);
        
        if(stackInventoryItem == null)
            return ;

        if (stackInventoryItem.Info.StackItemType == StackItemType.OptionSelectMaterial)
        {
            // Clicking the held select material again does nothing.
            if (m_selectMaterialItemID == ID)
                return;

            m_selectedMaterialType = stackInventoryItem.Info.StackItemType;

            SelectOptionChangeButtonState(false);

            m_selectMaterialItemID = ID;
            m_selectChangeMaterialSlot.SetData(ID, false, SelectMaterialSlotClick);

            RendererCountChecker(ID, true);

            if (m_groupMaterialItemID != StackItemTableID.Invalid)
                GroupMaterialSlotClick();
        }

        if (stackInventoryItem.Info.StackItemType == StackItemType.OptionGroupMaterial 
            || stackInventoryItem.Info.StackItemType == StackItemType.PrefixChoiceMaterial)
        {
            // Any held group material is released first, so the equality check below only matches
            // an Invalid ID; clicking the held group material again releases and re-takes it.
            if (m_groupMaterialItemID != StackItemTableID.Invalid)
                GroupMaterialSlotClick();

            if (m_groupMaterialItemID == ID)
                return;

            m_selectedMaterialType = stackInventoryItem.Info.StackItemType;
            
            GroupOptionChangeButtonState(false);

            m_groupMaterialItemID = ID;
            m_groupChangeMaterialSlot.SetData(ID, false, GroupMaterialSlotClick);

            RendererCountChecker(ID, true);

            if (m_selectMaterialItemID != StackItemTableID.Invalid)
                SelectMaterialSlotClick();
        }
	}

    /// <summary>
    /// The minus button releases whichever held material matches the clicked kind.
    /// </summary>
    public void OnMinusMaterialItemClick(StackItemTableID ID)
    {
        StackInventoryItem stackInventoryItem = Engine.Instance.InventoryManager.GetStackInventoryItem(ID);

        if(stackInventoryItem == null)
            return ;

        if (stackInventoryItem.Info.StackItemType == StackItemType.OptionSelectMaterial)
        {
            SelectMaterialSlotClick();
        }

        if (stackInventoryItem.Info.StackItemType == StackItemType.OptionGroupMaterial
            || stackInventoryItem.Info.StackItemType == StackItemType.PrefixChoiceMaterial)
        {
            GroupMaterialSlotClick();
        }
    }

    /// <summary>
    /// true shows the gem confirm button and false the material confirm button; exactly one of the
    /// two is active.
    /// </summary>
    private void SelectOptionChangeButtonState(bool useGem)
    {
        m_selectChangeUseGemConfirmButton.gameObject.SetActive(useGem);
        m_selectChangeConfirmButton.gameObject.SetActive(!useGem);
    }

    private void GroupOptionChangeButtonState(bool useGem)
    {
        m_groupChangeUseGemConfirmButton.gameObject.SetActive(useGem);
        m_groupChangeConfirmButton.gameObject.SetActive(!useGem);
    }

    /// <summary>
    /// Releases the held select material: gives one back to its scroll view count, clears the slot
    /// and switches back to the gem button. Both slots are created together in
    /// NeedMaterialSlotSetting, so the null check only stops calls before the first SetData.
    /// </summary>
    private void SelectMaterialSlotClick()
    {
        if(m_groupChangeMaterialSlot != null)
        {
            if (m_selectMaterialItemID == StackItemTableID.Invalid)
                return;

            RendererCountChecker(m_selectMaterialItemID, false);
            m_selectMaterialItemID = StackItemTableID.Invalid;

            m_selectChangeMaterialSlot.DataClear();

            SelectOptionChangeButtonState(true);
        }
    }

    /// <summary>
    /// Releases the held group or prefix material in the same way, doing nothing when none is held.
    /// </summary>
    private void GroupMaterialSlotClick()
    {
        if (m_selectChangeMaterialSlot != null)
        {
            if (m_groupMaterialItemID == StackItemTableID.Invalid)
                return ;

            RendererCountChecker(m_groupMaterialItemID, false);
            m_groupMaterialItemID = StackItemTableID.Invalid;
            m_groupChangeMaterialSlot.DataClear();

            GroupOptionChangeButtonState(true);
        }
    }

    /// <summary>
    /// countChangeType true lowers, and false raises, the displayed count by one on every renderer
    /// with that ID.
    /// </summary>
    private void RendererCountChecker(StackItemTableID id, bool countChangeType)
    {
        List<MaterialItemRenderer> itemList = m_materialScrollView.materialRendererList;

        for(int i = 0; i < itemList.Count; i ++)
        {
            if(itemList[i].m_stackTableID == id)
            {
                if(countChangeType)
                    itemList[i].DecreaseBaseCount();
                else
                    itemList[i].IncreaseBaseCount();
            }
        }
    }

    /// <summary>
    /// Returns the indices of toggles that are on; toggles 0 and 2 on give {0, 2}.
    /// </summary>
    byte[] GetToggleState()
    {
        List<byte> sendState = new List<byte>();

        for (byte i = 0; i < m_toggles.Count; i++)
        {
            if(m_toggles[i].value == true)
                sendState.Add(i);
        }

        return sendState.ToArray();
    }

    /// <summary>
    /// Leaving through the forge menu closes this dialog.
    /// </summary>
    public void OnForgeMenuClick()
    {
        fadeOutEffect();
    }

}
