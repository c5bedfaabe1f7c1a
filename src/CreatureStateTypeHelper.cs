/*
 * Extension methods that sort a CreatureStateType into yes/no groups for AI, groggy, defeat,
 * riding, counter and sleep checks. Each method is a fixed lookup over enum members with no shared
 * state, so a new state needs a decision in every method. States not listed get each method's
 * default, which is false except in IsRidable and IsCounterAttakable, where it is true.
 */
using Assets.Script.Engine;
public static class CreatureStateTypeHelper
{
	/// <summary>
	/// クライアント上での AI 不要判定
	///	そういう仕様なもの
	/// </summary>
	public static bool IsAIUnnecessary(this CreatureStateType stateType, CreatureType creatureType)
	{
		// Listed states skip AI for every creature type, while Defeat, Knockback and Stun skip it
		// only for non-player creatures, so for a Player in Stun this returns false.
		switch (stateType)
		{
			// Type 問わず不要
			case CreatureStateType.Spawn: // 会話タイミング動きもしないためまだ生成されていない状態のもの
			case CreatureStateType.ClimbingSpawn:
			case CreatureStateType.Knockdown: // 立ち上がりモーション中キャラに向いたままにしないため
			case CreatureStateType.FlyingDefeat:
			case CreatureStateType.GroggyDown:
			case CreatureStateType.Groggy:
			case CreatureStateType.Sticked:
			case CreatureStateType.Dead: // モーションの関係なくすため
			case CreatureStateType.Freeze:
			case CreatureStateType.Revive:
			case CreatureStateType.Falling:
			case CreatureStateType.Acting:
			case CreatureStateType.Victory: // キャラに向かずモーションしてほしい
			case CreatureStateType.Lose:
			case CreatureStateType.GuardCounter:
			case CreatureStateType.Groggy2:
			case CreatureStateType.GroggySkillFail:
			case CreatureStateType.DeepSleep:
				return true;

			case CreatureStateType.Defeat: // 死にモーションの間に立たせない じゃないと死なない時あるので
			case CreatureStateType.Knockback: // 完全に固めてあげないと何故かすり抜ける
				// For example, Knockback returns true for every CreatureType except Player, which
				// gets false.
				return creatureType != CreatureType.Player;

			case CreatureStateType.Stun: // チェインコンボ一段目がタンクのためタンクに AI ノード処理当てても無意味なため
				return creatureType != CreatureType.Player;
		}

		return false;
	}

	public static bool IsGroggyState(this CreatureStateType type)	// ダウンしたかどうか
	{
		switch (type) {
		case CreatureStateType.Groggy:
		case CreatureStateType.Groggy2:
			return true;
		}

		return false;
	}

	/// <summary>
	/// やられ属性のステートの判定
	/// </summary>
	public static bool IsDefeatType(this CreatureStateType type)
	{
		// This is a membership test over eight states, and any state not named returns false;
		// Dead, for example, is not named.
		if (type == CreatureStateType.Defeat) return true;
		if (type == CreatureStateType.Knockback) return true;
		if (type == CreatureStateType.Knockdown) return true;
		if (type == CreatureStateType.FlyingDefeat) return true;
		if (type == CreatureStateType.GroggyDown) return true;
		if (type == CreatureStateType.Groggy) return true;
		if (type == CreatureStateType.Stun) return true;
		if (type == CreatureStateType.GuardDefeat) return true;

		return false;
	}

	/// <summary>
	/// 騎乗召喚できるか（主にペット）
	/// </summary>
	public static bool IsRidable(this CreatureStateType type)
	{
		// Only these six states block riding, so defeat states such as Knockback or Stun still
		// return true.
		if (type == CreatureStateType.Spawn) return false;
		if (type == CreatureStateType.Dead) return false;
		if (type == CreatureStateType.DeepSleep) return false;
		if (type == CreatureStateType.Revive) return false;
		if (type == CreatureStateType.Falling) return false;
		if (type == CreatureStateType.Acting) return false;

		return true;
	}

	/// <summary>
	/// カウンター取れるか
	/// </summary>
	public static bool IsCounterAttakable(this CreatureStateType type)
	{
		// The list is IsAIUnnecessary's unconditional list plus Stun and Riding, and every other
		// state returns true, Defeat and Knockback included.
		switch (type)
		{
			case CreatureStateType.Spawn:
			case CreatureStateType.ClimbingSpawn:
			case CreatureStateType.Knockdown:
			case CreatureStateType.FlyingDefeat:
			case CreatureStateType.GroggyDown:
			case CreatureStateType.Groggy:
			case CreatureStateType.Stun:
			case CreatureStateType.Sticked:
			case CreatureStateType.Dead:
			case CreatureStateType.Freeze:
			case CreatureStateType.Revive:
			case CreatureStateType.Falling:
			case CreatureStateType.Acting:
			case CreatureStateType.Victory:
			case CreatureStateType.Lose:
			case CreatureStateType.Riding:
			case CreatureStateType.GuardCounter:
			case CreatureStateType.Groggy2:
			case CreatureStateType.GroggySkillFail:
			case CreatureStateType.DeepSleep:
				return false;

			default:
				return true;
		}
	}

	/// <summary>
	/// 眠っているかどうか
	/// </summary>
	public static bool IsDeepSleepState(this CreatureStateType type)
	{
		switch (type)
		{
		// TankDeepSleep counts as sleeping here, whereas the other methods name only DeepSleep, so
		// they give TankDeepSleep their default.
		case CreatureStateType.DeepSleep: return true;		// 通常、タンク
		case CreatureStateType.TankDeepSleep: return true;
		}
		return false;
	}
}
