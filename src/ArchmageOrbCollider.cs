using Assets.Script.Engine;
using UnityEngine;

/// <summary>
/// The collider of an archmage orb: a hit on it counts for the player whose orb attack it is.
/// </summary>
public class ArchmageOrbCollider : MonoBehaviour
{
	public CreatureScript Owner
	{
		get
		{
			DealDefineScript deal = GetComponentInParent<DealDefineScript>();
			if (deal != null)
				return deal.Attacker;
			return GetComponentInParent<CreatureScript>();
		}
	}
}
