/*
 * Carries a raw byte table under the cipher packet ID.
 */
namespace ServerLibrary.Packets
{
    public class CipherPacket : IPacket
    {
        public byte[] Table;

        public PacketID ID { get { return PacketID.CipherPacketID; } }
    }
}
