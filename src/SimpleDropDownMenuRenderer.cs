/*
 * Holds one drop-down item's label text and index, and on click reports that index through the
 * callback given to SetData; with no callback set, a click does nothing.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(BoxCollider), typeof(UIButton))]
public class SimpleDropDownMenuRenderer : MonoBehaviour {
	[SerializeField] private UILabel m_title;

	public string Title
	{
		get
		{
			return m_title.text;
		}
	}

	private Action<int> m_callBack;
	private int m_nItemIndex;

	public void SetData(int nItemIndex, string title, Action<int> callBack)
	{
		m_nItemIndex = nItemIndex;
		m_title.text = title;
		m_callBack = callBack;
	}

	public void OnButtonClick()
	{
		if (m_callBack != null)
			m_callBack(m_nItemIndex);
	}
}
