/*
 * Looks up a buff type for a pair of class IDs from a serialized array of entries. A pair matches
 * in either order. The first matching entry wins, and null means no buff.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class TagBuffTable : MonoBehaviour
{
    [Serializable]
    public class TagBuffData
    {
        public int classId0;
        public int classId1;
        public int buffTypeId;
    }

    public TagBuffData[] m_tagBuffDatas; //클래스ID, 서브클래스ID, 버프ID 순

    //--------------------------------------------------------------------------------
    public TagBuffData GetBuffData(int classId0, int classId1)
    {
        if(m_tagBuffDatas == null)
        {
            return null;
        }

        for (int i = 0; i < m_tagBuffDatas.Length; ++i)
        {
            TagBuffData it = m_tagBuffDatas[i];

            if (it.classId0 == classId0 && it.classId1 == classId1)
            {
                return it;
            }
            else if (it.classId0 == classId1 && it.classId1 == classId0)
            {
                return it;
            }
        }

        return null;
    }
}
