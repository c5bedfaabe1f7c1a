/*
 * Value-type id wrapping one int. Equality, hashing and the == and != operators all compare only
 * m_value, and Invalid holds -1.
 */
using System;

/// <summary>
/// Id of a row of the item dynamic value table, as items carry it in their dynamic options.
/// </summary>
public struct ItemDynamicOptionID
{
	#region Constructor
	public ItemDynamicOptionID(int id)
	{
		m_value = id;
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// -1 marks no row. A default ItemDynamicOptionID holds 0, not -1, so compare against Invalid
	/// explicitly.
	/// </summary>
	public static ItemDynamicOptionID Invalid = new ItemDynamicOptionID(-1);

	public override int GetHashCode()
	{
		return m_value.GetHashCode();
	}

	public override bool Equals(object obj)
	{
		// Any object that is not this struct, null included, compares unequal.
		if (!(obj is ItemDynamicOptionID))
		{
			return false;
		}
		return m_value == ((ItemDynamicOptionID)obj).m_value;
	}

	public override string ToString()
	{
		return string.Format("ItemDynamicOptionID: {0}", m_value);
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
	public static bool operator ==(ItemDynamicOptionID lhs, ItemDynamicOptionID rhs)
	{
		return lhs.m_value == rhs.m_value;
	}

	public static bool operator !=(ItemDynamicOptionID lhs, ItemDynamicOptionID rhs)
	{
		return lhs.m_value != rhs.m_value;
	}
	#endregion
}
