/// <summary>
/// The day dungeon buttons of the village: the weekday dungeon, the weekend dungeon and the
/// crystal egg dungeon.
/// </summary>
public enum WeekDungeonType
{
	Weekday,
	Weekend,
	CrystalEgg,
}
