/*
 * Keeps the client's treasure-chest state keyed by each box's sort number. Each box is wrapped
 * with the local time it was stored, so its remaining timer can count down locally. An open slot
 * index of -1 marks a chest waiting in the inventory, and any other index is an opening slot. A
 * successful info reply replaces the whole state through Reflash, and the queries derive slot
 * counts, lists and the badge from that state. A pending new-box notice is held until ShowNewBox
 * shows it and clears it.
 */
using System.Collections;
using System.Collections.Generic;
using ServerLibrary.Packets;
using System;
using System.Linq;
using Assets.Script.Engine;
using Assets.Script.SocialPlatform;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class TreasureChestManager
{
	/// <summary>
	/// Pairs a server box item with the local game time it was stored, so the remaining seconds can
	/// be recomputed later.
	/// </summary>
	public class WrappedTreasureBoxItem
	{
		public WrappedTreasureBoxItem()
		{
		}
		public WrappedTreasureBoxItem(TreasureBoxItem item)
		{
			m_item = item;
			m_currentTime = Util.GetGameTimeSince();
		}

		public TreasureBoxItem m_item = new TreasureBoxItem();
		public DateTime m_currentTime;


		/// <summary>
		/// Subtracts the whole seconds elapsed since storing from the server's remaining time. For
		/// example, 100 s remaining and 30.7 s elapsed gives 70, and the result goes negative once
		/// the timer has passed.
		/// </summary>
		public int GetRemainTime()
		{
			double DiffTime = (Util.GetGameTimeSince() - m_currentTime).TotalSeconds;
			return m_item._RemainTime - (int)DiffTime;
		}
	}

	//시스템 - 상자함 등급에 채굴 상자 활성화 몇개인지에 따라 동일
	//뉴표시유무 , 뱃지갯수표시 

	public enum ETreasureBadgeType
	{
		None,
		InvenCount_1,
		InvenCount_2,
		InvenCount_3,
		InvenCount_4,
		InvenCount_5,
		/// <summary>
		/// BadgeType casts the inventory chest count straight into this enum, so the InvenCount
		/// members must stay in order right after None.
		/// </summary>
		New_Badge,
	}
	public const int MAX_TREASURE_COUNT = 5;
	public const int MAX_TREASURE_RELEASE_COUNT = 3;
	/// <summary>
	/// Open slot index meaning the chest is in no opening slot.
	/// </summary>
	private const int OpenSlotClose = -1;

	public enum ETreasureChestGredeType
	{
		Normal = 1,   // 일반
		Luxury = 2,   // 고급
		Rare = 3,	  // 희귀
		Hero = 4,     // 영웅
		Legend = 5,   // 전설
		Deification = 6,	  // 신화
	}

	private readonly Dictionary<Int64, WrappedTreasureBoxItem> m_ChestList = new Dictionary<Int64, WrappedTreasureBoxItem>();
	private int m_releaseSlotMaxCount = 1;
	private TreasureBoxItem NewTreasureBoxItem = null;
	/// <summary>
	/// A value of 0 selects the reward notice, a positive value the full notice, and -1 means
	/// nothing is pending.
	/// </summary>
	private int NewTypeNum = -1; // -1이 디폴트 
	public void SetNewBox(TreasureBoxItem item, int type) { NewTreasureBoxItem = item; NewTypeNum = type; }
	public TreasureBoxItem GetNewItem() { return NewTreasureBoxItem; }
	/// <summary>
	/// Shows at most one notice for the stored box and then clears the pending state.
	/// </summary>
	public void ShowNewBox()
	{
		if (NewTypeNum == 0)
		{
			Engine.Instance.UIContainer.TreasureChestRewardNotice(NewTreasureBoxItem._ItemTableID);
		}
		else if (NewTypeNum > 0)
		{
			Engine.Instance.UIContainer.TreasureChestFullNotice();
		}
		NewTypeNum = -1;
		NewTreasureBoxItem = null;
	}
	public int ReleaseSlotMaxCount
	{
		get { return m_releaseSlotMaxCount; }
		set { m_releaseSlotMaxCount = value; }
	}
	/// <summary>
	/// Counts the chests currently in an opening slot.
	/// </summary>
	public int GetReleaseSlotCount()
	{
		return m_ChestList.Count(wappedTreasureBoxItem => wappedTreasureBoxItem.Value.m_item._OpenSlotIndex != OpenSlotClose);
	}

	#region Test
	bool IsTestDataSet = false;
	public void TestData()
	{
		if (IsTestDataSet)
			return;

		IsTestDataSet = true;

		AddTreasureChest(3, 0, 2, 0);
		AddTreasureChest(4, 2, 4, 1000);
		AddTreasureChest(1, -1, 2, 10000);
		AddTreasureChest(0, -1, 6, 100000);
		AddTreasureChest(2, -1, 5, 50600);
	}
	#endregion Test

	/// <summary>
	/// Replaces all local state with the server's, including the open slot limit, and stamps every
	/// box with the current game time.
	/// </summary>
	public void Reflash(TreasureBoxInfos infos)
	{
		Clear();

		ReleaseSlotMaxCount = infos._OpenSlotMaxCount;

		foreach (TreasureBoxItem item in infos._TreasureBoxItems)
		{
			AddTreasureChest(item);
		}
	}

	private void Clear()
	{
		m_ChestList.Clear();
		m_releaseSlotMaxCount = 1;
	}

	private void AddTreasureChest(long sortNum, int openSlotIndex, int itemTalbeId, int RemainTime)
	{
		TreasureBoxItem item = new TreasureBoxItem
		{
			_SortNum = sortNum,
			_OpenSlotIndex = openSlotIndex,
			_ItemTableID = itemTalbeId,
			_RemainTime = RemainTime
		};
		AddTreasureChest(item);
	}

	/// <summary>
	/// A new sort number gets a fresh wrapper. An existing one has its item replaced and its
	/// timestamp reset, so its countdown restarts from the new _RemainTime. The method always
	/// returns true.
	/// </summary>
	public bool AddTreasureChest(TreasureBoxItem item)
	{
		if (!m_ChestList.ContainsKey(item._SortNum))
		{
			WrappedTreasureBoxItem boxItem = new WrappedTreasureBoxItem(item);
			m_ChestList.Add(item._SortNum, boxItem);
		}
		else
		{
			m_ChestList[item._SortNum].m_item = item;
			m_ChestList[item._SortNum].m_currentTime = DateTime.Now;
		}

		return true;
	}

	public void RemoveChest(long sortNum)
	{
		m_ChestList.Remove(sortNum);
	}

	/// <summary>
	/// Returns the first chest in the given opening slot, or null. Passing an int selects this
	/// overload, while a long selects the key lookup below.
	/// </summary>
	public WrappedTreasureBoxItem GetTreasureItem(int openslotIndex)
	{
		foreach (KeyValuePair<long, WrappedTreasureBoxItem> item in m_ChestList)
		{
			if (item.Value.m_item._OpenSlotIndex == openslotIndex)
				return item.Value;
		}

		return null;
	}

	public WrappedTreasureBoxItem GetTreasureItem(long key)
	{
		WrappedTreasureBoxItem item;
		if (m_ChestList.TryGetValue(key, out item))
			return item;

		return null;
	}

	/// <summary>
	/// Returns the live dictionary, so changes made by callers affect this manager.
	/// </summary>
	public Dictionary<Int64, WrappedTreasureBoxItem> GetTreasureInfoDic()
	{
		return m_ChestList;
	}

	/// <summary>
	/// Only the chests waiting in the inventory.
	/// </summary>
	public List<WrappedTreasureBoxItem> GetTreasureInfoList()
	{
		List<WrappedTreasureBoxItem> list = new List<WrappedTreasureBoxItem>();
		foreach (KeyValuePair<Int64, WrappedTreasureBoxItem> item in m_ChestList)
		{
			if (item.Value.m_item._OpenSlotIndex == OpenSlotClose)
				list.Add(item.Value);
		}
		return list;
	}

	private void AddPush(WrappedTreasureBoxItem item)
	{
		if (item == null || item.m_item._OpenSlotIndex == OpenSlotClose)
			return;

		int remainTime = item.GetRemainTime();

		if (remainTime <= 0)
			return;
		
		AddPush(item, remainTime);
	}
	private void AddPush(WrappedTreasureBoxItem item, int remainTiem)
	{
		if (item.m_item._ItemTableID <= 3)
			return;		
		LocalPushManager.Instance.AddLocalPush(GetLocalPushType(item.m_item._OpenSlotIndex), remainTiem);
	}

	private void CancelPush(WrappedTreasureBoxItem item)
	{
		if (item == null || item.m_item._OpenSlotIndex == OpenSlotClose)
			return;
		if (item.m_item._ItemTableID <= 3)	
			return;
		LocalPushManager.Instance.CancelLocalPush(GetLocalPushType(item.m_item._OpenSlotIndex));
	}
	/// <summary>
	/// A chest whose timer has run out takes priority and yields New_Badge. Otherwise the inventory
	/// count picks None or InvenCount_1 to InvenCount_5.
	/// </summary>
	public ETreasureBadgeType BadgeType()
	{
		if (CheckReleaseSlot())
			return ETreasureBadgeType.New_Badge;
		return CheckInvenSlot();
	}

	private ETreasureBadgeType CheckInvenSlot()
	{
		int invenCount = 0;
		foreach (KeyValuePair<Int64, WrappedTreasureBoxItem> item in m_ChestList)
		{
			WrappedTreasureBoxItem wrappedTreasureBoxItem = item.Value;

			if (wrappedTreasureBoxItem.m_item._OpenSlotIndex == OpenSlotClose)
				invenCount++;
		}

		return (ETreasureBadgeType)invenCount;
	}

	/// <summary>
	/// True when, for any opening chest, the stored remaining seconds minus the time since its
	/// stamp is zero or less.
	/// </summary>
	private bool CheckReleaseSlot()
	{
		foreach (KeyValuePair<Int64, WrappedTreasureBoxItem> item in m_ChestList)
		{
			WrappedTreasureBoxItem wrappedTreasureBoxItem = item.Value;

			if (wrappedTreasureBoxItem.m_item._OpenSlotIndex != OpenSlotClose)
			{
				int maxTime = wrappedTreasureBoxItem.m_item._RemainTime;
				TimeSpan time = DateTime.Now - wrappedTreasureBoxItem.m_currentTime;
				if (maxTime - time.TotalSeconds <= 0)
				{
					return true;
				}
			}
		}

		return false;
	}
	public List<WrappedTreasureBoxItem> GetTreasureChestReleaseSlotList()
	{
		List<WrappedTreasureBoxItem> list = new List<WrappedTreasureBoxItem>();
		foreach (KeyValuePair<Int64, WrappedTreasureBoxItem> item in m_ChestList)
		{
			if (item.Value.m_item._OpenSlotIndex != OpenSlotClose)
				list.Add(item.Value);
		}

		return list;
	}

	/// <summary>
	/// An unsuccessful reply leaves the state unchanged.
	/// </summary>
	public void TreasureBoxInfoConfirm(TreasureBoxInfoConfirmPacket packet)
	{
		if (!packet.IsSuccess)
			return ;
		Reflash(packet._TreasureBoxInfos);

	}
	/// <summary>
	/// Sends the info request and waits for the confirmation; onConfirm runs only when the exchange
	/// succeeds.
	/// </summary>
	public IEnumerator RequestTreasureBoxInfoRequestPacketGO(MonoBehaviour mono,
															   Action<TreasureBoxInfoConfirmPacket> onConfirm)
	{
		PacketBoomerangForGameServer<TreasureBoxInfoRequestPacket, TreasureBoxInfoConfirmPacket>
			boo =
				new PacketBoomerangForGameServer<TreasureBoxInfoRequestPacket, TreasureBoxInfoConfirmPacket>(new
					TreasureBoxInfoRequestPacket());

		yield return boo.Go(mono, null,true);
		if (boo.Result == PacketBoomerangResult.Success && onConfirm != null)
		{
			onConfirm(boo.receivedPacket);
		}
	}

	/// <summary>
	/// Starts the request on the given MonoBehaviour with TreasureBoxInfoConfirm as the handler, so
	/// a successful reply refreshes this manager.
	/// </summary>
	public void RequestTreasureBoxInfoRequestPacketGO(MonoBehaviour mono)
	{
		mono.StartCoroutine(RequestTreasureBoxInfoRequestPacketGO(mono, TreasureBoxInfoConfirm));
	}

	/// <summary>
	/// Returns -1 when no chest occupies the slot for that push type.
	/// </summary>
	public int GetRemainTime(LocalPushType type)
	{
		foreach (KeyValuePair<Int64, WrappedTreasureBoxItem> item in m_ChestList)
		{
			if (item.Value.m_item._OpenSlotIndex == GetIndex(type))
				return item.Value.GetRemainTime();
		}
		return -1;
	}

	/// <summary>
	/// TreasureBox01 maps to slot 0 and TreasureBox02 to slot 1, and every other type maps to slot
	/// 2. GetLocalPushType performs the reverse mapping.
	/// </summary>
	private int GetIndex(LocalPushType type)
	{
		if (type == LocalPushType.TreasureBox01)
			return 0;
		if (type == LocalPushType.TreasureBox02)
			return 1;
		return 2;
	}

	private LocalPushType GetLocalPushType(int idx)
	{
		if (idx == 0)
			return LocalPushType.TreasureBox01;
		if (idx == 1)
			return LocalPushType.TreasureBox02;
		return LocalPushType.TreasureBox03;
	}
}
