/// <summary>
/// Combat modes numbered 1 to 15 with no zero member, so a default CombatType value of 0 matches no
/// name.
/// </summary>
public enum CombatType
{
	Normal          = 1,
	Coop         	= 2,
	Defence         = 3,
	AsyncBattle     = 4,
	InfinityTower  = 5,
	WeekdayDungeon = 6,//이건 GuideMode
	Tutorial        = 7,
	PvPLeague      = 8,
	FreeForAll		= 9,
	EliteRaid 		= 10,
	Exploration		= 11,
	GuildBattle		= 12,
	ProofTower		= 13,
	GuildWarFare	= 14,
	ChallengeMine = 15,
}
