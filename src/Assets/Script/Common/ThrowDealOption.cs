/*
 * Throw damage options; Explosion is zero, the default.
 */
namespace Assets.Script.Common
{
    public enum ThrowDealOption
    {
        Explosion,
        MeleeMulti,
        Melee,
    }
}
