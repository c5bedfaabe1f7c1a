/*
 * Shows speech bubbles over creatures when "start" fires, one per configured element. Each element
 * picks a target: the player, the activator or a fixed creature. For each element a new GameObject
 * with a DelayedTargetActivator is created and given the element's delay, target and bubble
 * callback, so elements can be staggered. The text comes from the dialog table, using per-class
 * IDs when the player is the speaker.
 */
using Assets.Script.Common;
using Assets.Script.Engine;
using UnityEngine;
using Engine = Assets.Script.Engine;

public class SpeechBubbleEventReceiver : AbstractTriggerEventReceiver
{
    private const string StartEventName = "start";

    public Element[] m_elements = new Element[0];

    protected override void AwakeImpl()
    {
    }

    public override void TriggerActivate(Engine.CreatureScript activator, GameObject trigger, int eventIndex)
    {
        if (EventNames[eventIndex] == StartEventName)
        {
            foreach (var p in m_elements)
            {
                Speechbubble(activator, p);
            }
        }
    }

    private static void Speechbubble(ITarget activator, Element element)
    {
        // Priority order: m_isMySelf first, then m_isTargetIsActivator, then the fixed target
        // field.
        ITarget center;
        if (element.m_isMySelf)
        {
            center = Engine.Engine.Instance.Player;
        }
        else if (element.m_isTargetIsActivator)
        {
            center = activator;
        }
        else
        {
            center = element.target;
        }

        System.Action<ITarget> action = t =>
        {
            // A target that is null or is not a CreatureScript gets no bubble.
            var creature = t as CreatureScript;

            if (!Util.IsNull(creature))
            {
                // The creature receives the negation of m_ignorePlayerDir, together with the
                // lifetime and the override flag.
                creature.CreateSpeechBubble(element.GetSpeech(), element.remainTime, !element.m_ignorePlayerDir, element.m_overridePrevious);
            }
        };

        // One helper object is created per element on every firing.
        GameObject activator_obj = new GameObject("speech_bubble_activator");
        var delayedActivator = activator_obj.AddComponent<DelayedTargetActivator>();
        delayedActivator.Play(element.delay, center, action);
    }

    protected override string[] GetEventNames()
    {
        return new[] { StartEventName };
    }

    [System.Serializable]
    public class Element
    {
        /// <summary>
        /// Seconds before this element's bubble is created.
        /// </summary>
        public float delay;

        public bool m_isMySelf;

        public bool m_isTargetIsActivator;

        /// <summary>
        /// Bubble lifetime passed to CreateSpeechBubble.
        /// </summary>
        public float remainTime = 5f;

        [When("m_isMySelf", false)]
        public CreatureScript target;

        [When("m_isMySelf", true)]
        public int m_dialogTableIDPc1;

        [When("m_isMySelf", true)]
        public int m_dialogTableIDPc2;

        [When("m_isMySelf", true)]
        public int m_dialogTableIDPc3;

        [When("m_isMySelf", true)]
        public int m_dialogTableIDPc4;

        [When("m_isMySelf", true)]
        public int m_dialogTableIDPc5;

        [When("m_isMySelf", true)]
        public int m_dialogTableIDPc6;

        /// <summary>
        /// Used when m_isMySelf is false, and as the fallback when the player's class ID is outside
        /// 0 to 5.
        /// </summary>
        public int m_dialogTableID;

        [Header("When IgnorePlayerDir is false, target goes to non-battle state")]
        public bool m_ignorePlayerDir;

        public bool m_overridePrevious;

        public string GetSpeech()
        {
            // For example, m_isMySelf true with class ID 2 selects m_dialogTableIDPc3, while class
            // ID 7 keeps m_dialogTableID.
            int tableID = m_dialogTableID;

            if (m_isMySelf)
            {
                switch (Engine.Engine.Instance.PCClassID)
                {
                    case 0: tableID = m_dialogTableIDPc1; break;
                    case 1: tableID = m_dialogTableIDPc2; break;
                    case 2: tableID = m_dialogTableIDPc3; break;
                    case 3: tableID = m_dialogTableIDPc4; break;
                    case 4: tableID = m_dialogTableIDPc5; break;
                    case 5: tableID = m_dialogTableIDPc6; break;
                }
            }

            return DialogTable.Get(tableID).Desc;
        }
    }
}
