/*
 * Collects, as string constants, the animation names that creature states pass to PlayAnimation,
 * so callers name an animation by a field rather than a literal. The string values are what
 * actually get passed on, and most of them equal their field names.
 */
namespace CreatureStates {
	/// <summary>
	/// Because these are const, C# copies the values into each caller at compile time, so changing
	/// one means rebuilding the code that uses it.
	/// </summary>
	public class AniDefine {
		/// <summary>
		/// ActingState falls back to this name when a forced lifetime outlasts its animation list.
		/// </summary>
		public const string stand = "stand";
		public const string spawn = "spawn";
		/// <summary>
		/// AdvanceState plays this name, with animation speed scaled by the move-speed stat.
		/// </summary>
		public const string advance = "advance";
		public const string blocked = "blocked";
		public const string die = "die";
		public const string die_knockdown = "die_knockdown";
		public const string defeat = "defeat";
		public const string electric_shock = "electric_shock";
		public const string fall = "fall";
		/// <summary>
		/// Several actions are split into separate start, loop and end names, such as the
		/// groggy_down, knockdown and deepsleep groups.
		/// </summary>
		public const string groggy = "groggy";
		public const string groggy_success = "groggy_success";
		public const string groggy_success_loop = "groggy_success_loop";
		public const string groggy_success_end = "groggy_success_end";
		public const string groggy_fail = "groggy_fail";
		public const string groggy_down = "groggy_down";
		public const string groggy_down_loop = "groggy_down_loop";
		public const string groggy_down_end = "groggy_down_end";
		public const string groggy_skill_fail = "groggy_skill_fail";
		public const string groggy_ridable = "groggy_ridable";
		public const string guard_attack = "guard_attack";
		public const string guard_defeat = "guard_defeat";
		public const string guard_defeat02 = "guard_defeat02";
		public const string guard_start = "guard_start";
		public const string guard_stand = "guard_stand";
		public const string knockdown_start = "knockdown_start";
		public const string knockdown_loop = "knockdown_loop";
		public const string knockdown_end = "knockdown_end";
		public const string jump = "jump";
		public const string knockback = "knockback";
		public const string pvp_lose_start = "pvp_lose_start";
		public const string pvp_lose_stand = "pvp_lose_stand";
		public const string walk = "walk";
		public const string run = "run";
		public const string run_end = "run_end";
		public const string nonbattle_run = "nonbattle_run";
		public const string nonbattle_stand2_start = "nonbattle_stand2_start";
		public const string nonbattle_stand2 = "nonbattle_stand2";
		public const string nonbattle_run_end = "nonbattle_run_end";
		public const string nonbattle_stand = "nonbattle_stand";
		public const string retreat = "retreat";
		public const string revive = "revive";
		public const string ridable_getoff = "ridable_getoff";
		public const string ridable_geton = "ridable_geton";
		public const string geton = "geton";
		public const string geton_stand = "geton_stand";
		public const string geton_run = "geton_run";
		public const string geton_attack = "geton_attack";
		public const string select_spawn = "select_spawn";
		public const string defeat_sticked = "defeat_sticked";
		public const string stun = "stun";
		public const string threaten = "threaten";
		public const string turn_left = "turn_left";
		public const string turn_right = "turn_right";
		public const string turn_left_fast = "turn_left_fast";
		public const string turn_right_fast = "turn_right_fast";
		public const string victory1 = "victory1";
		public const string victory2 = "victory2";
		public const string victory2_loop = "victory2_loop";
		public const string deepsleep_start = "deepsleep_start";
		public const string deepsleep_loop = "deepsleep_loop";
		/// <summary>
		/// The value drops the underscore after stand, unlike the field name, so when matching
		/// animation names search for the string, not the identifier.
		/// </summary>
		public const string stand_deepsleep_start = "standdeepsleep_start";
		public const string stand_deepsleep_loop = "standdeepsleep_loop";
		public const string destroy = "destroy";
	}
}
