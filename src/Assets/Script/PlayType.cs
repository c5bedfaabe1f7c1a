/*
 * Four play modes: once or looped, each also in a by-event form.
 */
namespace Assets.Script
{
    public enum PlayType
    {
        Once, Loop, OnceByEvent, LoopByEvent
    }
}
