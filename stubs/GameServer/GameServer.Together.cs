// Stands in for the game's servers: party, co-op raids, PvP and guild.
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		/// <summary>
		/// Playing together: co-op raids and the guild.
		/// </summary>
		private bool AnswerTogether(Account account, IPacket request, out IPacket reply)
		{
			reply = null;
			switch (request.ID)
			{
				case PacketID.CoopEliteBattleMapIDRequest:
					// No elite co-op map is open: one Invalid id, as the client reads the first one.
					reply = new CoopEliteBattleMapIDConfirmPacket { Result = CoopEliteBattleMapIDConfirmPacket.ResultType.SUCCESS, MapIDs = new MapID[] { MapID.Invalid } };
					return true;
				case PacketID.GuildInfoRequest:
					// There are no guilds, so no guild's information is found (the only result
					// named is SUCCESS; any other value is a failure).
					reply = new GuildInfoConfirmPacket
					{
						Result = (GuildInfoConfirmPacket.ResultType)1,
						IsAttend = ((GuildInfoRequestPacket)request).IsAttend,
					};
					return true;
			}
			return false;
		}
	}
}
