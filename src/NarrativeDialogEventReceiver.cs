/*
 * Shows a chain of narrative dialogs after a delay when the start event arrives. Each element
 * resolves a dialog table ID and an NPC URL, either fixed or chosen by the player's class ID. The
 * dialogs are built into one batch and handed to the UI container. Each dialog's end callback
 * fires that element's end sockets. Optional battle halt and no-damage locks are taken here and
 * passed along with the batch.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Assets.Script.Engine;

public class NarrativeDialogEventReceiver : AbstractTriggerEventReceiver, IEventReceiverContainer
{
    private const string StartEventName = "start";

    [Serializable]
    public class Element
    {
        public float m_buttonActiveTime = 0f;
        public bool m_canSkip;

        public bool m_variateForPCClassID;

        /// <summary>
        /// m_variateForPCClassID가 false일 때 사용
        /// </summary>
        public int m_dialogTableID;

        /// <summary>
        /// m_variateForPCClassID가 true일 때 사용
        /// </summary>
        [When("m_variateForPCClassID", true)]
        public int m_dialogTableIDPc1;

        /// <summary>
        /// m_variateForPCClassID가 true일 때 사용
        /// </summary>
        [When("m_variateForPCClassID", true)]
        public int m_dialogTableIDPc2;

        /// <summary>
        /// m_variateForPCClassID가 true일 때 사용
        /// </summary>
        [When("m_variateForPCClassID", true)]
        public int m_dialogTableIDPc3;

        /// <summary>
        /// m_variateForPCClassID가 true일 때 사용
        /// </summary>
        [When("m_variateForPCClassID", true)]
        public int m_dialogTableIDPc4;

        /// <summary>
        /// m_variateForPCClassID가 true일 때 사용
        /// </summary>
        [When("m_variateForPCClassID", true)]
        public int m_dialogTableIDPc5;

        /// <summary>
        /// m_variateForPCClassID가 true일 때 사용
        /// </summary>
        [When("m_variateForPCClassID", true)]
        public int m_dialogTableIDPc6;

        /// <summary>
        /// m_variateForPCClassID가 false일 때 사용
        /// </summary>
        public string m_npcURL = string.Empty;

        /// <summary>
        /// m_variateForPCClassID가 true일 때 사용
        /// </summary>
        [When("m_variateForPCClassID", true)]
        public string m_npcURLPc1;

        /// <summary>
        /// m_variateForPCClassID가 true일 때 사용
        /// </summary>
        [When("m_variateForPCClassID", true)]
        public string m_npcURLPc2;

        /// <summary>
        /// m_variateForPCClassID가 true일 때 사용
        /// </summary>
        [When("m_variateForPCClassID", true)]
        public string m_npcURLPc3;

        /// <summary>
        /// m_variateForPCClassID가 true일 때 사용
        /// </summary>
        [When("m_variateForPCClassID", true)]
        public string m_npcURLPc4;

        /// <summary>
        /// m_variateForPCClassID가 true일 때 사용
        /// </summary>
        [When("m_variateForPCClassID", true)]
        public string m_npcURLPc5;

        /// <summary>
        /// m_variateForPCClassID가 true일 때 사용
        /// </summary>
        [When("m_variateForPCClassID", true)]
        public string m_npcURLPc6;

        public float m_lifeTime = 3;

        public EventReceiveSocket[] m_endEvents = new EventReceiveSocket[0];

        /// <summary>
        /// Class IDs 0 to 5 map to the Pc1 to Pc6 fields. Any other ID throws, which stops the
        /// whole dialog chain from being built.
        /// </summary>
        public int GetDialogTableID()
        {
            if (m_variateForPCClassID)
            {
                switch (Engine.Instance.PCClassID)
                {
                    case 0: return m_dialogTableIDPc1;
                    case 1: return m_dialogTableIDPc2;
                    case 2: return m_dialogTableIDPc3;
                    case 3: return m_dialogTableIDPc4;
                    case 4: return m_dialogTableIDPc5;
                    case 5: return m_dialogTableIDPc6;
                    default:
                        throw new ArgumentOutOfRangeException("PC Class ID Not Found for : " + Engine.Instance.PCClassID);
                }
            }
            else
            {
                return m_dialogTableID;
            }
        }

        public string GetNpcUrl()
        {
            if (m_variateForPCClassID)
            {
                switch (Engine.Instance.PCClassID)
                {
                    case 0: return m_npcURLPc1;
                    case 1: return m_npcURLPc2;
                    case 2: return m_npcURLPc3;
                    case 3: return m_npcURLPc4;
                    case 4: return m_npcURLPc5;
                    case 5: return m_npcURLPc6;
                    default:
                        throw new ArgumentOutOfRangeException("PC Class ID Not Found for : " + Engine.Instance.PCClassID);
                }
            }
            else
            {
                return m_npcURL;
            }
        }
    }

    /// <summary>
    /// Binds one element to the receiver's GameObject, so that the UI's end callback can fire that
    /// element's sockets with this object as the trigger.
    /// </summary>
    private class ElementEndEvent
    {
        private readonly Element m_element;
        private readonly GameObject m_gameObject;

        public ElementEndEvent(Element element, GameObject gameObject)
        {
            m_element = element;
            m_gameObject = gameObject;
        }

        public void OnEnd()
        {
            if (m_element.m_endEvents == null || m_element.m_endEvents.Length == 0)
            {
                return;
            }

            for (int i = 0; i < m_element.m_endEvents.Length; ++i)
            {
                m_element.m_endEvents[i].Activate(Engine.Instance.Player, m_gameObject);
            }
        }
    }

    /// <summary>
    /// Counts down in place and is never restored. A later start event therefore opens the dialogs
    /// on the next frame with no delay.
    /// </summary>
    public float delayTime;
    public bool m_pause = false;
    public bool m_interfaceHide = false;
    public bool m_haltBattle = false;
    public bool m_noDamage = false;

    public Element[] m_elements = new Element[0];

    private ElementEndEvent[] m_elementEndEvents;

    private bool startChain = false;
    protected override void AwakeImpl()
    {
        // End handlers are built once in Awake, indexed the same way as m_elements.
        m_elementEndEvents = new ElementEndEvent[m_elements.Length];
        for (int i = 0; i < m_elements.Length; ++i)
        {
            m_elementEndEvents[i] = new ElementEndEvent(m_elements[i], gameObject);
        }
    }

    void Update()
    {
        if (false == this.startChain)
            return;

        // Example: with delayTime 1 at 60 frames per second, the dialogs open about 60 frames
        // after the start event.
        if (delayTime > 0)
            delayTime -= Engine.Instance.DeltaTime;
        else
        {
            this.startChain = false;
            NarrativeDialog();
        }
    }

    public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex) 
    {
		if (EventNames[eventIndex] == StartEventName)
        {
            this.startChain = true;
		}
	}

	private void NarrativeDialog()
    {
        if (m_elements.Length == 0)
        {
            return;
        }

        if (Engine.Instance.UIContainer == null)
        {
            return;
        }

        Handle haltBattleHandle = null;
        Handle noDamageHandle = null;
        if (m_haltBattle)
        {
            haltBattleHandle = Engine.Instance.BattleHalt.LockHalt();
            // A guarding player has the guard ended when battle is halted.
            if (Engine.Instance.Player.IsGuarding)
            {
                Engine.Instance.Player.GuardEnd(false);
            }
        }

        if (m_noDamage)
        {
            noDamageHandle = Engine.Instance.NoDamage.LockHalt();
        }

		AttachComponent.NarrativeContents[] narrativeDialogs = new AttachComponent.NarrativeContents[m_elements.Length];
		for (int i = 0; i < m_elements.Length; ++i)
        {
            var e = m_elements[i];
            var d = m_elementEndEvents[i];

            var dialogInfo = Assets.Script.Engine.DialogTable.Get(e.GetDialogTableID());

			narrativeDialogs[i] = new AttachComponent.NarrativeContents(
                e.GetNpcUrl(), 
                dialogInfo.NPCName, 
                dialogInfo.Desc, 
                e.m_canSkip, 
                m_interfaceHide, 
                e.m_lifeTime, 
                e.m_buttonActiveTime, 
                d.OnEnd);
		}

		// The locks are not released here. They go to the UI together with the dialogs.
		Engine.Instance.UIContainer.createNarrativeDialog(narrativeDialogs, m_pause, haltBattleHandle, noDamageHandle);
	}

	protected override string[] GetEventNames() {
		return new string[1] { StartEventName };
	}

    public IEnumerable<KeyValuePair<string, EventReceiveSocket[]>> EventReceiverSocketArrays
    {
        get
        {
            if (m_elements == null)
            {
                yield break;
            }

            for (int i = 0; i < m_elements.Length; ++i)
            {
                // Labels take the form "Narrative 0", "Narrative 1" and so on, matching element
                // indices.
                var key = string.Format("Narrative {0}", i);
                yield return new KeyValuePair<string, EventReceiveSocket[]>(key, m_elements[i].m_endEvents);
            }
        }
    }

    public void EventReceiverSocketsCleaning()
    {
        if (m_elements == null)
        {
            return;
        }

        for (int i = 0; i < m_elements.Length; ++i)
        {
            var element = m_elements[i];
            if (element == null || element.m_endEvents == null)
            {
                continue;
            }

            element.m_endEvents = EventReceiverSocketsCleaner.Cleaning(element.m_endEvents);
        }
    }
}
