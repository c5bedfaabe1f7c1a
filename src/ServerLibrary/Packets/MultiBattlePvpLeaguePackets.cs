/*
 * Two PvP league packets. The member-info packet carries PvpSide, both sides' creature info, the
 * ticket count, the remaining seconds, gems and an AIPlay flag. The start packet carries nothing
 * but its ID.
 */
using System.Runtime.CompilerServices;
using Assets.Script.Common;

namespace ServerLibrary.Packets
{
	public class MultiBattlePvpLeagueMemberInfoPacket : IPacket
	{
		public MultiBattlePvpLeagueMemberInfoPacket() : base()
		{
		}

		public PvpSide PvpSide;
		public CreatureInfo MyInfo;
		public CreatureInfo EnemyInfo;
		public int TicketCount;
		public int RemainSec;
		public Gem Gem;
		public bool AIPlay;

		public PacketID ID
		{
			get { return PacketID.MultiBattlePvpLeagueMemberInfo; }
		}
	}

	public class MultiBattlePvpLeagueStartPacket : IPacket
	{
		public MultiBattlePvpLeagueStartPacket() : base()
		{
		}

		public PacketID ID
		{
			get { return PacketID.MultiBattlePvpLeagueStart; }
		}
	}
}
