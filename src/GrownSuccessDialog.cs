using System;
using UnityEngine;
using ServerLibrary.Packets;

/// <summary>
/// 성장 성공 창: 왕국석이 자랐을 때(이름, 아이콘, 새 레벨, 경험치 막대) 또는 왕실 계급이 올랐을 때
/// (계급 이름, 아이콘) 보인다. 확인을 누르면 OnConfirmEvent를 부르고 닫힌다.
/// </summary>
public class GrownSuccessDialog : DialogComponent
{
    public UILabel titleLabel;
    public UILabel nameLabel;
    public UILabel levelLabel;
    public UITextureLoaderFromAssetBundle iconTexture;
    public UIProgressEx expProgressBar;
    public UIButton confirmButton;

    public event Action OnConfirmEvent;

    protected override void Awake()
    {
        base.Awake();

        if (confirmButton != null) EventDelegate.Set(confirmButton.onClick, OnClickConfirmButton);
    }

    /// <summary>
    /// 경험치는 레벨 안의 진행률(0~1). 옛 값에서 새 값으로 막대를 채운다; 둘 다 0이면 막대를 감춘다.
    /// </summary>
    public void SetData(KingdomStoneTableInfo tableInfo, int itemLevel, float newLevelExp = 0f, float oldLevelExp = 0f)
    {
        nameLabel.text = (tableInfo != null) ? tableInfo.Name : string.Empty;
        iconTexture.SetTextureName((tableInfo != null) ? tableInfo.IconURL : string.Empty);
        levelLabel.text = "Lv." + itemLevel;

        bool showExp = (newLevelExp != 0f || oldLevelExp != 0f);
        expProgressBar.gameObject.SetActive(showExp);
        if (showExp)
        {
            expProgressBar.value = oldLevelExp;
            expProgressBar.PlayProgress(0.5f, oldLevelExp, newLevelExp, null);
        }
    }

    public void SetData(RoyalRankInfo rankInfo)
    {
        nameLabel.text = (rankInfo != null) ? rankInfo.Name : string.Empty;
        iconTexture.SetTextureName((rankInfo != null) ? rankInfo.IconURL : string.Empty);
        levelLabel.text = string.Empty;
        expProgressBar.gameObject.SetActive(false);
    }

    private void OnClickConfirmButton()
    {
        if (OnConfirmEvent != null)
        {
            OnConfirmEvent();
        }
        fadeOutEffect(0f);
    }
}
