/*
 * Confirm dialog for buying a guild agit buff. SetData stores the callback and fills the labels
 * from the shop entry that the agit row points to. Confirm runs that callback and then fades out;
 * cancel only fades out.
 */
using System;
using UnityEngine;

/// <summary>
/// 길드 아지트 버프 구매 확인 창: 버프(상점 항목)의 이름, 설명, 아이콘과 마이스터 비용을 보이고,
/// 확인하면 받은 onConfirm을 부른 뒤 닫힌다.
/// </summary>
public class GuildBuffBuyDialog : DialogComponent
{
    public UILabel titleLabel;
    public UILabel nameLabel;
    public UILabel descLabel;
    public UILabel priceLabel;
    public UITextureLoaderFromAssetBundle iconTexture;
    public UIButton confirmButton;
    public UIButton cancelButton;

    private Action m_onConfirm;

    protected override void Awake()
    {
        base.Awake();

        if (confirmButton != null) EventDelegate.Set(confirmButton.onClick, OnClickConfirmButton);
        if (cancelButton != null) EventDelegate.Set(cancelButton.onClick, OnClickCancelButton);
    }

    public void SetData(GuildAgitTable.GuildAgitTableInfo guildAgitTableInfo, Action onConfirm)
    {
        m_onConfirm = onConfirm;

        titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Buy);

        // Name, description and icon come from the shop entry named by m_shopTableID, while the
        // price comes from the agit row's m_possessionValue.
        ShopItemInfo shopItemInfo = ShopTable.GetGuildAgitItemInfo(guildAgitTableInfo.m_shopTableID).Info;
        nameLabel.text = shopItemInfo.NameText;
        descLabel.text = shopItemInfo.Desc;
        iconTexture.SetTextureName(shopItemInfo.IconURL);
        priceLabel.text = Util.GetCurrencyFormat(guildAgitTableInfo.m_possessionValue, false);
    }

    private void OnClickConfirmButton()
    {
        // With no callback, confirm just closes the dialog.
        if (m_onConfirm != null)
        {
            m_onConfirm();
        }
        fadeOutEffect(0f);
    }

    private void OnClickCancelButton()
    {
        fadeOutEffect(0f);
    }
}
