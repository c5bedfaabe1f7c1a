using System;

namespace ServerLibrary.Packets
{
	/// <summary>
	/// Hit points of a creature, never read from the wire on its own.
	/// </summary>
	public struct Hp
	{
		public int m_value;

		public Hp( int hp )
		{
			m_value = hp;
		}

		public int RawValue
		{
			get { return m_value; }
		}

		public bool IsZero()
		{
			return m_value <= 0;
		}

		/// <summary>
		/// Clamps the value to the given max HP.
		/// </summary>
		public void Check( int maxHp )
		{
			if ( m_value > maxHp )
				m_value = maxHp;
		}

		public override int GetHashCode()
		{
			return m_value.GetHashCode();
		}

		public override bool Equals( object obj )
		{
			if ( !( obj is Hp ) )
				return false;

			return m_value == ((Hp)obj).m_value;
		}

		public override string ToString()
		{
			return String.Format( "Hp: {0}", m_value );
		}

		public static bool operator ==( Hp lhs, Hp rhs )
		{
			return lhs.m_value == rhs.m_value;
		}

		public static bool operator !=( Hp lhs, Hp rhs )
		{
			return lhs.m_value != rhs.m_value;
		}

		public static bool operator <( Hp lhs, Hp rhs )
		{
			return lhs.m_value < rhs.m_value;
		}

		public static bool operator >( Hp lhs, Hp rhs )
		{
			return lhs.m_value > rhs.m_value;
		}
	}
}
