/*
 * Runs a timed trap sequence in which each TrapTriggerInfo names damage zones by index together
 * with a time. Once that time passes, a warning effect spawns on those zones. m_dealDelay seconds
 * later the zones are enabled, each with a random deal effect. Elapsed time advances from the
 * engine's delta time only while the script is activated, and trigger events 0 and 1 switch
 * activation on and off. With m_loop set, firing the last entry restarts the clock and re-arms
 * every entry.
 */
using Assets.Script.Engine;
using System;
using UnityEngine;

namespace Assets.Script
{
    public class TrapProgrammingScript : AbstractTriggerEventReceiver
    {
        [Serializable]
        public class TrapTriggerInfo
        {
            public float m_time;
            public string m_indices;
            /// <summary>
            /// Cache of the parsed m_indices, filled the first time Indices is read.
            /// </summary>
            private int[] m_indicesInside;
            /// <summary>
            /// Set once the entry has fired; only a loop restart clears it.
            /// </summary>
            public bool Dirty { get; set; }
            public bool Warned { get; set; }

            /// <summary>
            /// Parses the comma-separated m_indices once and caches the result, so "0,2" gives [0,
            /// 2] and later changes to m_indices are ignored. A non-numeric item makes int.Parse
            /// throw.
            /// </summary>
            public int[] Indices
            {
                get
                {
                    if (m_indicesInside == null)
                    {
                        string[] indices = m_indices.Split(new char[] { ',' });
                        m_indicesInside = new int[indices.Length];

                        for (int i = 0; i < m_indicesInside.Length; ++i)
                        {
                            m_indicesInside[i] = int.Parse(indices[i]);
                        }
                    }

                    return m_indicesInside;
                }
            }
        }

        public bool m_activated = true;
        public bool m_loop;
        public float m_dealDelay = 3;
        public GameObject m_warningEffect;
        public GameObject[] m_dealEffects;
        public DamageZone[] m_damageZones;
        public TrapTriggerInfo[] m_trapTriggerInfos;

        private float m_elapsedTime;

        private void Update()
        {
            if (!m_activated)
                return;

            // Deactivation keeps the elapsed time, so reactivating resumes the sequence instead of
            // restarting it.
            m_elapsedTime += Engine.Engine.Instance.DeltaTime;

            for (int i = 0; i < m_trapTriggerInfos.Length; ++i)
            {
                TrapTriggerInfo info = m_trapTriggerInfos[i];


                // Example: m_time 2 with m_dealDelay 3 warns just after 2 s and fires just after 5
                // s.
                if (!info.Warned && m_elapsedTime > info.m_time)
                {
                    WarnIt(info);
                }

                if (!info.Dirty && m_elapsedTime > info.m_time + m_dealDelay)
                {
                    TriggerIt(info);

                    // The restart is keyed to the last array position, not to the latest time. The
                    // last entry should therefore fire last, or entries timed after it are
                    // re-armed before they fire.
                    if (m_loop && (i == m_trapTriggerInfos.Length - 1))
                    {
                        m_elapsedTime = 0;
                        InitTrapTriggerInfos();
                    }
                }
            }
        }

        private void InitTrapTriggerInfos()
        {
            foreach (var info in m_trapTriggerInfos)
            {
                info.Warned = false;
                info.Dirty = false;
            }
        }
        private void WarnIt(TrapTriggerInfo trapTriggerInfo)
        {
            trapTriggerInfo.Warned = true;

            foreach (int index in trapTriggerInfo.Indices)
            {
                DamageZone damageZone = m_damageZones[index];
                GameObjectPool.Instantiate(m_warningEffect, damageZone.transform.position, Quaternion.identity);
            }
        }

        private void TriggerIt(TrapTriggerInfo trapTriggerInfo)
        {
            trapTriggerInfo.Dirty = true;

            foreach (int index in trapTriggerInfo.Indices)
            {
                DamageZone damageZone = m_damageZones[index];
                damageZone.SetEnabled(true);

                // Random.Range with int bounds excludes the maximum, so any deal effect can be
                // picked, and the array needs at least one entry.
                GameObjectPool.Instantiate(m_dealEffects[UnityEngine.Random.Range(0, m_dealEffects.Length)], damageZone.transform.position, Quaternion.identity);
            }
        }

        protected override void AwakeImpl()
        {
        }

        public override void TriggerActivate(Engine.CreatureScript activator, GameObject trigger, int eventIndex)
        {
            // Indices follow the order returned by GetEventNames: 0 is Activate and 1 is
            // Deactivate. Any other index is ignored.
            switch (eventIndex)
            {
                case 0:
                    {
                        m_activated = true;
                    }
                    break;
                case 1:
                    {
                        m_activated = false;
                    }
                    break;
            }
        }

        protected override string[] GetEventNames()
        {
            return new string[] { "Activate", "Deactivate" };
        }
    }
}
