/*
 * Guild-accept list entry carrying user identity, class, level, both names and last connect time.
 */
namespace ServerLibrary.Packets.Guild
{
	public struct GuildAcceptInfo
    {
        public UserID UserID;
        public ClassID ClassID;
        public Level Level;
        public string UserName;
        public string CreatureName;
        public long ConnectTime;
    }
}
