// Stands in for the game's servers: missions, skills, titles, ranking.
using ServerLibrary;
using ServerLibrary.Packets;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		/// <summary>
		/// Growth and standing: missions.
		/// </summary>
		private bool AnswerGrowth(Account account, IPacket request, out IPacket reply)
		{
			reply = null;
			switch (request.ID)
			{
				case PacketID.MissionStatusUpdateRequest:
					reply = new MissionStatusUpdateConfirmPacket();
					return true;
			}
			return false;
		}
	}
}
