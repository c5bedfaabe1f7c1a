/*
 * Guild summary for joining: identity and level, the leader's ID, names, level and class, the
 * member count and the full emblem.
 */
namespace ServerLibrary.Packets.Guild
{
    public struct GuildJoinInfo
    {
        public GuildID GuildID;
        public string GuildName;
        public GuildLevel GuildLevel;
        public UserID LeaderUserID;
        public string LeaderUserName;
        public string LeaderCreatureName;
        public Level LeaderLevel;
        public ClassID LeaderClassID;

        public int GuildUserCount;

        public GuildEmblemInfo GuildEmblem;
    }
}
