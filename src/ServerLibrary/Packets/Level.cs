/*
 * Level wraps an int level with value equality, ordering operators, parsing and in-place
 * increment. Invalid is -1 and Zero is 0. Levels above the Max_Class_Level value read from
 * FormulaTable count as guardian levels. For those, DisplayValue and GuardianValue both report the
 * excess over that maximum. Ordinary levels display as themselves and have a guardian value of 0.
 */
using System;
using Assets.Script.Engine.Option;

namespace ServerLibrary.Packets
{
	public struct Level
	{
		public int m_value;
		
		public Level(int id)
		{
			m_value = id;
		}
		
		// builtin Properties
		public static Level Invalid = new Level(-1);
		public static Level Zero = new Level(0);

		// builtin EquealityChecker functions.
		public override int GetHashCode()
		{
			return m_value.GetHashCode();
		}
		
		public override bool Equals(System.Object obj)
		{
			if(!(obj is Level))
			{
				return false;
			}
			
			Level info = (Level)obj;
			return this.m_value.Equals(info.m_value);
		}
		
		public override string ToString ()
		{
			return this.m_value.ToString();
		}

		/// <summary>
		/// Mutates this struct, so calling it on a copy leaves the original unchanged.
		/// LevelTable.WinExp calls it on its own local variable for that reason.
		/// </summary>
		public void LevelUp()
		{
			++m_value;
		}

		public int CompareTo(Level other)
		{
			return m_value.CompareTo(other.m_value);
		}

		public int RawValue { get { return m_value; } }

		public static Level Parse(string s)
		{
			return new Level(int.Parse(s));
		}

		// Functions For Monster
		public bool IsGuardianLevel()
		{
			// Reads the formula table on every call; the comparison is strict, so a level equal to
			// the maximum is not a guardian level.
			return RawValue > FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value;
		}

		// DisplayValue성 레벨 숫자 표시을 위해 사용하는 함수 ( 몬스터 가인 챔프는 DisplayValue를 사용하지 않음 )
		public int DisplayValue
		{
			// For example, with a maximum of 50, level 53 displays as 3 and level 50 displays as
			// 50.
			get
			{
				if (IsGuardianLevel())
					return m_value - FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value;
				return m_value;
			}
		}

		public int GuardianValue
		{
			get
			{
				// With a maximum of 50, level 53 gives 3 and any level up to 50 gives 0.
				if (IsGuardianLevel())
					return m_value - FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value;
				return 0;
			}
		}
		
		// builtin operator overrides
		public static bool operator ==(Level lhs, Level rhs)
		{
			return lhs.m_value.Equals(rhs.m_value);
		}

		public static bool operator !=(Level lhs, Level rhs)
		{
			return !lhs.m_value.Equals(rhs.m_value);
		}

		public static bool operator <(Level lhs, Level rhs)
		{
			return lhs.m_value < rhs.m_value;
		}

		public static bool operator >(Level lhs, Level rhs)
		{
			return lhs.m_value > rhs.m_value;
		}

		public static bool operator <=(Level lhs, Level rhs)
		{
			return lhs.m_value <= rhs.m_value;
		}

		public static bool operator >=(Level lhs, Level rhs)
		{
			return lhs.m_value >= rhs.m_value;
		}
	}
} // namespace ServerLibrary.Packets
