/*
 * Notice kinds for common packages, numbered 0 to 2.
 */
namespace Assets.Script.Common
{
    public enum PackageCommonNoticeType
    {
        GilgameshPackage = 0,
        WarzRunePackage = 1,
        SmithUpgradePackage = 2,
    }
}
