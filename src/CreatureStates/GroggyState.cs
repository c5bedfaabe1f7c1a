/*
 * Holds a creature in a standing groggy for a set time, either plain or ridable. Start sets the
 * duration on the controlling client, with a random cancel that shortens it to 0.5, sets the
 * groggy type and animation, turns the creature, raises the shared groggy count, applies option
 * buffs, spawns the effect and sends a DealResultPacket. Update counts time until Finished and
 * kills a ridable creature when its time runs out. OnDefeat replays the animation looping and
 * reports a defeat during groggy.
 */
using System;
using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using ServerLibrary.Packets;
using UnityEngine;

namespace CreatureStates
{
    public class GroggyState : ICreatureState
    {
        private const float GROGGY_CANCEL_TIME = 0.5f;

        protected readonly CreatureScript m_creature;
        private readonly CreatureScript m_attacker;

        private readonly float m_rotationY;
        private readonly GroggyType m_groggyType;
        private readonly bool m_isLongRange;

        protected float m_elapsedTime;
        protected float m_groggyTime;

        protected IEffectHandle m_groggyEffect;

        public GroggyState(CreatureScript creature, CreatureScript attacker, float rotationY, GroggyType groggyType,
            bool isLongRange, float groggyTime)
        {
            m_creature = creature;
            m_attacker = attacker;
            m_rotationY = rotationY;
            m_groggyType = groggyType;
            m_isLongRange = isLongRange;
            m_groggyTime = groggyTime;
        }

        public CreatureStateType Type
        {
            get { return CreatureStateType.Groggy; }
        }

        public int Priority
        {
            get
            {
                // Ridable groggy uses priority 34, any other type 25.
                if (m_groggyType == GroggyType.GroggyRidable)
                {
                    return 34;
                }
                return 25;
            }
        }

        public bool Finished { get; private set; }

        public void Start()
        {
            if (m_creature.IsUnderMyControl)
            {
                // Same scaling as in the other groggy states; the cancel roll comes after it, so a
                // cancelled groggy lasts exactly 0.5.
                m_groggyTime = m_creature.GroggyTime;

                if (!Util.IsNull(m_attacker))
                {
                    m_groggyTime = CommonMath.PercentValue(m_groggyTime,
                        100f + m_attacker.Stat.IncGroggyTimePercent.Float);

                    if (CheckGroggyCancel())
                    {
                        m_groggyTime = GROGGY_CANCEL_TIME;
                    }

                    Util.ShowGroggyLog(m_creature.Name, m_creature.GroggyTime, m_groggyTime,
                        m_attacker.Stat.IncGroggyTimePercent.Float);
                }
            }

            m_creature.GroggyType = m_groggyType;
            // Ridable groggy loops its animation and marks the creature with
            // WasGroggyRidableState; plain groggy plays once.
            if (m_groggyType == GroggyType.GroggyRidable)
            {
                m_creature.WasGroggyRidableState = true;
                m_creature.PlayAnimation("groggy_ridable", true);
            }
            else
            {
                m_creature.PlayAnimation("groggy", false);
            }

            m_creature.RotationY = m_rotationY;

            Engine.Instance.CombatRecorder.GroggyCreatureCount++;

            m_creature.OptionBuffContainer.Apply(OptionBuff.ApplyCondition.Defenseless, m_attacker, 0);
            m_creature.OptionBuffContainer.Apply(OptionBuff.ApplyCondition.GroggyDefeat, m_attacker, 0);

            CreateEffect();
            SendPacket();
        }

        private bool CheckGroggyCancel()
        {
            return Util.RandomSuccessMan(m_creature.Stat.GroggyCancelPercent.Raw);
        }

        private void CreateEffect()
        {
            DestroyEffect();

            var groggyEffectPrefab = Engine.Instance.DataManager.GetGroggyEffectPrefab(m_creature.GroggyType);
            m_groggyEffect = Util.CreateGroggyEffect(m_creature, groggyEffectPrefab);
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
                m_groggyType,
                m_isLongRange,
                m_groggyTime,
                false);

            m_creature.SendPacket(dealResult);
        }

        private void SendDefeatOnGroggyPacket()
        {
            var packet = new DefeatOnGroggyPacket(m_creature.NetID);
            m_creature.SendPacket(packet);
        }

        public void Update()
        {
            m_creature.AnimationSpeed = m_creature.Stat.EtcSpeed.Float;
            m_elapsedTime += Engine.Instance.DeltaTime;
            // A ridable creature dies when its groggy time ends, on the same frame Finished is
            // set.
            if (m_elapsedTime >= m_groggyTime)
            {
                Finished = true;

                if (m_groggyType == GroggyType.GroggyRidable)
                {
                    m_creature.Die(DefeatType.None, null, true, true, true);
                }
            }

            Util.UpdateGroggyEffect(m_creature, m_groggyEffect);
        }

        public void End()
        {
            m_creature.GroggyType = GroggyType.None;
            m_creature.AnimationSpeed = 1;

            Engine.Instance.CombatRecorder.GroggyCreatureCount--;
            DestroyEffect();
        }

        public bool CanWarp
        {
            get { return false; }
        }

        public bool IsRidable
        {
            get { return m_groggyType == GroggyType.GroggyRidable; }
        }

        /// <summary>
        /// Does not set Finished; the creature stays in this state with a looping animation while
        /// the defeat packet is sent.
        /// </summary>
        public void OnDefeat()
        {
            if (m_groggyType == GroggyType.GroggyRidable)
            {
                m_creature.PlayAnimation("groggy_ridable", true);
            }
            else
            {
                m_creature.PlayAnimation("groggy", true);
            }

            SendDefeatOnGroggyPacket();
        }
    }
}
