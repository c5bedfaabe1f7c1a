/*
 * Loads guild warfare skill level rows from comma-separated CSV into a static list. The class
 * serves as both the row type and the table. Each row keeps one value per WarfareSkillType in
 * Values, indexed by the enum's integer value.
 */
using System.Collections.Generic;
using System.IO;
using ServerLibrary.Packets.Guild;

public class GuildWarFareSkillLevelTable
{
    private const string _Level = "Level";
    private const string _NextLevelExp = "NextLevelExp";
    private const string _TankAttack_Value = "TankAttack_Value";
    private const string _TankDefense_Value = "TankDefense_Value";
    private const string _TankHP_Value = "TankHP_Value";
    private const string _TankSpeed_Value = "TankSpeed_Value";
    private const string _GateHP_Value = "GateHP_Value";
    private const string _GateDefense_Value = "GateDefense_Value";

    public int Level;
    public int NextLevelExp;
    /// <summary>
    /// Holds six slots, so every WarfareSkillType written to or read from it must convert to an int
    /// from 0 to 5.
    /// </summary>
    public int[] Values = new int[6];

    /// <summary>
    /// Rows are kept in load order. Load appends without clearing, so Clear must run before a
    /// reload.
    /// </summary>
    private static readonly List<GuildWarFareSkillLevelTable> m_elements = new List<GuildWarFareSkillLevelTable>();

    public static void Load(Stream stream)
    {
        CSVData data = CSVLoader.Load(stream, CSVLoader.Comma);

        for (int i = 0; i < data.RowCount; ++i)
        {
            CSVRow row = data.GetRow(i);

            GuildWarFareSkillLevelTable newData = new GuildWarFareSkillLevelTable();

            newData.Level = row.GetInt(_Level);
            newData.NextLevelExp = row.GetInt(_NextLevelExp);
            newData.Values[(int)WarfareSkillType.TankAttack] = row.GetInt(_TankAttack_Value);
            newData.Values[(int)WarfareSkillType.TankDefence] = row.GetInt(_TankDefense_Value);
            newData.Values[(int)WarfareSkillType.TankHP] = row.GetInt(_TankHP_Value);
            newData.Values[(int)WarfareSkillType.TankSpeed] = row.GetInt(_TankSpeed_Value);
            newData.Values[(int)WarfareSkillType.GateHP] = row.GetInt(_GateHP_Value);
            newData.Values[(int)WarfareSkillType.GateDefence] = row.GetInt(_GateDefense_Value);

            m_elements.Add(newData);
        }
    }

    public static GuildWarFareSkillLevelTable Get(int level)
    {
        // Searches the list linearly and returns the first row with a matching level, or null when
        // none matches.
        GuildWarFareSkillLevelTable data = m_elements.Find(it => it.Level == level);

        if (data == null)
            return null;

        return data;
    }

    /// <summary>
    /// An unknown level falls back to the first loaded row, and an empty table gives 0. For
    /// example, if the first loaded row is level 1, asking for level 99 returns that row's value
    /// for the type.
    /// </summary>
    public static int GetValue(WarfareSkillType type, int level)
    {
        GuildWarFareSkillLevelTable data = Get(level);

        if (data == null)
        {
            if (m_elements.Count == 0)
                return 0;
            else
                data = m_elements[0];
        }

        return data.Values[(int)type];
    }

    public static int GetTableCount()
    {
        return m_elements.Count;
    }

    public static void Clear()
    {
        m_elements.Clear();
    }
}
