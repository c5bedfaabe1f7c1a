/*
 * A creature state for falling off the map. Start records the death and a fall kill, snaps the
 * creature to the given position, plays the looping fall animation and sends a FallingPacket. Each
 * Update drifts the creature along the given direction at 3.5 units per second, adds gravity to
 * its downward speed, spins it at a random rate and, for the local player, drains HP toward zero.
 * After three seconds a non-leader creature is destroyed and the state goes idle. Finished is
 * always false, so the state never ends by itself.
 */
using UnityEngine;
using Assets.Script.Engine;
using ServerLibrary.Packets;

namespace CreatureStates
{
    public class FallingState : ICreatureState
    {
        private const float BackSpeed = 3.5f;
        private const float FallingTime = 3f;
        private const float FallingAccel = 9.8f;
        private const float FallingSpeedMax = 30f;

        private readonly CreatureScript m_creature;
        private readonly NetID m_attackerNetID;
        private readonly Vector3 m_position;
        private readonly float m_direction;
        /// <summary>
        /// Accumulated from the engine delta time, and drives both the HP drain and the
        /// three-second cutoff.
        /// </summary>
        private float m_elapsedFallingTime = 0f;
        private Vector2 m_dirSpeed;
        private bool m_destroyed = false;

        /// <summary>
        /// Starts at zero and grows by 9.8 per second. It would need about 3.06 s to reach the 30
        /// cap, so within the three-second fall the cap is not reached.
        /// </summary>
        private float m_fallingSpeed;
        private float m_randomRotationYSpeed;
        /// <summary>
        /// HP captured at Start and used as the base of the linear drain. For example, 1000 HP
        /// after 1.5 of 3 seconds gives 1000 × 0.5 = 500; past three seconds the result turns
        /// negative and is clamped to 0.
        /// </summary>
        private int m_remainHp;

        public FallingState(CreatureScript creature, NetID attackerNetID, Vector3 position, float direction)
        {
            m_creature = creature;
            m_attackerNetID = attackerNetID;
            m_position = position;
            m_direction = direction;
        }

        public CreatureStateType Type
        {
            get { return CreatureStateType.Falling; }
        }

        public void Update()
        {
            if (m_destroyed)
                return;

            m_elapsedFallingTime += Assets.Script.Engine.Engine.Instance.DeltaTime;

            if (m_creature.IsMySelf)
            {
                // 천천히 체력이 감소되며 죽게 된다.
                var remainHp = (int)(m_remainHp * (1 - m_elapsedFallingTime / FallingTime));
                m_creature.Hp = new Hp(System.Math.Max(0, remainHp));
            }

            if (m_elapsedFallingTime > FallingTime)
            {
                // A leader is not destroyed here; it is only marked done, so later updates do
                // nothing.
                if (m_creature.CreatureType != CreatureType.Leader)
                    m_creature.DestroyNow(true);

                m_destroyed = true;
                return;
            }

            // 떨어지는중
            UpdateFallingPositionWithGravity();
            m_creature.RotationY += m_randomRotationYSpeed * Assets.Script.Engine.Engine.Instance.DeltaTime;
        }

        private void UpdateFallingPositionWithGravity()
        {
            m_fallingSpeed += FallingAccel * Assets.Script.Engine.Engine.Instance.DeltaTime;
            m_fallingSpeed = Mathf.Min(m_fallingSpeed, FallingSpeedMax);
            m_creature.Position += new Vector3(m_dirSpeed.x, -m_fallingSpeed, m_dirSpeed.y) * Assets.Script.Engine.Engine.Instance.DeltaTime;
        }

        public int Priority { get { return 40; } }
        public bool Finished { get { return false; } }

        public void Start()
        {
            m_creature.AttackerNetID = m_attackerNetID;

            Assets.Script.Engine.Engine.Instance.CombatRecorder.OnDead(m_creature);
            Assets.Script.Engine.Engine.Instance.CombatRecorder.IncFallKillCount();

            m_creature.StartFalling();
            m_creature.PlayAnimation("fall", true, 0f, true, 0f);
            m_creature.Position = m_position;
            // Converts the direction angle to a horizontal unit vector scaled to BackSpeed, with x
            // applied to X and y applied to Z in the position update.
            m_dirSpeed = CommonMath.RotateToVec2(m_direction);
            m_dirSpeed *= BackSpeed;
            m_randomRotationYSpeed = Random.Range(-120f, 120f);
            m_remainHp = m_creature.Hp.RawValue;
            SendPacket();
            Util.ShowFallLog(m_creature.Name);
        }

        private void SendPacket()
        {
            var attackerNetID = m_attackerNetID;
            // A child creature reports an invalid attacker in the packet, although the local
            // AttackerNetID keeps the real one.
            if (m_creature.IsChild)
            {
                attackerNetID = NetID.Invalid;
            }

            var packet = new FallingPacket(
                m_creature.NetID,
                m_position,
                m_direction,
                attackerNetID);
            m_creature.SendPacket(packet);
        }

        public void End()
        {

        }

        public bool CanWarp
        {
            get { return false; }
        }
    }
}
