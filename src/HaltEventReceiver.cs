/*
 * On "start", takes lock handles from the engine's halt counters chosen by the flags: user
 * control, battle, no damage, and hiding character marks and speech bubbles. "stop" releases them,
 * and so does a timer of m_stopTime seconds when that is positive. The handles are kept in fields
 * so each lock taken is released once, and CreateHandles releases any held ones first so repeated
 * starts don't stack locks.
 */
using Assets.Script.Engine;
using System.Collections;
using UnityEngine;

public class HaltEventReceiver : AbstractTriggerEventReceiver
{
	private const string StartEventName = "start";

	private const string StopEventName = "stop";

	public bool m_haltUserControl;

	public bool m_haltBattle;

	public bool m_noDamage;

	/// <summary>
	/// A value of zero or less means no timer: locks are held until "stop".
	/// </summary>
	public float m_stopTime = -1f;

	public bool m_characterMarkEnabled;

	public bool m_characterSpeechBubbleEnabled = true;

	private Handle m_haltUserControlHandle;

	private Handle m_haltBattleHandle;

	private Handle m_noDamageHandle;

	private Handle m_hideCharacterMarkHandle;

	private Handle m_hideCharacterSpeechBubbleHandle;

	protected override void AwakeImpl()
	{
	}

	public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
	{
		if (this.EventNames[eventIndex] == "start")
		{
			// Cancels a pending timed release so an earlier timer can't free the new handles
			// early.
			this.AbortCoroutine();
			this.CreateHandles();
			if (this.m_stopTime > 0f)
			{
				base.StartCoroutine(this.WaitAndDestroyHandle());
			}
		}
		else if (this.EventNames[eventIndex] == "stop")
		{
			this.AbortCoroutine();
			this.DestoryHandles();
		}
	}

	private IEnumerator WaitAndDestroyHandle()
	{
		yield return new WaitForSeconds(this.m_stopTime);
		this.DestoryHandles();
		yield break;
	}

	private void AbortCoroutine()
	{
		// StopAllCoroutines stops every coroutine on this behaviour, and this class starts one
		// only when a stop time is set.
		if (this.m_stopTime > 0f)
		{
			base.StopAllCoroutines();
		}
	}

	private void CreateHandles()
	{
		this.DestoryHandles();
		if (this.m_haltUserControl)
		{
			this.m_haltUserControlHandle = Assets.Script.Engine.Engine.Instance.UserControlHalt.LockHalt();
		}
		if (this.m_haltBattle)
		{
			this.m_haltBattleHandle = Assets.Script.Engine.Engine.Instance.BattleHalt.LockHalt();
		}
		if (this.m_noDamage)
		{
			this.m_noDamageHandle = Assets.Script.Engine.Engine.Instance.NoDamage.LockHalt();
		}
		// The mark and speech-bubble flags are inverted: false takes a hide lock, and
		// m_characterMarkEnabled defaults to false, so marks are hidden by default.
		if (!this.m_characterMarkEnabled)
		{
			this.m_hideCharacterMarkHandle = Assets.Script.Engine.Engine.Instance.HideCharacterMark.LockHalt();
		}
		if (!this.m_characterSpeechBubbleEnabled)
		{
			this.m_hideCharacterSpeechBubbleHandle = Assets.Script.Engine.Engine.Instance.HideCharacterSpeechBubble.LockHalt();
		}
	}

	private void DestoryHandles()
	{
		// Each release is skipped when no handle is held and clears the field, so calling this
		// again is harmless.
		if (this.m_haltUserControlHandle != null)
		{
			Assets.Script.Engine.Engine.Instance.UserControlHalt.UnlockHalt(this.m_haltUserControlHandle);
			this.m_haltUserControlHandle = null;
		}
		if (this.m_haltBattleHandle != null)
		{
			Assets.Script.Engine.Engine.Instance.BattleHalt.UnlockHalt(this.m_haltBattleHandle);
			this.m_haltBattleHandle = null;
		}
		if (this.m_noDamageHandle != null)
		{
			Assets.Script.Engine.Engine.Instance.NoDamage.UnlockHalt(this.m_noDamageHandle);
			this.m_noDamageHandle = null;
		}
		if (this.m_hideCharacterMarkHandle != null)
		{
			Assets.Script.Engine.Engine.Instance.HideCharacterMark.UnlockHalt(this.m_hideCharacterMarkHandle);
			this.m_hideCharacterMarkHandle = null;
		}
		if (this.m_hideCharacterSpeechBubbleHandle != null)
		{
			Assets.Script.Engine.Engine.Instance.HideCharacterSpeechBubble.UnlockHalt(this.m_hideCharacterSpeechBubbleHandle);
			this.m_hideCharacterSpeechBubbleHandle = null;
		}
	}

	protected override string[] GetEventNames()
	{
		return new string[]
		{
			"start",
			"stop"
		};
	}
}
