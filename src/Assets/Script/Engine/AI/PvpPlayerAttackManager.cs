using UnityEngine;
using Assets.Script.Common;

namespace Assets.Script.Engine.AI
{
    /// <summary>
    /// The fighting hands of a pvp bot: guards against attacks it was told of, and while
    /// attacking closes in on the target, uses a ready skill or else the normal attack.
    /// </summary>
    public class PvpPlayerAttackManager
    {
        // A guard starts after a human-like reaction time and is held for a while.
        private const float GuardReactionTimeMin = 0.1f;
        private const float GuardReactionTimeMax = 0.3f;
        private const float GuardHoldTime = 0.8f;
        // Attack buttons are pressed at most this often.
        private const float AttackInterval = 0.2f;

        private readonly CreatureScript m_creature;

        private bool m_guardRequested;
        private bool m_guarding;
        private float m_guardReactionTime;
        private float m_elapsedGuardTime;
        private float m_elapsedAttackTime;

        public PvpPlayerAttackManager(CreatureScript creature)
        {
            m_creature = creature;
        }

        /// <summary>
        /// An attack on the bot was seen; a guard follows after the reaction time.
        /// </summary>
        public void OnAttackDetected()
        {
            if (m_guardRequested || m_guarding)
            {
                return;
            }

            m_guardRequested = true;
            m_guardReactionTime = Random.Range(GuardReactionTimeMin, GuardReactionTimeMax);
            m_elapsedGuardTime = 0;
        }

        public void ProcessAttackDetected(CreatureScript target, float elapsedTime)
        {
            if (m_guarding)
            {
                m_elapsedGuardTime += elapsedTime;
                if (m_elapsedGuardTime > GuardHoldTime)
                {
                    m_guarding = false;
                    m_creature.GuardEnd(false);
                }
                return;
            }

            if (!m_guardRequested)
            {
                return;
            }

            m_elapsedGuardTime += elapsedTime;
            if (m_elapsedGuardTime < m_guardReactionTime)
            {
                return;
            }

            m_guardRequested = false;
            m_elapsedGuardTime = 0;
            // A bot busy with a skill cannot guard; the attack is then taken.
            if (m_creature.IsSkilling)
            {
                return;
            }

            m_creature.InputRotationY = CommonMath.GetRotationY(m_creature, target);
            m_creature.GuardStart();
            m_guarding = true;
        }

        public void ProcessAttacking(CreatureScript target, float elapsedTime)
        {
            if (m_guarding)
            {
                return;
            }

            m_elapsedAttackTime += elapsedTime;
            if (m_elapsedAttackTime < AttackInterval)
            {
                return;
            }
            m_elapsedAttackTime = 0;

            float distance = CommonMath.GetDistance(m_creature, target);
            if (distance > m_creature.GetAttack().Range)
            {
                if (!m_creature.IsSkilling)
                {
                    m_creature.MoveToPosition(target.Position);
                }
                return;
            }

            m_creature.InputRotationY = CommonMath.GetRotationY(m_creature, target);

            int skillIndex;
            CombatButtonType buttonType;
            if (!m_creature.IsSkilling && m_creature.FindAvailableSkillID(out skillIndex, out buttonType))
            {
                if (m_creature.Skill(skillIndex, buttonType, -1, target))
                {
                    return;
                }
            }

            m_creature.Attack(0, -1, target);
        }
    }
}
