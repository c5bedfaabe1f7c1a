/*
 * Ranking kinds numbered from 0 (league battle) to 5 (elite raid).
 */
namespace Assets.Script.Common
{
	public enum RankType
	{
		LEAGUE_BATTLE,
		INFINITY_TOWER,
		DEFENCE_MODE,
		FREE_FOR_ALL,
        HALL_OF_FAME,
        ELITE_RAID,
    }
}
