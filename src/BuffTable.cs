/*
 * Serialized list of all buff definitions. On the first lookup it builds a dictionary keyed by
 * type id. When an id appears twice, the first entry wins; an unknown id returns null.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffTable : MonoBehaviour
{
    public BuffData[] m_buffDatas;

    private Dictionary<BuffTypeID, BuffData> m_sortedBuffDatas;

    public BuffData GetBuffData(BuffTypeID typeID)
    {
        // The dictionary is built only once, so later changes to m_buffDatas are not seen by
        // lookups.
        if (m_sortedBuffDatas == null)
            BuildDictionary();

        BuffData result;
        if (m_sortedBuffDatas.TryGetValue(typeID, out result))
            return result;

        return null;
    }

    private void BuildDictionary()
    {
        m_sortedBuffDatas = new Dictionary<BuffTypeID, BuffData>();
        for (var i = 0; i < m_buffDatas.Length; i++)
        {
            var bufferData = m_buffDatas[i];
            
            // 중복될 수 있지만 우선 이전 방식대로 먼저 나오는게 채용
            if (m_sortedBuffDatas.ContainsKey(bufferData.TypeID))
                continue;

            m_sortedBuffDatas.Add(bufferData.TypeID, bufferData);
        }
    }
}
