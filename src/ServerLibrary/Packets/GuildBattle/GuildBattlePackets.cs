/*
 * Two packets that each carry one NetID, reported as GuildBattleBuffZoneEnter and
 * GuildBattleBuffZoneLeave. The parameterless constructors leave NetID at its default value.
 */
namespace ServerLibrary.Packets.GuildBattle
{
	public class GuildBattleBuffZoneEnterPacket : IPacket
	{
		public NetID NetID;

		public GuildBattleBuffZoneEnterPacket()
		{
		}

		public GuildBattleBuffZoneEnterPacket( NetID netID )
		{
			NetID = netID;
		}

		public ServerLibrary.PacketID ID
		{
			get
			{
				return PacketID.GuildBattleBuffZoneEnter;
			}
		}
	}

	public class GuildBattleBuffZoneLeavePacket : IPacket
	{
		public NetID NetID;

		public GuildBattleBuffZoneLeavePacket()
		{
		}

		public GuildBattleBuffZoneLeavePacket( NetID netID )
		{
			NetID = netID;
		}

		public ServerLibrary.PacketID ID
		{
			get
			{
				return PacketID.GuildBattleBuffZoneLeave;
			}
		}
	}
}
