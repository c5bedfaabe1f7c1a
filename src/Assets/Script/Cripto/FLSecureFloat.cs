/*
 * Stores a float next to check words that let later reads detect changes to the raw field. doHash
 * derives m_hash from the value's hash code, a fresh key from cflSecureMem.StaticRandom and a pool
 * entry chosen by the low byte. It also keeps a copy of the bits XORed with m_hash in m_value2.
 * Reads re-verify only after more than five seconds since the last rehash, report any mismatch to
 * cflSecureMem and restore the value from that copy; writes verify first and then rehash.
 * FloatConvert reinterprets the same 32 bits between float and uint with no numeric conversion.
 */
namespace Assets.Script.Cripto
{
	using System;
	using System.Linq;
	using System.Text;

	public static class FloatConvert
	{
		/// <summary>
		/// Bit reinterpretation, not rounding: 0x3F800000 becomes 1.0f and back.
		/// </summary>
		public static float ToFloat( uint src )
		{
			byte[] intBytes = System.BitConverter.GetBytes( src );
			return System.BitConverter.ToSingle( intBytes, 0 );
		}

		public static uint ToUInt( float src )
		{
			Byte[] floatBytes = System.BitConverter.GetBytes( src );
			return System.BitConverter.ToUInt32( floatBytes, 0 );
		}
	}

	public struct FLSecureFloat : IObfuscatorInclude
	{
		// <data members : hash set
		private uint m_hash;
		private uint m_verifyKey;
		private uint m_verifyValue;
		// data members>

		// <data members : cripto
		private uint m_value2;
		// data members>

		// <data members : info
		private long m_timeStamp;
		private float m_value;
		// data members>

		public FLSecureFloat( float v )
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

			m_timeStamp = DateTime.Now.Ticks;

			// Safe value
			m_value2 = m_hash ^ FloatConvert.ToUInt( m_value );
		}

		private bool isHacked( )
		{
			// A default-initialised value has never been hashed
			if( m_timeStamp == 0 && m_hash == 0 && m_verifyKey == 0 && m_verifyValue == 0 && m_value2 == 0 && m_value == 0 )
				return false;

			uint value = (uint)m_value.GetHashCode( );

			// Check hash1
			uint verify = value ^ m_verifyKey;
			// The pool index is the low byte of value ^ m_verifyKey, the same byte doHash used, so
			// an unchanged value reproduces m_hash.
			byte randIndex = (byte)verify;
			uint keyHash = cflSecureMem.PickRandAtPool( randIndex );
			verify ^= keyHash;
			if( m_hash != verify )
				return true;

			// Check hash2
			keyHash = value ^ verify;
			return !( m_verifyValue == keyHash );
		}

		public void Reset( )
		{
			m_value = 0.0f;

			DateTime now = DateTime.Now;
			m_timeStamp = now.Ticks;
			m_hash = m_verifyKey = m_verifyValue = 0u;

			doHash( );
		}

		public float Value
		{
			get
			{
				// 50,000,000 ticks of 100 ns is five seconds; a default struct has timestamp 0, so
				// its first read always runs the check.
				if( 50000000 < DateTime.Now.Ticks - m_timeStamp )
				{
					if( isHacked( ) )
					{
						// Restoring works because m_hash is untouched, so m_hash ^ m_value2 gives
						// back the bits saved at the last rehash.
						cflSecureMem.Instance.OnHacked( EHackType.MEMORY_RW );

						// Internal value is renewed from safe value
						m_value = FloatConvert.ToFloat( m_hash ^ m_value2 );
					}

					doHash( );
				}

				return m_value;
			}

			set
			{
				// Check memory R/W hacking
				if( isHacked( ) )
				{
					// Verifies before overwriting so that a change made since the last rehash is
					// still reported.
					cflSecureMem.Instance.OnHacked( EHackType.MEMORY_RW );
				}

				// Set new value
				m_value = value;

				// Refresh hash
				doHash( );
			}
		}

		/// <summary>
		/// d is a copy, so a rehash done by Value here is not written back to the caller's field.
		/// </summary>
		public static explicit operator float( FLSecureFloat d )
		{
			return d.Value;
		}

		public static explicit operator int( FLSecureFloat d )
		{
			return (int)d.Value;
		}

		public static explicit operator uint( FLSecureFloat d )
		{
			return (uint)d.Value;
		}
	}
}
