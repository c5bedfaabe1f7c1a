/*
 * Reports the result of removing a friend as one ResultType code.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class FriendDeleteConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            SUCCESS = 0,
        }
        public FriendDeleteConfirmPacket.ResultType Result;

        public FriendDeleteConfirmPacket()
        {}


        public PacketID ID
        {
            get { return PacketID.FriendDeleteConfirm; }
        }
        /// <summary>
        /// True only when Result is SUCCESS (0), the default value. MessageIndex passes the code on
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
