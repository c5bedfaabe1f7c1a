using System.Collections.Generic;
using Assets.Script.Engine.Option;

/// <summary>
/// A dynamic option of an item: its option type and the values it can roll, by position from 0.
/// </summary>
public class ItemDynamicValue
{
    private readonly List<double> m_values = new List<double>();

    public ItemDynamicValue(ItemDynamicOptionID id, OptionType type)
    {
        ID = id;
        Type = type;
    }

    public ItemDynamicOptionID ID { get; private set; }
    public OptionType Type { get; private set; }

    /// <summary>
    /// How many values (positions) the option has.
    /// </summary>
    public int Count
    {
        get { return m_values.Count; }
    }

    public void SetValue(int position, double value)
    {
        while (m_values.Count <= position)
        {
            m_values.Add(0.0);
        }
        m_values[position] = value;
    }

    /// <summary>
    /// Null for a position outside the values.
    /// </summary>
    public OptionValue GetOptionValue(int position)
    {
        if (position < 0 || position >= m_values.Count)
        {
            return null;
        }
        return new OptionValue(Type, m_values[position]);
    }
}
