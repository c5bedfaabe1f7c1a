/*
 * Applies the FLSecureFloat check scheme to an int, saving a copy in m_value2 as the value's bits
 * XORed with m_hash. Besides Value, the Increase and Decrease methods verify, step by one and
 * rehash in one call, returning the new or old value as the prefix and postfix operators do.
 * m_count counts setter calls and getter re-verifications, but not the Increase or Decrease calls.
 */
namespace Assets.Script.Cripto
{
	using System;

	public struct FLSecureInt : IObfuscatorInclude
	{
		// <data members : hash set
		private uint m_hash;
		private uint m_verifyKey;
		private uint m_verifyValue;
		private uint m_value2;

		// data members>

		// <data members : info
		public int m_count;
		private long m_timeStamp;
		private int m_value;


		// data members>

		public FLSecureInt( int v )
		{
			m_value = v;
			m_count = 0;
			m_timeStamp = 0;

			m_hash = m_verifyKey = m_verifyValue = 0;

			m_value2 = 0;

			doHash( );
		}

		public void Reset( )
		{
			m_value = 0;

			DateTime now = DateTime.Now;
			m_timeStamp = now.Ticks;
			m_hash = m_verifyKey = m_verifyValue = 0u;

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
			// Casting through ulong sign-extends negatives, but truncating to uint keeps only the
			// int's 32 bits, so (int)(m_hash ^ m_value2) restores it; -1 is stored as 0xFFFFFFFF
			// before the XOR.
			m_value2 = (uint)( (ulong)m_hash ^ (ulong)m_value );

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
			// Differs if m_value, m_verifyKey or m_hash changed since doHash; m_verifyValue is
			// compared next.
			if( m_hash != verify )
				return true;

			// Check hash2
			keyHash = value ^ verify;
			return !( m_verifyValue == keyHash );
		}


		public int Value
		{
			get
			{
				long now = DateTime.Now.Ticks;

				if( 50000000 < now - m_timeStamp ) // 50,000,000 == 5 seconds
				{
					// Check hacking
					if( isHacked( ) )
					{
						cflSecureMem.Instance.OnHacked( EHackType.MEMORY_RW );
						// Recovers the last hashed value, since m_hash is unchanged and the XOR
						// undoes the one in doHash.
						m_value = (int)( m_hash ^ m_value2 );
					}

					doHash( );

					// Refresh variables
					m_count++;
				}

				return m_value;
			}

			set
			{
				// Check memory R/W hacking
				if( isHacked( ) )
				{
					cflSecureMem.Instance.OnHacked( EHackType.MEMORY_RW );
				}

				// Set new value
				m_value = value;

				// Refresh hash
				doHash( );  

				// Refresh variables
				m_count++;
			}
		}
		/// <summary>
		/// Like ++x, this returns the incremented value; the check runs before the change so an
		/// outside edit is still reported.
		/// </summary>
		public int IncreasePre( )
		{
			if( isHacked( ) )
			{
				cflSecureMem.Instance.OnHacked( EHackType.MEMORY_RW );
			}

			++m_value;
			doHash( );

			return m_value;
		}

		public int IncreasePost( )
		{
			if( isHacked( ) )
			{
				cflSecureMem.Instance.OnHacked( EHackType.MEMORY_RW );
			}

			// Returns the value before the step, as x++ does.
			int oldValue = m_value++;
			doHash( );

			return oldValue;
		}

		public int DecreasePre( )
		{
			if( isHacked( ) )
			{
				cflSecureMem.Instance.OnHacked( EHackType.MEMORY_RW );
			}

			--m_value;
			doHash( );

			return m_value;
		}

		public int DecreasePost( )
		{
			if( isHacked( ) )
			{
				cflSecureMem.Instance.OnHacked( EHackType.MEMORY_RW );
			}

			int oldValue = m_value--;
			doHash( );

			return oldValue;
		}

		/// <summary>
		/// d is a copy, so a rehash by Value is not written back to the caller's field.
		/// </summary>
		public static explicit operator int( FLSecureInt d )
		{
			return d.Value;
		}

		public static explicit operator uint( FLSecureInt d )
		{
			return (uint)(d.Value);
		}

		public static explicit operator float( FLSecureInt d )
		{
			return (float)(d.Value);
		}
	}
}
