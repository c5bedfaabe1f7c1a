/*
 * Fills one shop row from a guild agit table entry and its shop item, and passes that entry back
 * through the buy callback when the button is pressed.
 */
using System;
using UnityEngine;

/// <summary>
/// 길드 아지트 상점의 한 줄: 항목 이름, 설명, 아이콘, 마이스터 비용, 구매 버튼(길드장만 누를 수 있다).
/// </summary>
public class GuildAgitShopRenderer : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel descLabel;
    public UILabel priceLabel;
    public UITextureLoaderFromAssetBundle iconTexture;
    public UIButton buyButton;

    private GuildAgitTable.GuildAgitTableInfo m_info;
    private Action<GuildAgitTable.GuildAgitTableInfo> m_onBuy;

    public void SetData(GuildAgitTable.GuildAgitTableInfo info, bool isGuildMaster, Action<GuildAgitTable.GuildAgitTableInfo> onBuy)
    {
        m_info = info;
        m_onBuy = onBuy;

        ShopItemInfo shopItemInfo = ShopTable.GetGuildAgitItemInfo(info.m_shopTableID).Info;
        nameLabel.text = shopItemInfo.NameText;
        descLabel.text = shopItemInfo.Desc;
        iconTexture.SetTextureName(shopItemInfo.IconURL);
        // The price shown is the entry's m_possessionValue, formatted as currency.
        priceLabel.text = Util.GetCurrencyFormat(info.m_possessionValue, false);

        buyButton.isEnabled = isGuildMaster;
        // EventDelegate.Set replaces any earlier handlers, so a reused row does not pile up click
        // handlers.
        EventDelegate.Set(buyButton.onClick, OnClickBuyButton);
    }

    private void OnClickBuyButton()
    {
        if (m_onBuy != null)
        {
            m_onBuy(m_info);
        }
    }
}
