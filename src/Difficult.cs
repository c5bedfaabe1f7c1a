/// <summary>
/// Difficulty levels Easy 0, Normal 1, Hard 2.
/// </summary>
public enum Difficult
{
	Easy         = 0,
	Normal       = 1,
	Hard         = 2,
}
