/*
 * Request with no fields of its own beyond AbstractRequestPacket.
 */
namespace ServerLibrary.Packets
{
    public class InventoryRequestPacket : AbstractRequestPacket, IPacket
    {
        public PacketID ID
        {
            get { return PacketID.InventoryRequest; }
        }
    }
}
