using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

/// <summary>
/// A guild war relic: a creature that belongs to the team that last took it (it starts with the
/// team it was placed for), and the tank standing on it (m_enterTank), if any.
/// </summary>
public class GuildWarFareRelicScript : MonoBehaviour
{
	public CreatureScript m_enterTank;

	private CreatureScript m_creature;
	private bool m_orgMyTeamRead;
	private bool m_isOrgMyTeam;

	public CreatureScript Creature
	{
		get
		{
			if (m_creature == null)
				m_creature = GetComponent<CreatureScript>();
			return m_creature;
		}
	}

	public NetID NetID
	{
		get { return Creature != null ? Creature.NetID : NetID.Invalid; }
		set
		{
			if (Creature != null)
				Creature.SetNetID(value.RawValue);
		}
	}

	public bool IsMyTeam
	{
		get { return Creature != null && Creature.IsMyTeam; }
	}

	/// <summary>
	/// The team the relic was placed for, whoever holds it now.
	/// </summary>
	public bool IsOrgMyTeam
	{
		get
		{
			if (!m_orgMyTeamRead)
			{
				m_isOrgMyTeam = IsMyTeam;
				m_orgMyTeamRead = true;
			}
			return m_isOrgMyTeam;
		}
	}

	public bool IsUnderMyControl
	{
		get { return Creature != null && Creature.IsUnderMyControl; }
		set
		{
			if (Creature != null)
				Creature.IsUnderMyControl = value;
		}
	}

	/// <summary>
	/// Places the relic for a team at the start of the stage: that team holds it and it is the
	/// team the relic was placed for.
	/// </summary>
	public void Init(bool isMyTeam)
	{
		m_isOrgMyTeam = isMyTeam;
		m_orgMyTeamRead = true;
		if (Creature != null)
			Creature.IsMyTeam = isMyTeam;
	}

	public void ChangeMyTeam(bool isMyTeam)
	{
		// The starting team is kept before it changes.
		if (!m_orgMyTeamRead)
		{
			m_isOrgMyTeam = IsMyTeam;
			m_orgMyTeamRead = true;
		}
		if (Creature != null)
			Creature.IsMyTeam = isMyTeam;
	}

	/// <summary>
	/// The tank has left the relic.
	/// </summary>
	public void OnDisableRelic()
	{
		m_enterTank = null;
	}
}
