/*
 * On Awake, copies respawn settings to every child creature, including inactive ones. The interval
 * becomes the creature's own spawn delay plus m_interval, so a delay of 2 and an interval of 10
 * give 12.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace Assets.Script
{
    public class RespawnScript : MonoBehaviour
    {
        public float m_interval;
        public bool m_excludeGainExp;
        public int m_count = 1; 

        private void Awake()
        {
            CreatureScript[] creatures = GetComponentsInChildren<CreatureScript>(true);
            foreach (CreatureScript creature in creatures)
            {
                creature.RespawnInterval = creature.m_spawnDelay + m_interval;
                creature.RespawnCount = m_count;
                creature.ExcludeGainExp = m_excludeGainExp;
            }
        }
    }
}
