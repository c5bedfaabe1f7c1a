/*
 * Carries a single NetID under PacketID.MultiBattleMemberLeave.
 */
namespace ServerLibrary.Packets
{
    public class MultiBattleMemberLeavePacket : IPacket
    {
        public NetID NetID;

        public MultiBattleMemberLeavePacket(NetID netID)
        {
            this.NetID = netID;
        }

        /// <summary>
        /// Leaves NetID at its default raw value 0, not NetID.Invalid.
        /// </summary>
        public MultiBattleMemberLeavePacket()
        {
        }

        public PacketID ID { get { return PacketID.MultiBattleMemberLeave; } }
    }
}
