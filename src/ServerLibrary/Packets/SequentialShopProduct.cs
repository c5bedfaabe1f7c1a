/*
 * Links a sequential shop product table ID to its shop table ID.
 */
namespace ServerLibrary.Packets
{
	public struct SequentialShopProduct
    {
        public int SequentialShopProductTableID;
        public int ShopTableID;
    }
}
