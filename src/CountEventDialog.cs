/*
 * A dialog for picking how many items to take from a stack. It runs in one of two modes: selling
 * from the inventory, which shows a sell button and a price, or moving items, which shows confirm
 * and move-all buttons. SetData sets the mode and builds the item display. The text input, the
 * plus and minus buttons and the slider all write to m_currentSelectedCount and stay in step
 * through SetCountLabel and SetSliderValuePos. The chosen count is passed to OnCountEvent when the
 * dialog closes through a confirming button.
 */
using System;
using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using UnityEngine;

public class CountEventDialog : DialogComponent
{
    public InventoryRenderer m_inventoryRendererPrefab;
    public GameObject m_rendererPos;

    public UIProgressBar m_countSlider;
    public UIButton m_allCountButton;
    public UIButton m_confirmButton;
    public UIButton m_cancelButton;
    public UIButton m_sellButton;
    public UIButton m_plusButton;
    public UIButton m_minusButton;

    public UILabel m_titleLabel;
    public UILabel m_allConfirmButtonLabel;
    public UILabel m_confirmButtonLabel;
    public UILabel m_sellButtonLabel;
    public UILabel m_priceLabel;
    public UIInput m_inputLabel;
    public UISprite m_priceIconSprite;

    /// <summary>
    /// Receives the chosen count. Callers that leave it null get no callback, and the dialog still
    /// closes.
    /// </summary>
    public Action<int> OnCountEvent;

    /// <summary>
    /// The full stack size, which is the upper bound for the selection.
    /// </summary>
    private int m_totalCount;
    private StackInventoryItem m_selectedItem;
    private InventoryRenderer m_itemRenderer;
    private int m_currentSelectedCount;
    bool m_isOnInven;

    protected override void Start()
    {
        base.Start();
        // Confirm stays disabled until Update finds valid input.
        m_confirmButton.isEnabled = false;
    }
    void Update()
    {
        if (m_inputLabel == null)
            return;

        // Runs every frame to check typed input. Empty text disables both action buttons, and
        // values below 1 are reset to "1" while the buttons stay disabled for that frame.
        if (m_inputLabel.value == string.Empty)
        {
            m_sellButton.isEnabled = false;
            m_confirmButton.isEnabled = false;
            return;
        }

        if (Convert.ToInt32(m_inputLabel.value) < 1)
        {
            m_inputLabel.value = "1";
            m_sellButton.isEnabled = false;
            m_confirmButton.isEnabled = false;
            return;
        }

        // Values above the stack size are clamped. For example, typing 50 with a stack of 12 turns
        // the input into "12".
        if (Convert.ToInt32(m_inputLabel.value) > m_totalCount)
        {
            m_inputLabel.value = m_totalCount.ToString();
        }
        m_currentSelectedCount = Convert.ToInt32(m_inputLabel.value);
        m_sellButton.isEnabled = true;
        m_confirmButton.isEnabled = true;
    }

    public void SetData(bool isOnInventory, StackInventoryItem item, string title, string ConfirmStr = null)
    {
        m_isOnInven = isOnInventory;
        m_currentSelectedCount = 1;
        m_titleLabel.text = title;
        m_sellButton.gameObject.SetActive(isOnInventory);
        m_confirmButton.gameObject.SetActive(!isOnInventory);
        m_allCountButton.gameObject.SetActive(!isOnInventory);

        if (isOnInventory)
        {
            m_sellButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Sell);
            m_inputLabel.defaultText = UIStringDatas.GetStringData(UIStringDatas.StringData.InputSellCount);
        }
        else
        {
            m_inputLabel.defaultText = UIStringDatas.GetStringData(UIStringDatas.StringData.ChooseMovedCount);
            m_allConfirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AllMove);
            m_confirmButtonLabel.text = ConfirmStr;
        }

        CreateRenderer(item);
        SetCountLabel();
        SetSliderValuePos();
    }

    private void CreateRenderer(StackInventoryItem item)
    {
        // The display works on a copy, so showing the remaining count leaves the caller's item
        // untouched.
        m_selectedItem = new StackInventoryItem(item.StackItemTableID, item.Count, item.RemainSec);
        m_totalCount = item.Count;

        m_itemRenderer = Instantiate(m_inventoryRendererPrefab) as InventoryRenderer;
        m_itemRenderer.transform.parent = m_rendererPos.transform;
        m_itemRenderer.transform.localPosition = Vector3.zero;
        m_itemRenderer.transform.localScale = Vector3.one;
        m_itemRenderer.setData(m_selectedItem, clickEvent: null);
    }

    public void OnClickEvent(GameObject target)
    {
        if(target == m_confirmButton.gameObject)
        {
            if (OnCountEvent != null)
            {
                OnCountEvent(m_currentSelectedCount);
            }
            fadeOutEffect();
        }
        else if (target == m_allCountButton.gameObject)
        {
            if(OnCountEvent != null)
            {
                OnCountEvent(m_totalCount);
            }
            fadeOutEffect();
        }
        else if (target == m_sellButton.gameObject)
        {
            if(OnCountEvent != null)
            {
                OnCountEvent(m_currentSelectedCount);
            }
            fadeOutEffect();
        }
        else if (target == m_minusButton.gameObject)
        {
            AddMaterial(false);
        }
        else if (target == m_plusButton.gameObject)
        {
            AddMaterial(true);
        }
        else if(target == m_cancelButton.gameObject)
        {
            fadeOutEffect();
        }
    }

    private void AddMaterial(bool isAdd, int count = 1)
    {
        if (isAdd)
        {
            // Plus does nothing if the step would go past the stack size. Minus does nothing at 1,
            // so with the default step of 1 the count never drops below 1.
            if (m_currentSelectedCount + count <= m_totalCount)
            {
                m_currentSelectedCount += count;
            }
        }
        else
        {      
            if (m_currentSelectedCount > 1)
            {
                m_currentSelectedCount -= count;
            }
        }

        SetCountLabel();
        SetSliderValuePos();
    }

    private void SetCountLabel()
    {
        if (m_currentSelectedCount > m_totalCount)
        {
            m_currentSelectedCount = m_totalCount;
        }
        // The renderer shows what would remain in the stack. For example, picking 3 from 10
        // displays 7.
        m_selectedItem.Count = m_totalCount - m_currentSelectedCount;
        m_itemRenderer.setData(m_selectedItem, clickEvent: null);

        if (m_isOnInven)
        {
            SetPrice();
        }
        m_inputLabel.value = m_currentSelectedCount.ToString();
    }

    private void SetPrice()
    {
        int gold = m_selectedItem.Info.Price * m_currentSelectedCount;
        int gem = m_selectedItem.Info.GemPrice * m_currentSelectedCount;

        // A nonzero gem price takes priority over gold. Both are the unit price times the selected
        // count, so a unit gem price of 5 with 4 picked shows 20 gems.
        if(gem != 0)
        {
            m_priceIconSprite.spriteName = "GemIcon";
            m_priceLabel.text = gem.ToString();
        }
        else
        {
            m_priceIconSprite.spriteName = "GoldIcon";
            m_priceLabel.text = gold.ToString();
        }
        return;
    }

    public void OnSliderValueChange()
    {
        float rate = m_countSlider.value * m_totalCount;
        // This maps slider 0 to 1 to counts 1 to total, using truncation. With a total of 10, 0.5
        // gives 6, while 1.0 gives 11, which SetCountLabel clamps to 10.
        m_currentSelectedCount = (int)(rate + 1);
        SetCountLabel();
    }

    public void SetSliderValuePos()
    {
        // This is the reverse mapping, (count - 1) / (total - 1). Count 6 of 10 gives about 0.556,
        // which maps back to 6. A stack of 1 is pinned to 0 so the division never uses zero.
        float rate = ((float)(m_totalCount == 1 ? 0f : (float)(m_currentSelectedCount - 1) / (float)(m_totalCount - 1)));
        m_countSlider.value = rate;
    }

}
