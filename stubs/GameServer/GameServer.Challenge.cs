// Stands in for the game's servers: the challenge menu, treasure chests, exploration and the rest.
using ServerLibrary;
using ServerLibrary.Packets;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		/// <summary>
		/// The challenge modes, treasure chests and exploration.
		/// </summary>
		private bool AnswerChallenge(Account account, IPacket request, out IPacket reply)
		{
			reply = null;
			switch (request.ID)
			{
				case PacketID.TreasureBoxInfoRequest:
					// The account has no treasure boxes and no slot opened for one.
					reply = new TreasureBoxInfoConfirmPacket
					{
						_TreasureBoxInfos = new TreasureBoxInfos { _OpenSlotMaxCount = 0, _TreasureBoxItems = new TreasureBoxItem[0] },
					};
					return true;
				case PacketID.ExplorationInfoRequest:
					// No exploration played yet: no damage score, currency or day tickets.
					reply = new ExplorationInfoConfirmPacket { Success = true };
					return true;
			}
			return false;
		}
	}
}
