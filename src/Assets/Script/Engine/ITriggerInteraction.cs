/*
 * Declares a networked trigger that can be forced to interact or destroyed immediately.
 */
using ServerLibrary.Packets;

namespace Assets.Script.Engine
{
    public interface ITriggerInteraction
    {
        NetID NetID { get; }
        void ForceInteraction(CreatureScript activator, int interactionCount);
        void DestroyNow();
    }
}
