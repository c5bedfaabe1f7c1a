/*
 * Counts overlapping invincibility requests. Each Add returns a Handle for one entry that either
 * lasts until removed or runs down by the deltaTime passed to Update. The owner is invincible
 * while any entry remains, and damage-locked while any remaining entry has DamageLock set.
 */
using System.Collections.Generic;
using System.Linq;

namespace Assets.Script.Engine
{
    public class InvincibleLocker
    {
        private class Element
        {
            private float m_remainTime;

            public Element(float remainTime, bool damageLock)
            {
                m_remainTime = remainTime;
                DamageLock = damageLock;
            }

            public bool DamageLock { get; set; }

            public void Update(float deltaTime)
            {
                // float.MaxValue, the default from Add, never counts down, so the entry stays
                // until Remove is called with its handle.
                if (m_remainTime == float.MaxValue)
                    return;

                m_remainTime -= deltaTime;
            }

            public bool IsEnd { get { return m_remainTime <= 0.0f; } }
        }

        private readonly List<KeyValuePair<Handle, Element>> m_elements = new List<KeyValuePair<Handle, Element>>();

        public void Update(float deltaTime)
        {
            // The index advances only when nothing is removed, because RemoveAt shifts the next
            // entry into slot i.
            for (int i = 0; i < m_elements.Count; )
            {
                Element element = m_elements[i].Value;

                element.Update(deltaTime);

                // An entry added with 0.5 loses 0.2 per call: it stands at 0.3, then 0.1, then
                // -0.1, and is dropped on the third call. An entry added with zero or less counts
                // as invincible until the next Update removes it.
                if (element.IsEnd)
                {
                    m_elements.RemoveAt(i);
                }
                else
                {
                    ++i;
                }
            }
        }

        public Handle Add(float maintainTime = float.MaxValue, bool damageLock = false)
        {
            Handle handle = new Handle();

            m_elements.Add(new KeyValuePair<Handle, Element>(handle, new Element(maintainTime, damageLock)));

            return handle;
        }

        /// <summary>
        /// Removes only the first entry whose key compares equal to handle. An unknown or already
        /// expired handle does nothing.
        /// </summary>
        public void Remove(Handle handle)
        {
            for (int i = 0; i < m_elements.Count; ++i)
            {
                if (m_elements[i].Key == handle)
                {
                    m_elements.RemoveAt(i);
                    break;
                }
            }
        }

        public bool IsInvincible { get { return m_elements.Count > 0; } }

        public bool IsDamageLocked
        {
            get { return m_elements.Count == 0 ? false : m_elements.Any(keyValuePair => keyValuePair.Value.DamageLock); }
        }
    }
}
