/*
 * Lets the player pick one option prefix type for an inventory item and reports the choice through
 * a callback. SetData stores the item and callback, then CreateOptionList fills the grid with one
 * SelectOptionRenderer row per usable choice. Each row's select and info actions call back into
 * OnSelectOptionRenderer and OnShowOptionInfo. The pick is kept in m_selectedPrefixType and gates
 * the confirm button. OnClickButton passes the pick on only when confirm was clicked, and every
 * click fades the dialog out.
 */
using ServerLibrary.Packets;
using System;
using UnityEngine;

public class SelectOptionDialog : DialogComponent
{
    public SelectOptionRenderer m_selectOptionRendererPrefab;
    public SelectOptionInfoDialog m_selectOptionInfoDialogPrefab;

    public UIGrid m_uiGrid;
    public UILabel m_titleLabel;
    public UILabel m_tipLabel;
    public UIButton m_confirmButton;
    public UILabel m_confirmButtonLabel;
    public UIButton m_closeButton;

    public InventoryItem m_targetItem;

    DynamicOptionPrefixType m_selectedPrefixType;
    Action<DynamicOptionPrefixType> m_onConfirmAction;

    public void SetData(InventoryItem targetItem, Action<DynamicOptionPrefixType> onConfirm)
    {
        m_targetItem = targetItem;
        m_onConfirmAction = onConfirm;

        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SelectOptionTitle);
        m_tipLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SelectOptionTip);
        m_confirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SelectOptionConfirm);

        // With no item the labels are still set, but no list is built and the confirm button keeps
        // whatever state it had.
        if (m_targetItem == null)
        {
            return;
        }

        m_confirmButton.isEnabled = false;
        CreateOptionList();
    }

    private void CreateOptionList()
    {
        if (m_selectOptionRendererPrefab == null)
        {
            return;
        }

        var itemType = m_targetItem.Info.Type;
        var gradeType = m_targetItem.Info.Grade;
        var regionId = m_targetItem.Info.RegionID;

        // Choices are keyed by the item's type, grade and region; with no matching entry the grid
        // stays empty.
        var optionInfo = OptionChoiceTable.Get(itemType, gradeType, regionId);
        if (optionInfo == null)
        {
            return;
        }

        for (int i = 0; i < optionInfo.OptionInfos.Length; ++i)
        {
            var prefixType = (int)optionInfo.OptionInfos[i];
            // The second key 2 matches OPTION_SET_MIN in SelectOptionInfoDialog. Prefixes without
            // an entry are skipped, so row names keep the source index and can have gaps, e.g.
            // Renderer0 then Renderer2.
            var magicOptionInfo = ItemPrefixCombineTable.Get(prefixType, 2);

            if (magicOptionInfo == null)
            {
                continue;
            }

            var renderer = Instantiate(m_selectOptionRendererPrefab) as SelectOptionRenderer;
            renderer.transform.parent = m_uiGrid.transform;
            renderer.transform.localPosition = UnityEngine.Vector3.zero;
            renderer.transform.localScale = UnityEngine.Vector3.one;
            renderer.name = "Renderer" + i;
            renderer.SetData(optionInfo.OptionInfos[i], magicOptionInfo.m_prefixTypeText, OnSelectOptionRenderer, OnShowOptionInfo);
        }
        m_uiGrid.Reposition();
    }

    public void OnClickButton(UIButton targetButton)
    {
        if (m_confirmButton == targetButton)
        {
            OnSelectOptionConfirm();
        }

        m_confirmButton.isEnabled = false;
        fadeOutEffect(0f);
    }

    private void OnSelectOptionConfirm()
    {
        if (m_onConfirmAction != null)
        {
            m_onConfirmAction(m_selectedPrefixType);
        }
    }

    private void OnSelectOptionRenderer(DynamicOptionPrefixType prefixType, bool val)
    {
        // A false flag stores prefixType as the selection and a true flag resets it to None, which
        // disables confirm.
        m_selectedPrefixType = !val ? prefixType : DynamicOptionPrefixType.None;
        m_confirmButton.isEnabled = !(m_selectedPrefixType == DynamicOptionPrefixType.None);
    }

    private void OnShowOptionInfo(DynamicOptionPrefixType prefixType)
    {
        if (m_selectOptionInfoDialogPrefab == null)
        {
            return;
        }

        // The info popup opens only when the item's dynamic option group has an element in
        // DynamicOptionGroupTable.
        var elementInfo = DynamicOptionGroupTable.GetElement(m_targetItem.DynamicOptionGroupID);
        if (elementInfo == null)
        {
            return;
        }

        var option = Instantiate(m_selectOptionInfoDialogPrefab) as SelectOptionInfoDialog;
        option.transform.parent = transform;
        option.transform.localPosition = UnityEngine.Vector3.zero;
        option.transform.localScale = UnityEngine.Vector3.one;
        option.SetData(prefixType);
    }
}
