/// <summary>
/// Slots of the guild missions in the time-limit mission clear counts
/// (MissionTable.GetClearCountForTab): the guild tabs stand at 4, 5 and 6, in the order the guild
/// mission dialog shows them (GuildDiary, GuildCoop, GuildWeekly).
/// </summary>
public enum MissionTimeType
{
	GUILD_DAILY = 4,
	GUILD_WEEKLY = 5,
	GUILD_MONTHLY = 6,
}
