/*
 * Loads name/value rows from a CSV stream into a static dictionary keyed by FormulaDataTitle, then
 * answers typed queries about revival limits, wait times, gem costs and hall-of-fame stage
 * options. Load must run before any getter, because the getters index the dictionary directly and
 * throw KeyNotFoundException for a missing title. Load only adds and never clears, so Clear must
 * run between two loads, or the repeated titles throw on Add. Each per-mode getter picks a title
 * with a switch and returns that row's integer Value; a few modes get fixed values instead.
 */
using System.Collections.Generic;
using System.IO;
using Assets.Script.Engine.Option;
using UnityEngine;


public class FormulaTable
{
    const string _Name = "Name";
    const string _Value = "Value";

    /// <summary>
    /// Shared by all members: one FormulaData per title, filled only by Load and emptied only by
    /// Clear.
    /// </summary>
    static readonly Dictionary<FormulaDataTitle, FormulaData> m_elements = new Dictionary<FormulaDataTitle, FormulaData>();

    public static string[] ColumnNames
    {
        get
        {
            return new[]
                {
                    _Name, _Value,
                };
        }
    }

    public static void Load(Stream stream)
    {
        var csvDatas = CSVLoader.Load(stream);

        for (int i = 0; i < csvDatas.RowCount; ++i)
        {
            var row = csvDatas.GetRow(i);

            bool success;
            var title = row.SafeGetEnum<FormulaDataTitle>(_Name, FormulaDataTitle.None, out success);
            if (!success)
            {
                var message = string.Format("FormulaDataTitle {0} Is not exist. Line {1}", row.GetString(_Name), i + 1);
                Debug.LogError(message);
            }
            else
            {
                var data = new FormulaData(title, row.GetInt(_Value));
                // A title that appears on two rows throws ArgumentException here and stops the
                // load.
                m_elements.Add(title, data);
            }
        }
    }

    /// <summary>
    /// Throws KeyNotFoundException for a title that was not loaded, so call Contains first when a
    /// title may be absent.
    /// </summary>
    public static FormulaData Get(FormulaDataTitle data)
    {
        return m_elements[data];
    }

    public static bool Contains(FormulaDataTitle data)
    {
        return m_elements.ContainsKey(data);
    }

    public static int GetReviveUsingGem()
    {
        return m_elements[FormulaDataTitle.Revive_Using_Gem].Value;
    }

    /// <summary>
    /// FreeForAll returns a fixed 100 without reading the table. Any mode not listed here, such as
    /// GuildBattle, returns 0.
    /// </summary>
    public static int GetReviveCount(CombatType combatType)
    {
        switch (combatType)
        {
            case CombatType.Normal:
                return m_elements[FormulaDataTitle.Max_Normal_Battle_Revive_Count].Value;
            case CombatType.Defence:
                return m_elements[FormulaDataTitle.Max_Defence_Battle_Revive_Count].Value;
            case CombatType.Coop:
                return m_elements[FormulaDataTitle.Max_Coop_Battle_Revive_Count].Value;
            case CombatType.EliteRaid:
                return m_elements[FormulaDataTitle.Max_Elite_Coop_Battle_Revive_Count].Value;
            case CombatType.WeekdayDungeon:
                return m_elements[FormulaDataTitle.Max_Weekday_Dungeon_Revive_Count].Value;
            case CombatType.InfinityTower:
                return m_elements[FormulaDataTitle.Max_InfinityTower_Revive_Count].Value;
            case CombatType.FreeForAll:
                return 100;
            case CombatType.Exploration:
                return m_elements[FormulaDataTitle.Max_Exploration_Revive_Count].Value;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Coop and Defence share one title. The integer Value is widened to float, so a row value of 5
    /// gives 5.0f seconds. Modes not listed return 0.
    /// </summary>
    public static float GetReviveWaitTime(CombatType combatType)
    {
        switch (combatType)
        {
            case CombatType.Coop:
            case CombatType.Defence:
                return m_elements[FormulaDataTitle.CoopMode_Dead_Wait_Sec].Value;
            case CombatType.FreeForAll:
                return m_elements[FormulaDataTitle.FreeForAll_Revive_Time].Value;
            case CombatType.GuildBattle:
                return m_elements[FormulaDataTitle.GuildBattle_Revive_Time].Value;
            case CombatType.Exploration:
                return m_elements[FormulaDataTitle.Exploration_Revive_Time].Value;
            case CombatType.GuildWarFare:
                return m_elements[FormulaDataTitle.GuildWarFare_Revive_Time].Value;
            default:
                return 0.0f;
        }
    }

    /// <summary>
    /// Modes without their own title fall back to Revive_Using_Gem, the same value
    /// GetReviveUsingGem returns.
    /// </summary>
    public static int GetGemForRevival(CombatType combatType)
    {
        switch (combatType)
        {
            case CombatType.Exploration:
                return m_elements[FormulaDataTitle.Exploration_Revive_Gem].Value;
            case CombatType.GuildBattle:
                return m_elements[FormulaDataTitle.GuildBattle_Revive_Gem].Value;
            case CombatType.FreeForAll:
                return m_elements[FormulaDataTitle.FreeForAll_Revive_Gem].Value;
            default:
                return m_elements[FormulaDataTitle.Revive_Using_Gem].Value;
        }
    }

    public static void Clear()
    {
        m_elements.Clear();
    }

    /// <summary>
    /// Ranks 1 to 3 each read their own title and wrap its Value as a Stage option ID. Any other
    /// rank, including 0, returns OptionTableID.Invalid without reading the table.
    /// </summary>
    public static OptionTableID GetHallOfFameStageOptionID(int rank)
    {
        switch (rank)
        {
            case 1:
                return new OptionTableID(OptionTableID.OptionCat.Stage, m_elements[FormulaDataTitle.HallOfFame_Rank1_StageOptionID].Value);
            case 2:
                return new OptionTableID(OptionTableID.OptionCat.Stage, m_elements[FormulaDataTitle.HallOfFame_Rank2_StageOptionID].Value);
            case 3:
                return new OptionTableID(OptionTableID.OptionCat.Stage, m_elements[FormulaDataTitle.HallOfFame_Rank3_StageOptionID].Value);
            default:
                return OptionTableID.Invalid;
        }
    }
}
