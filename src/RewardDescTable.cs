/*
 * Holds ranking reward rows read from CSV in static lists. Load fills one list per supported
 * combat type from a table with a CombatType column. LoadLeagueRankingReward fills a single league
 * list from a table with a PvpLeagueClass column. Each row becomes an immutable RewardDesc.
 * Callers fetch a combat type's list directly or filter the league list by class. Both loaders
 * only append, so Clear is needed before reloading.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One reward row, with readonly fields set once by the constructor. PvpLeagueClass stays -1 unless
/// a class is passed, which only the league loader does.
/// </summary>
public class RewardDesc
{
	#region Properties
	public readonly int TableID;
	public readonly RewardDescTable.RewardFormulaType Reward_Formula;
	public readonly int Min;
	public readonly int Max;
	public readonly int Gem;
    public readonly int Gold;
	public readonly int PackageItem_0;
    public readonly int Count;
	public readonly int PvpLeagueClass;
	#endregion

	#region Constructor
	/// <summary>
	/// Count_ comes before PackageItem_0_ in the parameter list, unlike the field order, so
	/// positional callers must pass Count first.
	/// </summary>
	public RewardDesc(int TableID_, RewardDescTable.RewardFormulaType Reward_Formula_, int Min_, int Max_, int Gem_, int Gold_, int Count_, int PackageItem_0_, int PvpLeagueClass_ = -1)
	{
		TableID = TableID_;
		Reward_Formula = Reward_Formula_;
		Min = Min_;
		Max = Max_;
		Gem = Gem_;
        Gold = Gold_;
		Count = Count_;
		PackageItem_0 = PackageItem_0_;
		PvpLeagueClass = PvpLeagueClass_;
	}
	#endregion
}

public class RewardDescTable
{
	#region const, static
	/// <summary>
	/// RankingNumber is an alias of Ranking, so both equal 0 and RankingGrade is 1; a value stored
	/// as RankingNumber compares equal to Ranking.
	/// </summary>
	public enum RewardFormulaType
	{
		Ranking = 0,
		RankingGrade,
		RankingNumber = Ranking,
	};

	public static List<RewardDesc> m_leagueRankingRewardsList = new List<RewardDesc>();
	public static List<RewardDesc> m_abyssRankingRewardsList = new List<RewardDesc>();
    public static List<RewardDesc> m_infinityTowerRankingRewardsList = new List<RewardDesc>();
	public static List<RewardDesc> m_freeForAllRankingRewardsList = new List<RewardDesc>();
    public static List<RewardDesc> m_eliteRaidRankingRewardsList = new List<RewardDesc>();
    public static List<RewardDesc> m_guildBattleRankingRewardsList = new List<RewardDesc>();
    public static List<RewardDesc> m_guildWarFareRankingRewardsList = new List<RewardDesc>();

    public static string[] ColumnNames = new string[] { _TableID, _CombatType, _Reward_Formula, _Min, _Max, _Gem, _Gold, _Count, _PackageItem_0 };
	public static string[] LeagueColumnNames = new string[] { _TableID, _PvpLeagueClass, _Reward_Formula, _Min, _Max, _Gem, _Count, _PackageItem_0 };

	const string _TableID = "TableID";
	const string _CombatType = "CombatType";
	const string _PvpLeagueClass = "PvpLeagueClass";
	const string _Reward_Formula = "Reward_Formula";
	const string _Min = "Min";
	const string _Max = "Max";
	const string _Gem = "Gem";
	const string _Gold = "Gold";
	const string _PackageItem_0 = "PackageItem_0";
    const string _Count = "Count";

	public static void Load(Stream stream)
	{
		CSVData csvData = CSVLoader.Load(stream);
		for (int rowIndex = 0; rowIndex < csvData.RowCount; ++rowIndex)
		{
			CSVRow row = csvData.GetRow(rowIndex);

			bool isCaseSensitive = false;
			// CombatType.Normal is passed as SafeGetEnum's default. When SafeGetEnum reports false
			// through its out flag, the row is skipped entirely and no RewardDesc is built.
			CombatType combatType = row.SafeGetEnum<CombatType>(_CombatType, CombatType.Normal, out isCaseSensitive);
			if(isCaseSensitive == false)
			{
				continue;
			}

			// RankingGrade is passed as SafeGetEnum's default for Reward_Formula; every other
			// column is read with GetInt in the constructor's positional order.
			RewardDesc rewardData = new RewardDesc
			(
				  row.GetInt(_TableID) 
				, row.SafeGetEnum<RewardFormulaType>(_Reward_Formula, RewardFormulaType.RankingGrade)
				, row.GetInt(_Min)
				, row.GetInt(_Max)
				, row.GetInt(_Gem)
                , row.GetInt(_Gold)
                , row.GetInt(_Count)
				, row.GetInt(_PackageItem_0)
			);

            // Only six combat types have lists. A row with any other combat type, such as Normal,
            // is built and then dropped, since the switch has no default case.
            switch (combatType)
            {
                case CombatType.Defence:
                    m_abyssRankingRewardsList.Add(rewardData);
                    break;
                case CombatType.InfinityTower:
                    m_infinityTowerRankingRewardsList.Add(rewardData);
                    break;
                case CombatType.FreeForAll:
                    m_freeForAllRankingRewardsList.Add(rewardData);
                    break;
                case CombatType.EliteRaid:
                    m_eliteRaidRankingRewardsList.Add(rewardData);
                    break;
                case CombatType.GuildBattle:
                    m_guildBattleRankingRewardsList.Add(rewardData);
                    break;
                case CombatType.GuildWarFare:
                    m_guildWarFareRankingRewardsList.Add(rewardData);
                    break;
            }
		}
    }
	/// <summary>
	/// Unlike Load, this keeps every row and also reads PvpLeagueClass, which
	/// GetRewardListByLeagueClass later filters on.
	/// </summary>
	public static void LoadLeagueRankingReward(Stream stream)
	{
		CSVData csvData = CSVLoader.Load(stream);

		for (int rowIndex = 0; rowIndex < csvData.RowCount; ++rowIndex)
		{
			CSVRow row = csvData.GetRow(rowIndex);

			RewardDesc rewardData = new RewardDesc
			(
				  row.GetInt(_TableID)
				, row.SafeGetEnum<RewardFormulaType>(_Reward_Formula, RewardFormulaType.RankingGrade)
				, row.GetInt(_Min)
				, row.GetInt(_Max)
				, row.GetInt(_Gem)
                , row.GetInt(_Gold)
                , row.GetInt(_Count)
				, row.GetInt(_PackageItem_0)
				, row.GetInt(_PvpLeagueClass)
			);

			m_leagueRankingRewardsList.Add(rewardData);
		}
	}

	/// <summary>
	/// Returns the stored list itself, not a copy, so changes made by the caller alter the table;
	/// combat types without a list give null.
	/// </summary>
	public static List<RewardDesc> GetRewardListByCombatType(CombatType combatType_)
	{
		switch(combatType_)
		{
			case CombatType.Defence:
				return m_abyssRankingRewardsList;

			case CombatType.InfinityTower:
				return m_infinityTowerRankingRewardsList;

			case CombatType.FreeForAll:
				return m_freeForAllRankingRewardsList;

            case CombatType.EliteRaid:
                return m_eliteRaidRankingRewardsList;
            
            case CombatType.GuildBattle:
                return m_guildBattleRankingRewardsList;

            case CombatType.GuildWarFare:
                return m_guildWarFareRankingRewardsList;
		}

		return null;
	}
	/// <summary>
	/// Builds a new list of league rows whose PvpLeagueClass equals leagueClass, in load order; no
	/// match yields an empty list, never null.
	/// </summary>
	public static List<RewardDesc> GetRewardListByLeagueClass(int leagueClass)
	{
		List<RewardDesc> leagueRankingRewardsList = new List<RewardDesc>();

		for (int i = 0; i < m_leagueRankingRewardsList.Count; ++i)
		{
			if (m_leagueRankingRewardsList[i].PvpLeagueClass == leagueClass)
			{
				leagueRankingRewardsList.Add(m_leagueRankingRewardsList[i]);
			}
		}

		return leagueRankingRewardsList;
	}
	/// <summary>
	/// Empties all seven lists, the league list included, so both loaders can run again without
	/// duplicating rows.
	/// </summary>
	public static void Clear()
	{
		m_leagueRankingRewardsList.Clear();        
        m_abyssRankingRewardsList.Clear();
        m_infinityTowerRankingRewardsList.Clear();
        m_freeForAllRankingRewardsList.Clear();
        m_eliteRaidRankingRewardsList.Clear();
        m_guildBattleRankingRewardsList.Clear();
        m_guildWarFareRankingRewardsList.Clear();
    }
	#endregion
}
