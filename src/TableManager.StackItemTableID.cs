/// <summary>
/// Wraps an integer item ID so it can key StackItemTable's dictionary. Equality, hashing and
/// comparison all use only m_value, and Invalid holds -1.
/// </summary>
public struct StackItemTableID
{
    #region Member
    public int m_value;

    public static StackItemTableID Invalid = new StackItemTableID(-1);
    #endregion
    
    public StackItemTableID(int id)
    {
        m_value = id;
    }

    public override int GetHashCode()
    {
        return m_value.GetHashCode();
    }

    /// <summary>
    /// Returns false for any other type, including a plain int with the same value.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (!(obj is StackItemTableID))
            return false;
        StackItemTableID tableID = (StackItemTableID) obj;
        return this.m_value == tableID.m_value;
    }

    public override string ToString()
    {
        // Produces text such as "StackItemTableID: 42".
        return string.Format("{0}: {1}", typeof(StackItemTableID).Name, m_value);
    }

    public int CompareTo(StackItemTableID other)
    {
        return m_value.CompareTo(other.m_value);
    }

    public int RawValue
    {
        get { return m_value; }
    }

    public static StackItemTableID Parse(string s)
    {
        // int.Parse throws on text that is not a valid integer.
        return new StackItemTableID(int.Parse(s));
    }

    public static bool operator ==(StackItemTableID lhs, StackItemTableID rhs)
    {
        return lhs.m_value == rhs.m_value;
    }

    public static bool operator !=(StackItemTableID lhs, StackItemTableID rhs)
    {
        return lhs.m_value != rhs.m_value;
    }
}
