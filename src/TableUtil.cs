using System;
using System.Collections.Generic;

/// <summary>
/// Checks shared by the table loaders.
/// </summary>
public static class TableUtil
{
    /// <summary>
    /// Throws when the key is already loaded, naming the table, the row index and the key, so a
    /// duplicate row is reported with its context instead of by Dictionary.Add.
    /// </summary>
    public static void KeyCheck<TKey, TValue>(string tableName, int rowIndex, IDictionary<TKey, TValue> elements, TKey key)
    {
        if (elements.ContainsKey(key))
        {
            throw new Exception(string.Format("{0}: duplicate key {1} at row {2}", tableName, key, rowIndex));
        }
    }
}
