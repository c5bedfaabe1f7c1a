using ServerLibrary.Packets;
using ServerLibrary.Packets.GuildBattle;
using ServerLibrary.Packets.InfinityTower;

/// <summary>
/// Keeps the last ranking and entry information the server sent for each challenge mode (abyss
/// dungeon, async PVP league, elite raid, free for all, guild battle, infinity tower), so the
/// dialogs can show it without asking again. Each holds null until its answer has arrived.
/// </summary>
public class ChallengeModeDataManager
{
    public RankingDefenceModeInfoConfirmPacket AbyssDungeonRankingInfo { get; set; }
    public RankingLeagueInfo AsyncPVPLeagueInfo { get; set; }
    public RankingLeagueFriendScoreConfirmPacket AsyncPVPFriendsRanking { get; set; }
    public CoopEliteBattleInfoConfirmPacket EliteRaidInfoData { get; set; }
    public FreeForAllInfoConfirmPacket FreeForAllInfoConfirmPacketInfo { get; set; }
    public GuildRankingInfoConfirmPacket GuildRankingInfoData { get; set; }
    public InfinityTowerInfoConfirmPacket InfinityTowerData { get; set; }

    public void SetRankingDefenceModeInfoConfirmPacket(RankingDefenceModeInfoConfirmPacket packet)
    {
        AbyssDungeonRankingInfo = packet;
    }

    public void SetRankingLeagueInfo(RankingLeagueInfo info)
    {
        AsyncPVPLeagueInfo = info;
    }

    public void SetRankingLeagueFriendScoreConfirmPacket(RankingLeagueFriendScoreConfirmPacket packet)
    {
        AsyncPVPFriendsRanking = packet;
    }

    public void SetEliteRaidInfoConfirmPacket(CoopEliteBattleInfoConfirmPacket packet)
    {
        EliteRaidInfoData = packet;
    }

    public void SetFreeForAllInfoConfirmPacket(FreeForAllInfoConfirmPacket packet)
    {
        FreeForAllInfoConfirmPacketInfo = packet;
    }

    public void SetGuildRankingInfoConfirmPacket(GuildRankingInfoConfirmPacket packet)
    {
        GuildRankingInfoData = packet;
    }

    public void SetInfinityTowerInfoConfirmPacket(InfinityTowerInfoConfirmPacket packet)
    {
        InfinityTowerData = packet;
    }

    /// <summary>
    /// A guild battle start reports the tickets left; they are kept in the guild ranking
    /// information, which is made if it has not arrived yet.
    /// </summary>
    public void SetGuildBattleTicket(int ticketCount)
    {
        if (GuildRankingInfoData == null)
        {
            GuildRankingInfoData = new GuildRankingInfoConfirmPacket();
        }
        GuildRankingInfoData.TicketCount = ticketCount;
    }
}
