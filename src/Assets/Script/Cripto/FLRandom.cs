namespace Assets.Script.Cripto
{
	using System;


	/// <summary>
	/// WELL512a generator with 16 state words, filled from an LCG seed chain. Key is only stored.
	/// </summary>
	public class FLRandom : IObfuscatorInclude
	{
		public FLRandom( )
		{
			m_key = 0;
			init( (uint)DateTime.Now.ToBinary( ) );
		}

		public FLRandom( uint seed )
		{
			m_key = 0;
			init( seed );
		}

		public FLRandom( float seed )
		{
			m_key = 0;
			m_index = 0u;
			Srandf( seed );
		}

		// Static Interface
		public static FLRandom Instance = new FLRandom();

		// Instance Interface
		public int Key
		{
			get
			{
				return m_key;
			}
			set
			{
				m_key = value;
			}
		}

		public uint Seed
		{
			get
			{
				return m_seed;
			}
			set
			{
				m_seed = value;
			}
		}


		// Use Seed value to initialize the state of the random values.
		private void init( uint _seed )
		{
			m_index = 0u;
			Srand( _seed );
		}

		public static uint RawRand( uint _seed )
		{
			// Example: RawRand(0) = 2531011 >> 16 = 38. After the shift the result is at most
			// 0xFFFF, and it becomes the next seed.
			_seed = _seed * 214013u + 2531011u;
			return ( _seed >> 16 ) & 0x7fffffff; // Should be system-independent.
		}

		private uint _rawRand( ref uint _seed )
		{
			_seed = RawRand( _seed );
			return _seed;
		}

		private void srandImpl( )
		{
			for( int i = 0, len = m_state.Length; i < len ; ++i )
			{
				uint zhi16;
				uint shi16;

				zhi16 = _rawRand( ref m_seed );
				shi16 = _rawRand( ref m_seed );

				// Low 16 bits come from the first draw, high 16 bits from the second.
				m_state[i] = (zhi16 & 0xffff) | ( ( shi16 & 0xffff ) << 16 );
			}
		}

		// Use random value to initialize state.
		public uint Srand( )
		{
			uint oldSeed = m_seed;

			m_seed = (uint)DateTime.Now.ToBinary( );
			m_seed = RawRand( m_seed );

			srandImpl( );

			m_index = 0;

			return oldSeed;
		}

		//! Use specific in_seed value to initialize state.
		//! @return   The previous initial seed value.
		public uint Srand( uint in_seed )
		{
			uint oldSeed = m_seed;

			m_seed = in_seed;
			srandImpl( );

			m_index = 0u;

			return oldSeed;
		}

		public float Srandf( float in_seed )
		{
			float oldSeed_f = (float)m_seed / (float)0xFFFFFFFF;

			m_seed = (uint)((float)0xFFFFFFFF * in_seed);
			srandImpl( );

			m_index = 0u;

			return oldSeed_f;
		}

		//! The next random value.
		public uint Next( )
		{
			// Original WELLRNG512a
			uint V0 = m_state[ m_index ];
			uint VM1 = m_state[ ( m_index + 13 ) & 15 ];
			uint z1 = V0 ^ VM1 ^ ( V0 << 16 ) ^ ( VM1 >> 15 );

			uint V2 = m_state[ ( m_index + 9 ) & 15 ];
			V2 ^= V2 >> 11;

			V0 = m_state[ m_index ] = z1 ^ V2;

			uint z2 = V0 ^ ( ( V0 << 5 ) & 0xda442d24U );
			// Steps the index back by one modulo 16, so 0 becomes 15.
			m_index = ( m_index + 15 ) & 15;
			V0 = m_state[ m_index ];
			m_state[ m_index ] = V0 ^ z1 ^ z2 ^ ( V0 << 2 ) ^ ( z1 << 18 ) ^ ( V2 << 28 );

			return m_state[ m_index ];
		}

		//! The next random value in [0, 1].
		public float Nextf( )
		{
			uint value = Next( );
			// Dividing by 4294967295 keeps the result in [0, 1]; float rounding can yield exactly
			// 1.
			return (float)value / (float)0xFFFFFFFF;
		}

		//! The next random value with upper-limit value.
		public uint Next( uint in_max )
		{
			uint value = Next( );
			// The draw happens even when in_max is 0, so the sequence always advances.
			if ( in_max == 0 )
				return 0;

			return value % in_max;
		}

		//! The next random value within [in_min, in_max).
		public int Range( int in_min, int in_max )
		{
			if ( in_min == in_max )
				return in_min;

			// Needs in_max > in_min. Range(2, 5) is 2 + Next(3), one of 2, 3 or 4.
			return in_min + (int)Next( (uint)(in_max - in_min) );
		}

		//! The next random value within [in_min, in_max].
		public float Rangef( float in_min, float in_max )
		{
			// Drawn before the equal-bounds check so the sequence advances either way.
			float rand = Nextf( );

			if ( in_min == in_max )
				return in_min;

			return in_min + (in_max - in_min) * rand;
		}

		private int m_key;
		private uint m_seed;

		private uint m_index;

		private uint[] m_state = new uint[16];
	}

}
