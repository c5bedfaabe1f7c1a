/*
 * Shows one recipe in the crafting list: the reward icon, a bracketed title, the front
 * description, an on/off sprite for whether the recipe can be made, and how many of the reward
 * stack item the player owns. SetData stores the recipe and click callback, records whether the
 * reward is a stack item or a regular item, and then redraws through ReFreshDatas. The dialog
 * calls ReFreshDatas again after each production, and a click passes this entry's ItemProducedID
 * to the callback.
 */
using System;
using UnityEngine;
using Assets.Script.Common;

public class MakingStackItemRenderer : MonoBehaviour
{
	public InventoryEquipSlot m_equipSlotPrefab;
	public UILabel m_titleLabel;
	public UILabel m_descLabel;
	public UILabel m_ownedCountLabel;
	public UISprite m_onOffSprite;
	public GameObject m_itemSlotPos;

	private int m_producedId;
	private Action<int> m_onClickRenderer;
	private ItemProducedInfo m_itemProducedInfo;
	private InventoryEquipSlot m_equipSlot;
	/// <summary>
	/// Creation order in the list; the dialog uses it to compute the scroll position.
	/// </summary>
	private int m_index;

	/// <summary>
	/// After SetData exactly one of these two ids is valid, depending on RewardType; the other is
	/// set to Invalid.
	/// </summary>
	private StackItemTableID m_stackItemTableId = StackItemTableID.Invalid;
	private ItemTableID m_itemTableId = ItemTableID.Invalid;

	public ItemProducedInfo ItemProducedInfo
	{
		get { return m_itemProducedInfo; }
	}

	public int RendererIndex
	{
		get { return m_index; }
	}

	public void SetData(int rendererIndex, ItemProducedInfo info, Action<int> onClickRenderer)
	{
		m_index = rendererIndex;
		m_onClickRenderer = onClickRenderer;
		m_producedId = info.ItemProducedID;
		m_itemProducedInfo = info;

		if (m_itemProducedInfo == null)
		{
			return;
		}

		if (m_itemProducedInfo.RewardType == ProducedRewardType.StackItem)
		{
			m_stackItemTableId = new StackItemTableID(m_itemProducedInfo.RewardID);
			m_itemTableId = ItemTableID.Invalid;
		}
		else
		{
			m_itemTableId = new ItemTableID(m_itemProducedInfo.RewardID);
			m_stackItemTableId = StackItemTableID.Invalid;
		}

		ReFreshDatas();
	}

	public void ReFreshDatas()
	{
		CreateItemSlot();
		SetTargetItemData();
		CheckOwndCount();
	}

	/// <summary>
	/// The slot is instantiated once and only has its data reset on later refreshes; without a
	/// prefab, no slot is created.
	/// </summary>
	private void CreateItemSlot()
	{
		if (m_equipSlot == null)
		{
			if (m_equipSlotPrefab == null)
			{
				return;
			}

			m_equipSlot = Instantiate(m_equipSlotPrefab);
			m_equipSlot.transform.parent = m_itemSlotPos.transform;
			m_equipSlot.transform.localPosition = Vector3.zero;
			m_equipSlot.transform.localScale = Vector3.one;
		}

		if (m_stackItemTableId != StackItemTableID.Invalid)
		{
			m_equipSlot.SetData(m_stackItemTableId, null, false);
		}
		else if (m_itemTableId != ItemTableID.Invalid)
		{
			m_equipSlot.SetData(m_itemTableId);				
		}
		else
		{
			// Used when neither id is valid, showing the recipe's own icon.
			m_equipSlot.SetData(m_itemProducedInfo.Icon);
		}
	}

	private void SetTargetItemData()
	{
		m_titleLabel.text = string.Format("[{0}]", m_itemProducedInfo.Title);
		m_descLabel.text = m_itemProducedInfo.FrontExplanation;
		// Chooses the sprite by ItemProducedTable.IsPossibleMaking.
		m_onOffSprite.spriteName = ItemProducedTable.IsPossibleMaking(m_itemProducedInfo.ItemProducedID) ? "friendsUI_on" : "friendsUI_off";
	}

	private void CheckOwndCount()
	{
		// Looked up by the stack id, which is Invalid for item rewards; when no stack item is
		// found, the label's parent group is hidden.
		var count = Assets.Script.Engine.Engine.Instance.InventoryManager.GetStackInventoryItem(m_stackItemTableId);

		if (count == null)
		{
			m_ownedCountLabel.transform.parent.gameObject.SetActive(false);
			return;
		}
		m_ownedCountLabel.transform.parent.gameObject.SetActive(true);
		m_ownedCountLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MakingPotionOwnedCount, count.Count);
	}
	
	public void OnClickRenderer()
	{
		if (m_onClickRenderer != null)
			m_onClickRenderer(m_producedId);
	}

	public void SetToggleValue(bool val)
	{
		var toggle = GetComponent<UIToggle>();

		// Without a UIToggle component, nothing changes.
		if (toggle != null)
			toggle.value = val;
	}
}
