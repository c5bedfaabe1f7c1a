/*
 * Wraps an int table id so that ids compare by value; Invalid holds -1 and marks no effect.
 */
namespace Assets.Script.Engine.Effect
{
	/// <summary>
	/// Id of a row of the effect table; -1 (Invalid) stands for no effect.
	/// </summary>
	public struct EffectTableID
	{
		public EffectTableID(int id)
		{
			m_value = id;
		}

		public static EffectTableID Invalid = new EffectTableID(-1);

		public int m_value;

		public int RawValue
		{
			get { return m_value; }
		}

		/// <summary>
		/// Hashes the same int that Equals and == compare, so equal ids share a hash.
		/// </summary>
		public override int GetHashCode()
		{
			return m_value.GetHashCode();
		}

		/// <summary>
		/// Only another boxed EffectTableID can be equal: a plain int 5 is not equal to
		/// EffectTableID(5), but two EffectTableID(5) values are.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is EffectTableID))
			{
				return false;
			}
			return m_value == ((EffectTableID)obj).m_value;
		}

		public override string ToString()
		{
			return string.Format("EffectTableID: {0}", m_value);
		}

		public static bool operator ==(EffectTableID lhs, EffectTableID rhs)
		{
			return lhs.m_value == rhs.m_value;
		}

		public static bool operator !=(EffectTableID lhs, EffectTableID rhs)
		{
			return lhs.m_value != rhs.m_value;
		}
	}
}
