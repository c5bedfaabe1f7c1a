/*
 * Plain value bundle of battle statistics: potion counts, fall kills, deaths, auto play, guard
 * counters, rolls and three stats.
 */
namespace Assets.Script.Engine
{
	public struct BattleResult
	{
		public int UsingPotionCount;
		public int UsingPotionCount2;
		public int FallKillCount;
		public int PlayerDeadCount;
		public bool AutoPlay;
		public int GuardCounterCount;
		public int RollCount;
		public int Hp;
		public int Attack;
		public int Defence;
	}
}
