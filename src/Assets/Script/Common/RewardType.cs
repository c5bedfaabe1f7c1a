namespace Assets.Script.Common
{
    public enum RewardType
    {
        /// <summary>
        /// Implicit values: None is 27, Cash follows it at 28, and default(RewardType) is Gold.
        /// </summary>
        Gold,
        Gem,
        Honor,
        RewardExp, 
        RewardRoyalRankExp,
        RewardSkillSp,
        RewardTicketCount,
        RewardMailBox,
        RewardGuildContributionBox,
        PackageItem,     //패키지의 Box 보상, Gilgamesh 정예 보상
        LevelPackageItem,//레벨 보상
        HonorPoint,
        Ticket,
        Exp,
        Title,
        PackageCommon,
        MailExp,
        RoyalExp,
        SkillPoint,
		MailGold,
		MailGem,
		MailHonorPoint,
		MailAkkad,
        /// <summary>
        /// Akkad is 25 and SelectedItem is 26.
        /// </summary>
        GuildGold,
        GuildPoint,
        Akkad,
        SelectedItem,
        None,
        Cash,
    }
}
