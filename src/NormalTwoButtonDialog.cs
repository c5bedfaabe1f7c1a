/*
 * Shows a title, a message and two labelled choice buttons. It stores the three callbacks given to
 * SetData, and on a click runs the matching one before fading out.
 */
using System;
using UnityEngine;
using Assets.Script.Engine;
using ServerLibrary.Packets;

public class NormalTwoButtonDialog : DialogComponent
{
    public UILabel titleLabel;
    public UILabel infoLabel;
    public UIButton button1;
    public UIButton button2;
    public UILabel buttonLabel1;
    public UILabel buttonLabel2;
    public UIButton cancelButton;

    Action m_onButton1 = null;
    Action m_onButton2 = null;
    Action m_onCancel = null;

    public void SetData(string titleStr, string infoStr, string buttonStr1, string buttonStr2, 
                        Action onButton1, Action onButton2, Action onCancel)
    {
        this.titleLabel.text = titleStr;
        this.infoLabel.text = infoStr;
        this.buttonLabel1.text = buttonStr1;
        this.buttonLabel2.text = buttonStr2;

        this.m_onButton1 = onButton1;
        this.m_onButton2 = onButton2;
        this.m_onCancel = onCancel;
    }

    public void OnClickButton(GameObject target)
    {
        if(target == this.button1.gameObject)
        {
            if (m_onButton1 != null) m_onButton1();
        }
        else if(target == this.button2.gameObject)
        {
            if (m_onButton2 != null) m_onButton2();
        }
        else
        {
            // Any target other than the two choice buttons, including cancelButton, counts as
            // cancel. The callbacks stay stored after running.
            if (m_onCancel != null) m_onCancel();
        }

        fadeOutEffect();
    }
}
