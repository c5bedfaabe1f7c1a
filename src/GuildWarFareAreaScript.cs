/*
 * Marks a trigger volume as either a relic or a gate. Awake finds the scene's logic object, makes
 * any BoxCollider a trigger and puts the object on the Trigger layer. Entries are filtered down to
 * tank creatures and passed to the logic along with this area.
 */
using Assets.Script.Engine;
using UnityEngine;
using Assets.Script;

public class GuildWarFareAreaScript : MonoBehaviour
{
	public EType		m_type;
	[When(
		"m_type",
		typeof(GuildWarFareAreaScript.EType),
		(int)GuildWarFareAreaScript.EType.Relic)]
	public GuildWarFareRelicScript m_relic;

	GuildWarFareLogicScript	m_logic;


	public enum EType
	{
		Relic,
		Gate,
	}

	void Awake()
	{
		m_logic = FindObjectOfType<GuildWarFareLogicScript>();
		if( m_logic == null )
		{
			Debug.LogError("GuildWarFareLogicScript not found");
		}

		var boxCollider = gameObject.GetComponent<BoxCollider>();
		if( boxCollider != null )
		{
			boxCollider.isTrigger = true;
		}

		// 레이어 설정
		gameObject.layer = LayerMask.NameToLayer("Trigger");
	}

	void OnTriggerEnter( Collider other )
	{
		// CharacterController colliders are skipped before any tank lookup.
		if( other is CharacterController )
		{
			return;
		}

		var tank = GetTankFromCollider( other );
		if( tank == null )
		{
			return;
		}

		m_logic.OnEnterTank( this, tank );
	}

	/// <summary>
	/// Returns null unless the collider has the Creature tag, carries a CreatureScript and is of
	/// Tank type.
	/// </summary>
	public CreatureScript GetTankFromCollider( Collider other )
	{
		if( other.CompareTag("Creature") == false )
		{
			return null;
		}

		var script = other.gameObject.GetComponent<CreatureScript>();
		if( Util.IsNull( script ) )
		{
			return null;
		}

		if( script.CreatureType != CreatureType.Tank )
		{
			return null;
		}

		return script;
	}
}
