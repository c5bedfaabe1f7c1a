/*
 * Lets the player choose how many skill points to buy with gems and hands that count to a
 * callback. SetData reads the gem price per point, seeds the count and stores the callback. Each
 * button changes the count through the clamping buyingSpCount setter, and Invalidate then redraws
 * the labels and button states. Confirm checks the gem balance again before calling back and
 * closing.
 */
using System;
using UnityEngine;
using Assets.Script.Engine;

public class SkillPointBuyDialog : DialogComponent
{
    public UILabel titleLabel;
    public UIButton exitButton;
    public UILabel descLabel;
    public UILabel skillPointTitleLabel;
    public UILabel skillPointValueLabel;
    public UIButton countPlusButton;
    public UIButton countMinusButton;
    public UIButton countMaxButton;
    public UILabel countValueLabel;
    public UILabel costMaxButtonLabel;
    public UILabel costTitleLabel;
    public UISprite costIcon;
    public UILabel costValueLabel;
    public UIButton confirmButton;
    public UILabel confirmButtonLabel;
    public Color enoughSpColor;
    public Color notEnoughSpColor;

    private System.Action<int> OnClickBuyButtonDelegate;
    private int m_totalNeededGem;
    private int _buyingSpCount;
    private int gemPerSp;

    private int totalBuyedSpCount { get { return Engine.Instance.InventoryManager.PurchaseSP; } }
    /// <summary>
    /// Remaining purchase allowance: the limit minus the points already bought, kept within 0 and
    /// the limit. Example: a limit of 50 with 45 bought gives 5.
    /// </summary>
    private int buyableMaxSpCount { get { return Mathf.Clamp(FormulaTable.Get(FormulaDataTitle.Max_Purchase_SkillPoint).Value - totalBuyedSpCount, 0, FormulaTable.Get(FormulaDataTitle.Max_Purchase_SkillPoint).Value);}}
    /// <summary>
    /// Every assignment is clamped to 0..buyableMaxSpCount, so the plus and minus buttons stop at
    /// either end.
    /// </summary>
    private int buyingSpCount { get { return _buyingSpCount; } set { _buyingSpCount = Mathf.Clamp(value, 0, buyableMaxSpCount); }}

    protected override void Start()
    {
        base.Start();
        titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SPBuyButton);
        descLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SkillPointBuyDialogStr);
        skillPointTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SkillPointBuyCountTitle);
        costMaxButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SkillPointBuySetMax);
        costTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SkillPointBuyTotalCost);
        confirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Buy);
    }

    public void SetData(int defaultSp, System.Action<int> OnClickBuyButton)
    {
        gemPerSp = FormulaTable.Get(FormulaDataTitle.SkillPoint_Purchase_Gem).Value;
        buyingSpCount = defaultSp;
        OnClickBuyButtonDelegate = OnClickBuyButton;
        Invalidate();
    }

    void Invalidate()
    {
        m_totalNeededGem = buyingSpCount*gemPerSp;
        skillPointValueLabel.text = string.Format("{0}/{1}", Util.GetCurrencyFormat(totalBuyedSpCount), Util.GetCurrencyFormat(FormulaTable.Get(FormulaDataTitle.Max_Purchase_SkillPoint).Value));
        countValueLabel.text = Util.GetCurrencyFormat(buyingSpCount);
        // The count switches to the warning color when it is zero or costs more gems than the
        // player holds.
        countValueLabel.color = (buyingSpCount > 0 && Engine.Instance.InventoryManager.CurrentGem.RawValue >= m_totalNeededGem) ? enoughSpColor : notEnoughSpColor;
        costValueLabel.text = Util.GetCurrencyFormat(m_totalNeededGem);
        confirmButton.isEnabled = buyingSpCount > 0;
        countMaxButton.isEnabled = buyableMaxSpCount > 0;
    }

    public void OnClickButton(GameObject button)
    {
        if (button == exitButton.gameObject)
        {
            fadeOutEffect(0.0f);
        }
        else if (button == countPlusButton.gameObject)
        {
            buyingSpCount++;
            Invalidate();
        }
        else if (button == countMinusButton.gameObject)
        {
            buyingSpCount--;
            Invalidate();
        }
        else if (button == countMaxButton.gameObject)
        {
            // Takes the count the gem balance can afford, which the setter then clamps. Example:
            // 230 gems at 20 per point gives 11, cut to 5 if only 5 are still buyable.
            buyingSpCount = Mathf.FloorToInt((float)Engine.Instance.InventoryManager.CurrentGem.RawValue / (float)gemPerSp);
            Invalidate();
        }
        else if (button == confirmButton.gameObject)
        {
            // When gems are short, the not-enough dialog opens with the needed total and this
            // dialog stays open. The callback from SetData runs only when the balance covers the
            // cost.
            if (Engine.Instance.InventoryManager.CurrentGem.RawValue < m_totalNeededGem)
            {
                Engine.Instance.UIContainer.CreateNotEnoughGoodsDialog(0, PurchaseType.Gem, m_totalNeededGem);
                return;
            }

            OnClickBuyButtonDelegate(buyingSpCount);
            fadeOutEffect(0.0f);
        }
    }
}
