/*
 * Movement kinds: Walk is zero, the default, and Run is one.
 */
namespace Assets.Script.Common
{
    public enum MoveType
    {
        Walk,
        Run,
    }
}
