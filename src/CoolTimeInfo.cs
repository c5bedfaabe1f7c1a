using System;

/// <summary>
/// One button's cooltime: whether it has one, its seconds (Cooltime, the TotalCoolTime value block
/// that options raise and lower starts from it), how many charges it stacks and how many uses a
/// battle allows (-1: no limit).
/// </summary>
[Serializable]
public class CoolTimeInfo
{
	public bool UseCoolTime = true;
	public float Cooltime;
	public int MaxStreakCount = 1;
	public int MaxUseCount = -1;

	[NonSerialized]
	private ValueBlock m_totalCoolTime;

	public ValueBlock TotalCoolTime
	{
		get
		{
			if (m_totalCoolTime == null)
				m_totalCoolTime = ValueBlock.CreateFloat(Cooltime);
			return m_totalCoolTime;
		}
	}
}
