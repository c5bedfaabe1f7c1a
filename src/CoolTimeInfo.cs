using System;

/// <summary>
/// Cooldown of one combat button as set up in the data: whether the button cools down at all, its
/// full cooldown in seconds, how many uses it stores up (MaxStreakCount) and how many uses one
/// battle allows (-1 for no limit). Options change the full cooldown through TotalCoolTime.
/// </summary>
[Serializable]
public class CoolTimeInfo
{
    public bool UseCoolTime = true;
    public float CoolTime;
    public int MaxStreakCount = 1;
    public int MaxUseCount = -1;

    [NonSerialized]
    private ValueBlock m_totalCoolTime;

    /// <summary>
    /// The full cooldown in seconds, starting at CoolTime the first time it is read.
    /// </summary>
    public ValueBlock TotalCoolTime
    {
        get
        {
            if (m_totalCoolTime == null)
            {
                m_totalCoolTime = ValueBlock.CreateFloat(CoolTime);
            }
            return m_totalCoolTime;
        }
    }
}
