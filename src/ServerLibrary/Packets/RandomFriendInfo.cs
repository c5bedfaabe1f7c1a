/*
 * Random friend entry with identity, class, level, last connect time and names.
 */
namespace ServerLibrary.Packets
{
	public struct RandomFriendInfo
    {
        public UserID UserID;
        public ClassID ClassID;
        public Level Level;
        public long ConnectTime;
        public string UserName;
        public string CreatureName;
    }
}
