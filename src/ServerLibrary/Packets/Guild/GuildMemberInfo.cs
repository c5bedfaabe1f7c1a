/*
 * One guild member's record: identity, grade and level, contribution tallies with their week keys,
 * guild points, online and reward flags, battle score and warfare donations.
 */
namespace ServerLibrary.Packets.Guild
{
    public struct GuildMemberInfo
    {
        public UserID UserID;
        public ClassID ClassID;
        public GuildMemberGrade GuildMemberGrade;
        public string UserName;
        public string CreatureName;

        public Level Level;

        public int LastWeekContribution;
        public int WeekContributiveness;
        public int TotalContributiveness;
        public int ContributionWeekKey;

        public int GuildPoint;

        public long ConnectTime;

        public bool IsOnline;

        public bool IsAttendReward;
        public bool IsContributionReward;
        public int AttendDay;

        public long GuildBattleScore;
        public bool IsReward;
        public int IsRewardWeekKey;
        public long RegTime;
        public int GuildBattleScoreWeekKey;

        /// <summary>
        /// The donations use the Gem and Gold wrapper types rather than raw numbers.
        /// </summary>
        public Gem WarfareSkillDonationGem;
        public Gold WarfareSkillDonationGold;
    }
}
