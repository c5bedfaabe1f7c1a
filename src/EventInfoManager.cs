/*
 * Holds the active server events, each wrapped in an Element that measures how long it has been
 * held using Time.realtimeSinceStartup. Add overwrites an entry of the same event type, and for
 * dispatch, marble, time-option and shop types also the same EventTypeIndex; otherwise it appends.
 * Update has to be called regularly so elapsed times advance and expired events are removed.
 * Ranker events carry hall-of-fame data and switch the scene's HalidomScript on when added and off
 * when removed. Removals and ReplaceAll refresh the event UI, and Add notifies the shop data
 * manager.
 */
using UnityEngine;
using System.Collections.Generic;
using ServerLibrary.Packets;

/// <summary>
/// EventInfoManager 관리
/// </summary>
public class EventInfoManager
{
	/// <summary>
	/// The server's RemainSec counts from m_insertTime, the real time at which this element was
	/// created.
	/// </summary>
	public class Element
	{
		public readonly EventInfo m_eventInfo;
		public readonly float m_insertTime;
		private float m_elapsedSec = 0f;

		public readonly HallOfFameInfo HallOfFameInfo;
		// 생성자
		public Element(EventInfo info, float insertTime)
		{
			m_eventInfo = info;
			m_insertTime = insertTime;
			if (m_eventInfo.ServerEventType == ServerEventType.Ranker)
			{
				// Only Ranker events get hall-of-fame data. The field stays null for every other
				// type, and the manager relies on that to find Ranker elements.
				HallOfFameInfo = HallOfFameTable.GetByRankAndSelcetId(m_eventInfo.Value, m_eventInfo.EventTypeIndex);
			}
		}

		/// <summary>
		/// Returned by FindShopEventInfo when nothing matches. It is built from a default
		/// EventInfo.
		/// </summary>
		public static readonly Element INVALID_ELEMENT = new Element(default(EventInfo), 0f);
		public float ElapsedSec { get { return m_elapsedSec; } }
		public bool TimeOver { get { return (m_elapsedSec >= m_eventInfo.RemainSec); } }
		public System.DateTime StartDate
		{
			get
			{
				return ConvertDateTime(m_eventInfo.StartDate);
			}
		}
		public System.DateTime EndDate
		{
			get
			{
				return ConvertDateTime(m_eventInfo.EndDate);
			}
		}

		private float RemainSec { get { return (m_eventInfo.RemainSec - m_elapsedSec); } }
		private int RemainMin { get { return Mathf.FloorToInt(RemainSec / 60f); } }
		private int RemainHour { get { return (RemainMin / 60); } }
		/// <summary>
		/// Splits the remaining time into hours, minutes and seconds. For example, 3725.4 s gives
		/// RemainMin 62 and RemainHour 1. Seconds become 3725 - 62 * 60 = 5 and minutes become 62 -
		/// 60 = 2.
		/// </summary>
		private void GetRemainTime(out int remainHour, out int remainMin, out int remainSec)
		{
			remainHour = RemainHour;
			remainMin = RemainMin;
			remainSec = Mathf.FloorToInt(RemainSec);
			remainSec -= (remainMin * 60);
			remainMin -= (remainHour * 60);
		}

		/// <summary>
		/// Expects exactly five comma-separated integers: year, month, day, hour, minute. Null,
		/// empty, or a different part count gives default(DateTime), and int.Parse throws on a
		/// non-numeric part.
		/// </summary>
		private System.DateTime ConvertDateTime(string source)
		{
			if (!string.IsNullOrEmpty(source))
			{
				string[] arrDateTime = source.Split(',');
				if (arrDateTime.Length == 5)
				{
					return new System.DateTime(int.Parse(arrDateTime[0]), int.Parse(arrDateTime[1]), int.Parse(arrDateTime[2]), int.Parse(arrDateTime[3]), int.Parse(arrDateTime[4]), 0);
				}
			}
			return default(System.DateTime);
		}

		/// <summary>
		/// The hour and minute parts are left out when zero, while seconds are always appended; for
		/// example, 0 h 2 m 5 s shows only minutes and seconds.
		/// </summary>
		public string TimeString
		{
			get
			{
				string strTime = string.Empty;
				int remainHour, remainMin, remainSec;
				GetRemainTime(out remainHour, out remainMin, out remainSec);
				if (remainHour > 0)
				{
					strTime += string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.TimeSetHourMode2), remainHour);
				}
				if (remainMin > 0)
				{
					strTime += string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.TimeSetMinMode2), remainMin);
				}
				strTime += string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.TimeSetSecMode2), remainSec);
				return strTime;
			}
		}

		public string TimeStringWithFormat
		{
			get
			{
				int remainHour, remainMin, remainSec;
				GetRemainTime(out remainHour, out remainMin, out remainSec);
				return (remainHour.ToString("00") + ":" + remainMin.ToString("00") + ":" + remainSec.ToString("00"));
			}
		}

		public void ActivateHalidom()
		{
			if (m_eventInfo.ServerEventType == ServerEventType.Ranker)
			{
				HalidomScript halidomScript = Object.FindObjectOfType<HalidomScript>();
				if (halidomScript != null)
				{
					halidomScript.Activate();
				}
			}
		}

		public void DeActivateHalidom()
		{
			if (m_eventInfo.ServerEventType == ServerEventType.Ranker)
			{
				HalidomScript halidomScript = Object.FindObjectOfType<HalidomScript>();
				if (halidomScript != null)
				{
					halidomScript.DeActivate();
				}
			}
		}


		/// <summary>
		/// Elapsed time is always measured from the insertion time, not accumulated, so skipped
		/// frames do not cause drift.
		/// </summary>
		public void UpdateElapsedSec(float curTime)
		{
			m_elapsedSec = (curTime - m_insertTime);
		}
	}

	private readonly List<Element> m_elements = new List<Element>();

	public EventInfoManager()
	{
	}

	public int Count
	{
		get
		{
			return m_elements.Count;
		}
	}

	public Element Get(int index)
	{
		return m_elements[index];
	}

	/// <summary>
	/// Matches both Shop and Shop_Free_Count events by item id and returns the first one in list
	/// order.
	/// </summary>
	public bool FindShopEventInfo(int shopItemId, out Element element)
	{
		int finedIndex = m_elements.FindIndex(e => (((e.m_eventInfo.ServerEventType == ServerEventType.Shop) || (e.m_eventInfo.ServerEventType == ServerEventType.Shop_Free_Count))
			&& e.m_eventInfo.EventTypeIndex == shopItemId));
		if (finedIndex < 0)
		{
			element = Element.INVALID_ELEMENT;
			return false;
		}
		element = m_elements[finedIndex];
		return true;
	}

	public List<int> GetAllShopEventShopItemIds()
	{
		List<int> shopItemIds = new List<int>();
		for (int i = 0; i < m_elements.Count; i++)
		{
			if (m_elements[i].m_eventInfo.ServerEventType != ServerEventType.Shop && m_elements[i].m_eventInfo.ServerEventType != ServerEventType.Shop_Free_Count)
			{
				continue;
			}
			shopItemIds.Add(m_elements[i].m_eventInfo.EventTypeIndex);
		}
		return shopItemIds;
	}

	public Element[] GetElementByServerEventType(ServerEventType serverEventType)
	{
		List<Element> elements = new List<Element>();
		for (int i = 0; i < m_elements.Count; i++)
		{
			if (m_elements[i].m_eventInfo.ServerEventType == serverEventType)
			{
				elements.Add(m_elements[i]);
			}
		}
		return elements.ToArray();
	}

	public bool IsServerEventType(ServerEventType serverEventType)
	{
		for (int i = 0; i < m_elements.Count; ++i)
		{
			if (m_elements[i].m_eventInfo.ServerEventType == serverEventType)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the first element holding hall-of-fame data, which only Ranker events have, or null.
	/// </summary>
	public HallOfFameInfo GetActivatedHallOfFameInfo()
	{
		for (int i = 0; i < m_elements.Count; i++)
		{
			if (m_elements[i].HallOfFameInfo != null)
			{
				return m_elements[i].HallOfFameInfo;
			}
		}
		return null;
	}

	public void ActivteHalidom()
	{
		for (int i = 0; i < m_elements.Count; ++i)
		{
			if (m_elements[i].HallOfFameInfo != null)
			{
				m_elements[i].ActivateHalidom();
			}
		}
	}

	/// <summary>
	/// RemoveAll turns off the halidoms of the old elements before clearing the list. Add then
	/// turns them on again for any new Ranker events, and the UI is refreshed once at the end.
	/// </summary>
	public void ReplaceAll(EventInfo[] infos)
	{
		RemoveAll();
		AddRange(infos);
		RefreshVillageUI();
	}

	public void AddRange(EventInfo[] infos)
	{
		if (infos == null)
		{
			return;
		}
		for (int i = 0; i < infos.Length; ++i)
		{
			Add(infos[i]);
		}
	}

	public void Add(EventInfo info)
	{
		// The element is created and updated with the same time, so it starts with zero elapsed
		// seconds.
		float curTime = Time.realtimeSinceStartup;
		Element element = new Element(info, curTime);
		element.UpdateElapsedSec(curTime);

		// Dispatch, marble, time-option and shop events are unique per type and index. Every other
		// type allows one entry per type.
		int index = m_elements.FindIndex(t =>
		{
			switch (t.m_eventInfo.ServerEventType)
			{
				case ServerEventType.Dispatch_Time:
				case ServerEventType.Dispatch_RewardItem:
				case ServerEventType.Dispatch_RewardPackageItem:
				case ServerEventType.Marble:
				case ServerEventType.Time_Option:
				case ServerEventType.Shop:
				case ServerEventType.Shop_Free_Count:
					return t.m_eventInfo.ServerEventType == info.ServerEventType
						&& t.m_eventInfo.EventTypeIndex == info.EventTypeIndex;

				default:
					return (t.m_eventInfo.ServerEventType == info.ServerEventType);
			}
		});

		if (index > -1)
		{
			// Overwrites in place, keeping the existing list order.
			m_elements[index] = element;
		}
		else
		{
			m_elements.Add(element);
		}
		element.ActivateHalidom();

		Assets.Script.Engine.Engine.Instance.ShopDataManager.OnAddedEventInfo(info);
	}

	/// <summary>
	/// Moves every Time_Option event out of the list into a TimeOptionInfo, reading EventTypeIndex
	/// as the option type. Each removal goes through RemoveAt, which turns off the halidom and
	/// refreshes the UI per item. The index only advances when nothing was removed, so the element
	/// shifted into slot i is still checked.
	/// </summary>
	public TimeOptionInfo[] ExtractTimeOptionInfos()
	{
		List<TimeOptionInfo> infos = new List<TimeOptionInfo>();
		for (int i = 0; i < m_elements.Count; )
		{
			Element element = m_elements[i];
			EventInfo info = element.m_eventInfo;
			if (info.ServerEventType == ServerEventType.Time_Option)
			{
				TimeOptionInfo toInfo = new TimeOptionInfo();
				toInfo.OptionType = (Assets.Script.Engine.Option.OptionType)info.EventTypeIndex;
				toInfo.TimeOptionStamp = TimeOptionStamp.Event;
				toInfo.OptionValue = info.Value;
				toInfo.RemainSec = info.RemainSec;
				toInfo.EndTime = info.EndTime;
				infos.Add(toInfo);

				RemoveAt(i);
				continue;
			}
			++i;
		}
		return infos.ToArray();
	}

	/// <summary>
	/// False while any Ranker event is active. Otherwise it depends on the player's hall-of-fame
	/// rank being 3 or lower.
	/// </summary>
	public bool CanActivateHallOfFameHalidom
	{
		get
		{
			for (int i = 0; i < m_elements.Count; ++i)
			{
				if (m_elements[i].m_eventInfo.ServerEventType == ServerEventType.Ranker)
				{
					return false;
				}
			}
			return (Assets.Script.Engine.Engine.Instance.PlayerInfo.HallOfFameRank <= 3);
		}
	}

	private void RemoveAll()
	{
		for (int i = 0; i < m_elements.Count; ++i)
		{
			m_elements[i].DeActivateHalidom();
		}
		m_elements.Clear();
	}

	public void RemoveAt(int index)
	{
		m_elements[index].DeActivateHalidom();
		m_elements.RemoveAt(index);
		RefreshVillageUI();
	}

	public void Update()
	{
		float curTime = Time.realtimeSinceStartup;
		UpdateRemoveTime(curTime);
	}

	/// <summary>
	/// Same hold-index loop as ExtractTimeOptionInfos, so removing an expired element does not skip
	/// the one after it.
	/// </summary>
	private void UpdateRemoveTime(float curTime)
	{
		for (int i = 0; i < m_elements.Count; )
		{
			Element element = m_elements[i];
			element.UpdateElapsedSec(curTime);

			if (element.TimeOver)
			{
				RemoveAt(i);
				continue;
			}
			++i;
		}
	}

	private void RefreshVillageUI()
	{
		Assets.Script.Engine.Engine.Instance.EventUIManager.OnUpdateEvents();
	}
}
