/*
 * Holds one package: its id, icon URL and an array of rewards, each reward a product type paired
 * with an integer value.
 */
using Assets.Script.Common;
public class PackageCommonReward
{
    public ProductType RewardType;
    public int RewardValue;

    public PackageCommonReward(ProductType type ,int value)
    {
        RewardType = type;
        RewardValue = value;
    }
    
}
public class PackageCommonInfo
{
    public readonly int ID;
    public readonly string IconURL;
    public readonly PackageCommonReward[] Rewards;

    public PackageCommonInfo(int id, string iconURL, PackageCommonReward[] datas)
    {
        ID = id;
        IconURL = iconURL;
        Rewards = datas;
    }
}
