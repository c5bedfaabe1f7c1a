/*
 * Holds one map's dispatch rewards: a reward list for each creature count, and a finish-gem list
 * that grows by one value per SetRewardInfo call. A second call with the same creature count
 * replaces that count's reward list but still appends another gem value.
 */
using System.Collections.Generic;
using ServerLibrary.Packets;
using Assets.Script.Common;

public class DispatchRewardInfo
{
    public MapID m_Map_ID;

    public Dictionary<int, List<DispatchRewardData>> m_RewardDataDic = new Dictionary<int, List<DispatchRewardData>>();
    /// <summary>
    /// Indexed by call order, not by creature count; DispatchRewardTable.GetFinishGem reads entry
    /// creatureCount - 1, so it lines up only when rows arrive as counts 1, 2, 3 in order.
    /// </summary>
    public List<int> m_FinishGemList = new List<int>();

    public class DispatchRewardData
    {
        public RewardType m_type;
        public int m_value;
        public int m_rate;

        public DispatchRewardData(RewardType type, int value, int rate)
        {
            m_type = type;
            m_value = value;
            m_rate = rate;
        }
    }
    
    public DispatchRewardInfo(MapID mapID, int creatureCount, int finishedGem, List<DispatchRewardData> rewardList)
    {
        m_Map_ID = mapID;

        SetRewardInfo(creatureCount, finishedGem, rewardList);
    }

    public void SetRewardInfo(int creatureCount, int finishedGem, List<DispatchRewardData> rewardList)
    {
        if (m_RewardDataDic.ContainsKey(creatureCount) == false)
        {
            m_RewardDataDic.Add(creatureCount, rewardList);
        }
        else
        {
            m_RewardDataDic[creatureCount] = rewardList;
        }

        m_FinishGemList.Add(finishedGem);
    }
}
