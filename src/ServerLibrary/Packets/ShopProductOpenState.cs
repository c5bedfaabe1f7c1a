/*
 * Byte-backed open states with explicit values 0 to 2; UNKNOWN is implicitly 3.
 */
namespace ServerLibrary.Packets
{
    public enum ShopProductOpenState : byte
    {
        SHOP_PRODUCT_OPEN_STATE_OPEN = 0,
        SHOP_PRODUCT_OPEN_STATE_CLOSED = 1,
        SHOP_PRODUCT_OPEN_STATE_OPEN_TEMPORARILY = 2,
        SHOP_PRODUCT_OPEN_STATE_UNKNOWN,
    }
}
