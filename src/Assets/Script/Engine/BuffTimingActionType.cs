namespace Assets.Script.Engine
{
	/// <summary>
	/// Explicit values 0 to 8; None follows them.
	/// </summary>
	public enum BuffTimingActionType
	{
		/// <summary>
		/// 상황 관계 없이 정해진 체력만큼 깎는 모드
		/// </summary>
		HpDecrease = 0, 
		/// <summary>
		/// 상황 관계 없이 정해진 체력만큼 회복
		/// </summary>
		HpIncrease = 1, 
		/// <summary>
		/// 상황 관계 없이 최대체력에 비례하여 깎는 모드
		/// </summary>
		HpDecMaxHpPercent = 2, 
		/// <summary>
		/// 상황 관계 없이 최대체력에 비례하여 회복
		/// </summary>
		HpIncMaxHpPercent = 3,
		/// <summary>
		/// 상황 관계 없이 받은 데미지에 비례하여 깎는 모드
		/// </summary>
		HpDecDamagePercent = 4,
		/// <summary>
		/// 상황 관계 없이 받은 데미지에 비례하여 회복
		/// </summary>
		HpIncDamagePercent = 5,
		/// <summary>
		/// 원본 공격력에 비례하여 줄임
		/// </summary>
		HpDecOriginOffencePercent = 6,
		/// <summary>
		/// 원본 공격력에 비례하여 회복
		/// </summary>
		HpIncOriginOffencePercent = 7,
		/// <summary>
		/// 감전
		/// </summary>
		ElectricShock = 8,
		/// <summary>
		/// None has no explicit value, so it takes 9; adding a member before it changes None's
		/// value.
		/// </summary>
		None,
	}
}
