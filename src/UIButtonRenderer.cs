/*
 * Sets a label's text and routes the button's click to a stored callback, which receives this
 * renderer's UIButton. When no button is assigned, SetData looks up a UIButton on the same
 * GameObject. EventDelegate.Set replaces any earlier click handlers, so calling SetData again
 * swaps the callback rather than adding a second one.
 */
using System;
using UnityEngine;

/// <summary>
/// 글 하나를 단 버튼 렌더러. 누르면 받은 콜백에 자기 UIButton을 넘긴다.
/// </summary>
public class UIButtonRenderer : MonoBehaviour
{
    public UILabel label;
    public UIButton button;

    private Action<UIButton> m_onClick;

    public void SetData(string text, Action<UIButton> onClick)
    {
        if (button == null)
        {
            button = GetComponent<UIButton>();
        }

        if (label != null)
        {
            label.text = text;
        }

        m_onClick = onClick;

        if (button != null)
        {
            EventDelegate.Set(button.onClick, OnClickButton);
        }
    }

    private void OnClickButton()
    {
        if (m_onClick != null)
        {
            m_onClick(button);
        }
    }
}
