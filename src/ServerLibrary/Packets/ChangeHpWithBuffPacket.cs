/*
 * Carries an entity ID and an HP change value tied to a buff, sent under the
 * ChangeHpWithBuffPacket ID.
 */
namespace ServerLibrary.Packets
{
    public class ChangeHpWithBuffPacket : IPacket
    {
        public NetID NetID;
        public int Value;

        public ChangeHpWithBuffPacket(NetID netID, int value)
        {
            this.NetID = netID;
            Value = value;
        }

        public ChangeHpWithBuffPacket() { }

        public PacketID ID { get { return PacketID.ChangeHpWithBuffPacket; } }
    }
}
