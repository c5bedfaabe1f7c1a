/*
 * Minimal attendee record used as each GuildInfo.GuildAttendUserInfos element: user ID and two
 * names.
 */
namespace ServerLibrary.Packets.Guild
{
	public struct GuildAttendUserInfo
    {
        public UserID UserID;
        public string UserName;
        public string CreatureName;
    }
}
