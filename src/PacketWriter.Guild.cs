/*
 * Serializes outgoing guild, guild battle and guild warfare packets into a Writer, with one
 * WriteStream overload per packet type. The compiler picks each overload from the static type of
 * the argument, and the inner calls pick their overloads the same way from each field's type.
 * Every packet method makes the same sequence of calls on the one Writer it is given:
 * ReserveHeaderSpace, the type number as a short, each field in source order, then WriteHeader.
 * Because each call writes straight after the previous one, the line order inside a method is the
 * byte order of that packet.
 */
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using ServerLibrary.Packets.GuildBattle;
using ServerLibrary.Packets.GuildWarfare;

namespace ServerLibrary.Packets;

/// <summary>
/// Writers that mirror the readers of PacketReader.Guild.cs: each writes the same fields, in the same order
/// and widths, as its ReadStream reads them. Packets get the header, the type number and
/// WriteHeader around their fields; nested values and arrays are written bare.
/// </summary>
internal static partial class PacketWriter {
    /// <summary>
    /// Result is written first, as in every confirm packet in this file. GuildMemberInfos follows
    /// through the overload for its collection type, so the whole member list sits inline right
    /// after Result.
    /// </summary>
    private static void WriteStream(Writer writer, GuildAcceptConfirmPacket val) {
        // ReserveHeaderSpace is the first call in every packet method here, before any packet byte
        // is written. If any later field writer throws, the method exits and WriteHeader is never
        // called for the space reserved here.
        writer.ReserveHeaderSpace();
        // The cast fixes the type number at two bytes, whatever ID's declared type is. For
        // example, an ID of 300 goes out as the short 300, ahead of all fields.
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.GuildMemberInfos);
        writer.WriteHeader();
    }
    /// <summary>
    /// A request with only a RequestKey after the type number. RequestKey is the last field of
    /// every request packet in this file, so any new request field belongs above it to keep that
    /// layout.
    /// </summary>
    private static void WriteStream(Writer writer, GuildAttendRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// TicketCount and TicketRemainTime follow Result in that order. Swapping the two lines would
    /// swap their positions in the stream, and a reader taking them in the old order would get each
    /// value in the other's slot.
    /// </summary>
    private static void WriteStream(Writer writer, GuildAttendConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.TicketCount);
        WriteStream(writer, val.TicketRemainTime);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildAttendRewardRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Result is followed directly by the MailBoxInfos list; compare
    /// GuildContributionRewardConfirmPacket, which puts RewardID between the two.
    /// </summary>
    private static void WriteStream(Writer writer, GuildAttendRewardConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.MailBoxInfos);
        writer.WriteHeader();
    }
    /// <summary>
    /// A notify packet carrying neither Result nor RequestKey, just six fields in a fixed order.
    /// UserName comes before CreatureName, and Msg is last.
    /// </summary>
    private static void WriteStream(Writer writer, GuildChattingNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.ClassID);
        WriteStream(writer, val.UserName);
        WriteStream(writer, val.CreatureName);
        WriteStream(writer, val.ChatTitleID);
        WriteStream(writer, val.Msg);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildContributionRewardRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// RewardID sits between Result and MailBoxInfos, so this layout is one field longer than
    /// GuildAttendRewardConfirmPacket even though both end in the same list.
    /// </summary>
    private static void WriteStream(Writer writer, GuildContributionRewardConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.RewardID);
        WriteStream(writer, val.MailBoxInfos);
        writer.WriteHeader();
    }
    /// <summary>
    /// The name comes first, then GuildProveMethod, then the trailing RequestKey;
    /// GuildJoinConfirmPacket and GuildProveMethodChangeRequestPacket also carry GuildProveMethod.
    /// </summary>
    private static void WriteStream(Writer writer, GuildCreateRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.GuildName);
        WriteStream(writer, val.GuildProveMethod);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// GuildInfo is a nested value written bare through its own overload. It is followed by the
    /// member list and then Gold, so Gold's position depends on how many bytes the list takes.
    /// </summary>
    private static void WriteStream(Writer writer, GuildCreateConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.GuildInfo);
        WriteStream(writer, val.GuildMemberInfos);
        WriteStream(writer, val.Gold);
        writer.WriteHeader();
    }
    /// <summary>
    /// GuildEmblemInfo is written whole between UserID and RequestKey. Any change to that nested
    /// type's writer shifts RequestKey in this packet.
    /// </summary>
    private static void WriteStream(Writer writer, GuildEmblemChangeRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.GuildEmblemInfo);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildEmblemChangeConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.GuildGold);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildForceLeaveRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Confirm packets whose only field is Result include this one and the grade change, join
    /// cancel, leader change, leave, notify change and prove method change confirms.
    /// </summary>
    private static void WriteStream(Writer writer, GuildForceLeaveConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    /// <summary>
    /// A packet with no fields at all: its body is only the two-byte type number, so the type alone
    /// carries the whole message.
    /// </summary>
    private static void WriteStream(Writer writer, GuildForceLeaveNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildGetOnlinePartyInviteMemberInfoRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildGetOnlinePartyInviteMemberInfoConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.UserInfos);
        writer.WriteHeader();
    }
    /// <summary>
    /// GuildMemberGrade goes between the target UserID and RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, GuildGradeChangeRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.GuildMemberGrade);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildGradeChangeConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    /// <summary>
    /// IsAttend sits between GuildID and RequestKey; GuildInfoConfirmPacket writes an IsAttend
    /// field as its last value.
    /// </summary>
    private static void WriteStream(Writer writer, GuildInfoRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.IsAttend);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Five values follow the type number: Result, the nested GuildInfo, two lists in turn, then
    /// IsAttend after the second list.
    /// </summary>
    private static void WriteStream(Writer writer, GuildInfoConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.GuildInfo);
        WriteStream(writer, val.GuildMemberInfos);
        WriteStream(writer, val.GuildAcceptInfos);
        WriteStream(writer, val.IsAttend);
        writer.WriteHeader();
    }
    /// <summary>
    /// A notify with seven fields and no Result. The order UserID, GuildID, GuildGold, GuildLevel,
    /// GuildExp, RemainSec, ShopTableID is the layout the reader must follow field for field.
    /// </summary>
    private static void WriteStream(Writer writer, GuildInfoUpdateNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.GuildGold);
        WriteStream(writer, val.GuildLevel);
        WriteStream(writer, val.GuildExp);
        WriteStream(writer, val.RemainSec);
        WriteStream(writer, val.ShopTableID);
        writer.WriteHeader();
    }
    /// <summary>
    /// Message goes before RequestKey, just as GuildName does in the name change and search
    /// requests.
    /// </summary>
    private static void WriteStream(Writer writer, GuildInsertNoticeBoardRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Message);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Result is followed by the full notice board list; GuildNoticeBoardConfirmPacket writes the
    /// same shape from its field named guildNoticeBoardInfos.
    /// </summary>
    private static void WriteStream(Writer writer, GuildInsertNoticeBoardConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.GuildNoticeBoardInfos);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildJoinCancelRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildJoinCancelConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    /// <summary>
    /// The join info and join request packets differ only in the GuildID that the join request
    /// writes before RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, GuildJoinInfoRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildJoinInfoConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.GuildJoinInfos);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildJoinRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Five fields: Result, GuildProveMethod, the nested GuildInfo, the member list, and then a
    /// single GuildJoinInfo after the list.
    /// </summary>
    private static void WriteStream(Writer writer, GuildJoinConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.GuildProveMethod);
        WriteStream(writer, val.GuildInfo);
        WriteStream(writer, val.GuildMemberInfos);
        WriteStream(writer, val.GuildJoinInfo);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildLeaderChangeRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildLeaderChangeConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildLeaveRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildLeaveConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildNameChangeRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.GuildName);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// After Result, a Gem value is written.
    /// </summary>
    private static void WriteStream(Writer writer, GuildNameChangeConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.Gem);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildNoticeBoardRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Writes Result and then the list taken from guildNoticeBoardInfos, giving the same layout as
    /// GuildInsertNoticeBoardConfirmPacket.
    /// </summary>
    private static void WriteStream(Writer writer, GuildNoticeBoardConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.guildNoticeBoardInfos);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildNotifyChangeRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Notify);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildNotifyChangeConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    /// <summary>
    /// No fields: like GuildForceLeaveNotifyPacket, the packet is only its type number between
    /// ReserveHeaderSpace and WriteHeader.
    /// </summary>
    private static void WriteStream(Writer writer, GuildNotifyUpdateGuildInfoPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildProveMethodChangeRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.GuildProveMethod);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildProveMethodChangeConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildRandomRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Result is followed by the GuildRandomInfos list.
    /// </summary>
    private static void WriteStream(Writer writer, GuildRandomConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.GuildRandomInfos);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildSearchRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.GuildName);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Writes a single GuildRandomInfo after Result, where GuildRandomConfirmPacket writes the
    /// plural GuildRandomInfos.
    /// </summary>
    private static void WriteStream(Writer writer, GuildSearchConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.GuildRandomInfo);
        writer.WriteHeader();
    }
    /// <summary>
    /// This notify writes the same nested GuildShopInfo as GuildShopOpenConfirmPacket but has no
    /// Result in front of it.
    /// </summary>
    private static void WriteStream(Writer writer, GuildShopOpenNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.GuildShopInfo);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildShopOpenRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.GuildShopOpenStep);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// After GuildShopInfo come GuildGold and TotalGem, in that order, so the reader takes the
    /// nested shop value before the two totals.
    /// </summary>
    private static void WriteStream(Writer writer, GuildShopOpenConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.GuildShopInfo);
        WriteStream(writer, val.GuildGold);
        WriteStream(writer, val.TotalGem);
        writer.WriteHeader();
    }
    /// <summary>
    /// Enter and leave share the same one-field layout, a single NetID, so only the type number
    /// tells them apart.
    /// </summary>
    private static void WriteStream(Writer writer, GuildBattleBuffZoneEnterPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildBattleBuffZoneLeavePacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        writer.WriteHeader();
    }
    /// <summary>
    /// Activate carries no fields; the start, complete and cancel packets below each carry only
    /// TeamType.
    /// </summary>
    private static void WriteStream(Writer writer, GuildBattleBuffZoneActivatePacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        writer.WriteHeader();
    }
    /// <summary>
    /// Start, complete and cancel write identical bodies, a lone TeamType, so the reader can tell
    /// them apart only by the type number.
    /// </summary>
    private static void WriteStream(Writer writer, GuildBattleBuffZoneStartPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.TeamType);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildBattleBuffZoneCompletePacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.TeamType);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildBattleBuffZoneCancelPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.TeamType);
        writer.WriteHeader();
    }
    /// <summary>
    /// Four fields for both sides: two emblem infos first, then two rankings.
    /// GuildWarfareJoinNotifyPacket writes these same four and then adds two skill lists.
    /// </summary>
    private static void WriteStream(Writer writer, GuildBattleJoinNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.MyGuildEmblemInfo);
        WriteStream(writer, val.TargetGuildEmblemInfo);
        WriteStream(writer, val.MyTeamRanking);
        WriteStream(writer, val.TargetTeamRanking);
        writer.WriteHeader();
    }
    /// <summary>
    /// Eleven fields in a fixed sequence, the same as GuildWarfareMemberInfoPacket writes. The two
    /// are separate methods, so changing one layout does not change the other.
    /// </summary>
    private static void WriteStream(Writer writer, GuildBattleMemberInfoPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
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
        writer.WriteHeader();
    }
    /// <summary>
    /// The only field is Result, even though this is a notify and not a confirm.
    /// </summary>
    private static void WriteStream(Writer writer, GuildBattleSearchResultNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    /// <summary>
    /// MapID, GuildID, OpponentID and RoomID lead. UseGem sits just before the trailing RequestKey;
    /// compare GuildWarfareStartRequestPacket, which puts other fields in that place.
    /// </summary>
    private static void WriteStream(Writer writer, GuildBattleStartRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.MapID);
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.OpponentID);
        WriteStream(writer, val.RoomID);
        WriteStream(writer, val.UseGem);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Result then MatchRoomID; GuildWarfareStartConfirmPacket uses the same two-field layout.
    /// </summary>
    private static void WriteStream(Writer writer, GuildBattleStartConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.MatchRoomID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildBattleWeeklyRewardRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Three scalar rewards come in the order Gem, Gold, HonorPoint, followed by the MailBoxInfos
    /// list. Gem comes before Gold here, the reverse of GuildBattleMemberInfoPacket.
    /// </summary>
    private static void WriteStream(Writer writer, GuildBattleWeeklyRewardConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.Gem);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.HonorPoint);
        WriteStream(writer, val.MailBoxInfos);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildRankingInfoRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// The GuildRankingInfos list sits in the middle, so the trailing TicketCount lands at a
    /// position set by how many bytes that list takes.
    /// </summary>
    private static void WriteStream(Writer writer, GuildRankingInfoConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.Ranking);
        WriteStream(writer, val.RankScore);
        WriteStream(writer, val.TotalGuildCount);
        WriteStream(writer, val.IsReward);
        WriteStream(writer, val.GuildRankingInfos);
        WriteStream(writer, val.TicketCount);
        writer.WriteHeader();
    }
    /// <summary>
    /// No fields: the packet is only its type number, the same as MultiGuildWarfareStartPacket.
    /// </summary>
    private static void WriteStream(Writer writer, MultiGuildBattleStartPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        writer.WriteHeader();
    }
    /// <summary>
    /// Two lists back to back with no Result: Scores first, then GuildScores.
    /// </summary>
    private static void WriteStream(Writer writer, MultiBattleGuildBattleScoreNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Scores);
        WriteStream(writer, val.GuildScores);
        writer.WriteHeader();
    }
    /// <summary>
    /// Twelve fields: Result, Score and Ranking first, then the AllScores and GuildScores lists,
    /// then seven values from MyScore to TicketCount. Every field after the lists sits at a
    /// position that depends on the list lengths.
    /// </summary>
    private static void WriteStream(Writer writer, MultiGuildBattleEndPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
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
        writer.WriteHeader();
    }
    /// <summary>
    /// GuildID is written before RequestKey, as in the guild info and join requests.
    /// </summary>
    private static void WriteStream(Writer writer, GuildWarfareBaseInfosRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Result, GuildID, three values, TerritoryID and two rankings come first, and the Infos list
    /// is last. A reader that stops after WarfareRanking would leave the list unread.
    /// </summary>
    private static void WriteStream(Writer writer, GuildWarfareBaseInfosConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.HasAGIT);
        WriteStream(writer, val.ActiveBuff);
        WriteStream(writer, val.IsAgitReward);
        WriteStream(writer, val.TerritoryID);
        WriteStream(writer, val.GuildBattleRanking);
        WriteStream(writer, val.WarfareRanking);
        WriteStream(writer, val.Infos);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildWarfareInfoRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.TerritoryID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Nine fields, with the nested OccupationInfo before the ApplicationInfos list and
    /// MaxPlayUserCount after it.
    /// </summary>
    private static void WriteStream(Writer writer, GuildWarfareInfoConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.GuildInfo);
        WriteStream(writer, val.WarfareProcessType);
        WriteStream(writer, val.IsWeekReward);
        WriteStream(writer, val.TicketCount);
        WriteStream(writer, val.ApplicationGuildCount);
        WriteStream(writer, val.OccupationInfo);
        WriteStream(writer, val.ApplicationInfos);
        WriteStream(writer, val.MaxPlayUserCount);
        writer.WriteHeader();
    }
    /// <summary>
    /// Starts with the same four fields as GuildBattleJoinNotifyPacket, then writes the skill lists
    /// for my team and then for the target team.
    /// </summary>
    private static void WriteStream(Writer writer, GuildWarfareJoinNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.MyGuildEmblemInfo);
        WriteStream(writer, val.TargetGuildEmblemInfo);
        WriteStream(writer, val.MyTeamRanking);
        WriteStream(writer, val.TargetTeamRanking);
        WriteStream(writer, val.MyTeamWarfareSkillInfos);
        WriteStream(writer, val.TargetTeamWarfareSkillInfos);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildWarfareMemberInfoPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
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
        writer.WriteHeader();
    }
    /// <summary>
    /// TerritoryID goes before RequestKey, the same layout as GuildWarfareInfoRequestPacket.
    /// </summary>
    private static void WriteStream(Writer writer, GuildWarfareRegistRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.TerritoryID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Result comes first, then GuildID, TerritoryID and WarfareProcessType.
    /// </summary>
    private static void WriteStream(Writer writer, GuildWarfareRegistConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.TerritoryID);
        WriteStream(writer, val.WarfareProcessType);
        writer.WriteHeader();
    }
    /// <summary>
    /// MapID, GuildID, OpponentID and RoomID lead as in GuildBattleStartRequestPacket. In place of
    /// UseGem come TerritoryID, UsingBless and the WarfareSkillInfos list, with RequestKey still
    /// last.
    /// </summary>
    private static void WriteStream(Writer writer, GuildWarfareStartRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.MapID);
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.OpponentID);
        WriteStream(writer, val.RoomID);
        WriteStream(writer, val.TerritoryID);
        WriteStream(writer, val.UsingBless);
        WriteStream(writer, val.WarfareSkillInfos);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildWarfareStartConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.MatchRoomID);
        writer.WriteHeader();
    }
    /// <summary>
    /// No fields: the packet is only its type number between ReserveHeaderSpace and WriteHeader.
    /// </summary>
    private static void WriteStream(Writer writer, MultiGuildWarfareStartPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        writer.WriteHeader();
    }
}
