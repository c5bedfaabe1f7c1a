/// <summary>
/// One reward of a guild attendance tier.
/// </summary>
public class GuildAttendRewardList
{
    public GuildAttendRewardType rewardType;
    public int rewardValue;
    public string iconName;

    public GuildAttendRewardList(GuildAttendRewardType type, int value, string icon)
    {
        rewardType = type;
        rewardValue = value;
        iconName = icon;
    }
}
