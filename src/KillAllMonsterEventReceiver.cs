/*
 * Kills every monster through the creature repository when the killall event arrives. With a delay
 * or a maintain time, a coroutine waits first and can repeat the kill at fixed intervals for the
 * maintain time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Engine;

public class KillAllMonsterEventReceiver : AbstractTriggerEventReceiver 
{
	private const string KillAllEventName = "killall";

	public float m_delay = 0.0f;
    public float m_interval = 0.5f;
    public float m_maintainTime = 0f;

	public bool m_killRecording = false;


	protected override string[] GetEventNames() 
	{
		return new string[1] { KillAllEventName };
	}

	protected override void AwakeImpl()
	{
	}

	public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex) 
	{
		if (EventNames[eventIndex] == KillAllEventName) 
        {
			// Only an exact zero delay with no maintain time kills at once; any other setting goes through the coroutine.
			if (m_delay == 0.0f && m_maintainTime <= 0) 
            {
				Engine.Instance.CreatureRepository.KillAllMonsters(m_killRecording);
			} 
            else 
            {
                StartCoroutine(KillAllMonstersDelay());
			}
		}
	}

    private IEnumerator KillAllMonstersDelay()
    {
        if (m_delay != 0.0f)
            yield return new WaitForSeconds(m_delay);
        Engine.Instance.CreatureRepository.KillAllMonsters(m_killRecording);

        if(m_maintainTime > 0 && m_interval > 0)
        {
            // The division is truncated. Example: a maintain time of 2 with an interval of 0.5
            // gives 4 extra kills, so 5 in total counting the first.
            var count = (int)(m_maintainTime / m_interval);
            for (int i = 0; i < count; i++)
            {
                yield return new WaitForSeconds(m_interval);
                Engine.Instance.CreatureRepository.KillAllMonsters(m_killRecording);
            }
        }
    }
}
