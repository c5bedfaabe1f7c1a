/*
 * Loads ticket expansion steps from CSV into a static dictionary keyed by ID, with a ticket count
 * before and after each step and its purchase type and value.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;


public class ExpandExtinctTicketInfo
{
    public int CurrentNum;
    public int NextNum;
    public PurchaseType PurchaseType;
    public int Vlaue;

    public ExpandExtinctTicketInfo(int currentNum, int nextNum, PurchaseType purchaseType, int value)
    {
        CurrentNum = currentNum;
        NextNum = nextNum;
        PurchaseType = purchaseType;
        Vlaue = value;
    }
}

/// <summary>
/// Everything is static, so all instances share one table; Load adds rows and Clear empties them.
/// </summary>
public class ExpandExtinctTicketTable : MonoBehaviour
{
    // column
    private const string _ID = "ID";
    private const string _CurrentNum = "CurrentNum";
    private const string _NextNum = "NextNum";
    private const string _PurchaseType = "PurchaseType";
    private const string _Value = "Value";

    // Dictionary
    private static readonly Dictionary<int, ExpandExtinctTicketInfo> m_elements = new Dictionary<int, ExpandExtinctTicketInfo>();

    public static string[] ColumnNames
    {
        get { return new[] { _ID, _CurrentNum, _NextNum , _PurchaseType , _Value}; }
    }

    //-------------------------------------------------------------------------
    public static void Load(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream);

        for (var i = 0; i < csvData.RowCount; i++)
        {
            var row = csvData.GetRow(i);
            var id = row.GetInt(_ID);
            var info = new ExpandExtinctTicketInfo(row.GetInt(_CurrentNum), row.GetInt(_NextNum), row.GetEnum<PurchaseType>(_PurchaseType), row.GetInt(_Value));
            m_elements.Add(id, info);
        }
    }

    //-------------------------------------------------------------------------
    public static ExpandExtinctTicketInfo GetTicketInfo(int id)
    {
        // Returns null for an unknown ID.
        return m_elements.ContainsKey(id) == true ? m_elements[id] : null;
    }

    /// <summary>
    /// Returns the ID of a row whose CurrentNum equals the given count, or -1 when none matches.
    /// </summary>
    public static int GetIdByTicketCount(int maxTicketCount)
    {
        foreach (var keyValue in m_elements)
        {
            if (keyValue.Value.CurrentNum == maxTicketCount)
            {
                return keyValue.Key;
            }
        }
        return -1;
    }

    //-------------------------------------------------------------------------
    public static int GetMaxCount()
    {
        // Looks up the key equal to the row count, for example key 4 when IDs are 1 to 4, and
        // returns that row's NextNum; if no such key exists, the indexer throws.
        return m_elements[m_elements.Count].NextNum;
    }

    //-------------------------------------------------------------------------
    public static int GetTotalCount()
    {
        return m_elements.Count;
    }

    //-------------------------------------------------------------------------
    public static void Clear()
    {
        m_elements.Clear();
    }
}
