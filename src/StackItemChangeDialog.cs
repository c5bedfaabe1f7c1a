/*
 * Runs a forge dialog that either upgrades a stack item by consuming materials or changes it into
 * another item of the same grade. SetData picks the mode, sets the material limit, menu bar,
 * labels and price, then takes one of two paths. Runes and changes use material slots filled from
 * the inventory list through InventoryClick and emptied through RemoveStackItem. Sealstone
 * upgrades pick a result count with a slider and +/- buttons instead. Both paths send a request
 * packet, update InventoryManager counts from the reply and play an effect. The shared state is
 * m_selectedItem, m_isUpgrade, m_selectedMaterialItems, m_price and m_expectedResultCount.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Assets.Script.Engine;
using Assets.Script.Engine.Option;

using ServerLibrary.Packets;

using UnityEngine;
using Assets.Script.Common;

/// <summary>
/// Members such as materialRendererList, RendererInstantiate, DestroyRenderer, RemoveRenderer and
/// the sort helpers are not declared in this class and come from the MaterialScrollView base.
/// </summary>
public class StackItemChangeDialog : MaterialScrollView, ForgeLinker
{
	[Header("공통")]

	[SerializeField]
	public InventoryRenderer m_itemRendererPrefeb;

	/// <summary>
	/// Each MaterialGameObject slot instantiates this prefab the first time it is filled and keeps
	/// that instance.
	/// </summary>
	[SerializeField]
	public InventoryEquipSlot m_equipSlotPrefeb;

	/// <summary>
	/// CreateForgeMenuBar instantiates this prefab only once and parents the copy under the dialog.
	/// </summary>
	[SerializeField]
	public ForgeMenuBar m_forgeMenubarPrefab;

	[SerializeField]
	public UILabel m_titleLabel;

	[SerializeField]
	public UILabel m_materialTitleLabel;

	[SerializeField]
	public UILabel m_materialInfoTipLabel1;

	[SerializeField]
	public UILabel m_materialInfoTipLabel2;

	[SerializeField]
	public UIButton m_exitButton;

	[SerializeField]
	public UIButton m_helpButton;

	/// <summary>
	/// Any item type other than Rune and SpecialRune hides this button in SetLabels.
	/// </summary>
	[SerializeField]
	public UIButton m_shopminiButton;

	[SerializeField]
	public UILabel m_shopminiButtonLabel;

	/// <summary>
	/// Confirms both upgrades and changes. SetActiveChangeButton enables it only when exactly
	/// m_maxMaterialCount materials are chosen. In sealstone mode, SetTotalPrice decides instead.
	/// </summary>
	[SerializeField]
	public UIButton m_changeButton;

	[SerializeField]
	public UISprite m_changeButtonIconSprite;

	[SerializeField]
	public UILabel m_changeButtonLabel;

	[SerializeField]
	public UILabel m_changeButtonPriceLabel;

	/// <summary>
	/// Uniform scale given to each slot renderer when InstantiateRenderer creates it.
	/// </summary>
	[SerializeField]
	public float m_equipRendererScale = 0.9f;

	/// <summary>
	/// X/Y scale of the current and result preview renderers in upgrade mode. Z stays 1.
	/// </summary>
	[SerializeField]
	public float m_upgradeItemRendererScale = 0.75f;

	/// <summary>
	/// X/Y scale of the single preview renderer in change mode.
	/// </summary>
	[SerializeField]
	public float m_changeItemRendererScale = 0.85f;

	/// <summary>
	/// Renaming gives each list renderer an identifier of this value plus its index. With 100 here,
	/// the renderer at index 3 gets 103.
	/// </summary>
	[SerializeField]
	public int m_rendererIdentifierStartNumber;

	[Header("진화")]

	[SerializeField]
	public GameObject m_upgradeContainer;

	[SerializeField]
	public GameObject m_upgradeSlotContainer;

	[SerializeField]
	public GameObject m_upgradeCountScrollContainer;

	// 봉인석 최대 강화 버튼
	[SerializeField]
	public UIButton m_upgradeMaxButton;

	[SerializeField]
	public Transform m_upgradeCurrentItemRendererPos;

	[SerializeField]
	public Transform m_upgradeNewItemRendererPos;

	[SerializeField]
	public UILabel m_upgradeCurrentOptionDescLabel;

	[SerializeField]
	public UILabel m_upgradeNextOptionDescLabel;

	/// <summary>
	/// Slots are filled by selection index in SetSelectedMaterialSlot, so this array needs at least
	/// m_maxMaterialCount entries.
	/// </summary>
	[SerializeField]
	public MaterialGameObject[] m_upgradeMaterialgs;

	/// <summary>
	/// Activated when an upgrade succeeds. Its onFinishedEvent is pointed at OnFinishedEffect
	/// before the request is sent.
	/// </summary>
	[SerializeField]
	public UIAnimationEventTrigger m_upgradeSuccessEffect;

	/// <summary>
	/// The overload without arguments reads one selected material per icon, so it expects at least
	/// as many chosen materials as there are icons.
	/// </summary>
	[SerializeField]
	public UITextureLoaderFromAssetBundle[] m_successEffectIcons;

	[Header("변환")]
	[SerializeField]
	public GameObject m_changeContainer;
	[SerializeField]
	public Transform m_changeItemRendererPos;
	[SerializeField]
	public UILabel m_changeItemNameLabel;
	[SerializeField]
	public UILabel m_changeOptionTitleLabel;
	[SerializeField]
	public UILabel m_changeOptionDescLabel;
	/// <summary>
	/// The only material slot in change mode, which matches m_maxMaterialCount of 1.
	/// </summary>
	[SerializeField]
	public MaterialGameObject m_changeMaterial;

	/// <summary>
	/// Optional effect prefab. With none assigned, InstantiateEffect only plays the sound.
	/// </summary>
	[SerializeField]
	public GameObject m_changeEffectObject;

	/// <summary>
	/// Parent under which the change effect is spawned. Its children's depths decide the particle
	/// depth.
	/// </summary>
	[SerializeField]
	public GameObject m_changeEffectPos;

	/// <summary>
	/// One entry per chosen material, each with count 1. The same ID may appear several times when
	/// a stack is picked more than once.
	/// </summary>
	private readonly List<StackInventoryItem> m_selectedMaterialItems = new List<StackInventoryItem>();

	/// <summary>
	/// Created lazily and kept for the dialog's lifetime. Later calls only feed it new data.
	/// </summary>
	private ForgeMenuBar m_forgeMenuBar;

	/// <summary>
	/// The live change effect instance. It is destroyed before a new one spawns, and when SetData
	/// switches to upgrade mode.
	/// </summary>
	private GameObject m_changeEffect;

	/// <summary>
	/// The base item being upgraded or changed. It is replaced after a change, and in sealstone
	/// mode whenever another stone is clicked or the list lacks the current one.
	/// </summary>
	private StackInventoryItem m_selectedItem;

	/// <summary>
	/// Rune upgrades cost honor. Every other case costs gold. In sealstone mode SetTotalPrice
	/// overwrites this with result count times UpgradeGold.
	/// </summary>
	private int m_price;

	/// <summary>
	/// Shared by the upgrade and change previews. Only its parent and scale change between modes.
	/// </summary>
	private InventoryRenderer m_itemRenderer;

	private InventoryRenderer m_newItemRenderer;

	/// <summary>
	/// Formula table value in upgrade mode, 1 in change mode. The change button needs exactly this
	/// many selections.
	/// </summary>
	private int m_maxMaterialCount;

	/// <summary>
	/// Filled by the upgrade confirm handlers and read later by OnFinishedEffect to show the reward
	/// dialog.
	/// </summary>
	private GachaResult m_upgradeGachaResult;

	private bool m_isUpgrade;

	/// <summary>
	/// Public entry point. OnChangeConfirm also calls it again with the resulting item. m_isUpgrade
	/// and m_selectedItem are assigned before CreateForgeMenuBar, SetLabels and SetPrice because
	/// all three read them.
	/// </summary>
	public void SetData(bool isUpgrade, StackInventoryItem stackItem)
	{
		// Leaving change mode removes any change effect still on screen.
		if (isUpgrade && m_changeEffect != null)
		{
			Destroy(m_changeEffect);
		}

		m_isUpgrade = isUpgrade;

		m_selectedItem = stackItem;

		// If the formula value is 5, five material slots must be filled before the upgrade button
		// enables.
		m_maxMaterialCount = isUpgrade ? FormulaTable.Get(FormulaDataTitle.Rune_Upgrade_Material_Item_Count).Value : 1;

		m_upgradeContainer.SetActive(isUpgrade);
		m_changeContainer.SetActive(!isUpgrade);
		m_upgradeSlotContainer.SetActive(isUpgrade);

		StackItemType type = stackItem.Info.StackItemType;

		CreateForgeMenuBar(type);

		SetLabels(type);

		SetPrice(type);

		// The slider, +/- and max controls only belong to sealstone upgrades, so change mode hides
		// them.
		if (!m_isUpgrade)
		{
			m_upgradeCountScrollContainer.SetActive(false);
			m_upgradeMaxButton.gameObject.SetActive(false);
		}
		// 신규상점 루팅상자 분기
		else if (isUpgrade && stackItem.Info.StackItemCategory == StackItemCategory.SealStone)
		{
			// Sealstone upgrades build their list, preview and counts here and return early, never
			// reaching OnRefresh.
			InitUpgradeSealStone(m_selectedItem, m_isUpgrade);
		    return;
		}
		// Rune and special-rune upgrades, and every change, go through the slot-based refresh.
		OnRefresh(m_selectedItem);
	}

	/// <summary>
	/// Clears the selection and the slots, redraws the preview for the current mode, then rebuilds
	/// the inventory list. With the selection empty, the change button ends disabled unless the
	/// material limit is 0.
	/// </summary>
	private void OnRefresh(StackInventoryItem stackItem)
	{
		m_selectedMaterialItems.Clear();
		m_selectedItem = stackItem;
		ResetMaterialEquipSlot();
		if (m_isUpgrade)
		{
            // Sealstone previews are drawn by SetUpgradeSealStoneData instead, so this step is
            // skipped for them.
            if (m_selectedItem.Info.StackItemCategory != StackItemCategory.SealStone)
            {
                SetUpgradeData();
            }
		}
		else
		{
			SetChangeData();
		}

		FillInventoryData();
		SetActiveChangeButton();
	}

	/// <summary>
	/// Reads m_isUpgrade, so it must run after that field is set. SpecialRune ignores the mode and
	/// always shows the upgrade title and five-rune tip.
	/// </summary>
	private void SetLabels(StackItemType type)
	{
		m_changeOptionTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.StackItemChangeOption);
		m_shopminiButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.BuyRune);
		m_materialTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MaterialRune);
		m_materialInfoTipLabel2.text = m_isUpgrade
										? UIStringDatas.GetStringData(UIStringDatas.StringData.BuyTipForRuneUpgrade)
										: UIStringDatas.GetStringData(UIStringDatas.StringData.BuyTipForRuneChange);
		m_changeButtonLabel.text = m_isUpgrade
									? UIStringDatas.GetStringData(UIStringDatas.StringData.RuneUpgrade)
									: UIStringDatas.GetStringData(UIStringDatas.StringData.RuneCompose);

		switch (type)
		{
			case StackItemType.Rune:
				m_titleLabel.text = m_isUpgrade
									? UIStringDatas.GetStringData(UIStringDatas.StringData.RuneUpgradeTitle)
									: UIStringDatas.GetStringData(UIStringDatas.StringData.RuneChangeTitle);
				m_materialInfoTipLabel1.text = m_isUpgrade
												? UIStringDatas.GetStringData(UIStringDatas.StringData.NeedSameGradeRuneFive)
												: UIStringDatas.GetStringData(UIStringDatas.StringData.NeedSameGradeRune);
				break;

			case StackItemType.SpecialRune:
				m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SpecialRuneUpgradeTitle);
				m_materialInfoTipLabel1.text =
					UIStringDatas.GetStringData(UIStringDatas.StringData.NeedSameSpecialRuneFiveForUpgrade);
				break;

			// Every type other than Rune and SpecialRune lands here. The buy tip panel and shop
			// button are hidden, and sealstone titles and tips are used.
			default:
				m_materialInfoTipLabel2.transform.parent.gameObject.SetActive(false);
				m_shopminiButton.gameObject.SetActive(false);
				m_titleLabel.text = m_isUpgrade
									? UIStringDatas.GetStringData(UIStringDatas.StringData.SealStoneUpgradeTitle)
									: UIStringDatas.GetStringData(UIStringDatas.StringData.SealStoneChangeTitle);
				m_materialInfoTipLabel1.text = m_isUpgrade
												? UIStringDatas.GetStringData(UIStringDatas.StringData.SealStoneUpgradeTip)
												: UIStringDatas.GetStringData(UIStringDatas.StringData.NeedSameGradeRune);
				break;
		}
	}

	/// <summary>
	/// Rune costs pass through the event-adjusted cost for the matching server event. SpecialRune
	/// uses the raw table value, and other types use UpgradeGold or ItemChangeGold by mode.
	/// </summary>
	private void SetPrice(StackItemType type)
	{
		switch (type)
		{
			case StackItemType.Rune:
			case StackItemType.SpecialRune:
				if (m_isUpgrade)
				{
					m_changeButtonIconSprite.spriteName = "HonorIcon";
					m_price = (m_selectedItem.Info.StackItemType == StackItemType.Rune)
								? UIUnitConverter.GetCostWithCheckEvent(ServerEventType.Rune_Upgrade, m_selectedItem.Info.UpgradeHonorPoint)
								: m_selectedItem.Info.UpgradeHonorPoint;
				}
				else
				{
					m_changeButtonIconSprite.spriteName = "GoldIcon";
					m_price = (m_selectedItem.Info.StackItemType == StackItemType.Rune)
								? UIUnitConverter.GetCostWithCheckEvent(ServerEventType.Rune_Change, m_selectedItem.Info.ItemChangeGold)
								: m_selectedItem.Info.ItemChangeGold;
				}

				break;

			default:
				m_changeButtonIconSprite.spriteName = "GoldIcon";
				m_price = m_isUpgrade ? m_selectedItem.Info.UpgradeGold : m_selectedItem.Info.ItemChangeGold;
				break;
		}

		// The format adds thousands separators and keeps at least one digit. 12500 shows as
		// "12,500" and 0 as "0".
		m_changeButtonPriceLabel.text = m_price.ToString("##,##0");
	}

	/// <summary>
	/// When an item is passed in, it becomes m_selectedItem first, so the menu bar is fed the new
	/// selection. The sealstone click path relies on this.
	/// </summary>
	private void CreateForgeMenuBar(StackItemType type, StackInventoryItem slectItem = null)
	{
		if (slectItem != null)
		{
			m_selectedItem = slectItem;
		}

		if (m_forgeMenuBar == null)
		{
			m_forgeMenuBar = Instantiate(m_forgeMenubarPrefab);
			m_forgeMenuBar.transform.parent = transform;
			m_forgeMenuBar.transform.localPosition = Vector3.zero;
			m_forgeMenuBar.transform.localScale = Vector3.one;
		}

		ForgeMenuDialogType dialogType;

		switch (type)
		{
			// SpecialRune always gets the RuneCompose menu. Every other type, Rune included, gets
			// the sealstone upgrade or change menu, chosen by mode.
			case StackItemType.SpecialRune:
				{
					m_forgeMenuBar.SetData(ForgeMenuDialogType.RuneCompose, m_selectedItem, this);
				}
				break;

			default:
				{
					dialogType = m_isUpgrade ? ForgeMenuDialogType.SealStoneUpgrade : ForgeMenuDialogType.SealStoneChange;
					m_forgeMenuBar.SetData(dialogType, m_selectedItem, this);
				}
				break;
		}
	}

	/// <summary>
	/// Empties only the slots of the current mode: all upgrade slots, or the single change slot.
	/// </summary>
	private void ResetMaterialEquipSlot()
	{
		if (m_isUpgrade)
		{
			for (int i = 0; i < m_upgradeMaterialgs.Length; i++)
			{
				m_upgradeMaterialgs[i].SetEmptySlot();
			}
		}
		else
		{
			m_changeMaterial.SetEmptySlot();
		}
	}

	/// <summary>
	/// Destroys the existing list renderers before building new ones, so entries are not
	/// duplicated. It is also passed to the shop mini dialog as a callback.
	/// </summary>
	private void FillInventoryData()
	{
		DestroyRenderer();

		List<StackInventoryItem> items = new List<StackInventoryItem>();

		items.AddRange(StackItemTypeToStackItemType(m_selectedItem.Info.StackItemType, m_selectedItem.Info.Grade));

		setInventoryData(items.ToArray());
        OnScrollViewpositionReset();
	}

	/// <summary>
	/// Builds the list of items that can be picked as material. The selected item's own stack is
	/// shown one short, because one copy is the base item. A rune with count 3 is listed with 2,
	/// and one with count 1 is left out.
	/// </summary>
	private StackInventoryItem[] StackItemTypeToStackItemType(StackItemType data, GradeType grade)
	{
		var inventory = Engine.Instance.InventoryManager;

        // 신규상점 루팅상자 중복 문제 해결
        StackInventoryItem[] items = null;
        // Sealstone upgrades list every non-SS sealstone with its full count, sorted by grade. The
        // selected stone is moved to the front.
        if (m_isUpgrade && m_selectedItem.Info.StackItemCategory == StackItemCategory.SealStone)
        {
            items = inventory.ExtractStackItems(StackItemCategory.SealStone, false).ToArray();
            List<StackInventoryItem> tmpItem = new List<StackInventoryItem>();
            for (int i = 0; i < items.Length; i++)
            {
                if (m_isUpgrade && items[i].Info.StackItemCategory == StackItemCategory.SealStone && items[i].Info.Grade != GradeType.SS)
                {
                    // New StackInventoryItem objects are built with the same ID, count and
                    // remaining time instead of adding the inventory's own entries.
                    var s = new StackInventoryItem(items[i].StackItemTableID, items[i].Count, items[i].RemainSec);
                    tmpItem.Add(s);
                }
            }
            if (tmpItem.Count > 1)
            {
                tmpItem.Sort(new StackInventoryItemCompare());
            }
            bool isFirst = true;
            for (int i = 0; i < tmpItem.Count; i++)
            {
                // Removing at i and inserting at 0 shifts the earlier entries right by one. Index
                // i then holds an entry already checked, so the loop can continue without skipping
                // any.
                if (m_isUpgrade && tmpItem[i].StackItemTableID == m_selectedItem.StackItemTableID)
                {
                    var s = new StackInventoryItem(tmpItem[i].StackItemTableID, tmpItem[i].Count, tmpItem[i].RemainSec);
                    tmpItem.Remove(tmpItem[i]);
                    tmpItem.Insert(0, s);
                    isFirst = false;
                }
            }
            // When the selected stone is not in the list, such as an SS stone or a used-up stack,
            // the first listed stone becomes the selection as a side effect.
            if (isFirst && tmpItem.Count > 0)
            {
                m_selectedItem = tmpItem[0];
            }
            return tmpItem.ToArray();
        }
        
        // Sealstone changes take every sealstone. The grade filter below then keeps only those of
        // the selected grade.
        if (!m_isUpgrade && m_selectedItem.Info.StackItemCategory == StackItemCategory.SealStone)
        {
            items = inventory.ExtractStackItems(StackItemCategory.SealStone, false).ToArray();
        }
        else
        {
		    items = inventory.ExtractStackItems(data);
        }

		List<StackInventoryItem> result = new List<StackInventoryItem>();

		for (int i = 0; i < items.Length; i++)
		{
			// Upgrades and changes both offer only materials of the selected item's grade.
			if (items[i].Info.Grade != grade)
			{
				continue;
			}
            
            if (m_isUpgrade)
            {   // 강화
                int count = items[i].Count;
                // Special runes, S-grade items and sealstones may only use copies of the selected
                // item itself. Other stacks are skipped.
                if (data == StackItemType.SpecialRune || grade == GradeType.S // 스페셜룬은 5개 필요. 올스타 룬은 6개 필요
                    || m_selectedItem.Info.StackItemCategory == StackItemCategory.SealStone) // 봉인석 강화
                {   // 봉인석, 스페셜 룬, 올스타 룬
                    if (m_selectedItem.StackItemTableID != items[i].StackItemTableID)   // 바라보는 것이 다른 룬이면
                    {
                        continue;
                    }
                    count--;    // 바라보는 룬의 카운트를 하나 빼준다
                    // A stack of exactly one is the base item alone, so nothing is left to offer.
                    if (count == 0)
                    {
                        continue;
                    }
                    var c = new StackInventoryItem(items[i].StackItemTableID, count, items[i].RemainSec);
                    result.Add(c);
                }
                else
                {   // 일반, 레어, 유니크 룬
                    // Other grades may mix stacks. Only the selected stack loses one copy, so with
                    // the selected count at 1 only the other same-grade stacks remain.
                    if (m_selectedItem.StackItemTableID == items[i].StackItemTableID)
                    {
                        count--;    // 바라보는 룬의 카운트를 하나 빼준다
                    }
                    if (count == 0)
                    {
                        continue;
                    }
                    var c = new StackInventoryItem(items[i].StackItemTableID, count, items[i].RemainSec);
                    result.Add(c);
                }
            }
			else // exchange
			{   // 변환
                // In change mode the selected stack is offered one short. Every other same-grade
                // stack is added exactly as the inventory returned it.
                if (m_selectedItem.StackItemTableID == items[i].StackItemTableID)
				{
					int count = items[i].Count - 1;
					if (count == 0)
					{
						continue;
					}

					var countItem = new StackInventoryItem(items[i].StackItemTableID, count, items[i].RemainSec);
					result.Add(countItem);
				}
				else
				{
					result.Add(items[i]);
				}
			}
		}

		return result.ToArray();
	}

	/// <summary>
	/// An empty array returns before any renderer is created and before sorting. Sealstone entries
	/// are also recorded in m_ItemList so RemoveUpgradeSealStoneRenderer can remove them later.
	/// </summary>
	public override void setInventoryData(StackInventoryItem[] _arguments)
	{
		if (_arguments.Length == 0)
		{
			return;
		}

		for (int i = 0; i < _arguments.Length; i++)
		{
			MaterialItemRenderer renderer = RendererInstantiate(i);

            if (m_isUpgrade)
            {   // 진화
                if (m_selectedItem.Info.StackItemCategory == StackItemCategory.SealStone)
                {   // 봉인석
                    renderer.setData(_arguments[i], InventoryClick, true, false, null);
                    renderer.isDisableWhenCountZero = false;
                    m_ItemList.Add(_arguments[i]);
                }
                else
                {
				    // Rune upgrades hook the renderer's remove event to RemoveStackItem, so
				    // unpicking from the list returns the material.
				    renderer.setData(_arguments[i], InventoryClick, true, false, null);
				    renderer.RemoveMaterialEvent = RemoveStackItem;
				    renderer.isHasStartCount = true;
                }
            }
            else
            {   // 변환
                // In change mode the remove callback goes through setData, and the renderer stays
                // active at count zero.
                renderer.setData(_arguments[i], InventoryClick, true, false, RemoveStackItem);
				renderer.isDisableWhenCountZero = false;
            }
		}

        // Sealstone lists use their own sort. Every other list uses the base sort.
        if (m_isUpgrade && m_selectedItem.Info.StackItemCategory == StackItemCategory.SealStone)
        {
            OnSealStoneSortRenderer();
        }
        else
        {
            OnSortRenderer();
        }
	}

    /// <summary>
    /// Renames each renderer from startIndex onward and sets any identifier to
    /// m_rendererIdentifierStartNumber plus its index.
    /// </summary>
    protected override void Renaming(int startIndex)
    {
        for (int i = startIndex; i < materialRendererList.Count; i++)
        {
            materialRendererList[i].name = GetRendererName(i);

            if (materialRendererList[i].m_identifier != null)
            {
                materialRendererList[i].m_identifier.m_identifier = m_rendererIdentifierStartNumber + i;
            }
        }
    }

    /// <summary>
    /// Handles a click on a list renderer. Sealstone upgrades go to their own handler. Otherwise,
    /// when the selection is full, upgrades ignore the click. Change mode first fires the click
    /// event of the previously chosen renderer, then records the new pick.
    /// </summary>
    protected void InventoryClick(StackItemTableID _value)
    {
        // 신규상점 루팅상자 분기
        if (m_isUpgrade && m_selectedItem.Info.StackItemCategory == StackItemCategory.SealStone)
        {
            InventoryUpgradeSealStoneClick(_value);
            return;
        }

        if (m_selectedMaterialItems.Count >= m_maxMaterialCount)
		{
			if (m_isUpgrade)
			{
				return;
			}

			for (int i = 0; i < materialRendererList.Count; i++)
			{
				if (materialRendererList[i].m_stackTableID == _selectedStackItemID)
				{
					materialRendererList[i].OnClickEvent();
					break;
				}
			}
		}

        // Remembers the last clicked ID so that the next full-slot click in change mode can find
        // this renderer.
        _selectedStackItemID = _value;

        MaterialItemRenderer viewRenderer = null;
		for (int i = 0; i < materialRendererList.Count; i++)
		{
			if (materialRendererList[i].m_stackTableID == _value)
			{
				viewRenderer = materialRendererList[i];
				// A renderer whose displayed count reached zero cannot supply another copy, so the
				// click is dropped.
				if (viewRenderer.GetStackItemCount == 0)
				{
					return;
				}
				break;
			}
		}

		if (viewRenderer != null)
		{
            if (m_isUpgrade)
            {
                viewRenderer.SetSelected(true, true);
            }
		}

        AddMaterialEquipSlot(_value);
	}

	/// <summary>
	/// Takes one copy from the list renderer's count, adds a count-1 entry to the selection, then
	/// refreshes the button and slots. Picking the same rune twice adds two entries and lowers its
	/// shown count by two.
	/// </summary>
	private void AddMaterialEquipSlot(StackItemTableID value)
	{
        // 신규상점 루팅상자 문제
        MaterialItemRenderer selectRenderer = FindInventoryMaterialItemRenderer(value);

        if (selectRenderer != null)
        {
            if (m_isUpgrade)
            {   // 강화 (1개씩 차감)
                selectRenderer.DecreaseCount();
            }
            else
            {   // 변환 (baseCount 차감)
                selectRenderer.DecreaseBaseCount();
            }
		}

        StackInventoryItem item = new StackInventoryItem(value, 1, 0);
		m_selectedMaterialItems.Add(item);
		SetActiveChangeButton();
		SetSelectedMaterialSlot();
	}

	/// <summary>
	/// Looks up the inventory item for the ID. The overload below only uses its StackItemTableID.
	/// </summary>
	private void RemoveStackItem(StackItemTableID stackItemTableId)
	{
		StackInventoryItem item = Engine.Instance.InventoryManager.GetStackInventoryItem(stackItemTableId);
		RemoveStackItem(item);
	}

	/// <summary>
	/// Searches from the end, so the latest matching pick is the one removed. With a selection of
	/// [A, B, A], removing A leaves [A, B]. An ID that was never picked changes nothing.
	/// </summary>
	private void RemoveStackItem(StackInventoryItem value)
	{
		int lastIndex = m_selectedMaterialItems.Count - 1;
		int index = -1;
		for (int i = lastIndex; i >= 0; i--)
		{
			if (m_selectedMaterialItems[i].StackItemTableID == value.StackItemTableID)
			{
				index = i;
				break;
			}
		}

		if (index == -1)
		{
			return;
		}

		m_selectedMaterialItems.RemoveAt(index);

        // 신규상점 루팅상자 문제
        MaterialItemRenderer selectRenderer = FindInventoryMaterialItemRenderer(value.StackItemTableID);

        // Gives the copy back to the list renderer, mirroring the decrease in
        // AddMaterialEquipSlot.
        if (selectRenderer != null)
        {
            if (m_isUpgrade)
            {   // 강화
                selectRenderer.IncreaseCount();
            }
            else
            {   // 변환
                selectRenderer.IncreaseBaseCount();
            }
		}

		SetActiveChangeButton();
		SetSelectedMaterialSlot();
	}

	/// <summary>
	/// Empties every slot, then refills them in selection order. Removing a middle pick therefore
	/// shifts the later ones down a slot instead of leaving a gap.
	/// </summary>
	private void SetSelectedMaterialSlot()
	{
		ResetMaterialEquipSlot();
		if (m_isUpgrade)
		{
			for (int i = 0; i < m_selectedMaterialItems.Count; i++)
			{
				SetSelectedMaterialSlot(m_upgradeMaterialgs[i], m_selectedMaterialItems[i]);
			}
		}
		else
		{
			if (m_selectedMaterialItems.Count > 0)
			{
				SetSelectedMaterialSlot(m_changeMaterial, m_selectedMaterialItems[0]);
			}
		}
	}

	/// <summary>
	/// The slot's renderer is created on first use only. Its remove action is RemoveStackItem, so
	/// tapping a filled slot returns that material.
	/// </summary>
	private void SetSelectedMaterialSlot(MaterialGameObject slot, StackInventoryItem item)
	{
		if (!slot.IsInstantiateRenderer)
		{
			slot.InstantiateRenderer(InstantiateMaterialEquipRenderer(), m_equipRendererScale);
		}

		slot.SetSlotData(item, RemoveStackItem);
	}

	private InventoryEquipSlot InstantiateMaterialEquipRenderer()
	{
		InventoryEquipSlot equipSlotRenderer = Instantiate(m_equipSlotPrefeb) as InventoryEquipSlot;
		return equipSlotRenderer;
	}

	/// <summary>
	/// Requires an exact match with the limit. With a limit of 5, four picks leave the button
	/// disabled.
	/// </summary>
	private void SetActiveChangeButton()
	{
		m_changeButton.isEnabled = m_selectedMaterialItems.Count == m_maxMaterialCount;
	}

	/// <summary>
	/// Shows the selected item and the item named by its UpgradeStackItemTableID side by side, each
	/// with its unique option text, or "-" when it has none.
	/// </summary>
	private void SetUpgradeData()
	{
		StackInventoryItem currentItem = new StackInventoryItem(m_selectedItem.StackItemTableID, 1, m_selectedItem.RemainSec);

		if (m_itemRenderer == null)
		{
			m_itemRenderer = Instantiate(m_itemRendererPrefeb) as InventoryRenderer;
		}

		m_itemRenderer.transform.parent = m_upgradeCurrentItemRendererPos;
		m_itemRenderer.transform.localScale = new Vector3(m_upgradeItemRendererScale, m_upgradeItemRendererScale, 1.0f);
		m_itemRenderer.transform.localPosition = Vector3.one;

		StackInventoryItem newItem = new StackInventoryItem(new StackItemTableID(currentItem.Info.UpgradeStackItemTableID), 1, currentItem.RemainSec);

		if (m_newItemRenderer == null)
		{
			m_newItemRenderer = Instantiate(m_itemRendererPrefeb) as InventoryRenderer;
		}

		m_newItemRenderer.transform.parent = m_upgradeNewItemRendererPos;
		m_newItemRenderer.transform.localScale = new Vector3(m_upgradeItemRendererScale, m_upgradeItemRendererScale, 1.0f);
		m_newItemRenderer.transform.localPosition = Vector3.one;

		if (currentItem.Info.UniqueOptionID != OptionTableID.Invalid)
		{
			OptionTableInfo info = currentItem.Info.UniqueOption;
			m_upgradeCurrentOptionDescLabel.text = Util.TrimAll(info.GetDescAppendValue(true));
		}
		else
		{
			m_upgradeCurrentOptionDescLabel.text = "-";
		}

		if (newItem.Info.UniqueOptionID != OptionTableID.Invalid)
		{
			OptionTableInfo info = newItem.Info.UniqueOption;
			m_upgradeNextOptionDescLabel.text = Util.TrimAll(info.GetDescAppendValue(true));
		}
		else
		{
			m_upgradeNextOptionDescLabel.text = "-";
		}

		m_itemRenderer.setData(currentItem, null, false);
		m_newItemRenderer.setData(newItem, null, false);
	}

	/// <summary>
	/// Sets each effect icon to the matching selected material's icon and registers
	/// OnFinishedEffect. It runs before the request so the effect is ready when the reply arrives.
	/// </summary>
	private void SetUpgradeSuccessEffectIcon()
	{
		for (int i = 0; i < m_successEffectIcons.Length; i++)
		{
			m_successEffectIcons[i].SetTextureName(m_selectedMaterialItems[i].Info.IconID);
		}

		m_upgradeSuccessEffect.onFinishedEvent = OnFinishedEffect;
	}

	/// <summary>
	/// Runs when the success animation ends. It opens the reward dialog with m_upgradeGachaResult.
	/// Sealstone upgrades then rebuild and stay open for further crafting, while rune upgrades
	/// close the dialog.
	/// </summary>
	private void OnFinishedEffect(GameObject obj)
	{
		Engine.Instance.UIContainer.CreateItemRewardCompleteDialog(GetItemCause.RuneUpgrade, m_upgradeGachaResult, null);

        // 신규상점 루팅상자 분기
        if (m_isUpgrade && m_selectedItem.Info.StackItemCategory == StackItemCategory.SealStone)
        {
            OnUpgradeSealStoneRefresh();
        }
        else
        {
		    FadeOutEffect();
        }
	}

	/// <summary>
	/// Maps each selected material to its table ID, keeping order and repeats.
	/// </summary>
	private StackItemTableID[] StackItemToStackItemTableID(StackInventoryItem[] data)
	{
		List<StackItemTableID> result = new List<StackItemTableID>();

		for (int i = 0; i < data.Length; i++)
		{
			result.Add(data[i].StackItemTableID);
		}

		return result.ToArray();
	}

	/// <summary>
	/// Change-mode preview: the selected item's icon, its name, and its unique option text, or "-"
	/// when it has none.
	/// </summary>
	private void SetChangeData()
	{
		StackInventoryItem currentItem = new StackInventoryItem(m_selectedItem.StackItemTableID, 1, m_selectedItem.RemainSec);
		if (m_itemRenderer == null)
		{
			m_itemRenderer = Instantiate(m_itemRendererPrefeb) as InventoryRenderer;
		}

		m_itemRenderer.transform.parent = m_changeItemRendererPos;
		m_itemRenderer.transform.localScale = new Vector3(m_changeItemRendererScale, m_changeItemRendererScale, 1.0f);
		m_itemRenderer.transform.localPosition = Vector3.one;

		if (currentItem.Info.UniqueOptionID != OptionTableID.Invalid)
		{
			OptionTableInfo info = currentItem.Info.UniqueOption;
			m_changeOptionDescLabel.text = Util.TrimAll(info.GetDesc());
		}
		else
		{
			m_changeOptionDescLabel.text = "-";
		}

		m_itemRenderer.setData(currentItem, null, false);

		m_changeItemNameLabel.text = currentItem.Info.Name;
	}

	/// <summary>
	/// The sealstone upgrade skips the material-count and goods checks, because SetTotalPrice
	/// already disables the button when gold or stock is short. The button is disabled before every
	/// request so a second press cannot send a duplicate.
	/// </summary>
	public void OnButtonClick(GameObject _target)
    {
        if (_target == m_changeButton.gameObject)
        {
            // 신규상점 루팅상자 분기
            if (m_isUpgrade && m_selectedItem.Info.StackItemCategory == StackItemCategory.SealStone)
            {
                m_changeButton.isEnabled = false;
                OnRequestUpgradeSealStonePacket();
                return;
            }

            if (m_selectedMaterialItems.Count == 0)
			{
				return;
			}

			if (!IsEnoughGoods())
			{
				return;
			}

			m_changeButton.isEnabled = false;

			if (m_isUpgrade)
			{
				OnRequestUpgradePacket();
			}
			else
			{
				OnRequestChangePacket();
			}
		}
		else if (_target == m_exitButton.gameObject)
		{
			FadeOutEffect();
		}
		else if (_target == m_shopminiButton.gameObject)
		{
			OnCreateShopMiniDialog();
		}
		else if (_target == m_helpButton.gameObject)
		{
			OnCreateHelpDialog();
		}
	}

	/// <summary>
	/// FillInventoryData is passed as the callback, so the material list can be rebuilt from the
	/// shop dialog.
	/// </summary>
	private void OnCreateShopMiniDialog()
	{
		Engine.Instance.UIContainer.CreateShopMiniDialog(LinkShopInfo.ShopLinkType.Rune, UIStringDatas.GetStringData(UIStringDatas.StringData.BuyRune), FillInventoryData);
	}

	/// <summary>
	/// Sealstones select their own help type whatever their item type. The sub-page is chosen by
	/// item type, and types other than Rune and SpecialRune share one page.
	/// </summary>
	private void OnCreateHelpDialog()
	{
        // 신규상점 루팅상자 분기
        HelpType helpType = m_selectedItem.Info.StackItemCategory == StackItemCategory.SealStone ? HelpType.Pecial_Loot_Info : HelpType.Exp_Booster;

        SubHelpType subHelpType;
		switch (m_selectedItem.Info.StackItemType)
		{
			case StackItemType.Rune:
				subHelpType = SubHelpType.Help_Equip_5;
				break;

			case StackItemType.SpecialRune:
				subHelpType = SubHelpType.Help_Equip_6;
				break;

			default:
				subHelpType = SubHelpType.Help_SealedBook_2;
				break;
		}

        Engine.Instance.UIContainer.CreateHelpDialog(helpType, subHelpType, null, true);
	}

	/// <summary>
	/// Sends the base item, the table ID of every chosen material (repeats included), and a product
	/// count of 1.
	/// </summary>
	private void OnRequestUpgradePacket()
	{
		SetUpgradeSuccessEffectIcon();

		RuneUpgradeRequestPacket data = new RuneUpgradeRequestPacket();
		data.StackItemTableID = m_selectedItem.StackItemTableID;
		data.MaterialStackItemTableIDs = StackItemToStackItemTableID(m_selectedMaterialItems.ToArray());
		data.ProductCount = 1;

		PacketBoomerangForGameServer<RuneUpgradeRequestPacket, RuneUpgradeConfirmPacket> boomerang =
			new PacketBoomerangForGameServer<RuneUpgradeRequestPacket, RuneUpgradeConfirmPacket>(data);

		StartCoroutine(boomerang.Go(this, OnUpgradeConfirm));
	}

	/// <summary>
	/// Applies the upgrade locally after a successful reply. Each material ID in the reply loses
	/// one copy. A repeated ID is fetched again each time, so [A, A] on a stack of 5 leaves 3. The
	/// base item also loses one, and the result stack takes the count the server sent.
	/// </summary>
	private void OnUpgradeConfirm(RuneUpgradeConfirmPacket packet)
	{
		if (packet.IsSuccess)
		{
			InventoryManager inventory = Engine.Instance.InventoryManager;

			for (int i = 0; i < packet.MaterialStackItemTableIDs.Length; i++)
			{
				StackInventoryItem item = inventory.GetStackInventoryItem(packet.MaterialStackItemTableIDs[i]);
				// The compound assignment lowers the inventory item's own Count and stores the new
				// value for the refresh call.
				int count = item.Count -= 1;
				inventory.RefreshStackItem(packet.MaterialStackItemTableIDs[i], count, item.RemainSec, false);
			}

			inventory.RefreshStackItem(m_selectedItem.StackItemTableID, m_selectedItem.Count - 1, m_selectedItem.RemainSec, false);

			// A result item not yet owned has no remaining time to keep, so 0 is used.
			int remainSec = 0;
			if (inventory.GetStackInventoryItem(packet.NewUpgradeStackItemTableID) != null)
			{
				remainSec = inventory.GetStackInventoryItem(packet.NewUpgradeStackItemTableID).RemainSec;
			}

			inventory.RefreshStackItem(packet.NewUpgradeStackItemTableID, packet.NewUpgradeStackItemCount, remainSec, false);

			m_upgradeGachaResult = default(GachaResult);
			m_upgradeGachaResult.GachaType = GachaType.Stack_Item;
			m_upgradeGachaResult.Value = packet.NewUpgradeStackItemTableID.RawValue;
			m_upgradeGachaResult.StackCount = 1;

			// Honor and gold are overwritten only when the reply carries a non-negative value.
			if (packet.HonorPoint >= 0)
			{
				Engine.Instance.InventoryManager.CurrentHonor = packet.HonorPoint;
			}

			if (packet.Gold.RawValue >= 0)
			{
				Engine.Instance.InventoryManager.CurrentGold = packet.Gold;
			}

			ResetMaterialEquipSlot();

			AudioController.Play("UI_Effect_evolution");

			// Activating the effect starts the animation. Its end triggers OnFinishedEffect, which
			// shows the reward and closes the dialog.
			m_upgradeSuccessEffect.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// A change needs the base item and the single chosen material. The server replies with the
	/// resulting item.
	/// </summary>
	private void OnRequestChangePacket()
	{
		RuneChangeRequestPacket data = new RuneChangeRequestPacket();
		data.StackItemTableID = m_selectedItem.StackItemTableID;
		data.TargetStackItemTableID = m_selectedMaterialItems[0].StackItemTableID;

		PacketBoomerangForGameServer<RuneChangeRequestPacket, RuneChangeConfirmPacket> boomerang =
			new PacketBoomerangForGameServer<RuneChangeRequestPacket, RuneChangeConfirmPacket>(data);

		StartCoroutine(boomerang.Go(this, OnChangeConfirm, isDisplayModal: true));
	}

	/// <summary>
	/// After success, the target and base stacks each lose one copy and the result stack takes the
	/// server's count. Gold is always overwritten here. The dialog then reloads with the resulting
	/// item as its new base.
	/// </summary>
	private void OnChangeConfirm(RuneChangeConfirmPacket packet)
	{
		if (packet.IsSuccess)
		{
			InventoryManager inventory = Engine.Instance.InventoryManager;
			inventory.RefreshStackItem(packet.TargetStackItemTableID, inventory.GetStackInventoryItem(packet.TargetStackItemTableID).Count - 1, inventory.GetStackInventoryItem(packet.TargetStackItemTableID).RemainSec, false);
			inventory.RefreshStackItem(packet.StackItemTableID, inventory.GetStackInventoryItem(packet.StackItemTableID).Count - 1, inventory.GetStackInventoryItem(packet.StackItemTableID).RemainSec, false);
			int remainSec = 0;
			if (inventory.GetStackInventoryItem(packet.ChangeStackItemTableID) != null)
			{
				remainSec = inventory.GetStackInventoryItem(packet.ChangeStackItemTableID).RemainSec;
			}

			inventory.RefreshStackItem(packet.ChangeStackItemTableID, packet.ChangeStackItemCount, remainSec, false);
			inventory.CurrentGold = packet.Gold;

			GachaResult m_changeGachaResult;
			m_changeGachaResult = default(GachaResult);
			m_changeGachaResult.GachaType = GachaType.Stack_Item;
			m_changeGachaResult.Value = packet.ChangeStackItemTableID.RawValue;
			m_changeGachaResult.StackCount = 1;

			StackInventoryItem item = Engine.Instance.InventoryManager.GetStackInventoryItem(packet.ChangeStackItemTableID);

			InstantiateEffect();
			OnRefresh(item);
			SetData(false, item);
		}

		// A failed reply keeps the selection, so the button re-enables when the slot is still
		// filled. After success OnRefresh has cleared the selection, so it stays disabled until a
		// new pick.
		m_changeButton.isEnabled = m_selectedMaterialItems.Count >= m_maxMaterialCount;
	}

	/// <summary>
	/// The sound plays even without an effect prefab. The old effect is destroyed at once, and the
	/// new one takes the next NGUI depth under its parent so it draws above the existing widgets
	/// there.
	/// </summary>
	private void InstantiateEffect()
	{
		AudioController.Play("UI_Effect_conversion");

		if (m_changeEffectObject == null)
		{
			return;
		}

		if (m_changeEffect != null)
		{
			DestroyImmediate(m_changeEffect);
		}

		m_changeEffect = NGUITools.AddChild(m_changeEffectPos, m_changeEffectObject);
		m_changeEffect.GetComponent<UIParticleSystem>().depth = NGUITools.CalculateNextDepth(m_changeEffectPos);
	}

	/// <summary>
	/// Rune and special-rune upgrades compare m_price with current honor. Changes compare it with
	/// gold. Either shortfall opens a notice and blocks the request.
	/// </summary>
	private bool IsEnoughGoods()
	{
        // 신규상점 루팅상자 분기
        if (m_isUpgrade && m_selectedItem.Info.StackItemCategory != StackItemCategory.SealStone)
        {
            int honor = Engine.Instance.InventoryManager.CurrentHonor;

            if (m_price > honor)
            {
                Engine.Instance.UIContainer.CreateNoticeDialog(
                    0
                    , UIStringDatas.GetStringData(UIStringDatas.StringData.Notice)
                    , UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm)
                    , UIStringDatas.GetStringData(UIStringDatas.StringData.NotEnoughHonorPoint)
                    , null);
                return false;
            }
        }
        else
        {
            long gold = Engine.Instance.InventoryManager.CurrentGold.RawValue;

            if (m_price > gold)
            {
                Engine.Instance.UIContainer.CreateNotEnoughGoodsDialog(0, PurchaseType.Gold, m_price, null, null);
                return false;
            }
        }
		return true;
	}

	/// <summary>
	/// Fades the dialog to transparent over 0.05 seconds. When the tween finishes, it calls Dispose
	/// by name on this object, which destroys the dialog.
	/// </summary>
	private void FadeOutEffect()
	{
		TweenAlpha tTween = TweenAlpha.Begin(gameObject, 0.05f, 0.0f);
		tTween.eventReceiver = this.gameObject;
		tTween.callWhenFinished = "Dispose";
		tTween.method = UITweener.Method.EaseOut;
	}

	private void Dispose()
	{
		GameObject.Destroy(gameObject);
	}

	#region ForgeLinker

    /// <summary>
    /// The ForgeLinker callback takes no action in this dialog.
    /// </summary>
    public void OnForgeMenuClick()
    {
    }

	#endregion ForgeLinker





    // 신규상점 루팅상자


    private void Awake()
    {
        // Fades the dialog in from fully transparent over 0.05 seconds, the reverse of
        // FadeOutEffect.
        TweenAlpha tTween = TweenAlpha.Begin(gameObject, 0.05f, 1f);
        tTween.method = UITweener.Method.EaseIn;
        tTween.from = 0f;
    }

    #region 변수
    /// <summary>
    /// Slider for the number of sealstone results. Its value maps to m_expectedResultCount as a
    /// fraction of m_maxCount.
    /// </summary>
    public UIProgressBar m_uiProgressBar;
    /// <summary>
    /// ResetResultData enables it only when at least one result can be made.
    /// </summary>
    public UIButton m_makingButton;

    /// <summary>
    /// Together with the plus and max buttons, it is handled by OnClickButtons.
    /// </summary>
    public UIButton m_minusButton;
    public UIButton m_plusButton;
    public UIButton m_maxButton;

    public UILabel m_resultCountLabel;
    public UILabel m_makingButtonPriceLabel;
    public UILabel m_makingButtonLabel;
    public UISprite m_makingButtonIconSprite;

    // 진화석 제작할 수 있는 최대 갯수
    [Header("봉인석진화 제작할 수 있는 최대 갯수")]
    public int m_limitedMaxCount = 20;
    // 진화석을 진화시키기 위한 최소 진화석 갯수
    [Header("봉인석진화 제작하는데 필요한 최소 갯수")]
    public int m_necessaryItemCount = 6;

    /// <summary>
    /// The sealstone renderer highlighted last, so the next click can clear its highlight.
    /// </summary>
    private StackItemTableID _selectedPrevStackItemID = StackItemTableID.Invalid;

    // 결과물 갯수
    private int m_expectedResultCount = 1;

    // 재료 1개당 결과물 갯수
    private int m_oneCellCount = 1;

    private int m_selectedProducedID = -1;

    /// <summary>
    /// Upper bound from GetMaxResultCount for the plus button, the max button and the slider.
    /// </summary>
    private int m_maxCount;

    /// <summary>
    /// True when the stock allows more results than m_limitedMaxCount. The cap notice is shown only
    /// then.
    /// </summary>
    private bool m_isOverLimitedMax;
    #endregion 변수

    #region 봉인석 강화
    /// <summary>
    /// Rebuilds the sealstone list, swaps the material slots for the count controls, highlights the
    /// selected stone and resets the result count to 1.
    /// </summary>
    private void InitUpgradeSealStone(StackInventoryItem selectStackItem, bool isUpgrade)
    {
        SetUpgradeSealStone(selectStackItem);

        m_upgradeSlotContainer.SetActive(!isUpgrade);
        m_upgradeCountScrollContainer.SetActive(isUpgrade);
        m_upgradeMaxButton.gameObject.SetActive(isUpgrade);

        _selectedPrevStackItemID = selectStackItem.StackItemTableID;

        InventoryUpgradeSealStoneClick(m_selectedItem.StackItemTableID);
        ResetResultData();
    }

    /// <summary>
    /// Clears any slot selection and rebuilds the list. FillInventoryData may replace
    /// m_selectedItem with the first listed stone.
    /// </summary>
    private void SetUpgradeSealStone(StackInventoryItem stackItem)
    {
        m_selectedMaterialItems.Clear();
        m_selectedItem = stackItem;

        FillInventoryData();
    }


    /// <summary>
    /// Records the items whose renderers were built in sealstone mode, so they can be removed
    /// before the list is rebuilt.
    /// </summary>
    [Header("봉인석 진화")]
    public List<StackInventoryItem> m_ItemList = new List<StackInventoryItem>();
    /// <summary>
    /// Last clicked ID in the slot-based path. Change mode uses it to reach the previous pick.
    /// </summary>
    private StackItemTableID _selectedStackItemID = StackItemTableID.Invalid;

    /// <summary>
    /// Runs after a sealstone reward. It removes the old renderers, and when no upgradable stone is
    /// left it starts closing the dialog. The list is still rebuilt and reselected until the fade
    /// destroys it.
    /// </summary>
    private void OnUpgradeSealStoneRefresh()
    {
        m_expectedResultCount = 1;
        RemoveUpgradeSealStoneRenderer();
        if (!CheakSealStoneList())
        {
            FadeOutEffect();
        }

        SetUpgradeSealStone(m_selectedItem);

        _selectedPrevStackItemID = m_selectedItem.StackItemTableID;

        InventoryUpgradeSealStoneClick(m_selectedItem.StackItemTableID);
        ResetResultData();
    }

    /// <summary>
    /// True only in sealstone upgrade mode, and only when at least one non-SS sealstone remains in
    /// the inventory.
    /// </summary>
    private bool CheakSealStoneList()
    {
        InventoryManager inventory = Engine.Instance.InventoryManager;

        StackInventoryItem[] items = null;
        if (m_isUpgrade && m_selectedItem.Info.StackItemCategory == StackItemCategory.SealStone)
        {
            items = inventory.ExtractStackItems(StackItemCategory.SealStone, false).ToArray();
            List<StackInventoryItem> tmpItem = new List<StackInventoryItem>();
            for (int i = 0; i < items.Length; i++)
            {
                if (m_isUpgrade && items[i].Info.StackItemCategory == StackItemCategory.SealStone && items[i].Info.Grade != GradeType.SS)
                {
                    var s = new StackInventoryItem(items[i].StackItemTableID, items[i].Count, items[i].RemainSec);
                    tmpItem.Add(s);
                }
            }
            if (tmpItem.Count > 0)
            {
                return true;
            }
        }
        return false;
    }

    // 봉인석 강화 렌더러 클릭
    private void InventoryUpgradeSealStoneClick(StackItemTableID _value)
    {
        // With no renderers there is nothing to highlight, and the selection stays as it is.
        if (materialRendererList.Count == 0)
        {
            return;
        }
        InventoryManager inventory = Engine.Instance.InventoryManager;
        int prevIndex = CheakSealStoneIndex(_selectedPrevStackItemID);
        if (prevIndex != -1)
        {
            materialRendererList[prevIndex].SetSelected(false, true);
        }

        int newIndex = CheakSealStoneIndex(_value);
        if (newIndex != -1)
        {
            materialRendererList[newIndex].SetSelected(true, true);
        }
        else
        {
            // An ID missing from the list highlights the first renderer instead.
            materialRendererList[0].SetSelected(true, true);
        }

        StackInventoryItem item = inventory.GetStackInventoryItem(_value);
        // An ID the inventory knows becomes the new selection. Otherwise the current item stays
        // selected and is recorded as the previous pick.
        if (item != null)
        {
            m_selectedItem = inventory.GetStackInventoryItem(_value);
            _selectedPrevStackItemID = _value;
        }
        else
        {
            _selectedPrevStackItemID = m_selectedItem.StackItemTableID;
        }

        // Passing the item also makes it m_selectedItem, so the menu bar follows the clicked
        // stone.
        CreateForgeMenuBar(m_selectedItem.Info.StackItemType, m_selectedItem);

        SetUpgradeSealStoneData();
    }

    /// <summary>
    /// Places the current and result previews and gives both the material count, result count and
    /// owned count. ResetResultData at the end sets the result count back to 1 and redraws them
    /// with those values.
    /// </summary>
    private void SetUpgradeSealStoneData()
    {
        StackInventoryItem currentItem = new StackInventoryItem(m_selectedItem.StackItemTableID, 1, m_selectedItem.RemainSec);
        int sealstoneCount = CheakSealStoneCount(m_selectedItem);
        int resultCount = CheakUpgradeSealStoneCount(m_selectedItem);
        int maxCount = m_selectedItem.Count;

        if (m_itemRenderer == null)
        {
            m_itemRenderer = Instantiate(m_itemRendererPrefeb) as InventoryRenderer;
        }

        m_itemRenderer.transform.parent = m_upgradeCurrentItemRendererPos;
        m_itemRenderer.transform.localScale = new Vector3(m_upgradeItemRendererScale, m_upgradeItemRendererScale, 1.0f);
        m_itemRenderer.transform.localPosition = Vector3.one;

        StackInventoryItem newItem = new StackInventoryItem(new StackItemTableID(currentItem.Info.UpgradeStackItemTableID), 1, currentItem.RemainSec);

        if (m_newItemRenderer == null)
        {
            m_newItemRenderer = Instantiate(m_itemRendererPrefeb) as InventoryRenderer;
        }

        m_newItemRenderer.transform.parent = m_upgradeNewItemRendererPos;
        m_newItemRenderer.transform.localScale = new Vector3(m_upgradeItemRendererScale, m_upgradeItemRendererScale, 1.0f);
        m_newItemRenderer.transform.localPosition = Vector3.one;

        if (m_selectedItem != null)
        {
            m_itemRenderer.setData(m_selectedItem, null, sealstoneCount, resultCount, maxCount, true, false);
            m_newItemRenderer.setData(newItem, null, sealstoneCount, resultCount, maxCount, false, true);
        }
        ResetResultData();
    }

    /// <summary>
    /// Returns the index of the renderer showing this ID, or -1 when none does.
    /// </summary>
    private int CheakSealStoneIndex(StackItemTableID _value)
    {
        int tmp = -1;
        for (int i = 0; i < materialRendererList.Count; i++)
        {
            if (materialRendererList[i].m_stackTableID == _value)
            {
                return tmp = i;
            }
        }
        return tmp;
    }

    // 진화석에 필요한 갯수
    private int CheakSealStoneCount(StackInventoryItem _selectedItem)
    {
        int count = 0;
        if (_selectedItem == null)
        {
            return 0;
        }
        // Below the requirement, the owned count is shown as is. Otherwise the count is results
        // times the requirement: with 6 needed and 3 results, 18 stones.
        if (_selectedItem.Count < m_necessaryItemCount)
        {
            return _selectedItem.Count;
        }
        count = m_expectedResultCount * m_necessaryItemCount;
        return count;
    }

    // 진화시킬 수 있는 갯수
    private int CheakUpgradeSealStoneCount(StackInventoryItem _selectedItem)
    {
        int count = 0;
        if (_selectedItem == null)
        {
            return 0;
        }
        // Returns 0 when fewer stones than the requirement are owned, so the preview shows nothing
        // can be made.
        if (_selectedItem.Count < m_necessaryItemCount)
        {
            return count;
        }
        count = m_expectedResultCount;
        return count;
    }

    /// <summary>
    /// Starts each selection at one result, recomputes the cap, enables making only if at least one
    /// result fits, then redraws the labels and slider.
    /// </summary>
    private void ResetResultData()
    {
        m_expectedResultCount = 1;
        m_makingButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MakingTitle);
        m_maxCount = GetMaxResultCount();
        m_makingButton.isEnabled = m_maxCount > 0;
        SetResultData();
        SetProgressBarPos();
    }

    // 최대 진화 갯수
    private int GetMaxResultCount()
    {
        // The cap is owned count divided by the requirement, held to m_limitedMaxCount. With 130
        // owned and 6 needed, 21 fit, the flag is set and 20 is returned. With 5 owned the result
        // is 0.
        if (m_selectedItem == null || m_selectedItem.Count < m_necessaryItemCount)
        {
            return 0;
        }
        int maxResultCount = m_selectedItem.Count / m_necessaryItemCount;
        m_isOverLimitedMax = maxResultCount > m_limitedMaxCount;
        return maxResultCount > m_limitedMaxCount ? m_limitedMaxCount : maxResultCount;
    }

    private void SetResultData()
    {
        SetTotalPrice();
        // Shows results times m_oneCellCount. With 3 results and 1 per result, "3" is shown.
        m_resultCountLabel.text = (m_expectedResultCount * m_oneCellCount).ToString("##,##0");
        m_makingButtonPriceLabel.text = m_price.ToString("##,##0");
        // The result preview uses the selected stone's UpgradeStackItemTableID, and both option
        // labels fall back to "-" when no unique option is set.
        StackInventoryItem currentItem = new StackInventoryItem(m_selectedItem.StackItemTableID, 1, m_selectedItem.RemainSec);
        StackInventoryItem resultItem =
            new StackInventoryItem(new StackItemTableID(m_selectedItem.Info.UpgradeStackItemTableID), 1,
                                   m_selectedItem.RemainSec);

        int sealstoneCount = CheakSealStoneCount(m_selectedItem);
        int resultCount = CheakUpgradeSealStoneCount(m_selectedItem);
        int maxCount = m_selectedItem.Count;

        if (m_itemRenderer != null && m_newItemRenderer != null && m_selectedItem != null)
        {
            m_itemRenderer.setData(m_selectedItem, null, sealstoneCount, resultCount, maxCount, true, false);
            m_newItemRenderer.setData(resultItem, null, sealstoneCount, resultCount, maxCount, false, true);
        }

        if (currentItem.Info.UniqueOptionID != OptionTableID.Invalid)
        {
            OptionTableInfo info = currentItem.Info.UniqueOption;
            m_upgradeCurrentOptionDescLabel.text = Util.TrimAll(info.GetDescAppendValue(true));
        }
        else
        {
            m_upgradeCurrentOptionDescLabel.text = "-";
        }

        if (resultItem.Info.UniqueOptionID != OptionTableID.Invalid)
        {
            OptionTableInfo info = resultItem.Info.UniqueOption;
            m_upgradeNextOptionDescLabel.text = Util.TrimAll(info.GetDescAppendValue(true));
        }
        else
        {
            m_upgradeNextOptionDescLabel.text = "-";
        }
    }

    private void SetTotalPrice()
    {
        m_makingButtonIconSprite.spriteName = "GoldIcon";
        // Cost grows with the result count. With 3 results at 1000 gold each, m_price is 3000. The
        // change button is disabled when gold is short or stock is below one batch.
        m_price = m_expectedResultCount * m_selectedItem.Info.UpgradeGold;

        long gold = Engine.Instance.InventoryManager.CurrentGold.RawValue;

        if (m_price > gold || m_selectedItem.Count < m_necessaryItemCount)
        {
            m_changeButton.isEnabled = false;
        }
        else
        {
            m_changeButton.isEnabled = true;
        }
    }

    // progress bar의 스크롤 값을 맞춰줌.
    private void SetProgressBarPos()
    {
        float currentPos = 0.0f;

        // With a cap of 0 or 1, the bar shows full. With one result and a larger cap it shows
        // empty. Otherwise it shows the ratio, e.g. 5 of 20 is 0.25.
        if (m_maxCount <= 1)
        {
            currentPos = 1.0f;
        }
        else if (m_expectedResultCount > 1)
        {
            currentPos = (float)m_expectedResultCount / (float)m_maxCount;
        }

        m_uiProgressBar.value = currentPos; // 버튼 값에 맞춰 프로그레스 바 스크롤 값 세팅
        SetResultData();
    }

    // 프로그레스 바의 스크롤 값이 변할때 호출되는 매서드.
    public void OnProgressBarValueChange()
    {
        // Truncates the slider value times the cap. With a cap of 20, a value of 0.37 gives 7
        // results and 0.02 gives 0, which is raised to 1.
        float currentPos = (m_uiProgressBar.value) * m_maxCount;
        m_expectedResultCount = (int)currentPos == 0 ? 1 : (int)currentPos;
        SetResultData();
    }

    // '-' '+' 버튼과 최대 버튼 클릭 이벤트.
    public void OnClickButtons(GameObject targetGameObject)
    {
        // Minus stops at one result. Plus stops at m_maxCount and shows the cap notice only when
        // the fixed limit, not the stock, is what stopped it.
        if (targetGameObject == m_minusButton.gameObject)
        {
            if (m_expectedResultCount <= 1)
            {
                return;
            }
            m_expectedResultCount--;
            SetProgressBarPos();
        }
        else if (targetGameObject == m_plusButton.gameObject)
        {
            if (m_expectedResultCount >= m_maxCount)
            {
                if (m_isOverLimitedMax)
                {
                    Engine.Instance.UIContainer.HudScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.MakingLimitedMaxCount, m_limitedMaxCount * m_oneCellCount));
                    return;
                }
                return;
            }
            m_expectedResultCount++;
            SetProgressBarPos();
        }
        else if (targetGameObject == m_maxButton.gameObject)
        {
            // With nothing makeable, max falls back to one result instead of zero.
            m_expectedResultCount = m_maxCount > 0 ? m_maxCount : 1;
            SetProgressBarPos();

            if (m_isOverLimitedMax)
            {
                Engine.Instance.UIContainer.HudScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.MakingLimitedMaxCount, m_limitedMaxCount * m_oneCellCount));
            }
        }
    }
    #endregion 봉인석 강화

    #region 지우기
    /// <summary>
    /// Removes every renderer recorded in m_ItemList, then empties the list so the next fill starts
    /// fresh.
    /// </summary>
    private void RemoveUpgradeSealStoneRenderer()
    {
        for (int i = 0; i < m_ItemList.Count; i++)
        {
            RemoveRenderer(m_ItemList[i].StackItemTableID);
        }
        m_ItemList.Clear();
    }
    #endregion 지우기

    #region 강화
    /// <summary>
    /// Sealstone upgrades show the selected stone's icon on every effect icon, because all
    /// materials are that same stone.
    /// </summary>
    private void SetUpgradeSuccessEffectIcon(StackInventoryItem item)
    {
        for (int i = 0; i < m_successEffectIcons.Length; i++)
        {
            m_successEffectIcons[i].SetTextureName(item.Info.IconID);
        }

        m_upgradeSuccessEffect.onFinishedEvent = OnFinishedEffect;
    }

    /// <summary>
    /// Sends the base stone plus one fewer material IDs than the requirement. With 6 needed, five
    /// IDs are sent and the base is the sixth. The product count is results times m_oneCellCount.
    /// </summary>
    private void OnRequestUpgradeSealStonePacket()
    {
        SetUpgradeSuccessEffectIcon(m_selectedItem);

        List<StackItemTableID> materialItem = new List<StackItemTableID>();
        for (int i = 0; i < m_necessaryItemCount - 1; i++)
        {
            materialItem.Add(m_selectedItem.StackItemTableID);
        }
        RuneUpgradeRequestPacket data = new RuneUpgradeRequestPacket();
        data.StackItemTableID = m_selectedItem.StackItemTableID;
        data.MaterialStackItemTableIDs = materialItem.ToArray();
        data.ProductCount = m_expectedResultCount * m_oneCellCount;
        // ToArray already copied the IDs into the packet, so clearing the list does not affect the
        // request.
        materialItem.Clear();

        PacketBoomerangForGameServer<RuneUpgradeRequestPacket, RuneUpgradeConfirmPacket> boomerang =
            new PacketBoomerangForGameServer<RuneUpgradeRequestPacket, RuneUpgradeConfirmPacket>(data);

        StartCoroutine(boomerang.Go(this, OnUpgradeSealStoneConfirm));
    }

    /// <summary>
    /// Takes results times the requirement from the stone stack, so 40 owned, 3 results and 6 each
    /// leaves 22. The result stack takes the server's count, and the reward shows the number of
    /// results.
    /// </summary>
    private void OnUpgradeSealStoneConfirm(RuneUpgradeConfirmPacket packet)
    {
        if (packet.IsSuccess)
        {
            InventoryManager inventory = Engine.Instance.InventoryManager;
            if (m_isUpgrade && m_selectedItem.Info.StackItemCategory == StackItemCategory.SealStone)
            {
                StackInventoryItem item = inventory.GetStackInventoryItem(packet.MaterialStackItemTableIDs[0]);
                int count = item.Count - m_expectedResultCount * m_necessaryItemCount;
                inventory.RefreshStackItem(packet.MaterialStackItemTableIDs[0], count, item.RemainSec, false);
            }

            int remainSec = 0;
            if (inventory.GetStackInventoryItem(packet.NewUpgradeStackItemTableID) != null)
            {
                remainSec = inventory.GetStackInventoryItem(packet.NewUpgradeStackItemTableID).RemainSec;
            }

            inventory.RefreshStackItem(packet.NewUpgradeStackItemTableID, packet.NewUpgradeStackItemCount, remainSec, false);

            m_upgradeGachaResult = default(GachaResult);
            m_upgradeGachaResult.GachaType = GachaType.Stack_Item;
            m_upgradeGachaResult.Value = packet.NewUpgradeStackItemTableID.RawValue;
            m_upgradeGachaResult.StackCount = m_expectedResultCount;

            if (packet.HonorPoint >= 0)
            {
                Engine.Instance.InventoryManager.CurrentHonor = packet.HonorPoint;
            }

            if (packet.Gold.RawValue >= 0)
            {
                Engine.Instance.InventoryManager.CurrentGold = packet.Gold;
            }

            AudioController.Play("UI_Effect_evolution");

            m_upgradeSuccessEffect.gameObject.SetActive(true);
            // Stopping and replaying the animation restarts the effect when it is already active
            // from an earlier upgrade.
            Animation anim = m_upgradeSuccessEffect.GetComponent<Animation>();
            if (anim != null)
            {
                anim.Stop();
                anim.Play();
            }
            // Back to one result, so the refresh after the effect starts from a single batch.
            m_expectedResultCount = 1;
        }
    }

    #endregion 강화



    #region 클래스
    // 봉인이 MaterialGameObject 클래스
    [Serializable]
    public class MaterialGameObject
    {
        /// <summary>
        /// Parent transform for the slot's renderer.
        /// </summary>
        public Transform pos;
        /// <summary>
        /// Shown only while the slot holds an item.
        /// </summary>
        public GameObject minus;
        /// <summary>
        /// Sprite reflects the held item's grade, or GradeType.None when empty.
        /// </summary>
        public UISprite hightGradeLine;

        /// <summary>
        /// Null until InstantiateRenderer runs. IsInstantiateRenderer reports this.
        /// </summary>
        private InventoryEquipSlot m_rendererInfo;
        private StackItemTableID m_equipItemID;

        public bool IsInstantiateRenderer
        {
            get { return m_rendererInfo != null; }
        }

        /// <summary>
        /// Reports Invalid until a renderer exists, even if an ID was stored.
        /// </summary>
        public StackItemTableID StackItemID
        {
            get { return m_rendererInfo == null ? StackItemTableID.Invalid : m_equipItemID; }
        }

        /// <summary>
        /// Takes ownership of the given renderer, parents it under pos and applies a uniform scale.
        /// </summary>
        public void InstantiateRenderer(InventoryEquipSlot slot, float scaleValue)
        {
            m_rendererInfo = slot;
            m_rendererInfo.transform.parent = pos.transform;
            m_rendererInfo.transform.localScale = new Vector3(scaleValue, scaleValue, scaleValue);
            m_rendererInfo.transform.localPosition = Vector3.one;
        }

        /// <summary>
        /// Clears the stored ID, the minus marker and the grade line. The renderer is emptied and
        /// hidden only if it has already been created.
        /// </summary>
        public void SetEmptySlot()
        {
            m_equipItemID = StackItemTableID.Invalid;
            minus.SetActive(false);
            hightGradeLine.spriteName = UIDefines.SlotHighGradeBGSelect(GradeType.None);

            if (m_rendererInfo != null)
            {
                m_rendererInfo.EmptyData();
                m_rendererInfo.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Requires InstantiateRenderer to have run first, since the renderer is used directly. The
        /// action runs when the filled slot is tapped.
        /// </summary>
        public void SetSlotData(StackInventoryItem item, Action<StackInventoryItem> action)
        {
            m_equipItemID = item.StackItemTableID;

            m_rendererInfo.gameObject.SetActive(true);
            m_rendererInfo.SetData(item, action, true);

            minus.SetActive(true);

            hightGradeLine.spriteName = UIDefines.SlotHighGradeBGSelect(item.Info.Grade);
        }
    }
    #endregion 클래스

    #region 클래스

    /// <summary>
    /// 정렬 스왑 비교 클래스
    /// </summary>
    private class StackInventoryItemCompare : IComparer<StackInventoryItem>
    {
        /// <summary>
        /// 스왑 바꾸는 조건
        /// </summary>
        public int Compare(StackInventoryItem x, StackInventoryItem y)
        {
            // Sorts in descending grade order, so the higher grade enum value comes first. Equal
            // grades compare as 0.
            if (x.Info.Grade > y.Info.Grade)
            {
                return -1;
            }
            else if (x.Info.Grade < y.Info.Grade)
            {
                return 1;
            }
            return 0;
        }
    }
    #endregion 클래스

}
