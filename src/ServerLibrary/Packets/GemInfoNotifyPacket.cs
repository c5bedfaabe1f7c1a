/*
 * Notify packet carrying one Gem value, with no request key.
 */
namespace ServerLibrary.Packets
{
    public class GemInfoNotifyPacket : IPacket
    {
        public Gem Gem;

        public PacketID ID { get { return PacketID.GemInfoNotify; } }
    }
}
