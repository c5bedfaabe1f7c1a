/*
 * Loads kingdom stone rows from CSV into a static list and answers per-level queries for each
 * stone. Each row becomes a KingdomStoneTableInfo holding ten option IDs, one for each level from
 * 1 to 10, and ten experience thresholds indexed from level 0. Lookups scan the list for a
 * matching stone ID. GetItemLevelDotExp combines a stone's current level and experience into one
 * fractional level. Load only appends and never checks IDs, and Clear empties the list.
 */
using System.Collections.Generic;
using System.IO;
using Assets.Script.Engine.Option;
using ServerLibrary;
using ServerLibrary.Packets;
using UnityEngine;

public class KingdomStoneTableInfo
{
	/// <summary>
	/// Equals the number of entries in OptionLevels.
	/// </summary>
	public const int KINGDOMSTONE_MAX_LEVEL = 10;

	public int KingdomStoneID;
	public string Name;
	public string NeedSetName;
	public string IconURL;
	public int RequireLevel;
	public OptionTableID[] OptionLevels;
    public int[] NextExps;

	public KingdomStoneTableInfo
		(
		int id,
		string name,
		string needSetName,
		string iconURL,
		int requireLevel,

		OptionTableID optionLevel1,
		OptionTableID optionLevel2,
		OptionTableID optionLevel3,
		OptionTableID optionLevel4,
		OptionTableID optionLevel5,
		OptionTableID optionLevel6,
		OptionTableID optionLevel7,
		OptionTableID optionLevel8,
		OptionTableID optionLevel9,
		OptionTableID optionLevel10,

        int nextExp0,
        int nextExp1,
        int nextExp2,
        int nextExp3,
        int nextExp4,
        int nextExp5,
        int nextExp6,
        int nextExp7,
        int nextExp8,
        int nextExp9
		)
	{
		KingdomStoneID = id;
		Name = name;
		NeedSetName = needSetName;
		IconURL = iconURL;
		RequireLevel = requireLevel;

		// Index 0 holds the level 1 option, so GetOption subtracts one from the level.
		OptionLevels = new[]
        {
            optionLevel1,
            optionLevel2,
            optionLevel3,
            optionLevel4,
            optionLevel5,
            optionLevel6,
            optionLevel7,
            optionLevel8,
            optionLevel9,
            optionLevel10
        };
        // Index 0 holds the threshold for level 0, so GetNextExp indexes this array by the level
        // directly.
        NextExps = new[]
        {
            nextExp0,
            nextExp1,
            nextExp2,
            nextExp3,
            nextExp4,
            nextExp5,
            nextExp6,
            nextExp7,
            nextExp8,
            nextExp9,
        };
	}

	/// <summary>
	/// ItemLevel.Invalid maps to OptionTableID.Invalid. Any other level reads the entry one below
	/// it, so level 3 reads OptionLevels[2].
	/// </summary>
	public OptionTableID GetOption(ItemLevel level)
	{
        if (level == ItemLevel.Invalid)
        {
            return OptionTableID.Invalid;
		}
		return OptionLevels[level.RawValue - 1];
	}

    public int GetNextExp(ItemLevel level)
    {
        // Levels below the array length read their own entry. At exactly the length, 10, the
        // lookup steps back one index, so level 10 reuses NextExps[9].
        return level.RawValue < NextExps.Length ? NextExps[level.RawValue] : NextExps[level.RawValue - 1];
    }
}

public class KingdomStoneTable
{
	const string _Id = "KingdomStoneID";
	const string _Name = "Name";
	const string _Need_Set_Name = "Need_Set_Name";
    const string _IconURL = "IconURL";
	const string _RequireLevel = "RequireLevel";
	const string _Option_Lv1 = "Option_Lv1";
	const string _Option_Lv2 = "Option_Lv2";
	const string _Option_Lv3 = "Option_Lv3";
	const string _Option_Lv4 = "Option_Lv4";
	const string _Option_Lv5 = "Option_Lv5";
	const string _Option_Lv6 = "Option_Lv6";
	const string _Option_Lv7 = "Option_Lv7";
	const string _Option_Lv8 = "Option_Lv8";
	const string _Option_Lv9 = "Option_Lv9";
	const string _Option_Lv10 = "Option_Lv10";
	const string _NextExp_Lv0 = "NextExp_Lv0";
	const string _NextExp_Lv1 = "NextExp_Lv1";
	const string _NextExp_Lv2 = "NextExp_Lv2";
	const string _NextExp_Lv3 = "NextExp_Lv3";
	const string _NextExp_Lv4 = "NextExp_Lv4";
	const string _NextExp_Lv5 = "NextExp_Lv5";
	const string _NextExp_Lv6 = "NextExp_Lv6";
	const string _NextExp_Lv7 = "NextExp_Lv7";
	const string _NextExp_Lv8 = "NextExp_Lv8";
	const string _NextExp_Lv9 = "NextExp_Lv9";

	#region Methods
	public static List<KingdomStoneTableInfo> m_list = new List<KingdomStoneTableInfo>();

	public static string[] ColumnNames
	{
		get
		{
			return new[]
			{
				_Id,
				_Name,
				_Need_Set_Name,
                _IconURL,
				_RequireLevel,
				_Option_Lv1,
				_Option_Lv2,
				_Option_Lv3,
				_Option_Lv4,
				_Option_Lv5,
				_Option_Lv6,
				_Option_Lv7,
				_Option_Lv8,
				_Option_Lv9,
				_Option_Lv10,
				_NextExp_Lv0,
				_NextExp_Lv1,
				_NextExp_Lv2,
				_NextExp_Lv3,
				_NextExp_Lv4,
				_NextExp_Lv5,
				_NextExp_Lv6,
				_NextExp_Lv7,
				_NextExp_Lv8,
				_NextExp_Lv9
			};
		}
	}

	/// <summary>
	/// Wraps a raw number as an option ID in the Item category. No OptionTable lookup happens here.
	/// </summary>
	private static OptionTableID ParseOptionID(int rawId)
	{
		return new OptionTableID(OptionTableID.OptionCat.Item, rawId);
	}

	/// <summary>
	/// Appends every row. Calling it again without Clear adds a second copy of each stone, and
	/// GetInfo then returns only the first copy.
	/// </summary>
	public static void Load(Stream stream)
	{
		var csvData = CSVLoader.Load(stream, ',');

		for (var i = 0; i < csvData.RowCount; ++i)
		{
			var row = csvData.GetRow(i);

			var info = new KingdomStoneTableInfo(
				row.GetInt(_Id),
				row.GetString(_Name),
				row.GetString(_Need_Set_Name),
                row.GetString(_IconURL),
				row.GetInt(_RequireLevel),
				ParseOptionID(row.GetInt(_Option_Lv1)),
				ParseOptionID(row.GetInt(_Option_Lv2)),
				ParseOptionID(row.GetInt(_Option_Lv3)),
				ParseOptionID(row.GetInt(_Option_Lv4)),
				ParseOptionID(row.GetInt(_Option_Lv5)),
				ParseOptionID(row.GetInt(_Option_Lv6)),
				ParseOptionID(row.GetInt(_Option_Lv7)),
				ParseOptionID(row.GetInt(_Option_Lv8)),
				ParseOptionID(row.GetInt(_Option_Lv9)),
				ParseOptionID(row.GetInt(_Option_Lv10)),
				row.GetInt(_NextExp_Lv0),
				row.GetInt(_NextExp_Lv1),
				row.GetInt(_NextExp_Lv2),
				row.GetInt(_NextExp_Lv3),
				row.GetInt(_NextExp_Lv4),
				row.GetInt(_NextExp_Lv5),
				row.GetInt(_NextExp_Lv6),
				row.GetInt(_NextExp_Lv7),
				row.GetInt(_NextExp_Lv8),
				row.GetInt(_NextExp_Lv9)
				);

			m_list.Add(info);
		}
	}

	/// <summary>
	/// Searches the list in order and returns the first entry with the ID, or null when none
	/// matches.
	/// </summary>
	public static KingdomStoneTableInfo GetInfo(int id)
	{
		for (var i = 0; i < m_list.Count; i++)
		{
			if (m_list[i].KingdomStoneID == id)
			{
				return m_list[i];
			}
		}
		return null;
	}

	#endregion

	public static KingdomStoneTableInfo[] GetAllData()
	{
		return m_list.ToArray();
	}
	/// <summary>
	/// Returns the stone's level plus its share of the experience needed for the next level, minus
	/// a small constant. A negative level returns 0.
	/// </summary>
	public static float GetItemLevelDotExp(KingdomStoneInfo info_)
	{
        var info = GetInfo(info_.KingdomStoneID);
        if (info_.ItemLevel.m_value < 0)
        {
            return 0;
        }
        float needExp = info.GetNextExp(info_.ItemLevel);
        float levelDot = info_.ItemLevel.m_value;
        // For level 3 with 50 of 100 experience, the fraction is 0.5 - 0.00005 = 0.49995, so the
        // result is 3.49995. With 0 experience the value is negative and is skipped, so the result
        // is exactly 3.
        float exp = (info_.ItemExp.m_value / needExp - 0.00005f);
        if (exp > 0)
        {
            levelDot += exp;
        }
        return levelDot;
	}

    public static void Clear()
    {
        // Leaves the list empty, so the next Load starts with no stones.
        m_list.Clear();
    }
}
