/*
 * Shows the rebirth result screen, plays the configured sound on Start unless the audio ID is
 * empty, and on CloseDialog runs m_onCompleteEvent before disposing itself.
 */
using UnityEngine;
using System;

public class RebornDialog : DialogComponent
{
    [SerializeField]
    private UILabel m_rebornTitle;

    [SerializeField]
    private UILabel m_buttonLabel;

    [SerializeField]
    private string m_audioID;

    public Action m_onCompleteEvent;

    protected override void Start()
    {
        base.Start();
        if (m_audioID != String.Empty)
        {
            AudioController.Play(m_audioID);
        }
        InitStaticLabel();
    }

    protected override void Dispose()
    {
        base.Dispose();
    }

    private void InitStaticLabel()
    {
        m_rebornTitle.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RebornBtnLabel);
        m_buttonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.TouchScreen);
    }

    public void CloseDialog()
    {
        if (m_onCompleteEvent != null)
        {
            // Runs before Dispose, so the callback executes while the dialog still exists.
            m_onCompleteEvent();
        }

        Dispose();
    }
}
