/*
 * Fills a dialog with one item's details when no inventory is open: its description, value, level
 * requirement, experience progress and rune sockets. SetData does all the filling and keeps the
 * item, so it must run before a confirm click can report that item's ID. Awake first dims every
 * socket frame, and SetData then sets each frame's alpha for the item's grade and rune sockets.
 * OnButtonClick hands the kept item's ID to OnConfirmItemID only when the confirm button was
 * clicked, and fades the dialog out on any click.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;

/// <summary>
/// Item 설명 Dialog -> 인벤 상황이 아닐때
/// </summary>
public class ItemInformationNoInvenDialog : DialogComponent
{
	public UILabel		m_itemDescLabel;
	public UILabel		m_itemDescValueLabel;
	public UILabel		m_defaultValueLabel;
	public UILabel		m_levelLimitLabel;
	public UILabel		m_expPercentLabel;
	public UILabel[]	m_runeDescLabel;
	public UILabel[]	m_runeValueLabel;
	public UILabel		m_confirmButtonLabel;
	public UIButton		m_confirmButton;
	public UIButton		m_exitButton;
	public UIPanel		m_uiPanel;
	public UISprite		m_arrowSprite;
	public InventoryRenderer				m_itemRenderer;
	public UISprite[]						m_socketPlusSprites;
	public UISprite[]						m_descSockets;
	public UITextureLoaderFromAssetBundle[]	m_descRuneSockets;
	public UIProgressBar	m_itemExpProgressBar;

	/// <summary>
	/// Invoked with the selected item's ID when confirm is clicked; it is skipped if nothing is
	/// subscribed.
	/// </summary>
	public Action<ItemID>	OnConfirmItemID;
	ServerLibrary.Packets.InventoryItem	m_selectedItem;
	InventoryRenderer		m_inventoryRenderer;

	/// <summary>
	/// Write-only; it only changes the confirm button's label text.
	/// </summary>
	public string ConfirmButtonName
	{
		set { m_confirmButtonLabel.text = value; }
	}

	protected override void Awake()
	{
		RefreshSocket();
	}

	public void SetData(ServerLibrary.Packets.InventoryItem item, bool buttonEnabled = false) 
	{ 
		ItemInfo itemInfo = ItemTable.GetItemInfo(item.ItemTableID);
		ItemGradeInfo gradeInfo = ItemGradeTable.GetGradeInfo(itemInfo.GetGradeKey());
		// Ratio of current exp to the exp needed to upgrade at this grade and type, e.g. 250 /
		// 1000 = 0.25, giving a bar value of 0.25 and "25.00%" in a culture with two decimal
		// digits.
		float exp = ((float)(item.Exp)) / (gradeInfo.NeedUpgradeExp(itemInfo.Type));

		m_selectedItem = item;

		// 아이템 sprite, data 설정
		m_itemDescLabel.text		= m_selectedItem.UniqueDesc;
		m_itemDescValueLabel.text	= m_selectedItem.UniqueValue;
		m_defaultValueLabel.text	= m_selectedItem.GetValueDesc();

		bool isErase;
		// isErase comes back from RequireLvCheck, which compares the required level with the
		// player's level, and it toggles the arrow sprite below.
		m_levelLimitLabel.text		= UIUnitConverter.RequireLvCheck(item.Info.RequireLv,
															Assets.Script.Engine.Engine.Instance.PlayerInfo.Level.RawValue,
															out isErase,
															ItemCategory.Equip);

		if(m_arrowSprite != null)
			m_arrowSprite.gameObject.SetActive(isErase);

		// The renderer prefab is cloned only on the first call, parented under the panel at a
		// fixed local position; later calls reuse the same clone.
		if (m_inventoryRenderer == null)
		{
			m_inventoryRenderer = (InventoryRenderer)GameObject.Instantiate(m_itemRenderer);
			m_inventoryRenderer.transform.parent		= m_uiPanel.transform;
			m_inventoryRenderer.transform.localScale	= Vector3.one;
			m_inventoryRenderer.transform.localPosition = new Vector3(-140f, 81f, 0f);
		}

		m_selectedItem = item;
		m_inventoryRenderer.setData(item, null);

		// The button stays hidden unless the caller passes true.
		m_confirmButton.gameObject.SetActive(buttonEnabled);

		if (m_itemExpProgressBar != null)
			m_itemExpProgressBar.value = exp;

		if(m_expPercentLabel != null)
			m_expPercentLabel.text = (exp * 100).ToString("N") + "%";

		// From grade XX up, the bar is forced full and the percent label shows the max text,
		// overriding the ratio set just above. Like the earlier writes, these two lines
		// check the bar or label for null.
		if (item.Info.Grade >= GradeType.XX)	// XX 등급은 미달 경험치가 나타나지 않게 한다.
		{
			if (m_itemExpProgressBar != null)
				m_itemExpProgressBar.value = 1;
			if (m_expPercentLabel != null)
				m_expPercentLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MaxText);
		}

		// 아이템의 등급&&Category별로 소켓 갯수를 구해서 활성화 비활성화 하도록
		if (ItemTypeHelper.IsInCategory(item.Info.Category, ItemCategory.Equip))
			ItemSocketSetting(item.Info.Grade, item.Info.Type, item.Info.Category);

		// Each socket index also indexes the label, sprite and texture arrays, so each of those
		// must be at least as long as SocketInfos.
		for (int i = 0; i < item.SocketInfos.Length; ++i)
		{
			if (item.SocketInfos[i] != StackItemTableID.Invalid)
			{
				StackItemInfo runeInfo = StackItemTable.GetInfo(item.SocketInfos[i]);

				m_runeDescLabel[i].text		= runeInfo.UniqueOption.GetDesc(1);
				m_runeValueLabel[i].text	= runeInfo.UniqueOption.GetValue(1);

				m_descSockets[i].alpha		= 1;
				m_descRuneSockets[i].SetTextureName(runeInfo.IconID);
				m_descRuneSockets[i].GetTexture().alpha	= 1;

				// A filled socket shows the rune's text, frame and icon and nearly hides the plus
				// sprite; the else branch does the opposite.
				m_socketPlusSprites[i].alpha	= 0.001f;
			}
			else
			{
				m_runeDescLabel[i].text	= string.Empty;
				m_runeValueLabel[i].text	= string.Empty;

				m_socketPlusSprites[i].alpha	= 1;

				m_descSockets[i].alpha		= 0.001f;
				m_descRuneSockets[i].GetTexture().alpha = 0.001f;
			}
		}
	}

	/// <summary>
	/// For items that are neither accessories nor cloaks, SS keeps every rune label active, S only
	/// slots 0 and 1, A only slot 0, and other grades none. Only SS sets frames fully visible.
	/// </summary>
	void ItemSocketSetting(GradeType grade, ItemType type, ItemCategory category )
	{
		for (int p = 0; p < m_descSockets.Length; ++p)
		{
			if (!ItemTypeHelper.IsInCategory(category, ItemCategory.Accessory) && type != ItemType.Cloak)
			{
				if (grade == GradeType.SS)
				{
					m_descSockets[p].alpha = 1;
					m_runeDescLabel[p].gameObject.SetActive(true);
				}
				else if (grade == GradeType.S)
				{
					if (p < 2)
					{
						m_descSockets[p].alpha = 0.001f;			// 현재는 최상위 등급을 제외 하곤 무조건 0
						m_runeDescLabel[p].gameObject.SetActive(true);
					}
					else
					{
						m_descSockets[p].alpha = 0.001f;			// 현재는 최상위 등급을 제외 하곤 무조건 0
						m_runeDescLabel[p].gameObject.SetActive(false);
					}
				}
				else if (grade == GradeType.A)
				{
					if (p == 0)
					{
						m_descSockets[p].alpha = 0.001f;			// 현재는 최상위 등급을 제외 하곤 무조건 0
						m_runeDescLabel[p].gameObject.SetActive(true);
					}
					else
					{
						m_descSockets[p].alpha = 0.001f;			// 현재는 최상위 등급을 제외 하곤 무조건 0
						m_runeDescLabel[p].gameObject.SetActive(false);
					}
				}
				else
				{
					m_descSockets[p].alpha = 0.001f;			// 현재는 최상위 등급을 제외 하곤 무조건 0
					m_runeDescLabel[p].gameObject.SetActive(false);
				}
			}
			else
			{
				m_descSockets[p].alpha = 0.001f;				// 현재는 최상위 등급을 제외 하곤 무조건 0
				m_runeDescLabel[p].gameObject.SetActive(false);
			}
		}
	}

	void RefreshSocket()
	{
		// Gives frames a faint starting alpha until SetData sets them.
		for (int p = 0; p < m_descSockets.Length; ++p)
			m_descSockets[p].alpha = 0.01f;
	}

	public void OnButtonClick(GameObject target)
	{
		if (target == m_confirmButton.gameObject)
		{
			if (OnConfirmItemID != null)
				OnConfirmItemID(m_selectedItem.ID);
		}

		fadeOutEffect();
	}
}
