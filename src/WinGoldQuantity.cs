using ServerLibrary.Packets;

/// <summary>
/// The gold a battle's kills and boxes give, by kind, raised by the percent the current monster
/// group sets.
/// </summary>
public class WinGoldQuantity
{
	private readonly Gold m_monsterGold;
	private readonly Gold m_semiGold;
	private readonly Gold m_bossGold;
	private readonly Gold m_toadGold;
	private readonly Gold m_boxGold;
	private int m_goldIncPercent;

	/// <summary>
	/// No gold of any kind.
	/// </summary>
	public WinGoldQuantity()
		: this(Gold.Zero, Gold.Zero, Gold.Zero, Gold.Zero, Gold.Zero)
	{
	}

	public WinGoldQuantity(Gold monsterGold, Gold semiGold, Gold bossGold, Gold toadGold, Gold boxGold)
	{
		m_monsterGold = monsterGold;
		m_semiGold = semiGold;
		m_bossGold = bossGold;
		m_toadGold = toadGold;
		m_boxGold = boxGold;
	}

	/// <summary>
	/// 20 gives 20% more of every kind.
	/// </summary>
	public void SetGoldIncPercent(int goldIncPercent)
	{
		m_goldIncPercent = goldIncPercent;
	}

	private Gold Increased(Gold gold)
	{
		return gold + gold.Percent(m_goldIncPercent);
	}

	public Gold MonsterGold { get { return Increased(m_monsterGold); } }
	public Gold SemiGold { get { return Increased(m_semiGold); } }
	public Gold BossGold { get { return Increased(m_bossGold); } }
	public Gold ToadGold { get { return Increased(m_toadGold); } }
	public Gold BoxGold { get { return Increased(m_boxGold); } }
}
