using System;

namespace ServerLibrary.Packets
{
	/// <summary>
	/// Hit points of a creature, never read from the wire on its own.
	/// </summary>
	public struct Hp
	{
		public long m_value;

		public Hp( long hp )
		{
			m_value = hp;
		}

		public long RawValue
		{
			get { return m_value; }
		}

		public bool IsZero
		{
			get { return m_value <= 0; }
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
	}
}
