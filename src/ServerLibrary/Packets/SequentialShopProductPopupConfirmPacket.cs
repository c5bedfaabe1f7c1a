/*
 * Response carrying a SequentialShopProduct array; IsSuccess is always true and MessageIndex
 * always -1, so it never reports failure through those properties.
 */
namespace ServerLibrary.Packets
{
    public class SequentialShopProductPopupConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public SequentialShopProduct[] SequentialShopProducts;

        public SequentialShopProductPopupConfirmPacket()
        { }

        public PacketID ID
        {
            get { return PacketID.SequentialShopProductPopupConfirm; }
        }

        public bool IsSuccess
        {
            get { return true; }
        }

        public int MessageIndex
        {
            get
            {
                return -1;
            }
        }
    }
}
