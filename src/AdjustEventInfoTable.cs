using System.Collections.Generic;
using System.IO;

/// <summary>
/// Analytics event tokens, looked up by event type and value (a purchase is looked up with its
/// shop table id as the value).
/// </summary>
public static class AdjustEventInfoTable
{
    private const string _EventType = "EventType";
    private const string _Value = "Value";
    private const string _Token = "Token";

    private static readonly Dictionary<string, string> m_tokens = new Dictionary<string, string>();

    public static string[] ColumnNames
    {
        get { return new[] { _EventType, _Value, _Token }; }
    }

    public static void Load(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream);

        for (int i = 0; i < csvData.RowCount; i++)
        {
            CSVRow row = csvData.GetRow(i);
            m_tokens[MakeKey(row.GetString(_EventType), row.GetString(_Value))] = row.GetString(_Token);
        }
    }

    public static bool TryGetToken(string eventType, string value, out string token)
    {
        return m_tokens.TryGetValue(MakeKey(eventType, value), out token);
    }

    private static string MakeKey(string eventType, string value)
    {
        return eventType + "\n" + (value ?? string.Empty);
    }

    public static void Clear()
    {
        m_tokens.Clear();
    }
}
