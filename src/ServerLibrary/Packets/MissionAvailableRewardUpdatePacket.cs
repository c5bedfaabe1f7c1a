/*
 * Packet tagged PacketID.MissionAvailableRewardUpdate that carries only an array of mission keys.
 */
namespace ServerLibrary.Packets
{
	public class MissionAvailableRewardUpdatePacket : IPacket
	{
		public MissionInfoKey[] RewardAvailableMissions;

		#region implemented abstract members of IPacket
		public PacketID ID { get { return PacketID.MissionAvailableRewardUpdate; } }
		#endregion
	}
}
