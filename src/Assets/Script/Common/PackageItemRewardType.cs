/*
 * Package item reward kinds: a stack item at 0, a gacha at 1.
 */
namespace Assets.Script.Common
{
    public enum PackageItemRewardType
    {
        StackItem = 0,
        Gacha = 1
    }
}
