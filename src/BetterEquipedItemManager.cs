using UnityEngine;
using System.Collections.Generic;
using ServerLibrary.Packets;
using Engine = Assets.Script.Engine;

/// <summary>좋은 장비 체크 및 팝업 매니저.</summary>
public class BetterEquipedItemManager
{
	/// <summary>장착되지 않은 장비중 플레이어 포인트 대비 좋은 장비</summary>
	private InventoryItem[] m_betterEquipedItem;

	/// <summary>착용 요청중인 장비의 Item ID.</summary>
    private ItemID m_lockedItemID;
	/// <summary>변환되기 이전의 체력 총합치.</summary>
	private int m_curHp;
	/// <summary>변환되기 이전의 공격력 총합치.</summary>
	private int m_curOffence;
	/// <summary>변환되기 이전의 방어력 총합치.</summary>
	private int m_curDefense;
	
	/// <summary>장비를 바꿨을때 이벤트.</summary>
	public delegate void OnEquipEvent();
	private OnEquipEvent onEquipEvent;

	/// <summary>장비 이벤트를 추가하거나 제거하는 함수.</summary>
	/// <param name="equipEvent">장비 이벤트.</param>
	/// <param name="isAdd">true일 경우 추가, false일 경우 제거.</param>
	public void AddOrRemoveEquipEvent(OnEquipEvent equipEvent, bool isAdd)
	{
		if (equipEvent == null)
			return;
		
		if (isAdd)
		{
			// Adding the same handler twice registers it twice, so it would fire twice per equip.
			onEquipEvent += equipEvent;
		}
		else
		{
			if (onEquipEvent != null)
				onEquipEvent -= equipEvent;
		}
	}

	/// <summary>좋은 장비 체크 여부 함수.</summary>
	public void CheckBetterEquip()
	{
		// Resetting the locked ID starts a fresh cycle before the candidate list is rebuilt.
		m_lockedItemID = ItemID.Invalid;

		m_betterEquipedItem = Engine.Engine.Instance.InventoryManager.GetBetterEquipedItem();
		if (m_betterEquipedItem == null || m_betterEquipedItem.Length == 0) return;

		GetBetterEquipedItem();		
	}

	/// <summary>착용하지 않은 장비중 가장 좋은 장비 체크 함수.</summary>
	private void GetBetterEquipedItem()
	{
		if (m_betterEquipedItem == null || m_betterEquipedItem.Length == 0) return;
			
	    // Candidates are shown one at a time from the front; the first entry is shown without a
	    // level check, and only the remaining entries are filtered by RequireLv.
	    InventoryItem endItem = m_betterEquipedItem[0];
		
		if (endItem == null)
		{
			Debug.LogError("m_betterEquipedItem[0] is null");
			return;
		}
		
		// Length is at least 1 here, so this branch always runs and the list shrinks by one per
		// popup until it is empty.
		if (m_betterEquipedItem.Length >= 1)
		{
			List<InventoryItem> tempList = new List<InventoryItem>();
			for (int i = 1; i < m_betterEquipedItem.Length; i++)
			{
				if (m_betterEquipedItem[i].Info.RequireLv <= Engine.Engine.Instance.Player.Stat.Level.RawValue)
				{
                	tempList.Add(m_betterEquipedItem[i]);
				}
			}
			// For example, four candidates with one above player level leave two for the next
			// round.
			m_betterEquipedItem = tempList.ToArray();	
		}
		else
		{					
			m_betterEquipedItem = null;
		}

		
		// Both confirm and cancel lead back to GetBetterEquipedItem, which walks the remaining
		// list until it is empty.
		Engine.Engine.Instance.UIContainer.CreateBetterEquipedItemDialog(endItem, OnConfirm, OnCancel);
	}

	/// <summary>현재 착용할려고 하는 장비 스탯 확인.</summary>
	/// <param name="item">착용할 아이템 ID.</param>
	public void OnConfirm(ItemID item)
	{
		// 현재 스텟...
		m_curHp = Engine.Engine.Instance.Player.Stat.TotalMaxHp.Int;
		// Totals are captured before the request so the result dialog can show before and after
		// values.
		m_curOffence = Engine.Engine.Instance.Player.Stat.TotalOffence.Int;
		m_curDefense = Engine.Engine.Instance.Player.Stat.TotalDefence.Int;
		m_lockedItemID = item;

		InventoryItem equipItem = Engine.Engine.Instance.InventoryManager.GetBagItem(item);
		
		ItemEquipRequestPacket packet = new ItemEquipRequestPacket(item);
		// 무기아니면 귀걸이, 목걸이, 방어구, 신발
		packet.EquipIndex = ItemTypeHelper.ToEquipIndex(equipItem.Info.Type)[0];
		PacketBoomerangForGameServer<ItemEquipRequestPacket, ItemEquipConfirmPacket> instance = new PacketBoomerangForGameServer<ItemEquipRequestPacket, ItemEquipConfirmPacket>(packet);    
		Engine.Engine.Instance.UIContainer.StartCoroutine(instance.Go(Engine.Engine.Instance.UIContainer, OnItemEquipConfirmReceived, true));
	}
	
	/// <summary>온라인 장비 착용 확인.</summary>
	/// <param name="packet">온라인 장비 착용 패킷.</param>
	public void OnItemEquipConfirmReceived(ItemEquipConfirmPacket packet) 
	{
		if(packet.Success)
		{
			// The item is looked up again by the locked ID because the bag could change while the
			// request was pending.
			InventoryItem equipItem = Engine.Engine.Instance.InventoryManager.GetBagItem(m_lockedItemID);
			Engine.Engine.Instance.InventoryManager.EquipItem(m_lockedItemID, ItemTypeHelper.ToEquipIndex(equipItem.Info.Type)[0]);
			Engine.Engine.Instance.InventoryManager.RemoveNewArrivalItem(m_lockedItemID);
			m_lockedItemID = ItemID.Invalid;
			BetterEquipedItemChangeValueListDialog dialog = Engine.Engine.Instance.UIContainer.CreateBetterEquipedItemChangeValueListDialog();
			// Closing the result dialog shows the next candidate.
			dialog.OnConfirmation += OnConfirmation;
			dialog.SetData(m_curHp, m_curOffence, m_curDefense, Engine.Engine.Instance.Player.Stat.TotalMaxHp.Int, Engine.Engine.Instance.Player.Stat.TotalOffence.Int, Engine.Engine.Instance.Player.Stat.TotalDefence.Int);
			if(onEquipEvent != null)
			{
				onEquipEvent();
			}
		}
	}
	
	/// <summary>장비 착용이 끝나고 확인버튼을 누르면 다시 체크.</summary>
	private void OnConfirmation()
	{
		GetBetterEquipedItem();
	}
	
	/// <summary>장비 착용이 끝나고 취소버튼을 누르면 다시 체크.</summary>
	private void OnCancel()
	{
		GetBetterEquipedItem();
	}
}
