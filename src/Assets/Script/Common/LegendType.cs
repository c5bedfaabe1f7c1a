/*
 * Legendary element kinds; zero is None and Invalid is -1.
 */
namespace Assets.Script.Common
{
    public enum LegendType
    {
        None = 0,
        fire = 1,
        ice = 2,
        poision = 3,
        lightining = 4,
        Invalid = -1,
    }
}
