namespace Assets.Script.Cripto
{
	using System;
	using System.Linq;

	/// <summary>
	/// Same scheme for long; the hash covers only long.GetHashCode of the value.
	/// </summary>
	public struct FLSecureLong : IObfuscatorInclude
	{
		// <data members : hash set
		private uint m_hash;
		private uint m_verifyKey;
		private uint m_verifyValue;
		// data members>

		// <data members : cripto
		private long m_value2;
		// data members>

		// <data members : info
		private long m_timeStamp;
		private long m_value;


		// data members>

		public FLSecureLong( long v )
		{
			m_value = v;
			m_timeStamp = 0;

			m_hash = m_verifyKey = m_verifyValue = 0;

			m_value2 = 0;

			doHash( );
		}

		private void doHash( )
		{
			uint value = (uint)m_value.GetHashCode( );

			m_verifyKey = cflSecureMem.StaticRandom.Next( );
			m_hash = value ^ m_verifyKey;

			byte randIndex = (byte)m_hash;
			m_hash ^= cflSecureMem.PickRandAtPool( randIndex );

			m_verifyValue = value ^ m_hash;

			// Safe value
			m_value2 = m_hash ^ m_value;

			m_timeStamp = DateTime.Now.Ticks;
		}

		private bool isHacked( )
		{
			// A default-initialised value has never been hashed
			if( m_timeStamp == 0 && m_hash == 0 && m_verifyKey == 0 && m_verifyValue == 0 && m_value2 == 0 && m_value == 0 )
				return false;

			uint value = (uint)m_value.GetHashCode( );

			// Check hash1
			uint verify = value ^ m_verifyKey;
			byte randIndex = (byte)verify;
			uint keyHash = cflSecureMem.PickRandAtPool( randIndex );
			verify ^= keyHash;
			if( m_hash != verify )
				return true;

			// Check hash2
			keyHash = value ^ verify;
			return !( m_verifyValue == keyHash );
		}

		public long Value
		{
			get
			{
				// Checked at most once per 5 seconds; earlier reads return m_value unchecked.
				if( 50000000 < DateTime.Now.Ticks - m_timeStamp ) // 50,000,000 == 5 seconds
				{
					// Check hack
					if( isHacked( ) )
					{
						cflSecureMem.Instance.OnHacked( EHackType.MEMORY_RW );

						// Internal value is renewed from safe value
						m_value = m_hash ^ m_value2;
					}

					doHash( );
				}

				return m_value;
			}

			set
			{
				// Check memory R/W hack
				if( isHacked( ) )
				{
					cflSecureMem.Instance.OnHacked( EHackType.MEMORY_RW );
				}

				// Set new value
				m_value = value;

				// Refresh hash
				doHash( );
			}
		}

		/// <summary>
		/// The operand is a copy, so any rehash stays in the copy.
		/// </summary>
		public static explicit operator long( FLSecureLong d )
		{
			return d.Value;
		}
	}
}
