/*
 * Asks to invite the user in InviteUserID to a battle, with flags for guild membership and AI. All
 * fields are assigned after construction.
 */
using ServerLibrary;


namespace ServerLibrary.Packets
{
    internal class BattleFriendInviteRequestPacket : AbstractRequestPacket, IPacket
    {
        public UserID InviteUserID;
        public bool IsGuildMember;
        public bool IsAI;

        public BattleFriendInviteRequestPacket()
        { }


        public PacketID ID
        {
            get { return PacketID.BattleFriendInviteRequest; }
        }
    }
}
