/*
 * Path following states: moving, at a turning point, or arrived.
 */
namespace Assets.Script.Engine
{
    public enum PathDriverState
    {
        Moving,
        TurningPoint,
        Arrived
    }
}
