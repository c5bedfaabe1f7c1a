/*
 * Ordered reasons for hiding a creature, from Neutral 0 up to BySelfDestroy 5.
 */
namespace Assets.Script.Engine
{
	public enum CreatureHidePriority
	{
		Neutral = 0,
		ByEffect = 1,
		ByAttack = 2,
		ByCasting = 3,
		BySpawnCamera = 4,
		BySelfDestroy = 5,
	}
}
