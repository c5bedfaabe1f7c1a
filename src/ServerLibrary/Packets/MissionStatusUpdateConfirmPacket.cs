/*
 * Packet tagged PacketID.MissionStatusUpdateConfirm that carries an array of mission sync records.
 */
namespace ServerLibrary.Packets
{
	public class MissionStatusUpdateConfirmPacket : IPacket
	{
		public MissionSyncData[] UpdatedMissions;

		#region implemented abstract members of IPacket
		public PacketID ID { get { return PacketID.MissionStatusUpdateConfirm; } }
		#endregion
	}
}
