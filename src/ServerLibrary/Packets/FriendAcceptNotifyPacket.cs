/*
 * Notifies a user that a friend request was accepted, carrying the friend's FriendInfo.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class FriendAcceptNotifyPacket : IPacket
    {
        public FriendInfo FriendInfo;

        public FriendAcceptNotifyPacket()
        {}

        public PacketID ID
        {
            get { return PacketID.FriendAcceptNotify; }
        }
    }
}
