/*
 * Resolution presets: High is 0, the default, then Middle and Low.
 */
namespace Assets.Script.Common
{
    public enum ResolutionOption
    {
        High = 0,
        Middle,
        Low,
    }
}
