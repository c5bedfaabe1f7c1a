/*
 * Returns three FriendInfo arrays (friends, sent invitations and received invitations, the last
 * held in ReceiveInviations) along with a Reflush flag and a result code.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class FriendOnlineInfoConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            SUCCESS = 0,
        }

        public FriendOnlineInfoConfirmPacket.ResultType Result;
        public FriendInfo[] FriendInfos;
        public FriendInfo[] SendInvitations;
        public FriendInfo[] ReceiveInviations;
        public bool Reflush;

        public FriendOnlineInfoConfirmPacket()
        { }


        public PacketID ID
        {
            get { return PacketID.FriendOnlineInfoConfirm; }
        }
        /// <summary>
        /// True only for SUCCESS (0), the default. MessageIndex returns Result as an int.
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
