/*
 * Shows the result of an item upgrade by comparing the old and new item. SetData fills the value
 * line with the gain, puts a socket-gain line in label slot 0 and one label per dynamic option in
 * the slots after it. It then animates the experience bar from the old to the new grade-dot
 * percent. Start reads the item that SetData stores to choose the title, so SetData must run
 * first, and Start keeps the confirm button disabled until a short coroutine enables it. When the
 * bar finishes, the blinker is hidden, and CloseDialog reopens the upgrade dialog for the new item
 * when it can be upgraded again, handing on OnUpgrade.
 */
using UnityEngine;
using Engine = Assets.Script.Engine;
using System.Collections;
using ServerLibrary.Packets;
using Assets.Script;
using Assets.Script.Engine.Option;
using Assets.Script.Common;
using Assets.Script.Engine;

public class ItemUpgradeSuccessDialog : DialogComponent
{
    public UILabel m_titleLabel;
    public UILabel m_infoTitleLabel;
    public UILabel m_confirmButtonLabel;
    public UILabel m_progressLabel;
    public InventoryRenderer m_inventoryItemPrefeb;
    public GameObject m_itemAnchor;
    public UILabel m_oldlValueLabel;
    public UILabel m_newlValueLabel;
    public GameObject[] m_newMarks;
    public GameObject[] m_appendValueGameObject;
    public Animator m_animator;
    public UIButton m_confirmButton;
    public UIProgressEx m_expProgressBar;
    public UISprite m_expProgressBarBlinker;

    /// <summary>
    /// Created once by CreateInventoryItems and reused if SetData is called again.
    /// </summary>
    private InventoryRenderer m_newItemSlot;
    /// <summary>
    /// The new item from SetData. Start, OnCompleteProgressBar and CloseDialog all read it, so it
    /// must be set before Start runs.
    /// </summary>
    private InventoryItem m_selectedInventoryItem;

    public System.Action OnUpgrade;

    protected override void Start ()
    {
        base.Start();

        if (m_selectedInventoryItem.Info.Type == ItemType.Pet)
        {
            m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PetEvolutionSuccess);
        }
        else
        {
            m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.UpgradeSuccess);
        }
        m_infoTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.UpgradeExp);
        m_confirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);

        // The button is enabled again 0.1 s later by DelayActivateButton, which skips the step if
        // the button has been destroyed by then.
        m_confirmButton.enabled = false;
        StartCoroutine(DelayActivateButton(m_confirmButton, true));
	}

    IEnumerator DelayActivateButton(UIButton btn, bool enabled_, float delaySec = 0.1f)
    {
        yield return new WaitForSeconds(delaySec);

        if (btn != null) { btn.enabled = enabled_; }
    }

    private void CreateInventoryItems()
    {
        if (m_newItemSlot == null)
        {
            m_newItemSlot = (InventoryRenderer)Instantiate(m_inventoryItemPrefeb);
            m_newItemSlot.transform.parent = m_itemAnchor.transform;
            m_newItemSlot.transform.localScale = Vector3.one;
            m_newItemSlot.transform.localPosition = Vector3.zero;
        }
    }

    public void SetData(InventoryItem oldItem, InventoryItem newItem)
    {
        m_selectedInventoryItem = newItem;

        CreateInventoryItems();
        float oldGradeDotExp = oldItem.GetGradeDotExpPercent();

        ItemInfo itemInfo = ItemTable.GetItemInfo(newItem.ItemTableID);

        // This gain appears in the old value line. For example, going from 120 to 150 gives 30,
        // which DifferentValueToString renders as the colour tag followed by " +30".
        int differentValue = newItem.GetValue() - oldItem.GetValue();
        m_newItemSlot.setData(newItem, null);
        m_oldlValueLabel.text = oldItem.ValueTypeString + " " + oldItem.GetValue() + DifferentValueToString(differentValue);
        m_newlValueLabel.text = "" + newItem.GetValue();

        if (newItem.Info.SocketCount > oldItem.Info.SocketCount)
        {
            int socketDifferenceValue = newItem.Info.SocketCount - oldItem.Info.SocketCount;
            // SS weapons format the first effect string with one less than the socket gain plus a
            // fixed 1, so a gain of 3 gives the arguments 2 and 1. Other items pass the gain
            // itself to the second string.
            bool isWeaponSS = (((newItem.Info.Grade == GradeType.SS) && (newItem.Info.Type == ItemType.Weapon)));

            GameObject _appendValue = m_appendValueGameObject[0];
            _appendValue.SetActive(true);

            if (isWeaponSS)
            {
                _appendValue.GetComponent<UILabel>().text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.ItemUpgradeEffect1), socketDifferenceValue - 1, 1);
            }
            else
            {
                _appendValue.GetComponent<UILabel>().text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.ItemUpgradeEffect2), socketDifferenceValue);
            }
        }

        int oldOptionCount = oldItem.DynamicOptionValues.Length;
        int newOptionCount = newItem.DynamicOptionValues.Length;
        int difference = newOptionCount - oldOptionCount;

        // Options are read in reverse and written from label slot 1 on, because slot 0 holds the
        // socket line. Only the first "difference" entries get a new mark, so going from 2 to 3
        // options marks only i = 0.
        for (int i = 0; i < newItem.DynamicOptionValues.Length; ++i)
        {
            
            OptionValue appendOption = newItem.DynamicOptionValues[newItem.DynamicOptions.Length - 1 - i];
            GameObject appendValueGameObject = m_appendValueGameObject[i + 1];
            
            string optionString = appendOption.GetDesc() + " " + appendOption.GetValue();

            appendValueGameObject.SetActive(true);
            appendValueGameObject.GetComponent<UILabel>().text = optionString;

            if (i < difference)
            {
                m_newMarks[i + 1].SetActive(true);
            }
        }

        // Only the fractional part is shown before the bar plays. For example, 2.5 gives a bar
        // value of 0.5 and the label 50.00%.
        m_progressLabel.text = ((oldGradeDotExp % 1) * 100f).ToString("F") + "%";
        m_expProgressBar.value = oldGradeDotExp % 1;

        // OnCompleteProgressBar is passed as the final callback, so the blinker and the max text
        // change only after the animation.
        m_expProgressBar.PlayProgress(1, oldGradeDotExp, newItem.GetGradeDotExpPercent(), "P1", null, null, OnCompleteProgressBar);
    }

    string DifferentValueToString(int value)
    {
        // Values that are not positive get no plus sign: 5 gives the tag plus " +5", -3 gives the
        // tag plus "-3", and 0 gives the tag plus "0".
        string valueString = "[76E819]";

        if (value > 0)
            valueString += " +"; 

        valueString += value;

        return valueString;
    }

    void OnCompleteProgressBar()
    {
        m_expProgressBarBlinker.gameObject.SetActive(false);

        // For an SS item the percent label is replaced by the max text.
        if (m_selectedInventoryItem.Info.Grade == GradeType.SS)
        {
            m_progressLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MaxText);
        }
    }

    void CloseDialog()
    {
        // The null check covers a close before SetData has run. The new upgrade dialog receives
        // the same OnUpgrade callback.
        if (m_selectedInventoryItem != null && m_selectedInventoryItem.Info.UpgradeItemTableId != ItemTableID.Invalid)
        {
            Engine.Engine.Instance.UIContainer.CreateItemUpgradeDialog(m_selectedInventoryItem, OnUpgrade);
        }

        fadeOutEffect();
    }
}
