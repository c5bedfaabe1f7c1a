/*
 * Stores a table of character level to value for each item, read from a CSV stream and grouped by
 * Item_ID into nested dictionaries. GetValue clamps the level with Max_Class_Level from
 * FormulaTable, so FormulaTable must be loaded first. When the item or the level is missing,
 * GetValue logs an error and returns 0.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class HeirEquipItemTable
{
    const string _Id = "Item_ID";
    const string _CharacterLevel = "Character_Lv";
    const string _Value = "Value";

    static readonly Dictionary<ItemTableID, Dictionary<int, int>> m_elements = new Dictionary<ItemTableID, Dictionary<int, int>>();

    public static string[] ColumnNames
    {
        get
        {
            return new[]
            {
                _Id, _CharacterLevel, _Value,
            };
        }
    }

    public static void Load(Stream stream)
    {
        var csv = CSVLoader.Load(stream);

        for (int i = 0; i < csv.RowCount; ++i)
        {
            var row = csv.GetRow(i);

            var id = new ItemTableID(row.GetInt(_Id));
            var characterLevel = row.GetInt(_CharacterLevel);
            var value = row.GetInt(_Value);

            // An item's first row creates its inner map. A level repeated for the same item throws
            // ArgumentException on the Add below.
            if (m_elements.ContainsKey(id) == false)
            {
                m_elements.Add(id, new Dictionary<int, int>());
            }
            
            m_elements[id].Add(characterLevel, value);
        }
    }

    public static int GetValue(ItemTableID id, int level)
    {
        var maxClassLevel = FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value;
        if (level >= maxClassLevel)
        {
            level = maxClassLevel;
        }

        // With Max_Class_Level 60, level 75 is first clamped to 60, and 60 % 61 keeps 60. Level 0
        // or -5 becomes 1.
        var heirLevel = Mathf.Max(level, 1) % (maxClassLevel + 1);

        if (!m_elements.ContainsKey(id))
        {
            Debug.LogErrorFormat("Can not Find Item {0} ({1})", id.ToString(), level);
            return 0;
        }

        if (!m_elements[id].ContainsKey(heirLevel))
        {
            Debug.LogErrorFormat("Can not Find Level in Item {0} ({1})", id.ToString(), level);
            return 0;
        }

        return m_elements[id][heirLevel];
    }

    public static void Clear()
    {
        m_elements.Clear();
    }
}
