/*
 * Notifies a user that the friend with FriendUserID has been removed from their friend list.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class FriendDeletedNotifyPacket : IPacket
    {
        public UserID FriendUserID;

        public FriendDeletedNotifyPacket()
        {}

        public PacketID ID
        {
            get { return PacketID.FriendDeletedNotify; }
        }
    }
}
