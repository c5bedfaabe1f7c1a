using System;
using Assets.Script.Engine;
using ServerLibrary.Packets;

/// <summary>
/// Tells the battle's listeners of damage, deaths and revivals as creatures report them.
/// </summary>
public class CombatAction
{
	public event Action<CreatureScript, NetID, int> OnDamageCallback;
	public event Action<CreatureScript, NetID> OnDeadCallback;
	public event Action<CreatureScript> OnReviveCallback;

	public void OnDamage(CreatureScript victim, NetID attackerNetID, int damage)
	{
		if (OnDamageCallback != null)
			OnDamageCallback(victim, attackerNetID, damage);
	}

	public void OnDead(CreatureScript victim, NetID attackerNetID)
	{
		if (OnDeadCallback != null)
			OnDeadCallback(victim, attackerNetID);
	}

	public void OnRevive(CreatureScript creature)
	{
		if (OnReviveCallback != null)
			OnReviveCallback(creature);
	}
}
