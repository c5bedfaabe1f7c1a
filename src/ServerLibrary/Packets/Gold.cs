/*
 * Wraps a long amount in a value type. Equality, hashing, ordering and arithmetic all act on
 * m_value, as in Gem, and it adds Zero and a percentage helper.
 */
using System;

namespace ServerLibrary.Packets
{
	public struct Gold
	{
		public long m_value;

		public Gold( long id )
		{
			m_value = id;
		}

		/// <summary>
		/// Invalid is -1 and Zero is 0; a default Gold also equals Zero, not Invalid.
		/// </summary>
		public static Gold Invalid = new Gold( -1 );
		public static Gold Zero = new Gold( 0 );

		public override int GetHashCode()
		{
			return m_value.GetHashCode();
		}

		public override bool Equals( object obj )
		{
			if ( !( obj is Gold ) )
				return false;

			Gold rhs = (Gold)obj;

			return m_value == rhs.m_value;
		}

		public override string ToString()
		{
			return String.Format( "Gold: {0}", m_value );
		}

		public int CompareTo( Gold other )
		{
			return m_value.CompareTo( other.m_value );
		}

		public long RawValue
		{
			get
			{
				return m_value;
			}
		}

		public static Gold Parse( string s )
		{
			return new Gold( long.Parse( s ) );
		}

		/// <summary>
		/// Multiplies before dividing, so truncation happens once at the end: 250 at 15 percent
		/// gives 3750 / 100 = 37, and -250 gives -37, since integer division truncates toward zero.
		/// </summary>
		public Gold Percent(int percent)
		{
			return new Gold(RawValue * percent / 100);
		}

		public static bool operator ==( Gold lhs, Gold rhs )
		{
			return lhs.m_value == rhs.m_value;
		}

		public static bool operator <( Gold lhs, Gold rhs )
		{
			return lhs.m_value < rhs.m_value;
		}

		public static bool operator >( Gold lhs, Gold rhs )
		{
			return lhs.m_value > rhs.m_value;
		}

		public static bool operator !=( Gold lhs, Gold rhs )
		{
			return !( lhs.m_value == rhs.m_value );
		}

		public static Gold operator +( Gold lhs, Gold rhs )
		{
			return new Gold( lhs.m_value + rhs.m_value );
		}

		public static Gold operator -( Gold lhs, Gold rhs )
		{
			return new Gold( lhs.m_value - rhs.m_value );
		}
	}
}
