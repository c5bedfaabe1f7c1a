/*
 * One row button in a community menu: it shows a title and, when clicked, passes the index given
 * by setRendererData to the stored callback, doing nothing if no callback was set.
 */
using System;
using UnityEngine;

public class CommunityButtonRenderer : MonoBehaviour
{
	public UIButton m_button;

	public UILabel m_titleLabel;

	private Action<int> setAction;

	private int rendererIndex;

	public void setRendererData(int index, string buttonTitle, Action<int> returnAction)
	{
		m_titleLabel.text = buttonTitle;
		rendererIndex = index;
		setAction = returnAction;
	}

	public void EnabledButton(bool bEnable)
	{
		m_button.isEnabled = bEnable;
	}

	public void OnButtonClick()
	{
		if (setAction != null)
		{
			setAction(rendererIndex);
		}
	}
}
