/*
 * Loads limit-item rows from a CSV stream into a static dictionary keyed by ID and serves lookups
 * from it. Load adds to whatever is already stored and overwrites rows that share an ID; only
 * Clear empties the dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Assets.Script.Common;

public class LimitItemTable
{
    private static readonly Dictionary<int, LimitItemInfo> m_elements = new Dictionary<int, LimitItemInfo>();

    private const string _ID = "ID";
    private const string _Type = "Type";
    private const string _Day = "Day";
    private const string _IntervalEnd = "IntervalEnd";

    /// <summary>
    /// Returns a new array on each get, holding the four column names that Load reads.
    /// </summary>
    public static string[] ColumnNames
    {
        get
        {
            return new[]
            {
                _ID,
                _Type,
                _Day,
                _IntervalEnd,
            };
        }
    }


    public static void Load(Stream stream)
    {
   
        CSVData csv = CSVLoader.Load(stream, ',');

        for (int i = 0; i < csv.RowCount; i++)
        {
            CSVRow row = csv.GetRow(i);

            int id = row.GetInt(LimitItemTable._ID);
            ELimitItemType limitItemType = (row.SafeGetEnum<ELimitItemType>(_Type, ELimitItemType.Limit));
            int day = row.GetInt(_Day);

            LimitItemInfo info = new LimitItemInfo
            {
                ID = id,
                Type = limitItemType,
                Day = day,
            };

            if (limitItemType == ELimitItemType.LimitDays)
            {
                string finishDay = row.GetString(_IntervalEnd);

                // Adds 23 hours 59 minutes, so a date parsed as midnight ends at 23:59 that day.
                // DateTime.Parse throws on text it cannot read.
                info.FinishDay = DateTime.Parse(finishDay).AddHours(23).AddMinutes(59);
            }
                

            m_elements[id] = info;
        }

    }

    public static void Clear()
    {
        m_elements.Clear();
    }

    public static LimitItemInfo Get(int ID)
    {
        if (!m_elements.ContainsKey(ID))
        {
            // An unknown ID returns a new info with ID -1 instead of null.
            return new LimitItemInfo { ID = -1 };
        }

        return m_elements[ID];
    }
}
