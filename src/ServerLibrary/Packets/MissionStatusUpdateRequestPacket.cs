/*
 * Request packet tagged PacketID.MissionStatusUpdateRequest, adding no fields of its own.
 */
namespace ServerLibrary.Packets
{
	public class MissionStatusUpdateRequestPacket : AbstractRequestPacket, IPacket
	{
		public MissionStatusUpdateRequestPacket() {}

		#region implemented abstract members of IPacket
		public PacketID ID { get { return PacketID.MissionStatusUpdateRequest; } }
		#endregion
	}
}
