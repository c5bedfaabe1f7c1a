/*
 * Dialog for raising the pass ticket limit in table steps, where each table entry has a NextNum
 * ticket count and a price Vlaue. SetData finds the entry for the current limit and the highest
 * entry whose cumulative price fits the player's gems. Plus, minus and max move the selected entry
 * between those two, and Invalidate redraws the count, the price and the button states. Confirm
 * checks gems against the summed price and passes the ticket count to the buy callback.
 */
using UnityEngine;
using Assets.Script.Engine;

public class PassTicketBuyDialog : DialogComponent
{
    public UILabel m_titleLabel;
    public UILabel m_descLabel;

    public UIButton m_closeButton;
    public UIButton m_confirmButton;
    public UIButton m_plusButton;
    public UIButton m_minusButton;
    public UIButton m_maxButton;

    public UILabel m_maxButtonLabel;
    public UILabel m_valueLabel;

    public UISprite m_confirmButtonIcon;
    public UILabel m_confirmButtonLabel;

    public UILabel m_priceLabel;

    System.Action<int> OnBuyTicketEvent;

    int m_buyCount;

    /// <summary>
    /// Selected table entry. m_nowExpendId stays at the entry for the current limit, and
    /// m_maxExpendId is the highest affordable entry.
    /// </summary>
    int m_expendId;
   
    int m_totalPrice;
    int m_nowMaxCount;
    int m_nowExpendId;
    int m_maxExpendId;
   
    int m_maxNum;

    protected override void Start()
    {
        base.Start();
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ExpandExtinctTicketTitle);
        m_maxButtonLabel.text= UIStringDatas.GetStringData(UIStringDatas.StringData.ExpandExtinctTicketMax);
        m_confirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Buy);
    }
   
    public void SetData(int nowMaxCount, System.Action<int> OnClickBuyButton)
    {
        OnBuyTicketEvent = OnClickBuyButton;

        int expendId = ExpandExtinctTicketTable.GetIdByTicketCount(nowMaxCount);

        // When the table has no entry for this count, the fields keep their previous values and
        // nothing is redrawn.
        if (expendId == -1)
            return;

        m_expendId = expendId;
        m_nowExpendId = expendId;

        m_nowMaxCount = nowMaxCount;
        m_buyCount = 1;

        // Never lower than the current entry, even when the first step is unaffordable.
        m_maxExpendId = Mathf.Max(m_nowExpendId, GetMaxID());

        m_maxNum = ExpandExtinctTicketTable.GetTicketInfo(m_maxExpendId).NextNum;
        
        Invalidate();
    }

    private void Invalidate()
    {
        ExpandExtinctTicketInfo nowExpendInfo = ExpandExtinctTicketTable.GetTicketInfo(m_expendId);

        if (nowExpendInfo == null)
            return;

        // Picks gem or gold text and icon from the selected entry's purchase type.
        bool buyType = nowExpendInfo.PurchaseType == PurchaseType.Gem;


        string buyTypeStr = buyType ? UIStringDatas.GetStringData(UIStringDatas.StringData.Gem) :
                                        UIStringDatas.GetStringData(UIStringDatas.StringData.Gold);

        string iconSpriteName = buyType ? "GemIcon" : "GoldIcon";

        m_confirmButtonIcon.spriteName = iconSpriteName;

        m_descLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ExpandExtinctTicketDesc,
                                                                buyTypeStr);

        m_totalPrice = GetPrice();

        // The count is how far the selected entry raises the limit: a current limit of 5 and an
        // entry with NextNum 7 buys 2.
        m_buyCount = nowExpendInfo.NextNum - m_nowMaxCount;

        m_valueLabel.text = m_buyCount.ToString();

        m_priceLabel.text =  Util.GetCurrencyFormat(m_totalPrice, false);

        // Minus is disabled at a count of 1. Plus is disabled once the selected entry reaches the
        // NextNum of the highest affordable entry.
        m_minusButton.isEnabled = m_buyCount > 1;
        m_plusButton.isEnabled = nowExpendInfo.NextNum < m_maxNum;

        // Max is enabled by comparing the player's gems with the current total price.
        m_maxButton.isEnabled = Engine.Instance.InventoryManager.CurrentGem.RawValue >= m_totalPrice;
    }

    public void OnClickButton(GameObject target)
    {
        if (target == m_closeButton.gameObject)
            fadeOutEffect();
        else if (target == m_plusButton.gameObject)
        {
            ++m_expendId;
            Invalidate();
        }
        else if (target == m_minusButton.gameObject)
        {
            --m_expendId;
            Invalidate();
        }
        else if (target == m_maxButton.gameObject)
        {
            m_expendId = m_maxExpendId;
            Invalidate();
        }
        else if (target == m_confirmButton.gameObject)
        {
            // With too few gems a notice dialog opens and this dialog stays open.
            if (Engine.Instance.InventoryManager.CurrentGem.RawValue < m_totalPrice )
            {
                Engine.Instance.UIContainer.CreateNotEnoughGoodsDialog(0, PurchaseType.Gem, m_totalPrice);
                return;
            }

            if (OnBuyTicketEvent != null)
                OnBuyTicketEvent(m_buyCount);

            fadeOutEffect();
        }
    }

    /// <summary>
    /// Walks forward from the current entry, adding each price until the sum exceeds the player's
    /// gems, and returns the entry before that one. Example: start at 3, 250 gems, each entry costs
    /// 100; 3 gives 100, 4 gives 200, 5 gives 300, which exceeds 250, so 4 is returned. Null
    /// entries are skipped, and the table count is returned if the sum never exceeds the gems.
    /// </summary>
    int GetMaxID()
    {
        int nowGem = 0;

        for (int i = m_nowExpendId; i <= ExpandExtinctTicketTable.GetTotalCount();++i )
        {
            ExpandExtinctTicketInfo info = ExpandExtinctTicketTable.GetTicketInfo(i);

            if (info == null)
                continue;

            nowGem += info.Vlaue;

            if (Engine.Instance.InventoryManager.CurrentGem.RawValue < nowGem)
                return i > 1 ? i - 1 : i;
        }

        return ExpandExtinctTicketTable.GetTotalCount();
    }

    /// <summary>
    /// Sums the prices from the current entry through the selected entry, inclusive; entries 3 and
    /// 4 at 100 each give 200. Missing entries add nothing.
    /// </summary>
    int GetPrice()
    {

        int cost = 0;

        for (int i = m_nowExpendId; i < m_expendId+1; ++i)
        {
            ExpandExtinctTicketInfo info = ExpandExtinctTicketTable.GetTicketInfo(i);

            if (info != null)
                cost += info.Vlaue;
        }

        return cost;
    }
}
