/*
 * Serializes the value types carried inside packets (friend, event, ticket, ranking, monster and
 * guild records, their arrays, and the enums they use) into a Writer, with no header or type
 * number of their own. Enums are narrowed by a cast to byte or int, and that cast alone fixes
 * their width on the wire. Records call the overload for each field in turn, so the byte layout is
 * simply the order of the calls in the method body. Arrays write a size through WriteArraySize and
 * then each element back to back. Packet writers elsewhere in the partial class call these
 * overloads for their fields, and the overloads call each other, so a record may pass through
 * several of them before its bytes reach the Writer.
 */
using System;
using System.Linq;
using Assets.Script.Common;
using Assets.Script.Engine;
using Packets = ServerLibrary.Packets;

namespace ServerLibrary.Packets;

/// <summary>
/// Writers that mirror the readers of PacketReader.cs: each writes the same fields, in the same order
/// and widths, as its ReadStream reads them. Packets get the header, the type number and
/// WriteHeader around their fields; nested values and arrays are written bare.
/// </summary>
internal static partial class PacketWriter {
    /// <summary>
    /// Thirteen fields go out in exactly this order, each through the overload chosen by its
    /// declared type. Nothing marks where one field ends and the next begins, so the reader relies
    /// only on position and width; swapping RemainSec and RemainTime, for example, would make every
    /// later field land in the wrong slot.
    /// </summary>
    private static void WriteStream(Writer writer, Packets.FriendInfo val) {
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.ClassID);
        WriteStream(writer, val.Level);
        WriteStream(writer, val.ConnectTime);
        WriteStream(writer, val.RemainSec);
        WriteStream(writer, val.RemainTime);
        WriteStream(writer, val.UserName);
        WriteStream(writer, val.CreatureName);
        WriteStream(writer, val.IsSend);
        WriteStream(writer, val.IsOnline);
        WriteStream(writer, val.VillageID);
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.GuildName);
    }
    /// <summary>
    /// Array form: a size prefix, then every element as a complete FriendInfo record. For a
    /// two-element array the stream holds the prefix, all thirteen fields of val[0], then all
    /// thirteen of val[1].
    /// </summary>
    private static void WriteStream(Writer writer, Packets.FriendInfo[] val) {
        // WriteArraySize runs before the null test, so a null array still emits whatever prefix
        // that method writes for null, and only the element loop is skipped. An empty array also
        // leaves just the prefix, because the loop body never runs.
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        // Elements are written in index order with no separator, so the reader can rebuild the
        // same array only by reading them back in that same order.
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// The cast narrows EventType to a single byte. Under C#'s default unchecked conversion, an
    /// enum value above 255 or below zero keeps only its low eight bits, so the reader never sees
    /// more than that byte.
    /// </summary>
    private static void WriteStream(Writer writer, Packets.AuthorizeConfirmPacket.EventType val) {
        writer.Write((byte)val);
    }
    /// <summary>
    /// EventType goes first, through the one-byte overload just above; AttendCount and
    /// EventRewardTableID follow through the overloads for their own types.
    /// </summary>
    private static void WriteStream(Writer writer, Packets.AuthorizeConfirmPacket.AttendInfo val) {
        WriteStream(writer, val.EventType);
        WriteStream(writer, val.AttendCount);
        WriteStream(writer, val.EventRewardTableID);
    }
    private static void WriteStream(Writer writer, Packets.AuthorizeConfirmPacket.AttendInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// MissionType goes out as a four-byte int, unlike the byte-wide enums in this group, so its
    /// reader must take four bytes here.
    /// </summary>
    private static void WriteStream(Writer writer, Packets.MissionType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// The wrapper adds no bytes of its own: only m_value is written, so on the wire a
    /// MissionTableID cannot be told apart from that bare value.
    /// </summary>
    private static void WriteStream(Writer writer, MissionTableID val) {
        WriteStream(writer, val.m_value);
    }
    /// <summary>
    /// Type first, then ID. An array of n keys therefore becomes the size prefix followed by n such
    /// pairs.
    /// </summary>
    private static void WriteStream(Writer writer, Packets.MissionInfoKey val) {
        WriteStream(writer, val.MissionType);
        WriteStream(writer, val.ID);
    }
    private static void WriteStream(Writer writer, Packets.MissionInfoKey[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// PurchaseType is one byte wide, and FreeShopInfo below writes it as its first field.
    /// </summary>
    private static void WriteStream(Writer writer, PurchaseType val) {
        writer.Write((byte)val);
    }
    /// <summary>
    /// PurchaseType takes one byte, then UseCount, EndTime and RemainSec follow in that order.
    /// </summary>
    private static void WriteStream(Writer writer, Packets.FreeShopInfo val) {
        WriteStream(writer, val.PurchaseType);
        WriteStream(writer, val.UseCount);
        WriteStream(writer, val.EndTime);
        WriteStream(writer, val.RemainSec);
    }
    private static void WriteStream(Writer writer, Packets.FreeShopInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// ServerEventType is four bytes, and it leads every EventInfo record.
    /// </summary>
    private static void WriteStream(Writer writer, Packets.ServerEventType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// Eight fields: the int-wide event type, index, value and Notify, then the time fields
    /// RemainSec, EndTime, StartDate and EndDate. A reader that swaps the date pair would get the
    /// start and end reversed without any error.
    /// </summary>
    private static void WriteStream(Writer writer, Packets.EventInfo val) {
        WriteStream(writer, val.ServerEventType);
        WriteStream(writer, val.EventTypeIndex);
        WriteStream(writer, val.Value);
        WriteStream(writer, val.Notify);
        WriteStream(writer, val.RemainSec);
        WriteStream(writer, val.EndTime);
        WriteStream(writer, val.StartDate);
        WriteStream(writer, val.EndDate);
    }
    private static void WriteStream(Writer writer, Packets.EventInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// TicketFormula and the UserTicketType below are both single bytes, so a UserTicketInfo record
    /// opens with two one-byte fields before TicketCount.
    /// </summary>
    private static void WriteStream(Writer writer, Packets.TicketFormula val) {
        writer.Write((byte)val);
    }
    private static void WriteStream(Writer writer, Packets.UserTicketType val) {
        writer.Write((byte)val);
    }
    /// <summary>
    /// Six fields: the two one-byte enums, then TicketCount, RemainSec, DayKey and UpdateTime.
    /// </summary>
    private static void WriteStream(Writer writer, Packets.UserTicketInfo val) {
        WriteStream(writer, val.TicketFormula);
        WriteStream(writer, val.UserTicketType);
        WriteStream(writer, val.TicketCount);
        WriteStream(writer, val.RemainSec);
        WriteStream(writer, val.DayKey);
        WriteStream(writer, val.UpdateTime);
    }
    private static void WriteStream(Writer writer, Packets.UserTicketInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// Three fields, written in their declared order: day key, accrued seconds, then the highest
    /// reward received.
    /// </summary>
    private static void WriteStream(Writer writer, Packets.AccrueInfo val) {
        WriteStream(writer, val._DayKey);
        WriteStream(writer, val._AccrueSec);
        WriteStream(writer, val._MaxReceivedReward);
    }
    /// <summary>
    /// Each packet's nested ResultType is a distinct enum type, so each needs its own overload for
    /// C# overload resolution to pick it. All of these ResultType overloads write four bytes.
    /// </summary>
    private static void WriteStream(Writer writer, Packets.BattleEndConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// Each ItemTableID element goes through that type's single-value overload after the size
    /// prefix.
    /// </summary>
    private static void WriteStream(Writer writer, ItemTableID[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// GachaType is one byte and opens every GachaResult record.
    /// </summary>
    private static void WriteStream(Writer writer, GachaType val) {
        writer.Write((byte)val);
    }
    /// <summary>
    /// Type, Value, StackCount in that order. For example, a two-element GachaResult array is the
    /// size prefix followed by two such triples.
    /// </summary>
    private static void WriteStream(Writer writer, GachaResult val) {
        WriteStream(writer, val.GachaType);
        WriteStream(writer, val.Value);
        WriteStream(writer, val.StackCount);
    }
    /// <summary>
    /// ClassID then Count for each caught monster; the array overload below repeats this pair once
    /// per element.
    /// </summary>
    private static void WriteStream(Writer writer, Packets.BattleEndRequestPacket.CatchMonster val) {
        WriteStream(writer, val.ClassID);
        WriteStream(writer, val.Count);
    }
    private static void WriteStream(Writer writer, Packets.BattleEndRequestPacket.CatchMonster[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// Ten fields: both potion counters, fall kills, player deaths, AutoPlay, guard counters and
    /// rolls, then the stats Hp, Attack and Defence last.
    /// </summary>
    private static void WriteStream(Writer writer, BattleResult val) {
        WriteStream(writer, val.UsingPotionCount);
        WriteStream(writer, val.UsingPotionCount2);
        WriteStream(writer, val.FallKillCount);
        WriteStream(writer, val.PlayerDeadCount);
        WriteStream(writer, val.AutoPlay);
        WriteStream(writer, val.GuardCounterCount);
        WriteStream(writer, val.RollCount);
        WriteStream(writer, val.Hp);
        WriteStream(writer, val.Attack);
        WriteStream(writer, val.Defence);
    }
    private static void WriteStream(Writer writer, Packets.BattleReviveConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, Packets.BattleStartConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, GachaResult[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, Packets.NameChangeConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, Packets.ConnectKeepRewardConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, Packets.CoopBattleStartConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// Identity fields (UserID, ClassID, Level, names) come before the ranking fields Ranking,
    /// RankScore and WinCount.
    /// </summary>
    private static void WriteStream(Writer writer, Packets.EliteRaidRankerInfo val) {
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.ClassID);
        WriteStream(writer, val.Level);
        WriteStream(writer, val.UserName);
        WriteStream(writer, val.CreatureName);
        WriteStream(writer, val.Ranking);
        WriteStream(writer, val.RankScore);
        WriteStream(writer, val.WinCount);
    }
    private static void WriteStream(Writer writer, Packets.EliteRaidRankerInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, Packets.CoopEliteBattleInfoConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, Packets.MapID[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, Packets.CoopEliteBattleMapIDConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, Packets.CoopEliteBattleStartConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// MultiBattleResult goes out as four bytes.
    /// </summary>
    private static void WriteStream(Writer writer, MultiBattleResult val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// NetID first, then GachaResult through whichever overload its declared type selects.
    /// </summary>
    private static void WriteStream(Writer writer, Packets.MultiBattleCoopEndPacket.CoopRewardItemPlayerInfo val) {
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.GachaResult);
    }
    private static void WriteStream(Writer writer, Packets.MultiBattleCoopEndPacket.CoopRewardItemPlayerInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// Each long goes through the long overload, so n elements give the prefix plus n values.
    /// </summary>
    private static void WriteStream(Writer writer, long[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, Packets.CouponRegisterConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, Packets.CreateCreatureConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// DefeatType and GroggyType below are each four bytes.
    /// </summary>
    private static void WriteStream(Writer writer, DefeatType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, GroggyType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, Packets.DisassembleConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ItemID[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, Packets.DispatchEndRequestPacket.OPCodeType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// Condition id, its value, then its state.
    /// </summary>
    private static void WriteStream(Writer writer, Packets.ExplorationConditionData val) {
        WriteStream(writer, val.ConditionID);
        WriteStream(writer, val.ExplorationConditionValue);
        WriteStream(writer, val.ExplorationConditionState);
    }
    private static void WriteStream(Writer writer, Packets.ExplorationConditionData[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// One contribution entry: the participant's NetID and the damage credited to it.
    /// </summary>
    private static void WriteStream(Writer writer, Packets.ExplorationContributionData val) {
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Damage);
    }
    private static void WriteStream(Writer writer, Packets.ExplorationContributionData[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, Packets.ExplorationMonsterSpawnConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// NetID, Position, Rotation, MaxHP; Position and Rotation use the overloads for their own
    /// types.
    /// </summary>
    private static void WriteStream(Writer writer, Packets.MosterSpawnInfo val) {
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.Rotation);
        WriteStream(writer, val.MaxHP);
    }
    private static void WriteStream(Writer writer, Packets.MosterSpawnInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, Packets.ExplorationPickUpItemConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, Packets.ExplorationStartConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// Each Vector3 element goes through the Vector3 overload, with nothing between the elements.
    /// </summary>
    private static void WriteStream(Writer writer, UnityEngine.Vector3[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// NetID, Score, Contribution per ranking entry.
    /// </summary>
    private static void WriteStream(Writer writer, Packets.ExplorationRanking val) {
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Score);
        WriteStream(writer, val.Contribution);
    }
    private static void WriteStream(Writer writer, Packets.ExplorationRanking[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// MonsterID and the count killed, as one pair per entry.
    /// </summary>
    private static void WriteStream(Writer writer, Packets.ExplorationMonsterKilledData val) {
        WriteStream(writer, val.MonsterID);
        WriteStream(writer, val.MonsterCount);
    }
    private static void WriteStream(Writer writer, Packets.ExplorationMonsterKilledData[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, Packets.ZoneEnterConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, Packets.NetID[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// Eight fields, starting with ZoneID and ending with IsGroggy and SpawnCount. This order
    /// differs from MosterSpawnInfo, which leads with NetID, so the two records cannot share a
    /// reader.
    /// </summary>
    private static void WriteStream(Writer writer, Packets.MonsterInfo val) {
        WriteStream(writer, val.ZoneID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.Rotation);
        WriteStream(writer, val.HP);
        WriteStream(writer, val.TransformIndex);
        WriteStream(writer, val.IsGroggy);
        WriteStream(writer, val.SpawnCount);
    }
    private static void WriteStream(Writer writer, Packets.MonsterInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, Packets.ExtinctStageCheckConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, Packets.ExtinctStageConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, Packets.ExtinctTicketAddConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// Reason is one byte wide, unlike the four-byte ResultType enums around it.
    /// </summary>
    private static void WriteStream(Writer writer, Packets.ForceDisconnectPacket.Reason val) {
        writer.Write((byte)val);
    }
    /// <summary>
    /// The order differs from EliteRaidRankerInfo: Ranking and RankScore come right after UserId,
    /// and ClassID and Level come last. Each record type keeps its own order.
    /// </summary>
    private static void WriteStream(Writer writer, Packets.FreeForAllRankerInfo val) {
        WriteStream(writer, val.UserId);
        WriteStream(writer, val.Ranking);
        WriteStream(writer, val.RankScore);
        WriteStream(writer, val.Name);
        WriteStream(writer, val.CreatureName);
        WriteStream(writer, val.ClassID);
        WriteStream(writer, val.Level);
    }
    private static void WriteStream(Writer writer, Packets.FreeForAllRankerInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, Packets.FreeForAllStartConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// NetID, KillCount, RankScore for each player's score.
    /// </summary>
    private static void WriteStream(Writer writer, Packets.FreeForAllScore val) {
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.KillCount);
        WriteStream(writer, val.RankScore);
    }
    private static void WriteStream(Writer writer, Packets.FreeForAllScore[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, Packets.BattleFriendInviteConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, Packets.FriendCancelInviteConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, Packets.FriendDeleteConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, Packets.FriendInviteConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, Packets.FriendOnlineInfoConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, Packets.FriendSendTicketConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, Packets.MoveFriendVillageConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, Packets.RandomFriendConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// These six fields keep the same relative order as FriendInfo's (UserID, ClassID, Level,
    /// ConnectTime, then the names), but FriendInfo has other fields between them, so a FriendInfo
    /// reader cannot parse this record.
    /// </summary>
    private static void WriteStream(Writer writer, Packets.RandomFriendInfo val) {
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.ClassID);
        WriteStream(writer, val.Level);
        WriteStream(writer, val.ConnectTime);
        WriteStream(writer, val.UserName);
        WriteStream(writer, val.CreatureName);
    }
    private static void WriteStream(Writer writer, Packets.RandomFriendInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, Packets.RequestFriendAcceptConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, Packets.RequestFriendCancelConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// LeagueClass, then four ranking-and-total pairs in this order: PVP, InfinityTower,
    /// DefenceMode, FreeForAll. Each rank is followed directly by its population.
    /// </summary>
    private static void WriteStream(Writer writer, Packets.CreatureRankingInfo val) {
        WriteStream(writer, val.LeagueClass);
        WriteStream(writer, val.PVPRanking);
        WriteStream(writer, val.PVPTotalUser);
        WriteStream(writer, val.InfinityTowerRanking);
        WriteStream(writer, val.InfinityTowerTotalUser);
        WriteStream(writer, val.DefenceModeRanking);
        WriteStream(writer, val.DefenceModeTotalUser);
        WriteStream(writer, val.FreeForAllRanking);
        WriteStream(writer, val.FreeForAllTotalUser);
    }
    private static void WriteStream(Writer writer, Packets.GuardianRebornConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, Packets.Guild.AgitShopActiveConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, Packets.Guild.GuildAcceptCancelConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, Packets.Guild.GuildAcceptConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// Grade is four bytes, written inside GuildMemberInfo below.
    /// </summary>
    private static void WriteStream(Writer writer, Packets.Guild.GuildMemberGrade val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// Twenty-three fields, the longest record here; the grade goes out as an int through the
    /// overload above. Each week key follows the value it qualifies, except
    /// GuildBattleScoreWeekKey, which comes after RegTime rather than next to GuildBattleScore.
    /// Inserting a field anywhere shifts every field after it.
    /// </summary>
    private static void WriteStream(Writer writer, Packets.Guild.GuildMemberInfo val) {
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.ClassID);
        WriteStream(writer, val.GuildMemberGrade);
        WriteStream(writer, val.UserName);
        WriteStream(writer, val.CreatureName);
        WriteStream(writer, val.Level);
        WriteStream(writer, val.LastWeekContribution);
        WriteStream(writer, val.WeekContributiveness);
        WriteStream(writer, val.TotalContributiveness);
        WriteStream(writer, val.ContributionWeekKey);
        WriteStream(writer, val.GuildPoint);
        WriteStream(writer, val.ConnectTime);
        WriteStream(writer, val.IsOnline);
        WriteStream(writer, val.IsAttendReward);
        WriteStream(writer, val.IsContributionReward);
        WriteStream(writer, val.AttendDay);
        WriteStream(writer, val.GuildBattleScore);
        WriteStream(writer, val.IsReward);
        WriteStream(writer, val.IsRewardWeekKey);
        WriteStream(writer, val.RegTime);
        WriteStream(writer, val.GuildBattleScoreWeekKey);
        WriteStream(writer, val.WarfareSkillDonationGem);
        WriteStream(writer, val.WarfareSkillDonationGold);
    }
}
