/*
 * Remembers when each creature was last hit, by InstanceID and level time, and allows a new hit
 * only after the interval has passed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script.Engine.Deals
{
    public class MultiHitManager
    {
        private readonly float m_interval;
        private readonly Dictionary<int, float> m_history;

        public MultiHitManager(bool multiHit, float interval)
        {
            // 텀은 최소 0.15초로 제한한다.
            m_interval = Math.Max(interval, 0.15f);

            m_history = new Dictionary<int, float>();

            // Single-hit mode sets the interval to float.MaxValue, so no creature already in the
            // history can pass again.
            if (multiHit == false)
                m_interval = float.MaxValue;
        }

        public void OnHit(CreatureScript target)
        {
            int instance = target.InstanceID;
            m_history[instance] = Time.timeSinceLevelLoad;
        }

        /// <summary>
        /// Example: an interval of 0.1 is raised to 0.15. After a hit at 2.0 s, CanHit is false at
        /// 2.1 and true at 2.2. Creatures that were never hit are always allowed.
        /// </summary>
        public bool CanHit(CreatureScript target)
        {
            int instance = target.InstanceID;

            float lastTime;
            if (m_history.TryGetValue(instance, out lastTime))
            {

                float diff = Time.timeSinceLevelLoad - lastTime;

                if (diff > m_interval)
                    return true;

                return false;
            }

            return true;
        }
    }
}
