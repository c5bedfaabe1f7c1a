/*
 * Reply to leaving the auction; three flags tell the client whether its inventory, stack inventory
 * and gems need refreshing. Result 0 is success and doubles as the message index.
 */
namespace ServerLibrary.Packets
{
    public class LeaveAuctionConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            SUCCESS = 0
        }

        public ResultType Result;

        public bool UpdateInventory;
        public bool UpdateStackInventory;
        public bool UpdateGem;

        public PacketID ID { get { return PacketID.LeaveAuctionConfirm; } }
        public bool IsSuccess { get { return Result == ResultType.SUCCESS; } }
        public int MessageIndex { get { return (int)Result; } }
    }
}
