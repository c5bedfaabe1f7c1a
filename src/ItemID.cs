/*
 * Wraps a long item number in a value type whose equality, hashing, ordering and text all come
 * from that one long.
 */
using System;

/// <summary>
/// Server-side number of one owned item; on the wire only m_value, a long.
/// </summary>
public struct ItemID
{
	public long m_value;

	public ItemID( long id )
	{
		m_value = id;
	}

	public static ItemID Invalid = new ItemID( -1 );

	public override int GetHashCode()
	{
		return m_value.GetHashCode();
	}

	public override bool Equals( object obj )
	{
		// Only a boxed ItemID passes this test. A boxed long with the same value is not equal.
		if ( !( obj is ItemID ) )
			return false;

		return m_value == ((ItemID)obj).m_value;
	}

	public override string ToString()
	{
		return String.Format( "ItemID: {0}", m_value );
	}

	public int CompareTo( ItemID other )
	{
		// Orders by the raw number, so Invalid (-1) sorts before any non-negative ID.
		return m_value.CompareTo( other.m_value );
	}

	public long RawValue
	{
		get { return m_value; }
	}

	public static bool operator ==( ItemID lhs, ItemID rhs )
	{
		return lhs.m_value == rhs.m_value;
	}

	public static bool operator !=( ItemID lhs, ItemID rhs )
	{
		return lhs.m_value != rhs.m_value;
	}
}
