/*
 * Previews disassembling or selling one inventory item and sends the chosen request. SetData shows
 * the item in a reused renderer and shows its sell price. It switches the texts between pet and
 * non-pet wording and fills the result slots from the disassembly table for the item's disassemble
 * ID and level. The item's ID is kept so OnButtonClick can send a disassemble or sell request for
 * that single item before fading out.
 */
using System;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

public class ItemDisassembleDialog : DialogComponent
{
	[Serializable]
	public struct ResultSlotInfo
	{
		public GameObject SlotObject;

		public UILabel Name;

		public UILabel Count;

		public UILabel GradeNameLabel;

		public UITextureLoaderFromAssetBundle Icon;

		public UISprite DisableSprite;

		public UISprite BackSprite;
	}

	public UILabel m_titleLabel;

	public UILabel m_sellCostLabel;

	public UILabel m_disassembleMaterialTitleLabel;

	public UILabel m_disassembleConfirmButtonLabel;

	public UILabel m_sellConfirmButtonLabel;

	public UILabel m_informationLabel;

	public UIGrid m_slotGrid;

	public ResultSlotInfo[] m_resultInfos;

	public InventoryRenderer m_inventoryItemPrefeb;

	public GameObject m_container;

	public UIButton m_disassembleConfirmButton;

	public UIButton m_sellConfirmButton;

	public UISprite m_PriceIconSprite;

	/// <summary>
	/// Created once and reused, at a fixed offset inside m_container.
	/// </summary>
	private InventoryRenderer m_ItemData;

	/// <summary>
	/// Stored by SetData and sent by OnButtonClick.
	/// </summary>
	private ItemID m_itemID;

	public void SetData(InventoryItem item)
	{
		if (m_ItemData == null)
		{
			m_ItemData = UnityEngine.Object.Instantiate(m_inventoryItemPrefeb);
			m_ItemData.transform.parent = m_container.transform;
			m_ItemData.transform.localScale = Vector3.one;
			m_ItemData.transform.localPosition = new Vector3(-155f, 15f, 0f);
		}
		m_itemID = item.ID;
		m_ItemData.setData(item, null);
		// Sale price is the base price plus the level's added price; for example, 1000 plus 250
		// gives 1250, shown as "1,250".
		int sellPrice = item.Info.Price + ItemLevelTable.GetItemLevelInfo(item.GetLevelKey()).AddItemPrice;
		// When the sum is 0, the price icon and label keep whatever they showed before.
		if (sellPrice != 0)
		{
			m_PriceIconSprite.spriteName = "GoldIcon";
			m_sellCostLabel.text = sellPrice.ToString("#,#");
		}
		if (item.Info.Type == ItemType.Pet)
		{
			m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ConversionandSell);
			m_disassembleConfirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ConversionBtn);
			m_informationLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PetCoversionGuide3);
			m_disassembleMaterialTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GrowthMaterial);
		}
		else
		{
			m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ItemDisassemble);
			m_disassembleConfirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Disassemble);
			m_informationLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ItemBuyorDecomposit);
			m_disassembleMaterialTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ItemPromotionMaterial);
		}
		DisassembleKey key = new DisassembleKey(item.Info.DisassembleID, new ItemLevel((sbyte)item.Level));
		DisassembleResultInfo[] resultInfos = DisassembleTable.GetResultInfos(key);
		// HeirEquip items and items with a limit ID get a disabled disassemble button, though the
		// result slots below are still filled.
		if (item.Info.NativeCategory == ItemCategory.HeirEquip || item.Info.LimitID != -1)
		{
			m_disassembleConfirmButton.isEnabled = false;
		}
		// Table results map to slots by index, so m_resultInfos needs at least as many entries as
		// the table returns.
		for (int i = 0; i < resultInfos.Length; i++)
		{
			// A TableID of -1 marks an empty result and hides its slot.
			if (resultInfos[i].TableID != -1)
			{
				StackItemInfo info = StackItemTable.GetInfo(new StackItemTableID(resultInfos[i].TableID));
				if (info == null)
				{
					// An unknown stack item is skipped without touching its slot, which keeps its
					// previous state.
					continue;
				}
				m_resultInfos[i].SlotObject.SetActive(true);
				m_resultInfos[i].Icon.SetTextureName(info.IconID);
				m_resultInfos[i].Name.text = string.Format("[ccb99d]{0}[-]", info.Name);
				m_resultInfos[i].BackSprite.spriteName = Util.GetPackageItemLineSpriteName(info.Grade);
				m_resultInfos[i].GradeNameLabel.text = UIUnitConverter.GetStackItemGradeName(info.Grade);
				// HeirEquip items always show a dimmed zero count, whatever the table says.
				if (item.Info.NativeCategory == ItemCategory.HeirEquip)
				{
					m_resultInfos[i].Count.text = "[545454]x" + 0;
					m_resultInfos[i].DisableSprite.alpha = 0.61f;
				}
				else
				{
					// A nonzero count gets the highlight prefix and no overlay; a zero count gets
					// the dim prefix and a 0.61 overlay.
					m_resultInfos[i].Count.text = ((resultInfos[i].Count != 0) ? ("[FDA127]x" + resultInfos[i].Count) : ("[545454]x" + resultInfos[i].Count));
					m_resultInfos[i].DisableSprite.alpha = ((resultInfos[i].Count != 0) ? 0f : 0.61f);
				}
			}
			else
			{
				m_resultInfos[i].SlotObject.SetActive(false);
			}
		}
		// Lays the grid out again after slots were shown or hidden.
		m_slotGrid.Reposition();
	}

	public void OnButtonClick(GameObject target)
	{
		InventoryManager inventoryManager = Engine.Instance.InventoryManager;
		// The two checks are independent, and the dialog fades out for any target, even one
		// matching neither button.
		if (target == m_disassembleConfirmButton.gameObject)
		{
			inventoryManager.ReqDisassembleItems(new ItemID[] { m_itemID });
		}
		if (target == m_sellConfirmButton.gameObject)
		{
			inventoryManager.ReqSellItems(new ItemID[] { m_itemID });
		}
		fadeOutEffect();
	}
}
