/*
 * Notifies a user of an incoming friend invite, carrying the inviting user's FriendInfo.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class FriendInviteNotifyPacket : IPacket
    {
        public FriendInfo FriendInfo;

        public FriendInviteNotifyPacket()
        {}


        public PacketID ID
        {
            get { return PacketID.FriendInviteNotify; }
        }
    }
}
