/*
 * Loads treasure box definitions from CSV into a static map keyed by Box_ID. Each entry holds a
 * name, an icon, the open time, the open cost and a list of rewards. ColumnNames and Load share
 * the slot numbering from 1 to RewardCount, so the headers run Reward_Type_1, Reward_ID_1,
 * Reward_Icon_1 up to Reward_Icon_8, 29 names in all. To reload, call Clear first, because a
 * Box_ID that is already present makes Add throw.
 */
using System.IO;
using System.Collections.Generic;
using Assets.Script.Common;

/// <summary>
/// Treasure box kinds keyed by Box_ID (the box item's table id, from 1). Each row lists up to
/// RewardCount rewards as Reward_Type_1/Reward_ID_1/Reward_Icon_1 and on; a slot with an empty
/// type is skipped.
/// </summary>
public static class TreasureBox_RewardTable
{
    /// <summary>
    /// Changing this value changes both the expected headers and how many slots Load reads.
    /// </summary>
    public const int RewardCount = 8;

    private const string _Box_ID = "Box_ID";
    private const string _Box_Name = "Box_Name";
    private const string _Icon_Name = "Icon_Name";
    private const string _Open_Time = "Open_Time";
    private const string _Open_Cost = "Open_Cost";
    private const string _Reward_Type = "Reward_Type_";
    private const string _Reward_ID = "Reward_ID_";
    private const string _Reward_Icon = "Reward_Icon_";

    private static readonly Dictionary<int, TreasureBox_RewardInfo> m_elements = new Dictionary<int, TreasureBox_RewardInfo>();

    public static string[] ColumnNames
    {
        get
        {
            var names = new List<string> { _Box_ID, _Box_Name, _Icon_Name, _Open_Time, _Open_Cost };
            for (int i = 1; i <= RewardCount; i++)
            {
                names.Add(_Reward_Type + i);
                names.Add(_Reward_ID + i);
                names.Add(_Reward_Icon + i);
            }
            return names.ToArray();
        }
    }

    public static void Load(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream);

        for (int i = 0; i < csvData.RowCount; i++)
        {
            CSVRow row = csvData.GetRow(i);
            var info = new TreasureBox_RewardInfo(row.GetInt(_Box_ID), row.GetString(_Box_Name), row.GetString(_Icon_Name), row.GetInt(_Open_Time), row.GetInt(_Open_Cost));
            for (int n = 1; n <= RewardCount; n++)
            {
                bool isExist;
                // Only the type cell decides whether a slot is kept. For example, if Reward_Type_3
                // is empty but Reward_Type_4 is set, the list gets slots 1, 2 and 4, so a reward's
                // position in the list need not match its slot number.
                var type = row.SafeGetEnum(_Reward_Type + n, default(RewardType), out isExist);
                if (!isExist)
                {
                    continue;
                }
                info.Rewardinfos.Add(new TreasureBox_RewardInfo.RewardItem(type, row.SafeGetInt(_Reward_ID + n), row.SafeGetString(_Reward_Icon + n)));
            }
            m_elements.Add(info.Box_ID, info);
        }
    }

    /// <summary>
    /// Null for a box id with no row.
    /// </summary>
    public static TreasureBox_RewardInfo GetTreasureBoxRewardInfo(int boxID)
    {
        TreasureBox_RewardInfo info;
        return m_elements.TryGetValue(boxID, out info) ? info : null;
    }

    public static void Clear()
    {
        m_elements.Clear();
    }
}
