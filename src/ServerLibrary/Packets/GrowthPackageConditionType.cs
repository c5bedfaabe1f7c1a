/*
 * Condition kinds for growth packages; PC_Level is the only member, is 0 and is therefore the
 * default.
 */
namespace ServerLibrary.Packets
{
    public enum GrowthPackageConditionType
    {
        PC_Level
    }
}
