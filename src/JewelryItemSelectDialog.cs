/*
 * Shows which accessory kinds a mail's selection reward allows, taken from one
 * AccessoriesSelectTable row. OnSetData must run first: it stores the mail number and row that
 * onButtonClick reads, and hooks each shown renderer to onButtonClick. Clicking a kind opens the
 * item selection dialog with that kind index and the row's grade. When that dialog reports a pick,
 * this dialog destroys itself and passes its stored mail number to OnComfirm.
 */
using UnityEngine;
using System;
using ServerLibrary.Packets;
using Assets.Script.Engine;
/// <summary>
/// 보석상자 타입 선택 다이얼로그
/// </summary>
public class JewelryItemSelectDialog : DialogComponent
{
	public UILabel      m_TitleLabel;            // 타이틀
	public UILabel      m_subInfoLabel;			 // 서브 타이틀
	public UIButton     m_CancelButton;          // 취소버튼

	public Action<Int64> OnComfirm;
	public UIGrid m_UiGrid;
	public JewelryItemSelectRenderer[] m_ItemSelectRenderers;
	public long m_mailNo;
	public UISprite m_Background;
	public int m_BackgroundDefaultSize = 180;
	public int m_BackgrounGapSize = 200;
	AccessoriesSelectInfo info;
	protected override void Awake()
	{
		m_subInfoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ChoiceItemNotice);
	}

	public void OnSetData(long mailNo, int id)
	{
		// A negative id returns before anything is stored, so info stays null and clicks open
		// nothing.
		if (id < 0)
			return;
		int count = 0;
		m_mailNo = mailNo;
		info = AccessoriesSelectTable.Get(id);
		m_TitleLabel.text = info.Desc;
		// Renderer slots 0 to 3 stand for necklace, ring, bracelet and belt, and a table flag of 1
		// enables the button.
		m_ItemSelectRenderers[0].m_Button.isEnabled = info.Necklace == 1 ? true : false;
		m_ItemSelectRenderers[1].m_Button.isEnabled = info.Ring == 1 ? true : false;
		m_ItemSelectRenderers[2].m_Button.isEnabled = info.Bracelet == 1 ? true : false;
		m_ItemSelectRenderers[3].m_Button.isEnabled = info.Belt == 1 ? true : false;

		var itemList = AccessoriesSelectTable.GetAccessoriesItemList(id);
		for (int i = 0; i < m_ItemSelectRenderers.Length; i++)
		{
			if (itemList != null && itemList[i] == 1)
			{
				m_ItemSelectRenderers[i].gameObject.SetActive(true);
				m_ItemSelectRenderers[i].OnSetDate(i, onButtonClick);
				count++;
			}
		}
		m_UiGrid.Reposition();
		// Width grows with the shown renderers: three shown gives 180 + 3 * 200 = 780 with the
		// default values.
		m_Background.width = m_BackgroundDefaultSize + (count) * m_BackgrounGapSize;
	}

	void onButtonClick(int _type)
	{
		if (info != null)
			Engine.Instance.UIContainer.CreateItemSelectDialog(m_mailNo, _type, info.Grade, onSelecteItem);
	}

	void onSelecteItem(Int64 mailNo)
	{		
		Destroy(gameObject);
		// The incoming mail number is not used; m_mailNo from OnSetData is reported instead.
		OnComfirm((Int64)m_mailNo);
	}

	public void onCancelClick(GameObject obj)
	{
		Destroy(gameObject);
	}
}
