using System;
using System.Collections.Generic;

/// <summary>
/// The dictionary a table keeps its rows in: a duplicate key fails with the key named, and
/// TryGetValue(key) gives the row or the default (null for a row class) when the key is missing.
/// </summary>
public class TableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
    public new void Add(TKey key, TValue value)
    {
        if (ContainsKey(key))
        {
            throw new ArgumentException("Duplicate table key : " + key);
        }
        base.Add(key, value);
    }

    public TValue TryGetValue(TKey key)
    {
        TValue value;
        return base.TryGetValue(key, out value) ? value : default(TValue);
    }
}
