/*
 * Holds one participant's multi-battle result: gacha outcome, damage percent, rank, and flags for
 * the local player and for an AI. An omitted userID is left at UserID's default value.
 */
using ServerLibrary.Packets;

public class MultiBattleRewardData
{
    public NetID NetID;
    public GachaResult GachaResult;
    public bool IsMyself;
    public int DamagePercent;
    public int Rank;
    public bool IsAIPlayer;
    public UserID UserId;

    public MultiBattleRewardData(NetID netId, GachaResult gachaResult, bool isMySelf, int damagePercent, int rank, bool isAIPlayer, UserID userID = new UserID())
    {
        NetID = netId;
        GachaResult = gachaResult;
        IsMyself = isMySelf;
        DamagePercent = damagePercent;
        Rank = rank;
        IsAIPlayer = isAIPlayer;
        UserId = userID;
    }
}
