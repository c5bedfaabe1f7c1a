/*
 * Declares no fields of its own; apart from AbstractRequestPacket, all it adds is its packet ID.
 */
namespace ServerLibrary.Packets.InfinityTower
{
	public class InfinityTowerFriendScoreRequestPacket : AbstractRequestPacket, IPacket

	{
        public InfinityTowerFriendScoreRequestPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.InfinityTowerFriendScoreRequest; }
        }
    }
}
