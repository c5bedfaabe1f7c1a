/*
 * Reports the result of cancelling a friend request as one ResultType code.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class RequestFriendCancelConfirmPacket : IPacket
    {
        public enum ResultType : int
        {
            SUCCESS = 0,
        }
        public RequestFriendCancelConfirmPacket.ResultType Result;

        public RequestFriendCancelConfirmPacket()
        {}


        public PacketID ID
        {
            get { return PacketID.RequestFriendCancelConfirm; }
        }
        /// <summary>
        /// True only when Result is SUCCESS (0). MessageIndex returns the same code cast to int.
        /// </summary>
        public bool IsSuccess
        {
            get { return Result == ResultType.SUCCESS; }
        }

        public int MessageIndex
        {
            get { return (int)Result; }
        }
    }
}
