/*
 * Data record for one battle reward entry: a NetID, the IsMyself and IsAIPlayer flags, rank, score
 * and contribution. All are set by the constructor and held in public mutable fields.
 */
using ServerLibrary.Packets;

public class ExplorationBattleRewardData
{
    public NetID NetID;
    public bool IsMyself;
    public bool IsAIPlayer;
	public int Rank;
	public long CurrentScore;
    public long CurrentContribution;

    public ExplorationBattleRewardData(NetID netId, bool isMyself, bool isAIPlayer, int rank, long score, long contribution)
    {
        NetID = netId;
        IsMyself = isMyself;
        IsAIPlayer = isAIPlayer;
        Rank = rank;
        CurrentScore = score;
        CurrentContribution = contribution;
    }
}
