using System.Collections.Generic;
using System.IO;
using Assets.Script.Common;

/// <summary>
/// Price of each paid clear of an extinct stage, keyed by AccumulatedNum (the count of paid clears,
/// from 1). Past the last row the last price holds.
/// </summary>
public static class AccumulatedExtinctTable
{
    private const string _AccumulatedNum = "AccumulatedNum";
    private const string _PurchaseType = "PurchaseType";
    private const string _Value = "Value";

    private static readonly Dictionary<int, AccumulatedExtinctInfo> m_elements = new Dictionary<int, AccumulatedExtinctInfo>();
    private static AccumulatedExtinctInfo m_lastInfo;

    public static string[] ColumnNames
    {
        get { return new[] { _AccumulatedNum, _PurchaseType, _Value }; }
    }

    public static void Load(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream);

        for (int i = 0; i < csvData.RowCount; i++)
        {
            CSVRow row = csvData.GetRow(i);
            var info = new AccumulatedExtinctInfo(row.GetInt(_AccumulatedNum), row.GetEnum<ProductType>(_PurchaseType), row.GetInt(_Value));
            m_elements.Add(info.AccumulatedNum, info);
            if (m_lastInfo == null || m_lastInfo.AccumulatedNum < info.AccumulatedNum)
            {
                m_lastInfo = info;
            }
        }
    }

    public static AccumulatedExtinctInfo GetInfo(int accumulatedNum)
    {
        AccumulatedExtinctInfo info;
        return m_elements.TryGetValue(accumulatedNum, out info) ? info : null;
    }

    /// <summary>
    /// The row of the highest AccumulatedNum, null when the table is empty.
    /// </summary>
    public static AccumulatedExtinctInfo GetLastInfo()
    {
        return m_lastInfo;
    }

    public static void Clear()
    {
        m_elements.Clear();
        m_lastInfo = null;
    }
}
