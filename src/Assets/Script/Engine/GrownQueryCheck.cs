/*
 * Decodes a GrownQueryFlag bit set: each test reports whether one flag bit is present, and
 * NoConstraintForMaster reports that none is.
 */
namespace Assets.Script.Engine
{
	// use for usecase: skillgrown info, tech info
	public static class GrownQueryCheck
	{
		public static bool Mastered(GrownQueryFlag flag)
		{
			return (flag & GrownQueryFlag.Mastered) == GrownQueryFlag.Mastered;
		}

		public static bool Locked(GrownQueryFlag flag)
		{
			return (flag & GrownQueryFlag.Locked) == GrownQueryFlag.Locked;
		}

		public static bool NotEnoughSp(GrownQueryFlag flag)
		{
			return (flag & GrownQueryFlag.NotEnoughSp) == GrownQueryFlag.NotEnoughSp;
		}

		public static bool RequirePreMastered(GrownQueryFlag flag)
		{
			return (flag & GrownQueryFlag.RequirePreMastered) == GrownQueryFlag.RequirePreMastered;
		}

		public static bool NoConstraintForMaster(GrownQueryFlag flag)
		{
			// Zero means no bit is set at all, so a flag holding only Locked already makes this
			// false.
			return flag == 0;
		}
	}
}
