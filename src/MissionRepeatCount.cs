/*
 * Wraps a single int in its own struct type, separate from plain int and MissionTableID. Equals,
 * GetHashCode, CompareTo and the == and != operators all compare only m_value, so two instances
 * match exactly when their ints do. Parse relies on int.Parse and throws on text that isn't a
 * whole number.
 */
using System;

public struct MissionRepeatCount
{
	public int m_value;

	public MissionRepeatCount(int id)
	{
		m_value = id;
	}

	/// <summary>
	/// Sentinel holding -1. A default-constructed value holds 0, so it does not equal this.
	/// </summary>
	public static MissionRepeatCount Invalid = new MissionRepeatCount(-1);

	public override int GetHashCode()
	{
		return m_value.GetHashCode();
	}

	public override bool Equals(object obj)
	{
		if (!(obj is MissionRepeatCount))
			return false;

		var target = (MissionRepeatCount)obj;
		return m_value == target.m_value;
	}

	public override string ToString()
	{
		return string.Format("MissionRepeatCount: {0}", m_value);
	}

	public int CompareTo(MissionRepeatCount other)
	{
		return m_value.CompareTo(other.m_value);
	}

	public int RawValue { get { return m_value; } }

	public static MissionRepeatCount Parse(string s)
	{
		return new MissionRepeatCount(int.Parse(s));
	}

	public static bool operator == (MissionRepeatCount lhs, MissionRepeatCount rhs)
	{
		return lhs.m_value == rhs.m_value;
	}

	public static bool operator != (MissionRepeatCount lhs, MissionRepeatCount rhs)
	{
		return lhs.m_value != rhs.m_value;
	}
}
