/*
 * Runs a crafting panel that lists the recipes of one ProducedType, lets the player pick a recipe
 * and a batch count, and sends the production request to the game server. SetData builds the list
 * once and then selects an entry through that entry's OnClickRenderer, which calls back into
 * OnClickListRenderer to set m_selectedProducedID. Most helpers look up the dictionary by
 * m_selectedProducedID, so a selection must exist before they run. The minus, plus and max buttons
 * and the progress bar all change m_expectedResultCount and redraw through SetResultData. A
 * successful reply updates the inventory, shows the reward dialogs, refreshes the list and
 * requests a mission sync.
 */
using Assets.Script.Engine;
using ServerLibrary.Packets;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Script.Common;

public class MakingStackItemDialog : MonoBehaviour
{
	public ProducedType m_producedType;
	public MakingStackItemRenderer m_makingStackItemRendererPrefab;
	public MakingMaterialRenderer m_makingMaterialRendererPrefab;
	public UIGrid m_materialUIGrid;
	public UIGrid m_resultUIGrid;
	public UIScrollView m_resultUIScrollView;
	public UIProgressBar m_uiProgressBar;
	public UILabel m_titleLabel;
	public UILabel m_DescLabel;
	public UILabel m_possibleCountLabel;
	public UILabel m_resultCountLabel;
	public UILabel m_noticeLabel;
	public UIButton m_minusButton;
	public UIButton m_plusButton;
	public UIButton m_maxButton;
	public UIButton m_makingButton;
	public UISprite m_makingButtonIconSprite;
	public UILabel m_makingButtonPriceLabel;
	public UILabel m_makingButtonLabel;
	/// <summary>
	/// Upper bound on batches per request; SetData lowers it to 1 for Guardian_Equip and it stays 1
	/// for the life of this component.
	/// </summary>
	[Header("제작할 수 있는 최대 갯수")]
	public int m_limitedMaxCount = 20;

	/// <summary>
	/// Keyed by ItemProducedID, which is the same id stored in m_selectedProducedID and sent in the
	/// request.
	/// </summary>
	private readonly Dictionary<int, MakingStackItemRenderer> m_stackItemRendererList = new Dictionary<int, MakingStackItemRenderer>();
	private readonly List<MakingMaterialRenderer> m_materialRendererList = new List<MakingMaterialRenderer>();
	/// <summary>
	/// Number of batches to make; the displayed item total is this times m_oneCellCount.
	/// </summary>
	private int m_expectedResultCount = 1;
	/// <summary>
	/// RewardCount of the selected recipe, i.e. items received per batch.
	/// </summary>
	private int m_oneCellCount = 1;
	/// <summary>
	/// -1 means no entry is selected yet, which OnProgressBarValueChange checks before reading the
	/// dictionary.
	/// </summary>
	private int m_selectedProducedID = -1;
	private PurchaseType m_purchaseType = PurchaseType.None;
	private int m_price;
	private int m_maxCount;
	/// <summary>
	/// True when owned materials would allow more batches than m_limitedMaxCount; picks which
	/// notice the plus and max buttons show.
	/// </summary>
	private bool m_isOverLimitedMax;
	/// <summary>
	/// Holds the reward between the server reply and the reward dialog; CreateRewardItemDialog
	/// clears both fields.
	/// </summary>
	private StackInventoryItem _tmpStackInventoryItem;
	private InventoryItem _tmpInventoryItem;

	void Awake()
	{
		m_possibleCountLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MakingPossibleCount);
		m_makingButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MakingTitle);
	}
	
	public void SetData(int producedId)
	{
		if (m_producedType == ProducedType.Guardian_Equip)
			m_limitedMaxCount = 1;
		
		// The list is built only on the first call; later calls reuse the existing entries and
		// only reselect.
		if (m_stackItemRendererList.Count <= 0)
		{
			var itemProducedInfos = ItemProducedTable.GetItemProducedInfosByProduceType(m_producedType);
			var count = 0;

			for (var i = 0; i < itemProducedInfos.Length; i++)
			{
				// Only Item rewards are filtered by class; every other reward type is always
				// listed.
				if (itemProducedInfos[i].RewardType == ProducedRewardType.Item)
				{
					var itemInfo = ItemTable.GetItemInfo(new ItemTableID(itemProducedInfos[i].RewardID));
					if (itemInfo == null)
						continue;

					if (Engine.Instance.Player != null)
					{
						// Keeps items whose class matches the player's or equals 10; with no
						// player, no class filter applies.
						if (itemInfo.ClassID.RawValue != Engine.Instance.Player.ClassID && itemInfo.ClassID.RawValue != 10)
							continue;
					}
				}

				// count advances only when an entry is created, so renderer indexes stay
				// contiguous after skipped rows.
				CreateMakingItemListRenderer(count++, itemProducedInfos[i]);
			}
		}

		if (m_stackItemRendererList != null && m_stackItemRendererList.Count > 0)
		{
			m_resultUIGrid.Reposition();
			m_resultUIScrollView.ResetPosition();

			// Falls back to the first dictionary entry when producedId is -1 or unknown.
			var isValidPID = producedId != -1 && m_stackItemRendererList.ContainsKey(producedId);
			var targetRenderer = isValidPID ? m_stackItemRendererList[producedId] : m_stackItemRendererList.First().Value;
			// This click sets m_selectedProducedID through OnClickListRenderer, which
			// ResetResultData below depends on.
			targetRenderer.OnClickRenderer();
			targetRenderer.SetToggleValue(true);

			var index = targetRenderer.RendererIndex;
			var isMax = 0;
			if (m_stackItemRendererList.Count > 4 && index + 1 >= m_stackItemRendererList.Count)
				isMax = 1;

			// Example with 10 entries: index 3 gives 3/10 = 0.3, index 0 gives 0, and the last
			// index gives 1; with 4 or fewer entries the last index gives 0.
			var ScrollAmountY = index > 0 && index + 1 < m_stackItemRendererList.Count ? (float)index / (float)m_stackItemRendererList.Count : isMax;

			m_resultUIScrollView.SetDragAmount(0, ScrollAmountY, false);
		}

		// Runs only when a renderer was created, because every path below indexes the dictionary by
		// m_selectedProducedID.
		if (m_stackItemRendererList.Count > 0)
			ResetResultData();
	}

	public void RefreshMakingItemDatas()
	{
		RefreshMakingListDatas();
		SetMaterialRenderers();
		ResetResultData();
	}
	private void RefreshMakingListDatas()
	{
		foreach (var item in m_stackItemRendererList)
			item.Value.ReFreshDatas();
	}

	private void ResetResultData()
	{
		// The count drops back to 1 even when no batch can be made; the disabled button covers
		// that case.
		m_expectedResultCount = 1;
		m_maxCount = GetMaxResultCount();
		m_makingButton.isEnabled = m_maxCount > 0;

		SetResultData();
		SetProgressBarPos();
	}

	private void CreateMakingItemListRenderer(int index, ItemProducedInfo info)
	{
		if (m_makingStackItemRendererPrefab == null)
			return;

		var renderer = Instantiate(m_makingStackItemRendererPrefab);
		renderer.transform.parent = m_resultUIGrid.transform;
		renderer.transform.localPosition = Vector3.zero;
		renderer.transform.localScale = Vector3.one;
		renderer.name = "Renderer" + index;
		renderer.SetData(index, info, OnClickListRenderer);
		// Dictionary.Add throws if two recipes share an ItemProducedID.
		m_stackItemRendererList.Add(info.ItemProducedID, renderer);
	}
	
	private void OnClickListRenderer(int producedId)
	{
		// Clicking the already selected entry keeps the current count and labels.
		if (m_selectedProducedID == producedId)
			return;
		
		m_selectedProducedID = producedId;
		var producedInfo = m_stackItemRendererList[m_selectedProducedID].ItemProducedInfo;

		m_titleLabel.text = producedInfo.Title;
		m_DescLabel.text = producedInfo.BackExplanation;

		// Must run after m_selectedProducedID is assigned, because GetMaxResultCount looks up the
		// selected recipe.
		m_maxCount = GetMaxResultCount();
		m_makingButton.isEnabled = m_maxCount > 0;
		m_purchaseType = producedInfo.NeedType;
		m_expectedResultCount = 1;
		m_oneCellCount = producedInfo.RewardCount;

		SetPurchaseIcon(producedInfo.NeedType);
		SetMaterialRenderers();
		SetResultData();
		SetProgressBarPos();
	}

	private void SetPurchaseIcon(PurchaseType type)
	{
		var iconType = UIUnitConverter.PurchaseTypeToIconImageString(type);
		if (!string.IsNullOrEmpty(iconType))
		{
			m_makingButtonIconSprite.spriteName = iconType;
		}
	}

	/// <summary>
	/// Material rows are pooled: new rows are created only when needed, reused on later selections,
	/// and extra rows are left hidden.
	/// </summary>
	private void SetMaterialRenderers()
	{
		InActiveAllMaterialRenderers();

		var materialDatas = m_stackItemRendererList[m_selectedProducedID].ItemProducedInfo.StackMaterials;
		for (var i = 0; i < materialDatas.Length; i++)
		{
			if (m_materialRendererList.Count <= i)
				CreateMaterialRenderer(i);
			
			m_materialRendererList[i].SetData(materialDatas[i], OnClickMaterialItem);
			m_materialRendererList[i].gameObject.SetActive(true);
		}
		m_materialUIGrid.Reposition();
	}

	private void CreateMaterialRenderer(int index)
	{
		if (m_makingMaterialRendererPrefab == null)
			return;

		var renderer = Instantiate(m_makingMaterialRendererPrefab);
		renderer.transform.parent = m_materialUIGrid.transform;
		renderer.transform.localPosition = Vector3.zero;
		renderer.transform.localScale = Vector3.one;
		renderer.name = "MaterialRenderer" + index;
		m_materialRendererList.Add(renderer);
	}

	private void InActiveAllMaterialRenderers()
	{
		for (var i = 0; i < m_materialRendererList.Count; i++)
			m_materialRendererList[i].gameObject.SetActive(false);
	}

	private void OnClickMaterialItem(StackItemTableID stackItemTableId, int needCount)
	{
		Engine.Instance.UIContainer.CreateMakingMaterialInfoDialog(stackItemTableId);
	}

	private void SetResultData()
	{
		SetTotalPrice();
		// Example: 3 batches of 5 items shows "15"; the "##,##0" format adds group separators and
		// shows "0" for zero.
		m_resultCountLabel.text = (m_expectedResultCount * m_oneCellCount).ToString("##,##0");
		m_makingButtonPriceLabel.text = m_price.ToString("##,##0");
		// Every pooled row gets the batch count, hidden rows included.
		for (var i = 0; i < m_materialRendererList.Count; i++)
		{
			m_materialRendererList[i].SetCountText(m_expectedResultCount);
		}
	}

	private void SetTotalPrice()
	{
		var info = m_stackItemRendererList[m_selectedProducedID].ItemProducedInfo;
		// Example: 3 batches with NeedCount 200 costs 600 of the m_purchaseType currency.
		m_price = m_expectedResultCount * info.NeedCount;
	}

	/// <summary>
	/// For each material, computes the batches its owned stack covers (integer division), takes the
	/// smallest, and caps it at m_limitedMaxCount. Example: owning 25 and 7 with needs of 5 and 2
	/// gives 5 and 3, so 3. Returns 0 if the recipe has no materials or any material is missing
	/// from the inventory.
	/// </summary>
	private int GetMaxResultCount()
	{
		var producedInfo = m_stackItemRendererList[m_selectedProducedID].ItemProducedInfo;

		if (producedInfo.StackMaterialCount <= 0)
			return 0;

		var materials = producedInfo.StackMaterials;
		var maxCounts = new int[producedInfo.StackMaterialCount];

		var index = 0;
		for (var i = 0; i < materials.Length; i++)
		{
			var stackItem = Engine.Instance.InventoryManager.GetStackInventoryItem(materials[i].StackItemId);

			if (stackItem == null)
			{
				m_isOverLimitedMax = false;
				return 0;
			}

			maxCounts[index++] = stackItem.Count / materials[i].NeedCount;
		}

		var min = maxCounts.Min();

		m_isOverLimitedMax = min > m_limitedMaxCount;

		return min > m_limitedMaxCount ? m_limitedMaxCount : min;
	}

	/// <summary>
	/// Fades the notice in, waits two seconds, then plays the tween in reverse; the label is hidden
	/// when the reverse play finishes.
	/// </summary>
	private IEnumerator ShowNotice(string noticeString)
	{
		m_noticeLabel.text = noticeString;
		var ta = m_noticeLabel.GetComponent<TweenAlpha>();
		if (ta != null)
		{
			if (!ta.gameObject.activeSelf)
			{
				ta.gameObject.SetActive(true);
			}
			ta.ResetToBeginning();
			ta.PlayForward();

			yield return new WaitForSeconds(2f);

			// Added as a one-shot only after the wait, so the fade-in's finish does not hide the
			// label.
			EventDelegate.Add(ta.onFinished, OnFinishedNoticeTween, true);
			ta.ResetToBeginning();
			ta.PlayReverse();
		}
	}

	private void OnFinishedNoticeTween()
	{
		m_noticeLabel.gameObject.SetActive(false);
	}

	public void OnClickButtons(GameObject targetGameObject)
	{
		if (targetGameObject == m_minusButton.gameObject)
		{
			if (m_expectedResultCount <= 1)
				return;

			m_expectedResultCount--;
			SetProgressBarPos();
		}
		else if (targetGameObject == m_plusButton.gameObject)
		{
			// At the maximum, the notice depends on the cause: the cap, shown in items (e.g. 20
			// batches × 5 = 100), or a shortage of materials.
			if (m_expectedResultCount >= m_maxCount)
			{
				if(m_isOverLimitedMax)
				{
					Engine.Instance.UIContainer.HudScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.MakingLimitedMaxCount, m_limitedMaxCount * m_oneCellCount));
				}
				else
				{
					StartCoroutine(ShowNotice(UIStringDatas.GetStringData(UIStringDatas.StringData.MakingNotEnoughMaterials)));
				}
				return;
			}

			m_expectedResultCount++;
			SetProgressBarPos();
		}
		else if (targetGameObject == m_maxButton.gameObject)
		{
			// With no batch possible the count stays 1, while the making button remains disabled.
			m_expectedResultCount = m_maxCount > 0 ? m_maxCount : 1;
			SetProgressBarPos();
			if (m_isOverLimitedMax)
				Engine.Instance.UIContainer.HudScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.MakingLimitedMaxCount, m_limitedMaxCount * m_oneCellCount));
		}
		else if (targetGameObject == m_makingButton.gameObject)
		{
			// Checks the price in the recipe's currency; if it falls short, a not-enough-goods
			// dialog is shown and nothing is sent.
			if (!CheckEnoughGoods())
				return;

			RequestMakingPacket();
		}
	}
	
	private void RequestMakingPacket()
	{
		var packet = new ItemProducedRequestPacket();
		packet.ItemProducedID = m_selectedProducedID;
		// Sends the batch count, not the item total.
		packet.ProducedCount = m_expectedResultCount;

		var boomerang = new PacketBoomerangForGameServer<ItemProducedRequestPacket, ItemProducedConfirmPacket>(packet);

		// The reply is handled in OnRecievedUpgradePacket.
		StartCoroutine(boomerang.Go(this, OnRecievedUpgradePacket, true));
    }

	private void OnRecievedUpgradePacket(ItemProducedConfirmPacket packet)
	{
		// Replies other than Success are not acted on here.
		if (packet.Result == PacketErrorCode.Success)
		{
			var invenManager = Engine.Instance.InventoryManager;
			
			invenManager.RefreshStackItem(packet.MaterialInfos);
			invenManager.RefreshStackItem(packet.StackInventoryItems);
			invenManager.AddOrAppendItem(packet.InventoryItems);
			invenManager.RemoveItem(packet.ItemMaterialIDs);
			invenManager.RemoveItem(packet.SeedItemID);
			invenManager.CurrentGold = packet.Gold;
			invenManager.CurrentGem = packet.Gem;

			if (m_stackItemRendererList[m_selectedProducedID].ItemProducedInfo.RewardType == ProducedRewardType.StackItem)
			{
				var stackItemID = new StackItemTableID(m_stackItemRendererList[m_selectedProducedID].ItemProducedInfo.RewardID);
				// Built before RefreshMakingItemDatas resets m_expectedResultCount to 1, so the
				// total reflects the batches just made.
				_tmpStackInventoryItem = new StackInventoryItem(stackItemID, m_expectedResultCount * m_oneCellCount, 0);
			}
			else
			{
				_tmpInventoryItem = packet.InventoryItems[0];

			}

			// The effect dialog gets CreateRewardItemDialog as its callback, so the reward dialog
			// follows the effect.
			CreateResutEffectDialog();
			RefreshMakingItemDatas();
			StartCoroutine(RequestMissionUpdate());
		}
	}

	private void CreateResutEffectDialog()
	{
		Engine.Instance.UIContainer.CreateMakingResultEffectDialog(CreateRewardItemDialog);
	}

	private void CreateRewardItemDialog()
	{
		// The stack reward is checked first.
		if (_tmpStackInventoryItem != null)
		{
			Engine.Instance.UIContainer.CreateItemBuyResultDialog(_tmpStackInventoryItem, UIDefines.ItemRecieveType.Making);
		}

		else if (_tmpInventoryItem != null)
		{
			Engine.Instance.UIContainer.CreateItemBuyResultDialog(_tmpInventoryItem, UIDefines.ItemRecieveType.Making, null, -1, PurchaseType.PurchaseCash, -1);

		}

		_tmpStackInventoryItem = null;
		_tmpInventoryItem = null;
	}


	private bool CheckEnoughGoods()
	{
		if (UIUnitConverter.IsPossiblePurchase(m_purchaseType, m_price))
		{
			return true;
		}
		else
		{
			Engine.Instance.UIContainer.CreateNotEnoughGoodsDialog(0, m_purchaseType, m_price);
			return false;
		}
	}

	/// <summary>
	/// Full bar when at most one batch is possible, empty at a count of 1, otherwise count over
	/// max; e.g. 4 of 10 gives 0.4. Labels are redrawn afterwards.
	/// </summary>
	private void SetProgressBarPos()
	{
		var progressValue = 0f;

		if (m_maxCount <= 1)
		{
			progressValue = 1f;
		
		}
		else if (m_expectedResultCount > 1)
		{
			progressValue = (float)m_expectedResultCount / (float)m_maxCount;
		}

		m_uiProgressBar.value = progressValue;
		SetResultData();
	}

	public void OnProgressBarValueChange()
	{
		if (m_selectedProducedID == -1)
			return;

		// Inverse of SetProgressBarPos: a value of 0.45 with max 10 gives 4.5, truncated to 4;
		// results below 1 become 1.
		var remainCount = m_uiProgressBar.value * m_maxCount;
		m_expectedResultCount = (int)remainCount == 0 ? 1 : (int)remainCount;
		SetResultData();
	}

	/// <summary>
	/// Asks the server for updated mission states after production and waits for the reply.
	/// </summary>
	private IEnumerator RequestMissionUpdate()
	{
		var packet = new MissionStatusUpdateRequestPacket();
		var boomerang = new PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket>(packet);

		yield return StartCoroutine(boomerang.Go(this, OnMissionStatusUpdateConfirmPacket, true));
		if (boomerang.Result != PacketBoomerangResult.Success)
		{
			yield break;
		}
	}

	private void OnMissionStatusUpdateConfirmPacket(MissionStatusUpdateConfirmPacket packet)
	{
		var missionSyncDatas = packet.UpdatedMissions;
		// Merges the server's updated missions into MissionTable.
		MissionTable.AppendOrRefreshSyncData(missionSyncDatas);
	}
}
