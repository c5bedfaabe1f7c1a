/*
 * Answers acceptance of a friend request with a ResultType code and a FriendInfo.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class RequestFriendAcceptConfirmPacket : IPacket
    {
        public enum ResultType : int
        {
            SUCCESS = 0,
        }
        public RequestFriendAcceptConfirmPacket.ResultType Result;
        public FriendInfo FriendInfo;

        public RequestFriendAcceptConfirmPacket()
        {}

        public PacketID ID
        {
            get { return PacketID.RequestFriendAcceptConfirm; }
        }
        /// <summary>
        /// The class declares only IPacket but still exposes IsSuccess and MessageIndex. IsSuccess
        /// is true for SUCCESS (0), and MessageIndex is the code as an int.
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
