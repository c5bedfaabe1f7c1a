/*
 * Describes one spawn group: how many to spawn, counted against a running tally, and which spawn
 * location index to use. Callers raise the tally once per spawn, check IsDone, and reset it for
 * reuse. NextSpawnLocationIndex hands out location indexes by advancing a cursor that the caller
 * owns.
 */
namespace Assets.Script {
	public abstract class AbstractSpawnLocationInfo {
		public int Count;
		public LocationIndexType LocationIndexType;
		public int LocationIndex;

		public int m_locationIndexRandomRangeMin;

		public int m_locationIndexRandomRangeMax;

		/// <summary>
		/// Spawns counted so far. IsDone compares this with Count.
		/// </summary>
		int m_spawnCount;

		protected AbstractSpawnLocationInfo() {

		}

		public bool IsDone() {
			// A Count of zero or less reports done before any spawn.
			return m_spawnCount >= Count;
		}

		public void IncreaseSpawnCount() {
			m_spawnCount++;
		}

		public void ResetSpawnCount() {
			m_spawnCount = 0;
		}

		public int SpawnLocationIndex {
			get { return LocationIndex; }
		}

		public LocationIndexType SpawnLocationIndexType {
			get { return LocationIndexType; }
		}

		public int LocationIndexRandomRangeMin {
			get { return m_locationIndexRandomRangeMin; }
		}

		public int LocationIndexRandomRangeMax {
			get { return m_locationIndexRandomRangeMax; }
		}

		/// <summary>
		/// Returns the cursor's current value, then advances the cursor by one and wraps it modulo
		/// length. For SequenceRange, the cursor is first raised to at least the range minimum and
		/// wraps at max+1 instead. For example, with min 2 and max 4, cursor 0 yields 2, 3 and 4,
		/// then wraps to 0, which the next call raises back to 2.
		/// </summary>
		public int NextSpawnLocationIndex(int length, ref int currentSpawnLocationIndex) {
			if( LocationIndexType == LocationIndexType.SequenceRange && currentSpawnLocationIndex < m_locationIndexRandomRangeMin ) {
				currentSpawnLocationIndex = m_locationIndexRandomRangeMin;
			}

			int result = currentSpawnLocationIndex;

			if( LocationIndexType == LocationIndexType.SequenceRange ) {
				length = m_locationIndexRandomRangeMax + 1;
			}

			currentSpawnLocationIndex = ( (currentSpawnLocationIndex + 1) % length );
			return result;
		}
	}
}
