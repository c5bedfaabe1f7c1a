/*
 * Linear congruential generator over a long that takes the absolute value of each step; the
 * instance keeps only its last output, which Value exposes and Seed replaces.
 */
namespace Assets.Script.Cripto
{
	using System;

	public class FLStaticLongRandom : IObfuscatorInclude
	{
		// Static Interface
		public static FLStaticLongRandom Instance = new FLStaticLongRandom();

		public long Value
		{
			get
			{
				return value;
			}
		}

		// Instance Interface
		public long Seed
		{
			set
			{
				this.value = value;
			}
		}

		public static long NextValue(long value)
		{
			return Math.Abs( 1103515245L * value + 12345L );
		}

		public long Next( )
		{
			value = NextValue( value );

			return value;
		}

		public long NextRange( long min, long max )
		{
			long seed;
			// Next is non-negative, so the remainder lies in [0, max - min]; for example min 1,
			// max 6 and Next 20 give 20 % 6 = 2, then 3.
			Math.DivRem( Next( ), max - min + 1, out seed );

			return seed + min;
		}

		// Instance Properties
		private long value;

		public FLStaticLongRandom( )
		{
			this.value = DateTime.Now.ToBinary();
		}

		public FLStaticLongRandom( long seed )
		{
			this.value = seed;
		}
	}
}
