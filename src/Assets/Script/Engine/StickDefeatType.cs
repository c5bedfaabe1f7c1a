/*
 * Three defeat reactions: Defeat, KnockBack and KnockDown.
 */
namespace Assets.Script.Engine
{
    public enum StickDefeatType
    {
        Defeat,
        KnockBack,
        KnockDown,
    }
}
