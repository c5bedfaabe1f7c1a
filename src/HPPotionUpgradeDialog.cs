/*
 * Lets the player turn a stack of potions into upgraded potions at a fixed ratio of five materials
 * per result. SetData sets the allowed result count from the stack size, builds the result preview
 * and up to five material slots, and places the slider. The plus/minus buttons and the slider then
 * move m_expectedNewItem, and SetCountLabels clamps it and refreshes the count, remainder and
 * price. The upgrade button checks materials and gold and sends a produce request with the chosen
 * count. On a success reply the dialog updates inventory and gold and plays the success effect;
 * when that effect ends it opens the result dialog and closes itself.
 */
using Assets.Script;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using System;
using System.Collections.Generic;
using UnityEngine;

public class HpPotionUpgradeDialog : DialogComponent
{
    /// <summary>
    /// Materials used per produced item: it divides the stack count to get the maximum, gates the
    /// upgrade, caps the material slots shown, and multiplies the chosen count to get the
    /// remainder.
    /// </summary>
    private const int       m_needItemCountForUpgrade = 5;

    #region Component Field
    public InventoryRenderer                m_itemRendererPrefeb;               //Inventory item renderer prefeb
    public InventoryEquipSlot               m_equipSlotPrefeb;                  //Inventory Equip Slote Prefeb
    public UIAnimationEventTrigger          m_successEffect;                    //성공시 보여줄 이펙트
    public UITextureLoaderFromAssetBundle[] m_successEffectIcons;

    public UnityEngine.GameObject           m_newItemRendererParent;            //신규 아이템이 보여질 렌더러의 부모객체
    /// <summary>
    /// Indexed by the slot loop in SetEquipItemRenderer, one parent per material shown, so it needs
    /// an entry for each slot up to five.
    /// </summary>
    public UnityEngine.GameObject[]         m_equipItemRenererParents;          //소모용 아이템이 보여질 렌더러의 부모객체

    public UILabel                          m_titleLabel;                       //타이틀 라벨
    public UILabel                          m_newCountBottomLabel;              //아이템의 하단에 붙어있는 수량라벨
    public UILabel                          m_currentCountLabel;                //지정수량 이후 남은 잔여재료의 수량라벨
    public UILabel                          m_noticeLabel;                      //강화 수량정보에 대한 설명
    public UILabel                          m_upgradeButtonLabel;               //강화버튼 라벨
    public UILabel                          m_upgradePriceLabel;                //강화에 사용해야하는 비용

    public UIButton                         m_closeButton;                      //닫기 버튼
    public UIButton                         m_upgradeButton;                    //강화버튼
    public UIButton                         m_plusButton;                       //수량증가 버튼
    public UIButton                         m_minusButton;                      //수량감소 버튼

    public UIProgressBar                    m_countSlider;                      //수량지정 슬라이더
    #endregion

    #region Internal Field
    private StackInventoryItem                      m_selectedItem;             //선택된 아이템
    private InventoryRenderer                       m_newItemRenderer;          //신규 아이템 렌더러
    /// <summary>
    /// Number of results to produce; SetCountLabels keeps it between 1 and m_maxNewItemCount before
    /// it is shown, priced or sent.
    /// </summary>
    private int                                     m_expectedNewItem;          //예상조합수
    private int                                     m_maxNewItemCount;          //최대 조합수
    /// <summary>
    /// Number of material slots created, at most five; IsCanUpgrade refuses when it is below five.
    /// </summary>
    private int                                     m_materialCount;            //필요한 재료의 개수
    /// <summary>
    /// Last price computed by SetPrice; it keeps its previous value, zero at first, until SetPrice
    /// runs with a table entry.
    /// </summary>
    private int                                     m_upgradePrice;             //조합금액
    /// <summary>
    /// Preview item whose Count follows m_expectedNewItem; after a successful reply it is replaced
    /// by an item built from the server data, which OnFinishedEffect then shows.
    /// </summary>
    private StackInventoryItem                      m_resultItem;               //조합결과 정보
    private List<InventoryEquipSlot>                m_equippedItems = new List<InventoryEquipSlot>();  //재료 아이템 리스트

    /// <summary>
    /// Set false when fewer than five materials exist; AddMaterial then ignores input, and
    /// SetCountLabels pins the slider at zero and disables it.
    /// </summary>
    private bool m_isEnableCountEvent = true;                                   //강화가 가능한 상태인가?
    /// <summary>
    /// Cleared after a successful upgrade so the slider and the plus/minus buttons stop changing
    /// the count.
    /// </summary>
    private bool m_activeInput = true;                                          //조정가능 상태인가?
    #endregion

    public void SetData(StackInventoryItem item)
    {
        m_selectedItem = item;

        // Maximum results the stack allows, clamped to 1–20: 37 potions give 7, 150 give 30 capped
        // to 20, and 3 give 0 raised to 1.
        m_maxNewItemCount = m_selectedItem.Count / m_needItemCountForUpgrade;

        if (m_maxNewItemCount > 20)
        {
            m_maxNewItemCount = 20;
        }
        else if (m_maxNewItemCount < 1)
        {
            m_maxNewItemCount = 1;
        }

        // CreateNewRenderer and SetEquipItemRenderer must come before SetSliderValuePos, since the
        // slider position uses m_expectedNewItem and a count refresh writes into m_resultItem and
        // m_newItemRenderer.
        SetLabel();
        CreateNewRenderer();
        SetEquipItemRenderer();

        // SetData does not call SetCountLabels itself; the count, remainder and price labels are
        // filled by OnSliderValueChange or AddMaterial.
        SetSliderValuePos();
        SetSuccessEffect();
    }

    private void SetSuccessEffect()
    {
        foreach(UITextureLoaderFromAssetBundle loader in m_successEffectIcons)
        {
            loader.SetTextureName(m_selectedItem.Info.IconID);
        }

        // Subscribes OnFinishedEffect so the result dialog opens when the success animation ends.
        m_successEffect.onFinishedEvent += OnFinishedEffect;
    }

    private void SetLabel()
    {
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PotionUpgradeTitle);
        m_noticeLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.PotionUpgradeNotice),
            UIDefines.SystemGradeToDisplayGrade(m_selectedItem.Info.Grade));

        m_upgradeButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PotionUpgrade);
    }

    private void CreateNewRenderer()
    {
        m_newItemRenderer = Instantiate(m_itemRendererPrefeb);

        m_newItemRenderer.transform.parent = m_newItemRendererParent.transform;
        m_newItemRenderer.transform.localPosition = Vector3.zero;
        m_newItemRenderer.transform.localScale = new Vector3(0.85f, 0.85f, 0.0f);

        // The result type comes from the produce table: the selected item's ProducedId gives the
        // produce entry, whose RewardID names the stack item produced; the preview starts at a
        // count of 1.
        var producedInfo = ItemProducedTable.GetByProduceID(m_selectedItem.Info.ProducedId);
        var stackInfo = StackItemTable.GetInfo(new StackItemTableID(producedInfo.RewardID));

        m_resultItem = new StackInventoryItem(stackInfo.ID, 1, 0);
        m_newItemRenderer.setData(m_resultItem, null);
    }

    private void SetEquipItemRenderer()
    {
        // Removes slots from an earlier call so a repeated SetData does not stack renderers.
        DestroyEquipRenderer();
        // All slots share this one count-1 item carrying the selected stack's id and remaining
        // time, so each slot stands for a single potion.
        StackInventoryItem equipItem = new StackInventoryItem(m_selectedItem.StackItemTableID, 1, m_selectedItem.RemainSec);
        m_materialCount = 0;

        for (int i = 0; i < m_selectedItem.Count; i++)
        {
                
            // Stops after five slots, so the loop creates min(stack count, 5) slots: 12 potions
            // give 5 and 3 give 3.
            if ((m_materialCount + 1) > m_needItemCountForUpgrade)
            {
                break;
            }

            InventoryEquipSlot equipItemSlot = Instantiate(m_equipSlotPrefeb);

            equipItemSlot.transform.parent = m_equipItemRenererParents[i].transform;
            equipItemSlot.transform.localPosition = Vector3.zero;
            equipItemSlot.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);

            equipItemSlot.EmptyData();
            m_equippedItems.Add(equipItemSlot);
            equipItemSlot.SetData(equipItem, null);
            m_materialCount++;
        }

        // This is 1 when five slots were made and 0 otherwise; SetCountLabels later raises 0 to 1.
        m_expectedNewItem = m_materialCount / m_needItemCountForUpgrade;

        if (m_materialCount < m_needItemCountForUpgrade)
        {
            m_isEnableCountEvent = false;
        }
    }

    private void DestroyEquipRenderer()
    {
        if (m_equippedItems.Count == 0) return;

        foreach (InventoryEquipSlot slot in m_equippedItems)
        {
            Destroy(slot.gameObject);
        }
        m_equippedItems.Clear();
    }

    private void SetCountLabels()
    {
        // With too few materials the slider is forced to zero and turned off, yet the labels below
        // still show a count of 1.
        if (m_isEnableCountEvent == false)
        {
            m_countSlider.value = 0.0f;
            m_countSlider.enabled = false;
        }

        //조합가능수에 따른 예상 조합수량 제한 처리
        if (m_expectedNewItem > m_maxNewItemCount)
        {
            m_expectedNewItem = m_maxNewItemCount;
        }
        else if (m_expectedNewItem < 1)
        {
            m_expectedNewItem = 1;
        }

        // The preview item is updated in place and passed to the renderer again so it shows the
        // new count.
        m_resultItem.Count = m_expectedNewItem;
        m_newItemRenderer.setData(m_resultItem, null);

        m_newCountBottomLabel.text = m_expectedNewItem.ToString();      //예상수량
        // Example: 37 potions with 7 results leave 37 - 35 = 2; with 3 potions and the minimum of
        // 1 result this is -2, which the label shows as 0.
        int remain = m_selectedItem.Count - (m_expectedNewItem* m_needItemCountForUpgrade);              //남은물료 수량

        m_currentCountLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PotionUpgradeCount) + (remain < 0 ? 0 : remain);
        SetPrice();
    }

    /// <summary>
    /// Steps m_expectedNewItem up or down by count, then refreshes the labels and moves the slider
    /// to match. Input is ignored after a successful upgrade or when fewer than five materials
    /// exist.
    /// </summary>
    private void AddMaterial(bool isAdd, int count = 1)
    {
        if (m_activeInput == false)
        {
            return;
        }
        if (m_isEnableCountEvent == false)
        {
            return;
        }
        
        if (isAdd)
        {
            // Adds only while the result stays within the maximum, so at 7 of 7 the plus button
            // does nothing.
            if ((m_expectedNewItem + count) <= m_maxNewItemCount)
            {
                m_expectedNewItem += count;
            }
        }
        else
        {
            // Subtracts only when above 1, so with the default count of 1 the value never drops
            // below 1.
            if (m_expectedNewItem > 1)
                m_expectedNewItem -= count;
        }

        SetCountLabels();
        // Moves the slider so it matches the change made by the button.
        SetSliderValuePos();
    }

    /// <summary>
    /// Maps the slider's 0..1 range onto 1..max by scaling, adding 1 and truncating. With a max of
    /// 7, 0.5 gives 3.5 + 1 = 4.5 → 4, 0 gives 1, and 1.0 gives 8, which SetCountLabels clamps back
    /// to 7.
    /// </summary>
    public void OnSliderValueChange()
    {
        if (m_activeInput == false)
        {
            return;
        }

        float value = m_countSlider.value * m_maxNewItemCount;        
        m_expectedNewItem = (int)(value + 1);
        SetCountLabels();
    }

    private void SetSliderValuePos()
    {
        // Inverse of OnSliderValueChange: (expected - 1) / (max - 1), so 4 of 7 gives 3/6 = 0.5,
        // which maps back to 4. A maximum of 1 pins the slider to 0 instead of dividing by zero.
        float fvalue =  m_maxNewItemCount <= 1 ? 0 : (float)(m_expectedNewItem-1) / (float)(m_maxNewItemCount - 1);
        m_countSlider.value = fvalue;
    }

    /// <summary>
    /// Price is the produce entry's NeedCount times the chosen count, e.g. 300 × 4 = 1,200; with no
    /// table entry the previous price and label are kept.
    /// </summary>
    private void SetPrice()
    {
        int producedId = m_selectedItem.Info.ProducedId;
        var data = ItemProducedTable.GetByProduceID(producedId);

        if (data != null)
        {
            m_upgradePrice = data.NeedCount * m_expectedNewItem;
            m_upgradePriceLabel.text = m_upgradePrice.ToString("##,##0");
        }
    }
    #region Button Event
    /// <summary>
    /// Dispatches on which button's GameObject was clicked; any other target is ignored.
    /// </summary>
    public void OnClickButton(GameObject target)
    {
        if (m_closeButton.gameObject == target)
        {
            fadeOutEffect(0f);
        }
        else if (m_upgradeButton.gameObject == target)
        {
            OnUpgradeRequest();               
        }
        else if (m_plusButton.gameObject == target)
        {
            AddMaterial(true);
        }
        else if (m_minusButton.gameObject == target)
        {
            AddMaterial(false);
        }
    }


    private void OnUpgradeRequest()
    {
       // Materials and gold are checked first; on failure a notice dialog is shown and nothing is
       // sent.
       if(IsCanUpgrade() == false)
        {
            return;
        }

        ItemProducedRequestPacket requestPacket = new ItemProducedRequestPacket();
        requestPacket.ItemProducedID = m_selectedItem.Info.ProducedId;
        // The count sent is the clamped m_expectedNewItem shown on the label.
        requestPacket.ProducedCount = m_expectedNewItem;

        var boomerang = new PacketBoomerangForGameServer<ItemProducedRequestPacket, ItemProducedConfirmPacket>(requestPacket);

        // The request runs as a coroutine on this dialog, with OnRecievedUpgradePacket given as
        // the handler for the confirm packet.
        StartCoroutine(boomerang.Go(this, OnRecievedUpgradePacket));

    }

    /// <summary>
    /// Only a Success result changes anything; any other result leaves the dialog open and usable.
    /// </summary>
    private void OnRecievedUpgradePacket(ItemProducedConfirmPacket packet)
    {
        if (packet.Result == ItemProducedConfirmPacket.ResultType.Success)
        {
            m_upgradeButton.isEnabled = false;
            // Locks the count controls and hides the material slots while the success effect
            // plays.
            m_activeInput = false;

            foreach (InventoryEquipSlot slot in m_equippedItems)
            {
                slot.gameObject.SetActive(false);
            }

            // Rebuilds the result from the id and remaining time of the first returned stack item,
            // with the count the player chose, for the dialog that OnFinishedEffect opens.
            m_resultItem = new StackInventoryItem(packet.StackInventoryItems[0].StackItemTableID, m_expectedNewItem, packet.StackInventoryItems[0].RemainSec);

            m_successEffect.gameObject.SetActive(true);

            AudioController.Play("UI_Effect_conversion");

            InventoryManager inventoryManager = Engine.Instance.InventoryManager;
            // Inventory is refreshed from the first material entry and the first product entry of
            // the reply, then gold is set from the reply.
            inventoryManager.RefreshStackItem(packet.MaterialInfos[0].StackItemTableID, packet.MaterialInfos[0].Count, packet.MaterialInfos[0].RemainSec);
            inventoryManager.RefreshStackItem(packet.StackInventoryItems[0].StackItemTableID, packet.StackInventoryItems[0].Count, packet.StackInventoryItems[0].RemainSec);
            inventoryManager.CurrentGold = packet.Gold;
        }
    }

    /// <summary>
    /// Runs when the success effect ends: shows the result dialog for m_resultItem and closes this
    /// one.
    /// </summary>
    private void OnFinishedEffect(GameObject obj)
    {
        Engine.Instance.UIContainer.CreateItemBuyResultDialog(m_resultItem, UIDefines.ItemRecieveType.Making);
        fadeOutEffect(0.0f);
    }


    /// <summary>
    /// 강화가 가능한가?
    /// </summary>
    private bool IsCanUpgrade()
    {
        // Fewer than five material slots means the stack cannot pay for even one result.
        if (m_materialCount < m_needItemCountForUpgrade)
        {
            Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.PotionUpgradeFail),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.PotionUpgradeFailNotice1), null);

            return false;

        }

        // Refuses only when the price exceeds current gold, so having exactly the price is enough.
        if (m_upgradePrice > Engine.Instance.InventoryManager.CurrentGold.RawValue)
        {
            Engine.Instance.UIContainer.CreateNoticeDialog(0,UIStringDatas.GetStringData(UIStringDatas.StringData.PotionUpgradeFail),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.PotionUpgradeFailNotice2), null);

            return false;

        }

        return true;
    }
    #endregion
}
