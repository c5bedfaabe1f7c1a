/*
 * Reports the result of cancelling a friend invite as one ResultType code.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class FriendCancelInviteConfirmPacket : IPacket
    {
        public enum ResultType : int
        {
            SUCCESS = 0,
        }
        public FriendCancelInviteConfirmPacket.ResultType Result;

        public FriendCancelInviteConfirmPacket()
        {}


        public PacketID ID
        {
            get { return PacketID.FriendCancelInviteConfirm; }
        }
        /// <summary>
        /// The class declares only IPacket but still exposes IsSuccess and MessageIndex. IsSuccess
        /// is true for SUCCESS (0), and MessageIndex is the code cast to int.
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
