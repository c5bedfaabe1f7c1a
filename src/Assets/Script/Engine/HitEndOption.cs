/*
 * Options that stop a hit sequence, based on whether a hit landed.
 */
namespace Assets.Script.Engine
{
	public enum HitEndOption
	{
		None,
		StopWhenNoHit,
		StopWhenHit,
		StopNextWhenNoHit,
		StopNextWhenHit,
	}
}
