/*
 * Shows the outcome of an item change in one of three layouts: a total-value comparison, a newly
 * chosen option, or a refreshed option group. SetData drives the whole dialog. It places or reuses
 * one item renderer, switches which layout container is active, sets the shared confirm label, and
 * then fills the labels of the chosen layout. Any button click only fades the dialog out.
 */
using System;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

public class ItemChangeResultDialog : DialogComponent
{
	public InventoryRenderer m_inventoryItemPrefeb;

	public GameObject m_optionRefreshContainer;

	public GameObject m_optionSelectChangeContainer;

	public GameObject m_valueChangeContainer;

	public GameObject m_rendererContainer;

	public GameObject m_inventoryItemPos;

	public UIButton m_confirmButton;

	public UIButton m_closeButton;

	public UILabel m_titleLabel;

	public UILabel m_confirmButtonLabel;

	public UILabel m_dataInfoLabel;

	public UILabel m_valueChangeSubTitleLabel;

	public UILabel m_valueChangeOldValueLabel;

	public UILabel m_valueChangeNewValueLabel;

	public UILabel m_optionSelectChangeSubTitle;

	public UILabel m_optionSelectChangeNewMark;

	public UILabel m_optionSelectChangeDescLabel;

	public UILabel m_optionSelectChangeValueLabel;

	public UILabel m_optionRefreshSubTitleLabel;

	public UILabel m_optionRefreshSubDescLabel;

	public UILabel m_optionRefreshSubValueLabel;

	/// <summary>
	/// Instance made from the prefab on the first SetData call and reused by later calls.
	/// </summary>
	private InventoryRenderer m_inventoryItem;

	public void SetData(int type, InventoryItem oldItem, InventoryItem item)
	{
		SetInventoryItem(item);
		SetDialogType(type);
		m_confirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);
		// Types 0 and 1 get their own layouts; every other value fills the option-refresh labels.
		switch (type)
		{
		case 0:
			SetValueChangeData(oldItem, item);
			break;
		case 1:
			SetSelectChangeData(item);
			break;
		default:
			SetOptionRefreshData(item);
			break;
		}
	}

	private void SetValueChangeData(InventoryItem oldItem, InventoryItem item)
	{
		// Picks one of three color prefixes: one when the totals are equal, one when the new total
		// is higher, one when it is lower.
		string str = ((oldItem.TotalValue != item.TotalValue) ? ((oldItem.TotalValue < item.TotalValue) ? "[B5D063]" : "[FA6868]") : "[ACAAA0]");
		m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ItemPerformanceChangeComplete);
		m_valueChangeOldValueLabel.text = oldItem.TotalValue.ToString();
		// The new total uses group separators (12345 becomes "12,345") while the old total is
		// printed plain; under this pattern a total of 0 formats as an empty string.
		m_valueChangeNewValueLabel.text = str + item.TotalValue.ToString("##,###");
	}

	private void SetSelectChangeData(InventoryItem item)
	{
		m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ItemOptionChangeComplete);
		m_optionSelectChangeSubTitle.text = UIDefines.ItemGradeToColorCode(item.Info.Grade, ItemCategory.Equip) + item.Name;
		m_optionSelectChangeDescLabel.text = item.UniqueDesc;
		m_optionSelectChangeNewMark.text = "New";
		m_optionSelectChangeValueLabel.text = item.UniqueValue;
	}

	private void SetOptionRefreshData(InventoryItem item)
	{
		m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ItemOptionGroupChangeComplete);
		m_optionRefreshSubTitleLabel.text = UIDefines.ItemGradeToColorCode(item.Info.Grade, ItemCategory.Equip) + item.Name;
		m_optionRefreshSubDescLabel.text = item.UniqueDesc;
		m_optionRefreshSubValueLabel.text = item.UniqueValue;
	}

	private void SetInventoryItem(InventoryItem item)
	{
		// Only the first call instantiates; parenting to the renderer container with unit scale
		// and the anchor's local position keeps it aligned inside the dialog.
		if (m_inventoryItem == null)
		{
			m_inventoryItem = UnityEngine.Object.Instantiate(m_inventoryItemPrefeb);
			m_inventoryItem.transform.parent = m_rendererContainer.transform;
			m_inventoryItem.transform.localScale = Vector3.one;
			m_inventoryItem.transform.localPosition = m_inventoryItemPos.transform.localPosition;
		}
		m_inventoryItem.setData(item, null);
	}

	private void SetDialogType(int type)
	{
		// Exactly one container is shown for types 0 to 2; any other type leaves visibility
		// unchanged while SetData still fills the option-refresh labels.
		switch (type)
		{
		case 0:
			m_valueChangeContainer.SetActive(true);
			m_optionSelectChangeContainer.SetActive(false);
			m_optionRefreshContainer.SetActive(false);
			break;
		case 1:
			m_valueChangeContainer.SetActive(false);
			m_optionSelectChangeContainer.SetActive(true);
			m_optionRefreshContainer.SetActive(false);
			break;
		case 2:
			m_valueChangeContainer.SetActive(false);
			m_optionSelectChangeContainer.SetActive(false);
			m_optionRefreshContainer.SetActive(true);
			break;
		}
	}

	public void OnButtonClick(GameObject target)
	{
		// The target is not inspected, so every button closes the dialog.
		fadeOutEffect();
	}
}
