/*
 * Serializable data describing scripted monster group behaviour: a GroupAction pairs one
 * GroupActionCondition with arrays of GroupEvent and EventReceiveSocket. The When attributes tie
 * each authored field to the m_eventType or m_conditionType values it is listed for. Fields
 * without one, such as m_monsters, Directions and the flag properties, sit beside them for every
 * type. GroupAction also carries one satisfied flag per condition kind, a skill counter and a
 * Disabled switch.
 */
using UnityEngine;
using ServerLibrary.Packets;
using System.Collections.Generic;
using Assets.Script.Engine;

namespace Assets.Script
{
    [System.Serializable]
    public class GroupEvent
    {
        /// <summary>
        /// Selects which When-tagged fields apply; a field listing several values, such as
        /// m_maintainTime for 0, 3 and 5, is shared by those event kinds.
        /// </summary>
        public EventType m_eventType;

        [When("m_eventType", 0)]
        public EscortType m_escortType;
        [When("m_eventType", 0)]
        public float m_distance;
        [When("m_eventType", new int[] { 0, 3, 5 })]
        public float m_maintainTime;
        [When("m_eventType", 0)]
        public float m_spacing;
        [When("m_eventType", 0)]
        public bool m_onArrivedUseSkill;
        [When("m_eventType", 0)]
        public bool m_useSkillTogether;

        [When("m_eventType", new int[] { 0, 1 })]
        public int m_skillIndex;
        [When("m_eventType", new int[] { 0, 5 })]
        public float m_maxRandomDistance;
        public bool TogetherSkillFlag { get; set; }
        [When("m_eventType", new int[] { 0, 1 })]
        public int m_skillCount;
        public List<CreatureScript> m_monsters = new List<CreatureScript>();
        /// <summary>
        /// Maps each monster's NetID to a 2D vector and, having no When attribute, exists for every
        /// event type.
        /// </summary>
        public Dictionary<NetID, Vector2> Directions = new Dictionary<NetID, Vector2>();

        [When("m_eventType", 3)]
        public DummyTarget[] m_dummyTargets;

        [When("m_eventType", 4)]
        public AttackTable.BuffInfo m_buffInfo;

        [When("m_evnetType", 6)]
        public string m_animationName;
        [When("m_evnetType", 6)]
        public int m_animationCount;
        public bool IsRunAway { get; set; }
    }

    [System.Serializable]
    public class GroupActionCondition
    {
        public ConditionType m_conditionType;

        /// <summary>
        /// Carries no When attribute, so it is present for every condition type, unlike the tagged
        /// fields below.
        /// </summary>
        public CreatureScript m_monster;
        [When("m_conditionType", (int)ConditionType.Animation)]
        public string m_animationName;
        [When("m_conditionType", (int)ConditionType.Animation)]
        public float m_animationDelay;

        /// <summary>
        /// Defaults to -2 rather than 0, while m_hpRate and m_playerHpRate default to 0.5.
        /// </summary>
        [When("m_conditionType", (int)ConditionType.Skill)]
        public int m_skillIndex = -2;
        [When("m_conditionType", (int)ConditionType.Skill)]
        public int m_skillCount;

        [When("m_conditionType", (int)ConditionType.Hp_10Second_Ago)]
        public float m_hpRate = 0.5f;
        public bool HpRateCheck { get; set; }

        [When("m_conditionType", (int)ConditionType.Time)]
        public float m_delay;
        public bool DelayCheck { get; set; }

        [When("m_conditionType", (int)ConditionType.HitCount)]
        public int m_hitCount;

        [When("m_conditionType", new int[] { (int)ConditionType.Spawn, (int)ConditionType.Dead })]
        public List<CreatureScript> m_monsters = new List<CreatureScript>();

        [When("m_conditionType", (int)ConditionType.Dead)]
        public int m_count;

        [When("m_conditionType", (int)ConditionType.PlayerSkill)]
        public int m_playerSkill = 0;

        [When("m_conditionType", (int)ConditionType.PlayerHp)]
        public float m_playerHpRate = 0.5f;

        [When("m_conditionType", (int)ConditionType.Dummy)]
        public DummyTargetScript m_dummyTarget;
    }

    [System.Serializable]
    public class GroupAction
    {
        public GroupActionCondition m_condition;
        public GroupEvent[] m_groupEvents;
        public EventReceiveSocket[] m_socketEvents;
        public Dictionary<NetID, bool> m_monsterDictionary = new Dictionary<NetID, bool>();

        private List<NetID> m_doNotSpawnList = new List<NetID>();
        /// <summary>
        /// The setter swaps the whole list, so a holder of the previous list reference keeps seeing
        /// the old one.
        /// </summary>
        public List<NetID> DoNotSpawnList { get { return m_doNotSpawnList; } set { m_doNotSpawnList = value; } }

        public bool IsAnimConditionSatisfied { get; set; }  // Animation
        public bool IsSkillConditionSatisfied { get; set; } // Skill
        public bool IsDamagedConditionSatisfied { get; set; } // HP_10Second_Ago
        public bool IsDeadConditionSatisfied { get; set; }// Dead
        public bool IsPlayerSkillConditionSatisfied { get; set; }// PlayerSkill
        public bool IsSpawnConditionSatisfied { get; set; }// Spawn
        public bool IsTriggerConditionSatisfied { get; set; }// Trigger
        
        public int SkillCount { get; set; }    // Skill

        public bool Disabled { get; set; }
    }
}
