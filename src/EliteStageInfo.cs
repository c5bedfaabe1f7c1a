/*
 * Holds one elite stage's reward setup: a map ID, an append-reward type, a reward count and
 * fifteen fixed gacha reward slots, all filled once through the constructor.
 */
using System;


using ServerLibrary.Packets;

public class EliteStageInfo
{
	/// <summary>
	/// Identifies which map this reward setup belongs to.
	/// </summary>
	public MapID		ID;
	public EliteStageRewardType AppendReward;
	public Int32		Count;		//	获得几个奖励

	/// <summary>
	/// Rewards sit in fifteen separate fields, Reward0 through Reward14, rather than an array, so
	/// code reading them must name each slot.
	/// </summary>
	public GachaData Reward0;
	public GachaData Reward1;
	public GachaData Reward2;
	public GachaData Reward3;
	public GachaData Reward4;
	public GachaData Reward5;
	public GachaData Reward6;
	public GachaData Reward7;
	public GachaData Reward8;
	public GachaData Reward9;
	public GachaData Reward10;
	public GachaData Reward11;
	public GachaData Reward12;
	public GachaData Reward13;
	public GachaData Reward14;

	public	EliteStageInfo( MapID id, EliteStageRewardType type, Int32 rewardCount,
		GachaData reward0,
		GachaData reward1,
		GachaData reward2,
		GachaData reward3,
		GachaData reward4,
		GachaData reward5,
		GachaData reward6,
		GachaData reward7,
		GachaData reward8,
		GachaData reward9,
		GachaData reward10,
		GachaData reward11,
		GachaData reward12,
		GachaData reward13,
		GachaData reward14
	)
    {
        // Each argument goes straight into its matching field in order, and nothing here compares
        // Count with the slots or checks any value for null.
        ID = id;
        AppendReward = type;
        Count = rewardCount;
        Reward0 = reward0;
        Reward1 = reward1;
        Reward2 = reward2;
        Reward3 = reward3;
        Reward4 = reward4;
        Reward5 = reward5;
        Reward6 = reward6;
        Reward7 = reward7;
        Reward8 = reward8;
        Reward9 = reward9;
        Reward10 = reward10;
        Reward11 = reward11;
        Reward12 = reward12;
        Reward13 = reward13;
        Reward14 = reward14;
    }

}
