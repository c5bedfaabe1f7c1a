/*
 * Wraps an int as a quest identifier value type. Equality, hashing, ordering, parsing and printing
 * all work on the wrapped number, and Invalid holds -1.
 */
using System;


namespace ServerLibrary.Packets
{
	public struct QuestID
	{
		readonly int m_value;

		public QuestID(int id)
		{
			this.m_value = id;
		}

		public static QuestID Invalid = new QuestID(-1);

		public override int GetHashCode()
		{
			return this.m_value.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			// A boxed value of any other type is never equal, even an int holding the same number.
			if (!(obj is QuestID))
				return false;

			QuestID casted = (QuestID)obj;
			return this.m_value == casted.m_value;
		}

		public override string ToString()
		{
			return string.Format("{0}", this.m_value);
		}

		public int CompareTo(QuestID other)
		{
			return this.m_value.CompareTo(other.m_value);
		}

		public int RawValue
		{
			get { return this.m_value; }
		}

		public static QuestID Parse(string s)
		{
			// int.Parse throws on text that is not a whole number, and "-1" gives a value equal to
			// Invalid.
			return new QuestID(int.Parse(s));
		}

		public static bool operator ==(QuestID lhs, QuestID rhs)
		{
			return lhs.m_value == rhs.m_value;
		}

		public static bool operator !=(QuestID lhs, QuestID rhs)
		{
			return lhs.m_value != rhs.m_value;
		}
	}
}
