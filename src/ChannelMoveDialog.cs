/*
 * Asks for a channel number to move to. The confirm button is enabled only while the input holds
 * text, rechecked every frame. On confirm the text is converted to an int and passed to
 * OnChannelMove. Every click handled here closes the dialog, except a confirm with the value -1.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;

public class ChannelMoveDialog : DialogComponent
{
    public UIButton m_confirmButton;
    public UIButton m_cancelButton;

    public UILabel m_titleLabel;
    public UILabel m_infoLabel;
    public UILabel m_confirmButtonLabel;

    public UIInput m_inputLabel;

	public Action<int> OnChannelMove;

	protected override void Start()
	{
		base.Start();

        m_confirmButton.isEnabled = false;
	}

    /// <summary>
    /// Start disables the button, but this check recomputes it each frame from the input length.
    /// </summary>
    void Update()
    {
        m_confirmButton.isEnabled = m_inputLabel.value.Length > 0;
    }

    public void SetData(string title, string info, string confirmStr)
    {
        m_titleLabel.text = title;
        // The info text starts with the current village ID and a localized suffix, then a newline
        // and the caller's info.
        m_infoLabel.text = Engine.Instance.VillageID + UIStringDatas.GetStringData(UIStringDatas.StringData.FromThisChannel) + "\n" +info;
        m_confirmButtonLabel.text = confirmStr;
        m_inputLabel.defaultText = UIStringDatas.GetStringData(UIStringDatas.StringData.InputMoveChannelNumber);
    }

    public void OnClickEvent(GameObject target)
    {
        if (target == m_confirmButton.gameObject)
        {
            int targetChannel = Convert.ToInt32(m_inputLabel.value);
            // An entry of -1 returns early, so OnChannelMove is not called and the dialog stays
            // open.
            if (targetChannel == -1)
                return;

			if (OnChannelMove != null)
				OnChannelMove(targetChannel);
        }

        fadeOutEffect(0f);
    }
}
