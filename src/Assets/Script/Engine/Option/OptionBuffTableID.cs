/*
 * Typed wrapper over an int id for option buffs, with value equality and hashing so it can serve
 * as a dictionary key; -1 is the Invalid value.
 */
namespace Assets.Script.Engine.Option
{
	/// <summary>
	/// OptionTable ID. 실제 저장은 int형으로 한다.
	/// </summary>
	public struct OptionBuffTableID
	{
		private readonly int m_value;

		public OptionBuffTableID(int id)
		{
			m_value = id;
		}

		public static OptionBuffTableID Invalid = new OptionBuffTableID(-1);

		public override int GetHashCode()
		{
			return m_value.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			// Any other type, including a boxed int with the same number, is unequal.
			if( false == (obj is OptionBuffTableID) )
			{
				return false;
			}

			OptionBuffTableID other = (OptionBuffTableID)obj;
			return ( m_value == other.m_value );
		}

		public override string ToString()
		{
			return string.Format("{0}", m_value);
		}

		public int CompareTo(OptionBuffTableID other)
		{
			return m_value.CompareTo(other.m_value);
		}

		public int RawValue
		{
			get
			{
				return m_value;
			}
		}

		public static OptionBuffTableID Parse(string s)
		{
			// int.Parse throws on text that is not an integer.
			return new OptionBuffTableID(int.Parse(s));
		}

		public static bool operator == (OptionBuffTableID lhs, OptionBuffTableID rhs)
		{
			return (lhs.m_value == rhs.m_value);
		}

		public static bool operator != (OptionBuffTableID lhs, OptionBuffTableID rhs)
		{
			return !(lhs.m_value == rhs.m_value);
		}
	}
}
