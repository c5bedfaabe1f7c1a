/*
 * Tells a user about a battle invite. It carries the room, map and territory, plus the inviting
 * user's ID, name, creature name and village server ID.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class BattleFriendInviteNotifyPacket : IPacket
    {
        public int RoomID;
        public MapID MapID;
        public UserID UserID;
        public string UserName;
        public string CreatureName;
        public int VillageServerID;
        public int TerritoryID;

        public BattleFriendInviteNotifyPacket()
        {}

        public PacketID ID
        {
            get { return PacketID.BattleFriendInviteNotify; }
        }
    }
}
