using System;
using UnityEngine;

/// <summary>
/// 더 좋은 장비를 낀 뒤 능력치가 어떻게 바뀌었는지 보이는 창: 체력, 공격력, 방어력마다 전 값,
/// 새 값, 차이. 확인하면 OnConfirmation을 부르고 닫힌다 (다음 더 좋은 장비로 넘어간다).
/// </summary>
public class BetterEquipedItemChangeValueListDialog : DialogComponent
{
    private const string IncreaseColor = "[2CCA3AFF]";
    private const string DecreaseColor = "[FF0000]";

    public UILabel titleLabel;

    /// <summary>
    /// 0 체력, 1 공격력, 2 방어력.
    /// </summary>
    public UILabel[] oldValueLabels;
    public UILabel[] newValueLabels;
    public UILabel[] changeValueLabels;

    public UIButton confirmButton;

    public event Action OnConfirmation;

    protected override void Awake()
    {
        base.Awake();

        if (confirmButton != null) EventDelegate.Set(confirmButton.onClick, OnClickConfirmButton);
    }

    public void SetData(int oldHp, int oldOffence, int oldDefence, int newHp, int newOffence, int newDefence)
    {
        titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.BetterEquipedItemTitle);

        SetValue(0, oldHp, newHp);
        SetValue(1, oldOffence, newOffence);
        SetValue(2, oldDefence, newDefence);
    }

    /// <summary>
    /// 오르면 초록 위 화살표, 내리면 빨강 아래 화살표, 같으면 비운다.
    /// </summary>
    private void SetValue(int index, int oldValue, int newValue)
    {
        if (index >= oldValueLabels.Length || index >= newValueLabels.Length || index >= changeValueLabels.Length)
        {
            return;
        }

        oldValueLabels[index].text = Util.GetCurrencyFormat(oldValue, false);
        newValueLabels[index].text = Util.GetCurrencyFormat(newValue, false);

        int change = newValue - oldValue;
        if (change > 0)
        {
            changeValueLabels[index].text = IncreaseColor + UIStringDatas.GetStringData(UIStringDatas.StringData.ArrowUp) + Util.GetCurrencyFormat(change, false) + "[-]";
        }
        else if (change < 0)
        {
            changeValueLabels[index].text = DecreaseColor + UIStringDatas.GetStringData(UIStringDatas.StringData.ArrowDown) + Util.GetCurrencyFormat(-change, false) + "[-]";
        }
        else
        {
            changeValueLabels[index].text = string.Empty;
        }
    }

    private void OnClickConfirmButton()
    {
        if (OnConfirmation != null)
        {
            OnConfirmation();
        }
        fadeOutEffect(0f);
    }
}
