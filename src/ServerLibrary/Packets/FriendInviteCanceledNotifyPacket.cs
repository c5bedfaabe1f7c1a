/*
 * Notifies that a friend invite involving TargetUserID was cancelled. IsSentInvite flags whether
 * it was an invite this user sent.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class FriendInviteCanceledNotifyPacket : IPacket
    {
        public UserID TargetUserID;
        public bool IsSentInvite;

        public FriendInviteCanceledNotifyPacket()
        {}

        public PacketID ID
        {
            get { return PacketID.FriendInviteCanceledNotify; }
        }
    }
}
