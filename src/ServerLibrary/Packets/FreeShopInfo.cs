/*
 * Record for one PurchaseType holding a use count, a long end time and remaining seconds.
 */
namespace ServerLibrary.Packets
{
    public struct FreeShopInfo
    {
        public PurchaseType PurchaseType;
        public int UseCount;
        public long EndTime;
        public int RemainSec;
    }
}
