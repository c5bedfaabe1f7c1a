/*
 * Generic two-choice dialog. SetData sets the title, both button captions and one action per
 * button. A click on either button runs its action if one was given. Every click handled here,
 * including one on the close button, then closes the dialog.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;

public class BoolDialog : DialogComponent
{
    public UIButton m_button0;
    public UIButton m_button1;
    public UIButton m_closeButton;

    public UILabel m_titleLabel;
    public UILabel m_buttonLabel0;
    public UILabel m_buttonLabel1;

    Action OnSelectType0;
    Action OnSelectType1;

    public void SetData(string title, string buttonStr0, string buttonStr1, Action selectAction0, Action selectAction1)
    {
        m_titleLabel.text = title;
        m_buttonLabel0.text = buttonStr0;
        m_buttonLabel1.text = buttonStr1;
        OnSelectType0 = selectAction0;
        OnSelectType1 = selectAction1;
    }

    public void OnButtonClick(GameObject target)
    {
        if (target == m_button0.gameObject)
        {
            if (OnSelectType0 != null)
                OnSelectType0();
        }
        else if (target == m_button1.gameObject)
        {
            if (OnSelectType1 != null)
                OnSelectType1();
        }

        // Reached for all three buttons, so a null action still closes the dialog.
        fadeOutEffect(0f);
    }
}
