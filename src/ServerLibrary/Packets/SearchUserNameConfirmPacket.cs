/*
 * Returns a user name search result as a Success flag and a FriendInfo. IsSuccess mirrors Success,
 * and with no result code MessageIndex is fixed at -1.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class SearchUserNameConfirmPacket : IPacket
    {
        public bool Success;
        public FriendInfo ToFriendInfo;

        public SearchUserNameConfirmPacket()
        {}

        public PacketID ID
        {
            get { return PacketID.SearchUserNameConfirm; }
        }

        public bool IsSuccess
        {
            get { return Success; }
        }

        public int MessageIndex
        {
            get { return -1; }
        }
    }
}
