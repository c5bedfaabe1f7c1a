/*
 * Beam status effects, with None at 0 as the default value.
 */
namespace Assets.Script.Engine
{
    public enum BeamMezeType
    {
        None,
        Groggy,
        GroggyDown,
        Stun,
    }
}
