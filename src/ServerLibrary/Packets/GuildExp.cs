using System;

namespace ServerLibrary.Packets
{
	/// <summary>
	/// Experience a guild has gathered toward its next level; on the wire only m_id, a long.
	/// </summary>
	public struct GuildExp
	{
		public long m_id;

		public GuildExp( long id )
		{
			m_id = id;
		}

		public override int GetHashCode()
		{
			return m_id.GetHashCode();
		}

		public override bool Equals( object obj )
		{
			if ( !( obj is GuildExp ) )
				return false;

			return m_id == ((GuildExp)obj).m_id;
		}

		public override string ToString()
		{
			return String.Format( "GuildExp: {0}", m_id );
		}

		public long RawValue
		{
			get { return m_id; }
		}

		public static bool operator ==( GuildExp lhs, GuildExp rhs )
		{
			return lhs.m_id == rhs.m_id;
		}

		public static bool operator !=( GuildExp lhs, GuildExp rhs )
		{
			return lhs.m_id != rhs.m_id;
		}
	}
}
