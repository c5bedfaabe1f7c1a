using System;
using System.Collections.Generic;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.SharedStorage;
using UnityEngine;

/// <summary>
/// The shared storage as the client knows it: filled once by ReqStorageInfo, then kept in step by
/// the moves between bag and storage that InventoryManager confirms. Pets are counted apart, as
/// they have their own storage limit.
/// </summary>
public class StorageManager
{
	private readonly List<InventoryItem> m_items = new List<InventoryItem>();
	private readonly List<StackInventoryItem> m_stackItems = new List<StackInventoryItem>();
	private bool m_dirtyFlag;

	/// <summary>
	/// True once the storage contents have been received.
	/// </summary>
	public bool StorageFilled { get; private set; }

	public bool DirtyFlag
	{
		get { return m_dirtyFlag; }
	}

	public void ClearDirty()
	{
		m_dirtyFlag = false;
	}

	/// <summary>
	/// Items other than pets.
	/// </summary>
	public int GetTotalCount
	{
		get
		{
			int count = 0;
			for (int i = 0; i < m_items.Count; i++)
			{
				if (m_items[i].Info.Type != ItemType.Pet)
				{
					count++;
				}
			}
			return count;
		}
	}

	public int GetTotalPetCount
	{
		get { return m_items.Count - GetTotalCount; }
	}

	/// <summary>
	/// Asks the server for the storage contents and replaces what is held with them; onComplete
	/// runs only when the answer is a success.
	/// </summary>
	public void ReqStorageInfo(Action onComplete)
	{
		var boomerang = new PacketBoomerangForGameServer<SharedStorageInfoRequestPacket, SharedStorageInfoConfirmPacket>(new SharedStorageInfoRequestPacket());
		MonoBehaviour mono = StaticMonoBehaviour.Instance;
		mono.StartCoroutine(boomerang.Go(mono, (ack) =>
		{
			if (!ack.IsSuccess)
			{
				return;
			}

			m_items.Clear();
			m_stackItems.Clear();
			if (ack.InventoryItems != null)
			{
				m_items.AddRange(ack.InventoryItems);
			}
			if (ack.StackInventoryItems != null)
			{
				m_stackItems.AddRange(ack.StackInventoryItems);
			}
			StorageFilled = true;
			m_dirtyFlag = true;

			if (onComplete != null)
			{
				onComplete();
			}
		}));
	}

	/// <summary>
	/// Puts the item in storage, replacing the one of the same ID if it is there.
	/// </summary>
	public void AddOrAppendInventoryItem(InventoryItem item)
	{
		if (item == null)
		{
			return;
		}
		for (int i = 0; i < m_items.Count; i++)
		{
			if (m_items[i].ID == item.ID)
			{
				m_items[i] = item;
				m_dirtyFlag = true;
				return;
			}
		}
		m_items.Add(item);
		m_dirtyFlag = true;
	}

	public void RemoveItem(ItemID id)
	{
		for (int i = 0; i < m_items.Count; i++)
		{
			if (m_items[i].ID == id)
			{
				m_items.RemoveAt(i);
				m_dirtyFlag = true;
				return;
			}
		}
	}

	/// <summary>
	/// Sets the count of a stack in storage to what the server reports; 0 takes the stack out.
	/// </summary>
	public void RefreshStackItem(StackItemTableID tableId, int count, int remainSec)
	{
		if (tableId == StackItemTableID.Invalid)
		{
			return;
		}
		for (int i = 0; i < m_stackItems.Count; i++)
		{
			if (m_stackItems[i].StackItemTableID == tableId)
			{
				if (count <= 0)
				{
					m_stackItems.RemoveAt(i);
				}
				else
				{
					m_stackItems[i] = new StackInventoryItem(tableId, count, remainSec);
				}
				m_dirtyFlag = true;
				return;
			}
		}
		if (count > 0)
		{
			m_stackItems.Add(new StackInventoryItem(tableId, count, remainSec));
			m_dirtyFlag = true;
		}
	}

	/// <summary>
	/// Null when the item is not in storage.
	/// </summary>
	public InventoryItem GetInventoryItem(ItemID id)
	{
		for (int i = 0; i < m_items.Count; i++)
		{
			if (m_items[i].ID == id)
			{
				return m_items[i];
			}
		}
		return null;
	}

	/// <summary>
	/// The stored items of a category (a tab of the storage dialog).
	/// </summary>
	public List<InventoryItem> GetInventoryItem(ItemCategory category)
	{
		var items = new List<InventoryItem>();
		for (int i = 0; i < m_items.Count; i++)
		{
			if (ItemTypeHelper.IsInCategory(m_items[i].Info.Category, category))
			{
				items.Add(m_items[i]);
			}
		}
		return items;
	}

	/// <summary>
	/// Null when the stack is not in storage.
	/// </summary>
	public StackInventoryItem GetStackInventoryItem(StackItemTableID tableId)
	{
		for (int i = 0; i < m_stackItems.Count; i++)
		{
			if (m_stackItems[i].StackItemTableID == tableId)
			{
				return m_stackItems[i];
			}
		}
		return null;
	}

	public List<StackInventoryItem> GetStackInventoryItems()
	{
		return new List<StackInventoryItem>(m_stackItems);
	}
}
