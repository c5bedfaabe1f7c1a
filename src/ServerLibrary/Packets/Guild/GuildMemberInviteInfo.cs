/*
 * Invite-candidate entry with identity, class, level, last connect time, names, online flag and
 * village ID.
 */
namespace ServerLibrary.Packets.Guild
{
    public struct GuildMemberInviteInfo
    {
        public UserID UserID;
        public ClassID ClassID;
        public Level Level;
        public long ConnectTime;
        public string UserName;
        public string CreatureName;
        public bool IsOnline;
        public int VillageID;

    }
}
