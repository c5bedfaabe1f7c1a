/*
 * Loads a comma-separated table of per-map elite stage rewards into two static dictionaries keyed
 * by MapID. One dictionary holds EliteStageInfo objects and the other holds only the reward
 * arrays, and both entries for a map share the same array. Get returns null for an unknown map,
 * while GetData indexes directly and throws KeyNotFoundException. Reward display data is rebuilt
 * through UIUnitConverter on each request.
 */
using System.Collections.Generic;
using System.IO;
using Assets.Script;
using ServerLibrary.Packets;

public class EliteStageTable
{
	private	const	string _MapID = "MapID";
	private const string _Reward_Type_Flag = "Reward_Type_Flag";
	private const string _Count = "Count";

	private const string _RewardItem_Type = "RewardItem_Type_";
	private const string _RewardItem_ID = "RewardItem_ID_";
	private const string _RewardItem_Count = "RewardItem_Count_";
	private const string _RewardItem_Icon = "Icon_";

	public class EliteStageInfo
	{
		public MapID ID;
		public EliteStageRewardType AppendReward;
		public int Count;
		
		private readonly GachaInfo[] m_rewardInfos;

		public EliteStageInfo(MapID id, EliteStageRewardType type, int rewardCount, GachaInfo[] rewardInfos)
		{
			ID = id;
			AppendReward = type;
			Count = rewardCount;
			m_rewardInfos = rewardInfos;
		}

		public EliteStageInfo()
		{
		}

		/// <summary>
		/// Builds a new GachaData array on every read, one entry per stored reward in the same
		/// order. On an instance made with the parameterless constructor the array is null, and
		/// this throws NullReferenceException.
		/// </summary>
		public GachaData[] RewardDatas
		{
			get
			{
				return DataToGachaDatas(m_rewardInfos);
			}
		}


		/// <summary>
		/// Returns the stored array itself, which the second dictionary also holds, not a copy.
		/// </summary>
		public GachaInfo[] RewardInfos
		{
			get
			{
				return m_rewardInfos;
			}
		}
		
	}

	public struct GachaInfo
	{
		public readonly GachaType RewardItemType;
		public readonly int RewardItemID;
		public readonly int RewardItemCount;
		public readonly string IconName;

		public GachaInfo(GachaType rewardItemType, int rewardItemID, int rewardItemCount, string iconName)
		{
			this.RewardItemType = rewardItemType;
			this.RewardItemID = rewardItemID;
			this.RewardItemCount = rewardItemCount;
			IconName = iconName;
		}
	}

	public static Dictionary<MapID, EliteStageInfo> m_elements = new Dictionary<MapID, EliteStageInfo>();
	private static readonly Dictionary<MapID, GachaInfo[]> m_elements2 = new Dictionary<MapID, GachaInfo[]>();

	public static string[] ColumnNames
	{
		get
		{
			var listStr = new List<string>()
			{
				_MapID,
				_Reward_Type_Flag,
				_Count,
			};

			listStr.AddRange(RecommendInfo.ColumnNames);

			return listStr.ToArray();
		}
	}

	public static void Load(Stream stream)
	{
		// Both maps are cleared first, so if a row later throws, for example on a bad value or on
		// a MapID that Dictionary.Add rejects as a repeat, the tables keep only the rows read
		// before it.
		m_elements.Clear();
		m_elements2.Clear();
		var data = CSVLoader.Load(stream, ',');
		for (var i = 0; i < data.RowCount; i++)
		{
			CSVRow row = data.GetRow(i);
			var mapID = MapID.Parse(row.GetString(_MapID));
			var type = IntToRewardType(row.GetInt(_Reward_Type_Flag));
			var count = row.GetInt(_Count);
			var gachaInfoList = new GachaInfo[count];
			// Reward columns are numbered from 1. With Count 2 the row supplies RewardItem_Type_1,
			// RewardItem_ID_1, RewardItem_Count_1 and Icon_1, then the _2 set, stored at indexes 0
			// and 1. Count 0 gives an empty array, and a negative Count makes the allocation above
			// throw OverflowException.
			for( int slotIndex = 1; slotIndex <= count; slotIndex++ )
			{
				var info = new GachaInfo
				(
					row.GetEnum<GachaType>(_RewardItem_Type + slotIndex),
					row.GetInt(_RewardItem_ID + slotIndex),
					row.GetInt(_RewardItem_Count + slotIndex),
					row.GetString(_RewardItem_Icon + slotIndex)
				);
				gachaInfoList[slotIndex - 1] = info;
			}
			var effectMonster = new EliteStageInfo(mapID, type, count, gachaInfoList);
			m_elements.Add(mapID, effectMonster);
			m_elements2.Add(mapID, gachaInfoList);
		}
	}

	public static void Clear()
	{
		m_elements.Clear();
		m_elements2.Clear();
	}

	public static EliteStageInfo Get(MapID id)
	{
		var effectMonster = new EliteStageInfo();
		var tryGetValue = m_elements.TryGetValue(id, out effectMonster);
		return tryGetValue ? effectMonster : null;
	}

	public static GachaData[] GetData(MapID id)
	{
		var gachaInfo = m_elements2[id];
		return DataToGachaDatas(gachaInfo);
	}

	private static EliteStageRewardType IntToRewardType(int value)
	{
		// Flags 0, 1 and 2 map to material, item and gold, and any other value, such as 5, becomes
		// None without failing.
		switch (value)
		{
			case 0:
				return EliteStageRewardType.AppendMaterial;
			case 1:
				return EliteStageRewardType.AppendItem;
			case 2:
				return EliteStageRewardType.AppendGold;
		}
		return EliteStageRewardType.None;
	}

	private static GachaData DataToGachaData(GachaType type, int value, int stackCount)
	{
		return UIUnitConverter.ItemInfoToGachaRendererData(new GachaResult() {GachaType = type, Value = value, StackCount = stackCount });
	}

	private static GachaData[] DataToGachaDatas(GachaInfo[] infos)
	{
		var data = new GachaData[infos.Length];
		for (var i = 0; i < data.Length; i++)
		{
			var gachaInfo = infos[i];
			data[i] = DataToGachaData(gachaInfo.RewardItemType, gachaInfo.RewardItemID, gachaInfo.RewardItemCount);
		}
		return data;
	}

}
