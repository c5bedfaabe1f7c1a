/*
 * Shows how much experience an item or pet gains. SetData must run right after the dialog is
 * created, before Unity calls Start, because Start reads the stored item to choose the title.
 * SetData computes the old and new fractions of the experience needed for the next grade, writes
 * the percentages and animates the bar between them. CloseDialog reopens the upgrade dialog for
 * the same item.
 */
using System;
using System.Collections;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

public class ItemExpUpDialog : DialogComponent
{
	public UILabel m_titleLabel;

	public UILabel m_confirmButtonLabel;

	public UILabel m_progressLabel;

	public UILabel m_upExpValueLabel;

	public InventoryRenderer m_inventoryRendererPrefeb;

	public GameObject m_itemAnchor;

	public UIProgressEx m_expProgressBar;

	public UISprite m_expProgressBarEndEffect;

	public UIButton m_confirmButton;

	private InventoryRenderer m_itemSlot;

	private InventoryItem m_selectedItem;

	/// <summary>
	/// Handed on to the upgrade dialog that CloseDialog creates.
	/// </summary>
	public Action OnUpgradeDelegate;

	protected override void Start()
	{
		base.Start();
		if (m_selectedItem.Info.Type == ItemType.Pet)
		{
			m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PetEXPup);
		}
		else
		{
			m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GetItemExp);
		}
		m_confirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);
		// The confirm button stays hidden for 0.1 s, and then the coroutine shows it.
		m_confirmButton.gameObject.SetActive(false);
		StartCoroutine(DelayActivateButton(m_confirmButton, true));
	}

	private IEnumerator DelayActivateButton(UIButton btn, bool enabled_, float delaySec = 0.1f)
	{
		yield return new WaitForSeconds(delaySec);
		// The button may have been destroyed during the wait.
		if (btn != null)
		{
			btn.gameObject.SetActive(enabled_);
		}
	}

	public void SetData(InventoryItem item, ItemExp newExp)
	{
		if (m_itemSlot == null)
		{
			m_itemSlot = UnityEngine.Object.Instantiate(m_inventoryRendererPrefeb);
			m_itemSlot.transform.parent = m_itemAnchor.transform;
			m_itemSlot.transform.localScale = Vector3.one;
			m_itemSlot.transform.localPosition = Vector3.zero;
		}
		ItemInfo itemInfo = ItemTable.GetItemInfo(item.ItemTableID);
		// needExp is the experience needed for the next grade; pets and other items read it from
		// different tables.
		int needExp = 0;
		if (itemInfo.Type == ItemType.Pet)
		{
			needExp = PetGradeTable.GetExp(itemInfo.GetGradeKey().ItemGrade);
		}
		else
		{
			ItemGradeInfo gradeInfo = ItemGradeTable.GetGradeInfo(itemInfo.GetGradeKey());
			needExp = gradeInfo.NeedUpgradeExp(itemInfo.Type);
		}
		// Both ratios share one divisor: with needExp 200, old exp 50 and new exp 120 they are
		// 0.25 and 0.6, so the labels read "60.00%" and "35.00% …".
		float oldRatio = (float)item.Exp / (float)needExp;
		float newRatio = (float)newExp.RawValue / (float)needExp;
		m_selectedItem = item;
		m_progressLabel.text = (newRatio * 100f).ToString("F") + "%";
		m_itemSlot.setData(item, null);
		m_upExpValueLabel.text = ((newRatio - oldRatio) * 100f).ToString("F") + "% " + UIStringDatas.GetStringData(UIStringDatas.StringData.IncreaseItemExp);
		// The bar starts at the old fraction so the animation runs from the old value to the new
		// one.
		m_expProgressBar.value = (float)item.Exp / (float)needExp;
		m_expProgressBar.PlayProgress(0.5f, oldRatio, newRatio, "0% " + UIStringDatas.GetStringData(UIStringDatas.StringData.IncreaseItemExp));
	}

	public void CloseDialog()
	{
		if (m_selectedItem != null)
		{
			// Without a stored item nothing is reopened, but the dialog still fades out.
			Engine.Instance.UIContainer.CreateItemUpgradeDialog(m_selectedItem, OnUpgradeDelegate);
		}
		fadeOutEffect();
	}
}
