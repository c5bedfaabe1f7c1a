/*
 * Asks to send a friend invite to the user in InviteUserID, which is assigned after construction.
 */
using ServerLibrary;


namespace ServerLibrary.Packets
{
    internal class FriendInviteRequestPacket : AbstractRequestPacket, IPacket
    {
        public UserID InviteUserID;

        public FriendInviteRequestPacket()
        {}

        public PacketID ID
        {
            get { return PacketID.FriendInviteRequest; }
        }
    }
}
