/*
 * Wraps a mission table id in its own struct type. Equals, GetHashCode, CompareTo and the == and
 * != operators use only m_value, and Parse goes through int.Parse, so it throws on non-numeric
 * text.
 */
using System;

public struct MissionTableID
{
	public int m_value;

	public MissionTableID(int id)
	{
		m_value = id;
	}

	/// <summary>
	/// Sentinel holding -1. default(MissionTableID) holds 0 and so differs from it.
	/// </summary>
	public static MissionTableID Invalid = new MissionTableID(-1);

	public override int GetHashCode()
	{
		return m_value.GetHashCode();
	}

	public override bool Equals(object obj)
	{
		if (!(obj is MissionTableID))
			return false;

		var target = (MissionTableID)obj;
		return m_value == target.m_value;
	}

	public override string ToString()
	{
		return string.Format("MissionTableID: {0}", m_value);
	}

	public int CompareTo(MissionTableID other)
	{
		return m_value.CompareTo(other.m_value);
	}

	public int RawValue { get { return m_value; } }

	public static MissionTableID Parse(string s)
	{
		return new MissionTableID(int.Parse(s));
	}

	public static bool operator == (MissionTableID lhs, MissionTableID rhs)
	{
		return lhs.m_value == rhs.m_value;
	}

	public static bool operator != (MissionTableID lhs, MissionTableID rhs)
	{
		return lhs.m_value != rhs.m_value;
	}
}
