/// <summary>
/// Slots of the guild main screen's notice positions past the side slots, which are indexed by
/// notice type (0 and 1): the centre slot a lone notice takes.
/// </summary>
public enum NoticeTimeObjectPositionNum
{
	CENTER = 2,
}
