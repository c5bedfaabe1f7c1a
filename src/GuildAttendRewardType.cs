/// <summary>
/// Attendance reward kinds, numbered 0 to 4 with None first.
/// </summary>
public enum GuildAttendRewardType
{
	None,
	Ticket,
	Gold,
	Gem,
	PackageItem,
}
