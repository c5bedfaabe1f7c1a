/*
 * Field-less request packet; PacketID.MatchMakePublicRequest alone identifies it.
 */
namespace ServerLibrary.Packets
{
    public class MatchMakePublicRequestPacket : AbstractRequestPacket, IPacket
    {
        public MatchMakePublicRequestPacket()
        {
        }

        public PacketID ID { get { return PacketID.MatchMakePublicRequest; } }
    }
}
