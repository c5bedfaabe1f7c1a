/*
 * Reduced emblem without BaseIndex, SubIndex or SubColor; the ranking, territory and warfare
 * application records embed it.
 */
namespace ServerLibrary.Packets.Guild
{
	public struct GuildEmblemMiniInfo
	{
		public int BaseInnerColor;
		public int BaseOutterColor;
		public int MainIndex;
		public int MainColor;
	}
}
