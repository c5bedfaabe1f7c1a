/*
 * Pairs a territory ID with the occupying guild's ID, name and reduced emblem.
 */
namespace ServerLibrary.Packets.Guild
{
	public struct TerritoryOccupationGuildInfo
	{
		public int TerritoryID;
		public GuildID GuildID;
		public string GuildName;
		public GuildEmblemMiniInfo GuildEmblemMiniInfo;
	}
}
