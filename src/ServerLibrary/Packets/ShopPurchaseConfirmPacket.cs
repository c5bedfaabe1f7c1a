/*
 * Response with a ResultType and a ShopResultProduct; IsSuccess compares Result with Success, and
 * MessageIndex returns the raw value.
 */
namespace ServerLibrary.Packets
{
    public class ShopPurchaseConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public ShopPurchaseConfirmPacket.ResultType Result;
        public ShopResultProduct ResultProduct;

        public PacketID ID
        {
            get { return PacketID.ShopPurchaseConfirm; }
        }

        public bool IsSuccess
        {
            get
            {
                return ( Result == ResultType.Success );
            }
        }

        public int MessageIndex
        {
            get
            {
                return ( int ) ( Result );
            }
        }

        /// <summary>
        /// Success is 0, so a new packet's default Result reads as success.
        /// </summary>
        public enum ResultType : int
        {
            Success,
        }
    }
}
