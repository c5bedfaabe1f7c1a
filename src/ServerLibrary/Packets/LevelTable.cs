/*
 * Loads a CSV of per-level stats into a static two-level map, keyed first by level table ID and
 * then by raw level, and answers queries against it. Load walks the rows, carrying the last
 * non-empty ID forward, and builds a PlayerStat for IDs below 6 or a MonsterStat otherwise. Add
 * rejects duplicate levels. WinExp, TryGetStat, ExpToRealNumber and DiffExp only read the map, so
 * Load or LoadForServer must run first. Clear must run before reloading the same data.
 */
using System.Collections.Generic;
using System.IO;
using System;
using System.Reflection;
using Assets.Script.Engine.Option;
using UnityEngine;

namespace ServerLibrary.Packets
{
	public static class LevelTable
	 {
		/// <summary>
		/// Resolved in LoadForServer relative to the executing assembly's directory, not the
		/// working directory.
		/// </summary>
		private const string ServerFilePath = @"../../data/LevelTable.csv";
		
		// column id of LevelTable
		private const string _ID                       = "ID";
		private const string _Level                    = "Level";
		private const string _NextLevelExp             = "NextLevelExp";
		private const string _MaxHP                    = "MaxHP";
		private const string _Offence                  = "Offence";
		private const string _Defence                  = "Defence";
		private const string _RewardExp                = "RewardExp";
		private const string _RestExpPerMinute         = "RestExpPerMinute";
		private const string _RestExpGoldPerMinute     = "RestExpGoldPerMinute";
		private const string _RestExpGemPerMinute      = "RestExpGemPerMinute";
		private const string _MaxStoryTicket           = "Max_StoryTicket";
		private const string _OptionType               = "OptionType";
		private const string _OptionValue              = "OptionValue";

		/// <summary>
		/// Common view of one level's stats. Members that do not apply to a kind return 0,
		/// Exp.Invalid or an empty array rather than throwing.
		/// </summary>
		public interface Stat
		{
			// an Exp required for going to nextLevel.
			Exp NextLevelExp { get; }

			// monster only
			int MaxHP { get; }
			int Offence { get; }
			int Defence { get; }
			int RewardExp { get; }

			// player only
			double RestExp { get; }
			double RestGold { get; }
			double RestCash { get; }
			int MaxStoryTicket { get; }
			OptionValue[] OptionValues { get; }

			bool IsLastLevel { get; }
		}

		/// <summary>
		/// Returned by TryGetStat on failure. NextLevelExp is Invalid and IsLastLevel is true, so
		/// callers that check either see no further level.
		/// </summary>
		public struct NullStat : Stat
		{
			public Exp NextLevelExp { get { return Exp.Invalid; } }

			// monster only
			public int MaxHP { get { return 0; } }
			public int Offence { get { return 0; } }
			public int Defence { get { return 0; } }
			public int RewardExp { get { return 0; } }

			// player only
			public double RestExp { get { return 0; } }
			public double RestGold { get { return 0; } }
			public double RestCash { get { return 0; } }
			public int MaxStoryTicket { get { return 0; } }
			public OptionValue[] OptionValues { get { return new OptionValue[0]; } }

			public bool IsLastLevel { get { return true; } }
		}

		public struct MonsterStat : Stat
		{
			readonly int m_maxHP;
			readonly int m_offence;
			readonly int m_defence;
			readonly int m_rewardExp;
			
			public MonsterStat(int maxHp, int offence, int defence, int rewardExp)
			{
				m_maxHP = maxHp;
				m_offence = offence;
				m_defence = defence;
				m_rewardExp = rewardExp;
			}

			public Exp NextLevelExp { get { return Exp.Invalid; } }

			// monster only
			public int MaxHP { get { return m_maxHP; } }
			public int Offence { get { return m_offence; } }
			public int Defence { get { return m_defence; } }
			public int RewardExp { get { return m_rewardExp; } }

			// player only
			public double RestExp { get { return 0.0d; } }
			public double RestGold { get { return 0.0d; } }
			public double RestCash { get { return 0.0d; } }
			public int MaxStoryTicket { get { return 0; } }
			public OptionValue[] OptionValues { get { return new OptionValue[0]; } }

			/// <summary>
			/// Reports false even though NextLevelExp is Invalid, so callers must test NextLevelExp
			/// itself, as ExpToRealNumber and WinExp do.
			/// </summary>
			public bool IsLastLevel { get { return false; } }
		}

		public struct PlayerStat : Stat
		{
			readonly Exp m_nextLevelExp;
			readonly int m_maxHP;
			readonly int m_offence;
			readonly int m_defence;
			public readonly double m_restExp;
			public readonly double m_restGold;
			public readonly double m_restCash;
			public readonly int m_maxStoryTicket;
			/// <summary>
			/// OptionValues returns this array itself, so a caller that writes into it changes the
			/// stored table entry.
			/// </summary>
			public readonly OptionValue[] m_optionValues;

			public PlayerStat(Exp nextLevelExp, int maxHp, int offence, int defence, double restExp, double restGold, double restGem, int maxStoryTicket, OptionValue[] optionValues)
			{
				m_nextLevelExp = nextLevelExp;
				m_maxHP = maxHp;
				m_offence = offence;
				m_defence = defence;
				m_restExp = restExp;
				m_restGold = restGold;
				m_restCash = restGem;
				m_maxStoryTicket = maxStoryTicket;
				m_optionValues = optionValues;
			}

			public Exp NextLevelExp { get { return m_nextLevelExp; } }

			// monster only
			public int MaxHP { get { return m_maxHP; } }
			public int Offence { get { return m_offence; } }
			public int Defence { get { return m_defence; } }
			public int RewardExp { get { return 0; } }

			// player only
			public double RestExp { get { return this.m_restExp; } }
			public double RestGold { get { return this.m_restGold; } }
			public double RestCash { get { return this.m_restCash; } }
			public int MaxStoryTicket { get { return m_maxStoryTicket; } }
			public OptionValue[] OptionValues { get { return m_optionValues; } }

			/// <summary>
			/// A non-positive threshold marks the cap; for example, NextLevelExp 0 on the top row
			/// makes this true.
			/// </summary>
			public bool IsLastLevel { get { return NextLevelExp.RawValue <= 0; } }
		}

		/// <summary>
		/// The outer key is the CSV ID column, which ExpToRealNumber and DiffExp index with a
		/// ClassID's m_id. The inner key is Level.RawValue.
		/// </summary>
		private static readonly Dictionary<int, Dictionary<int, Stat>> m_table = new Dictionary<int, Dictionary<int, Stat>>();

		/// <summary>
		/// Option columns are numbered 1 to 5 by string concatenation (for example, OptionType1 and
		/// OptionValue1), matching the names LoadOptionValue builds.
		/// </summary>
		public static string[] ColumnNames
		{
			get
			{
				return new[]
				{
					_ID, _Level, _NextLevelExp, _MaxHP, _Offence, _Defence,  _RewardExp, _RestExpPerMinute, _RestExpGoldPerMinute, _RestExpGemPerMinute, _MaxStoryTicket, 
					_OptionType + 1, _OptionValue + 1, _OptionType + 2, _OptionValue + 2, _OptionType + 3, _OptionValue + 3, _OptionType + 4, _OptionValue + 4, _OptionType + 5, _OptionValue + 5
				};
			}
		}

		public static void Load(Stream stream)
		{
			CSVData csvData = CSVLoader.Load(stream, ',');

			// Persists across rows: a row with a blank ID inherits the previous row's ID, so only
			// a table's first row needs the ID. Rows before any ID go to table 0.
			int levelTableID = 0;

			foreach (CSVRow row in csvData)
			{
				var id = row.SafeGetString(_ID, string.Empty).Trim();

				if (string.IsNullOrEmpty(id) == false)
				{
					// int.Parse throws on a non-numeric ID, which aborts the load.
					levelTableID = int.Parse(id);
				}

				var level = new Level(row.GetInt(_Level));
				Stat stat;

				// 플레이어
				if (levelTableID < 6)
				{
					Exp nextLevelExp = new Exp(row.GetLong(_NextLevelExp));
					int maxHp = row.GetInt(_MaxHP);
					int offence = row.GetInt(_Offence);
					int defence = row.GetInt(_Defence);
					double restExp = row.GetDouble(_RestExpPerMinute);
					double restGold = row.GetDouble(_RestExpGoldPerMinute);
					double restGem = row.GetDouble(_RestExpGemPerMinute);
					int maxStoryTicket = row.GetInt(_MaxStoryTicket);
					List<OptionValue> optionValues = LoadOptionValues(row);
					stat = new PlayerStat(nextLevelExp, maxHp, offence, defence, restExp, restGold, restGem, maxStoryTicket, optionValues.ToArray());
				}
				// 몬스터
				else
				{
					int maxHp = row.GetInt(_MaxHP);
					int offence = row.GetInt(_Offence);
					int defence = row.GetInt(_Defence);
					// RewardExp is the only monster column read with a fallback, which is 10.
					int rewardExp = row.SafeGetInt(_RewardExp, 10);
					stat = new MonsterStat(maxHp, offence, defence, rewardExp);
				}

				// Throws on a repeated (ID, level) pair, which leaves earlier rows already added.
				Add(levelTableID, level, stat);
			}
		}

		/// <summary>
		/// Reads option slots 1 to 5 and drops any whose type is None, keeping slot order. For
		/// example, filled slots 1 and 4 give a two-element list.
		/// </summary>
		private static List<OptionValue> LoadOptionValues(CSVRow row)
		{
			List<OptionValue> optionValues = new List<OptionValue>();
			for (var i = 0; i < 5; ++i)
			{
				OptionValue value = LoadOptionValue(row, i + 1);
				if (value.Type == OptionType.None)
					continue;
				optionValues.Add(value);
			}
			return optionValues;
		}

		private static OptionValue LoadOptionValue(CSVRow row, int index)
		{
			// Passes None and 0 as the fallback values to the Safe getters.
			return new OptionValue(
				row.SafeGetEnum(_OptionType + index, OptionType.None),
				row.SafeGetDouble(_OptionValue + index, 0));
		}

		public static void LoadForServer()
		{
			string dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			string serverFilePath = Path.Combine(dir, ServerFilePath);
			// The stream is disposed after Load returns, even if Load throws.
			using (FileStream stream = File.OpenRead(serverFilePath))
			{
				LevelTable.Load(stream);
			}
		}

		/// <summary>
		/// Needed before loading the same data again, because Add throws on any level already
		/// present.
		/// </summary>
		public static void Clear()
		{
			m_table.Clear();
		}

		/// <summary>
		/// Creates the inner dictionary the first time an ID is seen.
		/// </summary>
		private static void Add(int levelTableID, Level level, Stat stat)
		{
			Dictionary<int, Stat> stats;
			if (m_table.TryGetValue(levelTableID, out stats) == false)
			{
				stats = new Dictionary<int, Stat>();
				m_table.Add(levelTableID, stats);
			}
			
			if (stats.ContainsKey(level.RawValue))
			{
				throw new Exception(string.Format("LevelTableID [{0}] Level {1} Exists in LevelTable", levelTableID, level));
			}

			stats.Add(level.RawValue, stat);
		}

		/// <summary>
		/// Applies as many level-ups as the experience covers, recursing once per level, and
		/// returns true if at least one level was gained. For example, take level 3 with 250 exp,
		/// where level 3 needs 100 and level 4 needs 200. 250 ≥ 100 gives level 4 with 150 left.
		/// 150 &lt; 200 stops, so the result is level 4, 150 left, true.
		/// </summary>
		public static bool WinExp(int levelTableID, Level currentLevel, Exp currentExp, out Level level, out Exp remainExp)
		{
			// Outputs start as the inputs, so a false result leaves the level and experience
			// unchanged.
			remainExp = currentExp;
			level = currentLevel;
			Dictionary<int, Stat> stats;
			if (m_table.TryGetValue(levelTableID, out stats) == false)
				return false;

			// Stops at the highest loaded level even if experience remains; the surplus stays in
			// remainExp.
			if (HasNextLevel(currentLevel, stats) == false)
				return false;

			var nextLevelExp = stats[currentLevel.RawValue].NextLevelExp;
			if (nextLevelExp == Exp.Invalid)
				return false;

			if (currentExp < nextLevelExp)
				return false;

			remainExp = remainExp - nextLevelExp;
			level.LevelUp();

			// The recursive result is ignored. Its out values overwrite level and remainExp, which
			// equal the values passed in when it gains nothing.
			WinExp(levelTableID, level, remainExp, out level, out remainExp);

			return true;
		}

		private static bool HasNextLevel(Level currentLevel, Dictionary<int, Stat> stats)
		{
			return stats.ContainsKey(currentLevel.RawValue + 1);
		}

		public static bool TryGetStat(int levelTableID, Level level, out Stat stat)
		{
			// On failure stat is a NullStat rather than null, so callers can read it without a
			// null check.
			stat = new NullStat();

			Dictionary<int, Stat> stats;
			if (m_table.TryGetValue(levelTableID, out stats) == false)
				return false;
			
			var rawValue = level.RawValue;
			if (stats.ContainsKey(rawValue) == false)
				return false;

			stat = stats[rawValue];
			return true;
		}

		/// <summary>
		/// Returns the level plus the fraction of the way to the next level. For example, level 7
		/// with 30 of a 120 threshold gives 7.25. Invalid inputs or an unknown class give 0.
		/// </summary>
		public static float ExpToRealNumber(ClassID classId, Level level, Exp exp)
		{
			if (classId == ClassID.Invalid || level == Level.Invalid || exp == Exp.Invalid)
				return 0.0f;

			// classId.m_id is used as the level table ID.
			if (m_table.ContainsKey(classId.m_id) == false)
				return 0.0f;

			var levelRelatedDataTable = m_table[classId.m_id];
			
			var realNumber = (float)level.m_value;
			// A missing level, an Invalid threshold or a last level yields the bare level. The
			// IsLastLevel check also keeps the division away from a zero or negative threshold.
			if (levelRelatedDataTable.ContainsKey(level.m_value) && levelRelatedDataTable[level.m_value].NextLevelExp != Exp.Invalid && levelRelatedDataTable[level.m_value].IsLastLevel == false)
				realNumber+= ((float)exp.m_value / levelRelatedDataTable[level.m_value].NextLevelExp.m_value); 
			
			return realNumber;
		}

		/// <summary>
		/// Returns the experience separating (levelA, expA) from (levelB, expB), positive when A is
		/// ahead. The same level just subtracts the experience, and a lower A swaps the arguments
		/// and negates the result. Otherwise it sums the thresholds of levels strictly between,
		/// adds what B still needed to finish its level, and adds A's experience. For example, B at
		/// level 3 with 40 of 100, A at level 5 with 10, and level 4 needing 150: 150 + 60 + 10 =
		/// 220.
		/// </summary>
		public static long DiffExp(ClassID classId, Level levelA, Exp expA, Level levelB, Exp expB)
		{
			if (classId == ClassID.Invalid || levelA == Level.Invalid || expA == Exp.Invalid || levelB == Level.Invalid || expB == Exp.Invalid)
				return 0L;

			if (m_table.ContainsKey(classId.m_id) == false)
				return 0L;

			var levelRelatedDataTable = m_table[classId.m_id];
			
			// Both levels must be present in the table, or the result is 0.
			if (levelRelatedDataTable.ContainsKey(levelA.m_value) == false || levelRelatedDataTable.ContainsKey(levelB.m_value) == false)
				return 0L;

			int levelDifference = levelA.m_value - levelB.m_value;
			if (levelDifference == 0)
				return (expA.m_value - expB.m_value);
			if (levelDifference < 0)
				return -DiffExp(classId, levelB, expB, levelA, expA);

			// After the swap above, minLevel is levelB and maxValue is levelA.
			var minLevel = Mathf.Min(levelA.m_value, levelB.m_value);
			var maxValue = Mathf.Max(levelA.m_value, levelB.m_value);

			long totalExp = 0L;

			// Adjacent levels skip the loop and count only B's remainder plus A's experience.
			if (levelA.m_value - levelB.m_value > 1)
			{
				for (var level = minLevel + 1; level < maxValue; ++level)
				{
					if (levelRelatedDataTable.ContainsKey(level))
						totalExp += (int)levelRelatedDataTable[level].NextLevelExp.m_value;
					else
					{
						// A gap in the table stops the summing, so the thresholds beyond the gap
						// are left out of the result.
						Debug.LogWarning("Invalid level.");
						break;
					}
				}
			}

			// levelB's entry is known to exist from the presence check above.
			totalExp += (int)(levelRelatedDataTable[levelB.m_value].NextLevelExp.m_value - expB.m_value) + expA.m_value;

			return totalExp;
		}
	} // public static class LevelTable
} // namespace ServerLibrary.Packets
