/*
 * Answers a guarded hit with a counter. Start plays the counter camera for monsters, takes an
 * invincibility lock, slows time and vibrates for the player's own creature, faces the given
 * angle, plays guard_attack and sends a GuardCounterPacket. On the controlling client, Update
 * reserves the counter once the animation ends and retries CounterAttack each frame until it
 * succeeds. End releases the lock and may heal the player by a share of max HP.
 */
using System;
using Assets.Script.Engine;
using ServerLibrary.Packets;

namespace CreatureStates
{
    public class GuardCounterState : ICreatureState
    {
        private readonly CreatureScript m_creature;
        private readonly CreatureScript m_attacker;

        private readonly float m_rotationY;

        private Handle m_invincibleHandle;

        private bool m_counterAttackReserved;

        public GuardCounterState(CreatureScript creature, CreatureScript attacker, float rotationY)
        {
            m_creature = creature;
            m_attacker = attacker;
            m_rotationY = rotationY;
        }

        public CreatureStateType Type
        {
            get { return CreatureStateType.GuardCounter; }
        }

        public int Priority
        {
            get { return 29; }
        }

        public bool Finished { get; private set; }

        public bool CanWarp
        {
            get { return false; }
        }

        public void Start()
        {
            PlayCounterCameraAnimation();
            // Releases any earlier lock before taking a new one, so a repeated Start holds only
            // one handle.
            if (m_invincibleHandle != null)
            {
                m_creature.UnlockInvincible(m_invincibleHandle);
            }
            m_invincibleHandle = m_creature.LockInvincible();

            // Slow and vibration apply only to the local player's own creature; vibration is
            // skipped in RepeatCurrentLevel auto mode.
            if (m_creature.IsMySelf == true)
            {
                Engine.Instance.Slow(0, 0.1f, 0.7f, 0.3f, false);
                if (Engine.Instance.AutoGameMode != AutoGameMode.RepeatCurrentLevel)
                {
                    Engine.Instance.Vibrate();
                }
            }

            m_creature.RotationY = m_rotationY;

            m_creature.PlayAnimation("guard_attack");

            // A null attacker is sent as NetID.Invalid.
            var attackerNetID = m_attacker == null ? NetID.Invalid : m_attacker.NetID;
            var guardCounterPacket = new GuardCounterPacket(m_creature.NetID, m_creature.Position,
                m_creature.RotationY, attackerNetID);

            m_creature.SendPacket(guardCounterPacket);
        }

        private void PlayCounterCameraAnimation()
        {
            // The counter camera is used only for monsters, and not when skill cameras are skipped
            // or no clip is set.
            if (m_creature.CreatureType != CreatureType.Monster)
            {
                return;
            }

            if (Engine.Instance.SkipSkillCamera == false &&
                Engine.Instance.DataManager.m_counterAttackCameraAnimation != null)
            {
                m_creature.SetCameraAnimation(Engine.Instance.DataManager.m_counterAttackCameraAnimation,
                    Engine.Instance.DataManager.m_counterAttackCameraFadeTime,
                    Engine.Instance.DataManager.m_counterAttackCameraFadeTime);
            }
        }

        public void Update()
        {
            // Clients that do not control the creature never set Finished here.
            if (m_creature.IsUnderMyControl == false)
            {
                return;
            }

            // Two steps: once guard_attack ends the counter is reserved, then CounterAttack is
            // retried each frame until it returns true, which finishes the state.
            if (m_counterAttackReserved == true)
            {
                var result = m_creature.CounterAttack(m_attacker, -1, false);
                if (result == true)
                {
                    Finished = true;
                    m_counterAttackReserved = false;
                }
            }
            else if (m_creature.IsAnimationOver)
            {
                m_counterAttackReserved = true;
            }
        }

        public void End()
        {
            if (m_invincibleHandle != null)
            {
                m_creature.UnlockInvincible(m_invincibleHandle);
            }

            // The player's own creature heals by IncHpPerCounterPercent of TotalMaxHp, only when
            // that stat is above 0.
            if (m_creature.IsMySelf && m_creature.Stat.IncHpPerCounterPercent.Raw > 0)
            {
                var hp = m_creature.Stat.IncHpPerCounterPercent.RateInt(m_creature.Stat.TotalMaxHp);
                m_creature.CureHpAndSendPacket(hp);
            }
        }
    }
}
