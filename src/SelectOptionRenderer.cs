/*
 * One selectable prefix row. SetData stores the prefix type and two callbacks, and the select and
 * info buttons forward to those callbacks, tagging each call with the stored prefix.
 */
using System;
using UnityEngine;

public class SelectOptionRenderer : MonoBehaviour
{
    public UILabel m_titleLabel;
    public UIButton m_selectButton;
    public UIButton m_infoButton;

    public void SetData(DynamicOptionPrefixType prefixType, string magicOptionName, Action<DynamicOptionPrefixType, bool> selectedEvent, Action<DynamicOptionPrefixType> showInfoEvent)
    {
        m_prefixType = prefixType;
        m_selectedEvent = selectedEvent;
        m_showInfoEvent = showInfoEvent;
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SelectOptionList, magicOptionName);
    }

    public void OnClickSelectButton(UIToggle uiToggle)
    {
        if (m_selectedEvent != null)
        {
            // The toggle's current value is passed on unchanged; SelectOptionDialog decides what
            // it means.
            m_selectedEvent(m_prefixType, uiToggle.value);
        }
    }

    public void OnClickShowOptionInfoButton()
    {
        if (m_showInfoEvent != null)
        {
            m_showInfoEvent(m_prefixType);
        }
    }

    /// <summary>
    /// These callbacks may be null; both click handlers then do nothing.
    /// </summary>
    private Action<DynamicOptionPrefixType, bool> m_selectedEvent;
    private Action<DynamicOptionPrefixType> m_showInfoEvent;
    private DynamicOptionPrefixType m_prefixType;
}
