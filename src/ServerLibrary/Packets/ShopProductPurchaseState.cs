/*
 * Byte-backed purchase states 0 to 3; AVAILABLE is 0 and therefore the default.
 */
namespace ServerLibrary.Packets
{
    public enum ShopProductPurchaseState : byte
    {
        SHOP_PRODUCT_STATE_AVAILABLE = 0,
        SHOP_PRODUCT_STATE_WAITING_COOL_TIME = 1,
        SHOP_PRODUCT_STATE_WAITING_PURCHASE_COUNT_RESET = 2,
        SHOP_PRODUCT_STATE_OUT_OF_STOCK = 3,
    }
}
