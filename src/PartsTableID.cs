/*
 * Struct wrapping an int part id. Equality, hashing, ordering and both operators all compare the
 * wrapped value, which PartsTable's dictionary lookups rely on. Invalid wraps -1.
 */
using System;

public struct PartsTableID
{
    private readonly int m_value;

    public PartsTableID(int id)
    {
        m_value = id;
    }

    public static PartsTableID Invalid = new PartsTableID(-1);

    public override int GetHashCode()
    {
        return m_value.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        if (!(obj is PartsTableID)) return false;
        PartsTableID temp = (PartsTableID)obj;
        return m_value == temp.m_value;
    }

    public override string ToString()
    {
        return string.Format("Parts Table ID: {0}", m_value);
    }


    public int CompareTo(PartsTableID other)
    {
        return m_value.CompareTo(other.m_value);
    }

    public int RawValue
    {
        get { return m_value; }
    }

    public static PartsTableID Parse(string s)
    {
        // int.Parse throws FormatException on non-numeric text and OverflowException for values
        // outside the int range.
        return new PartsTableID(int.Parse(s));
    }

    public static bool operator ==(PartsTableID lhs, PartsTableID rhs)
    {
        return lhs.m_value == rhs.m_value;
    }

    public static bool operator !=(PartsTableID lhs, PartsTableID rhs)
    {
        return lhs.m_value != rhs.m_value;
    }
}
