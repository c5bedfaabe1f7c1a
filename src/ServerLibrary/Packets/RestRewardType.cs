/*
 * Rest reward kinds: NORMAL 0, GOLD 1 and GEM 2.
 */
namespace ServerLibrary.Packets
{
    public enum RestRewardType
    {
        REST_REWARD_TYPE_NORMAL,
        REST_REWARD_TYPE_GOLD,
        REST_REWARD_TYPE_GEM,
    }
}
