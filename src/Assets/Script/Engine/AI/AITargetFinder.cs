/*
 * Default target search for a creature's AI. Each FindTarget variant is throttled by a shared
 * timer: Process adds frame time to it, and a variant that actually searches resets it to zero, so
 * calls in between return the cached Target. Searches go through TargetFinder with different
 * ranges and preferences: player-first, player-only, around a master, or with the core as
 * fallback. Setting Target also toggles the creature's core-targeting effect.
 */
using System.Collections.Generic;
using Assets.Script.Common;
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script.Engine.AI
{
    public class AITargetFinder : IAITargetFinder
    { 
        private readonly CreatureScript m_creature;
        private readonly float? m_targetSearchRange;
        private readonly float m_targetSearchInterval;
        private float m_elapsedTargetSearchTime;
        private ITarget m_target;

        public AITargetFinder(CreatureScript creature, float? targetSearchRange)
        {
            m_creature = creature;
            m_targetSearchRange = targetSearchRange;

            // Monsters and friends search again every second. Other creature types use an interval
            // picked once per finder at random between 2 and 3 seconds.
            if (m_creature.CreatureType == CreatureType.Monster || m_creature.CreatureType == CreatureType.Friend)
                m_targetSearchInterval = 1;
            else
                m_targetSearchInterval = UnityEngine.Random.Range(2.0f, 3.0f);

            // Starting the timer at the interval makes the first throttled search run at once.
            m_elapsedTargetSearchTime = m_targetSearchInterval;
        }

        public ITarget Target
        {
            get { return m_target; }
            set
            {
                m_target = value;
                ShowHideCoreTargetingEffect();
            }
        }

        void ShowHideCoreTargetingEffect()
        {
            if (Engine.Instance.CoreTargetingEffect == null)   
                return;

            if (Engine.Instance.Core == null)
                return;

            // The effect shows only when the current target has the core's NetID; a null target
            // hides it.
            bool show = m_target != null && Engine.Instance.Core.NetID == m_target.NetID;
            m_creature.ShowHideCoreTargetingEffect(show);
        }


        public void Process(float elapsedTime)
        {
            m_elapsedTargetSearchTime += elapsedTime;
        }

        public ITarget FindTargetCore(bool attackCoreOnly)
        {
            if (attackCoreOnly)
            {
                Target = Engine.Instance.Core;
            }
            else
            {
                // Uses the throttled search, so between searches the previous target is kept, and
                // it may already be the core. The core is used only when that search returns null.
                Target = FindTarget(true) ?? Engine.Instance.Core;
            }

            return Target;
        }

        public bool ShouldChangeTargetFinder()
        {
            return false;
        }

        /// <summary>
        /// Not throttled, and leaves the timer alone. With considerPrevTarget, the current target
        /// is passed to TargetFinder.GetEnemy as the previous target.
        /// </summary>
        public ITarget FindTargetImmediately(bool considerPrevTarget)
        {
            ITarget prevTarget = considerPrevTarget ? Target : null;

            if (m_targetSearchRange.HasValue)
            {
                Target = TargetFinder.GetEnemy(m_creature, m_targetSearchRange.Value, prevTarget);
            }
            else
            {
                // With no configured range, first tries a 3 unit radius and widens to 100 only
                // when nothing is found.
                Target = TargetFinder.GetEnemy(m_creature, 3.0f, prevTarget);
                if (Util.IsNull(Target))
                {
                    Target = TargetFinder.GetEnemy(m_creature, 100.0f, prevTarget);
                }
            }
            return Target;
        }

        public ITarget FindTargetPlayerFirst()
        {
            // A live target is kept until the interval passes; with no target the search runs on
            // every call.
            if (!Util.IsNull(Target))
            {
                if (m_elapsedTargetSearchTime < m_targetSearchInterval)
                {
                    return Target;
                }
            }

            m_elapsedTargetSearchTime = 0;
            // Searches the creature's PCEogeuroRange first and then falls back to the regular
            // search. A range of 0 or less goes straight to the regular search.
            if (m_creature.PCEogeuroRange > 0)
            {
                Target = TargetFinder.GetEnemy(m_creature, m_creature.PCEogeuroRange, Target);
                if (Target == null)
                {
                    Target = FindTargetImmediately(true);
                }
            }
            else
            {
                Target = FindTargetImmediately(true);
            }

            return Target;
        }

        public ITarget FindTargetOnlyPlayer()
        {
            // Uses its own fixed 0.2 s throttle instead of m_targetSearchInterval, and leaves
            // Target null when no enemy player is in range.
            if (m_elapsedTargetSearchTime < 0.2f)
            {
                return Target;
            }

            m_elapsedTargetSearchTime = 0;
            Target = TargetFinder.GetClosestEnemyPlayer(m_creature, m_creature.PCEogeuroRange);
            return Target;
        }

        public ITarget FindTarget(bool considerPrevTarget)
        {
            if (m_elapsedTargetSearchTime < m_targetSearchInterval)
            {
                return this.Target;
            }

            m_elapsedTargetSearchTime = 0;
            return FindTargetImmediately(considerPrevTarget);
        }

        public ITarget FindTarget(Vector3 origin, float searchRange)
        {
            if (m_elapsedTargetSearchTime < m_targetSearchInterval)
            {
                return this.Target;
            }

            m_elapsedTargetSearchTime = 0;
            // The timer is reset even when searchRange is not positive; the previous target is
            // then kept until the next interval.
            if (searchRange > 0)
            {
                // A new empty NetID set is passed on each search.
                Target = TargetFinder.GetEnemy(m_creature, origin, searchRange, new HashSet<NetID>());
            }

            return this.Target;
        }

        public ITarget FindTargetAroundCreature(CreatureScript master)
        {
            if (m_elapsedTargetSearchTime < m_targetSearchInterval)
            {
                return this.Target;
            }
            m_elapsedTargetSearchTime = 0;
            // Cleared first so that an empty result leaves no target.
            Target = null;

            // Enemies are gathered around the master, within the configured range or 7 if none is
            // set, but the nearest one is measured from this creature.
            float range = (m_targetSearchRange.HasValue ? m_targetSearchRange.Value : 7.0f);

            var targets = TargetFinder.GetEnemiesInRange(master, range);

            float minDistance = float.MaxValue;
            foreach (var creature in targets)
            {
                float distance = CommonMath.GetDistance(m_creature, creature);
                if (distance < minDistance)
                {
                    Target = creature;
                    minDistance = distance;
                }
            }

            return this.Target;
        }

        public void ClearPreviousTarget()
        {
            Target = null;
        }

        public void ClearPreviousTarget(ITarget target)
        {
            // Reference comparison. It clears only when the given target is the current one, so a
            // request naming an older target does not drop a newer one.
            if (target == Target)
            {
                Target = null;
            }
        }
    }
}
