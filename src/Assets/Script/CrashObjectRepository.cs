/*
 * Keeps crash objects keyed by NetID and hands out a cached array of them. Add, Remove and Clear
 * drop the cache, so TargetArray rebuilds it on its next read. An invalid or duplicate NetID is
 * logged and not added, which keeps the first object registered for each ID.
 */
using System;
using System.Collections.Generic;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script
{
    public class CrashObjectRepository
    {
        private readonly Dictionary<NetID, CrashScript> m_targets = new Dictionary<NetID, CrashScript>();
        /// <summary>
        /// A cached copy of the dictionary values; null means it must be rebuilt.
        /// </summary>
        private CrashScript[] m_targetArray;

        private void ClearTargetArray()
        {
            m_targetArray = null;
        }

        public void Add(CrashScript target)
        {
            if (target.NetID == NetID.Invalid)
            {
                Debug.LogWarning("Invalid NetID to add : " + target.NetID + target.name);
                return;
            }

            if (m_targets.ContainsKey(target.NetID))
            {
                Debug.LogWarning("The same net ID in scene. NetID : " + target.NetID + target.name);
                return;
            }

            m_targets.Add(target.NetID, target);
            ClearTargetArray();
        }

        public void Clear()
        {
            m_targets.Clear();
            ClearTargetArray();
        }

        public CrashScript Get(NetID netID)
        {
            // An invalid ID returns null without a warning; an unknown valid ID logs a warning and
            // also returns null.
            if (netID == NetID.Invalid)
                return null;

            CrashScript result;
            if (m_targets.TryGetValue(netID, out result) == false)
            {
                Debug.LogWarning("Can not find Crash Object NetID: " + netID);
                return null;
            }

            return result;
        }

        public void Remove(NetID netID)
        {
            m_targets.Remove(netID);
            // The cache is cleared even when the ID was not present.
            ClearTargetArray();
        }

        public IEnumerable<CrashScript> Targets
        {
            get { return m_targets.Values; }
        }

        /// <summary>
        /// The same array instance is returned until the next change, so all callers share it.
        /// </summary>
        public CrashScript[] TargetArray
        {
            get
            {
                if (m_targetArray == null)
                {
                    m_targetArray = new CrashScript[m_targets.Values.Count];
                    m_targets.Values.CopyTo(m_targetArray, 0);
                }

                return m_targetArray;
            }
        }
    }
}
