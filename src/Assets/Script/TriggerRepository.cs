/*
 * Keeps the scene's network triggers keyed by NetID so they can be looked up, removed, or
 * destroyed together, and ignores NetID.Invalid on both Add and Get.
 */
using System.Collections.Generic;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script
{
    public class TriggerRepository
    {
        private readonly Dictionary<NetID, ITriggerInteraction> m_triggers = new Dictionary<NetID, ITriggerInteraction>();

        public void Add(ITriggerInteraction trigger)
        {
            if (trigger.NetID == NetID.Invalid)
                return;

            // A duplicate ID is logged first, and then Dictionary.Add throws ArgumentException,
            // leaving the first registration in place.
            if (m_triggers.ContainsKey(trigger.NetID))
            {
                Debug.LogWarning("The same trigger net ID in scene. NetID: " + trigger.NetID);
            }

            m_triggers.Add(trigger.NetID, trigger);
        }

        /// <summary>
        /// Destroys every trigger before emptying the map, whereas Remove only forgets the entry
        /// without destroying it.
        /// </summary>
        public void Clear()
        {
            foreach (var item in m_triggers.Values)
            {
                item.DestroyNow();
            }

            m_triggers.Clear();
        }

        public ITriggerInteraction Get(NetID netID)
        {
            if (netID == NetID.Invalid)
                return null;

            ITriggerInteraction trigger;
            // An unknown ID logs a warning and returns null, so callers must check for null.
            if (!m_triggers.TryGetValue(netID, out trigger))
            {
                Debug.LogWarning("Can not find Net Trigger. NetID: " + netID);
                return null;
            }
            return trigger;
        }

        public void Remove(NetID netID)
        {
            m_triggers.Remove(netID);
        }

        /// <summary>
        /// Live view of the stored values; adding or removing triggers while enumerating it throws.
        /// </summary>
        public IEnumerable<ITriggerInteraction> Triggers { get { return m_triggers.Values; } }
    }
}
