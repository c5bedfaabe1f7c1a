/*
 * Builds the per-map dispatch reward data from CSV rows and answers lookups by map and creature
 * count. Each row gives a map, a creature count, a finish-gem value and numbered reward columns
 * Type0/Value0/Rate0, Type1 and so on, read until IsRewardData stops. Rows for a map already seen
 * are merged into its DispatchRewardInfo through SetRewardInfo, so row order sets the order of
 * that map's finish-gem list. The static dictionary keeps entries until Clear.
 */
using System.Collections.Generic;
using System.IO;
using ServerLibrary.Packets;
using Assets.Script.Common;

public class DispatchRewardTable
{
    static readonly Dictionary<MapID, DispatchRewardInfo> m_elements = new Dictionary<MapID, DispatchRewardInfo>();

    private const string _Map_ID = "Map_ID";
    private const string _Creature_Count = "Creature_Count";
    private const string _Type = "Type";
    private const string _Value = "Value";
    private const string _Rate = "Rate";
    private const string _Finish_Gem = "Finish_Gem";

    public static void Load(MemoryStream stream)
    {
        CSVData data = CSVLoader.Load(stream);
        for (int i = 0; i < data.RowCount; ++i)
        {
            CSVRow row = data.GetRow(i);

            // Rows with no Map_ID all share the key parsed from "-1" and merge into one entry.
            MapID mapID = MapID.Parse(row.SafeGetString(_Map_ID, "-1"));
            int creatureCount = row.SafeGetInt(_Creature_Count, -1);
            int finishedGem = row.SafeGetInt(_Finish_Gem, -1);
            int rewardCount = 0;

            List<DispatchRewardInfo.DispatchRewardData> rewardDataList = new List<DispatchRewardInfo.DispatchRewardData>();
            // Example: Type0 and Type1 filled and Type2 equal to "-1" give two rewards; the loop
            // stops at the first index whose Type column is absent or "-1", so any later numbered
            // columns are ignored.
            while (IsRewardData(row, rewardCount) == true)
            {
                DispatchRewardInfo.DispatchRewardData rewardData = new DispatchRewardInfo.DispatchRewardData(
                                                       row.SafeGetEnum<RewardType>(_Type + rewardCount, RewardType.Gold),
                                                       row.SafeGetInt(_Value + rewardCount),
                                                       row.SafeGetInt(_Rate + rewardCount));

                rewardDataList.Add(rewardData);
                ++rewardCount;
            }

            if(m_elements.ContainsKey(mapID) == false)
            {
                DispatchRewardInfo dispatchRewardInfo = new DispatchRewardInfo(mapID, creatureCount, finishedGem, rewardDataList);

                m_elements.Add(mapID, dispatchRewardInfo);
            }
            else
            {
                m_elements[mapID].SetRewardInfo(creatureCount, finishedGem, rewardDataList);
            }
        }
    }

    static bool IsRewardData(CSVRow row, int count)
    {
        if(row.Exist(_Type + count) == false)
            return false;

        if (row.SafeGetString(_Type + count) == "-1")
            return false;

        return true;
    }

    public static void Clear()
    {
        m_elements.Clear();
    }

    //if -1 ? error : return Finished Gem
    public static int GetFinishGem(MapID mapId, int creatureCount)
    {
        if(m_elements.ContainsKey(mapId) == false)
            return -1;

        // Example: with gems appended for counts 1, 2 and 3, creatureCount 3 reads index 2, while
        // creatureCount 4 exceeds Count 3 and returns -1.
        if (m_elements[mapId].m_FinishGemList.Count < creatureCount)
            return -1;

        return m_elements[mapId].m_FinishGemList[creatureCount - 1];
    }

    public static List<DispatchRewardInfo.DispatchRewardData> Get(MapID mapId, int creatureCount)
    {
        // Null when either the map or the creature count has no entry.
        if (m_elements.ContainsKey(mapId) == false)
            return null;

        DispatchRewardInfo dispatchReward = m_elements[mapId];   

        if (dispatchReward.m_RewardDataDic.ContainsKey(creatureCount) == false)
            return null;

        return dispatchReward.m_RewardDataDic[creatureCount];
    }
}
