/*
 * Lets the player pick one of five equipment slots for a mileage reward step. SetData stores the
 * step and callback, fills the title and a step-specific description, and hands each renderer an
 * item type plus this dialog's OnButtonClick. A renderer click comes back here, forwards the type
 * to the stored callback and disposes the dialog.
 */
using UnityEngine;
using ServerLibrary;
using Assets.Script.Engine;
using Assets.Script.Common;

public class EquipItemTypeSelectDialog : DialogComponent {

	[SerializeField] private UILabel m_dialogTitle;
	[SerializeField] private UILabel m_dialogDesc;
	[SerializeField] private UIButton m_exitButton;
	[SerializeField] private UIGrid m_uiGrid;
	[SerializeField] private EquipItemTypeSelectRenderer[] m_ItemSelectRenderer;
	private System.Action<ItemType> m_itemSelectEvent;
	private int m_mileageStep = -1;

	protected override void Awake()
	{
		InitializeLabel();
	}

	protected override void Dispose()
	{
		base.Dispose();
	}

	private void InitializeLabel()
	{
		// Step 1 text shown until SetData replaces both labels.
		m_dialogTitle.text	=	UIStringDatas.GetStringData(UIStringDatas.StringData.MileageRewardTitle, 1);
		m_dialogDesc.text	=	UIStringDatas.GetStringData(UIStringDatas.StringData.MileageRewardInformation1);
	}

	public void SetData(int mileageStep, GradeType grade, System.Action<ItemType> itemSelectEvent)
	{
		m_mileageStep	=	mileageStep;
		m_itemSelectEvent = itemSelectEvent;
		ItemType[] itemType = {ItemType.Weapon, ItemType.Helmet, ItemType.Armor, ItemType.Glove, ItemType.Boots};
		string dialogDescText = string.Empty;

		// Steps 1 to 3 pick their own description; any other value falls back to the step 1 text.
		switch(mileageStep)
		{
		case 1:
			dialogDescText	=	UIStringDatas.GetStringData(UIStringDatas.StringData.MileageRewardInformation1);
			break;
		case 2:
			dialogDescText	=	UIStringDatas.GetStringData(UIStringDatas.StringData.MileageRewardInformation2);
			break;
		case 3:
			dialogDescText	=	UIStringDatas.GetStringData(UIStringDatas.StringData.MileageRewardInformation3);
			break;
		default:
			dialogDescText	=	UIStringDatas.GetStringData(UIStringDatas.StringData.MileageRewardInformation1);
			break;
		}

		m_dialogTitle.text	=	UIStringDatas.GetStringData(UIStringDatas.StringData.MileageRewardTitle, mileageStep);
		m_dialogDesc.text	=	dialogDescText;
		for(int i=0; i < m_ItemSelectRenderer.Length; ++i)
		{
			m_ItemSelectRenderer[i].gameObject.SetActive(true);
			m_ItemSelectRenderer[i].SetData(itemType[i], grade, OnButtonClick);
		}
		m_uiGrid.Reposition();
	}

	public void OnCancelClick( GameObject gameObject )
	{
		Dispose();
	}

	public void OnButtonClick(ItemType selectType)
	{
		// Without a callback the click is ignored and the dialog stays open.
		if(m_itemSelectEvent != null)
		{
			m_itemSelectEvent.Invoke(selectType);
			Dispose();
		}
	}
}
