// Stands in for the game's servers: the guild agit's shop (a guild buff bought for the guild).
using System.Collections.Generic;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		// How long a bought guild buff lasts (a guess: no table names it).
		private const int AgitBuffSeconds = 24 * 60 * 60;

		/// <summary>
		/// The agit shop: a product of the territory the guild holds (GuildAgitTable), bought by a
		/// grade with ShopUpgrade for its PossessionValue (the cost the shop shows) in the currency of
		/// its ShopGuildAgitTable row (Gem or GuildGold, the two the reply carries), becomes the
		/// guild's active buff; refused otherwise, with nothing changed.
		/// </summary>
		private bool AnswerAgit(Account account, IPacket request, out IPacket reply)
		{
			reply = null;
			if (request.ID != PacketID.AgitShopActiveRquest)
			{
				return false;
			}
			GuildState guild = account.Guild;
			int shopTableID = ((AgitShopActiveRquestPacket)request).ShopTableID;
			Dictionary<string, string> product = guild == null ? null : DataTables.Rows("GuildAgitTable").Find(r =>
				DataTables.Int(r, "TerritoryID") == guild.HeldTerritory && DataTables.Int(r, "ShopTableID") == shopTableID);
			Dictionary<string, string> shop = DataTables.Find("ShopGuildAgitTable", "ShopTableID", shopTableID.ToString());
			int cost = DataTables.Int(product, "PossessionValue");
			bool gem = shop != null && shop["Purchase_Type"] == "Gem";
			bool bought = product != null && shop != null && Allowed(guild, account, "ShopUpgrade")
				&& (gem ? !(account.Gem < new Gem(cost)) : shop["Purchase_Type"] == "GuildGold" && guild.Info.GuildGold >= cost);
			if (bought)
			{
				if (gem)
				{
					account.Gem = account.Gem - new Gem(cost);
				}
				else
				{
					guild.Info.GuildGold -= cost;
				}
				guild.Info.ActiveShopTableID = shopTableID;
				guild.Info.ShopActiveRemainSec = AgitBuffSeconds;
			}
			reply = new AgitShopActiveConfirmPacket
			{
				Result = bought ? AgitShopActiveConfirmPacket.ResultType.SUCCESS : (AgitShopActiveConfirmPacket.ResultType)Refused,
				GuildGold = guild == null ? 0 : guild.Info.GuildGold, TotalGem = account.Gem,
				RemainSec = bought ? AgitBuffSeconds : 0, ShopTableID = bought ? shopTableID : -1,
			};
			return true;
		}
	}
}
