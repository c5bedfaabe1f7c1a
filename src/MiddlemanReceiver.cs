/*
 * Forwards its one event to a list of sockets, passing on the original activator and trigger. In
 * sequential mode each event activates the next socket only. Otherwise each event activates all
 * sockets.
 */
using System.Collections.Generic;

using UnityEngine;

using Assets.Script.Engine;

public class MiddlemanReceiver : AbstractTriggerEventReceiver, IEventReceiverContainer 
{
	private const string IndirectEventName = "Indirect Event";

	public bool m_sequential;
	public EventReceiveSocket[] m_socekts = new EventReceiveSocket[0];

	private int m_index = 0;

	protected override void AwakeImpl()
	{
	}

	public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex) 
    {
		if (m_sequential)
        {
            // After the last socket has been used, sequential mode ignores further events. The
            // index is never reset.
            if (m_index >= m_socekts.Length)
                return;

            m_socekts[m_index].Activate(activator, trigger);
            ++m_index;
		}
        else
        {
            for(int i = 0; i < m_socekts.Length; ++i)
            {
                m_socekts[i].Activate(activator, trigger);
            }
        }
	}

	protected override string[] GetEventNames() 
	{
		return new string[1] { IndirectEventName };
	}

    public IEnumerable<KeyValuePair<string, EventReceiveSocket[]>> EventReceiverSocketArrays
    {
        get
        {
            yield return new KeyValuePair<string, EventReceiveSocket[]>("Middleman", m_socekts);
        }
    }

    public void EventReceiverSocketsCleaning()
    {
        if (m_socekts == null)
        {
            return;
        }
        m_socekts = EventReceiverSocketsCleaner.Cleaning(m_socekts);
    }
}
