/*
 * Maps numeric error codes to description strings read from a CSV stream and kept in a static
 * dictionary shared by all callers.
 */
using System.Collections.Generic;
using System.IO;

public class ErrorTable
{
    // column
    private const string _ErrorCode = "ErrorCode";
    private const string _ErrorDescription = "ErrorDescription";

    // Dictionary
    private static readonly Dictionary<int, string> m_errorDescriptions = new Dictionary<int, string>();

    public static string[] ColumnNames
    {
        get { return new[] {_ErrorCode,_ErrorDescription}; }
    }
    /// <summary>
    /// Adds every row; a code that is already present, including after a second Load without Clear,
    /// makes Dictionary.Add throw.
    /// </summary>
    public static void Load(Stream stream)
    {
        var csvData = CSVLoader.Load(stream);

        for (var i = 0; i < csvData.RowCount; i++)
        {
            var row = csvData.GetRow(i);
            m_errorDescriptions.Add(row.GetInt(_ErrorCode), row.GetString(_ErrorDescription));
        }
    }

    public static string Get(int value)
    {
        string errorString;
        // An unknown code returns an empty string instead of throwing.
        return !m_errorDescriptions.TryGetValue(value, out errorString) ? string.Empty : errorString;
    }

    public static void Clear()
    {
        m_errorDescriptions.Clear();
    }
}
