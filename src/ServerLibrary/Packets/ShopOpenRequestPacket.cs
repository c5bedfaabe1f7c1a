/*
 * Declares no fields; its ID is PacketID.ShopOpenRequest.
 */
namespace ServerLibrary.Packets
{
    // Client
    public class ShopOpenRequestPacket : AbstractRequestPacket, IPacket
    {
        public ShopOpenRequestPacket() { }

        public PacketID ID
        {
            get { return PacketID.ShopOpenRequest; }
        }
    }
}
