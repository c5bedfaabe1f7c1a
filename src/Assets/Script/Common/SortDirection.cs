/*
 * Sort direction; UpDirection is zero and the default.
 */
namespace Assets.Script.Common
{
    public enum SortDirection
    {
        UpDirection,
        DownDirection
    }
}
