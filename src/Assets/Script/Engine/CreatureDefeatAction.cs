/*
 * Defeat behaviour by creature rank; None is 100, leaving a gap after 4.
 */
namespace Assets.Script.Engine
{
	public enum CreatureDefeatAction
	{
		Original       = 0,
		SemiBoss       = 1,
		Boss           = 2,
		RaidBoss       = 3,
		ChapterBoss    = 4,
		None           = 100,
	}
}
