/*
 * Keeps the scene's creatures indexed by NetID, along with spawn requests that arrive before their
 * creature is registered and per-ID client info created on demand. Add applies any pending
 * reservation from RequestSpawn, so spawn and registration may happen in either order. Every
 * change to the creature set clears the cached array behind TargetArray. AliveMonsterCount is kept
 * up to date by Add and Remove rather than recomputed. FilterCasting records the casting mode that
 * CheckCasting later reads, and hides creatures according to it.
 */
namespace Assets.Script
{
	using Assets.Script.Engine;
	using ServerLibrary.Packets;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	public class CreatureRepository
	{
		private readonly Dictionary< NetID, CreatureScript > m_creatures = new Dictionary< NetID, CreatureScript >( );

		/// <summary>
		/// Pending spawns keyed by NetID; each is consumed by Add, and a later RequestSpawn for the
		/// same ID replaces it.
		/// </summary>
		private readonly Dictionary< NetID, CreatureSpwanInfo > m_spawnReserve = new Dictionary< NetID, CreatureSpwanInfo >( );
		private readonly Dictionary< NetID, CreatureClientInfo > m_clientInfos = new Dictionary< NetID, CreatureClientInfo >( );

		/// <summary>
		/// Counted incrementally: Add raises it for monster types, Remove lowers it, and Clear and
		/// ClearButMe set it to 0, whereas GetActiveMonsterCount scans instead.
		/// </summary>
		public int AliveMonsterCount
		{
			get;
			private set;
		}

		/// <summary>
		/// Lazy snapshot for TargetArray; null means it must be rebuilt on the next read.
		/// </summary>
		private CreatureScript[] m_creatureArray;
		private CameraAnimationCasting m_casting;

		private void ClearCreatureArray( )
		{
			m_creatureArray = null;
		}

		public CreatureRepository( )
		{
		}

		public void Add( CreatureScript target )
		{
			// Creatures without a valid NetID are never stored; on a duplicate ID the first
			// creature stays and the newcomer is neither stored nor counted.
			if ( NetID.Invalid == target.NetID )
				return;
			if ( m_creatures.ContainsKey( target.NetID ) )
			{ 
				Debug.LogWarning( "The same net ID in scene. NetID : " + target.NetID + target.Name );
				return;
			}

			if ( CreatureTypeHelper.IsMonsterType( target.CreatureType ) )
				AliveMonsterCount++;

			m_creatures.Add( target.NetID, target );

			// Runs after the insert, so the creature is already findable by Get while Spawn runs.
			TrySpawn_IsReserved( target );

			ClearCreatureArray( );
		}

		private void TrySpawn_IsReserved( CreatureScript target )
		{
			CreatureSpwanInfo info;
			if ( false == m_spawnReserve.TryGetValue( target.NetID, out info ) )
				return;

			target.Spawn( info.m_position, info.m_rotationY );
			m_spawnReserve.Remove( target.NetID ); 
		}

		public void RemoveSpawnReserved( NetID netID )
		{
			if ( false == m_spawnReserve.ContainsKey( netID ) )
				return;

			m_spawnReserve.Remove( netID );
		}

		public void Clear( )
		{
			// Iterates a copy so the dictionary may change while DestroyNow runs without breaking
			// the loop.
			List<CreatureScript> creatures = new List<CreatureScript>( m_creatures.Values );
			foreach ( var item in creatures )
			{
				if ( false == Util.IsNull( item ) )
					item.DestroyNow( true );
			}

			m_creatures.Clear( );
			AliveMonsterCount = 0;
			ClearCreatureArray( );

			m_spawnReserve.Clear( );
			m_clientInfos.Clear( );
		}

		/// <summary>
		/// Unlike ClearButMe, this leaves AliveMonsterCount, the spawn reserve and the client infos
		/// unchanged.
		/// </summary>
		public void ClearAllPlayersButMe( )
		{
			List<CreatureScript> creatures = new List<CreatureScript>( m_creatures.Values );
			m_creatures.Clear( );

			for ( int i = 0 ; i < creatures.Count ; ++i )
			{
				var item = creatures[ i ];
				// Only the own creature with a valid type is kept; every other entry, monster or
				// player, is destroyed.
				if ( item.IsMySelf && item.CreatureType != CreatureType.Invalid )
					m_creatures.Add( item.NetID, item );
				else if ( false == Util.IsNull( item ) )
					item.DestroyNow( true );
			}

			ClearCreatureArray( );
		}

		public void ClearButMe( )
		{
			List<CreatureScript> creatures = new List<CreatureScript>( m_creatures.Values );
			CreatureScript me = null;

			foreach(var item in creatures)
			{
				if ( item.IsMySelf )
				{
					me = item;
				}
				else if ( false == Util.IsNull( item ) )
				{
					item.DestroyNow( true );
				}
			}

			m_creatures.Clear( );

			// The own creature is kept whatever its type, yet AliveMonsterCount below is still
			// reset to 0.
			if ( me != null )
				m_creatures.Add( me.NetID, me );

			AliveMonsterCount = 0;
			ClearCreatureArray( );

			m_spawnReserve.Clear( );
			m_clientInfos.Clear( );
		}

		public CreatureScript Get( NetID netID )
		{
			if ( netID == NetID.Invalid )
				return null;

			CreatureScript ret;
			if ( false == m_creatures.TryGetValue( netID, out ret ) )
				return null;

			return ret;
		}

		public void Remove( NetID netID )
		{
			CreatureScript value;
			if ( m_creatures.TryGetValue( netID, out value ) )
			{
				if ( CreatureTypeHelper.IsMonsterType( value.CreatureType ) )
					AliveMonsterCount--;

				// Strips the removed creature from every creature's HitIgnoreTargets, its own list
				// included, since it is still in the dictionary at this point.
				foreach ( var item in m_creatures )
				{
					item.Value.HitIgnoreTargets.Remove( value );
				}
			}

			// Removing an unknown ID changes nothing except dropping the cached array.
			m_creatures.Remove( netID );
			ClearCreatureArray( );
		}

		/// <summary>
		/// Live view of the dictionary: adding or removing creatures while enumerating it throws.
		/// </summary>
		public IEnumerable< CreatureScript > Targets{ get { return m_creatures.Values; } }

		/// <summary>
		/// Builds a new array on every read, unlike TargetArray.
		/// </summary>
		public CreatureScript[] ClonedTargets { get { return m_creatures.Values.ToArray( ); } }

		/// <summary>
		/// Returns one shared array until the next Add, Remove or clear, so callers see a stale set
		/// if they keep it past such a change.
		/// </summary>
		public CreatureScript[] TargetArray
		{
			get
			{
				if ( null == m_creatureArray )
					m_creatureArray = m_creatures.Values.ToArray( );
				return m_creatureArray;
			}
		}

		public void KillAllMonsters( bool killRecording = true )
		{
			// Walks the engine's repository, which need not be this instance.
			foreach ( var item in Engine.Engine.Instance.CreatureRepository.Targets )
			{
				if ( Util.IsNull( item ) )
					continue;

				if ( CreatureTypeHelper.IsMonsterType( item.CreatureType ) )
					item.Die( DefeatType.None, null, killRecording, true, true );
			}
		}

		public void FilterCasting( CameraAnimationCasting casting, bool eternalEffectEnable, Common.ITarget leadingActor = null )
		{
			CreatureHide hide = eternalEffectEnable ? CreatureHide.None : CreatureHide.EffectAll;

			m_casting = casting;

			foreach ( var target in Engine.Engine.Instance.CreatureRepository.Targets )
			{
				if ( Util.IsNull( target ) )
					continue;
				if ( target.CreatureType == CreatureType.Statue )
					continue;

				// Example: with eternalEffectEnable false and mode AllPlayers, each player gets
				// EffectAll and every other non-statue creature gets All.
				bool casted = CheckCasting( leadingActor, target );
				CreatureHide state = casted ? hide : CreatureHide.All;

				target.Hide( state, CreatureHidePriority.ByCasting );
			}
		}

		public void HideToAllCreatures( CreatureHide hideState, CreatureHidePriority hidePriority )
		{
			foreach ( var creature in Engine.Engine.Instance.CreatureRepository.Targets )
			{
				creature.Hide( hideState, hidePriority );
			}
		}

		public bool CheckCasting( CreatureScript actor )
		{
			// Reads the mode stored by the last FilterCasting; modes not listed here admit every
			// creature.
			switch ( m_casting )
			{
				case CameraAnimationCasting.AllMonsters:
					return CreatureTypeHelper.IsMonsterType( actor.CreatureType );

				case CameraAnimationCasting.AllPlayers:
					return actor.CreatureType == CreatureType.Player;

				case CameraAnimationCasting.MyselfAndBoss:
					return CreatureTypeHelper.IsBoss( actor.CreatureType ) || actor.IsMySelf;

				case CameraAnimationCasting.OnlyLeadingActor:
					// The leading actor is unknown in this overload; the private overload handles
					// this mode by reference comparison.
					return false;

				case CameraAnimationCasting.ExceptMySelf:
					return false == actor.IsMySelf;
			}

			return true;
		}

		private bool CheckCasting( Common.ITarget leadingActor, CreatureScript actor )
		{
			if ( m_casting == CameraAnimationCasting.OnlyLeadingActor )
				return object.ReferenceEquals( leadingActor, actor );

			return CheckCasting( actor );
		}

		public int Count
		{
			get
			{
				return m_creatures.Count;
			}
		}

		public void RequestSpawn( NetID netID, Vector3 position, float rotationY, int hp, int respawnCount )
		{
			CreatureScript creature = Get( netID );
			if ( null != creature )
			{
				creature.Spawn( position, rotationY );
			}
			else
			{
				// The newest request wins; hp and respawnCount are stored, but TrySpawn_IsReserved
				// uses only position and rotation.
				if ( m_spawnReserve.ContainsKey( netID ) )
					m_spawnReserve.Remove( netID );
				m_spawnReserve.Add( netID, new CreatureSpwanInfo( position, rotationY, hp, respawnCount ) );
			}
		}

		public CreatureClientInfo GetClientInfo( NetID netID )
		{
			// Creates and stores an entry when none is found, so reads such as GetRespawnCount
			// also add entries.
			CreatureClientInfo clientInfo = Util.TryGetValue( m_clientInfos, netID );
			if ( clientInfo == null )
			{
				clientInfo = new CreatureClientInfo( );
				m_clientInfos.Add( netID, clientInfo );
			}

			return clientInfo;
		}

		public int GetRespawnCount( NetID netID )
		{
			CreatureClientInfo clientInfo = GetClientInfo( netID );
			return clientInfo.m_respawnCount;
		}

		public void SetRespawnCount( NetID netID, int respawnCount )
		{
			CreatureClientInfo clientInfo = GetClientInfo( netID );
			clientInfo.m_respawnCount = respawnCount;
		}

		/// <summary>
		/// Counts non-null, activated monsters by a full scan, independent of AliveMonsterCount.
		/// </summary>
		public int GetActiveMonsterCount( )
		{
			int monsterCount = 0;
			foreach ( var item in m_creatures )
			{
				CreatureScript creature = item.Value;
				if ( creature == null )
				{
					continue;
				}

				if ( false == creature.Activate )
				{
					continue;
				}

				if ( false == CreatureTypeHelper.IsMonsterType( creature.CreatureType ) )
				{
					continue;
				}

				++monsterCount;
			}

			return monsterCount;
		}
	}
}
