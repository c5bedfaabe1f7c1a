/*
 * Holds a creature in the PvP lose pose indefinitely. Start makes it invincible without displaying
 * this and removes it from targeting. Update waits 0.7 s before the lose animation, then keeps
 * replaying the standing pose. End undoes all three settings.
 */
using System;
using Assets.Script.Engine;
using Engine = Assets.Script.Engine;

namespace CreatureStates
{
    class LoseState : ICreatureState
    {
        private readonly CreatureScript m_creature;
        private bool m_animationPlayed = false;
        private float m_elapsedTime = 0;
        private Handle m_invincibleHandle;

        public LoseState(CreatureScript creature)
        {
            m_creature = creature;
        }

        public CreatureStateType Type { get { return CreatureStateType.Lose; } }
        public int Priority { get { return (int)StatePriority.Lose; } }
        /// <summary>
        /// The state never finishes, so only another state replacing it ends it.
        /// </summary>
        public bool Finished { get { return false; } }

        public void Start()
        {
            m_creature.DisplayInvincible = false;
            // Locked for float.MaxValue, so in practice the lock lasts until End unlocks it.
            m_invincibleHandle = m_creature.LockInvincible(float.MaxValue, true);
            m_creature.ExcludeToBeTarget = true;
        }

        public void Update()
        {
            if (m_animationPlayed)
            {
                // Plays the standing animation again each time the previous one ends, starting
                // once pvp_lose_start has finished.
                if (m_creature.IsAnimationOver)
                    m_creature.PlayAnimation("pvp_lose_stand", true);
            }
            else
            {
                m_elapsedTime += Engine.Engine.Instance.DeltaTime;
                if (m_elapsedTime > 0.7f)
                {
                    m_creature.PlayAnimation("pvp_lose_start", false);
                    m_animationPlayed = true;
                }
            }
        }

        public void End()
        {
            m_creature.DisplayInvincible = true;
            // The handle is cleared after unlocking, so the lock is released at most once.
            if (m_invincibleHandle != null)
            {
                m_creature.UnlockInvincible(m_invincibleHandle);
                m_invincibleHandle = null;
            }
            m_creature.ExcludeToBeTarget = false;
        }

        public bool CanWarp { get { return false; } }
    }
}
