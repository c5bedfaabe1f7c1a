using Assets.Script.Common;

/// <summary>
/// One tier of the accrued play time event: the reward given once m_time minutes are reached.
/// </summary>
public class AccrueRewardInfo
{
    public int m_id;
    public int m_time;
    public RewardType m_type;
    public int m_value;

    public AccrueRewardInfo(int id, int time, RewardType type, int value)
    {
        m_id = id;
        m_time = time;
        m_type = type;
        m_value = value;
    }
}
