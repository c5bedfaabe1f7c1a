/*
 * Unity component that holds serialized PartsInfo entries. On the first lookup it builds a
 * dictionary keyed by PartsTableID, then returns the entry for an id, or null when none exists.
 * Entries added to m_parts after the first lookup are not seen.
 */
using System.Collections.Generic;
using UnityEngine;

public class PartsTable : MonoBehaviour
{
    public PartsInfo[] m_parts;
    private Dictionary<PartsTableID, PartsInfo> m_dictionary;

    public PartsInfo GetPartsInfo(PartsTableID id)
    {
        if (m_dictionary == null)
        {
            BuildDictionary();
        }

        if (!m_dictionary.ContainsKey(id))
        {
            return null;
        }

        return m_dictionary[id];
    }

    private void BuildDictionary()
    {
        m_dictionary = new Dictionary<PartsTableID, PartsInfo>(m_parts.Length);
        foreach (var partsInfo in m_parts)
        {
            // Add throws when two entries share the same m_id.
            m_dictionary.Add(new PartsTableID(partsInfo.m_id), partsInfo);
        }
    }
}
