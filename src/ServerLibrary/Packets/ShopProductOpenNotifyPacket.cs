/*
 * Notification holding only a ShopProductStateInfo array, null until assigned; it does not
 * implement ISuccessCheckPacket.
 */
namespace ServerLibrary.Packets
{
    public class ShopProductOpenNotifyPacket : IPacket
    {
        public ShopProductStateInfo[] ShopProductOpenInfos;

        public ShopProductOpenNotifyPacket()
        { }

        public PacketID ID
        {
            get { return PacketID.ShopProductOpenNotify; }
        }
    }
}
