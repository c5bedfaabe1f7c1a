/*
 * Full guild state: identity and notice, level, experience and gold, join method, attendance,
 * member counts, contributions, emblem and shop status.
 */
namespace ServerLibrary.Packets.Guild
{
    public struct GuildInfo
    {
        public GuildID GuildID;
        public string GuildName;
        public UserID LeaderUserID;
        public string GuildNotify;

        public GuildLevel GuildLevel;
        public GuildExp GuildExp;
        public int GuildGold;
        public GuildProveMethod GuildProveMethod;

        public int GuildAttendCount;
        public GuildAttendUserInfo[] GuildAttendUserInfos;

        public int GuildLastDayUserCount;

        public int GuildUserCount;

        public int GuildWeekContribution;
        public int GuildTotalContribution;

        public int GuildContributionWeekKey;
        public int GuildAttendDay;

        /// <summary>
        /// The emblem is an embedded struct, so copying a GuildInfo copies its emblem values along
        /// with it.
        /// </summary>
        public GuildEmblemInfo GuildEmblem;

        public int ShopActiveRemainSec;
		public int ActiveShopTableID;
    }
}
