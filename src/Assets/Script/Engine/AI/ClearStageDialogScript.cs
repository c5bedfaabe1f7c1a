/*
 * Shows a region-specific dialog line in a speech bubble over its owner creature. The map ID of
 * the last cleared stage is matched against inclusive ID ranges to get a region number. That
 * region's messages come from ClearStageDialogTable, filtered by m_filteringNum. SetOwner must be
 * called before CreateBubble, which uses the owner to show the bubble.
 */
using System;
using UnityEngine;

namespace Assets.Script.Engine.AI
{
    public class ClearStageDialogScript : MonoBehaviour
    {
        public int m_filteringNum;
        public ClearStageMapIDs[] m_clearStageMapIDs;

        [Serializable]
        public class ClearStageMapIDs
        {
            public int m_fromMapID;
            public bool m_toTheEnd;
            public int m_toMapID;
            public int m_regionNum;

            public int FromMapID { get { return m_fromMapID; } }
            /// <summary>
            /// m_toTheEnd makes the range open-ended by using int.MaxValue as the upper bound.
            /// </summary>
            public int ToMapID { get { return m_toTheEnd ? int.MaxValue : m_toMapID; } }
            public int RegionNum { get { return m_regionNum; } }
        }

        private CreatureScript m_creature;
        private int m_index = -1;

        public void SetOwner(CreatureScript owner)
        {
            m_creature = owner;
        }

        private int GetCurrentRegionNum(int lastClearedMapID)
        {
            // When ranges overlap, the first matching range in array order wins; -1 means no range
            // matched. E.g. a range from 10 to 20 with region 2 returns 2 for map 15 and for map
            // 20.
            foreach (var it in m_clearStageMapIDs)
            {
                if (lastClearedMapID >= it.FromMapID && lastClearedMapID <= it.ToMapID)
                {
                    return it.RegionNum;
                }
            }

            return -1;
        }

        public void CreateBubble()
        {
            int lastClearedMapID = Engine.Instance.LastCleardMapID.RawValue;
            int regionNum = GetCurrentRegionNum(lastClearedMapID);
            if (regionNum == -1)
            {
                Debug.LogError("Cannot find Region Num for Map ID : " + lastClearedMapID);
                return;
            }

            var messages = ClearStageDialogTable.Get(m_filteringNum, regionNum);
            if (messages == null || messages.Length == 0)
            {
                Debug.LogError(string.Format(
                    "Cannot find Dialog for Map ID : {0}, Region Num : {1}",
                    lastClearedMapID,
                    regionNum)
                );
                return;
            }

            // The first line is picked at random; later calls step to the next line and wrap, e.g.
            // with length 3, index 2 becomes 0. The index persists across calls and region
            // changes, and the modulo keeps it inside the current array.
            if (m_index == -1)
            {
                m_index = UnityEngine.Random.Range(0, messages.Length);
            }
            else
            {
                m_index = ++m_index % messages.Length;
            }

            string message = messages[m_index];

            m_creature.CreateSpeechBubble(message, 5.0f, false, true);
        }
    }
}
