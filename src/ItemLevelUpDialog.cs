/*
 * Runs the item level-up dialog. It tracks which stack materials the player owns and which sit in
 * the working slots, shows the success rate and cost that follow for the target item, sends the
 * level-up request to the game server and plays back the result. SetData starts each session: it
 * sets the target item, builds the material type list and, through ReadyForLevelup, the working
 * slots, then redraws through InvalidateTargetItem and InvalidateOwnedMaterialList. Clicks on
 * owned or working renderers move stones between the two lists through AddWorkingMaterial and
 * RemoveWorkingMaterial, then redraw the same way. An owned count is kept as the inventory count
 * minus what is placed in a slot; regular entries have LimitID -1 and limit variants any other
 * value, so most lookups come in regular and limit pairs. Static fields carry the auto-insert
 * toggle, the last inserted stone type and the prevent-stone retry flag from one dialog instance
 * to the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Script;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

public class ItemLevelUpDialog : DialogComponent, ForgeLinker
{
	/// <summary>
	/// One colour set for the success-rate display: effect tints levelupChanceBg, title colours
	/// levelupChanceTitleLabel, and valueTop and valueBottom become the gradient of
	/// levelupChanceValueLabel.
	/// </summary>
	[Serializable]
	private struct LevelupColors
	{
		public Color effect;

		public Color title;

		public Color valueTop;

		public Color valueBottom;
	}

	/// <summary>
	/// Level from which a non-accessory, non-costume item sends its slot-1 material with the
	/// request, and from which any item sends its prevent stone and keeps the prevent-stone retry
	/// flag.
	/// </summary>
	public const int USE_OPTION_MATERIAL_ITEM_LEVEL_MIN = 10;

	/// <summary>
	/// From this level on, MakeZeroCountMaterials swaps the SpecialStone entry for the
	/// DRAGONTOOTH_ID item, whatever the item's grade.
	/// </summary>
	public const int USE_OPTION_MATERIAL_ITEM_LEVELUP_HIGH = 18;

	public const int OPTION_MATERIAL_NEED_COUNT = 1;

	public const int TRANSCENDENDCESTONE_NEED_COUNT = 1;

	public const int PHILOSOPHERSTONE_NEED_COUNT = 1;

	public const int STONE_WORKING_MATERIAL_SHARED_SLOT = 0;

	public const int STONE_WORKING_MATERIAL_SHARED_1SLOT = 1;

	public const int STONE_WORKING_MATERIAL_SHARED_2SLOT = 2;

	/// <summary>
	/// Stack table ID used for the SpecialStone entry when the item grade is X or HE and its level
	/// is below USE_OPTION_MATERIAL_ITEM_LEVELUP_HIGH.
	/// </summary>
	private const int IMMORTALSTONE_ID = 5141200;

	/// <summary>
	/// Stack table ID used for the SpecialStone entry once the item level reaches
	/// USE_OPTION_MATERIAL_ITEM_LEVELUP_HIGH.
	/// </summary>
	private const int DRAGONTOOTH_ID = 5141500;

	/// <summary>
	/// Material types listed in the owned-material panel, rebuilt by SetMaterialTypes for every
	/// target item. It is static, so all instances of the dialog share it.
	/// </summary>
	public static StackItemType[] materialTypes;

	public Vector2 materialRendererScale = Vector2.one;

	/// <summary>
	/// Last state of the auto-insert toggle. Awake copies it back into the toggle, so the choice
	/// carries over between openings.
	/// </summary>
	public static bool staticAutoInsertMaterialsToggleValue;

	/// <summary>
	/// Set after a request that used a prevent stone at level 10 or higher. It makes
	/// TryToInsertAllMaterials put a prevent stone back in, and it is cleared when the server
	/// reports the stone consumed, when the prevent slot is emptied, or when SetData opens a fresh
	/// dialog.
	/// </summary>
	public static bool isTryToInsertPreventStone;

	[SerializeField]
	[Header("기타")]
	private LevelupColors[] levelupColors;

	public ItemLevelupMaterialRenderer materialRendererPrefab;

	public ForgeMenuBar forgeMenuBarPrefab;

	private ForgeMenuBar m_forgeMenuBar;

	public string successSoundName;

	public string failSoundName;

	public UIButton closeButton;

	public UIButton m_questionButton;

	private UIContainer m_uiContainer;

	private bool m_isCostume;

	/// <summary>
	/// Type of the last stone put into slot 0. ReadyForLevelup and TryToInsertAllMaterials use it
	/// to prefer the same stone next time. It starts as All, which matches no stone branch, so the
	/// regular level-up stone is chosen first.
	/// </summary>
	private static StackItemType staticLastInsertedStoneIsBlessStone = StackItemType.All;

	[Header("작업대")]
	public ObjectInstantiator targetItemRendererInstantiator;

	private InventoryRenderer _targetItemRenderer;

	public UILabel[] baHeaderLabels;

	public UILabel[] baBeforeLabels;

	public UILabel[] baAfterLabels;

	public ObjectInstantiator[] materialRendererInstantiators;

	/// <summary>
	/// Seconds to wait before showing the result outside combat. Awake reads it from the scene
	/// logic.
	/// </summary>
	private float m_delayForScenePlay;

	/// <summary>
	/// Set through the Skip callback to end the result delay early, and reset to false when each
	/// reply arrives.
	/// </summary>
	private bool m_skip;

	public UIContainerProxy optionMaterialContainer;

	public UIContainerProxy autoInsertMaterialsToggle;

	public UILabel levelupChanceTitleLabel;

	public UILabel levelupChanceValueLabel;

	public UILabel levelupFailTitleLabel;

	public UILabel levelupFailValueLabel;

	public UISprite levelupChanceBg;

	public UIContainerProxy levelupButton;

	/// <summary>
	/// True when the last reply showed that the prevent stone in slot 2 was consumed; it picks the
	/// failure message.
	/// </summary>
	private bool m_isUsePreventStone;

	[Header("보유 재료부")]
	public UIScrollView _scrollViewPanel;

	public Transform materialListView;

	public UIButton buyMaterialButton;

	private InventoryItem _targetItem;

	/// <summary>
	/// Working slots built by ReadyForLevelup: index 0 holds the main stone, index 1 the category's
	/// extra material and index 2 the prevent stone, with any usable limit variants appended after
	/// them.
	/// </summary>
	private List<StackInventoryItem> _workingMaterials;

	/// <summary>
	/// Built lazily by GetOwnedMaterials from materialTypes. Its order matches the owned renderers,
	/// so a click index maps straight into it.
	/// </summary>
	private List<StackInventoryItem> _ownedMaterials;

	/// <summary>
	/// Last owned entry the player clicked. Its LimitID decides whether AddWorkingMaterial and
	/// InvalidateTargetItem look up the regular or the limit variant.
	/// </summary>
	private StackInventoryItem _slectItem;

	/// <summary>
	/// One renderer per working-slot instantiator. They are created once in SetData and reused for
	/// later targets.
	/// </summary>
	private readonly List<ItemLevelupMaterialRenderer> _workingMaterialRenderers = new List<ItemLevelupMaterialRenderer>();

	/// <summary>
	/// Renderers for the owned list. They are grown on demand and hidden, never destroyed, when the
	/// list shrinks.
	/// </summary>
	private readonly List<ItemLevelupMaterialRenderer> _ownedMaterialRenderers = new List<ItemLevelupMaterialRenderer>();

	/// <summary>
	/// Level before a successful level-up; the success dialog gets it so it can show the change.
	/// </summary>
	private int m_prevLevel = -1;

	/// <summary>
	/// Instantiates the target item renderer on first access and returns the cached one afterwards;
	/// it stays null if no instantiator is assigned.
	/// </summary>
	public InventoryRenderer targetItemRenderer
	{
		get
		{
			if (_targetItemRenderer == null && targetItemRendererInstantiator != null)
			{
				_targetItemRenderer = targetItemRendererInstantiator.InstantiateNow<InventoryRenderer>();
			}
			return _targetItemRenderer;
		}
	}

	/// <summary>
	/// Picks the result delay from the village scene logic if present, otherwise from the camp fire
	/// logic, otherwise keeps the default of 1 second.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_delayForScenePlay = 1f;
		VillageLogicScript villageLogicScript = UnityEngine.Object.FindObjectOfType<VillageLogicScript>();
		if (villageLogicScript != null)
		{
			m_delayForScenePlay = villageLogicScript.m_itemLevelupPlaySec;
		}
		else
		{
			CampFireLogicScript campFireLogicScript = UnityEngine.Object.FindObjectOfType<CampFireLogicScript>();
			if (campFireLogicScript != null)
			{
				m_delayForScenePlay = campFireLogicScript.m_itemLevelupPlaySec;
			}
		}
		autoInsertMaterialsToggle.toggle.value = staticAutoInsertMaterialsToggleValue;
	}

	/// <summary>
	/// Refreshes the inventory on close so it shows counts and levels changed while the dialog was
	/// open.
	/// </summary>
	protected override void Dispose()
	{
		base.Dispose();
		Engine.Instance.InventoryManager.Refresh();
	}

	/// <summary>
	/// Opens the forge dialog matching the menu index for the same item, then fades this dialog out
	/// at once.
	/// </summary>
	private void OnClickMenubarButton(int index, ItemID targetID)
	{
		ForgeMenuAction forgeMenuAction = Engine.Instance.ContentsLogicManager.Get<ForgeMenuAction>();
		forgeMenuAction.Execute((ForgeMenuDialogType)index, targetID);
		fadeOutEffect(0f);
	}

	/// <summary>
	/// Builds zero-count entries for each requested type, then appends a limit variant for each
	/// type that has one still usable. Example: types LevelupStone, SpecialStone and PreventStone
	/// with a usable limit LevelupStone give four entries, the limit one last. GetNeedMaterialCount
	/// reads _targetItem rather than the parameter, so _targetItem must be set before this is
	/// called.
	/// </summary>
	private List<StackInventoryItem> MakeZeroCountMaterials(StackItemType[] filterTypes, InventoryItem targetItem)
	{
		List<StackInventoryItem> materials = new List<StackInventoryItem>();
		for (int i = 0; i < filterTypes.Length; i++)
		{
			// Returns null for a null target, but only when at least one filter type is given;
			// with an empty array an empty list comes back.
			if (targetItem == null)
			{
				Debug.LogWarning("강화하려는 아이템 정보 없음.");
				return null;
			}
			StackItemInfo stackItemInfo;
			// KingdomMaterial depends on grade, so the grade comes from the level table row of the
			// target item.
			if (filterTypes[i] == StackItemType.KingdomMaterial)
			{
				ItemLevelInfo itemLevelInfo = ItemLevelTable.GetItemLevelInfo(targetItem.GetLevelKey());
				stackItemInfo = StackItemTable.GetItemTypeAndGradeInfo(StackItemType.KingdomMaterial, itemLevelInfo.NeedM2_Type_Grade);
			}
			else
			{
				stackItemInfo = StackItemTable.GetStackItemInfo(filterTypes[i]);
				if (filterTypes[i] == StackItemType.SpecialStone)
				{
					// Swap order: level 18 or higher takes the DRAGONTOOTH_ID item first; below
					// that, grade X or HE takes the IMMORTALSTONE_ID item; other items keep the
					// plain SpecialStone entry.
					if ((int)targetItem.Level >= USE_OPTION_MATERIAL_ITEM_LEVELUP_HIGH)
					{
						stackItemInfo = StackItemTable.GetInfo(new StackItemTableID(DRAGONTOOTH_ID));
					}
					else if (targetItem.Info.Grade == GradeType.X || targetItem.Info.Grade == GradeType.HE)
					{
						stackItemInfo = StackItemTable.GetInfo(new StackItemTableID(IMMORTALSTONE_ID));
					}
				}
			}
			// Types with no table entry are logged and skipped, so the list can be shorter than
			// filterTypes and later indexes shift.
			if (stackItemInfo == null)
			{
				Debug.LogWarning("Unknown StackItemType: " + filterTypes[i]);
			}
			else
			{
				materials.Add(new StackInventoryItem(stackItemInfo.ID, 0, 0));
			}
		}
		// Second pass: finds the limit variant of each regular entry. KingdomMaterial and
		// SpecialStone are looked up by grade as well as type.
		List<StackInventoryItem> limitMaterials = new List<StackInventoryItem>();
		for (int j = 0; j < materials.Count; j++)
		{
			StackInventoryItem limitStackInventoryItem;
			if (materials[j].Info.StackItemType == StackItemType.KingdomMaterial || materials[j].Info.StackItemType == StackItemType.SpecialStone)
			{
				limitStackInventoryItem = Engine.Instance.InventoryManager.GetLimitStackInventoryItem(materials[j].Info.StackItemType, materials[j].Info.Grade);
			}
			else
			{
				limitStackInventoryItem = Engine.Instance.InventoryManager.GetLimitStackInventoryItem(materials[j].Info.StackItemType);
			}
			if (limitStackInventoryItem == null)
			{
				Debug.LogWarning("Unknown StackItemType: " + materials[j].Info.ID.RawValue);
				continue;
			}
			// A limit variant is listed only while it has time left and at least the needed count.
			// Example: need 5 with 3 held is skipped and logged.
			int needMaterialCount = GetNeedMaterialCount(_targetItem, materials[j].Info.StackItemType);
			if (limitStackInventoryItem.RemainSec <= 0f || limitStackInventoryItem.Count <= 0 || limitStackInventoryItem.Count < needMaterialCount)
			{
				Debug.LogWarning("Unknown RemainSec: " + limitStackInventoryItem.RemainSec + "Unknown Count: " + limitStackInventoryItem.Count);
			}
			else
			{
				limitMaterials.Add(new StackInventoryItem(limitStackInventoryItem.StackItemTableID, 0, 0));
			}
		}
		for (int k = 0; k < limitMaterials.Count; k++)
		{
			if (limitMaterials[k] == null)
			{
				Debug.LogWarning("Unknown StackItemType: " + materials[k].Info.StackItemType);
			}
			else
			{
				materials.Add(limitMaterials[k]);
			}
		}
		return materials;
	}

	/// <summary>
	/// Returns how many of a material one attempt takes for this item. Costumes read the main stone
	/// and skein counts from the costume table by level; other items use the item level table.
	/// Bless stone counts come from the formula table, the prevent, transcendence and philosopher
	/// stones need 1, and unlisted types return 0, which callers treat as no requirement.
	/// </summary>
	private int GetNeedMaterialCount(InventoryItem item, StackItemType materialType)
	{
		bool isCostume = item.Info.Category == ItemCategory.Costume;
		switch (materialType)
		{
		case StackItemType.LevelupStone:
			if (isCostume)
			{
				CostumeLevelInfo costumeLevelInfo = CostumeLevelTable.Get(item.Level);
				return costumeLevelInfo.NeedMaterial1Count;
			}
			return ItemLevelTable.GetItemLevelInfo(item.GetLevelKey()).NeedMaterial1Count;
		case StackItemType.BlessLevelupStone:
		{
			FormulaData formulaData = FormulaTable.Get(FormulaDataTitle.UsingBlessStoneCount);
			return formulaData.Value;
		}
		case StackItemType.BlessLevelupStone2:
		{
			FormulaData formulaData = FormulaTable.Get(FormulaDataTitle.UsingBlessStoneCount2);
			return formulaData.Value;
		}
		case StackItemType.SpecialStone:
			return ItemLevelTable.GetItemLevelInfo(item.GetLevelKey()).NeedMaterial2Count;
		case StackItemType.PreventStone:
			return 1;
		case StackItemType.KingdomMaterial:
			return ItemLevelTable.GetItemLevelInfo(item.GetLevelKey()).NeedMaterial2Count;
		case StackItemType.CostumeSkein:
			return CostumeLevelTable.Get(item.Level).NeedMaterial2Count;
		case StackItemType.TranscendenceStone:
			return 1;
		case StackItemType.PhilosopherStone:
			return 1;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Fixes the seven types shown in the owned list. Index 3 depends on the item category, and
	/// this order is the order of the owned renderers.
	/// </summary>
	private void SetMaterialTypes(InventoryItem targetItem)
	{
		StackItemType extraNeedMaterial = GetExtraNeedMaterial(targetItem.Info.Category);
		materialTypes = new StackItemType[7]
		{
			StackItemType.LevelupStone,
			StackItemType.BlessLevelupStone,
			StackItemType.BlessLevelupStone2,
			extraNeedMaterial,
			StackItemType.PreventStone,
			StackItemType.TranscendenceStone,
			StackItemType.PhilosopherStone
		};
	}

	/// <summary>
	/// Accessories take KingdomMaterial and costumes CostumeSkein; every other category takes
	/// SpecialStone as the second material.
	/// </summary>
	private StackItemType GetExtraNeedMaterial(ItemCategory itemCategory)
	{
		switch (itemCategory)
		{
		case ItemCategory.Accessory:
			return StackItemType.KingdomMaterial;
		case ItemCategory.Costume:
			return StackItemType.CostumeSkein;
		default:
			return StackItemType.SpecialStone;
		}
	}

	/// <summary>
	/// Redraws everything about the target item: before and after labels, success rate, bonus rate,
	/// gold cost, button state and the working slots. It is the common redraw after any material
	/// change.
	/// </summary>
	private void InvalidateTargetItem()
	{
		// Closes the dialog instead of drawing when there is no target or the item is already at
		// the maximum level for its grade.
		if (_targetItem == null || ItemMaxLevelHelper.GetMaxItemLevel(_targetItem.Info.Grade) <= (int)_targetItem.Level)
		{
			DisposeImplement();
			return;
		}
		// A transcendence stone in a slot switches the after-labels and the gold cost to the
		// transcendence values. The limit slot is checked instead when the last clicked owned
		// entry was a limit variant.
		StackInventoryItem workingMaterial = GetWorkingMaterial(StackItemType.TranscendenceStone);
		if (_slectItem != null && _slectItem.Info.LimitID != -1)
		{
			workingMaterial = GetLimitWorkingMaterial(StackItemType.TranscendenceStone);
		}
		targetItemRenderer.setData(_targetItem, null);
		baHeaderLabels[2].text = _targetItem.ValueTypeString;
		// Level labels are clamped to 0..MaxItemLevel, so an item above the cap still shows the
		// cap.
		baBeforeLabels[1].text = UIStringDatas.GetStringData(UIStringDatas.StringData.ItemLevelupDialogBAbefore1, Mathf.Clamp((int)_targetItem.Level, 0, ItemMaxLevelHelper.MaxItemLevel).ToString());
		baBeforeLabels[2].text = UIStringDatas.GetStringData(UIStringDatas.StringData.ItemLevelupDialogBAbefore2, Util.GetCurrencyFormat(_targetItem.GetValue(), false));
		baBeforeLabels[3].text = UIStringDatas.GetStringData(UIStringDatas.StringData.ItemLevelupDialogBAbefore3, Util.GetCurrencyFormat(_targetItem.LevelValue, false));
		// With a transcendence stone the after level is shown as 15. Otherwise it is the current
		// level plus one, e.g. level 7 shows 8.
		if (workingMaterial != null)
		{
			baAfterLabels[1].text = UIStringDatas.GetStringData(UIStringDatas.StringData.ItemLevelupDialogBAafter1, Mathf.Clamp(15, 0, ItemMaxLevelHelper.MaxItemLevel).ToString());
			baAfterLabels[2].text = UIStringDatas.GetStringData(UIStringDatas.StringData.ItemLevelupDialogBAafter2, Util.GetCurrencyFormat(_targetItem.TranscendenStoneLevelValue, false));
		}
		else
		{
			baAfterLabels[1].text = UIStringDatas.GetStringData(UIStringDatas.StringData.ItemLevelupDialogBAafter1, Mathf.Clamp((int)(_targetItem.Level + 1), 0, ItemMaxLevelHelper.MaxItemLevel).ToString());
			baAfterLabels[2].text = UIStringDatas.GetStringData(UIStringDatas.StringData.ItemLevelupDialogBAafter2, Util.GetCurrencyFormat(_targetItem.NextLevelValue, false));
		}
		// Rate precedence: the second bless stone is checked first, then the first bless stone,
		// then the transcendence or philosopher stone (a flat 100), then the plain table rate.
		// Weapons read the W_ columns and costumes the costume table.
		float successRate = 0f;
		ItemLevelInfo itemLevelInfo = ItemLevelTable.GetItemLevelInfo(_targetItem.GetLevelKey());
		CostumeLevelInfo costumeLevelInfo = CostumeLevelTable.Get(_targetItem.Level);
		StackItemTableID blessStoneID = StackItemTable.GetStackItemInfo(StackItemType.BlessLevelupStone).ID;
		StackItemTableID blessStone2ID = StackItemTable.GetStackItemInfo(StackItemType.BlessLevelupStone2).ID;
		if (GetWorkingMaterial(StackItemType.BlessLevelupStone2) != null || GetLimitWorkingMaterial(StackItemType.BlessLevelupStone2) != null)
		{
			if (_targetItem.Info.NativeCategory != ItemCategory.Costume)
			{
				if (_targetItem.Info.Type == ItemType.Weapon)
				{
					// Table rates are scaled by 0.01 for display, so a stored 5000 shows as
					// 50.00%.
					successRate += (float)itemLevelInfo.W_BlessSuccessRate2 * 0.01f;
				}
				else
				{
					successRate += (float)itemLevelInfo.BlessSuccessRate2 * 0.01f;
				}
			}
			else
			{
				successRate += (float)costumeLevelInfo.BlessSuccessRate2 * 0.01f;
			}
		}
		else if (GetWorkingMaterial(StackItemType.BlessLevelupStone) != null || GetLimitWorkingMaterial(StackItemType.BlessLevelupStone) != null)
		{
			if (_targetItem.Info.NativeCategory != ItemCategory.Costume)
			{
				if (_targetItem.Info.Type == ItemType.Weapon)
				{
					successRate += (float)itemLevelInfo.W_BlessSuccessRate * 0.01f;
				}
				else
				{
					successRate += (float)itemLevelInfo.BlessSuccessRate * 0.01f;
				}
			}
			else
			{
				successRate += (float)costumeLevelInfo.BlessSuccessRate * 0.01f;
			}
		}
		else if (workingMaterial != null || GetWorkingMaterial(StackItemType.PhilosopherStone) != null || GetLimitWorkingMaterial(StackItemType.PhilosopherStone) != null)
		{
			// Assigned rather than added: a transcendence or philosopher stone shows a flat
			// 100.00%.
			successRate = 100f;
		}
		else if (_targetItem.Info.NativeCategory != ItemCategory.Costume)
		{
			if (_targetItem.Info.Type == ItemType.Weapon)
			{
				successRate += (float)itemLevelInfo.W_SuccessRate * 0.01f;
			}
			else
			{
				successRate += (float)itemLevelInfo.SuccessRate * 0.01f;
			}
		}
		else
		{
			successRate += (float)costumeLevelInfo.SuccessRate * 0.01f;
		}
		// The item's stored bonus rate uses the same 0.01 scale and is shown in the second label
		// pair.
		float bonusRate = (float)_targetItem.AddLevelupRate * 0.01f;
		levelupFailTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ItemLevelupDialogLevelupBonusTitle);
		levelupFailValueLabel.text = bonusRate.ToString("0.00") + "%";
		LevelupColors colors;
		GetPercentColors(successRate, out colors);
		levelupChanceValueLabel.text = successRate.ToString("0.00") + "%";
		levelupChanceValueLabel.gradientTop = colors.valueTop;
		levelupChanceValueLabel.gradientBottom = colors.valueBottom;
		levelupChanceTitleLabel.color = colors.title;
		levelupChanceBg.color = colors.effect;
		// The button shows the formula-table gold cost when a transcendence stone is placed, and
		// the level table's NeedLevelupGold otherwise.
		if (workingMaterial != null)
		{
			levelupButton.SetText(Util.GetCurrencyFormat(FormulaTable.Get(FormulaDataTitle.Item_Level_Up_Gold_Using_Transcendence_Stone).Value, false));
		}
		else
		{
			levelupButton.SetText(Util.GetCurrencyFormat(itemLevelInfo.NeedLevelupGold, false));
		}
		// The button state is set here, and then InvalidateWorkingMaterialList may overwrite the
		// rate label, so this order decides what the player sees.
		SetLevelupButtonState(CanLevelup());
		InvalidateWorkingMaterialList();
	}

	/// <summary>
	/// Draws the three working slots. Slots 0 and 1 use renderers with a minus mark; slot 2's
	/// renderer is kept locked and empty, and the prevent stone is shown through
	/// optionMaterialContainer. It indexes _workingMaterials 0..2 directly, so all three entries
	/// must exist.
	/// </summary>
	private void InvalidateWorkingMaterialList()
	{
		ItemLevelupMaterialRenderer itemLevelupMaterialRenderer = _workingMaterialRenderers[0];
		StackInventoryItem stackInventoryItem = _workingMaterials[0];
		// The minus mark and the click are enabled only when the slot holds something, since a
		// click removes the whole slot.
		bool isMinusMaskEnabled = stackInventoryItem.Count > 0;
		itemLevelupMaterialRenderer.SetData(stackInventoryItem, 0);
		itemLevelupMaterialRenderer.ShowMinusMark(isMinusMaskEnabled);
		itemLevelupMaterialRenderer.SetButtonEnabled(isMinusMaskEnabled);
		// The top label reads held over needed, e.g. 3/5; it is blank when the type has no
		// requirement.
		int needMaterialCount = GetNeedMaterialCount(_targetItem, stackInventoryItem.Info.StackItemType);
		if (0 < needMaterialCount)
		{
			itemLevelupMaterialRenderer.SetTopLabel(string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.NeedItemCount), stackInventoryItem.Count, needMaterialCount));
		}
		else
		{
			itemLevelupMaterialRenderer.SetTopLabel(string.Empty);
		}
		// An empty main-stone slot overrides the rate computed in InvalidateTargetItem with 0.00.
		if (stackInventoryItem.Count == 0)
		{
			int emptySlotRate = 0;
			levelupChanceValueLabel.text = emptySlotRate.ToString("0.00") + UIStringDatas.GetStringData(UIStringDatas.StringData.PercentText);
		}
		itemLevelupMaterialRenderer = _workingMaterialRenderers[1];
		stackInventoryItem = _workingMaterials[1];
		isMinusMaskEnabled = stackInventoryItem.Count > 0;
		itemLevelupMaterialRenderer.SetData(stackInventoryItem, 1);
		itemLevelupMaterialRenderer.ShowMinusMark(isMinusMaskEnabled);
		itemLevelupMaterialRenderer.SetButtonEnabled(isMinusMaskEnabled);
		needMaterialCount = GetNeedMaterialCount(_targetItem, stackInventoryItem.Info.StackItemType);
		if (0 < needMaterialCount)
		{
			itemLevelupMaterialRenderer.SetTopLabel(string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.NeedItemCount), stackInventoryItem.Count, needMaterialCount));
		}
		else
		{
			itemLevelupMaterialRenderer.SetTopLabel(string.Empty);
		}
		// The second-material slot gets a lock overlay naming the unlock level while the item is
		// below the region's first level that needs that material.
		if (stackInventoryItem.Info.StackItemType == StackItemType.SpecialStone)
		{
			int firstNeedMaterial2Count = ItemLevelTable.GetFirstNeedMaterial2Count(_targetItem.Info.RegionID);
			if ((int)_targetItem.Level < firstNeedMaterial2Count)
			{
				string overlayString = UIStringDatas.GetStringData(UIStringDatas.StringData.ItemLevelupDialogOptionMaterialConditionFormat, firstNeedMaterial2Count.ToString());
				itemLevelupMaterialRenderer.SetOveray(LevelupRendererOverlayType.Lock, overlayString);
			}
			else
			{
				itemLevelupMaterialRenderer.SetOveray(LevelupRendererOverlayType.None, string.Empty);
			}
		}
		// Slot 2's own renderer is always cleared, locked and unclickable in this method.
		_workingMaterialRenderers[2].SetData(null, 2);
		_workingMaterialRenderers[2].SetOveray(LevelupRendererOverlayType.Lock, string.Empty);
		_workingMaterialRenderers[2].SetButtonEnabled(false);
		stackInventoryItem = _workingMaterials[2];
		// The prevent stone unlocks at the region's first level-down level. Below it the container
		// shows the unlock text; at or above it the text is empty.
		int firstLevelDownRate = ItemLevelTable.GetFirstLevelDownRate(_targetItem.Info.RegionID);
		string levelConditionText = string.Empty;
		if ((int)_targetItem.Level < firstLevelDownRate)
		{
			levelConditionText = UIStringDatas.GetStringData(UIStringDatas.StringData.ItemLevelupDialogOptionMaterialConditionFormat, firstLevelDownRate);
		}
		optionMaterialContainer.SetText(0, levelConditionText);
		optionMaterialContainer.SetText(1, "x" + Util.GetCurrencyFormat(stackInventoryItem.Count, false));
		// The icon is reloaded only when the asset name differs, which avoids reloading the
		// texture on every redraw.
		if (optionMaterialContainer.textureLoader.assetName != stackInventoryItem.Info.IconID)
		{
			optionMaterialContainer.SetTextureName(stackInventoryItem.Info.IconID);
		}
		// The count and remove button appear only when the stone is unlocked and at least one is
		// placed; otherwise the condition text shows and the button is disabled.
		isMinusMaskEnabled = firstLevelDownRate <= (int)_targetItem.Level && 0 < stackInventoryItem.Count;
		optionMaterialContainer.SetActive(0, !isMinusMaskEnabled);
		optionMaterialContainer.SetActive(1, isMinusMaskEnabled);
		optionMaterialContainer.button.isEnabled = isMinusMaskEnabled;
	}

	/// <summary>
	/// Redraws the owned list from GetOwnedMaterials, which also re-syncs counts with the
	/// inventory, and gives each entry one overlay state.
	/// </summary>
	private void InvalidateOwnedMaterialList()
	{
		List<StackInventoryItem> ownedMaterials = GetOwnedMaterials();
		ItemInfo itemInfo = ItemTable.GetItemInfo(_targetItem.ItemTableID);
		for (int i = 0; i < ownedMaterials.Count; i++)
		{
			// Renderers are created only when the list grows and are reused afterwards; extra
			// renderers from a longer earlier list (before a level drop rebuilt it) are hidden below.
			if (_ownedMaterialRenderers.Count <= i)
			{
				ItemLevelupMaterialRenderer newRenderer = NGUITools.AddChild(materialListView.gameObject, materialRendererPrefab.gameObject).GetComponent<ItemLevelupMaterialRenderer>();
				// The identifier is set only on the first renderer created, at index 0, and later
				// renderers keep the prefab's identifier.
				int identifier = 500006;
				newRenderer.name = "ItemLevelupMaterialRenderer" + i.ToString("0#");
				if (i == 0)
				{
					Debug.Log("Identifier Number Fix.");
					newRenderer.gameObject.GetComponent<UIButtonIdentifier>().SetIdentifier(identifier);
				}
				newRenderer.transform.localScale = materialRendererScale;
				newRenderer.OnClickDelegate = OnClickOwnedMaterial;
				_ownedMaterialRenderers.Add(newRenderer);
			}
			ItemLevelupMaterialRenderer itemLevelupMaterialRenderer = _ownedMaterialRenderers[i];
			StackInventoryItem ownedMaterial = ownedMaterials[i];
			itemLevelupMaterialRenderer.gameObject.SetActive(true);
			itemLevelupMaterialRenderer.SetData(ownedMaterial, i);
			// The matching slot is chosen by the entry's LimitID, so a regular entry and its limit
			// variant each see only their own slot.
			StackInventoryItem workingMaterial;
			if (ownedMaterial.Info.LimitID == -1)
			{
				workingMaterial = GetWorkingMaterial(ownedMaterial.Info.StackItemType);
			}
			else
			{
				workingMaterial = GetLimitWorkingMaterial(ownedMaterial.Info.StackItemType);
			}
			// totalCount adds what is placed and what remains, so a placed stone does not count as
			// missing.
			int workingCount = ((workingMaterial != null) ? workingMaterial.Count : 0);
			int totalCount = workingCount + ownedMaterial.Count;
			int needMaterialCount = GetNeedMaterialCount(_targetItem, ownedMaterial.Info.StackItemType);
			int unlockLevel = 0;
			if (ownedMaterial.Info.StackItemType == StackItemType.SpecialStone)
			{
				unlockLevel = ItemLevelTable.GetFirstNeedMaterial2Count(_targetItem.Info.RegionID);
			}
			else if (ownedMaterial.Info.StackItemType == StackItemType.PreventStone)
			{
				unlockLevel = ItemLevelTable.GetFirstLevelDownRate(_targetItem.Info.RegionID);
			}
			// Overlay priority: level lock first, then shortfall, then selected, then the
			// transcendence grade lock, then none. Each later case applies only when every earlier
			// one fails.
			if ((int)_targetItem.Level < unlockLevel)
			{
				string overlayString = UIStringDatas.GetStringData(UIStringDatas.StringData.ItemLevelupDialogOptionMaterialConditionFormat, unlockLevel.ToString());
				itemLevelupMaterialRenderer.SetOveray(LevelupRendererOverlayType.Lock, overlayString);
				itemLevelupMaterialRenderer.SetBottomLabel(string.Empty);
			}
			else if (totalCount < needMaterialCount)
			{
				// Shows how many are missing, e.g. need 5 with 2 placed and 1 owned gives 2.
				int shortfall = needMaterialCount - totalCount;
				string overlayString = UIStringDatas.GetStringData(UIStringDatas.StringData.ItemLevelupDialogMaterialsNeedCountFormat, shortfall.ToString());
				itemLevelupMaterialRenderer.SetOveray(LevelupRendererOverlayType.NeedMore, overlayString);
				itemLevelupMaterialRenderer.SetBottomLabel("x" + ownedMaterial.Count);
			}
			else if (0 < workingCount)
			{
				// Inside this branch workingCount is above zero, so the Select overlay is the one
				// applied.
				itemLevelupMaterialRenderer.SetOveray((0 < workingCount) ? LevelupRendererOverlayType.Select : LevelupRendererOverlayType.None, string.Empty);
				itemLevelupMaterialRenderer.SetBottomLabel("x" + ownedMaterial.Count);
			}
			else if (ownedMaterial.Info.StackItemType == StackItemType.TranscendenceStone && (int)itemInfo.Grade <= 5)
			{
				// A transcendence stone that is not placed is locked when the item's grade value
				// is 5 or less.
				itemLevelupMaterialRenderer.SetOveray(LevelupRendererOverlayType.Lock, UIStringDatas.GetStringData(UIStringDatas.StringData.TreanscendenceStoneUseGrade));
			}
			else
			{
				itemLevelupMaterialRenderer.SetOveray(LevelupRendererOverlayType.None, string.Empty);
				itemLevelupMaterialRenderer.SetBottomLabel("x" + ownedMaterial.Count);
			}
		}
		// Renderers left over from a longer earlier list are hidden, not destroyed, so they can be
		// reused.
		for (int i = ownedMaterials.Count; i < _ownedMaterialRenderers.Count; i++)
		{
			_ownedMaterialRenderers[i].gameObject.SetActive(false);
		}
		// The scroll view is reset after each redraw, so the list returns to its start position.
		_scrollViewPanel.ResetPosition();
	}

	/// <summary>
	/// Returns the first regular (LimitID -1) slot entry of the type, or null.
	/// </summary>
	private StackInventoryItem GetWorkingMaterial(StackItemType itemType)
	{
		for (int i = 0; i < _workingMaterials.Count; i++)
		{
			if (_workingMaterials[i].Info.StackItemType == itemType && _workingMaterials[i].Info.LimitID == -1)
			{
				return _workingMaterials[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first limit-variant slot entry of the type, or null.
	/// </summary>
	private StackInventoryItem GetLimitWorkingMaterial(StackItemType itemType)
	{
		for (int i = 0; i < _workingMaterials.Count; i++)
		{
			if (_workingMaterials[i].Info.StackItemType == itemType && _workingMaterials[i].Info.LimitID != -1)
			{
				return _workingMaterials[i];
			}
		}
		return null;
	}

	private List<StackInventoryItem> GetOwnedMaterials()
	{
		if (_ownedMaterials == null)
		{
			// The list is built from materialTypes and then reused, so its order (main stone,
			// bless stones, extra material, prevent, transcendence, philosopher stone) is fixed
			// until a level drop rebuilds it.
			_ownedMaterials = MakeZeroCountMaterials(materialTypes, _targetItem);
		}
		// Re-syncs every entry on each call: owned = inventory count minus what is in the matching
		// slot. Example: 7 in the inventory and 3 placed gives 4. Counts changed elsewhere, such
		// as after a shop purchase, are picked up this way.
		for (int i = 0; i < _ownedMaterials.Count; i++)
		{
			StackInventoryItem inventoryMaterial;
			if (_ownedMaterials[i].Info.StackItemType == StackItemType.KingdomMaterial || _ownedMaterials[i].Info.StackItemType == StackItemType.SpecialStone)
			{
				if (_ownedMaterials[i].Info.LimitID == -1)
				{
					// KingdomMaterial and SpecialStone are looked up by grade as well, so the
					// grade-specific stack is matched.
					inventoryMaterial = Engine.Instance.InventoryManager.GetStackInventoryItem(_ownedMaterials[i].Info.StackItemType, _ownedMaterials[i].Info.Grade);
				}
				else
				{
					inventoryMaterial = Engine.Instance.InventoryManager.GetLimitStackInventoryItem(_ownedMaterials[i].Info.StackItemType, _ownedMaterials[i].Info.Grade);
				}
			}
			else if (_ownedMaterials[i].Info.LimitID == -1)
			{
				inventoryMaterial = Engine.Instance.InventoryManager.GetStackInventoryItem(_ownedMaterials[i].Info.StackItemType);
			}
			else
			{
				inventoryMaterial = Engine.Instance.InventoryManager.GetLimitStackInventoryItem(_ownedMaterials[i].Info.StackItemType);
			}
			StackInventoryItem workingMaterial;
			if (_ownedMaterials[i].Info.LimitID == -1)
			{
				workingMaterial = GetWorkingMaterial(_ownedMaterials[i].Info.StackItemType);
			}
			else
			{
				workingMaterial = GetLimitWorkingMaterial(_ownedMaterials[i].Info.StackItemType);
			}
			int workingCount = ((workingMaterial != null) ? workingMaterial.Count : 0);
			if (inventoryMaterial != null && _ownedMaterials[i].Count + workingCount != inventoryMaterial.Count)
			{
				_ownedMaterials[i].Count = inventoryMaterial.Count - workingCount;
			}
			// A material that is no longer in the inventory shows 0 instead of a stale count.
			if (inventoryMaterial == null)
			{
				_ownedMaterials[i].Count = 0;
			}
		}
		return _ownedMaterials;
	}

	/// <summary>
	/// Regular owned entry of the type. Calling it also re-syncs all owned counts through
	/// GetOwnedMaterials.
	/// </summary>
	private StackInventoryItem GetOwnedMaterial(StackItemType itemType)
	{
		List<StackInventoryItem> ownedMaterials = GetOwnedMaterials();
		for (int i = 0; i < ownedMaterials.Count; i++)
		{
			if (ownedMaterials[i].Info.StackItemType == itemType && ownedMaterials[i].Info.LimitID == -1)
			{
				return ownedMaterials[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Limit-variant owned entry of the type; it re-syncs counts like GetOwnedMaterial.
	/// </summary>
	private StackInventoryItem GetLimitOwnedMaterial(StackItemType itemType)
	{
		List<StackInventoryItem> ownedMaterials = GetOwnedMaterials();
		for (int i = 0; i < ownedMaterials.Count; i++)
		{
			if (ownedMaterials[i].Info.StackItemType == itemType && ownedMaterials[i].Info.LimitID != -1)
			{
				return ownedMaterials[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Owned plus placed count for the regular variant only. Example: 2 owned and 3 placed give 5;
	/// an unlisted type gives 0.
	/// </summary>
	private int GetOwnedMaterialTotalCount(StackItemType itemType)
	{
		StackInventoryItem ownedMaterial = GetOwnedMaterial(itemType);
		if (ownedMaterial == null)
		{
			return 0;
		}
		StackInventoryItem workingMaterial = GetWorkingMaterial(itemType);
		if (workingMaterial == null)
		{
			return ownedMaterial.Count;
		}
		return ownedMaterial.Count + workingMaterial.Count;
	}

	/// <summary>
	/// Sets the count of the first owned entry with the table ID; an ID not in the list is ignored.
	/// </summary>
	private void SetOwnedMaterialCount(StackItemTableID materialId, int count)
	{
		for (int i = 0; i < _ownedMaterials.Count; i++)
		{
			if (_ownedMaterials[i].StackItemTableID == materialId)
			{
				_ownedMaterials[i].Count = count;
				break;
			}
		}
	}

	/// <summary>
	/// A click on a working slot returns its whole stack to the owned list, then redraws.
	/// </summary>
	private void OnClickWorkingMaterial(int i)
	{
		RemoveWorkingMaterial(_workingMaterials[i].Info.StackItemType, _workingMaterials[i]);
		InvalidateTargetItem();
	}

	/// <summary>
	/// The index comes from the owned renderer, which got its position from SetData, so it points
	/// into the same owned list.
	/// </summary>
	private void OnClickOwnedMaterial(int i)
	{
		StackInventoryItem ownedMaterial = GetOwnedMaterials()[i];
		_slectItem = ownedMaterial;
		// _slectItem is recorded before this check, so a blocked transcendence stone still counts
		// as the last selection.
		if (CheckTranscendenceStone(ownedMaterial.Info))
		{
			return;
		}
		StackInventoryItem workingMaterial;
		if (ownedMaterial.Info.LimitID == -1)
		{
			workingMaterial = GetWorkingMaterial(ownedMaterial.Info.StackItemType);
		}
		else
		{
			workingMaterial = GetLimitWorkingMaterial(ownedMaterial.Info.StackItemType);
		}
		// Clicking an owned material toggles it: a filled matching slot is emptied, otherwise the
		// material is added.
		if (workingMaterial != null && workingMaterial.Count > 0)
		{
			RemoveWorkingMaterial(workingMaterial.Info.StackItemType, workingMaterial);
		}
		else
		{
			AddWorkingMaterial(ownedMaterial.Info.StackItemType);
		}
		InvalidateTargetItem();
	}

	/// <summary>
	/// Returns true, after showing a notice, when a transcendence stone is clicked for an item at
	/// level 15 or higher; this stops the add.
	/// </summary>
	private bool CheckTranscendenceStone(StackItemInfo info)
	{
		if (info.StackItemType != StackItemType.TranscendenceStone)
		{
			return false;
		}
		if ((int)_targetItem.Level >= 15)
		{
			Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.TreanscendenceStoneUseImpossibleText), null, -1f, string.Empty, true, false, false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Puts a material into its slot. The stone types share slot 0, SpecialStone uses slot 1 and
	/// PreventStone slot 2; whatever the slot held first goes back to the owned count.
	/// KingdomMaterial and CostumeSkein replace no slot and only update the count of the existing
	/// regular working entry. The optional item only decides whether the regular or limit owned
	/// entry is used.
	/// </summary>
	private void AddWorkingMaterial(StackItemType itemType, StackInventoryItem item = null)
	{
		if (_targetItem == null)
		{
			return;
		}
		if (!CheckCanAddMaterial(itemType))
		{
			return;
		}
		StackInventoryItem ownedMaterial = GetOwnedMaterial(itemType);
		StackInventoryItem workingMaterial = GetWorkingMaterial(itemType);
		// The regular or limit pair is picked from the last clicked owned entry, so the same type
		// can be placed from either stack.
		if (_slectItem != null && _slectItem.Info.LimitID != -1)
		{
			ownedMaterial = GetLimitOwnedMaterial(itemType);
			workingMaterial = GetLimitWorkingMaterial(itemType);
		}
		if (item != null)
		{
			ownedMaterial = ((item.Info.LimitID == -1) ? GetOwnedMaterial(itemType) : GetLimitOwnedMaterial(itemType));
		}
		if (itemType == StackItemType.LevelupStone || itemType == StackItemType.BlessLevelupStone || itemType == StackItemType.BlessLevelupStone2 || itemType == StackItemType.TranscendenceStone || itemType == StackItemType.PhilosopherStone)
		{
			StackInventoryItem slotMaterial = _workingMaterials[0];
			if (slotMaterial != null)
			{
				StackInventoryItem slotOwnedMaterial = GetOwnedMaterial(slotMaterial.Info.StackItemType);
				if (slotMaterial.Info.LimitID != -1)
				{
					slotOwnedMaterial = GetLimitOwnedMaterial(slotMaterial.Info.StackItemType);
				}
				// Returns the displaced slot stack to its owned entry before the slot is replaced.
				// Example: 3 in the slot and 4 owned makes 7 owned.
				SetOwnedMaterialCount(slotMaterial.StackItemTableID, slotOwnedMaterial.Count + slotMaterial.Count);
			}
			// A fresh zero-count entry replaces the slot object, so the slot takes the new
			// material's ID even if the type is the same.
			workingMaterial = new StackInventoryItem(ownedMaterial.Info.ID, 0, 0);
			_workingMaterials[0] = workingMaterial;
			// Remembered in the static field, so the next session and auto-insert prefer this
			// stone.
			staticLastInsertedStoneIsBlessStone = ownedMaterial.Info.StackItemType;
		}
		if (itemType == StackItemType.SpecialStone)
		{
			StackInventoryItem slotMaterial = _workingMaterials[1];
			if (slotMaterial != null)
			{
				StackInventoryItem slotOwnedMaterial = GetOwnedMaterial(slotMaterial.Info.StackItemType);
				if (slotMaterial.Info.LimitID != -1)
				{
					slotOwnedMaterial = GetLimitOwnedMaterial(slotMaterial.Info.StackItemType);
				}
				SetOwnedMaterialCount(slotMaterial.StackItemTableID, slotOwnedMaterial.Count + slotMaterial.Count);
			}
			workingMaterial = new StackInventoryItem(ownedMaterial.Info.ID, 0, 0);
			_workingMaterials[1] = workingMaterial;
		}
		if (itemType == StackItemType.PreventStone)
		{
			StackInventoryItem slotMaterial = _workingMaterials[2];
			if (slotMaterial != null)
			{
				StackInventoryItem slotOwnedMaterial = GetOwnedMaterial(slotMaterial.Info.StackItemType);
				if (slotMaterial.Info.LimitID != -1)
				{
					slotOwnedMaterial = GetLimitOwnedMaterial(slotMaterial.Info.StackItemType);
				}
				SetOwnedMaterialCount(slotMaterial.StackItemTableID, slotOwnedMaterial.Count + slotMaterial.Count);
			}
			workingMaterial = new StackInventoryItem(ownedMaterial.Info.ID, 0, 0);
			_workingMaterials[2] = workingMaterial;
		}
		// Fills the slot with as many as are owned, up to the need. Example: need 5 with 7 owned
		// puts 5; with 3 owned it puts 3.
		workingMaterial.Count = Mathf.Clamp(ownedMaterial.Count, 0, GetNeedMaterialCount(_targetItem, itemType));
		// The stored count drops by one here, but the GetOwnedMaterials call inside
		// InvalidateOwnedMaterialList below recomputes it as inventory minus slot count.
		SetOwnedMaterialCount(ownedMaterial.Info.ID, ownedMaterial.Count - 1);
		InvalidateOwnedMaterialList();
	}

	/// <summary>
	/// Auto-insert variant of AddWorkingMaterial that prefers the limit variant. It falls back to
	/// the regular variant only when no limit entry is owned and the limit slot is not already
	/// full, and only that fallback runs CheckCanAddMaterial.
	/// </summary>
	private void AddAutotWorkingMaterial(StackItemType itemType, StackInventoryItem item = null)
	{
		if (_targetItem == null)
		{
			return;
		}
		StackInventoryItem ownedMaterial = GetLimitOwnedMaterial(itemType);
		StackInventoryItem workingMaterial = GetLimitWorkingMaterial(itemType);
		int needMaterialCount = GetNeedMaterialCount(_targetItem, itemType);
		if (ownedMaterial == null && (workingMaterial == null || workingMaterial.Count < needMaterialCount))
		{
			ownedMaterial = GetOwnedMaterial(itemType);
			workingMaterial = GetWorkingMaterial(itemType);
			if (!CheckCanAddMaterial(itemType))
			{
				return;
			}
		}
		if (itemType == StackItemType.LevelupStone || itemType == StackItemType.BlessLevelupStone || itemType == StackItemType.BlessLevelupStone2 || itemType == StackItemType.TranscendenceStone || itemType == StackItemType.PhilosopherStone)
		{
			StackInventoryItem slotMaterial = _workingMaterials[0];
			if (slotMaterial != null)
			{
				// The displaced slot stack is returned to its limit owned entry if one exists,
				// otherwise to the regular one.
				StackInventoryItem slotOwnedMaterial = GetLimitOwnedMaterial(slotMaterial.Info.StackItemType);
				if (slotOwnedMaterial == null)
				{
					slotOwnedMaterial = GetOwnedMaterial(slotMaterial.Info.StackItemType);
				}
				SetOwnedMaterialCount(slotMaterial.StackItemTableID, slotOwnedMaterial.Count + slotMaterial.Count);
			}
			workingMaterial = new StackInventoryItem(ownedMaterial.Info.ID, 0, 0);
			_workingMaterials[0] = workingMaterial;
			staticLastInsertedStoneIsBlessStone = ownedMaterial.Info.StackItemType;
		}
		if (itemType == StackItemType.SpecialStone)
		{
			StackInventoryItem slotMaterial = _workingMaterials[1];
			if (slotMaterial != null)
			{
				StackInventoryItem slotOwnedMaterial = GetLimitOwnedMaterial(slotMaterial.Info.StackItemType);
				if (slotOwnedMaterial == null)
				{
					slotOwnedMaterial = GetOwnedMaterial(slotMaterial.Info.StackItemType);
				}
				SetOwnedMaterialCount(slotMaterial.StackItemTableID, slotOwnedMaterial.Count + slotMaterial.Count);
			}
			workingMaterial = new StackInventoryItem(ownedMaterial.Info.ID, 0, 0);
			_workingMaterials[1] = workingMaterial;
		}
		if (itemType == StackItemType.PreventStone)
		{
			StackInventoryItem slotMaterial = _workingMaterials[2];
			if (slotMaterial != null)
			{
				StackInventoryItem slotOwnedMaterial = GetLimitOwnedMaterial(slotMaterial.Info.StackItemType);
				if (slotOwnedMaterial == null)
				{
					slotOwnedMaterial = GetOwnedMaterial(slotMaterial.Info.StackItemType);
				}
				SetOwnedMaterialCount(slotMaterial.StackItemTableID, slotOwnedMaterial.Count + slotMaterial.Count);
			}
			workingMaterial = new StackInventoryItem(ownedMaterial.Info.ID, 0, 0);
			_workingMaterials[2] = workingMaterial;
		}
		workingMaterial.Count = Mathf.Clamp(ownedMaterial.Count, 0, GetNeedMaterialCount(_targetItem, itemType));
		SetOwnedMaterialCount(ownedMaterial.Info.ID, ownedMaterial.Count - 1);
		InvalidateOwnedMaterialList();
	}

	/// <summary>
	/// Returns true when the material may go in: its slot holds fewer than needed, holds a
	/// different type, or holds a different ID from the selected entry. It returns false only when
	/// the slot is full of the same material.
	/// </summary>
	private bool CheckCanAddMaterial(StackItemType itemType)
	{
		StackInventoryItem ownedMaterial = GetOwnedMaterial(itemType);
		int needMaterialCount = GetNeedMaterialCount(_targetItem, itemType);
		if (ownedMaterial.Info.StackItemType == StackItemType.LevelupStone || ownedMaterial.Info.StackItemType == StackItemType.BlessLevelupStone || ownedMaterial.Info.StackItemType == StackItemType.BlessLevelupStone2 || ownedMaterial.Info.StackItemType == StackItemType.TranscendenceStone || ownedMaterial.Info.StackItemType == StackItemType.PhilosopherStone)
		{
			StackInventoryItem slotMaterial = _workingMaterials[0];
			if (slotMaterial.Count < needMaterialCount)
			{
				return true;
			}
			if (ownedMaterial.Info.StackItemType != slotMaterial.Info.StackItemType)
			{
				return true;
			}
			// With nothing clicked yet, owned entry 0 becomes the selection. This assignment
			// persists and affects later lookups.
			if (_slectItem == null)
			{
				_slectItem = GetOwnedMaterials()[0];
			}
			if (slotMaterial.Info.ID != _slectItem.Info.ID)
			{
				return true;
			}
		}
		else if (ownedMaterial.Info.StackItemType == StackItemType.SpecialStone)
		{
			StackInventoryItem slotMaterial = _workingMaterials[1];
			if (slotMaterial.Count < needMaterialCount)
			{
				return true;
			}
			if (ownedMaterial.Info.StackItemType != slotMaterial.Info.StackItemType)
			{
				return true;
			}
			if (_slectItem == null)
			{
				// With nothing selected, the owned entry at index 1 is used for the comparison and
				// kept as the selection.
				_slectItem = GetOwnedMaterials()[1];
			}
			if (slotMaterial.Info.ID != _slectItem.Info.ID)
			{
				return true;
			}
		}
		else if (ownedMaterial.Info.StackItemType == StackItemType.PreventStone)
		{
			StackInventoryItem slotMaterial = _workingMaterials[2];
			if (slotMaterial.Count < needMaterialCount)
			{
				return true;
			}
			if (ownedMaterial.Info.StackItemType != slotMaterial.Info.StackItemType)
			{
				return true;
			}
			if (_slectItem == null)
			{
				// The prevent slot also defaults the selection to owned entry 1 when nothing was
				// clicked.
				_slectItem = GetOwnedMaterials()[1];
			}
			if (slotMaterial.Info.ID != _slectItem.Info.ID)
			{
				return true;
			}
		}
		else
		{
			// KingdomMaterial and CostumeSkein are checked against their regular working entry
			// only.
			StackInventoryItem workingMaterial = GetWorkingMaterial(itemType);
			if (workingMaterial.Count < needMaterialCount)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Empties a working slot back into its owned entry. The slot entry is kept with count 0, so
	/// its type and ID stay in place for the next add.
	/// </summary>
	private void RemoveWorkingMaterial(StackItemType itemType, StackInventoryItem item)
	{
		if (_targetItem == null)
		{
			return;
		}
		// Clearing the flag before the null check means any attempt to remove a prevent stone
		// stops its automatic reinsertion.
		if (itemType == StackItemType.PreventStone)
		{
			isTryToInsertPreventStone = false;
		}
		if (item == null)
		{
			return;
		}
		StackInventoryItem ownedMaterial;
		StackInventoryItem workingMaterial;
		if (item.Info.LimitID != -1)
		{
			ownedMaterial = GetLimitOwnedMaterial(item.Info.StackItemType);
			workingMaterial = GetLimitWorkingMaterial(item.Info.StackItemType);
		}
		else
		{
			ownedMaterial = GetOwnedMaterial(item.Info.StackItemType);
			workingMaterial = GetWorkingMaterial(item.Info.StackItemType);
		}
		// Example: 2 owned and 5 placed become 7 owned and 0 placed.
		SetOwnedMaterialCount(ownedMaterial.Info.ID, ownedMaterial.Count + workingMaterial.Count);
		workingMaterial.Count = 0;
		InvalidateOwnedMaterialList();
	}

	/// <summary>
	/// Checks only counts and the item's CanLevelUp flag; gold is checked separately in
	/// TryToLevelup. The prevent stone is never required.
	/// </summary>
	private bool CanLevelup()
	{
		if (!_targetItem.Info.CanLevelUp)
		{
			return false;
		}
		// Slot 0 is checked against the need of the stone it actually holds, and the transcendence
		// and philosopher stones need at least one.
		StackInventoryItem slotMaterial = _workingMaterials[0];
		if (slotMaterial.Info.StackItemType == StackItemType.LevelupStone)
		{
			int needMaterialCount = GetNeedMaterialCount(_targetItem, StackItemType.LevelupStone);
			if (slotMaterial.Count < needMaterialCount)
			{
				return false;
			}
		}
		else if (slotMaterial.Info.StackItemType == StackItemType.BlessLevelupStone)
		{
			int needMaterialCount = GetNeedMaterialCount(_targetItem, StackItemType.BlessLevelupStone);
			if (slotMaterial.Count < needMaterialCount)
			{
				return false;
			}
		}
		else if (slotMaterial.Info.StackItemType == StackItemType.BlessLevelupStone2)
		{
			int needMaterialCount = GetNeedMaterialCount(_targetItem, StackItemType.BlessLevelupStone2);
			if (slotMaterial.Count < needMaterialCount)
			{
				return false;
			}
		}
		else if (slotMaterial.Info.StackItemType == StackItemType.PhilosopherStone)
		{
			if (slotMaterial.Count < 1)
			{
				return false;
			}
		}
		else if (slotMaterial.Info.StackItemType == StackItemType.TranscendenceStone && slotMaterial.Count < 1)
		{
			return false;
		}
		// Slot 1 must meet the second-material count from the costume or item level table. A
		// missing table row blocks the level-up, and a need of 0 means no requirement.
		slotMaterial = _workingMaterials[1];
		if (m_isCostume)
		{
			CostumeLevelInfo costumeLevelInfo = CostumeLevelTable.Get(_targetItem.Level);
			if (costumeLevelInfo == null)
			{
				return false;
			}
			if (0 < costumeLevelInfo.NeedMaterial2Count && slotMaterial.Count < costumeLevelInfo.NeedMaterial2Count)
			{
				return false;
			}
		}
		else
		{
			ItemLevelInfo itemLevelInfo = ItemLevelTable.GetItemLevelInfo(_targetItem.GetLevelKey());
			if (itemLevelInfo == null)
			{
				return false;
			}
			if (0 < itemLevelInfo.NeedMaterial2Count && slotMaterial.Count < itemLevelInfo.NeedMaterial2Count)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Routes clicks by comparing the clicked object with each known button.
	/// </summary>
	public void OnButtonClick(GameObject target)
	{
		if (closeButton.gameObject == target)
		{
			fadeOutEffect(0f);
		}
		else if (optionMaterialContainer.button.gameObject == target)
		{
			// The prevent-stone container acts as the remove button for slot 2.
			RemoveWorkingMaterial(_workingMaterials[2].Info.StackItemType, _workingMaterials[2]);
			InvalidateTargetItem();
			InvalidateOwnedMaterialList();
		}
		else if (autoInsertMaterialsToggle.button.gameObject == target)
		{
			staticAutoInsertMaterialsToggleValue = autoInsertMaterialsToggle.toggle.value;
			// Only turning the toggle on inserts materials; turning it off leaves placed materials
			// where they are.
			if (staticAutoInsertMaterialsToggleValue)
			{
				TryToInsertAllMaterials();
				InvalidateTargetItem();
				InvalidateOwnedMaterialList();
			}
		}
		else if (levelupButton.gameObject == target)
		{
			TryToLevelup();
			// The screen block is lifted right after TryToLevelup returns, which is before any
			// confirm dialog is answered.
			Engine.Instance.UIContainer.BlockScreen(false);
		}
		else if (buyMaterialButton.gameObject == target)
		{
			CreateShopMiniDialog();
		}
		else if (m_questionButton.gameObject == target)
		{
			Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_Equip, SubHelpType.Help_Equip_2, null);
		}
	}

	/// <summary>
	/// Opens the material shop with a default message. When none of the three stones is owned in
	/// the level table's NeedMaterial1Count, the message names the level-up stone and how many are
	/// missing, e.g. need 5 with 2 owned gives 3. Counts already placed in slots are not added in.
	/// </summary>
	private void CreateShopMiniDialog()
	{
		string shopMessage = UIStringDatas.GetStringData(UIStringDatas.StringData.ItemLevelupDialogBuyMaterial);
		bool lacksStone = true;
		ItemLevelInfo itemLevelInfo = ItemLevelTable.GetItemLevelInfo(_targetItem.GetLevelKey());
		StackInventoryItem levelupStone = GetOwnedMaterial(StackItemType.LevelupStone);
		StackInventoryItem blessStone = GetOwnedMaterial(StackItemType.BlessLevelupStone);
		StackInventoryItem blessStone2 = GetOwnedMaterial(StackItemType.BlessLevelupStone2);
		if (levelupStone.Count >= itemLevelInfo.NeedMaterial1Count)
		{
			lacksStone = false;
		}
		else if (blessStone.Count >= itemLevelInfo.NeedMaterial1Count)
		{
			lacksStone = false;
		}
		else if (blessStone2.Count >= itemLevelInfo.NeedMaterial1Count)
		{
			lacksStone = false;
		}
		if (lacksStone)
		{
			foreach (StackInventoryItem material in _ownedMaterials)
			{
				if (material.Info.StackItemType == StackItemType.LevelupStone)
				{
					int needMaterialCount = GetNeedMaterialCount(_targetItem, material.Info.StackItemType);
					int shortfall = needMaterialCount - material.Count;
					shopMessage = material.Info.Name + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.ItemLevelupDialogMaterialsNeedCountFormat, shortfall.ToString());
					break;
				}
			}
		}
		// RefreshAllData is passed as the callback, so counts are redrawn after the shop closes.
		Engine.Instance.UIContainer.CreateShopMiniDialog(LinkShopInfo.ShopLinkType.ItemLevel, shopMessage, RefreshAllData);
	}

	/// <summary>
	/// Redraws the owned list first so counts reflect purchases, optionally auto-inserts, then
	/// redraws the target item.
	/// </summary>
	private void RefreshAllData()
	{
		InvalidateOwnedMaterialList();
		if (autoInsertMaterialsToggle.toggle.value)
		{
			TryToInsertAllMaterials();
		}
		InvalidateTargetItem();
	}

	/// <summary>
	/// Rebuilds the working slots with zero counts. The slot-0 type is the last inserted bless
	/// stone, if any, and the regular level-up stone otherwise, including after a transcendence or
	/// philosopher stone.
	/// </summary>
	private void ReadyForLevelup()
	{
		StackItemType itemType = StackItemType.LevelupStone;
		if (staticLastInsertedStoneIsBlessStone == StackItemType.BlessLevelupStone)
		{
			itemType = StackItemType.BlessLevelupStone;
		}
		else if (staticLastInsertedStoneIsBlessStone == StackItemType.BlessLevelupStone2)
		{
			itemType = StackItemType.BlessLevelupStone2;
		}
		_workingMaterials = MakeZeroCountMaterials(new StackItemType[3]
		{
			itemType,
			GetExtraNeedMaterial(_targetItem.Info.Category),
			StackItemType.PreventStone
		}, _targetItem);
		// Auto-insert runs right after the rebuild, so the fresh slots are filled before the first
		// redraw.
		if (autoInsertMaterialsToggle.toggle.value)
		{
			TryToInsertAllMaterials();
		}
	}

	/// <summary>
	/// Fills the slots automatically. For slot 0 it prefers the stone type inserted last if enough
	/// are held, then the first of regular, bless and second bless with enough; totals count both
	/// owned and placed stones. The prevent stone is added only when the retry flag is set, and the
	/// second material only when the held count reaches the table need.
	/// </summary>
	private void TryToInsertAllMaterials()
	{
		if (_targetItem == null)
		{
			return;
		}
		int ownedStoneCount = GetOwnedMaterialTotalCount(StackItemType.LevelupStone);
		int needStoneCount = GetNeedMaterialCount(_targetItem, StackItemType.LevelupStone);
		int ownedBlessStoneCount = GetOwnedMaterialTotalCount(StackItemType.BlessLevelupStone);
		int needBlessStoneCount = GetNeedMaterialCount(_targetItem, StackItemType.BlessLevelupStone);
		int ownedBlessStone2Count = GetOwnedMaterialTotalCount(StackItemType.BlessLevelupStone2);
		int needBlessStone2Count = GetNeedMaterialCount(_targetItem, StackItemType.BlessLevelupStone2);
		if (staticLastInsertedStoneIsBlessStone == StackItemType.LevelupStone && needStoneCount <= ownedStoneCount)
		{
			AddWorkingMaterial(StackItemType.LevelupStone, _workingMaterials[0]);
		}
		else if (staticLastInsertedStoneIsBlessStone == StackItemType.BlessLevelupStone && needBlessStoneCount <= ownedBlessStoneCount)
		{
			AddWorkingMaterial(StackItemType.BlessLevelupStone, _workingMaterials[0]);
		}
		else if (staticLastInsertedStoneIsBlessStone == StackItemType.BlessLevelupStone2 && needBlessStone2Count <= ownedBlessStone2Count)
		{
			AddWorkingMaterial(StackItemType.BlessLevelupStone2, _workingMaterials[0]);
		}
		else if (needStoneCount <= ownedStoneCount)
		{
			// Fallback order when the remembered type is short: regular stone, then first bless
			// stone, then second bless stone.
			AddWorkingMaterial(StackItemType.LevelupStone, _workingMaterials[0]);
		}
		else if (needBlessStoneCount <= ownedBlessStoneCount)
		{
			AddWorkingMaterial(StackItemType.BlessLevelupStone, _workingMaterials[0]);
		}
		else if (needBlessStone2Count <= ownedBlessStone2Count)
		{
			AddWorkingMaterial(StackItemType.BlessLevelupStone2, _workingMaterials[0]);
		}
		// The prevent stone is re-added only after a request that used it and did not consume it.
		if (isTryToInsertPreventStone)
		{
			AddAutotWorkingMaterial(StackItemType.PreventStone, _workingMaterials[2]);
		}
		StackItemType stackItemType;
		int needMaterial2Count;
		// The second material's type and count come from the costume table for costumes and from
		// the item level table otherwise. A missing row or stack info stops auto-insert here
		// without touching slot 1.
		if (m_isCostume)
		{
			CostumeLevelInfo costumeLevelInfo = CostumeLevelTable.Get(_targetItem.Level);
			if (costumeLevelInfo == null)
			{
				return;
			}
			StackItemInfo stackItemInfo = StackItemTable.GetItemTypeAndGradeInfo(costumeLevelInfo.NeedM2_Type, costumeLevelInfo.NeedM2_Type_Grade);
			if (stackItemInfo == null)
			{
				return;
			}
			stackItemType = stackItemInfo.StackItemType;
			needMaterial2Count = costumeLevelInfo.NeedMaterial2Count;
		}
		else
		{
			ItemLevelInfo itemLevelInfo = ItemLevelTable.GetItemLevelInfo(_targetItem.GetLevelKey());
			if (itemLevelInfo == null)
			{
				return;
			}
			StackItemInfo stackItemInfo = StackItemTable.GetItemTypeAndGradeInfo(itemLevelInfo.NeedM2_Type, itemLevelInfo.NeedM2_Type_Grade);
			if (stackItemInfo == null)
			{
				return;
			}
			stackItemType = stackItemInfo.StackItemType;
			needMaterial2Count = itemLevelInfo.NeedMaterial2Count;
		}
		// The limit variant is preferred for the second material; the regular entry is used when
		// no limit entry exists.
		StackInventoryItem secondMaterial = GetLimitOwnedMaterial(stackItemType);
		if (secondMaterial == null)
		{
			secondMaterial = GetOwnedMaterial(stackItemType);
		}
		if (secondMaterial == null)
		{
			return;
		}
		// The material is added only when one stack alone covers the need.
		if (secondMaterial.Count >= needMaterial2Count)
		{
			AddWorkingMaterial(stackItemType, _workingMaterials[1]);
		}
	}

	/// <summary>
	/// Checks materials and gold, disables the button and asks for confirmation. Confirming sends
	/// the request; cancelling re-enables the button.
	/// </summary>
	private void TryToLevelup()
	{
		if (!CanLevelup())
		{
			return;
		}
		ItemLevelInfo itemLevelInfo = ItemLevelTable.GetItemLevelInfo(_targetItem.GetLevelKey());
		// Gold is compared with the level table's NeedLevelupGold, and a shortfall opens the
		// not-enough-gold dialog.
		if (itemLevelInfo.NeedLevelupGold > Engine.Instance.InventoryManager.CurrentGold.RawValue)
		{
			Engine.Instance.UIContainer.CreateNotEnoughGoodsDialog(0, PurchaseType.Gold, itemLevelInfo.NeedLevelupGold, null, null);
			return;
		}
		// The button is disabled before the dialog opens, so a second click cannot start another
		// request.
		SetLevelupButtonState(false);
		m_uiContainer.CreateDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.BuildUp), UIStringDatas.GetStringData(UIStringDatas.StringData.PossibleUpgradeFailed) + "\n " + UIStringDatas.GetStringData(UIStringDatas.StringData.FailedNotReturnedGold) + "\n \n" + UIStringDatas.GetStringData(UIStringDatas.StringData.NoticeUpgradeFailed), RequestItemLevelupRequestPacket, delegate
		{
			SetLevelupButtonState(true);
		});
	}

	private void SetLevelupButtonState(bool isEnable)
	{
		levelupButton.button.isEnabled = isEnable;
	}

	private void RequestItemLevelupRequestPacket()
	{
		StartCoroutine(RequestItemLevelupRequestPacketCo());
	}

	/// <summary>
	/// Sends the request, applies the reply and schedules the result display. The button stays
	/// disabled on success; the result dialogs and redraws take over from there.
	/// </summary>
	private IEnumerator RequestItemLevelupRequestPacketCo()
	{
		SetLevelupButtonState(false);
		ItemLevelupRequestPacket packet = new ItemLevelupRequestPacket();
		packet.TargetItemID = _targetItem.ID;
		// Empty slots are sent as Invalid IDs, so the server receives only materials that are
		// actually placed.
		packet.MaterialID_0 = ((_workingMaterials[0].Count > 0) ? _workingMaterials[0].StackItemTableID : StackItemTableID.Invalid);
		bool isAccessoryOrCostume = _targetItem.Info.Category == ItemCategory.Costume || _targetItem.Info.Category == ItemCategory.Accessory;
		// Slot 1 is sent at level 10 or higher, or at any level for costumes and accessories.
		// Example: a weapon at level 9 sends Invalid even with a stone placed.
		bool isCheckMaterial = _workingMaterials[1].Count > 0 && ((int)_targetItem.Level >= USE_OPTION_MATERIAL_ITEM_LEVEL_MIN || isAccessoryOrCostume);
		packet.MaterialID_1 = ((!isCheckMaterial) ? StackItemTableID.Invalid : _workingMaterials[1].StackItemTableID);
		// The prevent stone is sent only at level 10 or higher, and the same test sets the static
		// retry flag used by auto-insert.
		isTryToInsertPreventStone = (int)_targetItem.Level >= USE_OPTION_MATERIAL_ITEM_LEVEL_MIN && _workingMaterials[2].Count > 0;
		packet.PreventStackID = ((!isTryToInsertPreventStone) ? StackItemTableID.Invalid : _workingMaterials[2].StackItemTableID);
		PacketBoomerangForGameServer<ItemLevelupRequestPacket, ItemLevelupConfirmPacket> boomerang = new PacketBoomerangForGameServer<ItemLevelupRequestPacket, ItemLevelupConfirmPacket>(packet, UIStringDatas.GetStringData(UIStringDatas.StringData.ServerConnectingFailed), UIStringDatas.GetStringData(UIStringDatas.StringData.ServerNotResponse), UIStringDatas.GetStringData(UIStringDatas.StringData.Failed));
		yield return StartCoroutine(boomerang.Go(this));
		// On a transport failure or a non-success error code the levelup button is re-enabled
		// before the coroutine ends.
		if (boomerang.Result != PacketBoomerangResult.Success)
		{
			SetLevelupButtonState(true);
			yield break;
		}
		ItemLevelupConfirmPacket receivedPacket = boomerang.receivedPacket;
		// Reset before the reply is processed, so the skip callback registered below starts from
		// false.
		m_skip = false;
		if (receivedPacket.Result != ItemLevelupConfirmPacket.ErrorCode.SUCCESS)
		{
			SetLevelupButtonState(true);
			yield break;
		}
		// Inventory and item state are updated before any result is shown, so the dialogs read the
		// new values.
		PacketReceiveProcess(receivedPacket);
		if (!(Engine.Instance.UIContainer.HudScene is CombatHUDScene))
		{
			// Outside combat the inventory manager gets Skip as a callback, which can end the full
			// scene delay early; in combat the result shows after 0.05 seconds.
			Engine.Instance.InventoryManager.OnItemLevelupSuccess(Skip);
			StartCoroutine(OnShowItemLevelupResultDelay(receivedPacket, m_delayForScenePlay));
		}
		else
		{
			StartCoroutine(OnShowItemLevelupResultDelay(receivedPacket, 0.05f));
		}
	}

	/// <summary>
	/// Callback that ends the result delay early.
	/// </summary>
	private void Skip()
	{
		m_skip = true;
	}

	/// <summary>
	/// Entry point for a new target or reopened dialog. Reopening keeps the prevent-stone retry
	/// flag; a fresh open clears it.
	/// </summary>
	public void SetData(InventoryItem targetItem, bool isReopen)
	{
		if (!isReopen)
		{
			isTryToInsertPreventStone = false;
		}
		// The target is set before SetMaterialTypes and ReadyForLevelup, which read it both
		// directly and through _targetItem.
		_targetItem = targetItem;
		m_isCostume = _targetItem.Info.Category == ItemCategory.Costume;
		SetMaterialTypes(_targetItem);
		CreateMenuBar();
		ReadyForLevelup();
		// Working renderers and the UI container are created once per dialog instance, on the
		// first SetData.
		if (_workingMaterialRenderers.Count <= 0)
		{
			m_uiContainer = Engine.Instance.UIRoot.GetComponentInChildren<UIContainer>();
			for (int i = 0; i < materialRendererInstantiators.Length; i++)
			{
				ItemLevelupMaterialRenderer itemLevelupMaterialRenderer = materialRendererInstantiators[i].InstantiateNow<ItemLevelupMaterialRenderer>();
				itemLevelupMaterialRenderer.OnClickDelegate = OnClickWorkingMaterial;
				_workingMaterialRenderers.Add(itemLevelupMaterialRenderer);
			}
		}
		// The target redraw runs before the owned list, so slot-dependent overlays see the filled
		// slots.
		InvalidateTargetItem();
		InvalidateOwnedMaterialList();
	}

	/// <summary>
	/// Creates the forge menu bar on first use and parents it at the dialog origin, then points it
	/// at the current item on every call.
	/// </summary>
	private void CreateMenuBar()
	{
		if (m_forgeMenuBar == null)
		{
			m_forgeMenuBar = UnityEngine.Object.Instantiate(forgeMenuBarPrefab);
			m_forgeMenuBar.transform.parent = base.transform;
			m_forgeMenuBar.transform.localPosition = Vector3.zero;
			m_forgeMenuBar.transform.localScale = Vector3.one;
		}
		m_forgeMenuBar.SetData(ForgeMenuDialogType.LevelUp, _targetItem, this);
	}

	/// <summary>
	/// Picks the colour set for a success percent. Every threshold branch selects entry 5, so the
	/// colours do not change with the percent.
	/// </summary>
	private void GetPercentColors(float percent, out LevelupColors colors)
	{
		if (percent > 79f)
		{
			colors = levelupColors[5];
		}
		else if (percent > 59f)
		{
			colors = levelupColors[5];
		}
		else if (percent > 29f)
		{
			colors = levelupColors[5];
		}
		else if (percent > 3f)
		{
			colors = levelupColors[5];
		}
		else if (percent > 1f)
		{
			colors = levelupColors[5];
		}
		else
		{
			colors = levelupColors[5];
		}
	}

	/// <summary>
	/// Waits delaySec of engine time before showing the result, checking m_skip each frame so the
	/// wait can end early.
	/// </summary>
	private IEnumerator OnShowItemLevelupResultDelay(ItemLevelupConfirmPacket packet, float delaySec)
	{
		float curSec = 0f;
		while (curSec < delaySec)
		{
			if (m_skip)
			{
				break;
			}
			curSec += Engine.Instance.DeltaTime;
			yield return null;
		}
		ShowItemLevelupResult(packet);
	}

	/// <summary>
	/// Applies the server reply: gold, material stack counts, prevent-stone usage, trade count and
	/// the new level or bonus rate. It then requests a mission sync.
	/// </summary>
	private void PacketReceiveProcess(ItemLevelupConfirmPacket packet)
	{
		Engine.Instance.InventoryManager.CurrentGold = packet.CurrentGold;
		m_isUsePreventStone = false;
		for (int i = 0; i < packet.MaterialStackItems.Length; i++)
		{
			MaterialStackItem materialStackItem = packet.MaterialStackItems[i];
			StackInventoryItem stackInventoryItem = Engine.Instance.InventoryManager.GetStackInventoryItem(materialStackItem.TargetItemTableID);
			// The prevent stone counts as used when the server's count for the slot-2 ID is lower
			// than the local count, e.g. 3 locally and 2 reported.
			if (stackInventoryItem != null && materialStackItem.TargetItemTableID == _workingMaterials[2].StackItemTableID && materialStackItem.Count < stackInventoryItem.Count)
			{
				m_isUsePreventStone = true;
			}
			if (stackInventoryItem != null)
			{
				// Counts are replaced with the server values while the local remaining time is
				// kept.
				Engine.Instance.InventoryManager.RefreshStackItem(materialStackItem.TargetItemTableID, materialStackItem.Count, stackInventoryItem.RemainSec);
			}
		}
		// A consumed prevent stone stops auto-insert from putting another one in.
		if (isTryToInsertPreventStone && m_isUsePreventStone)
		{
			isTryToInsertPreventStone = false;
		}
		_targetItem.TradePossibleCount = packet.TradePossibleCount;
		switch (packet.LevelupResult)
		{
		// A level drop is written into the inventory and followed by a full refresh; a plain
		// failure changes only the bonus rate.
		case ItemLevelupConfirmPacket.ItemLevelupResult.LEVEL_DOWN:
			_targetItem.Level = (byte)packet.ItemLevel.RawValue;
			Engine.Instance.InventoryManager.AddOrAppendItem(_targetItem);
			Engine.Instance.InventoryManager.Refresh();
			_targetItem.AddLevelupRate = packet.AddLevelupRate;
			break;
		case ItemLevelupConfirmPacket.ItemLevelupResult.FAIL:
			_targetItem.AddLevelupRate = packet.AddLevelupRate;
			break;
		case ItemLevelupConfirmPacket.ItemLevelupResult.SUCCESS:
		{
			InventoryManager inventoryManager = Engine.Instance.InventoryManager;
			// The old level is saved before it is overwritten, for the success dialog.
			m_prevLevel = _targetItem.Level;
			inventoryManager.CurrentGold = packet.CurrentGold;
			_targetItem.AddLevelupRate = packet.AddLevelupRate;
			_targetItem.Level = (byte)packet.ItemLevel.RawValue;
			inventoryManager.AddOrAppendItem(_targetItem);
			break;
		}
		}
		StartCoroutine(RequestMissionUpdate());
	}

	/// <summary>
	/// Plays the sound and shows the dialog for the result. On failure with auto-insert on, a
	/// dialog showing the item replaces this one; otherwise this dialog stays open and rebuilds its
	/// slots for another try.
	/// </summary>
	private void ShowItemLevelupResult(ItemLevelupConfirmPacket packet)
	{
		switch (packet.LevelupResult)
		{
		case ItemLevelupConfirmPacket.ItemLevelupResult.LEVEL_DOWN:
			AudioController.Play(failSoundName);
			if (staticAutoInsertMaterialsToggleValue)
			{
				m_uiContainer.CreateItemLevelUpFailNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.ItemLevelUpFailTitle), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.ItemLevelUpFailLevelDown), _targetItem);
				fadeOutEffect(0f);
				break;
			}
			m_uiContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.ItemLevelUpFailTitle), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.ItemLevelUpFailLevelDown), null, -1f, string.Empty, true, false, false);
			// A level drop can change which materials apply, so the owned list is discarded and
			// rebuilt from the new level.
			_ownedMaterials = null;
			SetMaterialTypes(_targetItem);
			ReadyForLevelup();
			InvalidateTargetItem();
			InvalidateOwnedMaterialList();
			break;
		case ItemLevelupConfirmPacket.ItemLevelupResult.FAIL:
			AudioController.Play(failSoundName);
			if (staticAutoInsertMaterialsToggleValue)
			{
				AudioController.Play(failSoundName);
				m_uiContainer.CreateItemLevelUpFailNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.ItemLevelUpFailTitle), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData((!m_isUsePreventStone) ? UIStringDatas.StringData.ItemLevelUpFailMaterialOnly : UIStringDatas.StringData.ItemLevelUpFailMaterialPrevent), _targetItem);
				fadeOutEffect(0f);
				break;
			}
			m_uiContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.ItemLevelUpFailTitle), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData((!m_isUsePreventStone) ? UIStringDatas.StringData.ItemLevelUpFailMaterialOnly : UIStringDatas.StringData.ItemLevelUpFailMaterialPrevent), null, -1f, string.Empty, true, false, false);
			// A plain failure keeps the owned list and only rebuilds the working slots, since the
			// level is unchanged.
			SetMaterialTypes(_targetItem);
			ReadyForLevelup();
			InvalidateTargetItem();
			InvalidateOwnedMaterialList();
			break;
		case ItemLevelupConfirmPacket.ItemLevelupResult.SUCCESS:
			AudioController.Play(successSoundName);
			// Success always closes this dialog after opening the success dialog with the previous
			// level.
			m_uiContainer.CreateItemLevelUpSuccessDialog(_targetItem, m_prevLevel);
			fadeOutEffect(0f);
			break;
		}
	}

	/// <summary>
	/// Asks the server for mission status after a level-up attempt; updates are applied by the
	/// callback and failures are ignored.
	/// </summary>
	private IEnumerator RequestMissionUpdate()
	{
		MissionStatusUpdateRequestPacket packet = new MissionStatusUpdateRequestPacket();
		PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket> boomerang = new PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket>(packet);
		yield return StartCoroutine(boomerang.Go(this, OnMissionStatusUpdateConfirmPacket));
		if (boomerang.Result != PacketBoomerangResult.Success)
		{
			yield break;
		}
	}

	/// <summary>
	/// Merges the missions returned by the server into the mission table.
	/// </summary>
	private void OnMissionStatusUpdateConfirmPacket(MissionStatusUpdateConfirmPacket packet)
	{
		MissionSyncData[] updatedMissions = packet.UpdatedMissions;
		MissionTable.AppendOrRefreshSyncData(updatedMissions);
	}

	/// <summary>
	/// Called from the forge menu bar; closes this dialog at once.
	/// </summary>
	public void OnForgeMenuClick()
	{
		fadeOutEffect(0f);
	}
}
