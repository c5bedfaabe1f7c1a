/*
 * Runs the synthesis dialog, where the player picks five material items and sends them to the game
 * server to be combined into one new item. The item passed to SetData decides the mode: gear uses
 * grade X gear, and accessories use SS or X accessories. SetData must run before Start, because
 * Start reads m_selectedItem through IsGear. Clicks move items between the candidate list
 * m_itemList and the chosen list m_useItemList, and each move calls UIReflash to redraw the slots,
 * the result preview and the button. A compose request first passes a gold check and optional
 * confirm dialogs, then runs a packet round trip in a coroutine; on success it swaps the materials
 * for the reward and fades the dialog out.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

using Assets.Script.Common;

/// <summary>
/// CreateMenuBar hands this dialog to the forge menu bar, and OnForgeMenuClick fades the dialog
/// out.
/// </summary>
public class SyntheticDialog : DialogComponent, ForgeLinker
{
	public ForgeMenuBar m_forgeMenubarPrefab;
	private ForgeMenuBar m_forgeMenuBar;

	private const string Syntheticnormal_Animation = "Syntheticnormal_Animation";
	private const string SyntheticChoice_Animation = "SyntheticChoice_Animation";
	private const string SyntheticRandom_Animation = "SyntheticRandom_Animation";
	private const string SyntheticRandom_Animation2 = "SyntheticRandom_Animation2";
	private const string SyntheticText_Animation = "SyntheticText_Animation";
	/// <summary>
	/// Number of materials needed for one synthesis. The button is enabled at this count, the
	/// preview leaves its idle animation, and further material clicks are ignored, so m_useItemList
	/// never holds more than five.
	/// </summary>
	private const int SyntheticCount = 5;

	[HeaderAttribute("Synthetic")]
	public InventoryEquipSlot m_InventoryEquipSlotPrefeb;

	/// <summary>
	/// Needs at least SyntheticCount entries, because UseItemList indexes the slots created here by
	/// chosen-item position. m_minusButtonGOs must be at least as long, since DisableUseEquipSlot
	/// indexes it by slot count.
	/// </summary>
	public GameObject[] m_materialSlots;
	public GameObject[] m_minusButtonGOs;
	public UISprite m_resultSprite;
	public UILabel m_resultLabel;
	public GameObject[] m_resultIcons;
	public UILabel m_costLabel;

	public UIButton m_syntheticButton;

	public Animation m_expectAnim;
	public Animation m_expectTextAnim;
	public UILabel m_InfoLabel;

	// 타이틀(합성), X등급 및 SS등급 아이템도 선택할 수 있다는 설명 TEXT
	public UILabel m_titleLabel;
	// 합성 재료 부족시 출력되는 SUB 설명 TEXT
	public UILabel m_materialNoneSubLabel;
	// 상점구매 텍스트
	public UILabel m_shopButtonLabel;
	//---------------------------------------------------------------------
	[HeaderAttribute("Inven")]
	public InventoryRenderer m_ownedInventoryItemRendererPrefab;
	public UIScrollView m_itemScrollView;
	public UIWrapContentEx m_uiWrapContentExForCreate;
	public DropDownMenu m_dropDownMenu;
	//---------------------------------------------------------------------
	[HeaderAttribute("BG")]
	public UITextureLoaderFromAssetBundle m_BGTextureLoader;
	//---------------------------------------------------------------------
	private InventoryItem m_selectedItem;
	/// <summary>
	/// Set from the confirm packet and read once the result effect ends, in CreateRewardItemDialog,
	/// which then clears it.
	/// </summary>
	private InventoryItem m_rewardInventoryItem;
	/// <summary>
	/// Candidates shown in the scroll view. SetInvenItem excludes any item already in
	/// m_useItemList, so no item is listed in both.
	/// </summary>
	private readonly List<InventoryItem> m_itemList = new List<InventoryItem>();
	/// <summary>
	/// Chosen materials in click order; entry i is drawn in slot i with its minus button.
	/// </summary>
	private readonly List<InventoryItem> m_useItemList = new List<InventoryItem>();
	private readonly List<InventoryEquipSlot> m_useEquipSlotList = new List<InventoryEquipSlot>();
	/// <summary>
	/// Filled in from the dropdown; ItemType.All means Filtering returns the list unchanged.
	/// </summary>
	private ItemType m_selectFillerType;
	
	/// <summary>
	/// Set while a compose request is in flight, so RunBoomerang drops a second request.
	/// </summary>
	private bool m_isSignalling;
	//---------------------------------------------------------------------


	private bool IsGear { get { return m_selectedItem.Info.Category.IsInCategory(ItemCategory.Gear); } }

	private void Awake()
	{
		OnAttachEvent();
		m_BGTextureLoader.SetTextureName("SyntheticBack");
	}

	/// <summary>
	/// The slots must exist before DisableUseEquipSlot runs, since it loops over
	/// m_useEquipSlotList. UIReflash runs last so that every label is set first.
	/// </summary>
	private void Start()
	{
		SetText();
		CreateEquipSlot();
		DisableUseEquipSlot();
		m_expectTextAnim.gameObject.SetActive(false);
		SetSyntheticButton();
		SetDropDownMenu();
		UIReflash();
	}

	private void OnDestroy()
	{
		OnDettachEvent();
	}

	public void SetData(InventoryItem item)
	{
		m_selectedItem = item;
		CreateMenuBar();
	}

	private void CreateMenuBar()
	{
		// The menu bar is created once; later calls only hand it the new item.
		if (m_forgeMenuBar == null)
		{
			m_forgeMenuBar = Instantiate(m_forgeMenubarPrefab) as ForgeMenuBar;

			m_forgeMenuBar.transform.parent = this.transform;
			m_forgeMenuBar.transform.localPosition = Vector3.zero;
			m_forgeMenuBar.transform.localScale = Vector3.one;
		}
		m_forgeMenuBar.SetData(ForgeMenuDialogType.Synthetic, m_selectedItem, this);
	}

	private void SetText()
	{
		// 합성 주문서인가.
		if (IsGear)
		{
			m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.EquipSynthetic);
			m_InfoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SyntheticRewardTip);
			m_materialNoneSubLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SyntheticNotice2);
			m_shopButtonLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.BuyEquipItem);
		}
		// 그게 아니라면, 파편 주문서
		else
		{
			m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.EquipSyntheticAcc);

			// X급일때는 이 보상 타입으로 설명 출력
			if(m_selectedItem.Info.Grade == GradeType.X)
			{
				m_InfoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SyntheticRewardTip);
			}
			// 그게 아니면(SS급 이상일때)
			else
			{
				m_InfoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SyntheticRewardTipAcc);
			}


			m_materialNoneSubLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SyntheticNotice3Acc);
			m_shopButtonLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.BuyAccessory);
		}
	}

	private void SetDropDownMenu()
	{
		// The handler is added only when the event has no subscribers, so repeated calls do not
		// stack it.
		if(null == m_dropDownMenu.OnDropDownChange)
		{
			m_dropDownMenu.OnDropDownChange += OnFillterTypeChange;
		}

		m_dropDownMenu.ClearScrollView();
		m_dropDownMenu.UnusedList = true;
		m_dropDownMenu.UsePanelDepth = true;
		m_dropDownMenu.m_directionType = SortDirection.UpDirection;
		m_dropDownMenu.SetData(UIDefines.GetSyntheticDropDownMnue(IsGear));
	}

	/// <summary>
	/// Changing the filter rebuilds the candidates but keeps the chosen materials.
	/// </summary>
	void OnFillterTypeChange(int index)
	{
		m_selectFillerType = GetdropDownMenuItemtype(index);
		SetInvenItem();
		CreateInvenItemList();
		UIReflash();
	}

	/// <summary>
	/// Maps a dropdown index to an item type for the current mode. For example, index 3 is Armor
	/// for gear and Belt for accessories. Index 0 and any index without a case fall through to
	/// ItemType.All.
	/// </summary>
	ItemType GetdropDownMenuItemtype(int index)
	{
		if(IsGear)
		{
			switch (index)
			{
				case 1: { return ItemType.Weapon; }
				case 2: { return ItemType.Helmet; }
				case 3: { return ItemType.Armor; }
				case 4: { return ItemType.Glove; }
				case 5: { return ItemType.Boots; }
			}
		}
		else
		{
			switch (index)
			{
				case 1: { return ItemType.Ring; }
				case 2: { return ItemType.Necklace; }
				case 3: { return ItemType.Belt; }
				case 4: { return ItemType.Bracelet; }
			}
		}

		return ItemType.All;
	}


	private void OnAttachEvent()
	{
		Engine.Instance.InventoryManager.OnRefreshInventory += OnRefresh;
	}

	private void OnDettachEvent()
	{
		Engine.Instance.InventoryManager.OnRefreshInventory -= OnRefresh;
	}


	/// <summary>
	/// Called on every inventory refresh. The chosen materials are dropped, because the refreshed
	/// inventory may no longer hold them, and the candidates are rebuilt from the inventory.
	/// </summary>
	private void OnRefresh()
	{
		m_useItemList.Clear();
		SetInvenItem();
		UIReflash();
	}


	#region - INVEN -

	/// <summary>
	/// isLockPosition is passed on to the wrap content when its list is rebuilt. Material clicks
	/// pass true; refreshes and filter changes pass false.
	/// </summary>
	private void UIReflash(bool isLockPosition = false)
	{
		DisableUseEquipSlot();

		UseItemList();
		CreateInvenItemList(isLockPosition);
		SetExpectResult();
		SetSyntheticButton();
	}

	/// <summary>
	/// Picks the result preview. Below five materials it plays the idle animation and hides the
	/// text. With five materials of the same type it shows that type's slot sprite and the choice
	/// animation. Otherwise it plays a random animation, which differs between accessories and
	/// gear.
	/// </summary>
	private void SetExpectResult()
	{
		HideAllResultIcon();

		// 재료가 다 차지 않았을때
		if (m_useItemList.Count < SyntheticCount)
		{
			m_expectAnim.Play(Syntheticnormal_Animation);
			m_expectTextAnim.gameObject.SetActive(false);
		}
		// 재료가 다 찾을때
		else
		{
			string expect = string.Empty;
			// 같은 타입이면
			if (SameItemType())
			{
				ItemInfo info = m_useItemList[0].Info;
				m_resultSprite.spriteName = GetItemTypeName(info.Type);
				m_expectAnim.Play(SyntheticChoice_Animation);
				expect = UIStringDatas.GetStringData(UIStringDatas.StringData.SyntheticRewardSelect);
				// 파편이면
				if (!IsGear && SameItemAcc())
				{
					// Accessory mode where all five share one table ID: the text names that exact
					// item instead of its type.
					m_resultLabel.text = string.Format(expect, info.Name);
				}
				else
				{
					m_resultLabel.text = string.Format(expect, UIUnitConverter.GetItemTypeString(info.Type));
				}
			}
			// 재료가 다른 아이템비 경우
			else
			{
				if(!IsGear)
				{
					m_expectAnim.Play(SyntheticRandom_Animation2);
				}
				else
				{
					m_expectAnim.Play(SyntheticRandom_Animation);
				}
				expect = UIStringDatas.GetStringData(UIStringDatas.StringData.SyntheticRewardRandom);
				m_resultLabel.text = expect;
			}

			m_expectTextAnim.gameObject.SetActive(true);
			m_expectTextAnim.Play();
		}
	}

	/// <summary>
	/// Slot sprite for each equipment type; any other type gets an empty name.
	/// </summary>
	private string GetItemTypeName(ItemType type)
	{
		switch (type)
		{
			case ItemType.Helmet: return "slot_empty_01";
			case ItemType.Armor: return "slot_empty_02";
			case ItemType.Glove: return "slot_empty_03";
			case ItemType.Boots: return "slot_empty_04";
			case ItemType.Weapon: return "slot_empty_05";
			case ItemType.Ring: return "slot_empty_07";
			case ItemType.Necklace: return "slot_empty_08";
			case ItemType.Belt: return "slot_empty_09";
			case ItemType.Bracelet: return "slot_empty_10";
		}
		return string.Empty;
	}

	private void HideAllResultIcon()
	{
		m_resultSprite.gameObject.SetActive(false);
		for (int i = 0; i < m_resultIcons.Length; ++i)
		{
			m_resultIcons[i].SetActive(false);
		}
	}

	/// <summary>
	/// Uses the first item's type as the baseline and fails on the first mismatch. An empty list
	/// returns true, but SetExpectResult only calls this with five items.
	/// </summary>
	private bool SameItemType()
	{
		ItemType type = ItemType.All;
		for (int i = 0; i < m_useItemList.Count; ++i)
		{
			var info = m_useItemList[i].Info;
			if (i == 0)
			{
				type = info.Type;
			}
			else if (type != info.Type)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Returns true only when every chosen item has the first one's table ID. When the selected
	/// item is grade X, the first comparison fails, so with five items the result is false. For
	/// example, five copies of one SS accessory give true, and the preview names that item.
	/// </summary>
	private bool SameItemAcc()
	{
		ItemTableID itemTableID = ItemTableID.Invalid;

		for (int i = 0; i < m_useItemList.Count; ++i)
		{
			if(i == 0)
			{
				itemTableID = m_useItemList[i].ItemTableID;
			}
			else if(itemTableID != m_useItemList[i].ItemTableID || m_selectedItem.Info.Grade == GradeType.X)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// The cost shown follows the same mode and grade split that RequestItemCompose uses for its
	/// gold check. The "##,###" format turns 150000 into "150,000" and turns zero into an empty
	/// string.
	/// </summary>
	private void SetSyntheticButton()
	{
		m_syntheticButton.isEnabled = IsSyntheticCount;

		if (IsGear)
		{
			m_costLabel.text = FormulaTable.Get(FormulaDataTitle.ImmortalEquip_Synthetic_Cost).Value.ToString("##,###");
		}
		else
		{
			if (m_selectedItem.Info.Grade == GradeType.SS)
			{
				m_costLabel.text = FormulaTable.Get(FormulaDataTitle.ImmortalEquip_Synthetic_Accessory_Cost).Value.ToString("##,###");
			}
			else
			{
				m_costLabel.text = FormulaTable.Get(FormulaDataTitle.ImmortalEquip_Synthetic_Accessory_Cost2).Value.ToString("##,###");
			}
		}
	}
	private bool IsSyntheticCount { get { return m_useItemList.Count >= SyntheticCount; } }

	public void OnForgeMenuClick()
	{
		fadeOutEffect();
	}
	#endregion - INVEN -


	#region - MATERIAL -

	/// <summary>
	/// Rebuilds the candidate list: the mode's materials, narrowed by the filter, minus the chosen
	/// items, and only those whose LimitID is -1.
	/// </summary>
	private void SetInvenItem()
	{
		m_itemList.Clear();

		var itemList = GetMaterialList();
		itemList = Filtering(itemList);

		for (int i = 0; i < itemList.Count; ++i)
		{
			if (CheckUserItemList(itemList[i].ID))
			{
				// Add Item.
				if(-1 == itemList[i].Info.LimitID)
				{
					m_itemList.Add(itemList[i]);
				}
			}
		}
	}

	/// <summary>
	/// Returns true when the id is not among the chosen materials.
	/// </summary>
	private bool CheckUserItemList(ItemID id)
	{
		for(int i = 0; m_useItemList.Count > i; ++i)
		{
			if(m_useItemList[i].ID == id)
				return false;
		}
		return true;
	}

	List<InventoryItem> Filtering(List<InventoryItem> itemList)
	{
		if (m_selectFillerType != ItemType.All)
		{
			return itemList.FindAll(x => x.Info.Type == m_selectFillerType);
		}
		return itemList;
	}
	#endregion - MATERIAL -


	#region - CREATE EQUIP SLOT -

	/// <summary>
	/// Gear mode offers grade X gear. Accessory mode offers SS accessories when the selected item
	/// is SS, and X accessories for any other grade. Every branch leaves out equipped and locked
	/// items; the accessory branches also leave out cloaks.
	/// </summary>
	private List<InventoryItem> GetMaterialList()
	{
		List<InventoryItem> itemList;

		if (IsGear)
		{
			itemList = Engine.Instance.InventoryManager.ExtractItems(ItemCategory.Gear);
		}
		else
		{
			itemList = Engine.Instance.InventoryManager.ExtractItems(ItemCategory.Accessory);
		}

		if (IsGear)
		{
			return itemList.FindAll(x => x.Info.Grade == GradeType.X && !x.IsEquip && !x.ItemLock);
		}
		else
		{
			if (m_selectedItem.Info.Grade == GradeType.SS)
			{
				return itemList.FindAll(x => x.Info.Grade == GradeType.SS && x.Info.Type != ItemType.Cloak && !x.IsEquip && !x.ItemLock);
			}

			return itemList.FindAll(x => x.Info.Grade == GradeType.X && x.Info.Type != ItemType.Cloak && !x.IsEquip && !x.ItemLock);
		}
	}

	/// <summary>
	/// Creates one empty material slot under each slot anchor and keeps it, in order, in
	/// m_useEquipSlotList.
	/// </summary>
	private void CreateEquipSlot()
	{
		for (int i = 0; i < m_materialSlots.Length; ++i)
		{
			InventoryEquipSlot slot = Instantiate(m_InventoryEquipSlotPrefeb) as InventoryEquipSlot;
			slot.transform.parent = m_materialSlots[i].transform;
			slot.transform.localScale = Vector3.one;
			slot.transform.localPosition = Vector3.zero;
			slot.EmptyData();
			m_useEquipSlotList.Add(slot);
		}
	}
	#endregion - CREATE EQUIP SLOT -


	#region - MANAGER INVEN ITEM -

	private void CreateInvenItemList(bool isLockPosition = false)
	{
		m_uiWrapContentExForCreate.onInitializeItem = OnInitializeInventoryItem;
		m_uiWrapContentExForCreate.SetDatas(m_itemList, isLockPosition);
	}

	/// <summary>
	/// Each row shown by the wrap content reports its clicks to OnClickSyntheticMaterial.
	/// </summary>
	protected virtual void OnInitializeInventoryItem(GameObject go, int wrapIndex, int realIndex, object data)
	{
		go.GetComponent<InventoryRenderer>().setData(data as InventoryItem, OnClickSyntheticMaterial);
	}

	/// <summary>
	/// The click is ignored when five materials are already chosen or the id is no longer a
	/// candidate.
	/// </summary>
	private void OnClickSyntheticMaterial(ItemID itemId)
	{
		if (IsSyntheticCount)
		{
			return;
		}

		var item = m_itemList.Find(x => x.ID == itemId);

		if(item == null)
			return;
		AdduseItem(item);
	}

	/// <summary>
	/// Moves the item from candidates to chosen, then redraws while keeping the scroll position.
	/// </summary>
	private void AdduseItem(InventoryItem item)
	{
		m_itemList.Remove(item);
		m_useItemList.Add(item);
		UIReflash(true);
	}

	/// <summary>
	/// The item goes back to the candidates only if it passes the current filter. Otherwise it is
	/// left out until SetInvenItem rebuilds the list.
	/// </summary>
	private void RemoveUseItem(InventoryItem item)
	{
		if (item == null)
			return;

		if (m_selectFillerType == ItemType.All || item.Info.Type == m_selectFillerType)
		{
			m_itemList.Add(item);
		}

		m_useItemList.Remove(item);
		UIReflash(true);
	}
	#endregion - MANAGER INVEN ITEM -


	#region - MANAGER SYNTHETIC ITEM -

	/// <summary>
	/// Fills slots 0 to Count-1 with the chosen items; clicking a filled slot removes that item.
	/// </summary>
	private void UseItemList()
	{
		DisableUseEquipSlot();

		for (int i = 0; i < m_useItemList.Count; ++i)
		{
			m_useEquipSlotList[i].SetData(m_useItemList[i], OnClickSlot);
			m_useEquipSlotList[i].gameObject.SetActive(true);

			m_minusButtonGOs[i].SetActive(true);
		}
	}

	private void OnClickSlot(InventoryItem item)
	{
		RemoveUseItem(item);
	}

	private void DisableUseEquipSlot()
	{
		for (int i = 0; i < m_useEquipSlotList.Count; ++i)
		{
			m_useEquipSlotList[i].gameObject.SetActive(false);
			m_minusButtonGOs[i].SetActive(false);
		}
	}
	#endregion - MANAGER SYNTHETIC ITEM -


	#region - BOOMERANG -
	/// <summary>
	/// Checks gold only for X gear, SS accessories and X accessories; any other grade and category
	/// skips the check. Rune and enhancement checks follow, and either one can open a confirm
	/// dialog that sends the request later instead of now.
	/// </summary>
	private void RequestItemCompose()
	{
		if (m_selectedItem.Info.Grade == GradeType.X && m_selectedItem.Info.NativeCategory == ItemCategory.Gear)
		{
			if (!Engine.Instance.InventoryManager.CanBuy(FormulaTable.Get(FormulaDataTitle.ImmortalEquip_Synthetic_Cost).Value, PurchaseType.Gold))
				return;
		}
		else if (m_selectedItem.Info.Grade == GradeType.SS && m_selectedItem.Info.NativeCategory == ItemCategory.Accessory)
		{
			if (!Engine.Instance.InventoryManager.CanBuy(FormulaTable.Get(FormulaDataTitle.ImmortalEquip_Synthetic_Accessory_Cost).Value, PurchaseType.Gold))
				return;
		}
		else if (m_selectedItem.Info.Grade == GradeType.X && m_selectedItem.Info.NativeCategory == ItemCategory.Accessory)
		{
			if (!Engine.Instance.InventoryManager.CanBuy(FormulaTable.Get(FormulaDataTitle.ImmortalEquip_Synthetic_Accessory_Cost2).Value, PurchaseType.Gold))
				return;
		}

		if (CheckEquipRune())
		{
			return;
		}

		if(CheckEngant())
		{
			return;
		}

		SendRequestItemCompose();
	}

	/// <summary>
	/// If a rune is socketed, the confirm dialog's OK button still runs the enhancement check
	/// before sending, so both warnings can appear in turn.
	/// </summary>
	private bool CheckEquipRune()
	{
		if (IsEquipRune())
		{
			Engine.Instance.UIContainer.CreateConfirmCancelNoticeDialog(0,
					UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
					UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
					UIStringDatas.GetStringData(UIStringDatas.StringData.RuneSlotCheckSynthetic),
					() =>
					{
						if (CheckEngant())
						{
							return;
						}

							SendRequestItemCompose();
					}
			);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Shows a warning matching the mode when a chosen material has been enhanced; confirming sends
	/// the request.
	/// </summary>
	private bool CheckEngant()
	{
		if(IsEnhance())
		{
			string str = IsGear ? UIStringDatas.GetStringData(UIStringDatas.StringData.UpgradeItemCheckSynthetic) : UIStringDatas.GetStringData(UIStringDatas.StringData.UpgradeItemCheckSyntheticAcc);
			Engine.Instance.UIContainer.CreateConfirmCancelNoticeDialog(0,
					UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
					UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
					str,
					() =>
					{
						SendRequestItemCompose();
					}
			);
			return true;
		}
		return false;
	}

	/// <summary>
	/// True when any chosen material has a Level above zero.
	/// </summary>
	private bool IsEnhance()
	{
		for(int i = 0; i < m_useItemList.Count; ++i)
		{
			var packet = m_useItemList[i];
			if(0 < packet.Level)
				return true;
		}
		return false;
	}

	/// <summary>
	/// The request carries the chosen item IDs in slot order.
	/// </summary>
	private void SendRequestItemCompose()
	{
		var packet = new ItemComposeRequestPacket();
		packet.ItemID = new ItemID[m_useItemList.Count];

		for (int i = 0; i < m_useItemList.Count; ++i)
		{
			packet.ItemID[i] = m_useItemList[i].ID;
		}

		RunBoomerang<ItemComposeRequestPacket, ItemComposeConfirmPacket>(packet);
	}

	/// <summary>
	/// True when any socket of any chosen material holds a value other than
	/// StackItemTableID.Invalid.
	/// </summary>
	private bool IsEquipRune()
	{
		for(int i = 0; i < m_useItemList.Count; ++i)
		{
			var item = m_useItemList[i];
			for(int j = 0; j < item.SocketInfos.Length; ++j)
			{
				if (item.SocketInfos[j] != StackItemTableID.Invalid)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// The reward dialog opens only after the result effect dialog calls back.
	/// </summary>
	private void CreateResultEffectDialog()
	{
		Engine.Instance.UIContainer.CreateMakingResultEffectDialog(CreateRewardItemDialog);
	}

	private void CreateRewardItemDialog()
	{
		Engine.Instance.UIContainer.CreateItemBuyResultDialog(m_rewardInventoryItem, UIDefines.ItemRecieveType.Making, null);
		m_rewardInventoryItem = null;
	}

	/// <summary>
	/// The flag is set before the coroutine starts. If StartCoroutine throws, the flag is cleared
	/// before the exception is rethrown, so later requests are not blocked.
	/// </summary>
	private void RunBoomerang<TSend, TReceive>(TSend send)
		where TSend : AbstractRequestPacket, IPacket
			where TReceive : ISuccessCheckPacket
	{
		if (this.m_isSignalling)
		{
			return;
		}

		try
		{
			this.m_isSignalling = true;
			this.StartCoroutine(this.Go<TSend, TReceive>(send));
		}
		catch (Exception)
		{
			this.m_isSignalling = false;
			throw;
		}
	}

	private IEnumerator Go<TSend, TReceive>(TSend send)
		where TSend : AbstractRequestPacket, IPacket
			where TReceive : ISuccessCheckPacket
	{
		// The three strings are handed to PacketBoomerangForGameServer with the request packet.
		PacketBoomerangForGameServer<TSend, TReceive> boo = new PacketBoomerangForGameServer<TSend, TReceive>(send, "ConnectionFail", "NoResponse", "Fail");

		// Waits for the whole round trip. The failure callback also clears m_isSignalling, and the
		// line after the wait clears it again either way.
		yield return StartCoroutine(boo.Go(this, null, false, new Action<PacketBoomerangResult>(this.OnFailBoomerang)));
		this.m_isSignalling = false;

		if (boo.Result == PacketBoomerangResult.Success)
		{
			// Only a round trip that ends in Success is processed further.
			this.ProcessBoomerangPacket((ISuccessCheckPacket)boo.receivedPacket);
		}
	}

	private void OnFailBoomerang(PacketBoomerangResult obj)
	{
		this.m_isSignalling = false;
	}

	/// <summary>
	/// A packet that reports failure is dropped. Otherwise it is sent on by packet ID, and only
	/// ItemComposeConfirm is handled.
	/// </summary>
	private void ProcessBoomerangPacket(ISuccessCheckPacket packet)
	{
		if (!packet.IsSuccess)
		{
			return;
		}

		switch (packet.ID)
		{
			case PacketID.ItemComposeConfirm:
				{
					ConfirmItemCompose(packet as ItemComposeConfirmPacket);
					break;
				}
		}
	}

	/// <summary>
	/// Order matters: the chosen items are removed from the inventory before the list is cleared.
	/// The reward is stored for the reward dialog, added to the inventory, and gold is set to the
	/// server's value.
	/// </summary>
	private void ConfirmItemCompose(ItemComposeConfirmPacket packet)
	{
		if (!packet.IsSuccess)
		{
			return;
		}

		var inven = Engine.Instance.InventoryManager;
		// 아이템 제거
		for (int i = 0; i < m_useItemList.Count; ++i)
		{
			inven.RemoveItem(m_useItemList[i].ID);
		}
		m_useItemList.Clear();

		m_rewardInventoryItem = packet.InventoryItem;

		// 합성한 아이템 획득
		inven.AddOrAppendItem(packet.InventoryItem);
		// 골드 갱신
		inven.CurrentGold = packet.Gold;


		// The new item joins the candidate list, so the redraw below already lists it.
		m_itemList.Add(packet.InventoryItem);

		// UI 갱신.
		UIReflash();

		CreateResultEffectDialog();

		fadeOutEffect();
	}
	#endregion - BOOMERANG -

	public void OnClickClose()
	{
		fadeOutEffect();
	}

	public void OnClickSyntheic()
	{
		RequestItemCompose();
	}

	public void OnClickQuestion()
	{
		Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_Equip, SubHelpType.Help_Equip_12);
	}

	/// <summary>
	/// Opens the shop that matches the current mode, one shop type for gear and another for
	/// accessories.
	/// </summary>
	public void OnClickShop()
	{
		if (IsGear)
		{
			Engine.Instance.UIContainer.CreateShopDialog(ShopType.AncientPiece, 0, null);
		}
		else
		{
			Engine.Instance.UIContainer.CreateShopDialog(ShopType.Artifact, 0, null);
		}
	}
}
