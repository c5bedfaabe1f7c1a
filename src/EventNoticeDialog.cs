/*
 * Notice dialog with a title, an optional web-view button, a back button shown only on request,
 * and an exit button that fades it out; the callbacks arrive through SetData.
 */
using UnityEngine;
using System;

public class EventNoticeDialog : DialogComponent
{
	public UIButton m_exitButton;
	public UIButton m_webViewButton;

	public UIButton m_backButton;

	public UILabel m_titlaLabel;

	Action WebViewButtonClick;
	Action BackButtonClick;

	public void SetData(string title, Action webViewClick, Action exitClick, Action backEvent)
	{
		// The exit callback goes to the inherited OnDispose rather than to a field of this class.
		OnDispose = exitClick;
		BackButtonClick = backEvent;

		m_titlaLabel.text = title;

		m_backButton.gameObject.SetActive(false);


		if (webViewClick == null)
		{
			m_webViewButton.gameObject.SetActive(false);
		}
		else
		{
			WebViewButtonClick = webViewClick;
		}
	}

	public void ToggleBackButton(bool isOn)
	{
		// The back button can only be shown when SetData received a back callback.
		if (BackButtonClick != null)
			m_backButton.gameObject.SetActive(isOn);
	}

	public void OnButtonClick( GameObject target ) {
		if ( target == m_webViewButton.gameObject ) {
			if (WebViewButtonClick != null)
				WebViewButtonClick();
		}
		else if (target == m_backButton.gameObject)
		{
			if (BackButtonClick != null)
				BackButtonClick();
		}
		else if (target == m_exitButton.gameObject)
		{
			fadeOutEffect(0f);
		}
	}
}
