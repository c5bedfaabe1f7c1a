/*
 * Per-shop product status that combines the open and purchase states with a purchase count and two
 * remaining-second countdowns.
 */
namespace ServerLibrary.Packets
{
    public struct ShopProductStateInfo
    {
        public int ShopID;
        public ShopProductOpenState OpenState;
        public ShopProductPurchaseState PurchaseState;
        public int PurchaseCount;
        public int NextAvailableRemainSec;
        public int OpenRemainSec;
    }
}
