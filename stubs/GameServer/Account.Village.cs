// Stands in for the game's servers: the village part of an account: its village socket, where the others see it, the auction it entered.
using ServerLibrary.Packets;

namespace GameServerStandIn
{
	public partial class Account
	{
		// The village socket the account was last authorized on; what is sent to it goes there.
		public ServerConnection VillageConnection;

		// Where the other users in the village see this one: the zone (VillageZone of its state,
		// 0 when nobody sees it), the channel and the NetID it entered with.
		public int ShownZone;
		public int ShownVillageID;
		public NetID ShownNetID = NetID.Invalid;

		// The key EnterAuction handed out; 0 when the account is not in the auction.
		public long AuctionKey;
	}
}
