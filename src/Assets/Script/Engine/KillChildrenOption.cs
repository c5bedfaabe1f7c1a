/*
 * Three modes for handling child objects: Die, DestroyImmediately or None.
 */
namespace Assets.Script.Engine
{
    public enum KillChildrenOption
    {
        Die,
        DestroyImmediately,
        None
    }
}
