/*
 * Knocks a creature to the ground for a computed time and lets it get back up. Start faces it to
 * the given angle, turns its collider to Z, allows falling when CanFall permits, sets the down
 * time on the controlling client, raises the shared groggy count, applies option buffs, sends a
 * DealResultPacket and spawns the effect. Update runs Start, Loop and End: the opening can turn
 * into a fall, Loop counts down the down time, and End waits for the getting-up animation. End
 * undoes Start's changes, and IncreaseGroundTime lets outside code advance the down timer.
 */
using System;
using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using ServerLibrary.Packets;
using UnityEngine;

namespace CreatureStates
{
    public class GroggyDownState : ICreatureState
    {
        private enum State
        {
            Start,
            Loop,
            End
        }

        /// <summary>
        /// Down time used when the cancel roll succeeds, replacing the computed value.
        /// </summary>
        private const float GROGGY_CANCEL_TIME = 0.5f;

        private readonly CreatureScript m_creature;
        private readonly CreatureScript m_attacker;
        private readonly float m_rotationY;
        private readonly bool m_isLongRange;

        private State m_state = State.Start;
        private StatePriority m_statePriority;

        private float m_downTime;
        private float m_elapsedDownTime;
        /// <summary>
        /// Total time spent in this state; only ever increased.
        /// </summary>
        protected float m_elapsedTime;

        protected IEffectHandle m_groggyEffect;

        public GroggyDownState(CreatureScript creature, CreatureScript attacker, float rotationY, bool isLongRange,
            float downTime)
        {
            m_statePriority = StatePriority.KnockdownGroggydown;

            m_creature = creature;
            m_attacker = attacker;
            m_rotationY = rotationY;
            m_isLongRange = isLongRange;
            m_downTime = downTime;
        }

        public CreatureStateType Type
        {
            get { return CreatureStateType.GroggyDown; }
        }

        public int Priority
        {
            get { return (int)m_statePriority; }
        }

        public bool Finished { get; private set; }

        public void Start()
        {
            m_creature.RotationY = m_rotationY;
            if (m_creature.CreatureType == CreatureType.Monster)
            {
                m_creature.EnableAvoidance(false);
            }

            StartStartState();

            m_creature.ChangeColliderDirection(ColliderDirection.Z);

            if (m_creature.CanFall() == true)
            {
                m_creature.SetEnableFalling(true);
            }

            if (m_creature.IsUnderMyControl)
            {
                // Controlling client only: base GroggyDownGroundTime plus the attacker's
                // IncGroggyDownTimePercent share of it, plus a random shift between -0.5 and 0.5;
                // without an attacker the base time is used unchanged.
                m_downTime = m_creature.GroggyDownGroundTime;

                if (!Util.IsNull(m_attacker))
                {
                    m_downTime += m_attacker.Stat.IncGroggyDownTimePercent.RateFloat(m_downTime);

                    var random = Engine.Instance.RandomRange(-0.5f, 0.5f);
                    m_downTime += random;

                    // Checked after the random shift, so a cancelled down time is exactly 0.5.
                    if (CheckGroggyCancel())
                    {
                        m_downTime = GROGGY_CANCEL_TIME;
                    }

                    Util.ShowGroggyDownLog(m_creature.Name, m_creature.GroggyDownGroundTime, m_downTime,
                        m_attacker.Stat.IncGroggyDownTimePercent.Float, random);
                }
            }

            // Matched by the decrement in End.
            Engine.Instance.CombatRecorder.GroggyCreatureCount++;

            m_creature.OptionBuffContainer.Apply(OptionBuff.ApplyCondition.Defenseless, m_attacker, 0);
            m_creature.OptionBuffContainer.Apply(OptionBuff.ApplyCondition.GroggyDownDefeat, m_attacker, 0);

            // The packet carries the final m_downTime.
            SendPacket();
            CreateEffect();
        }

        private bool CheckGroggyCancel()
        {
            return Util.RandomSuccessMan(m_creature.Stat.GroggyCancelPercent.Raw);
        }

        private void CreateEffect()
        {
            DestroyEffect();

            var effect = Engine.Instance.DataManager.GetGroggyEffectPrefab(m_creature.GroggyType);

            m_groggyEffect = Util.CreateGroggyEffect(m_creature, effect);
        }

        private void DestroyEffect()
        {
            if (m_groggyEffect == null)
            {
                return;
            }

            m_groggyEffect.Destroy();
            m_groggyEffect = null;
        }

        private void SendPacket()
        {
            var dealResult = new DealResultPacket(
                m_creature.NetID,
                m_creature.Position,
                m_creature.RotationY,
                DefeatType.None,
                GroggyType.GroggyDown,
                m_isLongRange,
                m_downTime,
                false);

            m_creature.SendPacket(dealResult);
        }

        public void Update()
        {
            if (Finished)
            {
                return;
            }

            m_elapsedTime += Engine.Instance.DeltaTime;
            m_creature.AnimationSpeed = m_creature.Stat.EtcSpeed.Float;

            switch (m_state)
            {
                case State.Start:
                    // During the opening animation a creature that can fall and is falling ends
                    // this state and falls with the reverse facing, credited to the attacker's
                    // ParentNetID or NetID.Invalid.
                    if (m_creature.CanFall() && m_creature.CheckFalling())
                    {
                        Finished = true;
                        var creatureNetID = NetID.Invalid;

                        if (m_attacker != null)
                        {
                            creatureNetID = m_attacker.ParentNetID;
                        }

                        m_creature.Fall(creatureNetID, m_creature.Position, m_creature.RotationY + 180);
                    }

                    if (m_creature.IsAnimationOver)
                    {
                        StartLoopState();
                    }
                    break;
                case State.Loop:
                    // The check comes before the increment, so with a down time of 2 the
                    // getting-up animation starts on the first frame after the elapsed time has
                    // reached 2.
                    if (m_elapsedDownTime >= m_downTime)
                    {
                        StartEndState();
                    }

                    m_elapsedDownTime += Engine.Instance.DeltaTime;
                    break;
                case State.End:
                    if (m_creature.IsAnimationOver)
                    {
                        Finished = true;
                    }
                    break;
            }

            // Keeps the effect in step with the creature every frame, whatever the state.
            Util.UpdateGroggyEffect(m_creature, m_groggyEffect);
        }

        private void StartStartState()
        {
            m_state = State.Start;
            m_creature.GroggyType = GroggyType.GroggyDown;
            m_creature.PlayAnimation("groggy_down");
        }

        private void StartLoopState()
        {
            m_statePriority = StatePriority.KnockdownGroggydown;

            // Falling is allowed only during the opening animation.
            m_creature.SetEnableFalling(false);

            m_state = State.Loop;
            m_creature.PlayAnimation("groggy_down_loop");

            // IsLayDown stays true through Loop and End and is cleared in End.
            m_creature.IsLayDown = true;
        }

        private void StartEndState()
        {
            m_statePriority = StatePriority.KnockdownGroggydown;

            m_state = State.End;
            // The groggy type is cleared as soon as getting up begins, before the state finishes.
            m_creature.GroggyType = GroggyType.None;

            m_creature.PlayAnimation("groggy_down_end");
        }

        public void End()
        {
            if (m_creature.CreatureType == CreatureType.Monster)
            {
                m_creature.EnableAvoidance(true);
            }

            // Restores the Y collider direction set aside in Start.
            m_creature.ChangeColliderDirection(ColliderDirection.Y);
            m_creature.SetEnableFalling(false);

            m_creature.GroggyType = GroggyType.None;
            m_creature.AnimationSpeed = 1;

            Engine.Instance.CombatRecorder.GroggyCreatureCount--;
            DestroyEffect();

            m_creature.IsLayDown = false;
        }

        public bool CanWarp
        {
            get { return false; }
        }

        /// <summary>
        /// Adds to the elapsed down time, so a positive value shortens what is left: with a down
        /// time of 3 and 1 elapsed, adding 1 ends the loop a second sooner.
        /// </summary>
        public void IncreaseGroundTime(float time)
        {
            m_elapsedDownTime += time;
        }
    }
}
