/*
 * Builds a dictionary of help-guide entries from CSV, keyed by the Use_Type column. Rows sharing a
 * key fill the same Data object: the Type column chooses which text field receives the row's
 * Name_Text value, and non-empty help type and sub type columns overwrite that entry's types.
 * Lookups return all keys or one entry by key.
 */
using UnityEngine;
using System.Collections.Generic;


using TUTORIAL_TYPE = HelpType;
using TUTORIAL_SUB_TYPE = Assets.Script.Common.SubHelpType;

public partial class UpdateGuideTable
{
    private const string _ID = "ID";
    private const string _Name = "Name_Text";
    private const string _UseType = "Use_Type";
    private const string _Type = "Type";
    private const string _HelpType = "Help_Type";
    private const string _HelpSubType = "Help_SubType";

    /// <summary>
    /// Values of the Type column, each selecting one text field of Data.
    /// </summary>
    public enum CalumnType
    {
        Title,
        SubTitle,
        Desc,
        Tab_Name,
    }

    public class Data
    {
        public string Title;
        public string SubTitle;
        public string Desc;
        public string TabName;
        public HelpType helpType;
        public TUTORIAL_SUB_TYPE subHelpType;
    }

    static Dictionary<string, Data> m_dicInfos = new Dictionary<string, Data>();

    public static string[] ColumnNames
    {
        get
        {
            return new string[]
            {
               _ID ,_Name , _UseType , _Type , _HelpType , _HelpSubType
            };
        }
    }

    

    /// <summary>
    /// Merges into entries already present and never clears, so a second Load adds to earlier data;
    /// a later row with the same key and Type overwrites the earlier text.
    /// </summary>
    public static void Load(System.IO.Stream stream)
    {
        CSVData data = CSVLoader.Load(stream, ',');

        for (int i = 0; i < data.RowCount; ++i)
        {
            CSVRow row = data.GetRow(i);
            string use_type = row.GetString(_UseType);
            string txtkey = row.GetString(_Name);            
            CalumnType type = row.GetEnum<CalumnType>(_Type);

            Data dataTmp = null;
            if(!m_dicInfos.TryGetValue(use_type,out dataTmp))
            {
                dataTmp = new Data();
                m_dicInfos.Add(use_type,dataTmp);
            }

            switch (type)
            {
                case CalumnType.Title: dataTmp.Title = txtkey; break;
                case CalumnType.SubTitle: dataTmp.SubTitle = txtkey; break;
                case CalumnType.Desc: dataTmp.Desc = txtkey;  break;
                case CalumnType.Tab_Name: dataTmp.TabName = txtkey; break;
            }

            string helpType = row.GetString(_HelpType);
            // Empty cells leave the types as they were, so a key's types can be given on any one
            // of its rows.
            if(!string.IsNullOrEmpty(helpType))
            {
                TUTORIAL_TYPE randomType = row.GetEnum<TUTORIAL_TYPE>(_HelpType);
                dataTmp.helpType = randomType;
            }

            string helpSubType = row.GetString(_HelpSubType);
            if(!string.IsNullOrEmpty(helpSubType))
            {
                TUTORIAL_SUB_TYPE randomSubType = row.GetEnum<TUTORIAL_SUB_TYPE>(_HelpSubType);
                dataTmp.subHelpType = randomSubType;
            }
        }
    }

    public static void Clear()
    {
        m_dicInfos.Clear();
    }

    /// <summary>
    /// Keys come in the dictionary's enumeration order and are not sorted.
    /// </summary>
    public static string[] GetCategories()
    {
        Dictionary<string, Data>.Enumerator endor = m_dicInfos.GetEnumerator();
        List<string> list = new List<string>();
        while(endor.MoveNext())
        {
            list.Add(endor.Current.Key);
        }

        return list.ToArray();
    }

    /// <summary>
    /// Null for an unknown category.
    /// </summary>
    public static Data GetData(string category)
    {
        if(m_dicInfos.ContainsKey(category))
        {
            return m_dicInfos[category];
        }

        return null;
    }
}
