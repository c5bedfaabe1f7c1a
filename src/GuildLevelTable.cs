/*
 * Loads guild level rows from CSV into a static dictionary keyed by level number. It also turns a
 * level's raw experience into progress toward that level's requirement. Lookups accept either a
 * GuildLevel, through its RawValue, or a plain int.
 */
using System.Collections.Generic;
using SystemObject = System.Object;
using ServerLibrary.Packets;
public class GuildLevelTable
{
	private const string _Guild_Level = "Guild_Level";
	private const string _Guild_Grade = "Guild_Grade";
	private const string _Level_NeedExp = "Level_NeedExp";
	private const string _Max_Member = "Max_Member";
	static readonly Dictionary<int, GuildLevelInfo> m_elements = new Dictionary<int, GuildLevelInfo>();
	public static string[] ColumnNames
	{
		get
		{
			return new string[] {
										_Guild_Level,
				_Guild_Grade,
				_Level_NeedExp,
				_Max_Member,
			};
		}
	}
	/// <summary>
	/// The level column is read twice, as key and as field. Add throws on a repeated level or on a
	/// reload without Clear.
	/// </summary>
	public static void Load(System.IO.Stream stream)
	{
		CSVData csvData = CSVLoader.Load(stream);
		for (int i = 0; i < csvData.RowCount; i++)
		{
			CSVRow row = csvData.GetRow(i);
			int key = row.GetInt(_Guild_Level);
			GuildLevelInfo element = new GuildLevelInfo(
				guildLevel: row.GetInt(_Guild_Level),
				guildGrade: row.GetInt(_Guild_Grade),
				levelNeedExp: row.GetInt(_Level_NeedExp),
				maxMember: row.GetInt(_Max_Member)
			);
			m_elements.Add(key, element);
		}
	}
	
	public static GuildLevelInfo GetGuildLevelInfo(GuildLevel level)
	{
		return GetGuildLevelInfo(level.RawValue);
	}

	public static GuildLevelInfo GetGuildLevelInfo(int key)
	{
		GuildLevelInfo ret;
		if (!m_elements.TryGetValue(key, out ret))
			return null;
		
		return ret;
	}	
	/// <summary>
	/// Returns exp divided by Level_NeedExp, so 250 of 1000 gives 0.25. A missing level or a zero
	/// requirement gives 0. The result is not clamped, so exp above the requirement gives more than
	/// 1.
	/// </summary>
	public static float CalcGuildExp(GuildLevel level, GuildExp exp)
	{
		GuildLevelInfo guildLevelInfo = GetGuildLevelInfo(level.RawValue);
		if (guildLevelInfo == null)
		{
			return 0.0f;
		}
		if (0 != guildLevelInfo.Level_NeedExp)
		{
			return (float)(exp.RawValue) / (float)(guildLevelInfo.Level_NeedExp);
		}

		return 0.0f;
	}
	
	public static void Clear()
	{
		m_elements.Clear();
	}
	
	
	public class GuildLevelInfo
	{


			public int Guild_Level;
			public int Guild_Grade;
			public int Level_NeedExp;
			public int Max_Member;

		public GuildLevelInfo (int guildLevel, int guildGrade, int levelNeedExp, int maxMember)
		{
			Guild_Level = guildLevel;
			Guild_Grade = guildGrade;
			Level_NeedExp = levelNeedExp;
			Max_Member = maxMember;
		}
	}
}
