/*
 * One row of the drop-down list: it shows a title, sizes itself from a given vector and forwards
 * clicks to the callback set by SetData.
 */
using UnityEngine;
using System;

public class DropDownMenuRenderer : MonoBehaviour
{
    public UILabel                  m_titleLabel;
    public UISprite                 m_sizeSettingSprite;
    public UISprite                 m_underLine;

    public UIButton                 m_rendererButton;
    
    private Action<GameObject>      OnClick;

    public void SetPivot(UIWidget.Pivot type)
    {
        m_underLine.pivot = type;
    }

    public void SetData(string title, Action<GameObject> callBack, bool isLastMenu)
    {
        m_titleLabel.text = title;
        OnClick = callBack;
        // DropDownScrollView passes true for every row but the last, so the underline shows
        // between rows.
        m_underLine.gameObject.SetActive(isLastMenu);
    }

    public void SetRendererSize(Vector3 size)
    {
        // The int casts drop any fractional part of the size.
        m_sizeSettingSprite.width = (int)size.x;
        m_sizeSettingSprite.height = (int)size.y;
    }

    public int GetRendererHeight()
    {
        return m_sizeSettingSprite.height;
    }


    public void OnButtonClick(GameObject target)
    {
        
        if (OnClick != null)
            OnClick(target);
    }
}
