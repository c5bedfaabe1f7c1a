/*
 * Holds the same fields as GuildJoinInfo plus GuildProveMethod. Here the emblem field is named
 * GuildEmblemInfo instead of GuildEmblem.
 */
namespace ServerLibrary.Packets.Guild
{
    public struct GuildRandomInfo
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
        public GuildProveMethod GuildProveMethod;
        public GuildEmblemInfo GuildEmblemInfo;
    }
}
