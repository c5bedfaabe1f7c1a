namespace Assets.Script.Engine
{
	/// <summary>
	/// Explicit values 0 to 8; append new toggles after 8.
	/// </summary>
	public enum BuffToggleActionType
	{
		/// <summary>
		/// 얼림
		/// </summary>
		ActionFreeze = 0, 
		/// <summary>
		/// 무적
		/// </summary>
		Invincible = 1, 
		/// <summary>
		/// 해제
		/// </summary>
		Debuff_Immunity = 2,
		/// <summary>
		/// 혼란
		/// </summary>
		Confusion = 3,
		/// <summary>
		/// 기절
		/// </summary>
		Stun = 4,
		/// <summary>
		/// 낙하데미지 무시
		/// </summary>
		IgnoreFalling = 5,
		/// <summary>
		/// NoSkillInvincible 벗어날 때 무적
		/// </summary>
		NoSkillInvincible = 6,
		/// <summary>
		/// 불사
		/// </summary>
		Immortal = 7,
		/// <summary>
		/// 절대무적
		/// </summary>
		AbsoluteInvincible = 8,
	}
}
