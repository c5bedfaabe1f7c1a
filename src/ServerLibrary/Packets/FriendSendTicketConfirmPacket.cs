/*
 * Reports the result of sending a ticket to a friend as one ResultType code.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class FriendSendTicketConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            SUCCESS = 0,
        }
        public FriendSendTicketConfirmPacket.ResultType Result;

        public FriendSendTicketConfirmPacket()
        {}


        public PacketID ID
        {
            get { return PacketID.FriendSendTicketConfirm; }
        }
        /// <summary>
        /// True only when Result is SUCCESS (0), the default value. MessageIndex returns the code
        /// as an int.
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
