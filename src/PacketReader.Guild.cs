/*
 * Reads guild, guild battle and guild warfare packets from a Reader, with one ReadStream overload
 * per packet type that hands the packet back through an out parameter. Each overload first creates
 * the packet and then fills its fields by calling ReadStream again on each field. The compiler
 * picks the nested overload from each field's declared type. The reader is consumed strictly in
 * the order of those calls, so that order is the wire layout and must match the order the sender
 * wrote. Every request packet read here ends with RequestKey, every confirm packet starts with
 * Result, and five packets read nothing at all.
 */
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using ServerLibrary.Packets.GuildBattle;
using ServerLibrary.Packets.GuildWarfare;

namespace ServerLibrary.Packets;

internal static partial class PacketReader
{
    /// <summary>
    /// Result is read before the member list. The list goes through the overload chosen by the type
    /// of GuildMemberInfos, so that overload alone decides how the list's length is read and how
    /// many bytes it consumes.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildAcceptConfirmPacket result)
    {
        // The instance has to exist before any field is read, because every following call writes
        // straight into a field of result. This assignment also satisfies the out parameter before
        // any read can fail.
        result = new GuildAcceptConfirmPacket();
        // Result comes first in every confirm packet read here. The fields after it are still read
        // in full whatever Result holds, because none of these methods branch on it.
        ReadStream(reader, out result.Result);
        ReadStream(reader, out result.GuildMemberInfos);
    }

    /// <summary>
    /// The body is RequestKey alone, so the reader moves past exactly one value of that field's
    /// type.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildAttendRequestPacket result)
    {
        result = new GuildAttendRequestPacket();
        ReadStream(reader, out result.RequestKey);
    }

    /// <summary>
    /// TicketCount and TicketRemainTime are read back to back. If this order differed from the
    /// sender's, each would take the other's value, and if their types differ in size, every later
    /// read would start at the wrong position.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildAttendConfirmPacket result)
    {
        result = new GuildAttendConfirmPacket();
        ReadStream(reader, out result.Result);
        ReadStream(reader, out result.TicketCount);
        ReadStream(reader, out result.TicketRemainTime);
    }

    private static void ReadStream(Reader reader, out GuildAttendRewardRequestPacket result)
    {
        result = new GuildAttendRewardRequestPacket();
        ReadStream(reader, out result.RequestKey);
    }

    /// <summary>
    /// Result, then MailBoxInfos. The same two fields, in the same order, open the contribution
    /// reward confirm below, which puts RewardID between them.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildAttendRewardConfirmPacket result)
    {
        result = new GuildAttendRewardConfirmPacket();
        ReadStream(reader, out result.Result);
        ReadStream(reader, out result.MailBoxInfos);
    }

    /// <summary>
    /// A notify packet with no Result, so reading starts directly at UserID. The six fields follow
    /// in this order, and changing the type of any field such as UserName or Msg changes which
    /// overload reads it and how far the reader advances.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildChattingNotifyPacket result)
    {
        result = new GuildChattingNotifyPacket();
        ReadStream(reader, out result.UserID);
        ReadStream(reader, out result.ClassID);
        ReadStream(reader, out result.UserName);
        ReadStream(reader, out result.CreatureName);
        ReadStream(reader, out result.ChatTitleID);
        ReadStream(reader, out result.Msg);
    }

    private static void ReadStream(Reader reader, out GuildContributionRewardRequestPacket result)
    {
        result = new GuildContributionRewardRequestPacket();
        ReadStream(reader, out result.RequestKey);
    }

    /// <summary>
    /// RewardID sits between Result and the mailbox list. The list can only be read correctly once
    /// RewardID has consumed exactly its own bytes.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildContributionRewardConfirmPacket result)
    {
        result = new GuildContributionRewardConfirmPacket();
        ReadStream(reader, out result.Result);
        ReadStream(reader, out result.RewardID);
        ReadStream(reader, out result.MailBoxInfos);
    }

    /// <summary>
    /// GuildProveMethod is read between the name and RequestKey. The same field name appears in the
    /// join confirm and the prove-method change request, each read by the overload for its declared
    /// type.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildCreateRequestPacket result)
    {
        result = new GuildCreateRequestPacket();
        ReadStream(reader, out result.GuildName);
        ReadStream(reader, out result.GuildProveMethod);
        ReadStream(reader, out result.RequestKey);
    }

    /// <summary>
    /// Four fields: the single GuildInfo record, then the member list, then Gold. Gold is read only
    /// after both overloads before it have consumed exactly their bytes.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildCreateConfirmPacket result)
    {
        result = new GuildCreateConfirmPacket();
        ReadStream(reader, out result.Result);
        ReadStream(reader, out result.GuildInfo);
        ReadStream(reader, out result.GuildMemberInfos);
        ReadStream(reader, out result.Gold);
    }

    /// <summary>
    /// UserID comes before the emblem record here. The confirm below returns only Result and
    /// GuildGold.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildEmblemChangeRequestPacket result)
    {
        result = new GuildEmblemChangeRequestPacket();
        ReadStream(reader, out result.UserID);
        ReadStream(reader, out result.GuildEmblemInfo);
        ReadStream(reader, out result.RequestKey);
    }

    private static void ReadStream(Reader reader, out GuildEmblemChangeConfirmPacket result)
    {
        result = new GuildEmblemChangeConfirmPacket();
        ReadStream(reader, out result.Result);
        ReadStream(reader, out result.GuildGold);
    }

    /// <summary>
    /// The target UserID is read before RequestKey, the same two-field layout as the leader change
    /// request further down.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildForceLeaveRequestPacket result)
    {
        result = new GuildForceLeaveRequestPacket();
        ReadStream(reader, out result.UserID);
        ReadStream(reader, out result.RequestKey);
    }

    private static void ReadStream(Reader reader, out GuildForceLeaveConfirmPacket result)
    {
        result = new GuildForceLeaveConfirmPacket();
        ReadStream(reader, out result.Result);
    }

    /// <summary>
    /// The reader is never touched, so this packet takes no bytes from the stream and keeps
    /// whatever values construction gives its fields.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildForceLeaveNotifyPacket result)
    {
        result = new GuildForceLeaveNotifyPacket();
    }

    private static void ReadStream(Reader reader, out GuildGetOnlinePartyInviteMemberInfoRequestPacket result)
    {
        result = new GuildGetOnlinePartyInviteMemberInfoRequestPacket();
        ReadStream(reader, out result.RequestKey);
    }

    private static void ReadStream(Reader reader, out GuildGetOnlinePartyInviteMemberInfoConfirmPacket result)
    {
        result = new GuildGetOnlinePartyInviteMemberInfoConfirmPacket();
        ReadStream(reader, out result.Result);
        ReadStream(reader, out result.UserInfos);
    }

    /// <summary>
    /// UserID, then GuildMemberGrade, then RequestKey. The grade is read by the overload for its
    /// own field type.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildGradeChangeRequestPacket result)
    {
        result = new GuildGradeChangeRequestPacket();
        ReadStream(reader, out result.UserID);
        ReadStream(reader, out result.GuildMemberGrade);
        ReadStream(reader, out result.RequestKey);
    }

    private static void ReadStream(Reader reader, out GuildGradeChangeConfirmPacket result)
    {
        result = new GuildGradeChangeConfirmPacket();
        ReadStream(reader, out result.Result);
    }

    /// <summary>
    /// IsAttend is read between GuildID and RequestKey here, while GuildInfoConfirmPacket reads a
    /// field of the same name last, after its two lists.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildInfoRequestPacket result)
    {
        result = new GuildInfoRequestPacket();
        ReadStream(reader, out result.GuildID);
        ReadStream(reader, out result.IsAttend);
        ReadStream(reader, out result.RequestKey);
    }

    /// <summary>
    /// Five fields. The member list and the accept list are read one after the other, so IsAttend
    /// is read only once both lists have been fully consumed.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildInfoConfirmPacket result)
    {
        result = new GuildInfoConfirmPacket();
        ReadStream(reader, out result.Result);
        ReadStream(reader, out result.GuildInfo);
        ReadStream(reader, out result.GuildMemberInfos);
        ReadStream(reader, out result.GuildAcceptInfos);
        ReadStream(reader, out result.IsAttend);
    }

    /// <summary>
    /// Seven fields with no Result, starting at UserID. GuildGold, GuildLevel, GuildExp, RemainSec
    /// and ShopTableID are read in exactly this order, and a change to any field's type shifts
    /// every read after it.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildInfoUpdateNotifyPacket result)
    {
        result = new GuildInfoUpdateNotifyPacket();
        ReadStream(reader, out result.UserID);
        ReadStream(reader, out result.GuildID);
        ReadStream(reader, out result.GuildGold);
        ReadStream(reader, out result.GuildLevel);
        ReadStream(reader, out result.GuildExp);
        ReadStream(reader, out result.RemainSec);
        ReadStream(reader, out result.ShopTableID);
    }

    private static void ReadStream(Reader reader, out GuildInsertNoticeBoardRequestPacket result)
    {
        result = new GuildInsertNoticeBoardRequestPacket();
        ReadStream(reader, out result.Message);
        ReadStream(reader, out result.RequestKey);
    }

    /// <summary>
    /// Result, then the notice board list. The notice board confirm below uses the same layout
    /// under a differently spelled field.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildInsertNoticeBoardConfirmPacket result)
    {
        result = new GuildInsertNoticeBoardConfirmPacket();
        ReadStream(reader, out result.Result);
        ReadStream(reader, out result.GuildNoticeBoardInfos);
    }

    /// <summary>
    /// The join cancel and join requests share one layout: GuildID, then RequestKey.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildJoinCancelRequestPacket result)
    {
        result = new GuildJoinCancelRequestPacket();
        ReadStream(reader, out result.GuildID);
        ReadStream(reader, out result.RequestKey);
    }

    private static void ReadStream(Reader reader, out GuildJoinCancelConfirmPacket result)
    {
        result = new GuildJoinCancelConfirmPacket();
        ReadStream(reader, out result.Result);
    }

    private static void ReadStream(Reader reader, out GuildJoinInfoRequestPacket result)
    {
        result = new GuildJoinInfoRequestPacket();
        ReadStream(reader, out result.RequestKey);
    }

    /// <summary>
    /// Reads the list field GuildJoinInfos. GuildJoinConfirmPacket below reads the single
    /// GuildJoinInfo instead, through whatever overload matches that field's type.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildJoinInfoConfirmPacket result)
    {
        result = new GuildJoinInfoConfirmPacket();
        ReadStream(reader, out result.Result);
        ReadStream(reader, out result.GuildJoinInfos);
    }

    private static void ReadStream(Reader reader, out GuildJoinRequestPacket result)
    {
        result = new GuildJoinRequestPacket();
        ReadStream(reader, out result.GuildID);
        ReadStream(reader, out result.RequestKey);
    }

    /// <summary>
    /// Five fields. GuildProveMethod is read right after Result, then the guild record, the member
    /// list and the single join info, in this order.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildJoinConfirmPacket result)
    {
        result = new GuildJoinConfirmPacket();
        ReadStream(reader, out result.Result);
        ReadStream(reader, out result.GuildProveMethod);
        ReadStream(reader, out result.GuildInfo);
        ReadStream(reader, out result.GuildMemberInfos);
        ReadStream(reader, out result.GuildJoinInfo);
    }

    private static void ReadStream(Reader reader, out GuildLeaderChangeRequestPacket result)
    {
        result = new GuildLeaderChangeRequestPacket();
        ReadStream(reader, out result.UserID);
        ReadStream(reader, out result.RequestKey);
    }

    private static void ReadStream(Reader reader, out GuildLeaderChangeConfirmPacket result)
    {
        result = new GuildLeaderChangeConfirmPacket();
        ReadStream(reader, out result.Result);
    }

    private static void ReadStream(Reader reader, out GuildLeaveRequestPacket result)
    {
        result = new GuildLeaveRequestPacket();
        ReadStream(reader, out result.RequestKey);
    }

    private static void ReadStream(Reader reader, out GuildLeaveConfirmPacket result)
    {
        result = new GuildLeaveConfirmPacket();
        ReadStream(reader, out result.Result);
    }

    /// <summary>
    /// GuildName is read first here, the same position it holds in the create and search requests.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildNameChangeRequestPacket result)
    {
        result = new GuildNameChangeRequestPacket();
        ReadStream(reader, out result.GuildName);
        ReadStream(reader, out result.RequestKey);
    }

    /// <summary>
    /// Returns Gem after Result. Other confirms in this file return gold values instead, for
    /// example GuildEmblemChangeConfirmPacket with GuildGold.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildNameChangeConfirmPacket result)
    {
        result = new GuildNameChangeConfirmPacket();
        ReadStream(reader, out result.Result);
        ReadStream(reader, out result.Gem);
    }

    private static void ReadStream(Reader reader, out GuildNoticeBoardRequestPacket result)
    {
        result = new GuildNoticeBoardRequestPacket();
        ReadStream(reader, out result.RequestKey);
    }

    /// <summary>
    /// Result, then guildNoticeBoardInfos, read by the overload for that field's type.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildNoticeBoardConfirmPacket result)
    {
        result = new GuildNoticeBoardConfirmPacket();
        ReadStream(reader, out result.Result);
        ReadStream(reader, out result.guildNoticeBoardInfos);
    }

    /// <summary>
    /// Notify is read before RequestKey. The matching confirm carries Result only.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildNotifyChangeRequestPacket result)
    {
        result = new GuildNotifyChangeRequestPacket();
        ReadStream(reader, out result.Notify);
        ReadStream(reader, out result.RequestKey);
    }

    private static void ReadStream(Reader reader, out GuildNotifyChangeConfirmPacket result)
    {
        result = new GuildNotifyChangeConfirmPacket();
        ReadStream(reader, out result.Result);
    }

    /// <summary>
    /// Reads nothing from the reader, like GuildForceLeaveNotifyPacket.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildNotifyUpdateGuildInfoPacket result)
    {
        result = new GuildNotifyUpdateGuildInfoPacket();
    }

    private static void ReadStream(Reader reader, out GuildProveMethodChangeRequestPacket result)
    {
        result = new GuildProveMethodChangeRequestPacket();
        ReadStream(reader, out result.GuildProveMethod);
        ReadStream(reader, out result.RequestKey);
    }

    private static void ReadStream(Reader reader, out GuildProveMethodChangeConfirmPacket result)
    {
        result = new GuildProveMethodChangeConfirmPacket();
        ReadStream(reader, out result.Result);
    }

    private static void ReadStream(Reader reader, out GuildRandomRequestPacket result)
    {
        result = new GuildRandomRequestPacket();
        ReadStream(reader, out result.RequestKey);
    }

    /// <summary>
    /// Reads the list GuildRandomInfos. GuildSearchConfirmPacket reads the single GuildRandomInfo
    /// instead, so the two confirms consume different shapes after Result.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildRandomConfirmPacket result)
    {
        result = new GuildRandomConfirmPacket();
        ReadStream(reader, out result.Result);
        ReadStream(reader, out result.GuildRandomInfos);
    }

    private static void ReadStream(Reader reader, out GuildSearchRequestPacket result)
    {
        result = new GuildSearchRequestPacket();
        ReadStream(reader, out result.GuildName);
        ReadStream(reader, out result.RequestKey);
    }

    private static void ReadStream(Reader reader, out GuildSearchConfirmPacket result)
    {
        result = new GuildSearchConfirmPacket();
        ReadStream(reader, out result.Result);
        ReadStream(reader, out result.GuildRandomInfo);
    }

    /// <summary>
    /// A notify with GuildShopInfo as its only field. GuildShopOpenConfirmPacket reads the same
    /// field after Result and follows it with GuildGold and TotalGem.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildShopOpenNotifyPacket result)
    {
        result = new GuildShopOpenNotifyPacket();
        ReadStream(reader, out result.GuildShopInfo);
    }

    /// <summary>
    /// GuildShopOpenStep, then RequestKey. The step is read by the overload for its declared type.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildShopOpenRequestPacket result)
    {
        result = new GuildShopOpenRequestPacket();
        ReadStream(reader, out result.GuildShopOpenStep);
        ReadStream(reader, out result.RequestKey);
    }

    private static void ReadStream(Reader reader, out GuildShopOpenConfirmPacket result)
    {
        result = new GuildShopOpenConfirmPacket();
        ReadStream(reader, out result.Result);
        ReadStream(reader, out result.GuildShopInfo);
        ReadStream(reader, out result.GuildGold);
        ReadStream(reader, out result.TotalGem);
    }

    /// <summary>
    /// Enter and leave each read only NetID. Start, complete and cancel each read only TeamType,
    /// and activate reads nothing.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildBattleBuffZoneEnterPacket result)
    {
        result = new GuildBattleBuffZoneEnterPacket();
        ReadStream(reader, out result.NetID);
    }

    private static void ReadStream(Reader reader, out GuildBattleBuffZoneLeavePacket result)
    {
        result = new GuildBattleBuffZoneLeavePacket();
        ReadStream(reader, out result.NetID);
    }

    /// <summary>
    /// No bytes are read, so only the packet's arrival carries information.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildBattleBuffZoneActivatePacket result)
    {
        result = new GuildBattleBuffZoneActivatePacket();
    }

    private static void ReadStream(Reader reader, out GuildBattleBuffZoneStartPacket result)
    {
        result = new GuildBattleBuffZoneStartPacket();
        ReadStream(reader, out result.TeamType);
    }

    private static void ReadStream(Reader reader, out GuildBattleBuffZoneCompletePacket result)
    {
        result = new GuildBattleBuffZoneCompletePacket();
        ReadStream(reader, out result.TeamType);
    }

    private static void ReadStream(Reader reader, out GuildBattleBuffZoneCancelPacket result)
    {
        result = new GuildBattleBuffZoneCancelPacket();
        ReadStream(reader, out result.TeamType);
    }

    /// <summary>
    /// Each My/Target pair is read own side first, for the emblem and then for the ranking.
    /// GuildWarfareJoinNotifyPacket reads these four fields in the same order and then adds two
    /// skill lists.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildBattleJoinNotifyPacket result)
    {
        result = new GuildBattleJoinNotifyPacket();
        ReadStream(reader, out result.MyGuildEmblemInfo);
        ReadStream(reader, out result.TargetGuildEmblemInfo);
        ReadStream(reader, out result.MyTeamRanking);
        ReadStream(reader, out result.TargetTeamRanking);
    }

    /// <summary>
    /// Eleven fields. GuildWarfareMemberInfoPacket reads the same eleven in the same order, but the
    /// two are separate methods, so editing one layout does not change the other. TicketCount, Gold
    /// and Gem are read last, in that order.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildBattleMemberInfoPacket result)
    {
        result = new GuildBattleMemberInfoPacket();
        ReadStream(reader, out result.IsHost);
        ReadStream(reader, out result.MyCreaturePos);
        ReadStream(reader, out result.MyCreatureInfos);
        ReadStream(reader, out result.TargetCreatureInfos);
        ReadStream(reader, out result.MyTeamSpawnIndexs);
        ReadStream(reader, out result.TargetTeamSpawnIndexs);
        ReadStream(reader, out result.MyTeamType);
        ReadStream(reader, out result.TargetTeamType);
        ReadStream(reader, out result.TicketCount);
        ReadStream(reader, out result.Gold);
        ReadStream(reader, out result.Gem);
    }

    private static void ReadStream(Reader reader, out GuildBattleSearchResultNotifyPacket result)
    {
        result = new GuildBattleSearchResultNotifyPacket();
        ReadStream(reader, out result.Result);
    }

    /// <summary>
    /// MapID, GuildID, OpponentID and RoomID form the same leading sequence as
    /// GuildWarfareStartRequestPacket. After them this request reads UseGem, then RequestKey.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildBattleStartRequestPacket result)
    {
        result = new GuildBattleStartRequestPacket();
        ReadStream(reader, out result.MapID);
        ReadStream(reader, out result.GuildID);
        ReadStream(reader, out result.OpponentID);
        ReadStream(reader, out result.RoomID);
        ReadStream(reader, out result.UseGem);
        ReadStream(reader, out result.RequestKey);
    }

    /// <summary>
    /// Result, then MatchRoomID, the same layout as GuildWarfareStartConfirmPacket.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildBattleStartConfirmPacket result)
    {
        result = new GuildBattleStartConfirmPacket();
        ReadStream(reader, out result.Result);
        ReadStream(reader, out result.MatchRoomID);
    }

    private static void ReadStream(Reader reader, out GuildBattleWeeklyRewardRequestPacket result)
    {
        result = new GuildBattleWeeklyRewardRequestPacket();
        ReadStream(reader, out result.RequestKey);
    }

    /// <summary>
    /// Gem is read before Gold here, whereas the member info packets read Gold before Gem. Copying
    /// one order into the other method would swap the two values.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildBattleWeeklyRewardConfirmPacket result)
    {
        result = new GuildBattleWeeklyRewardConfirmPacket();
        ReadStream(reader, out result.Result);
        ReadStream(reader, out result.Gem);
        ReadStream(reader, out result.Gold);
        ReadStream(reader, out result.HonorPoint);
        ReadStream(reader, out result.MailBoxInfos);
    }

    private static void ReadStream(Reader reader, out GuildRankingInfoRequestPacket result)
    {
        result = new GuildRankingInfoRequestPacket();
        ReadStream(reader, out result.RequestKey);
    }

    /// <summary>
    /// Seven fields. The GuildRankingInfos list sits between IsReward and TicketCount, so
    /// TicketCount is read correctly only if the list overload consumes exactly the list's bytes.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildRankingInfoConfirmPacket result)
    {
        result = new GuildRankingInfoConfirmPacket();
        ReadStream(reader, out result.Result);
        ReadStream(reader, out result.Ranking);
        ReadStream(reader, out result.RankScore);
        ReadStream(reader, out result.TotalGuildCount);
        ReadStream(reader, out result.IsReward);
        ReadStream(reader, out result.GuildRankingInfos);
        ReadStream(reader, out result.TicketCount);
    }

    /// <summary>
    /// Nothing is read, matching MultiGuildWarfareStartPacket at the end of this file.
    /// </summary>
    private static void ReadStream(Reader reader, out MultiGuildBattleStartPacket result)
    {
        result = new MultiGuildBattleStartPacket();
    }

    /// <summary>
    /// Two lists read in order: the Scores list first, then GuildScores.
    /// </summary>
    private static void ReadStream(Reader reader, out MultiBattleGuildBattleScoreNotifyPacket result)
    {
        result = new MultiBattleGuildBattleScoreNotifyPacket();
        ReadStream(reader, out result.Scores);
        ReadStream(reader, out result.GuildScores);
    }

    /// <summary>
    /// Twelve fields, from Result to TicketCount. Score, MyScore and TotalMyScore are three
    /// separate fields at the second, sixth and tenth positions, and UseTicket comes directly
    /// before TicketCount.
    /// </summary>
    private static void ReadStream(Reader reader, out MultiGuildBattleEndPacket result)
    {
        result = new MultiGuildBattleEndPacket();
        ReadStream(reader, out result.Result);
        ReadStream(reader, out result.Score);
        ReadStream(reader, out result.Ranking);
        ReadStream(reader, out result.AllScores);
        ReadStream(reader, out result.GuildScores);
        ReadStream(reader, out result.MyScore);
        ReadStream(reader, out result.WinWithGuildMember);
        ReadStream(reader, out result.Gold);
        ReadStream(reader, out result.GuildPoint);
        ReadStream(reader, out result.TotalMyScore);
        ReadStream(reader, out result.UseTicket);
        ReadStream(reader, out result.TicketCount);
    }

    /// <summary>
    /// GuildID, then RequestKey. The confirm echoes GuildID back after Result.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildWarfareBaseInfosRequestPacket result)
    {
        result = new GuildWarfareBaseInfosRequestPacket();
        ReadStream(reader, out result.GuildID);
        ReadStream(reader, out result.RequestKey);
    }

    /// <summary>
    /// Nine fields, from Result to the Infos list. The three flags HasAGIT, ActiveBuff and
    /// IsAgitReward are read consecutively, ahead of TerritoryID and the two rankings.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildWarfareBaseInfosConfirmPacket result)
    {
        result = new GuildWarfareBaseInfosConfirmPacket();
        ReadStream(reader, out result.Result);
        ReadStream(reader, out result.GuildID);
        ReadStream(reader, out result.HasAGIT);
        ReadStream(reader, out result.ActiveBuff);
        ReadStream(reader, out result.IsAgitReward);
        ReadStream(reader, out result.TerritoryID);
        ReadStream(reader, out result.GuildBattleRanking);
        ReadStream(reader, out result.WarfareRanking);
        ReadStream(reader, out result.Infos);
    }

    /// <summary>
    /// TerritoryID, then RequestKey, the same layout as GuildWarfareRegistRequestPacket.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildWarfareInfoRequestPacket result)
    {
        result = new GuildWarfareInfoRequestPacket();
        ReadStream(reader, out result.TerritoryID);
        ReadStream(reader, out result.RequestKey);
    }

    /// <summary>
    /// Nine fields. ApplicationGuildCount and the ApplicationInfos list are read as independent
    /// fields, and this method does not compare them. MaxPlayUserCount is read only after
    /// OccupationInfo and the list have been consumed.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildWarfareInfoConfirmPacket result)
    {
        result = new GuildWarfareInfoConfirmPacket();
        ReadStream(reader, out result.Result);
        ReadStream(reader, out result.GuildInfo);
        ReadStream(reader, out result.WarfareProcessType);
        ReadStream(reader, out result.IsWeekReward);
        ReadStream(reader, out result.TicketCount);
        ReadStream(reader, out result.ApplicationGuildCount);
        ReadStream(reader, out result.OccupationInfo);
        ReadStream(reader, out result.ApplicationInfos);
        ReadStream(reader, out result.MaxPlayUserCount);
    }

    /// <summary>
    /// The first four fields match GuildBattleJoinNotifyPacket exactly. Each side's skill list
    /// follows, own team first.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildWarfareJoinNotifyPacket result)
    {
        result = new GuildWarfareJoinNotifyPacket();
        ReadStream(reader, out result.MyGuildEmblemInfo);
        ReadStream(reader, out result.TargetGuildEmblemInfo);
        ReadStream(reader, out result.MyTeamRanking);
        ReadStream(reader, out result.TargetTeamRanking);
        ReadStream(reader, out result.MyTeamWarfareSkillInfos);
        ReadStream(reader, out result.TargetTeamWarfareSkillInfos);
    }

    private static void ReadStream(Reader reader, out GuildWarfareMemberInfoPacket result)
    {
        result = new GuildWarfareMemberInfoPacket();
        ReadStream(reader, out result.IsHost);
        ReadStream(reader, out result.MyCreaturePos);
        ReadStream(reader, out result.MyCreatureInfos);
        ReadStream(reader, out result.TargetCreatureInfos);
        ReadStream(reader, out result.MyTeamSpawnIndexs);
        ReadStream(reader, out result.TargetTeamSpawnIndexs);
        ReadStream(reader, out result.MyTeamType);
        ReadStream(reader, out result.TargetTeamType);
        ReadStream(reader, out result.TicketCount);
        ReadStream(reader, out result.Gold);
        ReadStream(reader, out result.Gem);
    }

    private static void ReadStream(Reader reader, out GuildWarfareRegistRequestPacket result)
    {
        result = new GuildWarfareRegistRequestPacket();
        ReadStream(reader, out result.TerritoryID);
        ReadStream(reader, out result.RequestKey);
    }

    /// <summary>
    /// After Result come GuildID, TerritoryID and WarfareProcessType. WarfareProcessType is also
    /// read, at the third position, in GuildWarfareInfoConfirmPacket.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildWarfareRegistConfirmPacket result)
    {
        result = new GuildWarfareRegistConfirmPacket();
        ReadStream(reader, out result.Result);
        ReadStream(reader, out result.GuildID);
        ReadStream(reader, out result.TerritoryID);
        ReadStream(reader, out result.WarfareProcessType);
    }

    /// <summary>
    /// Eight fields. UsingBless and the WarfareSkillInfos list come after TerritoryID, so
    /// RequestKey is reached only once the list overload has consumed the whole list.
    /// </summary>
    private static void ReadStream(Reader reader, out GuildWarfareStartRequestPacket result)
    {
        result = new GuildWarfareStartRequestPacket();
        ReadStream(reader, out result.MapID);
        ReadStream(reader, out result.GuildID);
        ReadStream(reader, out result.OpponentID);
        ReadStream(reader, out result.RoomID);
        ReadStream(reader, out result.TerritoryID);
        ReadStream(reader, out result.UsingBless);
        ReadStream(reader, out result.WarfareSkillInfos);
        ReadStream(reader, out result.RequestKey);
    }

    private static void ReadStream(Reader reader, out GuildWarfareStartConfirmPacket result)
    {
        result = new GuildWarfareStartConfirmPacket();
        ReadStream(reader, out result.Result);
        ReadStream(reader, out result.MatchRoomID);
    }

    /// <summary>
    /// No bytes are read, so only the packet's arrival carries information.
    /// </summary>
    private static void ReadStream(Reader reader, out MultiGuildWarfareStartPacket result)
    {
        result = new MultiGuildWarfareStartPacket();
    }
}
