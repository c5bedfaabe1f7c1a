/*
 * A creature state that holds a creature frozen for a given time. Start stops its animation and
 * sends a DealResultPacket with the Freeze defeat type. Update counts the time down and calls
 * Abort once it reaches zero. End resumes the animation. High-priority freezes report priority 32,
 * and the others report 16.
 */
using ServerLibrary.Packets;

namespace CreatureStates
{
    using Assets.Script.Engine;

    public class FreezeState : ICreatureState
    {
        public const float DefaultFreezeTime = 0.5f;
        private readonly CreatureScript m_creature;
        private float m_remainTime;
        private readonly float m_rotationY;
        private bool m_highPriority; 

        public FreezeState(CreatureScript creature, float freezeTime, float rotationY, bool highPriority)
        {
            m_creature = creature;
            m_remainTime = freezeTime;
            m_rotationY = rotationY;
            m_highPriority = highPriority;
        }

        public CreatureStateType Type
        {
            get { return CreatureStateType.Freeze; }
        }

        public int Priority { get {  return m_highPriority ? 32 : 16; } }
        public bool Finished { get; private set; }

        public bool CanWarp
        {
            get { return false; }
        }

        public void Start()
        {
            m_creature.StopAnimation();
            SendPacket();
        }

        private void SendPacket()
        {
            var param = new DealResultPacket(m_creature.NetID, m_creature.Position, m_creature.RotationY, DefeatType.Freeze,
                GroggyType.None, true, 0, false, false);
            m_creature.SendPacket(param);
        }

        public void Update()
        {
            m_remainTime -= Assets.Script.Engine.Engine.Instance.DeltaTime;
            if (m_remainTime <= 0f)
            {
                Abort();
            }
        }

        public void End()
        {
            m_creature.ResumeAnimation();
        }

        /// <summary>
        /// Finish only marks the state done. Abort also, for a creature under local control,
        /// applies a deal result with no defeat at the rotation stored at construction.
        /// </summary>
        public void Finish()
        {
            Finished = true;
        }

        public void Abort()
        {
            Finished = true;

            if (m_creature.IsUnderMyControl)
                m_creature.OnDealResult(m_rotationY, DefeatType.None, GroggyType.None, true, null, 0f, 0f, false, 0);
        }
    }
}
