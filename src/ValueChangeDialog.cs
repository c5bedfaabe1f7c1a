/*
 * Rerolls the value of one equipment item, paid for either with a value change material or with
 * gems. SetData fills the labels, the item renderer, the gem cost and a single-material scroll
 * view for the item's category. Picking the material in the scroll view puts it into the slot and
 * swaps the gem button for the confirm button; clicking the slot or the scroll view's minus undoes
 * that. Either button sends ItemValueChangeRequestPacket, and OnRecieveItemValueChange applies the
 * returned value, material count and gem total, then redraws. m_materialItemID, m_oldValue and
 * m_isMaxValue carry the selection, the shown current value and the at-maximum state between these
 * steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using ServerLibrary.Packets;
using Assets.Script.Engine;
using Assets.Script.Common;

public class ValueChangeDialog : DialogComponent, ForgeLinker
{
    public UILabel m_titleLabel = null;
    public UILabel m_itemValueLabel = null;
    public UILabel m_itemLevelLimitLabel = null;
    public UILabel m_nowValueTitleLabel = null;
    public UILabel m_nextValueTitleLabel = null;
    public UILabel m_needMaterialTitle = null;
    public UILabel m_itemOptionData = null;
    public UILabel m_newItemOptionData = null;
    public UILabel m_confirmButtonLabel = null;
    public UILabel m_minMaxValueLabel = null;
    public UILabel m_valueChangeInfoLabel = null;
    public UILabel m_costInfoLabel = null;
    public UnityEngine.GameObject m_container = null;
    public UISprite m_oldMaxMark;
    public UISprite m_newMaxMark;
    public UILabel m_valueTitleUnit0 = null;
    public UILabel m_valueTitleUnit1 = null;
    public ForgeMenuBar m_forgeMenuBarPrefab = null;
    public GameObject m_materialRendererContainer = null;
    public NeedMaterialSlot m_materialSlotPrefab = null;
    public MaterialScrollView m_materialScrollView = null;
    public InventoryRenderer m_inventoryRendererPrefeb = null;
    public Animator m_valueChangeAnimator = null;

    public UIButton m_confirmUseGemButton = null;
    public UIButton m_confirmButton = null;
    public UIButton m_cancelButton = null;
    public UIButton m_questionButton = null;

    public UnityEngine.GameObject m_changeEffect = null;
    public UnityEngine.GameObject m_changeEffectPos = null;
    public UnityEngine.GameObject m_levelArrowObject = null;

    private InventoryItem m_selectedItem;
    /// <summary>
    /// Material chosen for the next request. StackItemTableID.Invalid means none is selected, and
    /// it is also what the gem path sends.
    /// </summary>
    private StackItemTableID m_materialItemID;

    private InventoryRenderer m_inventoryRenderer;

    private ForgeMenuBar m_forgeMenuBar = null;
    private NeedMaterialSlot m_materialSlot = null;

    public UILabel m_gradeLabel;
    public UISprite m_gradeSprite;

    /// <summary>
    /// Value shown as current: the item's value at SetData and after each successful change.
    /// CheckMaxLevel compares it with the item's MaxValue.
    /// </summary>
    private int m_oldValue;
    /// <summary>
    /// Gem cost taken from the item's grade table entry; used by the gem check and the not-enough
    /// dialog.
    /// </summary>
    private int m_changeCost;

    /// <summary>
    /// Set once the value reaches the maximum; while set, selecting a material only shows a notice.
    /// </summary>
    private bool m_isMaxValue;
    protected override void Start()
    {
        base.Start();
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ValueChange);
        m_confirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ValueChange);
        m_valueChangeInfoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ValueChangeTip);
        // Confirm stays disabled until a material is selected.
        m_confirmButton.isEnabled = false;
    }

    protected override void Dispose()
    { 
        base.Dispose();
        // Refreshes the inventory manager after the base cleanup when the dialog is disposed.
        Engine.Instance.InventoryManager.Refresh();
    }

    public void SetData(InventoryItem item)
    {
        m_selectedItem = item;

        CreateMenuBar();

        // No material is selected when an item is set.
        m_materialItemID = StackItemTableID.Invalid;

        bool isLevelUp;
        // RequireLvCheck returns the required-level text and, through isLevelUp, whether the level
        // arrow is shown.
        m_itemLevelLimitLabel.text = UIUnitConverter.RequireLvCheck(item.Info.RequireLv, Engine.Instance.PlayerInfo.Level.RawValue, out isLevelUp, ItemCategory.Equip);
        m_levelArrowObject.SetActive(isLevelUp);

        // Storing the value before CheckMaxLevel lets an item already at its maximum open with
        // both buttons disabled.
        m_oldValue = item.GetValue();
        CheckMaxLevel();

        m_itemOptionData.text = m_oldValue.ToString();

        //선택된 아이템의 종류를 따름
        m_valueTitleUnit0.text = item.ValueTypeString;

        m_valueTitleUnit1.text = item.ValueTypeString;

        m_minMaxValueLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MinimumValue) + " " + item.Info.MinValue + " ~ " +
            UIStringDatas.GetStringData(UIStringDatas.StringData.MaximumValue) + " " + item.Info.MaxValue;

        m_nowValueTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Now) +
                                    " " + item.ValueTypeString;

        m_nextValueTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Change) +
                                     " " + item.ValueTypeString;

        // The new value is unknown until the server replies.
        m_newItemOptionData.text = "?";

        m_needMaterialTitle.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NeedMaterial);

        m_itemValueLabel.text = item.GetValueDescAppendLevelValue;

        // The item renderer is created once and reused on later SetData calls.
        if (m_inventoryRenderer == null)
        {
            m_inventoryRenderer = Instantiate<InventoryRenderer>(m_inventoryRendererPrefeb);

            m_inventoryRenderer.transform.parent = m_container.transform;
            m_inventoryRenderer.transform.localScale = Vector3.one;
            m_inventoryRenderer.transform.localPosition = Vector3.zero;
        }
        m_inventoryRenderer.setData(item, null);

        ItemGradeInfo gradeInfo = ItemGradeTable.GetGradeInfo(item.GetGradeKey());
        m_changeCost = gradeInfo.Need_ValueChangeGem;

        // The shown cost goes through the event adjustment for Item_Value_Change. The "##,###"
        // format groups thousands, so 12000 shows as "12,000" and a zero cost shows as an empty
        // string.
        m_costInfoLabel.text = UIUnitConverter.GetCostWithCheckEvent(ServerEventType.Item_Value_Change, m_changeCost).ToString("##,###");

        // Scroll view clicks select the material, and its minus clicks deselect it.
        m_materialScrollView.OnInventoryStackItemClick += OnMaterialItemClick;
        m_materialScrollView.OnInventoryStackMinusItemClick += UnSelectButton;

        SetMaterialStackItemRenderer(item.Info.NativeCategory);

        // Starts in gem mode, with the gem button visible and the material confirm button hidden.
        ShowButtonState(false);

        SetGradeSprite();
    }

    private void SetMaterialStackItemRenderer(ItemCategory nativeItemCategory)
    {
        // The slot is created once, at the container's origin with unit scale.
        if (m_materialSlot == null)
        {
            m_materialSlot = Instantiate<NeedMaterialSlot>(m_materialSlotPrefab);

            m_materialSlot.transform.parent = m_materialRendererContainer.transform;
            m_materialSlot.transform.localPosition = Vector3.zero;
            m_materialSlot.transform.localScale = Vector3.one;
        }

        // Guardian equipment needs the guardian material; every other category uses the normal
        // value change material.
        StackItemTableID needMaterialID = (nativeItemCategory == ItemCategory.GuardianEquip) ? 
            StackItemTable.GetStackItemInfo(StackItemType.GuardianValueChangeMaterial).ID : 
            StackItemTable.GetStackItemInfo(StackItemType.ValueChangeMaterial).ID;

        m_materialSlot.SetData(needMaterialID, true, MaterialSlotClick);

        List<StackInventoryItem> materialScrollItemList = new List<StackInventoryItem>();

        StackInventoryItem stackItem = new StackInventoryItem();
        InventoryManager inventoryManager = Engine.Instance.InventoryManager;
        // The scroll view always gets exactly one entry for the needed material. When the player
        // owns none, the count and remaining seconds are 0 and the entry still appears.
        StackInventoryItem stackTableItem = inventoryManager.GetStackInventoryItem(needMaterialID);

        stackItem.StackItemTableID = needMaterialID;
        stackItem.Count = (stackTableItem == null) ? 0 : stackTableItem.Count;
        stackItem.RemainSec = (stackTableItem == null) ? 0 : stackTableItem.RemainSec;
        
        materialScrollItemList.Add(stackItem);

        m_materialScrollView.setInventoryData(materialScrollItemList.ToArray());
    }

    private void SetGradeSprite()
    {
        SetItemGrade(m_gradeSprite, m_gradeLabel);
    }

    private void SetItemGrade(UISprite gradeSprte, UILabel gradeLabel)
    {
        gradeLabel.text = UIUnitConverter.GetItemGradeText(m_selectedItem);
        gradeSprte.spriteName = UIUnitConverter.GetItemGradeSpriteName(m_selectedItem);
    }

    private void CreateMenuBar()
    {
        if (m_forgeMenuBar == null)
        {
            m_forgeMenuBar = Instantiate<ForgeMenuBar>(m_forgeMenuBarPrefab);

            m_forgeMenuBar.transform.parent = gameObject.transform;
            m_forgeMenuBar.transform.localPosition = Vector3.zero;
            m_forgeMenuBar.transform.localScale = Vector3.one;
        }

        // Passes this dialog as the ForgeLinker, together with the ValueChange type and the
        // selected item.
        m_forgeMenuBar.SetData(ForgeMenuDialogType.ValueChange, m_selectedItem, this);
    }

    public void OnButtonClick(GameObject target)
    {
        // Buttons are told apart by comparing the clicked GameObject; any other target falls
        // through to fadeOutEffect.
        if (target == m_confirmButton.gameObject)
        {
            SendValueRequestPacket(m_selectedItem.ID, m_materialItemID);
            // Disabled right after sending, so a second click cannot repeat the request before the
            // reply.
            m_confirmButton.isEnabled = false;
            return;
        }

        if (target == m_confirmUseGemButton.gameObject)
        {
            // The gem path asks for confirmation first; only its confirm callback sends the
            // request.
            Engine.Instance.UIContainer.CreateConfirmCancelNoticeDialog(0
                , UIStringDatas.GetStringData(UIStringDatas.StringData.Notice)
                , UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm)
                , UIStringDatas.GetStringData(UIStringDatas.StringData.ValueChangeUseGemStoneStr)
                , CreateGemStoneUseNoticeDialog);
            return;
        }

        if (target == m_questionButton.gameObject)
        {
            Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_Equip, SubHelpType.Help_Equip_4);
            return;
        }

        fadeOutEffect(0);
    }
    
    // StackItemTableID.Invalid는 젬stone으로 변경할 것이라는 뜻
    private void CreateGemStoneUseNoticeDialog()
    {
        SendValueRequestPacket(m_selectedItem.ID, m_materialItemID ,true);
    }

    private void SendValueRequestPacket(ItemID id, StackItemTableID stackItemID, bool useGem = false )
    {
        // A gem request stops here when the player lacks gems; CheckGemStone shows its own dialog.
        if (useGem)
        {
            if (CheckGemStone() == false)
            {
                return;
            }
        }

        ItemValueChangeRequestPacket packet = new ItemValueChangeRequestPacket();

        packet.ItemID = id;
        // A gem request sends Invalid as the material and keeps it, so the reply handler lowers no
        // material count.
        packet.StackItemTableID = useGem ? StackItemTableID.Invalid : stackItemID;
        m_materialItemID = useGem ? StackItemTableID.Invalid : stackItemID;
        packet.UseGem = useGem;

        var boomerang = new PacketBoomerangForGameServer<ItemValueChangeRequestPacket, ItemValueChangeConfirmPacket>(packet);
        StartCoroutine(boomerang.Go(this, OnRecieveItemValueChange));
    }

    private bool CheckGemStone()
    {
        // Example: 500 gems against a cost of 300 passes, while 200 opens the not-enough dialog
        // with 300 and sends nothing.
        long usingGem = Engine.Instance.InventoryManager.CurrentGem.RawValue;

        if (usingGem >= m_changeCost)
        {
            return true;
        }

        // 보석 구매할 수 있다 알려줘야함    
        Engine.Instance.UIContainer.CreateNotEnoughGoodsDialog(0, PurchaseType.Gem, m_changeCost);

        return false;
    }
    
    private void OnRecieveItemValueChange(ItemValueChangeConfirmPacket packet)
    {
        // A failed reply leaves the item, the inventory and the display unchanged.
        if (!packet.IsSuccess)
        {
            return;
        }

        // The server's value is written onto the item, which is then stored back into the
        // inventory.
        m_selectedItem.Value = packet.ItemValue;

        Engine.Instance.InventoryManager.AddOrAppendItem(m_selectedItem);

        //StackItem를 물고 있다면
        if (m_materialItemID != StackItemTableID.Invalid)
        {
            // The material's inventory count drops by one only now, after the server confirms.
            // RefreshStackItem gets the new count and the unchanged remaining seconds.
            StackInventoryItem materialItem = Engine.Instance.InventoryManager.GetStackInventoryItem(m_materialItemID);
            materialItem.Count--;

            Engine.Instance.InventoryManager.RefreshStackItem(m_materialItemID, materialItem.Count, materialItem.RemainSec);
        }

        // The gem total is taken from the reply rather than computed here.
        Engine.Instance.InventoryManager.CurrentGem = packet.Gem;

        // The redraw comes after the inventory update because it rebuilds the material list from
        // inventory counts.
        InstantiateEffect();
        RefreshOptionData(m_selectedItem);
    }

    private void RefreshOptionData(InventoryItem item)
    {
        m_selectedItem = item;
        // Clears the selection so the next change starts in gem mode.
        m_materialItemID = StackItemTableID.Invalid;

        // Order matters: the current-value label gets m_oldValue before it is overwritten.
        // Example: a change from 40 to 47 shows 40 as now and 47 as changed, and m_oldValue
        // becomes 47 for the next change.
        m_itemOptionData.text = m_oldValue.ToString();
        m_oldValue = item.GetValue();
        m_newItemOptionData.text = (item.GetValue()).ToString();
        m_itemValueLabel.text = item.GetValueDescAppendLevelValue;

        //다 다시 초기화
        SetMaterialStackItemRenderer(item.Info.NativeCategory);

        ShowButtonState(false);
        // Re-enables the gem button; CheckMaxLevel below disables both buttons again if the new
        // value reached the maximum.
        m_confirmUseGemButton.isEnabled = true;

        m_inventoryRenderer.setData(item, null);

        CheckMaxLevel();

        SetGradeSprite();
    }

    // 최대 레벨에 이를 경우 입력 버튼들 막아냄
    private void CheckMaxLevel()
    {
        // Example: with MaxValue 50, a value of 50 disables both buttons, while 49 leaves them as
        // they are, since this method only disables.
        if (m_oldValue >= m_selectedItem.Info.MaxValue)
        {
            m_confirmUseGemButton.isEnabled = false;
            m_confirmButton.isEnabled = false;
            m_isMaxValue = true;
        }
    }

    private void InstantiateEffect()
    {
        // Without an effect prefab, neither the sound nor the effect plays.
        if (m_changeEffect == null)
        {
            return;
        }

        AudioController.Play("UI_Effect_conversion");

        GameObject effectObject = NGUITools.AddChild(m_changeEffectPos.gameObject, m_changeEffect);
        // Gives the particles a depth above the widgets already under the effect position, so they
        // draw over them.
        effectObject.GetComponent<UIParticleSystem>().depth = NGUITools.CalculateNextDepth(m_changeEffectPos);
    }

    public void OnMaterialItemClick(StackItemTableID ID)
    {
        StackInventoryItem item = Engine.Instance.InventoryManager.GetStackInventoryItem(ID);
        // A material the player does not own is ignored.
        if (item == null)
        {
            return;
        }

        // At the maximum a short notice shows and no material is selected.
        if(m_isMaxValue)
        {
            Engine.Instance.UIContainer.CreateNotice(false, UIStringDatas.GetStringData(UIStringDatas.StringData.NowMaxValue), null, string.Empty, NoticeWindow.CloseType.Timer, 0.5f, -1);
            m_confirmButton.isEnabled = false;
            return;
        }

        // 재료 Slot이 없으면 return
        if (m_materialSlot == null)
        {
            return;
        }

        // Clicking the already selected material does nothing, so its shown count is not lowered
        // twice.
        if(m_materialItemID == ID)
        {
            return;
        }

        ShowButtonState(true);
        m_materialSlot.SetData(ID, false, MaterialSlotClick);
        m_materialItemID = ID;
        // Lowers the shown count in the scroll view by one; the inventory count itself changes
        // only in the reply handler.
        RendererCountChecker(ID,true);
        m_confirmButton.isEnabled = true;
        // Switches to material mode: confirm enabled, gem button disabled.
        m_confirmUseGemButton.isEnabled = false;
    }



    /// <summary>
    /// Deselects whatever material is selected, whichever ID was clicked.
    /// </summary>
    public void UnSelectButton(StackItemTableID ID)
    {
        MaterialSlotClick();
    }

    public void MaterialSlotClick()
    {
        if (m_materialSlot != null)
        {
            // The shown count goes back up by one for the deselected material before its ID is
            // cleared.
            RendererCountChecker(m_materialItemID, false);
            m_materialItemID = StackItemTableID.Invalid;

            m_materialSlot.DataClear();
            m_confirmButton.isEnabled = false;
            m_confirmUseGemButton.isEnabled = true;
            ShowButtonState(false);
        }
    }

    private void ShowButtonState(bool notUseGem)
    {
        // Exactly one of the two buttons is active: true shows the material confirm button, false
        // shows the gem button.
        m_confirmUseGemButton.gameObject.SetActive(!notUseGem);
        m_confirmButton.gameObject.SetActive(notUseGem);
    }

    private void RendererCountChecker(StackItemTableID id, bool countChangeType)
    {
        // countChangeType == true이면 stack renderer의 count를 하나 감소
        // countChangeType == false이면 stack renderer의 count를 하나 증가
        List<MaterialItemRenderer> rendererList = m_materialScrollView.materialRendererList;

        for(int i = 0; i < rendererList.Count; i++)
        {
            // Every renderer with a matching ID is changed, not only the first one.
            if(rendererList[i].m_stackTableID != id)
            {
                continue;
            }

            if(countChangeType == true)
            {
                rendererList[i].DecreaseBaseCount();
            }
            else
            {
                rendererList[i].IncreaseBaseCount();
            }
        }
    }
    
    public void OnForgeMenuClick()
    {
        fadeOutEffect(0);
    }

}
