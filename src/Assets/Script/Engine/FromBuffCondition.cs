/*
 * When a buff from the attacker applies: start, first hit, or every hit.
 */
namespace Assets.Script.Engine
{
	public enum FromBuffCondition
	{
		Start,
		FirstHit,
		EveryHit,
	}

}
