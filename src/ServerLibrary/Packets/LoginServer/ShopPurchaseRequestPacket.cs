/*
 * Request packet carrying a shop table ID; the one-argument constructor sets only ShopTableID, so
 * IsEventGoods stays false unless assigned afterwards.
 */
namespace ServerLibrary.Packets.LoginServer
{
    public class ShopPurchaseRequestPacket : AbstractRequestPacket, IPacket
    {
        public int ShopTableID;
        public bool IsEventGoods;

        public ShopPurchaseRequestPacket( int shopTableID )
        {
            ShopTableID = shopTableID;
        }

        public ShopPurchaseRequestPacket() { }

        public PacketID ID
        {
            get
            {
                return PacketID.ShopPurchaseRequest;
            }
        }
    }
}
