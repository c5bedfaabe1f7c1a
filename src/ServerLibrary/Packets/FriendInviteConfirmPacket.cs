/*
 * Answers a friend invite with a ResultType code and a FriendInfo.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class FriendInviteConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            SUCCESS = 0,
        }
        public FriendInviteConfirmPacket.ResultType Result;
        public FriendInfo FriendInfo;

        public FriendInviteConfirmPacket()
        {}


        public PacketID ID
        {
            get { return PacketID.FriendInviteConfirm; }
        }
        /// <summary>
        /// True only for SUCCESS (0). MessageIndex returns the same code cast to int, so it is 0 on
        /// success.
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
