/*
 * Draws one trade row in the trade list and reports clicks on it. SetData stores the trade entry
 * and the click callback, then calls ReflashUI. ReflashUI reads both items' icons, the held
 * product count and the MamonCoin balance. It uses them to colour the title, counts and cost, and
 * to dim the background when either items or coins fall short. OnClick passes the stored entry to
 * the callback.
 */
using System;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

public class TradeRenderer : MonoBehaviour
{
    public UITextureLoaderFromAssetBundle m_productTextureLoader;
    public UITextureLoaderFromAssetBundle m_resultTextureLoader;

    public UILabel m_titleLabel;
    public UILabel m_productCountLabel;
    public UILabel m_resultCountLabel;
    public UILabel m_costLabel;

    public UISprite m_bg;

    private TradeTable.TradeInfo m_tradeInfo;
    private Action<TradeTable.TradeInfo> m_onClickTradeRenderer;
    private int m_invenCount;

    public void SetData(TradeTable.TradeInfo tradeInfo, Action<TradeTable.TradeInfo> onClickTradeRenderer)
    {
        m_tradeInfo = tradeInfo;
        m_onClickTradeRenderer = onClickTradeRenderer;
        ReflashUI();
    }

    public void ReflashUI()
    {
        StackItemInfo productItem = StackItemTable.GetInfo(new StackItemTableID(m_tradeInfo.m_productID));
        StackItemInfo resultItem = StackItemTable.GetInfo(new StackItemTableID(m_tradeInfo.m_resultID));
        // If either table entry is missing, the row keeps its previous contents.
        if (productItem == null || resultItem == null)
        {
            return;
        }

        string costPrefix = CanProductCost() ? "[FFFFFFFF]" : "[FF2C2CFF]";
        // A zero cost prints only the colour tag, because "##,###" gives no digits for 0.
        m_costLabel.text = costPrefix + m_tradeInfo.m_cost.ToString("##,###");

        StackInventoryItem item = Engine.Instance.InventoryManager.GetStackInventoryItem(productItem.ID);
        // No inventory entry counts as 0 held.
        m_invenCount = item == null ? 0 : item.Count;
        string countPrefix = CanProductInvenCount() == false ? "[FF2C2CFF]" : "[FFFFFFFF]";
        string titlePrefix = CanProductInvenCount() == false ? "[63748FFF]" : "[FFFFFFFF]";
        m_titleLabel.text = titlePrefix + m_tradeInfo.m_resultName;
        // A row that falls short shows held/needed, e.g. 3/10. Otherwise it shows needed/needed,
        // so the held count never appears larger than the requirement.
        m_productCountLabel.text = CanProductInvenCount() == false
            ? countPrefix + m_invenCount + "/" + m_tradeInfo.m_productValue
            : countPrefix + m_tradeInfo.m_productValue + "/" + m_tradeInfo.m_productValue;
        m_resultCountLabel.text = "x" + m_tradeInfo.m_resultValue;
        m_productTextureLoader.SetTextureName(productItem.IconID);
        m_resultTextureLoader.SetTextureName(resultItem.IconID);
        // Half opacity when either the items or the coins are not enough for one trade.
        m_bg.alpha = CanProduct() == false ? 0.5f : 1.0f;
    }

    private bool CanProductCost()
    {
        return m_tradeInfo.m_cost <= Engine.Instance.InventoryManager.MamonCoin;
    }

    private bool CanProduct()
    {
        return CanProductInvenCount() && CanProductCost();
    }

    private bool CanProductInvenCount()
    {
        return m_tradeInfo.m_productValue <= m_invenCount;
    }

    public void OnClick()
    {
        // Skips rows whose SetData has not run.
        if (m_onClickTradeRenderer == null)
        {
            return;
        }
        m_onClickTradeRenderer(m_tradeInfo);
    }
}
