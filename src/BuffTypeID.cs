/// <summary>
/// Value type that wraps an int buff id and serves as the key for the buff dictionaries. Equality,
/// hashing, comparison and the == and != operators all use m_value alone, so two instances with the
/// same number are the same key. Invalid holds -1. Parse uses int.Parse, so text that is not a
/// number throws.
/// </summary>
public struct BuffTypeID
{
    public static BuffTypeID Invalid = new BuffTypeID(-1);

    public int m_value;

    public BuffTypeID(int id)
    {
        m_value = id;
    }

    public override int GetHashCode()
    {
        return m_value.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        if((obj is BuffTypeID) == false)
            return false;

        var other = (BuffTypeID)obj;
        return m_value == other.m_value;
    }

    public override string ToString()
    {
        return string.Format("BuffTypeID: {0}", m_value);
    }

    public int CompareTo(BuffTypeID other)
    {
        return m_value.CompareTo(other.m_value);
    }

    public int RawValue { get { return m_value; } }

    public static BuffTypeID Parse(string s)
    {
        return new BuffTypeID(int.Parse(s));
    }

    public static bool operator == (BuffTypeID lhs, BuffTypeID rhs)
    {
        return lhs.m_value == rhs.m_value;
    }

    public static bool operator !=(BuffTypeID lhs, BuffTypeID rhs)
    {
        return !(lhs.m_value == rhs.m_value);
    }
}
