/*
 * Ways a hit defeats a creature; KnockBackLight is 8, declared after None (100).
 */
namespace Assets.Script.Engine
{
	public enum DefeatType
	{
		Defeat       = 0,
		Knockback    = 1,
		Knockdown    = 2,
		FlyingDefeat = 3,
		Freeze       = 4,
		Stun         = 5,
		GuardDefeat  = 6,
		DefeatOverridable = 7,
		None         = 100,
		KnockBackLight = 8,
	}
}
