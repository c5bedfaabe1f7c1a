namespace Assets.Script.Engine
{
	/// <summary>
	/// Critical variants sit at 2 and 3 between the fixed values; keep every number stable.
	/// </summary>
	public enum DamageType
	{
		EnemyDamage  = 0,     //	Caution! Do not reset their value
		AllieDamage  = 1,     //	Caution! Do not reset their value
		EnemyCriticalDamage = 2,
		AllieCriticalDamage = 3,
		Miss         = 4,     //	Caution! Do not reset their value
		EarnedPoint  = 5,     //	Caution! Do not reset their value
		Heal         = 6,
	}

}
