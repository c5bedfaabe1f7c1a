/*
 * Field-less notification packet whose PacketID is the entire message content.
 */
namespace ServerLibrary.Packets
{
    public class MatchLobbyDestroyedPacket : IPacket
    {
        public MatchLobbyDestroyedPacket()
        {
        }

        public PacketID ID { get { return PacketID.MatchLobbyDestroyed; } }
    }
}
