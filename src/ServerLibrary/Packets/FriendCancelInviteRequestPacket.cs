/*
 * Asks to cancel the friend invite sent to InviteeUserID. The field is assigned after
 * construction.
 */
using ServerLibrary;


namespace ServerLibrary.Packets
{
    internal class FriendCancelInviteRequestPacket : AbstractRequestPacket, IPacket
    {
        public UserID InviteeUserID;

        public FriendCancelInviteRequestPacket()
        { }

        public PacketID ID
        {
            get { return PacketID.FriendCancelInviteRequest; }
        }
    }
}
