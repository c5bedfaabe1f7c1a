/*
 * Holds one creature's battle dialog triggers and routes game events to them. SetOwner has to be
 * called with the creature first, because every Process call receives m_creature. The distance
 * trigger is polled every frame in Update. The HP, dismiss, death, rescue and skill triggers run
 * only when outside code calls the matching CreateDialog method. The component-level m_enabled
 * gates all of them, on top of each element's own flag.
 */
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;

namespace Assets.Script
{
    public class BattleDialogScript : MonoBehaviour
    {
        public bool m_enabled = false;

        public BattleDialogDistanceWithPC m_battleDialogDistanceWithPC;

        public BattleDialogByHpRate m_battleDialogByHp;
        /// <summary>
        /// Extra HP thresholds besides m_battleDialogByHp. All of them are processed on every call,
        /// so one large hit can fire several in the same call.
        /// </summary>
        public BattleDialogByHpRate[] m_battleDialogByHps;

        public BattleDialogOnce m_battleDialogWhenDismiss;
        public BattleDialogOnce m_battleDialogWhenDead;
        public BattleDialogOnce m_battleDialogWhenRescued;
        public BattleDialogWhenSkill[] m_battleDialogWhenSkill;
        
        CreatureScript m_creature;

        public void SetOwner(CreatureScript owner)
        {
            m_creature = owner;
        }

        void Update()
        {
            if (m_enabled == false) return;

            m_battleDialogDistanceWithPC.Process(m_creature);
        }

        public void CreateDialogByHp()
        {
            if (m_enabled == false) return;

            m_battleDialogByHp.Process(m_creature);

            if (m_battleDialogByHps != null)
            {
	            foreach (BattleDialogByHpRate data in m_battleDialogByHps)
	            {
	                data.Process(m_creature);
	            }
            }
        }

        public void CreateDialogWhenDismiss()
        {
            if (m_enabled == false) return;
            m_battleDialogWhenDismiss.Process(m_creature);
        }

        public void CreateDialogWhenDead()
        {
            if (m_enabled == false) return;
            m_battleDialogWhenDead.Process(m_creature);
        }

        public void CreateDialogWhenRescued()
        {
            if (m_enabled == false) return;
            m_battleDialogWhenRescued.Process(m_creature);
        }

        public void CreateDialogWhenSkill(int skillIndex)
        {
            if (m_enabled == false) return;

            // Every entry whose m_skillIndex equals the used skill runs, so duplicate indices let
            // several entries speak for one skill.
            foreach (BattleDialogWhenSkill data in m_battleDialogWhenSkill)
            {
                if (skillIndex == data.m_skillIndex)
                {
                    data.Process(m_creature);
                }
            }
        }
    }
}
