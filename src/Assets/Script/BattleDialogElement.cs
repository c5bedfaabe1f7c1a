/*
 * Drives speech bubbles for a creature, each subclass adding its own trigger condition. Every
 * subclass checks its condition in Process and then calls the shared CreateDialog. CreateDialog
 * picks the text either by a fixed dialog ID or at random from a dialog group, then shows it above
 * the creature for m_remainTime seconds. An element acts only while m_enabled is true. The
 * distance, HP-rate and once variants clear that flag after their first attempt, so each fires at
 * most once until it is re-enabled. The skill variant stays armed and can speak every time it is
 * processed.
 */
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;

namespace Assets.Script
{
    public abstract class AbstractBattleDialogElement
    {
        /// <summary>
        /// Starts false, so Process returns at once until this is set true, for example in the
        /// inspector.
        /// </summary>
        public bool m_enabled = false;

		[Header("Dialog ID가 0이면 Dialog Group ID 유효")]
        public int m_dialogID;
        public int m_dialogGroupID;

        /// <summary>
        /// Seconds the bubble stays up, passed straight to CreateSpeechBubble.
        /// </summary>
        public float m_remainTime = 5f;

        public abstract void Process(CreatureScript creature);

        /// <summary>
        /// With doOnce true the element disarms itself even when no text was found, so an unknown
        /// ID or an empty group still uses up the trigger.
        /// </summary>
        protected void CreateDialog(CreatureScript creature, bool doOnce)
        {
            if (m_dialogID == 0)
            {
                DialogTable.DialogInfo[] infos = DialogTable.GetByGroupID(m_dialogGroupID);
                if (infos.Length > 0)
                {
                    // Random.Range with int arguments excludes the upper bound, so the index lies
                    // in 0..Length-1; a group of 3 entries yields 0, 1 or 2.
                    DialogTable.DialogInfo info = infos[Random.Range(0, infos.Length)];
                    creature.CreateSpeechBubble(info.Desc, m_remainTime, false, true);
                }
                else
                {
                    Debug.LogError("Can't Find Dialogs by Dialog Group ID : " + m_dialogGroupID);
                }
            }
            else
            {
                DialogTable.DialogInfo info = DialogTable.Get(m_dialogID);
                // An unknown fixed ID shows nothing and, unlike the group path, logs no error.
                if (info != null)
                {
                    creature.CreateSpeechBubble(info.Desc, m_remainTime, false, true);
                }
            }

            if (doOnce)
            {
                m_enabled = false;
            }
        }
    }
    
    /// <summary>
    /// Fires when the creature is strictly closer to the player than m_distanceUnder;
    /// BattleDialogScript polls it every frame.
    /// </summary>
    [System.Serializable]
    public class BattleDialogDistanceWithPC : AbstractBattleDialogElement
    {
        public float m_distanceUnder;

        public override void Process(CreatureScript creature)
        {
            // With no player there is no distance to measure, so nothing happens and the element
            // stays armed for a later frame.
            if (Engine.Engine.Instance.Player == null) return;
            if (m_enabled == false) return;
            
            float distanceWithPC = CommonMath.GetDistance(creature, Engine.Engine.Instance.Player);
            if (distanceWithPC < m_distanceUnder)
            {
                CreateDialog(creature, true);
            }
        }
    }
    
    [System.Serializable]
    public class BattleDialogByHpRate : AbstractBattleDialogElement
    {
        [Range(0, 1)]
        public float m_hpRate;

        public override void Process(CreatureScript creature)
        {
            if (m_enabled == false) return;
            
            // Strict comparison: with m_hpRate 0.5 the line fires once HpRate drops below 0.5, not
            // at exactly 0.5.
            if (creature.HpRate < m_hpRate)
            {
                CreateDialog(creature, true);
            }
        }
    }

    [System.Serializable]
    public class BattleDialogOnce : AbstractBattleDialogElement
    {
        public override void Process(CreatureScript creature)
        {
            if (m_enabled == false) return;

            CreateDialog(creature, true);
        }
    }

    /// <summary>
    /// Passes doOnce false, so the element stays enabled and speaks on every matching skill use;
    /// m_skillIndex is matched by the caller, not here.
    /// </summary>
    [System.Serializable]
    public class BattleDialogWhenSkill : AbstractBattleDialogElement
    {
        public int m_skillIndex;

        public override void Process(CreatureScript creature)
        {
            if (m_enabled == false) return;

            CreateDialog(creature, false);
        }
    }
}
