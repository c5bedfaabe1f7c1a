/*
 * Bit flags choosing which creature kinds a buff can affect, one bit each from Player (1) to Tank
 * (64). Named combinations sit in a static class. Test membership with a bitwise AND, e.g. (mask &
 * BuffTargetMask.Monster) != 0.
 */
namespace Assets.Script.Engine
{
	[System.Flags]
	public enum BuffTargetMask
	{
		Player                   = (1 << 0),
		Monster                  = (1 << 1),
		SemiBossMonster          = (1 << 2),
		BossMonster              = (1 << 3),
		RaidBossMonster          = (1 << 4),
		ChapterBossMonster       = (1 << 5),
		Tank                     = (1 << 6),
	}

	public static class BuffTargetMaskValue
	{
		/// <summary>
		/// DefaultValue sets bits 0 to 5, which is 63 and leaves Tank out. All adds Tank to give
		/// 127.
		/// </summary>
		public const BuffTargetMask DefaultValue = BuffTargetMask.Player | BuffTargetMask.Monster | BuffTargetMask.SemiBossMonster | BuffTargetMask.BossMonster | BuffTargetMask.RaidBossMonster | BuffTargetMask.ChapterBossMonster;
		public const BuffTargetMask All = BuffTargetMask.Player | BuffTargetMask.Monster | BuffTargetMask.SemiBossMonster | BuffTargetMask.BossMonster | BuffTargetMask.RaidBossMonster | BuffTargetMask.ChapterBossMonster | BuffTargetMask.Tank;
		public const BuffTargetMask None = (BuffTargetMask)0;
	}
}
