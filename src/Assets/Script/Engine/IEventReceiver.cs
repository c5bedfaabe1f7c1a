/*
 * Declares a named, network-identified receiver that a trigger activates by event index, with
 * once-only, disabled and activated states.
 */
using UnityEngine;

using ServerLibrary.Packets;

namespace Assets.Script.Engine
{
    public interface IEventReceiver
    {
        string Name { get; }
        NetID NetID { get; }
        void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex);
        string[] EventNames { get; }
        bool DoOnce { get; }
        bool Disabled { get; set; }
        bool Activated { get; }
    }
}
