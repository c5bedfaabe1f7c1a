/*
 * Collects the creature scripts under this object once in Awake, including inactive ones, so
 * respawn count and creature level can be set on all of them in one call. Manager looks up the
 * respawn manager on this object or its nearest parent on every access.
 */
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script.Logic.Exploration
{
    public class ExplorationSubScript : MonoBehaviour
    {
        public ExplorationCreatureScript[] RespawnMonsters { get; set; }

        public ExplorationRespawnManagerScript Manager { get { return GetComponentInParent<ExplorationRespawnManagerScript>(); } }

        private void Awake()
        {
            RespawnMonsters = GetComponentsInChildren<ExplorationCreatureScript>(true);
        }

        /// <summary>
        /// RespawnMonsters is filled only in Awake, so calling this or SetCreatureLevel before
        /// Awake throws on the null array.
        /// </summary>
        public void SetRespawnCount(int respawnCount)
        {
            for (var i = 0; i < RespawnMonsters.Length; ++i)
            {
                var monster = RespawnMonsters[i];

                monster.RespawnCount = respawnCount;
            }
        }

        public void SetCreatureLevel(Level creatureLevel)
        {
            for (var i = 0; i < RespawnMonsters.Length; ++i)
            {
                var monster = RespawnMonsters[i];
                monster.CreatureLevel = creatureLevel;
            }
        }
    }
}
