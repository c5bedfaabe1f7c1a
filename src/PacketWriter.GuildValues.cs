/*
 * Serializes guild, guild battle, guild warfare, hall of fame, ranking, in-app purchase and
 * infinity tower values into a Writer, one WriteStream overload per type, with the overload picked
 * by the argument's static type. A composite value is written as its fields in a fixed sequence,
 * each handed to the overload for that field's type, so nested structs and arrays are flattened
 * inline with no per-object marker. Every array goes out as a WriteArraySize prefix followed by
 * its elements. Every enum is cast to int or byte before writing. The only shared state is the
 * writer's position, so the call sequence in each method is the wire layout.
 */
using Assets.Script.Common;

namespace ServerLibrary.Packets;

/// <summary>
/// Writers that mirror the readers of PacketReader.GuildValues.cs: each writes the same fields, in the same order
/// and widths, as its ReadStream reads them. Packets get the header, the type number and
/// WriteHeader around their fields; nested values and arrays are written bare.
/// </summary>
internal static partial class PacketWriter {
    /// <summary>
    /// WriteArraySize always runs first, for null and non-null alike, so the reader always finds a
    /// size before any element. When val is null the method returns right after the size and writes
    /// no elements. An empty array writes only its size. Each element is passed as is to the
    /// GuildMemberInfo overload, which also handles a null element.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildMemberInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// This and every other ResultType overload here write the enum as an int. A new result member
    /// keeps the same width, but the reader must cast it back from int, not from a narrower type.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildAttendConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildAttendRewardConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildContributionRewardConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// GuildProveMethod goes out as a single byte, unlike the int result codes. Its numeric values
    /// must therefore stay within 0 to 255 to survive the round trip, and the reader must read one
    /// byte at this point.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildProveMethod val) {
        writer.Write((byte)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildCreateConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// Only m_id is written, so a GuildLevel costs exactly the bytes of its m_id and nothing more.
    /// The reader rebuilds the wrapper from that one value.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.GuildLevel val) {
        WriteStream(writer, val.m_id);
    }
    /// <summary>
    /// Same wrapping as GuildLevel: the value's m_id is the whole wire form of a GuildExp.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.GuildExp val) {
        WriteStream(writer, val.m_id);
    }
    /// <summary>
    /// Writes UserID, then UserName, then CreatureName. The two names come after the ID, so each
    /// string is delimited by however its overload encodes strings.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildAttendUserInfo val) {
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.UserName);
        WriteStream(writer, val.CreatureName);
    }
    /// <summary>
    /// Written inside GuildInfo after GuildAttendCount. The array carries its own size, and the
    /// writer never compares that size with GuildAttendCount.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildAttendUserInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// Seven fields, with the base layer taking two colors, inner then outer, and the main and sub
    /// layers one color each. Each index comes before its colors, and swapping any two of these
    /// lines mislabels the emblem on read.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildEmblemInfo val) {
        WriteStream(writer, val.BaseIndex);
        WriteStream(writer, val.BaseInnerColor);
        WriteStream(writer, val.BaseOutterColor);
        WriteStream(writer, val.MainIndex);
        WriteStream(writer, val.MainColor);
        WriteStream(writer, val.SubIndex);
        WriteStream(writer, val.SubColor);
    }
    /// <summary>
    /// The longest layout in the file, nineteen fields. GuildLevel and GuildExp shrink to their
    /// m_id, GuildProveMethod is one byte, GuildAttendUserInfos adds a size prefix plus its
    /// elements, and GuildEmblem expands inline to its seven fields. Inserting, removing or moving
    /// any line shifts every later field for the reader. New fields are safest after
    /// ActiveShopTableID, provided the reader is extended the same way.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildInfo val) {
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.GuildName);
        WriteStream(writer, val.LeaderUserID);
        WriteStream(writer, val.GuildNotify);
        WriteStream(writer, val.GuildLevel);
        WriteStream(writer, val.GuildExp);
        WriteStream(writer, val.GuildGold);
        WriteStream(writer, val.GuildProveMethod);
        WriteStream(writer, val.GuildAttendCount);
        WriteStream(writer, val.GuildAttendUserInfos);
        WriteStream(writer, val.GuildLastDayUserCount);
        WriteStream(writer, val.GuildUserCount);
        WriteStream(writer, val.GuildWeekContribution);
        WriteStream(writer, val.GuildTotalContribution);
        WriteStream(writer, val.GuildContributionWeekKey);
        WriteStream(writer, val.GuildAttendDay);
        WriteStream(writer, val.GuildEmblem);
        WriteStream(writer, val.ShopActiveRemainSec);
        WriteStream(writer, val.ActiveShopTableID);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildEmblemChangeConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildForceLeaveConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildGetOnlinePartyInviteMemberInfoConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// Five fields, with the numeric UserID, ClassID and Level before the two strings UserName and
    /// GuildName.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.UserInfo val) {
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.ClassID);
        WriteStream(writer, val.Level);
        WriteStream(writer, val.UserName);
        WriteStream(writer, val.GuildName);
    }
    /// <summary>
    /// Arrays of UserInfo follow the same size-then-elements pattern, and a null array writes only
    /// its size.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.UserInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildGradeChangeConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildInfoConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// Like UserInfo it starts with UserID, ClassID and Level, but then comes CreatureName in place
    /// of GuildName, and ConnectTime is last.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildAcceptInfo val) {
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.ClassID);
        WriteStream(writer, val.Level);
        WriteStream(writer, val.UserName);
        WriteStream(writer, val.CreatureName);
        WriteStream(writer, val.ConnectTime);
    }
    /// <summary>
    /// Size prefix first, then each GuildAcceptInfo in index order. The sequence of the wire
    /// matches the array's order.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildAcceptInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildInsertNoticeBoardConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// GuildMemberGrade sits between the two names and Message, and RegTime closes the entry. The
    /// grade is written through its own type's overload, so its width follows that overload.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildNoticeBoardInfo val) {
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.ClassID);
        WriteStream(writer, val.UserName);
        WriteStream(writer, val.CreatureName);
        WriteStream(writer, val.GuildMemberGrade);
        WriteStream(writer, val.Message);
        WriteStream(writer, val.RegTime);
    }
    /// <summary>
    /// Notice-board entries keep their array order on the wire, and a null array sends just the
    /// size.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildNoticeBoardInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildJoinCancelConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildJoinInfoConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// GuildLevel goes out as its m_id here, as in GuildInfo. GuildEmblem expands to the seven
    /// emblem fields at the very end.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildJoinInfo val) {
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.GuildName);
        WriteStream(writer, val.GuildLevel);
        WriteStream(writer, val.LeaderUserID);
        WriteStream(writer, val.LeaderUserName);
        WriteStream(writer, val.LeaderCreatureName);
        WriteStream(writer, val.LeaderLevel);
        WriteStream(writer, val.LeaderClassID);
        WriteStream(writer, val.GuildUserCount);
        WriteStream(writer, val.GuildEmblem);
    }
    /// <summary>
    /// Size prefix, then each GuildJoinInfo in order.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildJoinInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildJoinConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildLeaderChangeConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildLeaveConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildNameChangeConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildNoticeBoardConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildNotifyChangeConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildProveMethodChangeConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildRandomConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// The first nine fields have the same sequence as GuildJoinInfo. After GuildUserCount comes
    /// GuildProveMethod as one byte, then the emblem as its seven fields. The two layouts are not
    /// interchangeable for a reader.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildRandomInfo val) {
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.GuildName);
        WriteStream(writer, val.GuildLevel);
        WriteStream(writer, val.LeaderUserID);
        WriteStream(writer, val.LeaderUserName);
        WriteStream(writer, val.LeaderCreatureName);
        WriteStream(writer, val.LeaderLevel);
        WriteStream(writer, val.LeaderClassID);
        WriteStream(writer, val.GuildUserCount);
        WriteStream(writer, val.GuildProveMethod);
        WriteStream(writer, val.GuildEmblemInfo);
    }
    /// <summary>
    /// Size prefix, then each GuildRandomInfo.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildRandomInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildSearchConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// GuildShopInfo's only wire field is GuildShopOpenStep.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildShopInfo val) {
        WriteStream(writer, val.GuildShopOpenStep);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildShopOpenConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// TeamType is written as a byte, like GuildProveMethod, so its values must fit in 0 to 255.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.TeamType val) {
        writer.Write((byte)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.GuildBattle.GuildBattleStartConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.GuildBattle.GuildBattleWeeklyRewardConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.GuildBattle.GuildRankingInfoConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// GuildEmblemMiniInfo is written through the overload for its own type, between GuildName and
    /// GuildLevel. Ranking and RankScore close the entry.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildRankingInfo val) {
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.GuildName);
        WriteStream(writer, val.GuildEmblemMiniInfo);
        WriteStream(writer, val.GuildLevel);
        WriteStream(writer, val.Ranking);
        WriteStream(writer, val.RankScore);
    }
    /// <summary>
    /// Size prefix, then each ranking entry. The order of the wire follows the array's index order,
    /// whatever the ranking values are.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildRankingInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// One member's guild battle score: NetID, then KillCount, then RankScore.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.GuildMemberScore val) {
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.KillCount);
        WriteStream(writer, val.RankScore);
    }
    /// <summary>
    /// Size prefix, then each GuildMemberScore.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.GuildMemberScore[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// Guild-level score: GuildID, RankScore, BuffZoneTaskScore, in that order.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.GuildScore val) {
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.RankScore);
        WriteStream(writer, val.BuffZoneTaskScore);
    }
    /// <summary>
    /// Size prefix, then each GuildScore.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.GuildScore[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.GuildWarfare.GuildWarfareBaseInfosConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// TerritoryID comes first, ahead of the guild fields, which then follow the ID, name and mini
    /// emblem order used by GuildRankingInfo.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.TerritoryOccupationGuildInfo val) {
        WriteStream(writer, val.TerritoryID);
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.GuildName);
        WriteStream(writer, val.GuildEmblemMiniInfo);
    }
    /// <summary>
    /// Size prefix, then each territory entry.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.TerritoryOccupationGuildInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.GuildWarfare.GuildWarfareInfoConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// The first six fields match GuildRankingInfo field for field, and WinCount, LoseCount and
    /// DrawCount follow. A reader that has consumed a ranking-shaped prefix still has three fields
    /// left.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.WarFareApplicationGuildInfo val) {
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.GuildName);
        WriteStream(writer, val.GuildEmblemMiniInfo);
        WriteStream(writer, val.GuildLevel);
        WriteStream(writer, val.Ranking);
        WriteStream(writer, val.RankScore);
        WriteStream(writer, val.WinCount);
        WriteStream(writer, val.LoseCount);
        WriteStream(writer, val.DrawCount);
    }
    /// <summary>
    /// ProcessType is written as a byte, so its values must fit in 0 to 255.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.ProcessType val) {
        writer.Write((byte)val);
    }
    /// <summary>
    /// Size prefix, then each application entry.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.WarFareApplicationGuildInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// WarfareSkillType is written as an int, unlike the byte-width Guild enums above, so a reader
    /// must not treat all Guild enums as one width.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.WarfareSkillType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// The skill type comes first as an int, then Level and Exp.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.WarfareSkillInfo val) {
        WriteStream(writer, val.WarfareSkillType);
        WriteStream(writer, val.Level);
        WriteStream(writer, val.Exp);
    }
    /// <summary>
    /// Size prefix, then each WarfareSkillInfo.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.WarfareSkillInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.GuildWarfare.GuildWarfareRegistConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.GuildWarfare.GuildWarfareStartConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// Per-member warfare score: NetID, then the user kill, tank kill and relic skill counters, in
    /// that order.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.WarfareMemberScore val) {
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.UserKillCount);
        WriteStream(writer, val.TankKillCount);
        WriteStream(writer, val.RelicSkillCount);
    }
    /// <summary>
    /// Size prefix, then each WarfareMemberScore.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.WarfareMemberScore[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.GuildWarfare.TerritoryRewardConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// NeedPossessionType is written as a byte, so its values must fit in 0 to 255.
    /// </summary>
    private static void WriteStream(Writer writer, NeedPossessionType val) {
        writer.Write((byte)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.GuildWarfare.WarfareWeeklyRewardConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.HalidomAskActivateConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.HallOfFameActivateHalidomConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.HallOfFameCheerConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.HallOfFameSpeechBubbleConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.HallOfFameTouchHalidomConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.LastWeekRankConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// Twelve fields, with all the numeric fields first (ID, class, ranking, score, stage, tower
    /// level, play time, level, cheer count) and the three strings last.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.LastWeekTotalRankerInfo val) {
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.ClassID);
        WriteStream(writer, val.Ranking);
        WriteStream(writer, val.RankScore);
        WriteStream(writer, val.Stage);
        WriteStream(writer, val.InfinityTowerLevel);
        WriteStream(writer, val.PlayTime);
        WriteStream(writer, val.Level);
        WriteStream(writer, val.CheerCount);
        WriteStream(writer, val.UserName);
        WriteStream(writer, val.CreatureName);
        WriteStream(writer, val.GuildName);
    }
    /// <summary>
    /// Size prefix, then each last-week ranker.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.LastWeekTotalRankerInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// Each element goes through the string overload, so a null entry inside a non-null array is
    /// handled there. The array size is written first, whatever the entries are.
    /// </summary>
    private static void WriteStream(Writer writer, string[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// RankType is written as an int.
    /// </summary>
    private static void WriteStream(Writer writer, RankType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.IAPEndConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// Eighteen fields that mix plain values (Gem, Gold, tickets, points) with collections and
    /// nested infos such as InventoryItems, MailBoxInfos and TimeOptionInfos. Each of those expands
    /// inline through its own overload, so its length on the wire depends on its contents. The
    /// Reward* amounts come after PurchaseAttendInfos, not next to their matching totals.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ShopResultProduct val) {
        WriteStream(writer, val.Gem);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.TicketCount);
        WriteStream(writer, val.TicketRemainSec);
        WriteStream(writer, val.InventoryItems);
        WriteStream(writer, val.StackInventoryItems);
        WriteStream(writer, val.HonorPoint);
        WriteStream(writer, val.FreeShopInfo);
        WriteStream(writer, val.MailBoxInfos);
        WriteStream(writer, val.PurchaseAttendInfos);
        WriteStream(writer, val.RewardGem);
        WriteStream(writer, val.RewardGold);
        WriteStream(writer, val.RewardTicketCount);
        WriteStream(writer, val.RewardHonorPoint);
        WriteStream(writer, val.Akkad);
        WriteStream(writer, val.GuildPoint);
        WriteStream(writer, val.MileagePoint);
        WriteStream(writer, val.TimeOptionInfos);
    }
    /// <summary>
    /// PurchaseFailureReason is written as an int.
    /// </summary>
    private static void WriteStream(Writer writer, Assets.Script.Engine.PurchaseFailureReason val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// Success is written first, and every later field is written whatever its value is. A failed
    /// purchase still carries a Receipt slot, and a successful one still carries a FailureReason
    /// slot.
    /// </summary>
    private static void WriteStream(Writer writer, PurchaseResult val) {
        WriteStream(writer, val.Success);
        WriteStream(writer, val.Receipt);
        WriteStream(writer, val.FailureReason);
        WriteStream(writer, val.CurrencyCode);
        WriteStream(writer, val.PriceString);
        WriteStream(writer, val.PayType);
        WriteStream(writer, val.Payload);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.IAPStartConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InfinityTower.InfinityTowerEndConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// Unlike LastWeekTotalRankerInfo, Name and CreatureName sit in the middle, and ClassID and
    /// Level come last. The two ranker layouts cannot share one read routine.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.RankerInfo val) {
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.Ranking);
        WriteStream(writer, val.RankScore);
        WriteStream(writer, val.PlayTime);
        WriteStream(writer, val.StageCount);
        WriteStream(writer, val.InfinityTowerLevel);
        WriteStream(writer, val.Name);
        WriteStream(writer, val.CreatureName);
        WriteStream(writer, val.ClassID);
        WriteStream(writer, val.Level);
    }
    /// <summary>
    /// Size prefix, then each RankerInfo.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.RankerInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// The tower level is followed by the AdvancedStartAvailable flag, written through the overload
    /// for its type.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InfinityTowerAdvancedStartAvailableInfo val) {
        WriteStream(writer, val.InfinityTowerLevel);
        WriteStream(writer, val.AdvancedStartAvailable);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InfinityTower.InfinityTowerEnd_2_ConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
}
