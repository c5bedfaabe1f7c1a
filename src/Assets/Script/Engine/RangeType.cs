/*
 * Range selection; UseDefault, at 0, is the enum's default value.
 */
namespace Assets.Script.Engine
{
    public enum RangeType
    {
        UseDefault,
        Long,
        Short
    }
}
