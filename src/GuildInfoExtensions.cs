/*
 * Turns guild enums and level data into display strings through UIStringDatas and answers small
 * questions about a GuildInfo. An enum value not listed in a switch, or a level missing from
 * GuildLevelTable, yields an empty string rather than an error.
 */
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;

public static class GuildInfoExtensions
{
	public static string GetString(this GuildProveMethod target)
	{
		switch (target)
		{
		case GuildProveMethod.Auto:
			return UIStringDatas.GetStringData(UIStringDatas.StringData.GuildJoiningMethodAuto);
		case GuildProveMethod.Manual:
			return UIStringDatas.GetStringData(UIStringDatas.StringData.GuildJoiningMethodManual);
		default:
			return string.Empty;
		}
	}
	public static string GetString(this GuildMemberGrade target)
	{
		switch (target)
		{
		case GuildMemberGrade.Master:
			return UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogMemberTypeMaster);
			
		case GuildMemberGrade.Part_Master:
			return UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogMemberTypeSemiMaster);
			
		case GuildMemberGrade.Member:
			return UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogMemberTypeMember);
			
		case GuildMemberGrade.Associate_Member:
			return UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogMemberTypeSemiMember);
			
		default:
			return string.Empty;
		}
	}
	/// <summary>
	/// Looks up the level's row, casts its integer Guild_Grade to GuildGrade and picks the matching
	/// name. GuildLevelTable must be loaded first, or every level yields an empty string.
	/// </summary>
	public static string ToGuildGradeString(this GuildLevel target)
	{
		GuildLevelTable.GuildLevelInfo guildLevelInfo = GuildLevelTable.GetGuildLevelInfo(target);
		if (guildLevelInfo == null)
		{
			return string.Empty;
		}

		switch ((GuildGrade)guildLevelInfo.Guild_Grade)
		{
			case GuildGrade.Reserved:
				return UIStringDatas.GetStringData(UIStringDatas.StringData.GuildGradeName0);
			case GuildGrade.Completed:
				return UIStringDatas.GetStringData(UIStringDatas.StringData.GuildGradeName1);
			case GuildGrade.Excellent:
				return UIStringDatas.GetStringData(UIStringDatas.StringData.GuildGradeName2);
			case GuildGrade.Brilliant:
				return UIStringDatas.GetStringData(UIStringDatas.StringData.GuildGradeName3);
			case GuildGrade.Magnificent:
				return UIStringDatas.GetStringData(UIStringDatas.StringData.GuildGradeName4);
			default:
				return string.Empty;
		}
	}
	/// <summary>
	/// Looks the level up by its m_id field and returns 0 when no row exists.
	/// </summary>
	public static int GetGuildMemberMaxCount(this GuildLevel level)
	{
		GuildLevelTable.GuildLevelInfo guildLevelInfo = GuildLevelTable.GetGuildLevelInfo(level.m_id);
		return guildLevelInfo != null ? guildLevelInfo.Max_Member : 0;
	}
	/// <summary>
	/// Only checks that the ID is not GuildID.Invalid.
	/// </summary>
	public static bool IsValidGuildInfo(this GuildInfo target)
	{
		return target.GuildID != GuildID.Invalid;
	}
	/// <summary>
	/// Scans the attendance list linearly from its end; an empty list returns false.
	/// </summary>
	public static bool IsAttendedMemberToday(this GuildInfo target, UserID userId)
	{
		for (int i = target.GuildAttendUserInfos.Length - 1; 0 <= i; --i)
		{
			if (target.GuildAttendUserInfos[i].UserID == userId)
				return true;
		}
		return false;
	}
}
