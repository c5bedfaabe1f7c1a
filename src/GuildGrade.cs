/// <summary>
/// The grade of a guild (GuildLevelTable's Guild_Grade column), named by GuildGradeName0 to 4
/// in the same order.
/// </summary>
public enum GuildGrade
{
	Reserved = 0,
	Completed = 1,
	Excellent = 2,
	Brilliant = 3,
	Magnificent = 4,
}
