/*
 * Value type wrapping a long experience amount with value equality, ordering, arithmetic and table
 * parsing; Invalid is -1 and Zero is 0.
 */
using System;
namespace ServerLibrary.Packets
{
	public struct Exp
	{
		public static Exp Invalid = new Exp(-1);
		public static Exp Zero = new Exp(0);

		public long m_value;

		public Exp(long id)
		{
			m_value = id;
		}

		public override int GetHashCode()
		{
			return m_value.GetHashCode();
		}

		/// <summary>
		/// Objects that are not Exp, null included, compare unequal, and equal raw values hash
		/// equal because GetHashCode uses the same long.
		/// </summary>
		public override bool Equals(object obj)
		{
			if(!(obj is Exp))
				return false;

			Exp cast = (Exp)obj;
			return m_value == cast.m_value;
		}

		public override string ToString()
		{
			return string.Format("Exp: {0}", m_value);
		}

		public int CompareTo(Exp other)
		{
			return m_value.CompareTo(other.m_value);
		}
		#region プロパティ
		public long RawValue
		{
			get { return m_value; }
		}

		public bool IsZero
		{
			get { return m_value == 0; }
		}
		#endregion

		#region テーブルパース用
		// long型パース
		public static Exp Parse(string s)
		{
			// long.Parse throws on text that is not an integer within the range of long.
			var value = long.Parse(s);
			return new Exp(value);
		}
		#endregion

		#region パーセントで値を返す
		/// <summary>
		/// Multiplies before dividing, and integer division truncates: 250 at 30 gives 7500 / 100 =
		/// 75, while 5 at 30 gives 150 / 100 = 1.
		/// </summary>
		public Exp Percent(int percent)
		{
			return new Exp((RawValue * percent) / 100);
		}
		#endregion

		#region 演算子

		public static bool operator ==(Exp lhs, Exp rhs)
		{
			return lhs.m_value == rhs.m_value;
		}

		public static bool operator !=(Exp lhs, Exp rhs)
		{
			return lhs.m_value != rhs.m_value;
		}

		public static bool operator <(Exp lhs, Exp rhs)
		{
			return lhs.m_value < rhs.m_value;
		}

		public static bool operator >(Exp lhs, Exp rhs)
		{
			return lhs.m_value > rhs.m_value;
		}

		public static Exp operator +(Exp lhs, Exp rhs)
		{
			return new Exp(lhs.m_value + rhs.m_value);
		}

		public static Exp operator +(Exp lhs, int value)
		{
			return new Exp(lhs.m_value + value);
		}

		public static Exp operator -(Exp lhs, Exp rhs)
		{
			return new Exp(lhs.m_value - rhs.m_value);
		}

		/// <summary>
		/// This is float division, so dividing by Zero gives Infinity, or NaN for Zero / Zero,
		/// without throwing.
		/// </summary>
		public static float operator /(Exp lhs, Exp rhs)
		{
			return (float)lhs.m_value / (float)rhs.m_value;
		}

		public static Exp operator *(Exp lhs, int value)
		{
			return new Exp(lhs.m_value * value);
		}

		#endregion
	}
}
