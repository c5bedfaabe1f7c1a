/// <summary>
/// How a raid boss picks its next target: any enemy in reach at random, or the nearest one.
/// </summary>
public enum RaidBossAttackTargetMethod
{
	Random = 0,
	Nearest = 1,
}
