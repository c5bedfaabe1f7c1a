/*
 * Declares no fields of its own; apart from AbstractRequestPacket, all it adds is the
 * InfinityTowerInfoRequest ID.
 */
namespace ServerLibrary.Packets.InfinityTower
{
	public class InfinityTowerInfoRequestPacket : AbstractRequestPacket, IPacket

	{
        public InfinityTowerInfoRequestPacket()
        {
		}

        public PacketID ID
        {
            get { return PacketID.InfinityTowerInfoRequest; }
        }
    }
}
