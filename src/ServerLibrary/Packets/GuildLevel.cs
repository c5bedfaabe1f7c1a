using System;

namespace ServerLibrary.Packets
{
	/// <summary>
	/// Level of a guild, the key of GuildLevelTable; on the wire only m_id, an int.
	/// </summary>
	public struct GuildLevel
	{
		public int m_id;

		public GuildLevel( int id )
		{
			m_id = id;
		}

		public override int GetHashCode()
		{
			return m_id.GetHashCode();
		}

		public override bool Equals( object obj )
		{
			if ( !( obj is GuildLevel ) )
				return false;

			return m_id == ((GuildLevel)obj).m_id;
		}

		public override string ToString()
		{
			return String.Format( "GuildLevel: {0}", m_id );
		}

		public int RawValue
		{
			get { return m_id; }
		}

		public static bool operator ==( GuildLevel lhs, GuildLevel rhs )
		{
			return lhs.m_id == rhs.m_id;
		}

		public static bool operator !=( GuildLevel lhs, GuildLevel rhs )
		{
			return lhs.m_id != rhs.m_id;
		}
	}
}
