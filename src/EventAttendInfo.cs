/*
 * Holds a product type, reward value and description together as read-only fields set once by the
 * constructor.
 */
using Assets.Script.Common;
public class EventAttendInfo
{
    public EventAttendInfo(ProductType productType, int rewardValue, string desc)
    {
        ProductType = productType;
        RewardValue = rewardValue;
        Description = desc;
    }
    public readonly ProductType ProductType;
    public readonly int RewardValue;
    public readonly string Description;
}
