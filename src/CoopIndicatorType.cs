/// <summary>
/// Which co-op indicator a creature wears, as an index into DataManager.m_coopIndicators: the
/// player's own, an ally's, or an enemy's.
/// </summary>
public enum CoopIndicatorType
{
	MySelf = 0,
	AllyInMyMap = 1,
	Enemy = 2,
}
