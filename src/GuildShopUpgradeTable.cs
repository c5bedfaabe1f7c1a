/*
 * Loads the guild shop upgrade table from comma-separated CSV into a static dictionary keyed by
 * GuildShopStep. Lookups of a missing step return a zeroed UpgradeInfo.
 */
using System.Collections.Generic;
using System.IO;

public class GuildShopUpgradeTable
{
    private const string _GuildShopStep = "GuildShopStep";
    private const string _PurchaseType = "PurchaseType";
    private const string _Value = "Value";
    private const string _GuildLevel = "GuildLevel";

    private static Dictionary<int, UpgradeInfo> m_elements = new Dictionary<int, UpgradeInfo>();
    /// <summary>
    /// Builds a new array on each read, so callers may modify the array they receive.
    /// </summary>
    public static string[] ColumnNames
    {
        get
        {
            return new string[]
            {
                _GuildShopStep,
                _PurchaseType,
                _Value,
                _GuildLevel
            };
        }
    }

    public struct UpgradeInfo
    {
        public int GuildShopStep;
        public PurchaseType PurchaseType;
        public int Value;
        public int GuildLevel;
    }

    public static void Load(Stream stream)
    {
        CSVData data = CSVLoader.Load(stream, CSVLoader.Comma);

        for (int i = 0; i < data.RowCount; ++i)
        {
            var row = data.GetRow(i);

            int key = row.GetInt(_GuildShopStep);

            UpgradeInfo info = new UpgradeInfo();

            info.GuildShopStep = key;
            // When the enum cannot be read from the row, the value falls back to
            // PurchaseType.None.
            info.PurchaseType = row.SafeGetEnum(_PurchaseType, PurchaseType.None);
            info.Value = row.GetInt(_Value);
            info.GuildLevel = row.GetInt(_GuildLevel);

            // When several rows share a step, the first one loaded is kept. Load does not clear
            // the dictionary, so entries from an earlier Load also win over new ones.
            if (m_elements.ContainsKey(key) == false)
            {
                m_elements.Add(key, info);
            }
        }
    }

    /// <summary>
    /// UpgradeInfo is a struct, so callers receive a copy. A missing grade yields all zeros with
    /// PurchaseType.None instead of null.
    /// </summary>
    public static UpgradeInfo GetUpgradeInfo(int grade)
    {
        if (m_elements.ContainsKey(grade))
        {
            return m_elements[grade];
        }

        UpgradeInfo info = new UpgradeInfo();

        info.GuildShopStep = 0;
        info.PurchaseType = PurchaseType.None;
        info.Value = 0;
        info.GuildLevel = 0;

        return info;
    }
}
