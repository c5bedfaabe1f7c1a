/*
 * Two rescue modes, with Escape, value 0, as the default.
 */
namespace Assets.Script
{
    public enum RescueMode
    {
        Escape, Escort
    }
}
