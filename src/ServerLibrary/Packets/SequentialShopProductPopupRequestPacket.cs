/*
 * Declares no fields; only its ID, PacketID.SequentialShopProductPopupRequest, distinguishes it.
 */
namespace ServerLibrary.Packets
{
    public class SequentialShopProductPopupRequestPacket : AbstractRequestPacket, IPacket
    {
        public SequentialShopProductPopupRequestPacket()
        { }

        public PacketID ID
        {
            get { return PacketID.SequentialShopProductPopupRequest; }
        }
    }
}
