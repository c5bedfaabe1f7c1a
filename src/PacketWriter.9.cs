using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using ServerLibrary.Packets.GuildBattle;
using ServerLibrary.Packets.GuildWarfare;

namespace ServerLibrary.Packets;

/// <summary>
/// Writers that mirror the readers of PacketReader.7.cs: each writes the same fields, in the same order
/// and widths, as its ReadStream reads them. Packets get the header, the type number and
/// WriteHeader around their fields; nested values and arrays are written bare.
/// </summary>
internal static partial class PacketWriter {
    private static void WriteStream(Writer writer, GuildAcceptConfirmPacket val) {
        WriteStream(writer, val.Result);
        WriteStream(writer, val.GuildMemberInfos);
    }
    private static void WriteStream(Writer writer, GuildAttendRequestPacket val) {
        WriteStream(writer, val.RequestKey);
    }
    private static void WriteStream(Writer writer, GuildAttendConfirmPacket val) {
        WriteStream(writer, val.Result);
        WriteStream(writer, val.TicketCount);
        WriteStream(writer, val.TicketRemainTime);
    }
    private static void WriteStream(Writer writer, GuildAttendRewardRequestPacket val) {
        WriteStream(writer, val.RequestKey);
    }
    private static void WriteStream(Writer writer, GuildAttendRewardConfirmPacket val) {
        WriteStream(writer, val.Result);
        WriteStream(writer, val.MailBoxInfos);
    }
    private static void WriteStream(Writer writer, GuildChattingNotifyPacket val) {
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.ClassID);
        WriteStream(writer, val.UserName);
        WriteStream(writer, val.CreatureName);
        WriteStream(writer, val.ChatTitleID);
        WriteStream(writer, val.Msg);
    }
    private static void WriteStream(Writer writer, GuildContributionRewardRequestPacket val) {
        WriteStream(writer, val.RequestKey);
    }
    private static void WriteStream(Writer writer, GuildContributionRewardConfirmPacket val) {
        WriteStream(writer, val.Result);
        WriteStream(writer, val.RewardID);
        WriteStream(writer, val.MailBoxInfos);
    }
    private static void WriteStream(Writer writer, GuildCreateRequestPacket val) {
        WriteStream(writer, val.GuildName);
        WriteStream(writer, val.GuildProveMethod);
        WriteStream(writer, val.RequestKey);
    }
    private static void WriteStream(Writer writer, GuildCreateConfirmPacket val) {
        WriteStream(writer, val.Result);
        WriteStream(writer, val.GuildInfo);
        WriteStream(writer, val.GuildMemberInfos);
        WriteStream(writer, val.Gold);
    }
    private static void WriteStream(Writer writer, GuildEmblemChangeRequestPacket val) {
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.GuildEmblemInfo);
        WriteStream(writer, val.RequestKey);
    }
    private static void WriteStream(Writer writer, GuildEmblemChangeConfirmPacket val) {
        WriteStream(writer, val.Result);
        WriteStream(writer, val.GuildGold);
    }
    private static void WriteStream(Writer writer, GuildForceLeaveRequestPacket val) {
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.RequestKey);
    }
    private static void WriteStream(Writer writer, GuildForceLeaveConfirmPacket val) {
        WriteStream(writer, val.Result);
    }
    private static void WriteStream(Writer writer, GuildForceLeaveNotifyPacket val) {
    }
    private static void WriteStream(Writer writer, GuildGetOnlinePartyInviteMemberInfoRequestPacket val) {
        WriteStream(writer, val.RequestKey);
    }
    private static void WriteStream(Writer writer, GuildGetOnlinePartyInviteMemberInfoConfirmPacket val) {
        WriteStream(writer, val.Result);
        WriteStream(writer, val.UserInfos);
    }
    private static void WriteStream(Writer writer, GuildGradeChangeRequestPacket val) {
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.GuildMemberGrade);
        WriteStream(writer, val.RequestKey);
    }
    private static void WriteStream(Writer writer, GuildGradeChangeConfirmPacket val) {
        WriteStream(writer, val.Result);
    }
    private static void WriteStream(Writer writer, GuildInfoRequestPacket val) {
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.IsAttend);
        WriteStream(writer, val.RequestKey);
    }
    private static void WriteStream(Writer writer, GuildInfoConfirmPacket val) {
        WriteStream(writer, val.Result);
        WriteStream(writer, val.GuildInfo);
        WriteStream(writer, val.GuildMemberInfos);
        WriteStream(writer, val.GuildAcceptInfos);
        WriteStream(writer, val.IsAttend);
    }
    private static void WriteStream(Writer writer, GuildInfoUpdateNotifyPacket val) {
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.GuildGold);
        WriteStream(writer, val.GuildLevel);
        WriteStream(writer, val.GuildExp);
        WriteStream(writer, val.RemainSec);
        WriteStream(writer, val.ShopTableID);
    }
    private static void WriteStream(Writer writer, GuildInsertNoticeBoardRequestPacket val) {
        WriteStream(writer, val.Message);
        WriteStream(writer, val.RequestKey);
    }
    private static void WriteStream(Writer writer, GuildInsertNoticeBoardConfirmPacket val) {
        WriteStream(writer, val.Result);
        WriteStream(writer, val.GuildNoticeBoardInfos);
    }
    private static void WriteStream(Writer writer, GuildJoinCancelRequestPacket val) {
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.RequestKey);
    }
    private static void WriteStream(Writer writer, GuildJoinCancelConfirmPacket val) {
        WriteStream(writer, val.Result);
    }
    private static void WriteStream(Writer writer, GuildJoinInfoRequestPacket val) {
        WriteStream(writer, val.RequestKey);
    }
    private static void WriteStream(Writer writer, GuildJoinInfoConfirmPacket val) {
        WriteStream(writer, val.Result);
        WriteStream(writer, val.GuildJoinInfos);
    }
    private static void WriteStream(Writer writer, GuildJoinRequestPacket val) {
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.RequestKey);
    }
    private static void WriteStream(Writer writer, GuildJoinConfirmPacket val) {
        WriteStream(writer, val.Result);
        WriteStream(writer, val.GuildProveMethod);
        WriteStream(writer, val.GuildInfo);
        WriteStream(writer, val.GuildMemberInfos);
        WriteStream(writer, val.GuildJoinInfo);
    }
    private static void WriteStream(Writer writer, GuildLeaderChangeRequestPacket val) {
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.RequestKey);
    }
    private static void WriteStream(Writer writer, GuildLeaderChangeConfirmPacket val) {
        WriteStream(writer, val.Result);
    }
    private static void WriteStream(Writer writer, GuildLeaveRequestPacket val) {
        WriteStream(writer, val.RequestKey);
    }
    private static void WriteStream(Writer writer, GuildLeaveConfirmPacket val) {
        WriteStream(writer, val.Result);
    }
    private static void WriteStream(Writer writer, GuildNameChangeRequestPacket val) {
        WriteStream(writer, val.GuildName);
        WriteStream(writer, val.RequestKey);
    }
    private static void WriteStream(Writer writer, GuildNameChangeConfirmPacket val) {
        WriteStream(writer, val.Result);
        WriteStream(writer, val.Gem);
    }
    private static void WriteStream(Writer writer, GuildNoticeBoardRequestPacket val) {
        WriteStream(writer, val.RequestKey);
    }
    private static void WriteStream(Writer writer, GuildNoticeBoardConfirmPacket val) {
        WriteStream(writer, val.Result);
        WriteStream(writer, val.guildNoticeBoardInfos);
    }
    private static void WriteStream(Writer writer, GuildNotifyChangeRequestPacket val) {
        WriteStream(writer, val.Notify);
        WriteStream(writer, val.RequestKey);
    }
    private static void WriteStream(Writer writer, GuildNotifyChangeConfirmPacket val) {
        WriteStream(writer, val.Result);
    }
    private static void WriteStream(Writer writer, GuildNotifyUpdateGuildInfoPacket val) {
    }
    private static void WriteStream(Writer writer, GuildProveMethodChangeRequestPacket val) {
        WriteStream(writer, val.GuildProveMethod);
        WriteStream(writer, val.RequestKey);
    }
    private static void WriteStream(Writer writer, GuildProveMethodChangeConfirmPacket val) {
        WriteStream(writer, val.Result);
    }
    private static void WriteStream(Writer writer, GuildRandomRequestPacket val) {
        WriteStream(writer, val.RequestKey);
    }
    private static void WriteStream(Writer writer, GuildRandomConfirmPacket val) {
        WriteStream(writer, val.Result);
        WriteStream(writer, val.GuildRandomInfos);
    }
    private static void WriteStream(Writer writer, GuildSearchRequestPacket val) {
        WriteStream(writer, val.GuildName);
        WriteStream(writer, val.RequestKey);
    }
    private static void WriteStream(Writer writer, GuildSearchConfirmPacket val) {
        WriteStream(writer, val.Result);
        WriteStream(writer, val.GuildRandomInfo);
    }
    private static void WriteStream(Writer writer, GuildShopOpenNotifyPacket val) {
        WriteStream(writer, val.GuildShopInfo);
    }
    private static void WriteStream(Writer writer, GuildShopOpenRequestPacket val) {
        WriteStream(writer, val.GuildShopOpenStep);
        WriteStream(writer, val.RequestKey);
    }
    private static void WriteStream(Writer writer, GuildShopOpenConfirmPacket val) {
        WriteStream(writer, val.Result);
        WriteStream(writer, val.GuildShopInfo);
        WriteStream(writer, val.GuildGold);
        WriteStream(writer, val.TotalGem);
    }
    private static void WriteStream(Writer writer, GuildBattleBuffZoneEnterPacket val) {
        WriteStream(writer, val.NetID);
    }
    private static void WriteStream(Writer writer, GuildBattleBuffZoneLeavePacket val) {
        WriteStream(writer, val.NetID);
    }
    private static void WriteStream(Writer writer, GuildBattleBuffZoneActivatePacket val) {
    }
    private static void WriteStream(Writer writer, GuildBattleBuffZoneStartPacket val) {
        WriteStream(writer, val.TeamType);
    }
    private static void WriteStream(Writer writer, GuildBattleBuffZoneCompletePacket val) {
        WriteStream(writer, val.TeamType);
    }
    private static void WriteStream(Writer writer, GuildBattleBuffZoneCancelPacket val) {
        WriteStream(writer, val.TeamType);
    }
    private static void WriteStream(Writer writer, GuildBattleJoinNotifyPacket val) {
        WriteStream(writer, val.MyGuildEmblemInfo);
        WriteStream(writer, val.TargetGuildEmblemInfo);
        WriteStream(writer, val.MyTeamRanking);
        WriteStream(writer, val.TargetTeamRanking);
    }
    private static void WriteStream(Writer writer, GuildBattleMemberInfoPacket val) {
        WriteStream(writer, val.IsHost);
        WriteStream(writer, val.MyCreaturePos);
        WriteStream(writer, val.MyCreatureInfos);
        WriteStream(writer, val.TargetCreatureInfos);
        WriteStream(writer, val.MyTeamSpawnIndexs);
        WriteStream(writer, val.TargetTeamSpawnIndexs);
        WriteStream(writer, val.MyTeamType);
        WriteStream(writer, val.TargetTeamType);
        WriteStream(writer, val.TicketCount);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.Gem);
    }
    private static void WriteStream(Writer writer, GuildBattleSearchResultNotifyPacket val) {
        WriteStream(writer, val.Result);
    }
    private static void WriteStream(Writer writer, GuildBattleStartRequestPacket val) {
        WriteStream(writer, val.MapID);
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.OpponentID);
        WriteStream(writer, val.RoomID);
        WriteStream(writer, val.UseGem);
        WriteStream(writer, val.RequestKey);
    }
    private static void WriteStream(Writer writer, GuildBattleStartConfirmPacket val) {
        WriteStream(writer, val.Result);
        WriteStream(writer, val.MatchRoomID);
    }
    private static void WriteStream(Writer writer, GuildBattleWeeklyRewardRequestPacket val) {
        WriteStream(writer, val.RequestKey);
    }
    private static void WriteStream(Writer writer, GuildBattleWeeklyRewardConfirmPacket val) {
        WriteStream(writer, val.Result);
        WriteStream(writer, val.Gem);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.HonorPoint);
        WriteStream(writer, val.MailBoxInfos);
    }
    private static void WriteStream(Writer writer, GuildRankingInfoRequestPacket val) {
        WriteStream(writer, val.RequestKey);
    }
    private static void WriteStream(Writer writer, GuildRankingInfoConfirmPacket val) {
        WriteStream(writer, val.Result);
        WriteStream(writer, val.Ranking);
        WriteStream(writer, val.RankScore);
        WriteStream(writer, val.TotalGuildCount);
        WriteStream(writer, val.IsReward);
        WriteStream(writer, val.GuildRankingInfos);
        WriteStream(writer, val.TicketCount);
    }
    private static void WriteStream(Writer writer, MultiGuildBattleStartPacket val) {
    }
    private static void WriteStream(Writer writer, MultiBattleGuildBattleScoreNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Scores);
        WriteStream(writer, val.GuildScores);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, MultiGuildBattleEndPacket val) {
        WriteStream(writer, val.Result);
        WriteStream(writer, val.Score);
        WriteStream(writer, val.Ranking);
        WriteStream(writer, val.AllScores);
        WriteStream(writer, val.GuildScores);
        WriteStream(writer, val.MyScore);
        WriteStream(writer, val.WinWithGuildMember);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.GuildPoint);
        WriteStream(writer, val.TotalMyScore);
        WriteStream(writer, val.UseTicket);
        WriteStream(writer, val.TicketCount);
    }
    private static void WriteStream(Writer writer, GuildWarfareBaseInfosRequestPacket val) {
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.RequestKey);
    }
    private static void WriteStream(Writer writer, GuildWarfareBaseInfosConfirmPacket val) {
        WriteStream(writer, val.Result);
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.HasAGIT);
        WriteStream(writer, val.ActiveBuff);
        WriteStream(writer, val.IsAgitReward);
        WriteStream(writer, val.TerritoryID);
        WriteStream(writer, val.GuildBattleRanking);
        WriteStream(writer, val.WarfareRanking);
        WriteStream(writer, val.Infos);
    }
    private static void WriteStream(Writer writer, GuildWarfareInfoRequestPacket val) {
        WriteStream(writer, val.TerritoryID);
        WriteStream(writer, val.RequestKey);
    }
    private static void WriteStream(Writer writer, GuildWarfareInfoConfirmPacket val) {
        WriteStream(writer, val.Result);
        WriteStream(writer, val.GuildInfo);
        WriteStream(writer, val.WarfareProcessType);
        WriteStream(writer, val.IsWeekReward);
        WriteStream(writer, val.TicketCount);
        WriteStream(writer, val.ApplicationGuildCount);
        WriteStream(writer, val.OccupationInfo);
        WriteStream(writer, val.ApplicationInfos);
        WriteStream(writer, val.MaxPlayUserCount);
    }
    private static void WriteStream(Writer writer, GuildWarfareJoinNotifyPacket val) {
        WriteStream(writer, val.MyGuildEmblemInfo);
        WriteStream(writer, val.TargetGuildEmblemInfo);
        WriteStream(writer, val.MyTeamRanking);
        WriteStream(writer, val.TargetTeamRanking);
        WriteStream(writer, val.MyTeamWarfareSkillInfos);
        WriteStream(writer, val.TargetTeamWarfareSkillInfos);
    }
    private static void WriteStream(Writer writer, GuildWarfareMemberInfoPacket val) {
        WriteStream(writer, val.IsHost);
        WriteStream(writer, val.MyCreaturePos);
        WriteStream(writer, val.MyCreatureInfos);
        WriteStream(writer, val.TargetCreatureInfos);
        WriteStream(writer, val.MyTeamSpawnIndexs);
        WriteStream(writer, val.TargetTeamSpawnIndexs);
        WriteStream(writer, val.MyTeamType);
        WriteStream(writer, val.TargetTeamType);
        WriteStream(writer, val.TicketCount);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.Gem);
    }
    private static void WriteStream(Writer writer, GuildWarfareRegistRequestPacket val) {
        WriteStream(writer, val.TerritoryID);
        WriteStream(writer, val.RequestKey);
    }
    private static void WriteStream(Writer writer, GuildWarfareRegistConfirmPacket val) {
        WriteStream(writer, val.Result);
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.TerritoryID);
        WriteStream(writer, val.WarfareProcessType);
    }
    private static void WriteStream(Writer writer, GuildWarfareStartRequestPacket val) {
        WriteStream(writer, val.MapID);
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.OpponentID);
        WriteStream(writer, val.RoomID);
        WriteStream(writer, val.TerritoryID);
        WriteStream(writer, val.UsingBless);
        WriteStream(writer, val.WarfareSkillInfos);
        WriteStream(writer, val.RequestKey);
    }
    private static void WriteStream(Writer writer, GuildWarfareStartConfirmPacket val) {
        WriteStream(writer, val.Result);
        WriteStream(writer, val.MatchRoomID);
    }
    private static void WriteStream(Writer writer, MultiGuildWarfareStartPacket val) {
    }
}
