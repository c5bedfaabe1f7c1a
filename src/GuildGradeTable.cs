/*
 * Loads per-member-grade permission flags from CSV into a static dictionary keyed by
 * GuildMemberGrade, read back through GetGuildGradeInfo. Each row becomes an immutable
 * GuildGradeInfo whose boolean fields mirror the named columns one to one.
 */
using System.Collections.Generic;
using SystemObject = System.Object;
using ServerLibrary.Packets.Guild;
public class GuildGradeTable
{
	private const string _GuildGrade = "GuildGrade";
	private const string _ChangeName = "ChangeName";
	private const string _ChangeGrade = "ChangeGrade";
	private const string _ChangeNotify = "ChangeNotify";
	private const string _AcceptRequest = "AcceptRequest";
	private const string _AcceptCancel = "AcceptCancel";
	private const string _ProveMethod = "ProveMethod";
	private const string _ForceLeave = "ForceLeave";
	private const string _DeleteGuild = "DeleteGuild";
	private const string _ChangeFlag = "ChangeFlag";
	private const string _ShopUpgrade = "ShopUpgrade";
	
	static readonly Dictionary<GuildMemberGrade, GuildGradeInfo> m_elements = new Dictionary<GuildMemberGrade, GuildGradeInfo>();
	
	/// <summary>
	/// Builds a new array on each call, listing the columns Load reads in the same order.
	/// </summary>
	public static string[] ColumnNames
	{
		get
		{
			return new string[] {
				_GuildGrade,
				_ChangeName,
				_ChangeGrade,
				_ChangeNotify,
				_AcceptRequest,
				_AcceptCancel,
				_ProveMethod,
				_ForceLeave,
				_DeleteGuild,
				_ChangeFlag,
				_ShopUpgrade,
			};
		}
	}
	

	/// <summary>
	/// Appends to existing entries. Dictionary.Add throws on a grade already present, so Clear must
	/// run before reloading, and each grade may appear in only one row.
	/// </summary>
	public static void Load(System.IO.Stream stream)
	{
		CSVData csvData = CSVLoader.Load(stream);
		for (int i = 0; i < csvData.RowCount; i++)
		{
			CSVRow row = csvData.GetRow(i);
			// The grade is parsed once and used both as the dictionary key and as the info's
			// GuildGrade, so the two always match.
			GuildMemberGrade key = row.GetEnum<GuildMemberGrade>(_GuildGrade);
			
			GuildGradeInfo element = new GuildGradeInfo(
				guildGrade : key,
				changeName : row.GetBool(_ChangeName),
				changeGrade : row.GetBool(_ChangeGrade),
				changeNotify : row.GetBool(_ChangeNotify),
				acceptRequest : row.GetBool(_AcceptRequest),
				acceptCancel : row.GetBool(_AcceptCancel),
				proveMethod : row.GetBool(_ProveMethod),
				forceLeave : row.GetBool(_ForceLeave),
				deleteGuild : row.GetBool(_DeleteGuild),
				changeFlag : row.GetBool(_ChangeFlag),
				shopUpgrade : row.GetBool(_ShopUpgrade)
			);
			m_elements.Add(key, element);
		}
	}
	
	/// <summary>
	/// Returns null for a grade with no row, so a caller reading a flag has to check for null
	/// first.
	/// </summary>
	public static GuildGradeInfo GetGuildGradeInfo(GuildMemberGrade key)
	{
		GuildGradeInfo ret;
		if (!m_elements.TryGetValue(key, out ret))
			return null;
		
		return ret;
	}
	
	public static void Clear()
	{
		m_elements.Clear();
	}
	
	
	/// <summary>
	/// The fields are readonly, so an entry cannot change after Load; changing permissions takes
	/// Clear and a fresh Load.
	/// </summary>
	public class GuildGradeInfo
	{
		public readonly GuildMemberGrade GuildGrade;
		public readonly bool ChangeName;
		public readonly bool ChangeGrade;
		public readonly bool ChangeNotify;
		public readonly bool AcceptRequest;
		public readonly bool AcceptCancel;
		public readonly bool ProveMethod;
		public readonly bool ForceLeave;
		public readonly bool DeleteGuild;
		public readonly bool ChangeFlag;
		public readonly bool ShopUpgrade;

		public GuildGradeInfo (GuildMemberGrade guildGrade, bool changeName, bool changeGrade, bool changeNotify, bool acceptRequest, bool acceptCancel, bool proveMethod, bool forceLeave, bool deleteGuild, bool changeFlag, bool shopUpgrade)
		{
			GuildGrade = guildGrade;
			ChangeName = changeName;
			ChangeGrade = changeGrade;
			ChangeNotify = changeNotify;
			AcceptRequest = acceptRequest;
			AcceptCancel = acceptCancel;
			ProveMethod = proveMethod;
			ForceLeave = forceLeave;
			DeleteGuild = deleteGuild;
			ChangeFlag = changeFlag;
			ShopUpgrade = shopUpgrade;
		}
	}
}
