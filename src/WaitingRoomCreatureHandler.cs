/*
 * Caches CreatureScript objects by NetID for the waiting room. Lookups evict entries that
 * Util.IsNull reports as null and return null for them.
 */
using System.Collections.Generic;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

public class WaitingRoomCreatureHandler
{
	Dictionary<NetID, CreatureScript> m_dicRepository = new Dictionary<NetID, CreatureScript>();

	public NetID MyPlayerNetID
	{
		get
		{
			return NetID.Invalid;
		}
	}

	/// <summary>
	/// The first add for a NetID wins; later duplicates are ignored.
	/// </summary>
	public void Add(NetID netID, CreatureScript creature)
	{
		if (m_dicRepository.ContainsKey(netID) == false)
		{
			m_dicRepository.Add(netID, creature);
		}
	}

	public void Clear(NetID netID)
	{
		CreatureScript tmp = null;
		if (m_dicRepository.TryGetValue(netID, out tmp))
		{
			m_dicRepository.Remove(netID);
		}
	}

	public void ClearAll()
	{
		m_dicRepository.Clear();
	}

	public CreatureScript Get(NetID netID)
	{
		if (m_dicRepository.ContainsKey(netID) == false)
		{
			return null;
		}

		var ret = m_dicRepository[netID];

		if (Util.IsNull(ret))
		{
			m_dicRepository.Remove(netID);
			return null;
		}

		return ret;
	}
}
