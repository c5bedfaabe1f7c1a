/*
 * Wraps a long value in a value type so it can't be mixed with plain numbers, and does all
 * equality, hashing, ordering, printing and arithmetic on that one m_value. The + and - operators
 * return new Gem values.
 */
using System;

namespace ServerLibrary.Packets
{
	public struct Gem
	{
		public long m_value;

		public Gem( long id )
		{
			m_value = id;
		}

		/// <summary>
		/// Invalid holds -1, while a default Gem holds 0, which IsZero detects; so an unset Gem is
		/// not Invalid.
		/// </summary>
		public static Gem Invalid = new Gem( -1 );

		public override int GetHashCode()
		{
			return m_value.GetHashCode();
		}

		public override bool Equals( object obj )
		{
			if ( !( obj is Gem ) )
				return false;

			Gem rhs = (Gem)obj;

			return m_value == rhs.m_value;
		}

		public override string ToString()
		{
			return String.Format( "Gem: {0}", m_value );
		}

		public int CompareTo( Gem other )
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

		/// <summary>
		/// long.Parse throws FormatException on non-numeric text and OverflowException outside the
		/// long range; "42" gives m_value 42.
		/// </summary>
		public static Gem Parse( string s )
		{
			return new Gem( long.Parse( s ) );
		}

		public bool IsZero()
		{
			return m_value == 0;
		}

		/// <summary>
		/// Only ==, !=, &lt; and &gt; are defined, so a &lt;= or &gt;= check must go through
		/// CompareTo or RawValue.
		/// </summary>
		public static bool operator ==( Gem lhs, Gem rhs )
		{
			return lhs.m_value == rhs.m_value;
		}

		public static bool operator <( Gem lhs, Gem rhs )
		{
			return lhs.m_value < rhs.m_value;
		}

		public static bool operator >( Gem lhs, Gem rhs )
		{
			return lhs.m_value > rhs.m_value;
		}

		public static bool operator !=( Gem lhs, Gem rhs )
		{
			return !( lhs.m_value == rhs.m_value );
		}

		public static Gem operator +( Gem lhs, Gem rhs )
		{
			return new Gem( lhs.m_value + rhs.m_value );
		}

		public static Gem operator -( Gem lhs, Gem rhs )
		{
			return new Gem( lhs.m_value - rhs.m_value );
		}
	}
}
