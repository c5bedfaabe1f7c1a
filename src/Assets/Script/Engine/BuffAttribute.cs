namespace Assets.Script.Engine
{
	/// <summary>
	/// None is 0, so an unset attribute reads as no attribute.
	/// </summary>
	public enum BuffAttribute
	{
		/// <summary>
		/// 없음
		/// </summary>
		None  = 0,
		/// <summary>
		/// 독
		/// </summary>
		Poisoning = 1,
		/// <summary>
		/// 불
		/// </summary>
		Flame = 2,
		/// <summary>
		/// 돌
		/// </summary>
		Stone = 3,
		/// <summary>
		/// 냉기
		/// </summary>
		Frost = 4,
		/// <summary>
		/// 얼음
		/// </summary>
		Freezing = 5,
		/// <summary>
		/// 감전
		/// </summary>
		Electric = 6,
		/// <summary>
		/// 저주
		/// </summary>
		Curse = 7,
		/// <summary>
		/// 생명의 축복
		/// </summary>
		Heal = 8,
		/// <summary>
		/// 가속
		/// </summary>
		Haste = 9,		
	}
}
