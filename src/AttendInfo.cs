using Assets.Script.Common;

/// <summary>
/// The reward of one day of the daily attendance.
/// </summary>
public class AttendInfo
{
    public ProductType m_rewardType;
    public int m_count;

    public AttendInfo(ProductType rewardType, int count)
    {
        m_rewardType = rewardType;
        m_count = count;
    }
}
