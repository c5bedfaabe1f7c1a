/*
 * Creature states. Only Null (0) and Spawn (1) are pinned, so each later member is the previous
 * value plus one; Stand is 3, for example. Inserting a member shifts every number after it.
 */
namespace Assets.Script.Engine
{
	public enum CreatureStateType
	{
		Null               = 0,
		Spawn              = 1,
		ClimbingSpawn,
		Stand,
		MoveDirection,
		MoveToPosition,
		Advance,
		Retreat,
		Jump,
		Turn,
		Attack,
		Defeat,
		Knockback,
		Knockdown,
		FlyingDefeat,
		GroggyDown,
		Groggy,
		Stun,
		Sticked,
		GuardDefeat,
		Dead,
		Freeze,
		GroggyRaid,
		Blocked,
		Guard,
		Revive,
		Falling,
		Acting,
		ChangeWeapon,
		SelectScene,
		Threaten,
		Victory,
		Lose,
		Riding,
		RidableGetOn,
		RidableGetOff,
		GuardCounter,
		Groggy2,
		GroggySkillFail,
		DeepSleep,
		InTheAir,
		ElectricShock,
		TankDeepSleep,
	}
}
