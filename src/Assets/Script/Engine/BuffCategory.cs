/*
 * Buff kinds: 0 and 1 are buffs, 2 and 3 debuffs, and odd values are multi-target.
 */
namespace Assets.Script.Engine
{
	public enum BuffCategory
	{
		Buff_Solo      = 0,
		Buff_Multi     = 1,
		Debuff_Solo    = 2,
		Debuff_Multi   = 3,
	}
}
