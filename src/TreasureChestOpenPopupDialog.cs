/*
 * Popup that previews one chest and shows either the gem-cost button group or the free-start
 * group. SetData stores the caller's three actions, redraws the embedded slot with the chest and
 * picks the group. Each button handler then invokes its stored action and closes the popup.
 * SetData must run before any button is clicked, because the handlers invoke the actions without a
 * null check.
 */
using System;
using UnityEngine;
using ServerLibrary.Packets;

/// <summary> 보물상자 오픈 팝업창</summary>
public class TreasureChestOpenPopupDialog : DialogComponent
{
    /// <summary> 슬롯 타입에 따른 버튼 갯수 </summary>
    public enum EOpenPopupButtonType
    {
        Full = 0,
        Free = 1,
        None = 2
    }

    public TreasureChestInvenSlot m_chestInvenSlot;

    public GameObject m_fullSlotTypeGO;
    public GameObject m_freeSlotTypeGO;

    public UILabel m_descriptionLabel;
    public UILabel m_costLabel;

    private TreasureBoxItem m_item;

    private Action OnOpen;
    private Action OnThrowAway;

    private Action OnImmediatelyOpen;

    public void SetData(EOpenPopupButtonType type, TreasureBoxItem item, int cost, Action openAction, Action throwAway, Action immediatelyOpen)
    {
        m_item = item;
        OnOpen = openAction;
        OnThrowAway = throwAway;
        OnImmediatelyOpen = immediatelyOpen;
        SetChest();
        SetButton(type, cost);
    }

    void SetButton(EOpenPopupButtonType type, int cost)
    {
        // Only Full shows a cost. Free and None both fall to the free group, which leaves the cost
        // label unchanged.
        if (type == EOpenPopupButtonType.Full)
        {
            m_fullSlotTypeGO.SetActive(true);
            m_freeSlotTypeGO.SetActive(false);

            m_costLabel.text = cost.ToString();
            m_descriptionLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.TreasureBoxNotice_Gem);
        }
        else
        {
            m_fullSlotTypeGO.SetActive(false);
            m_freeSlotTypeGO.SetActive(true);
            m_descriptionLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.TreasureBoxNotice);
        }
    }

    void SetChest()
    {
        // The preview slot gets no owning dialog; Init still stores the chest and draws it.
        m_chestInvenSlot.Init(null, m_item);
    }

    public void OnClickExit()
    {
        fadeOutEffect(0);
    }

    public void OnClickConfirm()
    {
        OnOpen.Invoke();
        fadeOutEffect(0);
    }

    public void OnClickImmediatelyOpen()
    {
        OnImmediatelyOpen.Invoke();
        fadeOutEffect(0);
    }

    public void OnClickThrowAway()
    {
        OnThrowAway.Invoke();
        fadeOutEffect(0);
    }
}
