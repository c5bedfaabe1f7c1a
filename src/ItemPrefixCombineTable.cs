/*
 * Loads prefix combination rows into a static dictionary keyed by prefix index and item count.
 * Each value holds an item-category option table ID, a display text and a prefix type. Get looks
 * up one combination, GetPrefixTypeText reads the text stored for an item count of 2, and Clear
 * empties the table before a reload.
 */
using System.Collections.Generic;
using System.IO;
using Assets.Script.Engine.Option;
using Assets.Script.Common;

public struct ItemPrefixCombineKey
{
    public int m_index, m_itemCount;
    public ItemPrefixCombineKey(int index, int itemCount)
    {
        m_index = index;
        m_itemCount = itemCount;
    }

    /// <summary>
    /// Packs the low 8 bits of each field: index 3 with count 2 gives (3 &lt;&lt; 16) | 2 = 196610.
    /// Values above 255 share hashes, but Equals still compares the full ints.
    /// </summary>
    public override int GetHashCode()
    {
        return (m_index & 0xff) << 0x10 | (m_itemCount & 0xff);
    }

    public override bool Equals(object obj)
    {
        // Only a boxed ItemPrefixCombineKey can match.
        if(!(obj is ItemPrefixCombineKey) )
            return false;

        ItemPrefixCombineKey key = (ItemPrefixCombineKey)obj;

        return m_index == key.m_index && m_itemCount == key.m_itemCount;
    }
}

public class ItemPrefixCombineValue
{
    public readonly OptionTableID m_optionTableID;
    public readonly string m_prefixTypeText;
    public readonly ItemPrefixType m_prefixType;

    public ItemPrefixCombineValue(OptionTableID optionTableID, string prefixTypeText, ItemPrefixType prefixType)
    {
        m_optionTableID = optionTableID;
        m_prefixTypeText = prefixTypeText;
        m_prefixType = prefixType;
    }
}

public static class ItemPrefixCombineTable
{
    const string _Prefix_Index = "Prefix_Index";
    const string _Prefix_Type = "Prefix_Type";
    const string _Prefix_Type_Text = "Prefix_Type_Text";
    const string _Prefix_ItemCount = "Prefix_ItemCount";
    const string _ItemOptionTableID = "ItemOptionTableID";

    static readonly Dictionary<ItemPrefixCombineKey, ItemPrefixCombineValue> m_elements = new Dictionary<ItemPrefixCombineKey, ItemPrefixCombineValue>();

    public static string[] ColumnNames
    {
        get { return new[] { _Prefix_Index, _Prefix_Type, _Prefix_Type_Text, _Prefix_ItemCount, _ItemOptionTableID }; }
    }

    public static void Load( Stream stream )
    {
        var data = CSVLoader.Load( stream, ',' );

        for( int i = 0; i < data.RowCount; i++ )
        {
            var row = data.GetRow( i );

            int prefixIndex = row.GetInt( _Prefix_Index );
            int prefixItemCount = row.GetInt( _Prefix_ItemCount );
            int itemOptionTableID = row.GetInt( _ItemOptionTableID );
            // The column holds a bare number, which is placed in the Item option category here.
            OptionTableID optionTableID = new OptionTableID(OptionTableID.OptionCat.Item, itemOptionTableID);
            string prefixTypeText = row.GetString(_Prefix_Type_Text);
            ItemPrefixType prefixType = row.GetEnum<ItemPrefixType>(_Prefix_Type);

            ItemPrefixCombineKey key = new ItemPrefixCombineKey(prefixIndex, prefixItemCount);
            ItemPrefixCombineValue value = new ItemPrefixCombineValue(optionTableID, prefixTypeText, prefixType);

            // A repeated pair of index and item count makes Add throw.
            m_elements.Add( key, value );
        }
    }

    public static ItemPrefixCombineValue Get(int prefixIndex, int prefixItemCount)
    {
        var key = new ItemPrefixCombineKey(prefixIndex, prefixItemCount);

        ItemPrefixCombineValue prefix;
        if (!m_elements.TryGetValue(key, out prefix))
        {
            return null;
        }
        return prefix;
    }

    public static string GetPrefixTypeText(int prefixIndex )
    {
        // The text comes from the entry with item count 2. The method returns null when the index
        // has no such entry.
        ItemPrefixCombineKey infoKey = new ItemPrefixCombineKey(prefixIndex, 2);

        if (false == m_elements.ContainsKey(infoKey))
            return null;

        return m_elements[infoKey].m_prefixTypeText;
    }

    public static void Clear() {
        m_elements.Clear();
    }
}
