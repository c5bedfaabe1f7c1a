/*
 * Manages a group of child creatures that spawn and respawn while the local player is inside an
 * area. Activate takes the group from Inactive or Inactivating to Active. Inactivating starts a
 * countdown, and when it ends Update calls Inactivate, which destroys every creature. While
 * Active, creatures come back either one by one after their own RespawnInterval, or all together
 * once none is active and alive and the shared interval has passed. Every activation goes through
 * the ActivateCreature coroutine, and m_reservedToActivated keeps an index from being scheduled
 * twice.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Engine;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Script
{
    public class RespawnManagerScript : MonoBehaviour
    {
        public float m_inactivateAfter;
        public bool m_initialSpawn;
        public bool m_respawnIndividually;
        public int m_respawnAtOnceInterval;
        public int StageId;

        /// <summary>
        /// Indexes into m_creatures whose ActivateCreature coroutine is still waiting. They are
        /// removed once activation finishes.
        /// </summary>
        private readonly HashSet<int> m_reservedToActivated = new HashSet<int>();

        private enum Phase
        {
            Inactive,
            Active,
            Inactivating
        }

        private Phase m_phase;
        private float m_elapsedInactivatingTime;
        
        private List<CreatureScript> m_creatures;
        /// <summary>
        /// Per-creature respawn timers, using the same indexes as m_creatures.
        /// </summary>
        private float[] m_elapsedRespawnTime;
        private float m_elapsedRespawnAtOnceTime;

        private void Awake()
        {
            // Passing true includes inactive children, so creatures that start disabled are
            // managed too.
            CreatureScript[] ary = GetComponentsInChildren<CreatureScript>(true);
            m_creatures = new List<CreatureScript>(ary.Length);
            m_elapsedRespawnTime = new float[ary.Length];

            foreach (CreatureScript creature in ary)
            {
                InitCreature(creature);
            }
        }

        /// <summary>
        /// Dropping pending reservations lets a later Activate schedule every index again.
        /// Inactivate then destroys every creature.
        /// </summary>
        private void OnDisable()
        {
            m_reservedToActivated.Clear();
            Inactivate();
        }

        /// <summary>
        /// Creatures start inactive and only come alive through ActivateCreature.
        /// </summary>
        private void InitCreature(CreatureScript creature)
        {
            m_creatures.Add(creature);
            creature.Respawn = true;
            creature.Activate = false;
        }

        private void Update()
        {
            // After the stage is cleared, nothing respawns and the inactivation countdown stops.
            if (Engine.Engine.Instance.StageClearScript.IsCleared)
            {
                return;
            }
            switch (m_phase)
            {
                case Phase.Active:
                    if (m_respawnIndividually)
                    {
                        RespawnIndividually();
                    }
                    else
                    {
                        RespawnAtOnce();
                    }
                    break;

                case Phase.Inactivating:
                    m_elapsedInactivatingTime += Engine.Engine.Instance.DeltaTime;
                    if (m_elapsedInactivatingTime >= m_inactivateAfter)
                    {
                        Inactivate();
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns as soon as any creature is active and alive, so the shared timer only runs while
        /// none are. Once it goes past m_respawnAtOnceInterval it resets, and every dead, inactive
        /// creature with a nonzero RespawnCount is scheduled. With an interval of 5, a wave starts
        /// just over 5 seconds after the last one died.
        /// </summary>
        private void RespawnAtOnce()
        {
            for (int i = 0; i < m_creatures.Count; ++i)
            {
                CreatureScript creature = m_creatures[i];
                if (creature.Activate && !creature.IsDead)
                {
                    return;
                }
            }
            m_elapsedRespawnAtOnceTime += Engine.Engine.Instance.DeltaTime;
            if (m_elapsedRespawnAtOnceTime > m_respawnAtOnceInterval)
            {
                m_elapsedRespawnAtOnceTime = 0;
                for (int i = 0; i < m_creatures.Count; ++i)
                {
                    CreatureScript creature = m_creatures[i];

                    if (creature.RespawnCount == 0)
                        continue;

                    if (!creature.Activate && creature.IsDead)
                    {
                        StartCoroutine(ActivateCreature(i, true));
                    }
                }
            }
        }

        /// <summary>
        /// Each dead, inactive creature with a nonzero RespawnCount builds up its own timer. The
        /// timer keeps growing while its coroutine waits, and the reservation check stops repeat
        /// scheduling until ActivateCreature resets it.
        /// </summary>
        private void RespawnIndividually()
        {
            for (int i = 0; i < m_creatures.Count; ++i)
            {
                CreatureScript creature = m_creatures[i];

                if (creature.RespawnCount == 0)
                    continue;

                if (!creature.Activate && creature.IsDead)
                {
                    m_elapsedRespawnTime[i] += Engine.Engine.Instance.DeltaTime;
                    if (m_elapsedRespawnTime[i] >= creature.RespawnInterval)
                    {
                        StartCoroutine(ActivateCreature(i, true));
                    }
                }
            }
        }

        /// <summary>
        /// Also runs from OnDisable, so disabling the object destroys the whole group.
        /// </summary>
        private void Inactivate()
        {
            m_phase = Phase.Inactive;
            foreach (CreatureScript creature in m_creatures)
            {
                creature.DestroyNow(true);
            }
        }

        /// <summary>
        /// From Inactive, every creature with a nonzero RespawnCount is scheduled, and
        /// m_initialSpawn becomes the spawn flag. From Inactivating, the creatures are called back
        /// with ComeBack(false) instead of being respawned. Calling this while already Active only
        /// resets the inactivation timer.
        /// </summary>
        public void Activate()
        {
            switch (m_phase)
            {
                case Phase.Inactive:
                    for (int i = 0; i < m_creatures.Count; ++i)
                    {
                        if (m_creatures[i].RespawnCount == 0)
                            continue;

                        StartCoroutine(ActivateCreature(i, m_initialSpawn));
                    }
                    break;

                case Phase.Inactivating:
                    foreach (CreatureScript creature in m_creatures)
                    {
                        creature.ComeBack(false);
                    }
                    break;
            }
            m_phase = Phase.Active;
            m_elapsedInactivatingTime = 0;
        }

        /// <summary>
        /// Skips an index that already has a pending coroutine. Otherwise it waits the creature's
        /// SpawnDeley, moves the creature back to StartPosition, resets its state flags and runs
        /// CreatureInitAction with the stage's elemental data. It then calls Validate and starts
        /// its AI. The timer and the reservation are cleared last.
        /// </summary>
        private IEnumerator ActivateCreature(int index, bool spawn)
        {
            if (m_reservedToActivated.Contains(index))
            {
                yield break;
            }
            m_reservedToActivated.Add(index);

            yield return new WaitForSeconds(m_creatures[index].SpawnDeley);

            m_creatures[index].Activate = true;
            m_creatures[index].Position = m_creatures[index].StartPosition;
            m_creatures[index].ForceNullState();
            m_creatures[index].MarkDisabled = false;
            m_creatures[index].HideIndicator = false;
            m_creatures[index].ShouldShowHpGauge = true;

            if (m_creatures[index].m_isSpawnClimbing)
            {
                Util.PresetBeforeClimbingSpawn(m_creatures[index]);
            }
            Util.CreatureInitAction(m_creatures[index], Engine.Engine.Instance.IsHost, spawn, false, false, StageElementTable.GetElementalType(Engine.Engine.Instance.MapID.RawValue, this.StageId, m_creatures[index]),
                                    StageElementTable.CreateElementalInfo(Engine.Engine.Instance.MapID.RawValue, this.StageId, m_creatures[index]));

            // Insert burnning range. above init is necessary
            m_creatures[index].Validate(10000, true);

            m_creatures[index].InitAI();

            m_elapsedRespawnTime[index] = 0;
            m_reservedToActivated.Remove(index);
        }

        /// <summary>
        /// Starts the countdown that Update checks against m_inactivateAfter, and sends every
        /// creature ComeBack(true).
        /// </summary>
        public void Inactivating()
        {
            m_phase = Phase.Inactivating;
            m_elapsedInactivatingTime = 0;
            foreach (CreatureScript creature in m_creatures)
            {
                creature.ComeBack(true);
            }
        }
    }
}
