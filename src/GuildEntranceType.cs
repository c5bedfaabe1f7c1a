/// <summary>
/// The entrances of the guild map, numbered as GuildMapDialog.GUILD_STATE, which the map dialog
/// casts the number to (0 is no entrance).
/// </summary>
public enum GuildEntranceType
{
	None = 0,
	GuildInfo = 1,
	GuildRank = 2,
	GuildMission = 3,
	GuildBoard = 4,
	GuildShop = 5,
	GuildVersus = 6,
}
