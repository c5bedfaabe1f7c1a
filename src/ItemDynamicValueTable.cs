using System.Collections.Generic;
using System.IO;
using Assets.Script.Engine.Option;

/// <summary>
/// Values of the items' dynamic options: one row per option id and value position (from 0), the
/// option type read from Type_ID as in the option tables.
/// </summary>
public static class ItemDynamicValueTable
{
    private const string _ID = "ID";
    private const string _Position = "Position";
    private const string _Type_ID = "Type_ID";
    private const string _Value = "Value";

    private static readonly Dictionary<ItemDynamicOptionID, ItemDynamicValue> m_elements = new Dictionary<ItemDynamicOptionID, ItemDynamicValue>();

    public static string[] ColumnNames
    {
        get { return new[] { _ID, _Position, _Type_ID, _Value }; }
    }

    public static void Load(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream);

        for (int i = 0; i < csvData.RowCount; i++)
        {
            CSVRow row = csvData.GetRow(i);
            var id = new ItemDynamicOptionID(row.GetInt(_ID));
            ItemDynamicValue value;
            if (!m_elements.TryGetValue(id, out value))
            {
                value = new ItemDynamicValue(id, row.GetEnum<OptionType>(_Type_ID));
                m_elements.Add(id, value);
            }
            value.SetValue(row.GetInt(_Position), row.GetDouble(_Value));
        }
    }

    /// <summary>
    /// Null for an unknown id.
    /// </summary>
    public static ItemDynamicValue GetItemDynamicValue(ItemDynamicOptionID id)
    {
        ItemDynamicValue value;
        return m_elements.TryGetValue(id, out value) ? value : null;
    }

    /// <summary>
    /// The option with the value at the position; null for an unknown id or position.
    /// </summary>
    public static OptionValue GetOptionInfo(ItemDynamicOptionID id, int position)
    {
        ItemDynamicValue value = GetItemDynamicValue(id);
        return value != null ? value.GetOptionValue(position) : null;
    }

    public static void Clear()
    {
        m_elements.Clear();
    }
}
