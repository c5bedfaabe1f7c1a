/*
 * Displays one survey answer cell. A separate sprite shows when the cell is selected. A click
 * reports the CategoryIndex and ElemIndex that SurveyDialog assigned through OnClickCallback.
 * SetEnabled leaves a selected cell enabled, so it can always be clicked again to deselect it.
 */
using UnityEngine;
using System;

public class SurveyElemetalRenderer : MonoBehaviour
{
    [SerializeField]
    private UILabel             m_titleLabel;
    [SerializeField]
    private UIButton            m_toggleButton;
    [SerializeField]
    private BoxCollider         m_collider;
    [SerializeField]
    private UISprite            m_backgroundImage;
    [SerializeField]
    private UISprite            m_selectImage;

    private bool                m_isSelected = false;

    public int CategoryIndex
    {
        get;
        set;
    }

    public int ElemIndex
    {
        get;
        set;
    }

    public bool IsSelected
    {
        get
        {
            return m_isSelected;
        }

        set
        {
            m_selectImage.gameObject.SetActive(value);
            m_isSelected = value;
        }
    }

    public Action<int, int>     OnClickCallback
    {
        get;
        set;
    }

    public void SetTitle(string title)
    {
        m_titleLabel.text = title;
    }

    public void SetWidth(float width)
    {
        // Sprite widths are truncated to int, while the collider keeps the float width. Example:
        // 199.5 gives sprites 199 wide and a collider 199.5 by the background height.
        m_backgroundImage.width = (int)width;
        m_selectImage.width     = (int)width;

        m_collider.size         = new Vector2(width, m_backgroundImage.height);
    }

    public void OnClickToggle()
    {
        // OnClickCallback must already be assigned, as SurveyDialog does; invoking a null delegate
        // throws.
        OnClickCallback.Invoke(CategoryIndex, ElemIndex);
    }

    public void SetEnabled(bool isEnable) 
    {
        if(!m_isSelected) m_toggleButton.isEnabled = isEnable;
    }
}
