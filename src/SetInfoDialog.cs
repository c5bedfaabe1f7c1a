using UnityEngine;
using Assets.Script.Common;

/// <summary>
/// 세트(접두) 효과 안내 창: 세트 이름, 같은 세트를 낀 부위들, 2~6부위 효과. 낀 부위 수에 닿은
/// 효과는 켜진 색으로, 닿지 않은 효과는 꺼진 색으로 보인다 (끼지 않은 아이템이면 모두 꺼진 색).
/// AttachComponent가 하나를 만들어 두고 다시 쓴다.
/// </summary>
public class SetInfoDialog : DialogComponent
{
    /// <summary>
    /// effectDesc[i]는 (i + 2)부위 효과다.
    /// </summary>
    private const int FirstEffectPartsCount = 2;

    public UILabel titleLabel;
    public UILabel partsCountLabel;

    /// <summary>
    /// 장착 위치(EquipTargetIndex) 번호로 매긴 부위 표시. 같은 세트를 낀 부위만 켠다.
    /// </summary>
    public GameObject[] partsMarks;
    public UILabel[] effectLabels;

    public Color activeEffectColor = Color.green;
    public Color inactiveEffectColor = Color.gray;

    public UIButton closeButton;

    protected override void Awake()
    {
        base.Awake();

        if (closeButton != null) EventDelegate.Set(closeButton.onClick, OnClickCloseButton);
    }

    public void SetData(ItemPrefixType type, string prefixName, int[] currentPartsEquipIndex, string[] effectDesc, bool isEquip)
    {
        gameObject.SetActive(true);

        int equipedCount = (currentPartsEquipIndex != null) ? currentPartsEquipIndex.Length : 0;

        titleLabel.text = prefixName;
        partsCountLabel.text = equipedCount.ToString();

        for (int i = 0; i < partsMarks.Length; i++)
        {
            partsMarks[i].SetActive(System.Array.IndexOf(currentPartsEquipIndex ?? new int[0], i) >= 0);
        }

        for (int i = 0; i < effectLabels.Length; i++)
        {
            bool hasEffect = (effectDesc != null && i < effectDesc.Length);
            effectLabels[i].gameObject.SetActive(hasEffect);
            if (hasEffect == false)
            {
                continue;
            }

            effectLabels[i].text = effectDesc[i];
            bool active = isEquip && equipedCount >= i + FirstEffectPartsCount;
            effectLabels[i].color = active ? activeEffectColor : inactiveEffectColor;
        }
    }

    private void OnClickCloseButton()
    {
        fadeOutEffect(0f);
    }
}
