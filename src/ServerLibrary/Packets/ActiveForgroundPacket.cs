/*
 * Carries no data; its type and PacketID.ActiveForground are the whole message.
 */
namespace ServerLibrary.Packets
{
    public class ActiveForgroundPacket : IPacket
    {
        public ActiveForgroundPacket() {}

        public PacketID ID { get { return PacketID.ActiveForground; } }
    }
}
