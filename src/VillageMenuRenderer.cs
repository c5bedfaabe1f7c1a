/*
 * Binds one menu entry's data to its widgets and reports clicks by the index given in SetData. A
 * click does nothing until SetData has stored the callback. SetData stores the index and callback,
 * fills the icon, name and identifier, and sets whether the button is enabled. It always ends by
 * hiding the new and count badges, so callers must set the badges after calling SetData. Any
 * widget reference that is missing is skipped.
 */
using System;
using UnityEngine;

/// <summary>
/// 마을 메뉴 바의 버튼 하나: 아이콘, 이름, 새 소식 표시, 개수 표시. 누르면 자기 순번을 콜백에 넘긴다.
/// </summary>
public class VillageMenuRenderer : MonoBehaviour
{
    public UISprite m_iconSprite;
    public UILabel m_nameLabel;
    public UIButton m_button;
    public UIButtonIdentifier m_identifier;
    public GameObject m_newIcon;
    public GameObject m_countIcon;
    public UILabel m_countLabel;

    private int m_index;
    private Action<int> m_onClick;

    public void SetData(int index, CommonMenuBarRendererDatas data, Action<int> onClick)
    {
        m_index = index;
        m_onClick = onClick;

        if (m_iconSprite != null)
        {
            // IconURL is used as it stands as the sprite's name.
            m_iconSprite.spriteName = data.IconURL;
        }

        if (m_nameLabel != null)
        {
            m_nameLabel.text = data.MenuName;
        }

        if (m_identifier != null)
        {
            m_identifier.m_identifier = data.ButtonIdentifier;
        }

        if (m_button == null)
        {
            m_button = GetComponent<UIButton>();
        }

        if (m_button != null)
        {
            m_button.isEnabled = data.ButtonEnabled;
            // Set replaces any earlier handler, so reusing this renderer for another entry does
            // not fire the callback twice.
            EventDelegate.Set(m_button.onClick, OnClick);
        }

        DisplayNewIcon(false);
        DisplayCountIcon(0);
    }

    public void DisplayNewIcon(bool display)
    {
        if (m_newIcon != null)
        {
            m_newIcon.SetActive(display);
        }
    }

    /// <summary>
    /// 0이면 개수 표시를 숨긴다.
    /// </summary>
    public void DisplayCountIcon(int count)
    {
        if (m_countIcon != null)
        {
            // The badge is hidden for 0 and for negative counts, but the label still gets the
            // number; for example, -2 is written to the label but not shown.
            m_countIcon.SetActive(count > 0);
        }

        if (m_countLabel != null)
        {
            m_countLabel.text = count.ToString();
        }
    }

    /// <summary>
    /// 아직 쓸 수 없는 메뉴는 아이콘을 회색으로 둔다.
    /// </summary>
    public void IconGrayScale(bool gray)
    {
        if (m_iconSprite != null)
        {
            // Color.white leaves the sprite untinted; Color.gray darkens it.
            m_iconSprite.color = gray ? Color.gray : Color.white;
        }
    }

    private void OnClick()
    {
        if (m_onClick != null)
        {
            m_onClick(m_index);
        }
    }
}
