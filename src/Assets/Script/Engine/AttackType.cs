namespace Assets.Script.Engine
{
	public enum AttackType
	{
		/// <summary>
		/// 일반
		/// </summary>
		Normal = 0,
		/// <summary>
		/// 스킬
		/// </summary>
		Skill = 1,
		/// <summary>
		/// 반격
		/// </summary>
		Counter = 2,
		/// <summary>
		/// Added after the commented members; the next new value belongs after 3.
		/// </summary>
		TagStrikerSkill = 3,
	}
}
