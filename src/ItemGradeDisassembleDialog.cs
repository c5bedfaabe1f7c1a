/*
 * Lets the player pick item grades in one inventory tab and disassemble every matching item at
 * once, or convert them for pets. SetData sets the texts, builds the require-level dropdown, shows
 * the possible result materials, pre-checks grade toggles and, after a short delay, totals the
 * materials. Toggle clicks and dropdown changes recompute counts and totals from the shared
 * m_highestRequireLevel and toggle states. Confirm collects the IDs of every checked grade into
 * m_deleteItemList and opens a confirmation notice whose callback sends the disassemble request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

public class ItemGradeDisassembleDialog : DialogComponent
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

	private const int m_defaultSettingValue = 3;

	private const int m_maxSolot = 6;

	public UILabel m_titleLabel;

	public UILabel m_infoLabel;

	public UILabel m_confirmLabel;

	public UIGrid m_slotGrid;

	/// <summary>
	/// Slot entries in display order; entry k shows result k of the disassembly table.
	/// </summary>
	public ResultSlotInfo[] m_resultInfos;

	public UILabel m_itemDisassembelNoticeLabel;

	public UISprite m_dropDownMenuDisableSprite;

	public DropDownMenu m_dropDownMenu;

	public UIButton m_confirmButton;

	public UIButton m_cancelButton;

	/// <summary>
	/// These four arrays are indexed together by toggle position, one entry per grade, and
	/// m_itemTitleLabels supplies the matching seven grade names.
	/// </summary>
	public UILabel[] m_gradeTitleLabels;

	public UILabel[] m_toggleLabels;

	public UIToggle[] m_gradeButtons;

	public UISprite[] m_toggleDisableSprites;

	private ItemTab m_itemTab;

	private List<ItemID> m_deleteItemList;

	/// <summary>
	/// Cap on item require levels: an item counts only if its require level is strictly below it.
	/// The int.MaxValue dropdown entry admits every level.
	/// </summary>
	private int m_highestRequireLevel;

	/// <summary>
	/// Grade names in toggle order, read once when the dialog object is constructed.
	/// </summary>
	private string[] m_itemTitleLabels = new string[7]
	{
		UIStringDatas.GetStringData(UIStringDatas.StringData.Normal),
		UIStringDatas.GetStringData(UIStringDatas.StringData.Luxury),
		UIStringDatas.GetStringData(UIStringDatas.StringData.Unique),
		UIStringDatas.GetStringData(UIStringDatas.StringData.Hero),
		UIStringDatas.GetStringData(UIStringDatas.StringData.Legend),
		UIStringDatas.GetStringData(UIStringDatas.StringData.Myth),
		UIStringDatas.GetStringData(UIStringDatas.StringData.Imortal)
	};

	/// <summary>
	/// Require levels behind the dropdown entries, in the same order, so a dropdown index maps
	/// straight to a level.
	/// </summary>
	private List<int> hasItemsRequireLabels = new List<int>();

	protected override void Start()
	{
		base.Start();
		SetResultRenerer();
	}

	public void SetData(ItemTab type)
	{
		m_itemTab = type;
		string tabName = UIDefines.TabNameToString(type);
		m_dropDownMenuDisableSprite.gameObject.SetActive(false);
		// The accessory tab hides the notice and disables the dropdown, covering it with the
		// disable sprite.
		if (type.Category == (int)ItemCategory.Accessory)
		{
			m_itemDisassembelNoticeLabel.gameObject.SetActive(false);
			m_dropDownMenu.gameObject.GetComponent<UIButton>().isEnabled = false;
			m_dropDownMenuDisableSprite.gameObject.SetActive(true);
		}
		if (type.Category == (int)ItemCategory.Pet)
		{
			m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ChooseConversionLabel);
			m_infoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PetCoversionGuide1);
			m_confirmLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ConversionBtn);
		}
		else
		{
			m_titleLabel.text = tabName + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.ItemDisassembleAll);
			m_infoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GradeItemAllDisassembleNotice);
			m_confirmLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Disassemble);
		}
		// Starting cap: the highest require level the inventory manager reports for this category.
		m_highestRequireLevel = Engine.Instance.InventoryManager.GetHighestRequireLevel((ItemCategory)type.Category);
		int[] itemRequireLevels = ItemTable.GetItemRequireLevels((ItemCategory)type.Category);
		hasItemsRequireLabels.Clear();
		// Walks from one past the last index down to 0. The first step adds int.MaxValue, and then
		// each level not above the cap is added, highest first. For example, levels [10, 20, 30]
		// with cap 20 give [MaxValue, 20, 10].
		for (int levelIndex = itemRequireLevels.Length; levelIndex > -1; levelIndex--)
		{
			if (itemRequireLevels.Length == levelIndex)
			{
				hasItemsRequireLabels.Add(int.MaxValue);
			}
			else if (m_highestRequireLevel >= itemRequireLevels[levelIndex])
			{
				hasItemsRequireLabels.Add(itemRequireLevels[levelIndex]);
			}
		}
		string[] levelLabels = UIDefines.ItemLevelGradeToStringArray(hasItemsRequireLabels.ToArray());
		// Subscribes before the menu is filled, so dropdown changes reach LevelLimitChanges.
		m_dropDownMenu.OnDropDownChange += LevelLimitChanges;
		m_dropDownMenu.SetData(levelLabels, false);
		SetResultRenerer();
		int value = LocalFormulaTable.Get(LocalFormulaDataTitle.PetMaxGrade).Value;
		// Pre-checks the first three toggles. For tab category 16, only indexes below the
		// PetMaxGrade value minus one are checked, so a value of 3 checks just the first two.
		for (int i = 0; i < 3; i++)
		{
			if (type.Category != 16 || i < value - 1)
			{
				m_gradeButtons[i].value = true;
			}
		}
		// Sets counts and enabled states, which also unchecks any pre-checked grade that has no
		// items.
		ToggleButtonCountSetting();
		// Material totals are filled 0.1 s later by OnToggleClick, not here.
		StartCoroutine(FirstTimeDelay());
	}

	private IEnumerator FirstTimeDelay()
	{
		yield return new WaitForSeconds(0.1f);
		OnToggleClick();
	}

	private void SetResultRenerer()
	{
		// Result materials possible for this category; null leaves every slot untouched.
		StackItemInfo[] disassembleResultStackItemInfos = StackItemTable.GetDisassembleResultStackItemInfos((ItemCategory)m_itemTab.Category);
		if (disassembleResultStackItemInfos == null)
		{
			return;
		}
		int resultCount = disassembleResultStackItemInfos.Length;
		// A result whose raw ID equals substitutedResultID is shown with the icon, name and grade
		// of the item at substituteID instead.
		StackItemTableID substituteID = StackItemTableID.Invalid;
		substituteID.m_value = 5141200;
		StackItemTableID substitutedResultID = StackItemTableID.Invalid;
		substitutedResultID.m_value = 8300103;
		StackItemInfo info = StackItemTable.GetInfo(substituteID);
		for (int i = 0; i < m_resultInfos.Length; i++)
		{
			// Slots beyond the result count are hidden; shown slots start at a dimmed zero count
			// until OnToggleClick fills the totals.
			if (i < resultCount)
			{
				m_resultInfos[i].SlotObject.SetActive(true);
				if (disassembleResultStackItemInfos[i].ID.RawValue != substitutedResultID.m_value)
				{
					m_resultInfos[i].Icon.SetTextureName(disassembleResultStackItemInfos[i].IconID);
					m_resultInfos[i].Name.text = string.Format("[ccb99d]{0}[-]", disassembleResultStackItemInfos[i].Name);
					m_resultInfos[i].Count.text = "[545454]x0";
					m_resultInfos[i].BackSprite.spriteName = Util.GetPackageItemLineSpriteName(disassembleResultStackItemInfos[i].Grade);
					m_resultInfos[i].GradeNameLabel.text = UIUnitConverter.GetStackItemGradeName(disassembleResultStackItemInfos[i].Grade);
				}
				else
				{
					m_resultInfos[i].Icon.SetTextureName(info.IconID);
					m_resultInfos[i].Name.text = string.Format("[ccb99d]{0}[-]", info.Name);
					m_resultInfos[i].Count.text = "[545454]x0";
					m_resultInfos[i].BackSprite.spriteName = Util.GetPackageItemLineSpriteName(info.Grade);
					m_resultInfos[i].GradeNameLabel.text = UIUnitConverter.GetStackItemGradeName(info.Grade);
				}
			}
			else
			{
				m_resultInfos[i].SlotObject.SetActive(false);
			}
		}
		// The accessory tab always hides the fourth slot.
		if (m_itemTab.Category == (int)ItemCategory.Accessory)
		{
			m_resultInfos[3].SlotObject.SetActive(false);
		}
		m_slotGrid.Reposition();
	}

	private void SetResultRenererInfo()
	{
	}

	private void ToggleButtonCountSetting(bool refresh = false)
	{
		// Counts, for each toggle, the items passing FillterDissassamblePossibleItem under the
		// current cap. Toggle i queries grade i + 1, except index 6, which queries grade value 10.
		for (int i = 0; i < m_toggleLabels.Length; i++)
		{
			ItemID[] gradeItems = FillterDissassamblePossibleItem(Engine.Instance.InventoryManager.InventoryManagerGradeFillter((GradeType)(i + 1), m_itemTab, false, m_highestRequireLevel));
			if (i == 6)
			{
				gradeItems = FillterDissassamblePossibleItem(Engine.Instance.InventoryManager.InventoryManagerGradeFillter((GradeType)(i + 4), m_itemTab, false, m_highestRequireLevel));
			}
			m_toggleLabels[i].text = gradeItems.Length + UIStringDatas.GetStringData(UIStringDatas.StringData.Count);
			bool hasItems = gradeItems.Length > 0;
			m_gradeTitleLabels[i].text = m_itemTitleLabels[i];
			// A grade without items gets a 0.589 overlay and a disabled button, and is unchecked
			// if it was checked.
			m_toggleDisableSprites[i].alpha = ((!hasItems) ? 0.589f : 0f);
			m_gradeButtons[i].gameObject.GetComponent<UIButton>().isEnabled = hasItems;
			if (m_gradeButtons[i].value && !hasItems)
			{
				m_gradeButtons[i].value = false;
			}
			// On refresh, every toggle is unchecked and totals are recomputed after each one, so
			// the loop ends with all toggles off and every slot at x0.
			if (refresh)
			{
				m_gradeButtons[i].value = false;
				OnToggleClick();
			}
		}
	}

	private ItemID[] FillterDissassamblePossibleItem(ItemID[] items)
	{
		InventoryManager inventoryManager = Engine.Instance.InventoryManager;
		List<ItemID> possibleItems = new List<ItemID>();
		for (int i = 0; i < items.Length; i++)
		{
			InventoryItem bagItem = inventoryManager.GetBagItem(items[i]);
			// An item qualifies when it is still in the bag, has a disassemble ID, has a require
			// level strictly below the cap, and has no limit ID.
			if (bagItem != null && bagItem.Info.DisassembleID != -1 && m_highestRequireLevel > bagItem.Info.RequireLv && bagItem.Info.LimitID == -1)
			{
				possibleItems.Add(items[i]);
			}
		}
		return possibleItems.ToArray();
	}

	public void OnToggleClick()
	{
		List<ItemID> selectedItems = new List<ItemID>();
		InventoryManager inventoryManager = Engine.Instance.InventoryManager;
		// Four running totals, one per result slot position, summed over every selected item.
		int[] materialTotals = new int[4];
		for (int i = 0; i < m_gradeButtons.Length; i++)
		{
			// Takes the enum's declared values by position and skips the first, so toggle i maps
			// to the (i+1)th declared grade; index 6 is replaced by GradeType.X.
			GradeType gradeType = (GradeType)Enum.GetValues(typeof(GradeType)).GetValue(i + 1);
			if (i == 6)
			{
				gradeType = GradeType.X;
			}
			if (m_gradeButtons[i].value)
			{
				ItemID[] collection = Engine.Instance.InventoryManager.InventoryManagerGradeFillter(gradeType, m_itemTab, true, m_highestRequireLevel);
				selectedItems.AddRange(collection);
				GradeType petMaxGrade = (GradeType)LocalFormulaTable.Get(LocalFormulaDataTitle.PetMaxGrade).Value;
				// On the pet tab, checking the grade equal to the PetMaxGrade value shows a
				// notice; the saved record suppresses it on later clicks.
				if (m_itemTab.Category == (int)ItemCategory.Pet && petMaxGrade == gradeType && LocalDataContainer.PetMaxGradeItemSellRecoardState == HasSellRecoard.No)
				{
					CheckMaxPetGradeItemSell();
				}
			}
		}
		for (int j = 0; j < selectedItems.Count; j++)
		{
			InventoryItem bagItem = inventoryManager.GetBagItem(selectedItems[j]);
			DisassembleKey key = new DisassembleKey(bagItem.Info.DisassembleID, new ItemLevel((sbyte)bagItem.Level));
			DisassembleResultInfo[] resultInfos = DisassembleTable.GetResultInfos(key);
			for (int k = 0; k < resultInfos.Length; k++)
			{
				if (resultInfos[k].TableID != -1)
				{
					// For example, two selected items that each yield 3 of result 0 give a total
					// of 6, shown as "x6".
					materialTotals[k] += resultInfos[k].Count;
				}
			}
		}
		for (int l = 0; l < m_resultInfos.Length; l++)
		{
			// A slot with no total gets a 0.62 overlay and shows x0.
			m_resultInfos[l].DisableSprite.alpha = ((materialTotals[l] > 0) ? 0f : 0.62f);
			m_resultInfos[l].Count.text = ((materialTotals[l] > 0) ? ("[FDA127]x" + materialTotals[l].ToString("##,###")) : "[545454]x0");
		}
	}

	public void OnClickEvent(GameObject target)
	{
		if (target == m_confirmButton.gameObject)
		{
			// Rebuilt on every confirm from the checked toggles, using the same grade mapping as
			// OnToggleClick.
			m_deleteItemList = new List<ItemID>();
			for (int i = 0; i < m_gradeButtons.Length; i++)
			{
				GradeType gradeType = (GradeType)Enum.GetValues(typeof(GradeType)).GetValue(i + 1);
				if (i == 6)
				{
					gradeType = GradeType.X;
				}
				if (m_gradeButtons[i].value)
				{
					m_deleteItemList.AddRange(Engine.Instance.InventoryManager.InventoryManagerGradeFillter(gradeType, m_itemTab, true, m_highestRequireLevel));
				}
			}
			CreateSellNoticeDialog();
		}
		// Any click, confirm or not, fades this dialog out; the notice opened on confirm is a
		// separate dialog.
		fadeOutEffect();
	}

	private void CreateSellNoticeDialog()
	{
		UIContainer uIContainer = Engine.Instance.UIRoot.GetComponentInChildren<UIContainer>();
		// When nothing matched, a 1.5 s timed notice is shown instead of the confirmation.
		if (m_deleteItemList.Count == 0 || m_deleteItemList == null)
		{
			uIContainer.CreateNotice(false, UIStringDatas.GetStringData(UIStringDatas.StringData.NotHaveThisConditionItem), null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f);
			return;
		}
		string title = string.Empty;
		string message = string.Empty;
		string confirmButtonText = string.Empty;
		if (m_itemTab.Category == (int)ItemCategory.Pet)
		{
			title = UIStringDatas.GetStringData(UIStringDatas.StringData.PetConversionBtn);
			confirmButtonText = UIStringDatas.GetStringData(UIStringDatas.StringData.ConversionBtn);
			message = UIStringDatas.GetStringData(UIStringDatas.StringData.PetConversionNotice, m_deleteItemList.Count);
		}
		else
		{
			title = UIStringDatas.GetStringData(UIStringDatas.StringData.ItemDisassemble);
			confirmButtonText = UIStringDatas.GetStringData(UIStringDatas.StringData.Disassemble);
			message = UIStringDatas.GetStringData(UIStringDatas.StringData.Total) + " [FF0000]" + m_deleteItemList.Count + "[-]" + UIStringDatas.GetStringData(UIStringDatas.StringData.CountItemDisassemble);
		}
		// SendSellItemIDs is handed to the notice dialog as its callback, so the request uses
		// m_deleteItemList as it stands when the callback runs.
		uIContainer.CreateNoticeDialog(0, title, confirmButtonText, message, SendSellItemIDs);
	}

	private void CheckImortalGradeItemSellHistory()
	{
		Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.ImortalPartsNotice));
		LocalDataContainer.HeirEquipItemSellRecoardRecoardState = HasSellRecoard.Yes;
		LocalDataContainer.SaveData();
	}

	private void CheckMaxPetGradeItemSell()
	{
		Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.PetChangeorSellNotice));
		// The saved Yes state keeps the pet max-grade notice from being shown again on later
		// toggle clicks.
		LocalDataContainer.PetMaxGradeItemSellRecoardState = HasSellRecoard.Yes;
		LocalDataContainer.SaveData();
	}

	private void SendSellItemIDs()
	{
		// Sends every collected ID in one disassemble request; pet conversion uses the same
		// request.
		Engine.Instance.InventoryManager.ReqDisassembleItems(m_deleteItemList.ToArray());
	}

	private void LevelLimitChanges(int index)
	{
		// Maps the dropdown index to its require level, then unchecks all toggles and recomputes
		// counts.
		m_highestRequireLevel = hasItemsRequireLabels[index];
		ToggleButtonCountSetting(true);
	}
}
