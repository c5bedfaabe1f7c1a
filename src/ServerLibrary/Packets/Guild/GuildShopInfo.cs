/*
 * Carries a single int, the guild shop open step.
 */
namespace ServerLibrary.Packets.Guild
{
	public struct GuildShopInfo
	{
		public int GuildShopOpenStep;
	}

}
