/*
 * A drop-down selector for three mastery sets. Awake hides the item list and labels the buttons;
 * SetData then sets the current choice, the callback and how many items are unlocked. Clicking an
 * item updates the main label, closes the list and reports the chosen index to the callback.
 */
using System;
using UnityEngine;

public class MasteryComboBox : MonoBehaviour
{
    public UIButton m_mainButton;
    public UIButton[] m_itemButtons;
    public UISprite[] m_itemLocks;
    public GameObject m_ComboItemGO;

    private UILabel m_mainLabel;
    private UILabel[] m_itemButtonLabels;

    private Action<int> m_action;

    private int m_openNum;
    private int m_selectIndex;

    public int Select { get { return m_selectIndex; } }

    private void Awake()
    {
        m_ComboItemGO.SetActive(false);
        // Caches each item button's child label and names the buttons by index: 0 is set 1, 1 is
        // set 2, and any later index is set 3.
        m_itemButtonLabels = new UILabel[m_itemButtons.Length];

        for(int i = 0; i < m_itemButtons.Length; ++i)
        {
            m_itemButtonLabels[i] = m_itemButtons[i].gameObject.GetComponentInChildren<UILabel>();
            m_itemButtonLabels[i].text = GetTypeName(i);
        }
    }

    private string GetTypeName(int idx)
    {
        if (0 == idx) return UIStringDatas.GetStringData(UIStringDatas.StringData.MasterySet1);
        if (1 == idx) return UIStringDatas.GetStringData(UIStringDatas.StringData.MasterySet2);
        return UIStringDatas.GetStringData(UIStringDatas.StringData.MasterySet3);
    }

    /// <summary>
    /// Needs Awake to have run, because the main label copies the text from
    /// m_itemButtonLabels[selectIndex].
    /// </summary>
    public void SetData(int selectIndex, int openNum, Action<int> action)
    {
        m_action = action;
        m_selectIndex = selectIndex;
        m_mainLabel = m_mainButton.gameObject.GetComponentInChildren<UILabel>();
        m_mainLabel.text = m_itemButtonLabels[selectIndex].text;
        m_openNum = openNum;

        SetLocks(openNum);
    }

    public void SetLocks(int openNum)
    {
        // A lock shows for each index at or beyond openNum; for example, openNum 1 with three
        // locks shows locks 1 and 2.
        for(int i = 0; i < m_itemLocks.Length; ++i)
        {
            m_itemLocks[i].gameObject.SetActive(!(i < openNum));
        }
    }

    public void OnMainButtonClick()
    {
        m_ComboItemGO.SetActive(!m_ComboItemGO.activeSelf);
    }

    public void OnItemButtonClick(GameObject target)
    {
        // Finds the clicked button by its GameObject; a target that matches no item button does
        // nothing. m_action must already be set by SetData.
        for(int i = 0; i < m_itemButtons.Length; ++i)
        {
            if (target == m_itemButtons[i].gameObject)
            {
                m_selectIndex = i;
                SetChangeComboName(i);
                m_ComboItemGO.SetActive(false);
                m_action.Invoke(i);
                break;
            }
        }
    }

    public void SetChangeComboName(int idx)
    {
        m_mainLabel.text = m_itemButtonLabels[idx].text;
    }
}
