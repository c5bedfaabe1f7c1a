/*
 * Stat sourcing modes; UseLevelTable is an alias equal to AdjustLevelTable at 0.
 */
namespace Assets.Script.Engine
{
    public enum StatOption
    {
        AdjustLevelTable,
        Value,
        CompareToPlayer,
        CompareToParent,
        UseLevelTable = AdjustLevelTable,
    }
}
