/*
 * Shop event entry: shop table ID, an int value, remaining seconds and end time.
 */
namespace ServerLibrary.Packets
{
	public struct ShopEventInfo
    {
        public int ShopTableID;
        public int Value;
        public int RemainSec;
        public long EndTime;
    }
}
