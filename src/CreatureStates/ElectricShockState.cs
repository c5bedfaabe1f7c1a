/*
 * Creature state for an electric shock, in two modes. The chain constructor records the origin and
 * attacking creatures and a depth. Its Start attaches a chain effect toward the origin plus a
 * shock effect, then sends an ElectricShockPacket, and it ends only when EndElectricShock is
 * called, which may also apply a groggy result. The maintain-time constructor has no origin or
 * attacker, depth -1 and no chain effect, and Update counts its remaining time down so the state
 * finishes by itself. End destroys whichever effect handles were created.
 */
using System;
using Assets.Script.Engine;
using Assets.Script.Engine.Effect;
using ServerLibrary.Packets;
using UnityEngine;
using CreatureScript = Assets.Script.Engine.CreatureScript;

namespace CreatureStates
{
    public class ElectricShockState : ICreatureState
    {
        public const float DefaultDuration = 0.5f;

        readonly CreatureScript m_creature;
        readonly CreatureScript m_originCreature; // 최초 시작점
        readonly CreatureScript m_attackerCreature; // 부모
        readonly int m_depth;
        readonly bool m_showChainEffect;

        IEffectHandle m_chainEffectHandle;
        IEffectHandle m_electricEffectHandle;

        //고정 시간 모드냐
        readonly bool m_useMaintainTime;
        //고정 시간 모드의 남은 시간
        float m_remainTime;

        public ElectricShockState(CreatureScript creature, CreatureScript originCreature, CreatureScript attackerCreature, int depth, bool showChainEffect = true)
        {
            m_creature = creature;
            m_originCreature = originCreature;
            m_attackerCreature = attackerCreature;
            m_depth = depth;
            m_showChainEffect = showChainEffect;
            // Priority is 15 until Start runs and raises it to 18.
            Priority = 15;
        }
        /// <summary>
        /// Fixed-duration mode: chaining to the main constructor leaves origin and attacker null,
        /// sets depth -1 and hides the chain effect, so CreateChainEffect returns early.
        /// </summary>
        public ElectricShockState(CreatureScript creature, float maintainTime):this(creature, null, null, -1, false)
        {
            m_useMaintainTime = true;
            m_remainTime = maintainTime;
        }

        public CreatureStateType Type
        {
            get { return CreatureStateType.ElectricShock; }
        }
        public int Priority { get; set; }
        public bool Finished { get; private set; }
        public bool CanWarp { get { return true; } }

        public void Start()
        {
            m_creature.PlayAnimation("electric_shock", true, 0f, true, 0f, false);
            CreateChainEffect();
            CreateShockEffect();

            Priority = 18;

            SendPacket();
        }

        void CreateChainEffect()
        {
            if (! m_showChainEffect)
            {
                return;
            }
            if (Util.IsNull(m_originCreature))
            {
                return;
            }
            var tableId = EffectTableID.Invalid;
            // The first link of a chain (depth 0) uses a different effect table entry from deeper
            // links.
            if (m_depth == 0)
            {
                tableId = new EffectTableID(2001);
            }
            else
            {
                tableId = new EffectTableID(2002);
            }

            var info = new EffectAttachInfo(tableId);
            // Gives the effect the origin creature's transform as its other transform.
            info.OtherTransform = m_originCreature.Transform;
            info.Important = true;
            m_chainEffectHandle = m_creature.AttachEffect(info);
        }

        void CreateShockEffect()
        {
            var info = new EffectAttachInfo(new EffectTableID(2003));
            m_electricEffectHandle = m_creature.AttachEffect(info);
        }

        public void Update()
        {
            if (m_useMaintainTime)
            {
                // The countdown only advances where this creature is under local control;
                // elsewhere the timer stays put and this mode never finishes from Update. With
                // maintainTime 0.5 and a steady DeltaTime of 0.1, the remaining time reaches zero
                // after about five controlled frames.
                if (!m_creature.IsUnderMyControl)
                {
                    return;
                }
                m_remainTime -= Engine.Instance.DeltaTime;
                if (m_remainTime <= 0f)
                {
                    Finished = true;
                }
            }
        }

        public void End()
        {
            // Handles are nulled after destruction, so a second End call does nothing.
            if (m_chainEffectHandle != null)
            {
                m_chainEffectHandle.Destroy(false);
                m_chainEffectHandle = null;
            }
            if (m_electricEffectHandle != null)
            {
                m_electricEffectHandle.Destroy(false);
                m_electricEffectHandle = null;
            }
        }

        void SendPacket()
        {
            // Missing origin or attacker creatures go out as NetID.Invalid, along with the mode
            // flag and the remaining time at Start.
            var packet = new ElectricShockPacket(m_creature.NetID,
                                                 m_creature.Position,
                                                 m_creature.RotationY,
                                                 OriginNetID,
                                                 AttackerNetID,
                                                 m_depth,
                                                 m_useMaintainTime,
                                                 m_remainTime
                                                );
            m_creature.SendPacket(packet);
        }

        public void EndElectricShock()
        {
            Finished = true;

            // After finishing, checks whether the attacker's skill-priority hit causes a groggy
            // state. Only a result other than None is applied, and it carries no defeat type.
            var groggyType = m_creature.CheckGroggyOccur(m_attackerCreature, 
                                                         AttackTable.AttackPriority.Skill, 
                                                         GroggyType.Groggy, 
                                                         0
                                                        );
            if (groggyType != GroggyType.None)
            {
                m_creature.OnDealResult(m_creature.RotationY,
                                        DefeatType.None,
                                        groggyType,
                                        true,
                                        m_attackerCreature,
                                        0f, 0f, false, 0f, false, false
                                       );
            }
        }

        NetID OriginNetID
        {
            get { return (m_originCreature == null) ? NetID.Invalid : m_originCreature.NetID; }
        }

        NetID AttackerNetID
        {
            get { return (m_attackerCreature == null) ? NetID.Invalid : m_attackerCreature.NetID; }
        }
    }
}
