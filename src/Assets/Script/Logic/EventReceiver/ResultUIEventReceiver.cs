/*
 * Exposes a single "Show Result UI" trigger event and forwards it to whatever callback is assigned
 * to OnShowResultUI, doing nothing when no callback is set.
 */
using System;
using Assets.Script.Engine;
using UnityEngine;

namespace Assets.Script.Logic.EventReceiver
{
    public class ResultUIEventReceiver : AbstractTriggerEventReceiver
    {
        protected override void AwakeImpl()
        {
        }

        public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
        {
            if (OnShowResultUI != null)
                OnShowResultUI();
        }

        protected override string[] GetEventNames()
        {
            return new[] { "Show Result UI" };
        }

        /// <summary>
        /// Assigned by outside code; the trigger invokes it with no arguments, whatever the
        /// activator or event index.
        /// </summary>
        public Action OnShowResultUI { get; set; }
    }
}
