/// <summary>
/// Contribution reward kinds numbered 0 to 4; there is no None member.
/// </summary>
public enum GuildContributionRewardType
{
	Ticket,
	Gold,
	Gem,
	PackageItem,
	LevelPackageItem,
}
