/// <summary>
/// Hands out identifiers from a static counter shared by every instance, so each new Handle takes
/// the next value. Equality compares values, not references. Invalid uses uint.MaxValue, which the
/// counter never reaches.
/// </summary>
public class Handle
{
	// Private member variables
	private   readonly uint          m_uniqueValue;
	private   static   uint          m_uniqueValueIndexer = 0;						// 控制返回的唯一性
	private   const    uint          LastValidValue = uint.MaxValue - 1;			// 有效的数

	// Invalid Handle
	public readonly static Handle Invalid = new Handle(uint.MaxValue);

	// Constructor
	public Handle()
	{
		m_uniqueValue = m_uniqueValueIndexer;

		// Wraps before uint.MaxValue: after handing out 4294967294 the next value is 0. Values
		// therefore repeat after 4294967295 handles.
		if (m_uniqueValueIndexer == LastValidValue)
		{
			m_uniqueValueIndexer = 0;
		}
		else
		{
			++m_uniqueValueIndexer;
		}
	}
	
	private Handle(uint value)
	{
		m_uniqueValue = value;
	}
	
	public override bool Equals(object obj)
	{
		if (!(obj is Handle))
		{
			return false;
		}

		Handle rhs = obj as Handle;
		return m_uniqueValue == rhs.m_uniqueValue;
	}

	public override int GetHashCode()
	{
		return m_uniqueValue.GetHashCode();
	}

    public static bool operator ==(Handle lhs, Handle rhs)
	{
		// Two nulls are equal; a null left side against a non-null one is not. Equals also returns
		// false for a null right side, because null is not a Handle.
		if (object.ReferenceEquals(lhs, null) && object.ReferenceEquals(rhs, null))
		{
			return true;
		}
		else if (object.ReferenceEquals(lhs, null))
		{
			return false;
		}
		return lhs.Equals(rhs);
	}

    public static bool operator !=(Handle lhs, Handle rhs)
	{
		return !(lhs == rhs);
	}
}
