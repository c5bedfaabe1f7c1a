/*
 * Keeps a defeated creature hung on an attacker's weapon bone until the attacker is gone or dead,
 * or until EndSticked is called. Start either plays "defeat_sticked" without attaching, or plays
 * "defeat", faces the attacker and attaches; either way it sends a StickedPacket. Detach is
 * guarded by m_attached, so End and EndSticked can both call it safely. On detach the creature is
 * dropped at the attacker's position and its defeat is resolved through OnDealResult. Attach and
 * Detach both update the attacker's IsAttachSticked flag and, in battle-tag mode for the local
 * player, the combat HUD.
 */
using System;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;

namespace CreatureStates
{    
    public class StickedState : ICreatureState
    {
        private readonly CreatureScript m_attacker;
        private readonly WeaponBoneType m_weaponBoneType;
        private readonly CreatureScript m_creature;
        private bool m_finished;
        /// <summary>
        /// Drop point on detach. It starts as the attacker's position at construction and is
        /// refreshed at detach if the attacker still exists.
        /// </summary>
        private Vector3 m_safePosition;
        private bool m_attached;

        private readonly bool m_isWeak;
        private readonly DefeatType m_defeatType;

        /// <summary>
        /// Starts at Sticked and is raised to BeingSticked only once Start gets past the
        /// dead-attacker check.
        /// </summary>
        private StatePriority m_priority = StatePriority.Sticked;

        public StickedState(CreatureScript creature, CreatureScript attacker, WeaponBoneType weaponBoneType, DefeatType defeatType, bool isWeak = false)
        {
            m_creature = creature;
            m_attacker = attacker;
            m_weaponBoneType = weaponBoneType;
            m_safePosition = attacker.Position;
            m_defeatType = defeatType;
            m_isWeak = isWeak;
        }

        public CreatureStateType Type
        {
            get { return CreatureStateType.Sticked; }
        }

        public void Update()
        {
            // This only marks the state finished. The detach itself happens in End.
            if (AttackerIsDead())
                m_finished = true;
        }

        private bool AttackerIsDead()
        {
            return Util.IsNull(m_attacker) || m_attacker.IsDead;
        }

        public int Priority
        {
            get
            {
                
                // A weak stick reports Groggy priority whatever m_priority holds.
                if( m_isWeak )
                    return (int)StatePriority.Groggy;

                return (int)m_priority;
            }
        }

        public bool Finished
        {
            get { return m_finished; }
        }

        public void Start()
        {
            // The decal stays hidden even when Start finishes early below; only End shows it
            // again.
            m_creature.HideDecal(true );

            if (AttackerIsDead())
            {
                m_finished = true;
                return;
            }

            m_priority = StatePriority.BeingSticked;

            // This branch never calls Attach. m_attached stays false, so Detach later does nothing
            // and OnDealResult is not called from this state.
            if (m_creature.GroggyInfo == GroggyInfo.Groggy2InsteadGroggy)
            {
                m_creature.PlayAnimation("defeat_sticked", true);
            }
            else
            {
                m_creature.PlayAnimation("defeat", true);
                m_creature.RotationY = CommonMath.GetRotationY(m_creature, m_attacker);
                Attach();
            }

            SendPacket();
        }

        private void SendPacket()
        {
            m_creature.SendPacket(new StickedPacket(m_creature.NetID, m_attacker.NetID, m_weaponBoneType, m_defeatType));
        }
        
        public void End()
        {
            Detach();

            m_creature.HideDecal(false );
        }

        /// <summary>
        /// Releases the creature immediately instead of waiting for End. Because Detach clears
        /// m_attached, the later Detach in End does nothing.
        /// </summary>
        public void EndSticked()
        {
            m_finished = true;
            Detach();
        }

        private void Attach()
        {
            WeaponBoneInfo weaponBoneInfo;

            if (m_weaponBoneType == WeaponBoneType.Weapon1)
                weaponBoneInfo = m_attacker.m_weaponBoneInfo1;
            else
                weaponBoneInfo = m_attacker.m_weaponBoneInfo2;

            // With no bone, nothing is attached and m_attached stays false.
            if (weaponBoneInfo.m_bone == null)
                return;

            // Root motion is stopped so it cannot move the creature off the bone. Detach restarts
            // it with PlayRootMotion.
            m_creature.StopRootMotion(float.MaxValue);
            // The offset is 80% of the bone length along its direction. Example: a length of 2
            // places the creature 1.6 units out along the normalized direction.
            Vector3 position = weaponBoneInfo.m_direction.normalized * weaponBoneInfo.m_length * 0.8f;
            m_creature.AttachToTransform(weaponBoneInfo.m_bone, position, false);
            m_attacker.IsAttachSticked = true;

            if (Engine.Instance.IsBattleTagType)
            {
                CombatHUDScene combatHUDScene = Engine.Instance.UIContainer.CombatHUDScene;
                if (combatHUDScene != null && m_creature.IsMySelf)
                {
                    combatHUDScene.IsTagGroggy(m_attacker.IsAttachSticked);
                }
            }            

            m_attached = true;
        }

        private void Detach()
        {
            if (!m_attached)
                return;

            // If the attacker no longer exists, the current yaw and the last stored drop point are
            // used.
            float rotationY = m_creature.RotationY;
            if (!Util.IsNull(m_attacker))
            {
                m_safePosition = m_attacker.Position;
                rotationY = CommonMath.GetRotationY(m_creature.Position, m_attacker.Position);
            }
                
            m_creature.PlayRootMotion();
            m_creature.DetachToTransform(m_safePosition);
            m_attacker.IsAttachSticked = false;

            if (Engine.Instance.IsBattleTagType)
            {
                CombatHUDScene combatHUDScene = Engine.Instance.UIContainer.CombatHUDScene;
                if (combatHUDScene != null && m_creature.IsMySelf)
                {
                    combatHUDScene.IsTagGroggy(m_attacker.IsAttachSticked);
                }
            }
            m_attached = false;

            // The defeat is resolved with the yaw facing the attacker and the defeat type given at
            // construction, once per attachment.
            m_creature.OnDealResult(rotationY, m_defeatType, GroggyType.None, false, m_attacker, 0.0f, 0.0f, false, 0.0f, false);
        }

        public bool CanWarp { get { return false; } }        
    }
}
