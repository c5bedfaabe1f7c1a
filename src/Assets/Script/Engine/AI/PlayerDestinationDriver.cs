/*
 * Keeps move destinations keyed by NetID and walks the local player toward the nearest one that
 * has a path. GoTo and StopGoTo add or remove entries, then immediately re-pick and move.
 * ProcessMove keeps an existing move going and reports false when nothing is registered, and
 * Update re-picks every two seconds while no destination is chosen. An indicator marks the chosen
 * destination if it has one, otherwise the nearest reachable indicator-flagged destination.
 */
using System.Collections.Generic;
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script.Engine.AI
{
	public class PlayerDestinationDriver
	{
		private class DestinationInfo
		{
			public DestinationInfo(NetID netID, Vector3 destination, bool showIndicator)
			{
				NetID = netID;
				Destination = destination;
				ShowIndicator = showIndicator;
			}

			public NetID NetID { get; private set; }
			public Vector3 Destination { get; private set; }
			public bool ShowIndicator { get; private set; }
		}

		
		private readonly CreatureScript m_creature;
		private DestinationInfo m_destinationInfo;
		/// <summary>
		/// True while any destination is registered, even if none is reachable; MoveToDestination
		/// then stands the creature.
		/// </summary>
		private bool m_hasDestination;

		private readonly Dictionary<NetID, DestinationInfo> m_destinations;

		private DestinationInfo m_nearGoDestinationInfo;
		private float m_elapsedTime;

		/// <summary>
		/// Set by each successful re-pick so the next move issues one MoveToPosition. Otherwise the
		/// move is re-issued only from the Stand or Riding states.
		/// </summary>
		private bool m_hasNewDestination;

		public PlayerDestinationDriver(CreatureScript creature)
		{
			m_creature = creature;
			m_destinations = new Dictionary<NetID, DestinationInfo>();
		}

		public void Update(float elapsedTime)
		{
			if (!m_creature.IsMySelf) return;

			if (m_destinationInfo == null)
			{
				m_elapsedTime += elapsedTime;
				// Counts only while no destination is chosen, so Update never replaces a choice
				// that is still held.
				if (m_elapsedTime > 2)
				{
					CalcNewDestination();
					m_elapsedTime = 0;
				}
			}
		}

		public bool ProcessMove()
		{
			if (!m_hasDestination) return false;
			MoveToDestination();
			return true;
		}

		private void MoveToDestination()
		{
			if (Engine.Instance.UserControlHalt.Halt)
			{
				m_creature.Stand();
				return;
			}
			
			// The local player without auto-play is left to the user.
			if (m_creature.IsMySelf && !Engine.Instance.IsAutoPlay) return;
			
			// An unreachable current destination triggers a re-pick. If nothing reachable remains,
			// the creature stands.
			if (m_destinationInfo == null || m_creature.CalculatePath(m_destinationInfo.Destination, false) == null)
			{
				CalcNewDestination();

				if (m_destinationInfo == null)
				{
					m_creature.Stand();
					return;
				}
			}

			if (m_hasNewDestination || m_creature.CurrentStateType == CreatureStateType.Stand || m_creature.CurrentStateType == CreatureStateType.Riding)
			{
				m_creature.MoveToPosition(m_destinationInfo.Destination);
				m_hasNewDestination = false;
			}
		}

		public void GoTo(NetID netID, Vector3 position, bool showIndicator)
		{
			m_hasDestination = true;

			// A repeated NetID keeps its first position, and the new one is ignored.
			if (!m_destinations.ContainsKey(netID))
			{
				var destination = m_creature.GetValidPosition(position);
				m_destinations.Add(netID, new DestinationInfo(netID, destination, showIndicator));
			}

			CalcNewDestination();
			MoveToDestination();
		}

		private void CalcNewDestination()
		{
			m_destinationInfo = GetNearDestination();
			if (m_destinationInfo == null) return;

			m_hasNewDestination = true;

			if (m_destinationInfo.ShowIndicator)
			{
				m_nearGoDestinationInfo = m_destinationInfo;
			}
			else
			{
				m_nearGoDestinationInfo = GetNearGoDestination();
			}

			if (m_nearGoDestinationInfo != null)
			{
				m_creature.DeleteIndicator();
				m_creature.CreateIndicator(m_nearGoDestinationInfo.Destination);
			}
		}

		public void StopGoTo(NetID netID)
		{
			// The indicator is removed only when it belongs to the stopped destination.
			if (m_nearGoDestinationInfo != null && netID == m_nearGoDestinationInfo.NetID)
			{
				m_creature.DeleteIndicator();
				m_nearGoDestinationInfo = null;
			}

			m_destinations.Remove(netID);
			m_hasDestination = m_destinations.Count != 0;

			if (m_hasDestination)
			{
				CalcNewDestination();
				MoveToDestination();
			}
		}

		private DestinationInfo GetNearGoDestination()
		{
			DestinationInfo nearestDestination = null;
			var nearestDistance = float.MaxValue;

			foreach (var destination in m_destinations.Values)
			{
				if (!destination.ShowIndicator) continue;

				var path = m_creature.CalculatePath(destination.Destination, false);

				// 도달할수 없는 곳은 해당 안됨
				if (path == null) continue;

				var distance = (m_creature.Position - destination.Destination).magnitude;

				if (distance < nearestDistance)
				{
					nearestDistance = distance;
					nearestDestination = destination;
				}
			}

			return nearestDestination;
		}

		private DestinationInfo GetNearDestination()
		{
			DestinationInfo nearestDestination = null;
			var nearestDistance = float.MaxValue;

			foreach (var destination in m_destinations.Values)
			{
				var path = m_creature.CalculatePath(destination.Destination, false);

				// 도달할 수 없는 곳은 해당 안됨
				if (path == null) continue;

				// Nearness is straight-line distance from the current position, not path length.
				var distance = (m_creature.Position - destination.Destination).magnitude;

				if (distance < nearestDistance)
				{
					nearestDistance = distance;
					nearestDestination = destination;
				}
			}

			return nearestDestination;
		}
	}
}
