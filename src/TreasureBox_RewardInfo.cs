using System.Collections.Generic;
using Assets.Script.Common;

/// <summary>
/// A kind of treasure box: its name and icon, how long it takes to open (seconds), the gem cost of
/// opening it at once, and what it may give.
/// </summary>
public class TreasureBox_RewardInfo
{
    public int Box_ID;
    public string Box_Name;
    public string Icon_Name;
    public int Open_Time;
    public int Open_Cost;
    public List<RewardItem> Rewardinfos = new List<RewardItem>();

    public TreasureBox_RewardInfo(int boxID, string boxName, string iconName, int openTime, int openCost)
    {
        Box_ID = boxID;
        Box_Name = boxName;
        Icon_Name = iconName;
        Open_Time = openTime;
        Open_Cost = openCost;
    }

    /// <summary>
    /// One reward a box may give; ID is the amount for currencies and the package item id else.
    /// </summary>
    public class RewardItem
    {
        public RewardType Reward_Type;
        public int ID;
        public string Icon;

        public RewardItem(RewardType rewardType, int id, string icon)
        {
            Reward_Type = rewardType;
            ID = id;
            Icon = icon;
        }
    }
}
