/*
 * Pop-up over a web view, with a click area sized to the space the view leaves, a close button and
 * a "don't show today" toggle. On dispose the close callback gets the toggle's value; clicking the
 * toggle itself reports true at once and destroys the pop-up.
 */
using UnityEngine;
using System;

public class EventPopUp : DialogComponent
{
	public UIButton m_closeButton;
	public UIToggle m_todayNotShow;
	
	public UIButton m_webViewButton;
	public UISprite m_webViewClickArea;
	
	Action<bool> OnCloseButtonClick;
	Action WebViewButtonClick;

	

	public void SetData(Action webViewClick, int viewHeight, Action<bool> onClose)
	{
		m_todayNotShow.value	=	false;
		OnCloseButtonClick = onClose;

		// The click area fills what the view leaves: with a UIHeight of 720 and a view of 500, it
		// is 220 high.
		int uiheight = UIHeight - viewHeight;
		Debug.Log("height : " + uiheight);
		m_webViewClickArea.height = uiheight;

		if(webViewClick == null)
		{
			m_webViewButton.gameObject.SetActive(false);
		}
		else
		{
			WebViewButtonClick = webViewClick;
		}
	}

	public int UIHeight
	{
		get
		{
			
			var camera = NGUITools.FindCameraForLayer(m_webViewClickArea.gameObject.layer);			
			// Takes the UI as 1280 units wide and divides by the camera's width/height aspect,
			// rounding up; at 16:9 this gives 720.
			var ui = Mathf.CeilToInt((1280f) / camera.aspect );
			return ui;
		}
	}

	public void OnButtonClick( GameObject target ) {
		if(target == m_webViewButton.gameObject)
		{
			if (WebViewButtonClick != null)
				WebViewButtonClick();
		}

		else if( target == m_closeButton.gameObject ){
			fadeOutEffect(0f);
		}
		else if( target == m_todayNotShow.gameObject ){
			if (OnCloseButtonClick != null)
				OnCloseButtonClick(true);
			GameObject.Destroy(gameObject);
		}
	}

	protected override void DisposeImplement()
	{
		if (OnCloseButtonClick != null)
			OnCloseButtonClick(m_todayNotShow.value);

		GameObject.Destroy(gameObject);
	}

	public void DontShowToggle()
	{
		m_todayNotShow.gameObject.SetActive(false);
	}
}
