/*
 * Attack speed classes for items, with None as the zero default.
 */
namespace Assets.Script.Common
{
    public enum ItemAttackSpeed
    {
        None = 0,
        Normal = 1,
        Fast = 2,
        Slow = 3,
    }

}
