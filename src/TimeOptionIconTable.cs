/*
 * Static lookup from an option type, a time option stamp and an integer option value to icon,
 * tooltip, card icon and description strings. Load rebuilds the whole table from a comma-separated
 * CSV stream, Get answers lookups, and Clear empties the table. Until Load runs, every Get returns
 * null.
 */
using System.Collections.Generic;
using System.Text;
using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using ServerLibrary.Packets;


public static class TimeOptionIconTable
{
    /// <summary>
    /// Composite dictionary key; equality compares all three fields, so rows that differ in any one
    /// of them are separate entries.
    /// </summary>
    private class Key
    {
        private readonly OptionType m_optionType;
        private readonly TimeOptionStamp m_optionStamp;
        private readonly int m_optionValue;

        public Key(OptionType _optionType, TimeOptionStamp _optionStamp, int _optionValue)
        {
            this.m_optionType = _optionType;
            this.m_optionStamp = _optionStamp;
            this.m_optionValue = _optionValue;
        }

        public override int GetHashCode()
        {
            // Each field is multiplied by 327 and the results are XORed; for type 1, stamp 2 and
            // value 3 this gives 327 ^ 654 ^ 981 = 28. Keys that differ only in field order hash
            // alike, and Equals tells them apart.
            return (int)m_optionType * 327 ^ (int)m_optionStamp * 327 ^ m_optionValue * 327;
        }

        public override bool Equals(object obj)
        {
            Key rhs = (Key)obj;

            if (rhs == null)
            {
                return false;
            }
            return this.m_optionType == rhs.m_optionType &&
                   this.m_optionStamp == rhs.m_optionStamp &&
                   this.m_optionValue == rhs.m_optionValue;
        }
    }

    public class Value
    {
        public readonly string IconURL;
        public readonly string ToolTip;
        public readonly string CardIconURL;
        public readonly string Desc;

        public Value(string iconURL, string toolTip, string cardIconUrl, string desc)
        {
            this.IconURL = iconURL;
            this.ToolTip = toolTip;
            this.CardIconURL = cardIconUrl;
            this.Desc = desc;
        }
    }

    private const string _OptionType = "OptionType";
    private const string _OptionStamp = "OptionStamp";
    private const string _OptionValue = "OptionValue";
    private const string _IconURL = "IconURL";
    private const string _ToolTip_Desc = "ToolTip_Desc";
    private const string _CardIconURL = "CardIconURL";
    private const string _Desc = "Desc";    

    private static Dictionary<Key, Value> m_table = new Dictionary<Key, Value>();

    public static string[] ColumnNames
    {
        get
        {
            // A new array is built on each call, so a caller may change it without affecting later
            // calls.
            return new string[]
            {
                _OptionType,
                _OptionStamp,
                _OptionValue,
                _IconURL,
                _ToolTip_Desc,
                _CardIconURL,
                _Desc
            };
        }
    }

    public static void Load(System.IO.Stream stream)
    {
        // The table is cleared first, so rows from an earlier load never mix with the new ones.
        m_table.Clear();

        var data = CSVLoader.Load(stream, ',');

        foreach (CSVRow row in data)
        {
            var optionType = row.GetEnum<OptionType>(_OptionType);
            var optionStamp = row.GetEnum <ServerLibrary.Packets.TimeOptionStamp>(_OptionStamp);
            var optionValue = row.GetInt(_OptionValue);
            var iconURL = row.GetString(_IconURL);
            var toolTip = row.GetString(_ToolTip_Desc);
            // The card icon and description columns are optional and default to empty strings; the
            // other columns use the plain getters.
            var cardIconURL = row.SafeGetString(_CardIconURL, string.Empty);
            var desc = row.SafeGetString(_Desc, string.Empty);
          
            var key = new Key(optionType, optionStamp, optionValue);

            // For duplicate keys the first row wins, and later rows are skipped without error.
            if (m_table.ContainsKey(key))
            {
                continue;
            }
            m_table.Add(key, new Value(iconURL, toolTip, cardIconURL, desc));
        }
    }


    public static Value Get(OptionType optionType, TimeOptionStamp optionStamp, int optionValue)
    {
        Key key = new Key(optionType, optionStamp, optionValue);

        Value value;

        if (m_table.TryGetValue(key, out value) == false)
        {
            // A missing key gives null, so callers must check the result before reading IconURL or
            // the other fields.
            return null;
        }

        return value;
    }

    public static void Clear()
    {
        m_table.Clear();
    }
}
