/*
 * Carries only a NetID under PacketID.ShieldBroken, set by the one-argument constructor or
 * assigned after the empty one.
 */
namespace ServerLibrary.Packets
{
    public class ShieldBrokenPacket : IPacket
    {
        public NetID NetID;

        public ShieldBrokenPacket( NetID netId )
        {
            this.NetID = netId;
        }

        public ShieldBrokenPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.ShieldBroken; }
        }
    }
}
