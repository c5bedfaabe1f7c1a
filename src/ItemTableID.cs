/// <summary>
/// Wraps an int table ID with value semantics. Equality, both operators and the hash code compare
/// only m_value, so the struct works as a dictionary key, and CompareTo orders by the raw number.
/// Invalid holds -1, Parse uses int.Parse and throws on non-numeric text, and ToString adds a label
/// before the value.
/// </summary>
public struct ItemTableID
{
	#region Constructor
	public ItemTableID(int id)
	{
		m_value = id;
	}
	#endregion

	#region Public Methods
	public static ItemTableID Invalid = new ItemTableID(-1);

	public override int GetHashCode()
	{
		return m_value.GetHashCode();
	}

	public override bool Equals(object obj)
	{
		if (!(obj is ItemTableID))
		{
			return false;
		}
		var id = (ItemTableID) obj;
		return m_value == id.m_value;
	}

	public override string ToString()
	{
        return string.Format("ItemTableID: {0}", m_value);
	}

	public int CompareTo(ItemTableID other)
	{
		return m_value.CompareTo(other.m_value);
	}
	#endregion

	#region Public Properties
	public int RawValue
	{
		get { return m_value; }
	}
	#endregion

	#region Attributes

	public int m_value;

	#endregion

    #region Operator
    public static ItemTableID Parse(string s)
    {
        return new ItemTableID(int.Parse(s));
    }
    public static bool operator ==(ItemTableID lhs, ItemTableID rhs)
    {
        return lhs.m_value == rhs.m_value;
    }

    public static bool operator !=(ItemTableID lhs, ItemTableID rhs)
    {
        return lhs.m_value != rhs.m_value;
    }
    #endregion
}
