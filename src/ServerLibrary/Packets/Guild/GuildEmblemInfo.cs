/*
 * Seven int settings that make up a guild emblem: a base index with inner and outer colors, plus
 * main and sub index-color pairs.
 */
namespace ServerLibrary.Packets.Guild
{
	public struct GuildEmblemInfo
	{
		public int BaseIndex;
		public int BaseInnerColor;
		public int BaseOutterColor;
		public int MainIndex;
		public int MainColor;
		public int SubIndex;
		public int SubColor;
	}
}
