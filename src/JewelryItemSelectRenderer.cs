/*
 * A single kind button in the accessory selection dialog. It titles itself from its slot index
 * and, when clicked, hands that index back to the callback it was given.
 */
using UnityEngine;
using System;
using ServerLibrary.Packets;

public class JewelryItemSelectRenderer : MonoBehaviour
{
	public UILabel		m_TitleLabel;
	public UITexture	m_UiTexture;
	public UIButton		m_Button;
	int                 m_type;
	Action<int>         onClickEvent;

	public void OnSetDate(int i, Action<int> onClickAction)
	{
		string title = string.Empty;
		// Indexes 0 to 4 map to necklace, ring, bracelet, belt and cloak; any other value leaves
		// the title empty.
		switch (i)
		{
			case 0: title = UIStringDatas.GetStringData(UIStringDatas.StringData.Necklace); break;
			case 1: title = UIStringDatas.GetStringData(UIStringDatas.StringData.Ring); break;
			case 2: title = UIStringDatas.GetStringData(UIStringDatas.StringData.Bracelet); break;
			case 3: title = UIStringDatas.GetStringData(UIStringDatas.StringData.Belt); break;
			case 4: title = UIStringDatas.GetStringData(UIStringDatas.StringData.Cloak); break;
		}

		m_TitleLabel.text	= title;
		onClickEvent		= onClickAction;
		m_type				= i;
	}

	public void onButtonClick(GameObject obj)
	{
		onClickEvent(m_type);
	}
}
