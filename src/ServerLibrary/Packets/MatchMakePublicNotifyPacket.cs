/*
 * Notification carrying one NetID, which starts as NetID.Invalid until assigned.
 */
namespace ServerLibrary.Packets
{
    public class MatchMakePublicNotifyPacket : IPacket
    {
        public NetID NetID = NetID.Invalid;

        public MatchMakePublicNotifyPacket()
        {
        }

        public PacketID ID { get { return PacketID.MatchMakePublicNotify; } }
    }
}
