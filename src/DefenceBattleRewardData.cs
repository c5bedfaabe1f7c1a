/*
 * Plain record of one participant's result in a defence battle: its NetID, whether it is the local
 * player or an AI player, and its rank and score.
 */
using ServerLibrary.Packets;

using UnityEngine;

public class DefenceBattleRewardData{
	public NetID NetID;
	public bool IsMyself;
	public bool IsAIPlayer;
	public int Rank;
	public long CurrentScore;

	public DefenceBattleRewardData( NetID netId, bool isMyself, bool isAIPlayer, int rank, long score ){
		NetID = netId;
		IsMyself = isMyself;
		IsAIPlayer = isAIPlayer;
		Rank = rank;
		CurrentScore = score;
	}
}
