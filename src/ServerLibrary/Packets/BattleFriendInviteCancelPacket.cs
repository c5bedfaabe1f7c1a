/*
 * Carries a battle invite cancellation: the village server ID, the user's ID, the user name and
 * the creature name. ID always returns PacketID.BattleFriendInviteCancel.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class BattleFriendInviteCancelPacket : IPacket
    {
        public int VillageServerID;
        public UserID UserID;
        public string UserName;
        public string CreatureName;

        public BattleFriendInviteCancelPacket()
        {}

        public PacketID ID
        {
            get { return PacketID.BattleFriendInviteCancel; }
        }
    }
}
