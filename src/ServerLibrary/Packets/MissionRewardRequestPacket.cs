/*
 * Request packet tagged PacketID.MissionRewardRequest that names one mission by its key.
 */
namespace ServerLibrary.Packets
{
	public class MissionRewardRequestPacket : AbstractRequestPacket, IPacket
	{
		public MissionInfoKey MissionInfoKey;

		/// <summary>
		/// Leaves MissionInfoKey at its default, whose ID holds 0 rather than
		/// MissionTableID.Invalid.
		/// </summary>
		public MissionRewardRequestPacket() {}
		public MissionRewardRequestPacket(MissionInfoKey missionInfoKey) { MissionInfoKey = missionInfoKey; }

		#region implemented abstract members of IPacket
		public PacketID ID { get { return PacketID.MissionRewardRequest; } }
		#endregion
	}
}
