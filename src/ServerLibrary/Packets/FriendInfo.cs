/*
 * Friend-list entry covering identity, class, level, names, guild and online state. ConnectTime
 * and RemainTime are long values, while RemainSec is an int second count.
 */
namespace ServerLibrary.Packets
{
    public struct FriendInfo
    {
        public UserID UserID;
        public ClassID ClassID;
        public Level Level;
        public long ConnectTime;
        public int RemainSec;
        public long RemainTime;
        public string UserName;
        public string CreatureName;
        public bool IsSend;
        public bool IsOnline;
        public int VillageID;
        public GuildID GuildID;
        public string GuildName;
    }
}
