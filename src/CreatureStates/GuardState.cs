/*
 * Runs a creature's guard stance, starting in a start phase, moving to a looping stand, and
 * reacting to each hit with either a block or a counter attack. Start sets a damage rate that
 * depends on the combat mode, raises the guard and sends a start packet. Update moves a finished
 * start or block animation into the stand loop, and closes the counter window after Engine's
 * CounterAttackTime. Blocking decides between a counter and a block. GuardEnd marks the state
 * finished unless a counter is running, and End undoes what Start set.
 */
using System;
using Assets.Script.Engine;
using ServerLibrary.Packets;

namespace CreatureStates
{
    public class GuardState : ICreatureState
    {
        enum Phase
        {
            GuardStart, // 시작.
            GuardStand, // 가드중.
            Blocking, // 공격을 막는 중 일때.
            GuardCounter, // 가드 중, 카운터 공격 중일 때.
        }

        /// <summary>
        /// Seconds since the state began, summed from DeltaTime in Update and compared against
        /// CounterAttackTime.
        /// </summary>
        float m_elapsedTime;
        readonly CreatureScript m_creature;
        bool m_finished;
        Phase m_phase = Phase.GuardStart;
        /// <summary>
        /// Block animations alternate through this array, so a second hit in a row plays a
        /// different clip.
        /// </summary>
        string[] m_guardDefeatAnims = new string[] { "guard_defeat", "guard_defeat02" };
        int m_guardDefeatIndex;
        bool m_counterEnabled;

        public GuardState(CreatureScript creature)
        {
            m_creature = creature;
            m_counterEnabled = true;
        }

        public CreatureStateType Type
        {
            get { return CreatureStateType.Guard; }
        }

        public int Priority
        {
            get { return 8; }
        }

        public bool Finished
        {
            get { return m_finished; }
        }

        public void Start()
        {
            // The first matching branch wins, so a PvP type is checked before the hard-mode flag.
            // If no branch matches, the rate keeps whatever value it already had.
            if( CombatTypeHelper.IsPvpType( Engine.Instance.CombatType ) )
            {
                m_creature.DamageRateFromOtherPlayerWhenInvincible = Engine.Instance.DataManager.m_invincibleDamageRateWhenGuardInPvp;
            }
            else if (Engine.Instance.CombatType == CombatType.GuildBattle) {
                m_creature.DamageRateFromOtherPlayerWhenInvincible = Engine.Instance.DataManager.m_invincibleDamageRateWhenGuardInGuildBattle;
            }
            else if( Engine.Instance.CombatType == CombatType.GuildWarFare )
            {
                m_creature.DamageRateFromOtherPlayerWhenInvincible = Engine.Instance.DataManager.m_invincibleDamageRateWhenGuardInGuildWarFare;
            }
            else if( Engine.Instance.CombatType == CombatType.FreeForAll )
            {
                m_creature.DamageRateFromOtherPlayerWhenInvincible = Engine.Instance.DataManager.m_invincibleDamageRateWhenGuardInFreeForAll;
            }
            else if( Engine.Instance.CombatType == CombatType.InfinityTower )
            {
                m_creature.DamageRateFromOtherPlayerWhenInvincible = Engine.Instance.DataManager.m_invincibleDamageRateWhenGuardInfinityTower;
            }
            else if( DealDefineScript.IsHardMode )
            {
                m_creature.DamageRateFromOtherPlayerWhenInvincible = Engine.Instance.DataManager.m_invincibleDamageRateInHardMode;
            }
            else if( DealDefineScript.CanDamageInEliteRaid )
            {
                m_creature.DamageRateFromOtherPlayerWhenInvincible = Engine.Instance.DataManager.m_invincibleDamageRateInEliteRaid;
            }

            // Rotation is set before StartGuardStartPhase because the start packet carries
            // RotationY.
            m_creature.RotationY = m_creature.InputRotationY;
            m_creature.SetGuard( true );
            StartGuardStartPhase();
            m_creature.AttackSequencer.InitComboCheckRemainTime();
            m_creature.ShowGuardEffect();
        }

        void StartGuardStartPhase()
        {
            m_phase = Phase.GuardStart;
            m_creature.PlayAnimation( "guard_start", false );
            SendGuardStartPacket();
        }

        void StartGuardStandPhase()
        {
            m_phase = Phase.GuardStand;
            m_creature.PlayAnimation( "guard_stand", true );
        }

        public void Update()
        {
            if (m_finished)
                return;

            m_creature.AnimationSpeed = m_creature.Stat.EtcSpeed.Float;
            // The check runs before the increment, so the window closes one frame late. With a
            // limit of 0.2 and frames of 0.1, elapsed reads 0.1, 0.2 and 0.3, and counters are
            // disabled only on the fourth frame. Nothing in this class turns them back on.
            if (m_elapsedTime > Engine.Instance.CounterAttackTime)
                m_counterEnabled = false;

            m_elapsedTime += Engine.Instance.DeltaTime;

            // GuardStand 중에는 실행할 내용이 없다.
            if ( m_phase == Phase.GuardStand )
                return;

            // GuardCounter has no case here, so Update never leaves that phase.
            switch( m_phase )
            {
                case Phase.GuardStart:
                case Phase.Blocking:
                {
                    // IsAnimationOver 로 체크하지 않으면 패킷을 받았을 경우 갑자기 Stand 상태가 된다.
                    if( m_creature.IsAnimationOver )
                        StartGuardStandPhase();
                }
                    break;
            }
        }

        public void End()
        {
            m_creature.SetGuard( false );
            m_creature.AnimationSpeed = 1f;
            m_creature.DamageRateFromOtherPlayerWhenInvincible = 0f;
            m_creature.HideGuardEffect();
        }

        /// <summary>
        /// While a counter is in progress the request is ignored and Finished stays false.
        /// </summary>
        public void GuardEnd()
        {
            if( m_phase != Phase.GuardCounter )
                m_finished = true;
        }

        /// <summary>
        /// Returns true only when a locally controlled creature counters within the window. An
        /// AlwaysCounterAttack counter still returns false, and a hit during GuardCounter does
        /// nothing and returns false.
        /// </summary>
        public bool Blocking( CreatureScript attacker, float rotationY, bool disableCounterAttack )
        {
            bool guardCounterAttack = false;
            if( m_phase == Phase.GuardCounter )
                return false;

            // Only a creature under local control can earn a time-window counter; a remote
            // creature blocks unless AlwaysCounterAttack is set.
            if ( m_creature.IsUnderMyControl )
                guardCounterAttack = CounterEnabled && !disableCounterAttack;

            if (guardCounterAttack || m_creature.AlwaysCounterAttack)
            {
                m_creature.GuardCounter(rotationY, attacker);
                m_phase = Phase.GuardCounter;
            }
            else
            {
                // Turns to the given rotation first, so the blocking packet carries the new
                // facing.
                m_creature.RotationY = rotationY;
                SetBlocking();
                SendBlockingPacket();
            }

            return guardCounterAttack;
        }

        private void SetBlocking()
        {
            m_phase = Phase.Blocking;
            // The index wraps with modulo: guard_defeat, then guard_defeat02, then guard_defeat
            // again.
            m_creature.PlayAnimation(m_guardDefeatAnims[m_guardDefeatIndex], true);
            m_guardDefeatIndex = (m_guardDefeatIndex + 1) % m_guardDefeatAnims.Length;
        }

        public bool CounterEnabled
        {
            get
            {
                // The creature-level flag overrides the time window.
                if (m_creature.DisableCounterAttack)
                    return false;
                else
                    return m_counterEnabled;
            }
        }

        void SendGuardStartPacket()
        {
            var packet = new GuardStartPacket( m_creature.NetID, m_creature.Position, m_creature.RotationY );
            m_creature.SendPacket( packet );
        }

        void SendBlockingPacket()
        {
            var packet = new BlockingPacket( m_creature.NetID, m_creature.Position, m_creature.RotationY );
            m_creature.SendPacket( packet );
        }

        public bool CanWarp
        {
            get { return false; }
        }
    }
}
