/*
 * Kills or damages creatures when the "defeat monster" event arrives, after an optional delay and
 * optionally again at a fixed interval for a maintain time. TriggerActivate starts the
 * DefeatAllMonstersDelay coroutine, and each pass calls Defeat. Defeat takes candidates either
 * from the engine's CreatureRepository (All and InCollider) or from m_checkList (List). DefeatOne
 * then filters each candidate and either kills it outright or deals damage scaled from its max HP.
 */
using Assets.Script.Common;
using Assets.Script.Engine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DefeatCreaturesEventReceiver : AbstractTriggerEventReceiver
{
	public enum TargetType
	{
		All,
		InCollider,
		List
	}

	[Serializable]
	public class Creatures
	{
		public CreatureScript[] m_creatures = new CreatureScript[0];
	}

	private const string DefeatMonsterEventName = "defeat monster";

	public DefeatType m_defeatType = DefeatType.Knockback;

	public float m_delay;

	[WhenAttribute("m_killImmidiately", false)]
	public GroggyType m_groggyType;

	[WhenAttribute("m_killImmidiately", false)]
	public int m_damageHpPerTT;

	public float m_maintainTime;

	public float m_interval = 0.5f;

	public bool m_killRecording;

	public bool m_killImmidiately;

	public int m_additionalGroggyPercent = 100;

	public IgnoreTarget m_ignoreTarget = new IgnoreTarget();

	public bool m_attackerIsPlayer = true;

	[WhenAttribute("m_attackerIsPlayer", false)]
	public bool m_lookAtPlayer = true;

	public DefeatCreaturesEventReceiver.TargetType m_target = DefeatCreaturesEventReceiver.TargetType.InCollider;

	[WhenAttribute("m_target", typeof(DefeatCreaturesEventReceiver.TargetType), (int)DefeatCreaturesEventReceiver.TargetType.List, false)]
	public DefeatCreaturesEventReceiver.Creatures m_checkList = new DefeatCreaturesEventReceiver.Creatures();

	[WhenAttribute("m_target", typeof(DefeatCreaturesEventReceiver.TargetType), (int)DefeatCreaturesEventReceiver.TargetType.InCollider, false)]
	public Collider m_checkCollider;

	protected override string[] GetEventNames()
	{
		return new string[]
		{
			"defeat monster"
		};
	}

	protected override void AwakeImpl()
	{
	}

	public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
	{
		if (eventIndex >= this.EventNames.Length)
		{
			Debug.LogError("out of range. net id" + this.NetID.ToString() + " name " + base.gameObject.name + " index " + eventIndex.ToString());
		}
		if (this.EventNames[eventIndex] == "defeat monster")
		{
			base.StartCoroutine(this.DefeatAllMonstersDelay());
		}
	}

	private IEnumerator DefeatAllMonstersDelay()
	{
		if (this.m_delay > 0f)
		{
			yield return new WaitForSeconds(this.m_delay);
		}
		this.Defeat();
		// A maintain time or interval of zero or less means a single pass; checking the interval
		// here also keeps the division below from dividing by zero.
		if (this.m_maintainTime <= 0f || this.m_interval <= 0f)
		{
			yield break;
		}
		// Example: maintain 2 and interval 0.5 give 4 extra passes, so 5 in all with the first;
		// the cast truncates, so maintain 1.2 gives 2.
		int count = (int)(this.m_maintainTime / this.m_interval);
		for (int i = 0; i < count; i++)
		{
			yield return new WaitForSeconds(this.m_interval);
			this.Defeat();
		}
		yield break;
	}

	private void Defeat()
	{
		// When the player is not the attacker, hits carry no attacker, which lets the
		// look-at-player turn in DefeatOne apply.
		CreatureScript attacker = (!this.m_attackerIsPlayer) ? null : Assets.Script.Engine.Engine.Instance.Player;
		if (this.m_target == DefeatCreaturesEventReceiver.TargetType.All || this.m_target == DefeatCreaturesEventReceiver.TargetType.InCollider)
		{
			if (Assets.Script.Engine.Engine.Instance.CreatureRepository == null)
			{
				return;
			}
			// Iterates a copy of the repository's targets, so the loop is unaffected if that
			// collection changes during the pass.
			List<CreatureScript> list = new List<CreatureScript>(Assets.Script.Engine.Engine.Instance.CreatureRepository.Targets);
			for (int i = 0; i < list.Count; i++)
			{
				CreatureScript target = list[i];
				this.DefeatOne(target, attacker);
			}
		}
		else
		{
			CreatureScript[] creatures = this.m_checkList.m_creatures;
			for (int j = 0; j < creatures.Length; j++)
			{
				CreatureScript target = creatures[j];
				this.DefeatOne(target, attacker);
			}
		}
	}

	private void DefeatOne(CreatureScript target, CreatureScript attacker)
	{
		if (Util.IsNull(target))
		{
			return;
		}
		// Only creatures this client controls are hit.
		if (!target.IsUnderMyControl)
		{
			return;
		}
		if (this.m_ignoreTarget.Ignore(target.CreatureType, target.IsRiderOn))
		{
			return;
		}
		// Without m_checkCollider, InCollider mode hits every repository target like All.
		if (this.RejectWithCollider(target))
		{
			return;
		}
		// A player caught in the sweep is not credited as its own attacker; clearing the local
		// parameter affects only this target.
		if (attacker != null && attacker.NetID == target.NetID)
		{
			attacker = null;
		}
		if (this.m_killImmidiately)
		{
			target.Die(this.m_defeatType, attacker, this.m_killRecording, true, true);
		}
		else
		{
			int totalMaxHp = target.Stat.TotalMaxHp.Int;
			// The damage is derived from the target's total max HP and m_damageHpPerTT through
			// CommonMath.ManPercentValue.
			int damage = CommonMath.ManPercentValue(totalMaxHp, this.m_damageHpPerTT);
			target.OnDamaged(damage, AttackTable.AttackPriority.Rare, this.m_defeatType, this.m_groggyType, attacker, this.m_killRecording);
		}
		// This also runs when the attacker was cleared above, turning the target to face the
		// player.
		if (Util.IsNull(attacker) && this.m_lookAtPlayer)
		{
			float rotationY = CommonMath.GetRotationY(target, Assets.Script.Engine.Engine.Instance.Player);
			target.RotationY = rotationY;
		}
	}

	private bool RejectWithCollider(CreatureScript target)
	{
		// Uses the collider's axis-aligned bounds, not its exact shape, so corners of a rotated or
		// round collider still count as inside.
		return this.m_target == DefeatCreaturesEventReceiver.TargetType.InCollider && !(this.m_checkCollider == null) && !this.m_checkCollider.bounds.Contains(target.Position);
	}
}
