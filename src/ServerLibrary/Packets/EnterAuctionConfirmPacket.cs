/*
 * Reply to entering the auction, carrying a long auth key; result 0 is success, and the result
 * doubles as the message index.
 */
namespace ServerLibrary.Packets
{
    public class EnterAuctionConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            SUCCESS = 0
        }

        public ResultType Result;

        public long AuthKey;

        public PacketID ID { get { return PacketID.EnterAuctionConfirm; } }
        public bool IsSuccess { get { return Result == ResultType.SUCCESS; } }
        public int MessageIndex { get { return (int)Result; } }
    }
}
