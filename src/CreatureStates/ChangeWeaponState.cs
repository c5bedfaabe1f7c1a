/*
 * A creature state that plays the weapon change clip, lets the creature keep being pushed along
 * its input heading meanwhile, and applies the grab flag through GrabWeapon. Start picks the clip
 * from the flag, and Update finishes the state once IsAnimationOver is true.
 */
using Assets.Script.Common;
using Assets.Script.Engine;
using UnityEngine;

namespace CreatureStates
{
    public class ChangeWeaponState : ICreatureState
    {
        private readonly CreatureScript m_creature;
        private readonly bool m_grab;
        private bool m_finished;

        public ChangeWeaponState(CreatureScript creature, bool grab)
        {
            m_creature = creature;
            m_grab = grab;
        }

        #region ICreatureState members

        public CreatureStateType Type
        {
            get { return CreatureStateType.ChangeWeapon; }
        }

        public int Priority
        {
            get { return 37; }
        }

        public bool Finished
        {
            get { return m_finished; }
        }

        public void Start()
        {
            if (m_grab)
            {
                // When grabbing, the weapon is set before the clip starts; when releasing, it is
                // only set once the clip ends or the state is left.
                m_creature.GrabWeapon(m_grab);
                m_creature.PlayAnimation("nonbattle_change_out", true, 0.0f, true, 0.0f, false);
            }
            else
            {
                m_creature.PlayAnimation("nonbattle_change_in", true, 0.0f, true, 0.0f, false);
            }
        }

        public void Update()
        {
            if (m_creature.IsAnimationOver)
            {
                m_creature.GrabWeapon(m_grab);
                m_finished = true;
                return;
            }

            // 움직임은 부드럽게 변화하도록 seamless 하게 구현.
            m_creature.AnimationSpeed = m_creature.Stat.MoveSpeed.Float;

            // Move speed scales both the playback rate and the push distance, so the clip keeps
            // pace with the distance covered each frame.
            if (m_creature.MoveByPush)
            {
                m_creature.RotationY = m_creature.InputRotationY;
                Vector2 direction = CommonMath.RotateToVec2(m_creature.RotationY);
                float deltaTime = Engine.Instance.DeltaTime;
                m_creature.Push(direction * deltaTime * m_creature.RunSpeed * m_creature.Stat.MoveSpeed.Float);
            }
        }

        public void End()
        {
            // GrabWeapon is called again here, so a change that is cut short still leaves the
            // weapon as requested, and normal playback speed comes back.
            m_creature.GrabWeapon(m_grab);
            m_creature.AnimationSpeed = 1.0f;
        }

        public bool CanWarp
        {
            get { return true; }
        }

        #endregion
    }
}
