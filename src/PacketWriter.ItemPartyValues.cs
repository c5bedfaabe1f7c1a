/*
 * Turns the enums and nested records used by item, party, login, mail, mission and ranking
 * messages into bytes on a Writer, with one private WriteStream overload per type. The compiler
 * picks the overload from each field's static type. A record writer such as the one for
 * RankingBattleResult therefore fans out into enum, record and array writers until only primitives
 * are left. Each enum is cast to int, byte or sbyte before it is written, and that cast alone
 * fixes the field's width on the wire. No state is kept here; everything written accumulates in
 * the Writer passed down through every call.
 */
using System;
using ServerLibrary.Packets;
using ServerLibrary.Packets.InfinityTower;
using ServerLibrary.Packets.LoginServer;
using ServerLibrary.Packets.Guild;
using Assets.Script.Common;

namespace ServerLibrary.Packets;

/// <summary>
/// Writers that mirror the readers of PacketReader.ItemPartyValues.cs: each writes the same fields, in the same order
/// and widths, as its ReadStream reads them. Packets get the header, the type number and
/// WriteHeader around their fields; nested values and arrays are written bare.
/// </summary>
internal static partial class PacketWriter {
    /// <summary>
    /// The cast to int selects the int overload of Write, so this result code takes an int-width
    /// slot. If the cast here changes without the reader changing too, every later field of the
    /// packet is read from the wrong offset.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InfinityTower.InfinityTowerStartConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// Three fields go out in this order with no count, tag or separator. CreatureInfo goes through
    /// whichever overload matches its declared type, so its whole nested layout is placed inline
    /// right after Ranking.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.LatWeekRankerInfo val) {
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.Ranking);
        WriteStream(writer, val.CreatureInfo);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.LatWeekRankerInfo[] val) {
        // The size marker is written before the null check. A null array therefore still puts a
        // marker on the wire and then no elements, and how null is told apart from empty is left
        // to WriteArraySize.
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        // The loop bound is val.Length, the same array WriteArraySize was given, so the marker and
        // the number of elements written agree. For two entries the stream holds the marker, then
        // UserID, Ranking and CreatureInfo of the first entry, then the same three fields of the
        // second.
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// ExpansionType is a shared enum rather than a nested ResultType, but it is still written at
    /// int width.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ExpansionType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// Inventory expansion result, int width like the other nested ResultType enums.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InventoryExpansionConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InviteMemberOnlineInfoConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// Eight fields in fixed order, with IsOnline placed between CreatureName and VillageID. Moving
    /// or inserting any one of them shifts where every later field is read.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildMemberInviteInfo val) {
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.ClassID);
        WriteStream(writer, val.Level);
        WriteStream(writer, val.ConnectTime);
        WriteStream(writer, val.UserName);
        WriteStream(writer, val.CreatureName);
        WriteStream(writer, val.IsOnline);
        WriteStream(writer, val.VillageID);
    }
    /// <summary>
    /// Same shape as the other array writers: the marker comes first even for null, then each
    /// entry's eight fields follow one after another.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Guild.GuildMemberInviteInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// The accessory, slot group, compose and level-up results that follow are all written at int
    /// width.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.AccessoriesSelectConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.EquipmentSlotGroupChangeConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemComposeConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemLevelupConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// Five fields per material. In an array of three, the reader consumes the marker and then
    /// fifteen fields, five per item, in exactly this order.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MaterialStackItem val) {
        WriteStream(writer, val.TargetItemTableID);
        WriteStream(writer, val.Count);
        WriteStream(writer, val.RemainSec);
        WriteStream(writer, val.LimitType);
        WriteStream(writer, val.DeleteTime);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MaterialStackItem[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        // Entries are written by value with no per-element length, so a change to
        // MaterialStackItem's layout changes the size of every list of materials.
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// This enum goes out as a single byte through the byte cast, unlike
    /// ItemLevelupConfirmPacket.ResultType just above, which is int-width. The two enums tied to
    /// the same packet therefore use different widths.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemLevelupConfirmPacket.ItemLevelupResult val) {
        writer.Write((byte)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemLockConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemOptionChangeConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemOptionChangeRequestPacket.OptionChangeType val) {
        // The change type takes one byte, so only values that fit in 0 to 255 reach the reader
        // unchanged.
        writer.Write((byte)val);
    }
    private static void WriteStream(Writer writer, DynamicOptionPrefixType val) {
        // DynamicOptionPrefixType and ItemType come from Assets.Script.Common through the using
        // directive rather than from the packet namespaces. They are written at int width like the
        // result codes.
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemProducedConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ItemType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemSelectedConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemSellConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemUpgradeConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemValueChangeConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.RuneChangeConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.RuneUpgradeConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.SelectedRuneConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.SocketItemAppendConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.SocketItemRemoveConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.StackItemEquipConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.StackItemEquipSlotIndex val) {
        // The signed byte cast lets this slot index carry values from -128 to 127, so a negative
        // index such as -1 survives. A byte cast would not carry it.
        writer.Write((sbyte)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.StackItemSellConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, StackItemSellType val) {
        // The sell type is an unsigned byte, while the sell result above it is int-width.
        writer.Write((byte)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.TradeConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.UseBuffItemConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.UserLevelChangePotionConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InfinityTower.KingdomStoneConversionConfirmPacket.ResultType val) {
        // The two kingdom stone result enums are nested in InfinityTower packet types, and both
        // are written at int width.
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InfinityTower.KingdomStoneLevelupConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.LoginConfirmPacket.ResultType val) {
        // The login result is one byte, while ServerTypeEnum of the same packet is written at int
        // width a few overloads below.
        writer.Write((byte)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.PlatformID val) {
        // PlatformID, OSID, MarketID, CountryID and LanguageID each travel as a single signed
        // byte.
        writer.Write((sbyte)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.PlatformID[] val) {
        // For a PlatformID array, the payload after the marker is one signed byte per entry. Three
        // platforms add three bytes.
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.LoginConfirmPacket.ServerTypeEnum val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.AccountType val) {
        // AccountType is one unsigned byte, and the InviteType written after it is int-width.
        // AccountInfo places these two side by side, so the widths must not be swapped.
        writer.Write((byte)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InviteType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.OSID val) {
        writer.Write((sbyte)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MarketID val) {
        writer.Write((sbyte)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.CountryID val) {
        writer.Write((sbyte)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.LanguageID val) {
        writer.Write((sbyte)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.AccountInfo val) {
        // Seventeen fields, always in this order. Fields typed with the narrow enums above take
        // one byte each, and the rest take whatever their own overloads write. Because this record
        // has no length prefix, the reader finds ContryString only by consuming all sixteen fields
        // before it.
        WriteStream(writer, val.PlatformID);
        WriteStream(writer, val.AccountType);
        WriteStream(writer, val.InviteType);
        WriteStream(writer, val.InviteInfo);
        WriteStream(writer, val.SmsAlarm);
        WriteStream(writer, val.PushAlarm);
        WriteStream(writer, val.PushTokenOS);
        WriteStream(writer, val.PushToken);
        WriteStream(writer, val.PhoneNum);
        WriteStream(writer, val.OSType);
        WriteStream(writer, val.MarketID);
        WriteStream(writer, val.CountryID);
        WriteStream(writer, val.LanguageID);
        WriteStream(writer, val.DeviceModel);
        WriteStream(writer, val.OSVersion);
        WriteStream(writer, val.AdID);
        WriteStream(writer, val.ContryString);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Version val) {
        // Execute comes first, then Data. LoginRequestPacket writes this record right after
        // AccountInfo, so these two fields close that packet's body.
        WriteStream(writer, val.Execute);
        WriteStream(writer, val.Data);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.LoginServer.NewUserNameCheckConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, MailBoxCategory val) {
        // MailBoxCategory is also outside the packet namespaces and is written at int width.
        // MailItemReceiveRequestAllPacket sends it ahead of its RequestKey.
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MailItemReceiveAllConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MailItemReceiveConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.NewMailConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MarbleInfoConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MarbleRewardConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MarbleThrowConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MileageRewardConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MissionRewardConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, MissionRepeatCount val) {
        // Only the wrapped m_value is written, so the wire form of a MissionRepeatCount is exactly
        // that of m_value's type, with no marker of its own.
        WriteStream(writer, val.m_value);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MissionStatusType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MissionSyncData val) {
        // RootKey and CurrentID come first, then RepeatCount through the wrapper writer above,
        // then MissionStatus at int width.
        WriteStream(writer, val.RootKey);
        WriteStream(writer, val.CurrentID);
        WriteStream(writer, val.RepeatCount);
        WriteStream(writer, val.MissionStatus);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MissionSyncData[] val) {
        // Mission states are listed as a marker followed by one four-field group per entry.
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.DefenceBattleStartConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MatchMakePublicConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MultiBattleDefenceEndPacket.DefenceModeRanking val) {
        // Two fields per ranking entry, NetID then Score. The type is nested in
        // MultiBattleDefenceEndPacket, but each entry is written bare inside that packet, with no
        // header of its own.
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Score);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MultiBattleDefenceEndPacket.DefenceModeRanking[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.RankerDefenceModeInfo val) {
        // Ten fields, with Name and CreatureName coming after the numeric results and ClassID and
        // Level closing the entry.
        WriteStream(writer, val.UserId);
        WriteStream(writer, val.Ranking);
        WriteStream(writer, val.PlayTime);
        WriteStream(writer, val.StoneHP);
        WriteStream(writer, val.MapGrade);
        WriteStream(writer, val.RankScore);
        WriteStream(writer, val.Name);
        WriteStream(writer, val.CreatureName);
        WriteStream(writer, val.ClassID);
        WriteStream(writer, val.Level);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.RankerDefenceModeInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.AsyncRankerInfo val) {
        // AsyncRankerInfo holds the same kinds of fields as RankerDefenceModeInfo (IDs, names,
        // ranking, score, class, level) in a different order. The two layouts are not
        // interchangeable.
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.ClassID);
        WriteStream(writer, val.Level);
        WriteStream(writer, val.Name);
        WriteStream(writer, val.CreatureName);
        WriteStream(writer, val.Ranking);
        WriteStream(writer, val.RankScore);
        WriteStream(writer, val.LeagueClass);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.AsyncRankerInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.RankingBattleResult val) {
        // AsyncRankerInfo is written in place, between Successive_win and HonorPoint, by the
        // overload matching its declared type. Both a single and an array writer exist above, and
        // the field's type alone decides which one runs.
        WriteStream(writer, val.Ranking);
        WriteStream(writer, val.RankScore);
        WriteStream(writer, val.WinCount);
        WriteStream(writer, val.LoseCount);
        WriteStream(writer, val.Successive_win);
        WriteStream(writer, val.AsyncRankerInfo);
        WriteStream(writer, val.HonorPoint);
        WriteStream(writer, val.RewardHonorPoint);
        WriteStream(writer, val.RestSeconds);
        WriteStream(writer, val.CurrentLeagueClass);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.RankingLeagueEndConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.RankingLeagueInfoConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.RankingLeagueInfo val) {
        // Sixteen fields. LeagueRankerInfos and BestRankerInfos are written inline through their
        // own overloads, so BestSuccessiveWin and everything after it are read only once both
        // nested layouts are fully consumed.
        WriteStream(writer, val.LeagueClass);
        WriteStream(writer, val.PreLeagueClass);
        WriteStream(writer, val.Ranking);
        WriteStream(writer, val.RankScore);
        WriteStream(writer, val.IsReward);
        WriteStream(writer, val.LeagueRankerInfos);
        WriteStream(writer, val.BestRankerInfos);
        WriteStream(writer, val.BestSuccessiveWin);
        WriteStream(writer, val.SuccessiveWin);
        WriteStream(writer, val.TotalWin);
        WriteStream(writer, val.TotalLose);
        WriteStream(writer, val.TotalUser);
        WriteStream(writer, val.RankTotalUser);
        WriteStream(writer, val.TotalRanking);
        WriteStream(writer, val.LeagueChangeNotice);
        WriteStream(writer, val.PrePlayCount);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.RankingLeagueStartConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ReadyToStartConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.StrategyRewardConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.PartyBattleStartConfirmPacket.ResultType val) {
        // Party battle start result, int width.
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.PartyBattleCancelInfo val) {
        // Reason first, then UserID; each field goes through the overload for its own type.
        WriteStream(writer, val.Reason);
        WriteStream(writer, val.UserID);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.PartyBattleCancelInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.PartyBattleCancelFromServerNotifyPacket.ResultType val) {
        // The notify packet's result enum is int-width like the confirm results.
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.PartyOption val) {
        // PartyOption is an enum written at int width. PartyInfo writes it as its second field,
        // after PartyName.
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.PartyCreateConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.PartyDelConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.PartyInviteConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.PartyInfo val) {
        // Seven fields with no count or marker. PartyInfoWithMemberCount embeds this whole layout
        // in front of its member count.
        WriteStream(writer, val.PartyName);
        WriteStream(writer, val.PartyOption);
        WriteStream(writer, val.PartyID);
        WriteStream(writer, val.OwnerID);
        WriteStream(writer, val.ClassID);
        WriteStream(writer, val.OwnerLevel);
        WriteStream(writer, val.OwnerName);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.PartyJoinConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.PartyListConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.PartyInfoWithMemberCount val) {
        // For one party, the fields go out as PartyName, PartyOption, PartyID, OwnerID, ClassID,
        // OwnerLevel, OwnerName and then CurrentMemberCount, eight in all.
        WriteStream(writer, val.PartyInfo);
        WriteStream(writer, val.CurrentMemberCount);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.PartyInfoWithMemberCount[] val) {
        // A list of two parties is the marker followed by two of those eight-field groups back to
        // back.
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.PartyMemberUpdateReason val) {
        // The member update reason is int-width, as are the banish, leave, public join and update
        // results after it.
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.PartyMemberBanishConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.PartyMemberLeaveConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.PartyPublicJoinAcceptConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.PartyPublicJoinConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.PartyUpdateConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.PetEvolveConfirmPacket.ResultType val) {
        // The pet evolve result is int-width like the other ResultType enums here.
        writer.Write((int)val);
    }
}
