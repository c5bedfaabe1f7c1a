/*
 * Lets the player choose how many times to run one trade and sends that trade to the server.
 * SetData finds both items, fills in names and icons, and calls ReflashUI. ReflashUI caps the
 * count by the held product items and by the MamonCoin balance, then redraws the counts, cost and
 * slider. The slider and the plus, minus and max buttons all change m_currentCount and redraw the
 * labels. Confirming sends a TradeRequestPacket with that count. On a successful reply the
 * inventory is updated, a notice is shown, the caller's callback runs and the popup fades out.
 */
using System;
using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using UnityEngine;

public class TradePopupDialog : DialogComponent
{
    public UITextureLoaderFromAssetBundle m_productTextureLoader;
    public UITextureLoaderFromAssetBundle m_resultTextureLoader;

    public UILabel m_productCountLabel;
    public UILabel m_resultCountLabel;

    public UILabel m_productNameLabel;
    public UILabel m_resultNameLabel;

    public UILabel m_tradeCountLabel;
    public UILabel m_costLabel;

    public UIButton m_confirmButton;

    public UISlider m_slider;

    /// <summary>
    /// Largest count allowed: the smaller of held items divided by product value and coins divided
    /// by cost. Zero disables confirm.
    /// </summary>
    private int m_maxProductCount;
    /// <summary>
    /// The chosen count; the slider and minus handlers keep it at 1 or more.
    /// </summary>
    private int m_currentCount = 1;
    private TradeTable.TradeInfo m_tradeInfo;
    private Action m_confirmEvent;
    private int m_invenCount;

    private StackInventoryItem m_productInvenStackItemInfo;

    public void SetData(TradeTable.TradeInfo tradeInfo, Action onClickTrade)
    {
        StackItemInfo productItem = StackItemTable.GetInfo(new StackItemTableID(tradeInfo.m_productID));
        StackItemInfo resultItem = StackItemTable.GetInfo(new StackItemTableID(tradeInfo.m_resultID));
        // If either item is missing from the table, the popup keeps its prefab state and
        // m_tradeInfo stays unset.
        if(productItem == null || resultItem == null)
        {
            return;
        }
        m_tradeInfo = tradeInfo;
        m_confirmEvent = onClickTrade;
        m_productNameLabel.text = m_tradeInfo.m_productName;
        m_resultNameLabel.text = m_tradeInfo.m_resultName;
        m_productTextureLoader.SetTextureName(productItem.IconID);
        m_resultTextureLoader.SetTextureName(resultItem.IconID);        
        ReflashUI();
        // Set after ReflashUI, which had just placed the slider at the current count.
        m_slider.value = 0.0f;
    }

    private void ReflashUI()
    {
        m_productInvenStackItemInfo = Engine.Instance.InventoryManager.GetStackInventoryItem(new StackItemTableID(m_tradeInfo.m_productID));
        if(m_productInvenStackItemInfo == null)
        {
            // With no product item in the inventory, the max is 0, which disables confirm, and the
            // count goes back to 1.
            m_maxProductCount = 0;
            m_currentCount = 1;
            m_invenCount = 0;
            SetConfirmButton();
        }
        else
        {
            // Integer division; e.g. 25 held with a product value of 10 gives 2 trades.
            m_maxProductCount = m_productInvenStackItemInfo.Count / m_tradeInfo.m_productValue;
            // With a cost, coins also limit the count, e.g. 700 coins at a cost of 300 allows 2. A
            // zero cost leaves only the item limit and avoids dividing by zero.
            int costAccount = m_tradeInfo.m_cost > 0 ? Engine.Instance.InventoryManager.MamonCoin / m_tradeInfo.m_cost : m_maxProductCount;
            m_maxProductCount = m_maxProductCount > costAccount ? costAccount : m_maxProductCount;
            SetConfirmButton();
            m_invenCount = m_productInvenStackItemInfo.Count;
            m_resultCountLabel.text = "x" + m_tradeInfo.m_resultValue;
        }
        SetItemCount();
        SetCost();
        SetSlider();
    }

    private void SetItemCount()
    {
        // Uses NGUI colour tags: red when one trade's product value is more than the held count,
        // white otherwise. Both sides of the ratio scale with the chosen count.
        m_productCountLabel.text = CanProduct() == false
                ? "[FF2C2CFF]" + m_currentCount * m_invenCount + "/" + m_currentCount * m_tradeInfo.m_productValue
                : "[FFFFFFFF]" + m_currentCount * m_tradeInfo.m_productValue + "/" + m_currentCount * m_tradeInfo.m_productValue;
        m_resultCountLabel.text = "x" + m_currentCount * m_tradeInfo.m_resultValue;
    }

    private bool CanProduct()
    {
        // Checks a single trade only, not the chosen count.
        return m_tradeInfo.m_productValue <= m_invenCount;
    }

    private void SetConfirmButton()
    {
        m_confirmButton.isEnabled = m_maxProductCount > 0;
    }

    private void SetCost()
    {
        string availablePrefixColor = "[FFFFFFFF]";
        string notAvailablePrefixColor = "[FF2C2CFF]";
        // The colour depends on one trade's cost, but the amount shown is cost times count, e.g.
        // 300 x 3 = 900.
        string prefixColor = m_tradeInfo.m_cost > Engine.Instance.InventoryManager.MamonCoin ? notAvailablePrefixColor : availablePrefixColor;
        m_costLabel.text = prefixColor + (m_tradeInfo.m_cost * m_currentCount).ToString("##,###");
    }

    private void SetSlider()
    {
        float value = Convert.ToSingle(m_currentCount);
        // Adding half a step puts the slider in the middle of the band that OnChangeSlider
        // truncates back to this count. E.g. count 2 of max 4 gives 2.5/4 = 0.625, and 4 x 0.625 =
        // 2.5 truncates to 2.
        value += 0.5f;
        m_slider.value = value / m_maxProductCount;
        m_tradeCountLabel.text = m_currentCount.ToString();
        SetCost();
        SetItemCount();
    }

    public void OnChangeSlider()
    {
        // Truncates the slider fraction to a count, e.g. max 5 at 0.5 gives 2. Results below 1
        // become 1.
        m_currentCount = (int) (m_maxProductCount * m_slider.value);
        if(m_currentCount <= 0)
        {
            m_currentCount = 1;
        }
        m_tradeCountLabel.text = m_currentCount.ToString();
        SetCost();
        SetItemCount();
    }

    public void OnClickPlus()
    {
        // Plus stops at the capped max.
        if(m_currentCount >= m_maxProductCount) return;
        m_currentCount++;
        SetSlider();
    }

    public void OnClickMinus()
    {
        if(m_currentCount <= 1) return;
        m_currentCount--;
        SetSlider();
    }

    public void OnClickMax()
    {
        m_currentCount = m_maxProductCount;
        SetSlider();
    }

    public void OnClickClose()
    {
        fadeOutEffect();
    }


    public void OnClickConfirm()
    {
        SendTrade(m_tradeInfo, m_currentCount);
    }

    private void SendTrade(TradeTable.TradeInfo info, int count)
    {
        TradeRequestPacket packet = new TradeRequestPacket();
        packet.TradeID = info.m_id;
        packet.TradeCount = count;
        
        // The boomerang sends the request and passes the TradeConfirmPacket to
        // onRecieveTradeConfirm.
        var boomerang = new PacketBoomerangForGameServer<TradeRequestPacket, TradeConfirmPacket>(packet);
        StartCoroutine(boomerang.Go(this, onRecieveTradeConfirm));
    }

    private void onRecieveTradeConfirm(TradeConfirmPacket packet)
    {
        // A failed reply leaves the inventory, the popup and the caller unchanged.
        if(packet.IsSuccess == false)
        {
            return;
        }

        // The inventory is updated before ReflashUI so that the new cap uses the new item counts.
        Engine.Instance.InventoryManager.RefreshStackItem(packet.StackInventoryItems);

        ReflashUI();

        Engine.Instance.UIContainer.CreateNoticeDialog(0,
                                                       UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                                                       UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                                                       UIStringDatas.GetStringData(UIStringDatas.StringData.TradeFinishNotice));
        // Runs the callback given to SetData; TradeDialog passes OnConfirm, which redraws its
        // rows.
        m_confirmEvent();
        fadeOutEffect();
    }
}
