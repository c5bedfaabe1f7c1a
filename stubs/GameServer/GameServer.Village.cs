// Stands in for the game's servers: the village: entering it and the user's state there.
using ServerLibrary;
using ServerLibrary.Packets;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		/// <summary>
		/// Entering the village and the user's state there.
		/// </summary>
		private bool AnswerVillage(Account account, IPacket request, out IPacket reply)
		{
			reply = null;
			switch (request.ID)
			{
				case PacketID.VillageRequest:
					account.VillageKey = NewKey();
					account.VillageID = 1;
					reply = new VillageConfirmPacket
					{
						Success = account.SelectedClassID != -1,
						VillageIP = Address,
						VillagePort = VillagePort,
						VillageID = account.VillageID,
						InstantKey = account.VillageKey,
					};
					return true;
				case PacketID.VillageChangeUserState:
					account.VillageState = ((VillageChangeUserStatePacket)request).State;
					return true;
			}
			return false;
		}

		private AuthorizeVillageConfirmPacket AuthorizeVillage(ServerConnection connection, AuthorizeVillageRequestPacket request)
		{
			Account account = m_accounts.Find(a => a.UserID == request.UserID && a.VillageKey == request.InstantKey
				&& a.VillageID == request.VillageID && request.InstantKey != 0);
			if (account == null)
			{
				return new AuthorizeVillageConfirmPacket { Success = false, NetID = NetID.Invalid };
			}

			connection.Account = account;
			account.VillageNetID = new NetID(++m_lastNetID);
			account.VillagePosition = request.Position;
			account.VillageRotationY = request.RotationY;
			return new AuthorizeVillageConfirmPacket { Success = true, NetID = account.VillageNetID };
		}
	}
}
