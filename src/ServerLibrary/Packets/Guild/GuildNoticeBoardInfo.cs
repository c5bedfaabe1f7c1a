/*
 * One notice-board post: author identity, class, names and grade, plus the message text and
 * registration time.
 */
namespace ServerLibrary.Packets.Guild
{
    public struct GuildNoticeBoardInfo
    {
        public UserID UserID;
        public ClassID ClassID;
        public string UserName;
        public string CreatureName;
        public GuildMemberGrade GuildMemberGrade;

        public string Message;
        public long RegTime;
    }
}
