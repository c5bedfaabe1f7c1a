/*
 * Drives a dialog for viewing and levelling up one elemental type for a character class, with six
 * outer slots whose lowest level sets an inner core level. Opening the dialog loads the class's
 * player info and selected type, then SetElementalInfo rebuilds every panel in a fixed order,
 * because later steps read the level array, inner level and selected slot set by earlier ones.
 * Owned stack items are queued into a working list that sets the gold cost and the exp preview.
 * Level-up and activate requests go to the game server as request/confirm pairs, and the confirm
 * handlers update local state, animate the result and then rebuild the panels.
 */
using System;
using System.Collections.Generic;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Elemental;
using UnityEngine;
using Assets.Script.Common;

using Assets.Script.Common;

public class ElementalUpgradeDialog : DialogComponent
{
	/// <summary>
	/// Position of the entry for the current type in the player's ElementalInfos; 0 when no entry
	/// matches or the array is empty.
	/// </summary>
	private int m_currentTypeArrayIndex
	{
		get
		{
			int result = 0;
			if (this.m_playerInfo.ElementalInfos.Length > 0)
			{
				for (int i = 0; i < this.m_playerInfo.ElementalInfos.Length; i++)
				{
					if (this.m_playerInfo.ElementalInfos[i].ElementalType == this.m_currentElementalType)
					{
						result = i;
						break;
					}
				}
			}
			return result;
		}
	}

	/// <summary>
	/// Resets the per-open state once when the component is first created.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		this.InitializeDialog();
	}

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps exactly one handler attached across
	/// repeated enable and disable cycles.
	/// </summary>
	protected override void OnEnable()
	{
		if (this.m_coreElementalLevelupEventTrigger != null)
		{
			this.m_coreElementalLevelupEventTrigger.onFinishedEvent += this.OnFinishedAnimaion;
		}
		base.OnEnable();
	}

	protected override void OnDisable()
	{
		if (this.m_coreElementalLevelupEventTrigger != null)
		{
			this.m_coreElementalLevelupEventTrigger.onFinishedEvent -= this.OnFinishedAnimaion;
		}
		base.OnDisable();
	}

	protected override void Dispose()
	{
		base.Dispose();
	}

	/// <summary>
	/// Clears the cost, exp, pending core level-up flag, callback and character mode so a new open
	/// starts from zero.
	/// </summary>
	private void InitializeDialog()
	{
		this.m_coreElementalLevelupFlag = false;
		this.m_elementalUpgradeCost = 0;
		this.m_elementalUpgradeExp = 0;
		this.m_callBack = null;
		this.m_isCharacter = false;
	}

	/// <summary>
	/// A classID of -1 means the local player's own class. If that class has no active type (None),
	/// the type picked earlier is kept, so the dialog shows whatever it last showed.
	/// </summary>
	private void InitDialogData(int classID = -1, Action<int> callBack = null)
	{
		this.m_classID = ((classID == -1) ? Engine.Instance.PlayerInfo.ClassID : classID);
		this.m_playerInfo = Engine.Instance.GetPlayerInfo(this.m_classID);
		this.m_callBack = callBack;
		if (this.m_playerInfo.ElementalType != ElementalType.None)
		{
			this.SetCurrentElementalType(this.m_playerInfo.ElementalType);
		}
	}

	/// <summary>
	/// The order matters: InitToggle reads the type chosen in InitDialogData, and m_isCharacter
	/// must be set before SetElementalInfo decides whether to fill the right-hand panel.
	/// </summary>
	public void OpenElementalDialog(int classID = -1, Action<int> callBack = null, bool isCharacter = false)
	{
		this.InitDialogData(classID, callBack);
		this.InitToggle();
		this.m_isCharacter = isCharacter;
		this.SetElementalInfo(this.m_isCharacter);
	}

	/// <summary>
	/// Character mode shows only the left summary. The selected-slot panel and the material list
	/// are skipped.
	/// </summary>
	public void OpenElementalCharacterDialog(int classID = -1, Action<int> callBack = null)
	{
		this.OpenElementalDialog(classID, callBack, true);
	}

	private void SetCurrentElementalType(ElementalType selectType)
	{
		this.m_currentElementalType = selectType;
	}

	/// <summary>
	/// SetCurrentElementalData must run before SetOuterElementalInfo, which needs
	/// m_currentInnerLevel. SetOuterElementalInfo must run before the last two calls, which index
	/// by m_currentOuterIndex.
	/// </summary>
	private void SetElementalInfo(bool isCharacter = false)
	{
		this.SetActivateElementalButton();
		this.SetCurrentElementalData();
		this.SetOuterElementalInfo();
		this.SetTotalElementalInfo();
		this.SetCurrentElementalInfo(isCharacter);
		this.SetCurrentElementalMaterial(isCharacter);
	}

	/// <summary>
	/// Starts from a six-entry default array, so a type the player has no entry for yields six
	/// default entries. The zero-filled fallback is used only when the matching entry holds a null
	/// array.
	/// </summary>
	private ElementalLevelInfo[] GetElementalLevelInfo()
	{
		ElementalLevelInfo[] levelInfos = new ElementalLevelInfo[6];
		for (int i = 0; i < this.m_playerInfo.ElementalInfos.Length; i++)
		{
			ElementalInfo elementalInfo = this.m_playerInfo.ElementalInfos[i];
			if (this.m_currentElementalType == elementalInfo.ElementalType)
			{
				levelInfos = elementalInfo.ElementalLevelInfos;
			}
		}
		if (levelInfos == null)
		{
			ElementalLevelInfo[] emptyLevelInfos = new ElementalLevelInfo[6];
			for (int j = 0; j < 6; j++)
			{
				emptyLevelInfos[j].Exp = 0L;
				emptyLevelInfos[j].Level = 0;
			}
			levelInfos = emptyLevelInfos;
		}
		return levelInfos;
	}

	/// <summary>
	/// The slot to upgrade next is the last slot whose level is below the slot before it. Levels
	/// [3,3,2,2,2,2] select index 2, [3,2,3,2,2,2] select index 3, and all-equal levels select
	/// index 0. m_outerElementalInfo needs at least as many entries as the level array.
	/// </summary>
	private void SetOuterElementalInfo()
	{
		int previousIndex = 0;
		this.m_currentElementalLevelInfos = this.GetElementalLevelInfo();
		this.m_currentOuterIndex = 0;
		for (int i = 0; i < this.m_currentElementalLevelInfos.Length; i++)
		{
			this.m_outerElementalInfo[i].SetData(this.m_currentElementalType, this.m_currentInnerLevel, this.m_currentElementalLevelInfos[i].Level, this.m_currentElementalLevelInfos[i].Exp);
			this.m_outerElementalInfo[i].SetSelect(false);
			previousIndex = i - 1;
			if (previousIndex > -1 && this.m_currentElementalLevelInfos[previousIndex].Level > this.m_currentElementalLevelInfos[i].Level)
			{
				this.m_currentOuterIndex = i;
			}
		}
		this.m_outerElementalInfo[this.m_currentOuterIndex].SetSelect(true);
	}

	/// <summary>
	/// The inner level is the minimum of the outer levels. It is seeded with int.MaxValue so the
	/// first slot always replaces it, and it stays at that value if the array is empty. For levels
	/// [4,3,5,3,6,4] the inner level is 3, and the total is the sum of the six Outer table values
	/// plus the Inner value at level 3.
	/// </summary>
	private void SetCurrentElementalData()
	{
		this.m_currentElementalLevelInfos = this.GetElementalLevelInfo();
		this.m_currentInnerLevel = 2147483647;
		this.m_currnetInnerValue = 0;
		this.m_currentTotalOuterValue = 0;
		this.m_currentTotalValue = 0;
		ElementalLevelInfo[] currentElementalLevelInfos = this.m_currentElementalLevelInfos;
		for (int i = 0; i < currentElementalLevelInfos.Length; i++)
		{
			ElementalLevelInfo elementalLevelInfo = currentElementalLevelInfos[i];
			ElementalTableInfo elementalTableInfo = ElementalTable.Get(this.m_currentElementalType, ElementalSocketType.Outer, elementalLevelInfo.Level);
			this.m_currentTotalOuterValue += elementalTableInfo.ElementalValue;
			if (elementalLevelInfo.Level < this.m_currentInnerLevel)
			{
				this.m_currentInnerLevel = elementalLevelInfo.Level;
			}
		}
		ElementalTableInfo innerTableInfo = ElementalTable.Get(this.m_currentElementalType, ElementalSocketType.Inner, this.m_currentInnerLevel);
		this.m_currnetInnerValue = innerTableInfo.ElementalValue;
		this.m_currentTotalValue = this.m_currentTotalOuterValue + this.m_currnetInnerValue;
	}

	/// <summary>
	/// Uses m_currentInnerLevel and the value totals left by SetCurrentElementalData.
	/// </summary>
	private void SetTotalElementalInfo()
	{
		string iconURL = ElementalTable.Get(this.m_currentElementalType, ElementalSocketType.Inner, this.m_currentInnerLevel).IconURL;
		// The flag is set by CheckOuterLevelup when the last slot levels up. It is consumed once
		// here, so the core popup shows only on the first rebuild after that level-up.
		if (this.m_coreElementalLevelupFlag)
		{
			// The gain is the Inner value at the current level minus the value one level below,
			// floored at level 0. For Inner values of 100 at level 3 and 120 at level 4, the label
			// reads "+20".
			int previousLevel = Math.Max(this.m_currentInnerLevel - 1, 0);
			int previousLevelValue = ElementalTable.Get(this.m_currentElementalType, ElementalSocketType.Inner, previousLevel).ElementalValue;
			int currentLevelValue = ElementalTable.Get(this.m_currentElementalType, ElementalSocketType.Inner, this.m_currentInnerLevel).ElementalValue;
			this.m_coreElementalLevelupFlag = false;
			this.m_coreElementalLevelupLabel.text = this.GetStringElementalPower(this.m_currentElementalType, false) + " +" + (currentLevelValue - previousLevelValue).ToString();
			// The trigger object is hidden again by OnFinishedAnimaion when its animation ends.
			this.m_coreElementalLevelupEventTrigger.gameObject.SetActive(true);
		}
		this.m_coreElementalIcon.SetTextureName(iconURL);
		this.m_coreElementalLevelLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.ReadableLevel, new object[]
		{
			this.m_currentInnerLevel.ToString()
		});
		this.m_innerElementalLevelLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.ElementalCoreText, new object[0]) + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.ReadableLevel, new object[]
		{
			this.m_currentInnerLevel.ToString()
		});
		// The "##,##0" format adds group separators, so 12345 shows as "12,345" and 0 shows as
		// "0".
		this.m_innerElementalValueLabel.text = this.m_currnetInnerValue.ToString("##,##0");
		this.m_outerElementalValueLabel.text = this.m_currentTotalOuterValue.ToString("##,##0");
		this.m_totalElementalNameLabel.text = this.GetStringElementalAllPower(this.m_currentElementalType);
		this.m_totalElementalValueLabel.text = this.m_currentTotalValue.ToString("##,##0");
	}

	private string GetStringElementalAllPower(ElementalType useType)
	{
		return this.GetStringElementalPower(useType, true);
	}

	/// <summary>
	/// The type's numeric value indexes the first three entries. isAll shifts the index by 3 into
	/// the total-power strings, so a type value of 1 with isAll picks index 4. Any index outside
	/// the six entries returns an empty string.
	/// </summary>
	private string GetStringElementalPower(ElementalType useType, bool isAll = false)
	{
		int index = 0;
		UIStringDatas.StringData[] powerStrings = new UIStringDatas.StringData[]
		{
			UIStringDatas.StringData.ElementalPowerFire,
			UIStringDatas.StringData.ElementalPowerWater,
			UIStringDatas.StringData.ElementalPowerWood,
			UIStringDatas.StringData.ElementalAllPowerFire,
			UIStringDatas.StringData.ElementalAllPowerWater,
			UIStringDatas.StringData.ElementalAllPowerWood
		};
		index = (int)((!isAll) ? useType : (useType + 3));
		string result;
		if (index < 0 || index >= powerStrings.Length)
		{
			result = string.Empty;
		}
		else
		{
			result = UIStringDatas.GetString(powerStrings[index], new object[0]);
		}
		return result;
	}

	/// <summary>
	/// Shows the selected outer slot's exp as a fraction of that level's NeedExp. Exp 250 of 1000
	/// gives a ratio of 0.25 and the label "25.00" followed by the percent text.
	/// </summary>
	private void SetCurrentElementalInfo(bool isCharacter = false)
	{
		if (!isCharacter)
		{
			ElementalTableInfo elementalTableInfo = ElementalTable.Get(this.m_currentElementalType, ElementalSocketType.Outer, this.m_currentElementalLevelInfos[this.m_currentOuterIndex].Level);
			float expRatio = (float)this.m_currentElementalLevelInfos[this.m_currentOuterIndex].Exp / (float)elementalTableInfo.NeedExp;
			float expPercent = expRatio * 100f;
			this.m_selectElementalIcon.SetTextureName(elementalTableInfo.IconURL);
			this.m_selectElementalLevelLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.ReadableLevel, new object[]
			{
				this.m_currentElementalLevelInfos[this.m_currentOuterIndex].Level.ToString("##,##0")
			}) + " " + this.GetStringElementalPower(this.m_currentElementalType, false);
			this.m_selectElementalValueLabel.text = elementalTableInfo.ElementalValue.ToString("##,##0");
			this.m_selectElementalExpLabel.text = expPercent.ToString("#0.00") + UIStringDatas.GetString(UIStringDatas.StringData.PercentText, new object[0]);
			this.m_selectElementalProgressBar.value = expRatio;
			// The preview bar starts at the same value as the current bar, so the later upgrade
			// animation runs from the current value to the preview value.
			this.m_newElementalProgressBar.value = this.m_selectElementalProgressBar.value;
			// At or above the formula-table maximum, the percentage is replaced by the max-exp
			// text and both bars are shown as full.
			if (this.m_currentElementalLevelInfos[this.m_currentOuterIndex].Level >= FormulaTable.Get(FormulaDataTitle.Max_Elelemtal_Level).Value)
			{
				this.m_selectElementalExpLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.ReadableLevelMaximumExp, new object[0]);
				this.m_selectElementalProgressBar.value = 1f;
				this.m_newElementalProgressBar.value = 1f;
			}
		}
	}

	private void SetCurrentElementalMaterial(bool isCharacter = false)
	{
		if (!isCharacter)
		{
			this.SetScroll();
			this.SetUpgradeButton();
		}
	}

	/// <summary>
	/// A queued entry counts even when its count has been clamped back to 0, because entries stay
	/// in the list until ClearMaterial runs.
	/// </summary>
	private void SetUpgradeButton()
	{
		bool isEnabled = this.m_elementalUpgradeCost > 0 || this.m_workingMaterials.Count > 0;
		this.m_confirmButton.isEnabled = isEnabled;
	}

	/// <summary>
	/// Builds the material list from the owned stacks of the current type's material plus the elder
	/// material. When none of a kind is owned, a zero-count placeholder is added so both kinds
	/// always appear in the list.
	/// </summary>
	private void SetScroll()
	{
		List<StackInventoryItem> materials = new List<StackInventoryItem>();
		int elementIndex = (int)this.m_currentElementalType;
		// Clamps the type value to 0..2 so any type maps onto one of the three material kinds.
		elementIndex = (int)Mathf.Max((float)elementIndex, 0f);
		elementIndex = (int)Mathf.Min((float)elementIndex, 2f);
		StackItemType[] elementMaterialTypes = new StackItemType[]
		{
			StackItemType.Elemental_Fire,
			StackItemType.Elemental_Water,
			StackItemType.Elemental_Wood
		};
		StackInventoryItem[] elementMaterials = Engine.Instance.InventoryManager.ExtractStackItems(elementMaterialTypes[elementIndex]);
		StackInventoryItem[] elderMaterials = Engine.Instance.InventoryManager.ExtractStackItems(StackItemType.Elemental_Elder);
		for (int i = 0; i < elementMaterials.Length; i++)
		{
			materials.Add(elementMaterials[i]);
		}
		if (elementMaterials.Length <= 0)
		{
			StackItemInfo elementMaterialInfo = StackItemTable.GetStackItemInfo(elementMaterialTypes[elementIndex]);
			StackInventoryItem emptyElementMaterial = new StackInventoryItem(elementMaterialInfo.ID, 0, 0);
			materials.Add(emptyElementMaterial);
		}
		for (int j = 0; j < elderMaterials.Length; j++)
		{
			materials.Add(elderMaterials[j]);
		}
		if (elderMaterials.Length <= 0)
		{
			StackItemInfo elderMaterialInfo = StackItemTable.GetStackItemInfo(StackItemType.Elemental_Elder);
			StackInventoryItem emptyElderMaterial = new StackInventoryItem(elderMaterialInfo.ID, 0, 0);
			materials.Add(emptyElderMaterial);
		}
		// The message object is active only when at least one real stack is owned; placeholders do
		// not count.
		this.m_materialMSG.gameObject.SetActive(elementMaterials.Length > 0 || elderMaterials.Length > 0);
		this.m_materialList.OnInventoryStackItemClick = new Action<StackItemTableID>(this.OnClickMaterial);
		this.m_materialList.SetInventoryElementalData(materials.ToArray(), true, false, 3);
		for (int k = 0; k < this.m_materialList.materialRendererList.Count; k++)
		{
			this.m_materialList.materialRendererList[k].m_isElemental = true;
			// Only renderers that are neither locked nor short of items get press, remove and
			// slider callbacks; the rest have their events cleared.
			if (!this.m_materialList.materialRendererList[k].IsElementalLock() && !this.m_materialList.materialRendererList[k].IsElementalNeedMore())
			{
				this.m_materialList.materialRendererList[k].OnPressRepeatDelegate = new Action<StackInventoryItem>(this.OnPressMaterial);
				this.m_materialList.materialRendererList[k].RemoveMaterialEvent = new Action<StackInventoryItem>(this.OnRemoveMaterial);
				this.m_materialList.materialRendererList[k].OnCountEventFromSlider = new Action<StackInventoryItem, int>(this.OnMaterialCountBySlider);
			}
			else
			{
				this.m_materialList.materialRendererList[k].EventClear();
			}
		}
	}

	/// <summary>
	/// Activation is offered only while browsing a type other than the class's active one.
	/// </summary>
	private void SetActivateElementalButton()
	{
		this.m_activateElementalButton.isEnabled = (this.m_playerInfo.ElementalType != this.m_currentElementalType);
	}

	/// <summary>
	/// Matches the clicked object against each button in turn. A null check on each button means an
	/// unassigned reference is skipped and does not end the chain.
	/// </summary>
	public void OnButtonClick(GameObject target)
	{
		if (this.m_confirmButton != null && target == this.m_confirmButton.gameObject)
		{
			this.OnElementalLevelup();
		}
		else
		{
			if (this.m_elementalDescButton != null && target == this.m_elementalDescButton.gameObject)
			{
				this.OnElementalExplanation();
			}
			else
			{
				if (this.m_helpButton != null && target == this.m_helpButton.gameObject)
				{
					this.OnHelpButton();
				}
				else
				{
					if (this.m_closeButton != null && target == this.m_closeButton.gameObject)
					{
						this.OnCloseButton();
					}
				}
			}
		}
	}

	/// <summary>
	/// Needs the working materials and cost already computed by CostMaterial, since the request
	/// sends m_workingMaterials as they stand.
	/// </summary>
	public void OnElementalLevelup()
	{
		// The cost is compared as long, the width of the raw gold value. When it is short, a purchase
		// prompt opens instead of a request.
		bool flag = (long)this.m_elementalUpgradeCost > Engine.Instance.InventoryManager.CurrentGold.RawValue;
		if (flag)
		{
			// The dialog is given the whole upgrade cost, not the difference from the current
			// gold.
			Engine.Instance.UIContainer.CreateNotEnoughGoodsDialog(0, PurchaseType.Gold, this.m_elementalUpgradeCost, null, null);
		}
		else
		{
			this.SendElementalLevelupPacket();
		}
	}

	public void OnCloseButton()
	{
		this.Dispose();
	}

	public void OnHelpButton()
	{
		Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_Elemental, SubHelpType.Help_Elemental_1, null, true);
	}

	public void OnElementalExplanation()
	{
		Engine.Instance.UIContainer.CreateElementalInfoPopupDilaog();
	}

	/// <summary>
	/// Activating a type requires at least one of its outer slots above level 0. Otherwise a notice
	/// is shown and nothing is sent.
	/// </summary>
	public void OnElementActivate(GameObject target)
	{
		if (target == this.m_activateElementalButton.gameObject)
		{
			bool hasLeveledSlot = false;
			for (int i = 0; i < this.m_currentElementalLevelInfos.Length; i++)
			{
				if (this.m_currentElementalLevelInfos[i].Level > 0)
				{
					hasLeveledSlot = true;
					break;
				}
			}
			if (hasLeveledSlot)
			{
				this.SendElementalChangePacket();
			}
			else
			{
				Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice, new object[0]), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm, new object[0]), UIStringDatas.GetStringData(UIStringDatas.StringData.ElementalSelectImpossible, new object[0]), null, -1f, string.Empty, false, false, false);
			}
		}
	}

	/// <summary>
	/// The screen is blocked before the coroutine sends the request. The coroutine runs on this
	/// component, so it is tied to this object's lifetime, and the confirm is routed to
	/// ReceiveElementalChangePacket.
	/// </summary>
	private void SendElementalChangePacket()
	{
		ElementalChangeRequestPacket elementalChangeRequestPacket = new ElementalChangeRequestPacket();
		elementalChangeRequestPacket.ClassID = new ClassID(this.m_classID);
		elementalChangeRequestPacket.ElementalType = this.m_currentElementalType;
		Engine.Instance.UIContainer.BlockScreen(false, 2f, null, null, null);
		PacketBoomerangForGameServer<ElementalChangeRequestPacket, ElementalChangeConfirmPacket> packetBoomerangForGameServer = new PacketBoomerangForGameServer<ElementalChangeRequestPacket, ElementalChangeConfirmPacket>(elementalChangeRequestPacket, UIStringDatas.GetStringData(UIStringDatas.StringData.ServerConnectingFailed, new object[0]), UIStringDatas.GetStringData(UIStringDatas.StringData.ServerNotResponse, new object[0]), UIStringDatas.GetStringData(UIStringDatas.StringData.Failed, new object[0]));
		base.StartCoroutine(packetBoomerangForGameServer.Go(Engine.Instance.UIContainer, new Action<ElementalChangeConfirmPacket>(this.ReceiveElementalChangePacket), true, null, false));
	}

	/// <summary>
	/// Only success is handled here. It updates the class's active type locally, refreshes the
	/// activate button and badge, and reports the class id to the caller.
	/// </summary>
	private void ReceiveElementalChangePacket(ElementalChangeConfirmPacket packet)
	{
		if (packet.IsSuccess)
		{
			Engine.Instance.UIContainer.DisableDimmer();
			this.m_playerInfo.ElementalType = packet.ElementalType;
			this.SetActivateElementalButton();
			this.SetToggleCheckBadge();
			if (this.m_callBack != null)
			{
				this.m_callBack(this.m_classID);
			}
		}
	}

	private void SendElementalLevelupPacket()
	{
		ElementalLevelupRequestPacket elementalLevelupRequestPacket = new ElementalLevelupRequestPacket();
		elementalLevelupRequestPacket.ElementalType = this.m_currentElementalType;
		// The selected slot index is narrowed to a byte; slot indices here run 0..5.
		elementalLevelupRequestPacket.Position = ((byte)this.m_currentOuterIndex);
		// ToArray takes a copy of the queued stacks at send time.
		elementalLevelupRequestPacket.StackInventoryItems = this.m_workingMaterials.ToArray();
		Engine.Instance.UIContainer.BlockScreen(false, 2f, null, null, null);
		PacketBoomerangForGameServer<ElementalLevelupRequestPacket, ElementalLevelupConfirmPacket> packetBoomerangForGameServer = new PacketBoomerangForGameServer<ElementalLevelupRequestPacket, ElementalLevelupConfirmPacket>(elementalLevelupRequestPacket, UIStringDatas.GetStringData(UIStringDatas.StringData.ServerConnectingFailed, new object[0]), UIStringDatas.GetStringData(UIStringDatas.StringData.ServerNotResponse, new object[0]), UIStringDatas.GetStringData(UIStringDatas.StringData.Failed, new object[0]));
		base.StartCoroutine(packetBoomerangForGameServer.Go(Engine.Instance.UIContainer, new Action<ElementalLevelupConfirmPacket>(this.ReceiveElementalLevelupPacket), true, null, false));
	}

	/// <summary>
	/// If the confirm holds no entry for the current type, nothing is refreshed beyond the dimmer.
	/// </summary>
	private void ReceiveElementalLevelupPacket(ElementalLevelupConfirmPacket packet)
	{
		if (packet.IsSuccess)
		{
			Engine.Instance.UIContainer.DisableDimmer();
			ElementalLevelInfo[] newLevelInfos = null;
			for (int i = 0; i < packet.ElementalInfos.Length; i++)
			{
				if (packet.ElementalInfos[i].ElementalType == this.m_currentElementalType)
				{
					newLevelInfos = packet.ElementalInfos[i].ElementalLevelInfos;
					break;
				}
			}
			if (newLevelInfos != null)
			{
				// ClearMaterial resets the cost and queue but does not touch the preview bar. The
				// preview bar's value is kept as the end point for the progress animation below.
				this.ClearMaterial(false);
				// Must run while m_currentElementalLevelInfos still holds the pre-upgrade levels;
				// these are replaced by the next SetElementalInfo.
				this.CheckOuterLevelup(this.m_currentElementalLevelInfos, newLevelInfos);
				this.m_playerInfo.ElementalInfos = packet.ElementalInfos;
				this.m_currentOuterIndex = (int)packet.Position;
				for (int j = 0; j < packet.StackInventoryItems.Length; j++)
				{
					// Only stacks already in the inventory are refreshed; stacks the player does
					// not hold are ignored.
					StackInventoryItem ownedStack = Engine.Instance.InventoryManager.GetStackInventoryItem(packet.StackInventoryItems[j].StackItemTableID);
					if (ownedStack != null)
					{
						Engine.Instance.InventoryManager.RefreshStackItem(packet.StackInventoryItems[j].StackItemTableID, packet.StackInventoryItems[j].Count, packet.StackInventoryItems[j].RemainSec, false);
					}
				}
				Engine.Instance.InventoryManager.CurrentGold = packet.Gold;
				// The screen is blocked again during the progress animation.
				// OnComplteOuterProgress lifts the dimmer and rebuilds the panels when the
				// animation ends.
				Engine.Instance.UIContainer.BlockScreen(false, 2f, null, null, null);
				this.m_selectElementalProgressBar.PlayProgress(0.1f, this.m_selectElementalProgressBar.value, this.m_newElementalProgressBar.value, null, null, null, new Action(this.OnComplteOuterProgress));
				if (this.m_callBack != null)
				{
					this.m_callBack(this.m_classID);
				}
			}
		}
	}

	/// <summary>
	/// Compares the selected slot before and after the upgrade. A level gain shows the value
	/// increase, and an exp-only gain shows the percentage increase.
	/// </summary>
	private void CheckOuterLevelup(ElementalLevelInfo[] oldInfos, ElementalLevelInfo[] newInfos)
	{
		int oldLevel = oldInfos[this.m_currentOuterIndex].Level;
		long oldExp = oldInfos[this.m_currentOuterIndex].Exp;
		int newLevel = newInfos[this.m_currentOuterIndex].Level;
		long newExp = newInfos[this.m_currentOuterIndex].Exp;
		if (oldLevel < newLevel)
		{
			TweenScale levelupScale = this.m_selectOuterElementalLevelupEffect.GetComponent<TweenScale>();
			TweenAlpha levelupAlpha = this.m_selectOuterElementalLevelupEffect.GetComponent<TweenAlpha>();
			levelupScale.enabled = true;
			levelupAlpha.enabled = true;
			// The tweens are reset so the effect replays from its start on every upgrade;
			// OnEffectTweenFinish hides the effect object afterwards.
			levelupScale.ResetToBeginning();
			levelupAlpha.ResetToBeginning();
			int oldValue = ElementalTable.Get(this.m_currentElementalType, ElementalSocketType.Outer, oldLevel).ElementalValue;
			int newValue = ElementalTable.Get(this.m_currentElementalType, ElementalSocketType.Outer, newLevel).ElementalValue;
			// The gain is floored at 0, so a table where the value does not rise shows "+0".
			int valueGain = (newValue - oldValue > 0) ? (newValue - oldValue) : 0;
			this.m_selectOuterElementalLevelupLabel.text = this.GetStringElementalPower(this.m_currentElementalType, false) + " +" + valueGain.ToString();
			this.m_selectOuterElementalLevelupEffect.SetActive(true);
			this.m_outerElementalInfo[this.m_currentOuterIndex].SetLevelupAnimation();
			// Only a level-up of the last slot flags the core popup for the next
			// SetTotalElementalInfo.
			if (this.m_currentOuterIndex == oldInfos.Length - 1)
			{
				this.m_coreElementalLevelupFlag = true;
			}
		}
		else
		{
			TweenScale expScale = this.m_selectOuterElementalExpEffect.GetComponent<TweenScale>();
			TweenAlpha expAlpha = this.m_selectOuterElementalExpEffect.GetComponent<TweenAlpha>();
			float oldRatio = (float)oldExp / (float)ElementalTable.Get(this.m_currentElementalType, ElementalSocketType.Outer, oldLevel).NeedExp;
			float newRatio = (float)newExp / (float)ElementalTable.Get(this.m_currentElementalType, ElementalSocketType.Outer, newLevel).NeedExp;
			float oldPercent = oldRatio * 100f;
			float newPercent = newRatio * 100f;
			// Each ratio uses its own level's NeedExp. Old exp 200/1000 (20%) and new exp 450/1000
			// (45%) give "+25.00", and a drop shows 0.
			float percentGain = (newPercent > oldPercent) ? (newPercent - oldPercent) : 0f;
			this.m_selectOuterElementalExpLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.ElementalExpUp, new object[]
			{
				percentGain.ToString("#0.00")
			}) + UIStringDatas.GetString(UIStringDatas.StringData.PercentText, new object[0]);
			expScale.enabled = true;
			expAlpha.enabled = true;
			expScale.ResetToBeginning();
			expAlpha.ResetToBeginning();
			this.m_selectOuterElementalExpEffect.SetActive(true);
		}
	}

	public void InitToggle()
	{
		this.InitToggleValue();
		this.SetToggleCheckBadge();
	}

	/// <summary>
	/// Ignores toggles turning off and reselection of the shown type. Otherwise the queue is
	/// cleared before switching, so materials never carry over between types.
	/// </summary>
	public void OnToggle(GameObject target)
	{
		int toggleObjectIndex = this.GetToggleObjectIndex(target);
		UIToggle toggle = target.GetComponent<UIToggle>();
		if (toggle.value && this.m_currentElementalType != (ElementalType)toggleObjectIndex)
		{
			this.ClearMaterial(this.m_isCharacter);
			// The toggle's position in m_toggleList is used directly as the ElementalType value.
			this.SetCurrentElementalType((ElementalType)toggleObjectIndex);
			this.SetElementalInfo(this.m_isCharacter);
		}
	}

	public void InitToggleValue()
	{
		for (int i = 0; i < this.m_toggleList.Length; i++)
		{
			this.m_toggleList[i].value = (i == (int)this.m_currentElementalType);
		}
	}

	/// <summary>
	/// Marks the class's active type. m_selectElementalObject must have at least as many entries as
	/// m_toggleList.
	/// </summary>
	public void SetToggleCheckBadge()
	{
		for (int i = 0; i < this.m_toggleList.Length; i++)
		{
			this.m_selectElementalObject[i].SetActive(i == (int)this.m_playerInfo.ElementalType);
		}
	}

	/// <summary>
	/// Returns 0 when the object is not one of the toggles, so an unknown sender is treated as the
	/// first toggle.
	/// </summary>
	public int GetToggleObjectIndex(GameObject target)
	{
		for (int i = 0; i < this.m_toggleList.Length; i++)
		{
			if (target == this.m_toggleList[i].gameObject)
			{
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// Returns true while at least one slot is below the formula maximum. With all six slots at max
	/// it returns false, and CanAddMaterial then rejects every material.
	/// </summary>
	private bool IsMaxLevel()
	{
		int maxLevelSlotCount = 0;
		for (int i = 0; i < this.m_currentElementalLevelInfos.Length; i++)
		{
			if (this.m_currentElementalLevelInfos[i].Level >= FormulaTable.Get(FormulaDataTitle.Max_Elelemtal_Level).Value)
			{
				maxLevelSlotCount++;
			}
		}
		return maxLevelSlotCount < this.m_currentElementalLevelInfos.Length;
	}

	/// <summary>
	/// Allows another item while the selected slot's exp plus the queued exp is still below that
	/// level's NeedExp. With need 1000, current 600 and two queued items of 150 exp, the total is
	/// 900, so another item is allowed. After that the total is 1050, and the next item is refused.
	/// </summary>
	private bool CanAddMaterial(StackInventoryItem material)
	{
		if (!this.IsMaxLevel())
		{
			return false;
		}
		long currentExp = this.m_currentElementalLevelInfos[this.m_currentOuterIndex].Exp;
		long elementAlLexp = ElementalTable.Get(this.m_currentElementalType, ElementalSocketType.Outer, this.m_currentElementalLevelInfos[this.m_currentOuterIndex].Level).NeedExp;
		long totalExp = 0L;
		long queuedExp = 0L;
		for (int i = 0; i < this.m_workingMaterials.Count; i++)
		{
			StackItemInfo info = StackItemTable.GetInfo(this.m_workingMaterials[i].StackItemTableID);
			queuedExp += (long)(info.ElementalUpgradeExp * this.m_workingMaterials[i].Count);
		}
		totalExp = currentExp + queuedExp;
		return elementAlLexp > totalExp;
	}

	/// <summary>
	/// Caps the slider at the items needed to fill the slot, counting exp from the other queued
	/// materials only. With need 1000, current 300 and 200 from others, 500 remains. At 120 exp per
	/// item that rounds up to 5, then owning 3 caps it at 3.
	/// </summary>
	private int GetMaxCountBySelectedMaterial(StackInventoryItem selectedMaterialItem)
	{
		int maxCount = -1;
		int elementAlLexp = ElementalTable.Get(this.m_currentElementalType, ElementalSocketType.Outer, this.m_currentElementalLevelInfos[this.m_currentOuterIndex].Level).NeedExp;
		int filledExp = (int)this.m_currentElementalLevelInfos[this.m_currentOuterIndex].Exp;
		for (int i = 0; i < this.m_workingMaterials.Count; i++)
		{
			if (this.m_workingMaterials[i].StackItemTableID != selectedMaterialItem.StackItemTableID)
			{
				StackItemInfo info = StackItemTable.GetInfo(this.m_workingMaterials[i].StackItemTableID);
				filledExp += info.ElementalUpgradeExp * this.m_workingMaterials[i].Count;
			}
		}
		int remainingExp = elementAlLexp - filledExp;
		// With a negative remainder, such as -100, C# gives -100 % 120 = -100. The round-up branch
		// is skipped and the result is 0.
		if (remainingExp % selectedMaterialItem.Info.ElementalUpgradeExp > 0)
		{
			maxCount = remainingExp / selectedMaterialItem.Info.ElementalUpgradeExp + 1;
		}
		else
		{
			maxCount = remainingExp / selectedMaterialItem.Info.ElementalUpgradeExp;
		}
		if (selectedMaterialItem.Count < maxCount)
		{
			maxCount = selectedMaterialItem.Count;
		}
		return maxCount;
	}

	/// <summary>
	/// Each press consumes one unit in every renderer for this material. On the first press, or on
	/// switching to another material, that material's renderer is marked selected and its slider
	/// maximum is recomputed.
	/// </summary>
	protected void OnPressMaterial(StackInventoryItem material)
	{
		if (this.CanAddMaterial(material))
		{
			for (int i = 0; i < this.m_materialList.materialRendererList.Count; i++)
			{
				if (material.StackItemTableID == this.m_materialList.materialRendererList[i].m_stackTableID)
				{
					this.m_materialList.materialRendererList[i].DecreaseCountWithBase();
				}
			}
			if (this.m_selectedMaterialItem == null || this.m_selectedMaterialItem.StackItemTableID != material.StackItemTableID)
			{
				for (int j = 0; j < this.m_materialList.materialRendererList.Count; j++)
				{
					this.m_materialList.materialRendererList[j].SetSelected(this.m_materialList.materialRendererList[j].m_stackTableID == material.StackItemTableID, true);
					if (this.m_materialList.materialRendererList[j].m_stackTableID == material.StackItemTableID)
					{
						this.m_materialList.materialRendererList[j].m_canUseMaxCount = this.GetMaxCountBySelectedMaterial(material);
						this.m_materialList.materialRendererList[j].SetSliderValuePos();
					}
				}
			}
			this.m_selectedMaterialItem = material;
		}
	}

	/// <summary>
	/// Requires a material chosen earlier by a press. Only the first matching renderer is
	/// decremented, and cost, exp and button state are recomputed afterwards.
	/// </summary>
	private void OnClickMaterial(StackItemTableID materialId)
	{
		if (this.m_selectedMaterialItem != null && this.CanAddMaterial(this.m_selectedMaterialItem))
		{
			for (int i = 0; i < this.m_materialList.materialRendererList.Count; i++)
			{
				if (this.m_materialList.materialRendererList[i].m_stackTableID == materialId)
				{
					this.m_materialList.materialRendererList[i].DecreaseCountWithBase();
					break;
				}
			}
			this.CostMaterial();
			this.ExpMaterial();
			this.SetUpgradeButton();
		}
	}

	/// <summary>
	/// Returns one unit to the first matching renderer and recomputes totals. The working list
	/// itself is not changed here.
	/// </summary>
	private void OnRemoveMaterial(StackInventoryItem material)
	{
		for (int i = 0; i < this.m_materialList.materialRendererList.Count; i++)
		{
			if (this.m_materialList.materialRendererList[i].m_stackTableID == material.StackItemTableID)
			{
				this.m_materialList.materialRendererList[i].IncreaseCountWithBase();
				break;
			}
		}
		this.CostMaterial();
		this.ExpMaterial();
		this.SetUpgradeButton();
	}

	/// <summary>
	/// The slider reports an absolute count, which becomes a delta against the queue. With 2
	/// queued, moving the slider to 5 adds 3, moving it to 1 removes 1, and leaving it at 2 does
	/// nothing.
	/// </summary>
	private void OnMaterialCountBySlider(StackInventoryItem ownedMaterial, int changedMaterialCount)
	{
		StackInventoryItem queuedMaterial = null;
		for (int i = 0; i < this.m_workingMaterials.Count; i++)
		{
			if (this.m_workingMaterials[i].StackItemTableID == ownedMaterial.StackItemTableID)
			{
				queuedMaterial = this.m_workingMaterials[i];
				break;
			}
		}
		if (queuedMaterial == null || queuedMaterial.Count < changedMaterialCount)
		{
			int deltaCount = (queuedMaterial == null) ? changedMaterialCount : (changedMaterialCount - queuedMaterial.Count);
			this.AddToWorkingMaterail(ownedMaterial.StackItemTableID, deltaCount, ownedMaterial.Count);
		}
		else
		{
			if (queuedMaterial.Count > changedMaterialCount)
			{
				this.RemoveToWorkingMaterail(ownedMaterial, queuedMaterial.Count - changedMaterialCount);
			}
		}
	}

	/// <summary>
	/// Creates a queue entry on first use. The count is clamped to 0..maxCount, which is the owned
	/// count, so the queue never holds more than the player owns.
	/// </summary>
	private void AddToWorkingMaterail(StackItemTableID materialId, int deltaCount, int maxCount)
	{
		AudioController.Play("UI_Effect_charge_count");
		StackInventoryItem queuedMaterial = null;
		for (int i = 0; i < this.m_workingMaterials.Count; i++)
		{
			if (this.m_workingMaterials[i].StackItemTableID == materialId)
			{
				queuedMaterial = this.m_workingMaterials[i];
				break;
			}
		}
		if (queuedMaterial == null)
		{
			queuedMaterial = new StackInventoryItem(materialId, 0, 0);
			this.m_workingMaterials.Add(queuedMaterial);
		}
		queuedMaterial.Count = Mathf.Clamp(queuedMaterial.Count + deltaCount, 0, maxCount);
		this.CostMaterial();
		this.ExpMaterial();
		this.SetUpgradeButton();
	}

	/// <summary>
	/// Reached only from the slider handler after it has found a queue entry, so the lookup here
	/// always finds one.
	/// </summary>
	private void RemoveToWorkingMaterail(StackInventoryItem ownedMaterial, int deltaCount)
	{
		AudioController.Play("UI_Effect_charge_count");
		StackInventoryItem queuedMaterial = null;
		for (int i = 0; i < this.m_workingMaterials.Count; i++)
		{
			if (this.m_workingMaterials[i].StackItemTableID == ownedMaterial.StackItemTableID)
			{
				queuedMaterial = this.m_workingMaterials[i];
				break;
			}
		}
		queuedMaterial.Count = Mathf.Clamp(queuedMaterial.Count - deltaCount, 0, ownedMaterial.Count);
		this.CostMaterial();
		this.ExpMaterial();
		this.SetUpgradeButton();
	}

	/// <summary>
	/// Recomputes the whole cost from the queue on each call rather than adjusting it. An active
	/// server event adjusts the cost only when its type matches the one shown, so at most one of
	/// the three adjustments applies.
	/// </summary>
	private void CostMaterial()
	{
		int totalGold = 0;
		for (int i = 0; i < this.m_workingMaterials.Count; i++)
		{
			StackItemInfo info = StackItemTable.GetInfo(this.m_workingMaterials[i].StackItemTableID);
			totalGold += info.ElementalUpgradeGold * this.m_workingMaterials[i].Count;
		}
		this.m_elementalUpgradeCost = totalGold;
		if (Engine.Instance.EventInfoManager.IsServerEventType(ServerEventType.Elemental_Fire_Levelup) && this.m_currentElementalType == ElementalType.FireElemental)
		{
			this.m_elementalUpgradeCost = UIUnitConverter.GetCostWithCheckEvent(ServerEventType.Elemental_Fire_Levelup, this.m_elementalUpgradeCost);
		}
		if (Engine.Instance.EventInfoManager.IsServerEventType(ServerEventType.Elemental_Water_Levelup) && this.m_currentElementalType == ElementalType.WaterElemental)
		{
			this.m_elementalUpgradeCost = UIUnitConverter.GetCostWithCheckEvent(ServerEventType.Elemental_Water_Levelup, this.m_elementalUpgradeCost);
		}
		if (Engine.Instance.EventInfoManager.IsServerEventType(ServerEventType.Elemental_Wood_Levelup) && this.m_currentElementalType == ElementalType.WoodElemental)
		{
			this.m_elementalUpgradeCost = UIUnitConverter.GetCostWithCheckEvent(ServerEventType.Elemental_Wood_Levelup, this.m_elementalUpgradeCost);
		}
		this.m_confirmCostLabel.text = this.m_elementalUpgradeCost.ToString("##,##0");
	}

	/// <summary>
	/// The preview ratio is current exp plus queued exp over NeedExp. For 600 current, 300 queued
	/// and need 1000, it is 0.9. The label is read back from the bar's stored value.
	/// </summary>
	private void ExpMaterial()
	{
		int queuedExp = 0;
		long currentExp = this.m_currentElementalLevelInfos[this.m_currentOuterIndex].Exp;
		long needExp = ElementalTable.Get(this.m_currentElementalType, ElementalSocketType.Outer, this.m_currentElementalLevelInfos[this.m_currentOuterIndex].Level).NeedExp;
		for (int i = 0; i < this.m_workingMaterials.Count; i++)
		{
			StackItemInfo info = StackItemTable.GetInfo(this.m_workingMaterials[i].StackItemTableID);
			queuedExp += info.ElementalUpgradeExp * this.m_workingMaterials[i].Count;
		}
		this.m_elementalUpgradeExp = queuedExp;
		float value = (float)(currentExp + (long)queuedExp) / (float)needExp;
		this.m_newElementalProgressBar.value = value;
		float expPercent = this.m_newElementalProgressBar.value * 100f;
		this.m_selectElementalExpLabel.text = expPercent.ToString("#0.00") + UIStringDatas.GetString(UIStringDatas.StringData.PercentText, new object[0]);
	}

	/// <summary>
	/// In character mode this does nothing. Otherwise it empties the queue and selection, and
	/// calling CostMaterial sets the cost label to "0".
	/// </summary>
	private void ClearMaterial(bool isCharacter = false)
	{
		if (!isCharacter)
		{
			this.m_workingMaterials.Clear();
			this.m_selectedMaterialItem = null;
			this.m_elementalUpgradeCost = 0;
			this.m_elementalUpgradeExp = 0;
			this.CostMaterial();
			this.SetUpgradeButton();
		}
	}

	/// <summary>
	/// Runs at the end of the upgrade progress animation; the rebuild picks up the new levels and
	/// shows any pending core popup.
	/// </summary>
	public void OnComplteOuterProgress()
	{
		Engine.Instance.UIContainer.DisableDimmer();
		this.SetElementalInfo(this.m_isCharacter);
	}

	public void OnEveryFullExpProgress()
	{
		this.m_newElementalProgressBar.value = 0f;
		this.m_selectElementalProgressBar.value = 0f;
	}

	public void OnFinishedAnimaion(GameObject target)
	{
		this.m_coreElementalLevelupEventTrigger.gameObject.SetActive(false);
	}

	public void OnEffectTweenFinish(GameObject target)
	{
		if (target != null)
		{
			target.SetActive(false);
		}
	}

	[SerializeField]
	[Header("[Base]")]
	private UIToggle[] m_toggleList;

	[SerializeField]
	private GameObject[] m_selectElementalObject;

	[SerializeField]
	private UIButton m_activateElementalButton;

	[SerializeField]
	private UILabel m_activateElementalButtonLabel;

	[SerializeField]
	private UIButton m_elementalDescButton;

	[SerializeField]
	private UIButton m_closeButton;

	[SerializeField]
	[Header("[Left]")]
	private OuterElementalInfo[] m_outerElementalInfo;

	[SerializeField]
	private UITextureLoaderFromAssetBundle m_coreElementalIcon;

	[SerializeField]
	private UILabel m_coreElementalLevelLabel;

	[SerializeField]
	private UIButton m_helpButton;

	[SerializeField]
	[Header("[Left - Info]")]
	private UILabel m_innerElementalLevelLabel;

	[SerializeField]
	private UILabel m_innerElementalValueLabel;

	[SerializeField]
	private UILabel m_outerElementalValueLabel;

	[SerializeField]
	private UILabel m_totalElementalNameLabel;

	[SerializeField]
	private UILabel m_totalElementalValueLabel;

	[SerializeField]
	[Header("[Left - Animation]")]
	private UIAnimationEventTrigger m_coreElementalLevelupEventTrigger;

	[SerializeField]
	private UILabel m_coreElementalLevelupLabel;

	[SerializeField]
	[Header("[Right]")]
	private UITextureLoaderFromAssetBundle m_selectElementalIcon;

	[SerializeField]
	private UILabel m_selectElementalLevelLabel;

	[SerializeField]
	private UILabel m_selectElementalValueLabel;

	[SerializeField]
	private UIButton m_confirmButton;

	[SerializeField]
	private UILabel m_confirmCostLabel;

	[SerializeField]
	private UILabel m_selectElementalExpLabel;

	[SerializeField]
	private UIProgressBar m_newElementalProgressBar;

	[SerializeField]
	private UIProgressEx m_selectElementalProgressBar;

	[SerializeField]
	[Header("[Right - Material]")]
	private MaterialScrollView m_materialList;

	[SerializeField]
	private UILabel m_materialMSG;

	[SerializeField]
	[Header("[Right - Animation]")]
	private GameObject m_selectOuterElementalLevelupEffect;

	[SerializeField]
	private GameObject m_selectOuterElementalExpEffect;

	[SerializeField]
	private UILabel m_selectOuterElementalLevelupLabel;

	[SerializeField]
	private UILabel m_selectOuterElementalExpLabel;

	/// <summary>
	/// The type whose data the dialog shows; it can differ from the class's active type in
	/// m_playerInfo.
	/// </summary>
	public ElementalType m_currentElementalType;

	private CreatureInfo m_playerInfo;

	/// <summary>
	/// Six outer slot entries for the shown type, refreshed by GetElementalLevelInfo on each
	/// rebuild.
	/// </summary>
	private ElementalLevelInfo[] m_currentElementalLevelInfos;

	private int m_classID;

	public Action<int> m_callBack;

	/// <summary>
	/// Slot chosen by SetOuterElementalInfo; every exp, cost and request calculation reads this
	/// slot.
	/// </summary>
	private int m_currentOuterIndex;

	/// <summary>
	/// Minimum of the outer levels, used as the core level.
	/// </summary>
	private int m_currentInnerLevel;

	private int m_currnetInnerValue;

	private int m_currentTotalOuterValue;

	private int m_currentTotalValue;

	/// <summary>
	/// Set by CheckOuterLevelup and consumed by SetTotalElementalInfo.
	/// </summary>
	private bool m_coreElementalLevelupFlag;

	/// <summary>
	/// Queued material stacks with chosen counts, kept until ClearMaterial or a type switch.
	/// </summary>
	private readonly List<StackInventoryItem> m_workingMaterials = new List<StackInventoryItem>();

	private int m_elementalUpgradeCost;

	private int m_elementalUpgradeExp;

	private StackInventoryItem m_selectedMaterialItem;

	/// <summary>
	/// When true, the right-hand panel and the material handling are skipped.
	/// </summary>
	private bool m_isCharacter;
}
