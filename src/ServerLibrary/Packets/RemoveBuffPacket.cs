/*
 * Pairs a NetID with a BuffTypeID under PacketID.RemoveBuff; the parameterless constructor leaves
 * both at default for later filling.
 */
namespace ServerLibrary.Packets
{
    public class RemoveBuffPacket : IPacket
    {
        public NetID NetID;
        public BuffTypeID BuffTypeID;

        public RemoveBuffPacket( NetID netId, BuffTypeID buffTypeID )
        {
            this.NetID = netId;
            this.BuffTypeID = buffTypeID;
        }

        public RemoveBuffPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.RemoveBuff; }
        }
    }
}
