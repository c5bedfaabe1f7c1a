/*
 * Request packet tagged PacketID.MileageRewardRequest that adds no fields beyond
 * AbstractRequestPacket.
 */
namespace ServerLibrary.Packets
{
	public class MileageRewardRequestPacket : AbstractRequestPacket, IPacket
	{
		public MileageRewardRequestPacket() {}
		
		#region implemented abstract members of IPacket
		public PacketID ID { get { return PacketID.MileageRewardRequest; } }
		#endregion
	}
}
