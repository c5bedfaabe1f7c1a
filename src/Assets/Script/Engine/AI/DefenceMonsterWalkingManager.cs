
/*
 * Keeps a creature invincible and untargetable while it walks a defence monster way, then hands it
 * back to normal combat. The constructor hides the invincibility display, takes an invincibility
 * lock with float.MaxValue as its duration, and starts with the flag set. Each Update polls
 * DisableMonsterWay() until it returns false. The next Update then releases the lock and makes the
 * creature targetable again. Dispose restores the display and targeting and releases the lock if
 * it is still held.
 */
namespace Assets.Script.Engine.AI
{
    public class DefenceMonsterWalkingManager
    {
        /// <summary>
        /// Null once the lock has been released; the null checks in Update and Dispose keep
        /// UnlockInvincible from being called twice with the same handle.
        /// </summary>
        private Handle m_invincibleHandle;
        private readonly CreatureScript m_creature;

        public DefenceMonsterWalkingManager(CreatureScript creature)
        {
            m_creature = creature;
            m_creature.DisplayInvincible = false;
            m_invincibleHandle = m_creature.LockInvincible(float.MaxValue, false);
            m_creature.ExcludeToBeTarget = true;
            IsInMonsterWay = true;
        }

        public bool IsInMonsterWay { get; private set; }

        public void Update()
        {
            if (IsInMonsterWay == false)
            {
                if (m_invincibleHandle != null)
                {
                    m_creature.UnlockInvincible(m_invincibleHandle);
                    m_invincibleHandle = null;
                }
                m_creature.ExcludeToBeTarget = false;
                return;
            }

            // The creature's own result decides when the walk ends. The release happens on the
            // following Update, not this one.
            IsInMonsterWay = m_creature.DisableMonsterWay();
        }

        public void Dispose()
        {
            m_creature.DisplayInvincible = true;
            m_creature.ExcludeToBeTarget = false;

            if (m_invincibleHandle != null)
            {
                m_creature.UnlockInvincible(m_invincibleHandle);
                m_invincibleHandle = null;
            }
        }
    }
}
