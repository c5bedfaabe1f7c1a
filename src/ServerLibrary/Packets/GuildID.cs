/*
 * Wraps the guild number so that equality, hashing, ordering and both operators compare m_id
 * alone; GuildID(5) equals GuildID(5), and CompareTo from 3 to 7 is negative.
 */
using System;

namespace ServerLibrary.Packets
{
	/// <summary>
	/// Number of a guild; on the wire only m_id, a long. Invalid (-1) means no guild.
	/// </summary>
	public struct GuildID
	{
		public long m_id;

		public GuildID( long id )
		{
			m_id = id;
		}

		/// <summary>
		/// A default GuildID has m_id 0, not -1, so it does not equal Invalid.
		/// </summary>
		public static GuildID Invalid = new GuildID( -1 );

		public override int GetHashCode()
		{
			return m_id.GetHashCode();
		}

		public override bool Equals( object obj )
		{
			// A null or a boxed value of any other type, even a long holding the same number,
			// gives false.
			if ( !( obj is GuildID ) )
				return false;

			return m_id == ((GuildID)obj).m_id;
		}

		public override string ToString()
		{
			return String.Format( "GuildID: {0}", m_id );
		}

		public int CompareTo( GuildID other )
		{
			return m_id.CompareTo( other.m_id );
		}

		public long RawValue
		{
			get { return m_id; }
		}

		public static bool operator ==( GuildID lhs, GuildID rhs )
		{
			return lhs.m_id == rhs.m_id;
		}

		public static bool operator !=( GuildID lhs, GuildID rhs )
		{
			return lhs.m_id != rhs.m_id;
		}
	}
}
