/*
 * Short user record: ID, an int class ID, level, name and guild name.
 */
namespace ServerLibrary.Packets
{  
	public struct UserInfo
    {
        public UserID UserID;
        public int ClassID;
        public Level Level;
        public string UserName;

        public string GuildName;
    }
}
