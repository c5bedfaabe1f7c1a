using Assets.Script.Engine;

/// <summary>
/// What a defeat kind means for how a creature is shown when hit or killed.
/// </summary>
public static class DefeatTypeHelper
{
	/// <summary>
	/// A creature killed by a blow that knocks it down or throws it through the air dies lying
	/// down; other kinds play the standing death.
	/// </summary>
	public static bool IsDieKnockdown(DefeatType defeatType)
	{
		return defeatType == DefeatType.Knockdown || defeatType == DefeatType.FlyingDefeat;
	}

	/// <summary>
	/// A blow that reaches the body sheds blood; one that is guarded, freezes the target, or makes
	/// no defeat at all does not.
	/// </summary>
	public static bool ShouldShowBlood(DefeatType defeatType)
	{
		switch (defeatType)
		{
			case DefeatType.Freeze:
			case DefeatType.GuardDefeat:
			case DefeatType.None:
				return false;
			default:
				return true;
		}
	}
}
