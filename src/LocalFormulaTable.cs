/*
 * Reads name/value/text rows into a static dictionary keyed by LocalFormulaDataTitle, which Get
 * reads. During loading it also copies the notice-board check URL that matches the current server
 * state into LocalDataContainer and saves it.
 */
using System.Collections.Generic;
using System.IO;
using ServerLibrary.Packets;
using Assets.Script.Engine;
using Assets.Script.Common;
using UnityEngine;

public class LocalFormulaTable
{
    private const string _Name = "Name";
    private const string _Value = "Value";
    private const string _Described = "Described";
    private static readonly Dictionary<LocalFormulaDataTitle, LocalFormulaData> m_elements = new Dictionary<LocalFormulaDataTitle, LocalFormulaData>();

    public static string[] ColumnNames
    {
        get
        {
            return new[] { _Name, _Value, _Described };
        }
    }

    public static void Load(Stream stream)
    {
        // A UdwState of 0 counts as live; any other value selects the QA row instead.
        bool isLive = Config.UdwState == 0;
        CSVData csvData = CSVLoader.Load(stream, ',');

        for (int index = 0; index < csvData.RowCount; ++index)
        {
            CSVRow row = csvData.GetRow(index);

            bool isExist;
            LocalFormulaDataTitle name = row.SafeGetEnum(_Name, LocalFormulaDataTitle.None, out isExist);
            // A name that is not in the enum is logged with a 1-based row number and skipped
            // instead of stopping the load.
            if (!isExist)
            {
                string errorMessage = string.Format("FormulaDataTitle {0} Is not exist. Line {1}", row.GetString(_Name), index + 1);
                Debug.LogError(errorMessage);
            }
            else
            {
                LocalFormulaData element = new LocalFormulaData(name, row.GetInt(_Value), row.GetString(_Described));
                // && binds tighter than ||, so this reads as (live and the live row) or (not live
                // and the QA row).
                if (isLive && element.Name == LocalFormulaDataTitle.NotiBoardCheckUrlLive || !isLive && element.Name == LocalFormulaDataTitle.NotiBoardCheckUrlQA)
                {
                    LocalDataContainer.NotiBoardCheckUrl = element.Described;
                    LocalDataContainer.SaveData();
                }

                // Add throws when two rows carry the same title.
                m_elements.Add(name, element);
            }
        }
    }

    public static LocalFormulaData Get(LocalFormulaDataTitle data)
    {
        // The indexer throws KeyNotFoundException for a title with no row, whereas most other
        // tables here return null.
        return m_elements[data];
    }

    public static void Clear()
    {
        m_elements.Clear();
    }
}
