
/*
 * Converts between bytes and IPacket: Create builds a packet from a PacketID and a Reader, and
 * GetBytes serializes one back.
 */
namespace ServerLibrary.Packets
{
    public interface IPacketStreamer
    {
        IPacket Create(PacketID packetID, Reader reader);
        byte[] GetBytes(IPacket packet);
    }
}
