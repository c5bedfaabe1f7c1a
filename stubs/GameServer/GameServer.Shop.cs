// Stands in for the game's servers: shop, mail, friends, attendance and events.
using ServerLibrary;
using ServerLibrary.Packets;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		/// <summary>
		/// The shop, mail, friends, attendance and events.
		/// </summary>
		private bool AnswerShop(Account account, IPacket request, out IPacket reply)
		{
			reply = null;
			switch (request.ID)
			{
				case PacketID.SequentialShopProductPopupRequest:
					reply = new SequentialShopProductPopupConfirmPacket();
					return true;
				case PacketID.FriendOnlineInfoRequest:
					// No other account is a friend: the lists are empty.
					reply = new FriendOnlineInfoConfirmPacket { Result = FriendOnlineInfoConfirmPacket.ResultType.SUCCESS };
					return true;
				case PacketID.ConnectKeepRewardRequest:
					// No reward is given: the totals stay as they are.
					reply = new ConnectKeepRewardConfirmPacket
					{
						Result = ConnectKeepRewardConfirmPacket.ResultType.SUCCESS,
						Gem = account.Gem,
						Gold = account.Gold,
					};
					return true;
				case PacketID.AccrueRewardUpdateRequest:
					reply = new AccrueRewardUpdateConfirmPacket { _AccrueSec = account.SecondsConnected };
					return true;
			}
			return false;
		}
	}
}
