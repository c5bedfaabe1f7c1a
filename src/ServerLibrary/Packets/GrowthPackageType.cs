/*
 * Growth package tiers, numbered Base 0, Special1 1 and Special2 2.
 */
namespace ServerLibrary.Packets
{
    public enum GrowthPackageType
    {
        Base,
        Special1,
        Special2
    }
}
