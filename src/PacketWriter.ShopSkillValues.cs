/*
 * Serializes shop, skill, reconnect, storage, weekday-dungeon, village and combat data into a
 * Writer, field by field, through one overload set of WriteStream methods chosen by the static
 * type of each argument. Small enums become a fixed-width integer. Structs and classes call
 * WriteStream on each member in a fixed order. Arrays write a size and then their elements bare.
 * Top-level packets bracket their fields with ReserveHeaderSpace, a 16-bit packet ID and
 * WriteHeader. ClientUpdaterNotifyPacket also has a WriteStreamFields variant, so its body can be
 * embedded inside another packet without a second ID or header.
 */
using System;
using ServerLibrary.Packets;
using ServerLibrary.Packets.SharedStorage;
using UnityEngine;
using Assets.Script.Common;

namespace ServerLibrary.Packets;

/// <summary>
/// Writers that mirror the readers of PacketReader.ShopSkillValues.cs: each writes the same fields, in the same order
/// and widths, as its ReadStream reads them. Packets get the header, the type number and
/// WriteHeader around their fields; nested values and arrays are written bare.
/// </summary>
internal static partial class PacketWriter {
    /// <summary>
    /// Each ResultType and most other enums here go out as a 4-byte int, so the reader must take
    /// exactly 4 bytes at this spot. If an enum's width changes on one side only, every later field
    /// in the packet is read from the wrong offset.
    /// </summary>
    private static void WriteStream(Writer writer, AddLoginAccountConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ProofTowerEndConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ProofTowerInfoConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ProofTowerStartConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, PvpSide val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// Byte-width enums take one byte on the wire. The cast keeps only the low 8 bits in the
    /// default unchecked context, so an underlying value of 300 would arrive as 44. Enums written
    /// this way must stay within 0 to 255.
    /// </summary>
    private static void WriteStream(Writer writer, ShopProductOpenState val) {
        writer.Write((byte)val);
    }
    private static void WriteStream(Writer writer, ShopProductPurchaseState val) {
        writer.Write((byte)val);
    }
    /// <summary>
    /// Writes six members in a fixed order: ShopID, OpenState (one byte), PurchaseState (one byte),
    /// PurchaseCount, NextAvailableRemainSec and OpenRemainSec. The widths of the other four come
    /// from whichever overload matches their declared types. Reordering these calls changes the
    /// wire layout.
    /// </summary>
    private static void WriteStream(Writer writer, ShopProductStateInfo val) {
        WriteStream(writer, val.ShopID);
        WriteStream(writer, val.OpenState);
        WriteStream(writer, val.PurchaseState);
        WriteStream(writer, val.PurchaseCount);
        WriteStream(writer, val.NextAvailableRemainSec);
        WriteStream(writer, val.OpenRemainSec);
    }
    /// <summary>
    /// Typical array writer: first the size through WriteArraySize, then each element bare, with no
    /// per-element header or ID. For two ShopProductStateInfo entries the stream is the size, then
    /// entry 0's six fields, then entry 1's six fields.
    /// </summary>
    private static void WriteStream(Writer writer, ShopProductStateInfo[] val) {
        writer.WriteArraySize(val);
        // The size is written before the null check, so a null array still leaves a size in the
        // stream and then writes no elements. An empty array writes its size and skips the loop,
        // so nothing follows it either.
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// Only the inner m_value goes on the wire, so a SkillGrownLockID takes exactly the bytes of
    /// that value, with no wrapper or tag.
    /// </summary>
    private static void WriteStream(Writer writer, SkillGrownLockID val) {
        WriteStream(writer, val.m_value);
    }
    private static void WriteStream(Writer writer, SkillGrownLockID[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// Same size-then-elements pattern. Each TicketInfo is written by the TicketInfo overload that
    /// the compiler selects for val[i].
    /// </summary>
    private static void WriteStream(Writer writer, TicketInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, InfinityTowerAdvancedStartAvailableInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// ReconnectInfo is a long flat run of 40 members with no separators or counts of its own.
    /// Nested arrays carry their own sizes through their array overloads. The reader has to consume
    /// them in exactly this order, so a member can only be added, removed or moved if the matching
    /// reader changes in step.
    /// </summary>
    private static void WriteStream(Writer writer, ReconnectInfo val) {
        WriteStream(writer, val.IsVillage);
        WriteStream(writer, val.RewardAvailableMissions);
        WriteStream(writer, val.ToFriendInfos);
        WriteStream(writer, val.RequestFriendInfos);
        WriteStream(writer, val.InvitedFriendInfos);
        WriteStream(writer, val.ShopProductOpenInfos);
        WriteStream(writer, val.EventInfos);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.Gem);
        WriteStream(writer, val.HonorPoint);
        WriteStream(writer, val.TimeOptionInfos);
        WriteStream(writer, val.MailBoxInfos);
        WriteStream(writer, val.FreeShopInfos);
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.GuildLeaveRemainSec);
        WriteStream(writer, val.InventoryItems);
        WriteStream(writer, val.StackInventoryItems);
        // SkillGrownLockIDs resolves to the SkillGrownLockID[] overload above: a size, then each
        // m_value.
        WriteStream(writer, val.SkillGrownLockIDs);
        WriteStream(writer, val.SP);
        WriteStream(writer, val.PurchaseSP);
        WriteStream(writer, val.TicketInfos);
        WriteStream(writer, val.MapClearInfos);
        WriteStream(writer, val.RegionID);
        WriteStream(writer, val.ExpansionCount);
        WriteStream(writer, val.PetExpansionCount);
        WriteStream(writer, val.EquipStackItem);
        WriteStream(writer, val.EquipStackItem2);
        WriteStream(writer, val.RestSeconds);
        WriteStream(writer, val.KeepSeconds);
        WriteStream(writer, val.EarnedTitles);
        WriteStream(writer, val.RoyalRankExp);
        WriteStream(writer, val.RoyalRankSkillIndex);
        // Uses the InfinityTowerAdvancedStartAvailableInfo[] overload defined above: a size, then
        // each element bare.
        WriteStream(writer, val.InfinityTowerAdvancedStartAvailableInfos);
        WriteStream(writer, val.TutorialSequence);
        WriteStream(writer, val.UserTicketInfos);
        WriteStream(writer, val.ActivatedEquipmentSlotGroup);
        // The same _DispatchMapInfos member name also appears in ClientUpdaterNotifyPacket's field
        // list. Here it sits between ActivatedEquipmentSlotGroup and AccrueInfo.
        WriteStream(writer, val._DispatchMapInfos);
        WriteStream(writer, val.AccrueInfo);
        WriteStream(writer, val.ElementalType);
        WriteStream(writer, val.ElementalInfos);
    }
    private static void WriteStream(Writer writer, RestRewardType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, RestRewardConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, RestRewardForMaxLevelConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, RoyalRankSkillChangeConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, RoyalRankUpConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, SealedBookSocketChangeConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, SealedBookStoneAppendConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, SealedBookStoneRemoveConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, SecessionConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// GuardinRewardType is one of the byte-width enums, unlike the int-width ResultType enums
    /// around it.
    /// </summary>
    private static void WriteStream(Writer writer, GuardinRewardType val) {
        writer.Write((byte)val);
    }
    private static void WriteStream(Writer writer, SharedStorageItemConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// SharedStorageType is also written as a single byte.
    /// </summary>
    private static void WriteStream(Writer writer, SharedStorageType val) {
        writer.Write((byte)val);
    }
    private static void WriteStream(Writer writer, SharedStorageStackItemConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// Two members, SequentialShopProductTableID followed by ShopTableID. The
    /// SequentialShopProduct[] overload below repeats this pair once per element after the size.
    /// </summary>
    private static void WriteStream(Writer writer, SequentialShopProduct val) {
        WriteStream(writer, val.SequentialShopProductTableID);
        WriteStream(writer, val.ShopTableID);
    }
    private static void WriteStream(Writer writer, SequentialShopProduct[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// RemainSec and EndTime are both written. Neither is derived from the other here, and the
    /// caller must fill each one.
    /// </summary>
    private static void WriteStream(Writer writer, ShopEventInfo val) {
        WriteStream(writer, val.ShopTableID);
        WriteStream(writer, val.Value);
        WriteStream(writer, val.RemainSec);
        WriteStream(writer, val.EndTime);
    }
    private static void WriteStream(Writer writer, ShopEventInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, ShopPurchaseConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, SkillInitConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// SkillInitType is byte-width, while SkillInitConfirmPacket.ResultType just above it is 4
    /// bytes.
    /// </summary>
    private static void WriteStream(Writer writer, SkillInitType val) {
        writer.Write((byte)val);
    }
    private static void WriteStream(Writer writer, SkillLockRemoveConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, SkillMasteryInitConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, SkillMasteryOpenConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, SkillMasteryRegistConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, SkillMasteryTypeChangeConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, SkillPointPurchaseConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, SkillGrownResult val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, WeaponBoneType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// SelectCount is written before Answers. Answers goes through whatever overload matches its
    /// declared type, so an array there brings its own size after SelectCount.
    /// </summary>
    private static void WriteStream(Writer writer, SurveyAnswerInfo val) {
        WriteStream(writer, val.SelectCount);
        WriteStream(writer, val.Answers);
    }
    private static void WriteStream(Writer writer, SurveyAnswerInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, SurveyAnswerConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// Writes _OpenSlotMaxCount, then _TreasureBoxItems, with no header, because TreasureBoxInfos
    /// is only ever a nested value.
    /// </summary>
    private static void WriteStream(Writer writer, TreasureBoxInfos val) {
        WriteStream(writer, val._OpenSlotMaxCount);
        WriteStream(writer, val._TreasureBoxItems);
    }
    private static void WriteStream(Writer writer, TreasureBoxOpenEndRequestPacket.OPCodeType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, TurnType val) {
        writer.Write((byte)val);
    }
    /// <summary>
    /// Each room is three values in the order Index, UserCount, MaxCount. The array overload below
    /// writes a size and then these triples back to back.
    /// </summary>
    private static void WriteStream(Writer writer, AgitRoomInfo val) {
        WriteStream(writer, val.Index);
        WriteStream(writer, val.UserCount);
        WriteStream(writer, val.MaxCount);
    }
    private static void WriteStream(Writer writer, AgitRoomInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, AgitMoveConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// VillageUserState and ItemMessageType are byte-width, between int-width ResultType enums.
    /// </summary>
    private static void WriteStream(Writer writer, VillageUserState val) {
        writer.Write((byte)val);
    }
    private static void WriteStream(Writer writer, VillageMoveConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, ItemMessageType val) {
        writer.Write((byte)val);
    }
    private static void WriteStream(Writer writer, WeekRewardConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, WeekdayDungeonEndConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, WeekdayDungeonInfoConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, WeekdayType val) {
        writer.Write((byte)val);
    }
    /// <summary>
    /// A one-byte WeekdayType followed by Count. For an array of three entries, the stream is the
    /// size, then three (byte, Count) pairs.
    /// </summary>
    private static void WriteStream(Writer writer, WeekdayDungeonInfo val) {
        WriteStream(writer, val.WeekdayType);
        WriteStream(writer, val.Count);
    }
    private static void WriteStream(Writer writer, WeekdayDungeonInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, WeekdayDungeonStartConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// The smallest packet form: apart from the header handling, the body is only the 2-byte ID.
    /// </summary>
    private static void WriteStream(Writer writer, AbusingAlarmConfirmPacket val) {
        // Every packet starts with ReserveHeaderSpace before anything else is written. Writing a
        // field first would put it in front of the space the header occupies.
        writer.ReserveHeaderSpace();
        // The packet ID is cast to short, so it takes 2 bytes. Only its low 16 bits survive if ID
        // is wider.
        writer.Write((short)val.ID);
        // WriteHeader is called last, after every field, so any new field must be written between
        // the ID and this call.
        writer.WriteHeader();
    }
    /// <summary>
    /// AbusingType, ToolInfo and RequestKey follow the ID in that order. RequestKey comes last
    /// here, as in most request packets in this set.
    /// </summary>
    private static void WriteStream(Writer writer, AbusingAlarmRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.AbusingType);
        WriteStream(writer, val.ToolInfo);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Fields go in the order DivideID, TotalSize, TotalCount, CurrentIndex, then Contents.
    /// Contents is written by its own type's overload, so an array carries its size just before its
    /// data.
    /// </summary>
    private static void WriteStream(Writer writer, DividedPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.DivideID);
        WriteStream(writer, val.TotalSize);
        WriteStream(writer, val.TotalCount);
        WriteStream(writer, val.CurrentIndex);
        WriteStream(writer, val.Contents);
        writer.WriteHeader();
    }
    /// <summary>
    /// _Result, _AccrueSec and _MaxReceivedReward form the same leading triple as
    /// AccrueRewardReceiveConfirmPacket below. The receive packet then appends the embedded updater
    /// fields.
    /// </summary>
    private static void WriteStream(Writer writer, AccrueRewardUpdateConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val._Result);
        WriteStream(writer, val._AccrueSec);
        WriteStream(writer, val._MaxReceivedReward);
        writer.WriteHeader();
    }
    /// <summary>
    /// Standalone form: header space and ID, then the shared field list from WriteStreamFields,
    /// then the header. Both forms write identical field bytes, so they differ only in the header
    /// and ID.
    /// </summary>
    private static void WriteStream(Writer writer, ClientUpdaterNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStreamFields(writer, val);
        writer.WriteHeader();
    }
    /// <summary>
    /// The fields alone, for a ClientUpdaterNotifyPacket that travels inside another packet.
    /// </summary>
    private static void WriteStreamFields(Writer writer, ClientUpdaterNotifyPacket val) {
        // Fourteen members in a fixed order, from _Golds through _DispatchMapInfos. Because this
        // list serves both the standalone packet and the embedded copy, changing it changes both
        // layouts at once.
        WriteStream(writer, val._Golds);
        WriteStream(writer, val._Gems);
        WriteStream(writer, val._Items);
        WriteStream(writer, val._Maps);
        WriteStream(writer, val._StackItems);
        WriteStream(writer, val._TreasureBoxs);
        WriteStream(writer, val._Mails);
        WriteStream(writer, val._Exps);
        WriteStream(writer, val._Levels);
        WriteStream(writer, val._Moneys);
        WriteStream(writer, val._CombatInfos);
        WriteStream(writer, val.SkillPoints);
        WriteStream(writer, val._KingdomStoneInfos);
        WriteStream(writer, val._DispatchMapInfos);
    }
    /// <summary>
    /// After the triple shared with AccrueRewardUpdateConfirmPacket, the updater's fields follow
    /// directly in the same packet.
    /// </summary>
    private static void WriteStream(Writer writer, AccrueRewardReceiveConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val._Result);
        WriteStream(writer, val._AccrueSec);
        WriteStream(writer, val._MaxReceivedReward);
        // Uses WriteStreamFields rather than WriteStream. Calling the packet overload here would
        // reserve a second header and write a second ID in the middle of this packet's body.
        WriteStreamFields(writer, val._ClientUpdater);
        writer.WriteHeader();
    }
    /// <summary>
    /// Request packets like this one carry only RequestKey after the ID. The same shape repeats for
    /// the accrue update, async battle start and end, and auction enter and leave requests.
    /// </summary>
    private static void WriteStream(Writer writer, AccrueRewardReceiveRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, AccrueRewardUpdateRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ActiviconPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.State);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, AddBuffPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.OriginNetID);
        WriteStream(writer, val.BuffTypeID);
        WriteStream(writer, val.BuffLevel);
        WriteStream(writer, val.CurrentGeneration);
        WriteStream(writer, val.SeedDamage);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, AdvancePacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        // Position and RotationY are written through their own type overloads right after NetID.
        // The same NetID-then-Position order opens AttackStartPacket and AttackSyncPacket.
        WriteStream(writer, val.Position);
        WriteStream(writer, val.RotationY);
        writer.WriteHeader();
    }
    /// <summary>
    /// m_aggroArray is the packet's only field. It is written by its array overload, so the body is
    /// a size followed by the elements.
    /// </summary>
    private static void WriteStream(Writer writer, AggroDataSyncPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.m_aggroArray);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, AlarmSettingRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.SmsAlarmInfo);
        WriteStream(writer, val.PushAlarmInfo);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, AlarmSettingConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, AsyncBattleConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        WriteStream(writer, val.CreatureInfo);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, AsyncBattleEndConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        WriteStream(writer, val.RestSeconds);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, AsyncBattleEndRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, AsyncBattleRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.ClassID);
        WriteStream(writer, val.MapID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, AsyncBattleStartConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, AsyncBattleStartRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, AttackMissPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.AttackerNetID);
        writer.WriteHeader();
    }
    /// <summary>
    /// Twelve fields in a fixed order, from NetID through RandomSeed. Several of them
    /// (MoveRequested, DashForAttack, IsTeleport) are written through whatever overload their types
    /// select, so the widths come from those overloads, not from this method.
    /// </summary>
    private static void WriteStream(Writer writer, AttackStartPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.RotationY);
        WriteStream(writer, val.MoveRequested);
        WriteStream(writer, val.AttackType);
        WriteStream(writer, val.SkillIndex);
        WriteStream(writer, val.HitIndex);
        WriteStream(writer, val.TargetNetID);
        WriteStream(writer, val.DashForAttack);
        WriteStream(writer, val.DashTimeForAttack);
        WriteStream(writer, val.IsTeleport);
        WriteStream(writer, val.RandomSeed);
        writer.WriteHeader();
    }
    /// <summary>
    /// A shorter form than AttackStartPacket: NetID, Position, InputRotationY and MoveRequested. It
    /// uses InputRotationY where AttackStartPacket uses RotationY.
    /// </summary>
    private static void WriteStream(Writer writer, AttackSyncPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.InputRotationY);
        WriteStream(writer, val.MoveRequested);
        writer.WriteHeader();
    }
    /// <summary>
    /// After the two net IDs come six values in a fixed order, ending with DeadNow. The reader must
    /// match that order exactly, because nothing between the fields marks where one ends.
    /// </summary>
    private static void WriteStream(Writer writer, AttackerDealDamagePacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.AttackerNetID);
        WriteStream(writer, val.AttackerBlocked);
        WriteStream(writer, val.TargetCounterAttacked);
        WriteStream(writer, val.IsLongRange);
        WriteStream(writer, val.AttackPriority);
        WriteStream(writer, val.IsGroggyAttack);
        WriteStream(writer, val.DeadNow);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, EnterAuctionRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Result is written first, then AuthKey, each by the overload for its declared type.
    /// </summary>
    private static void WriteStream(Writer writer, EnterAuctionConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.AuthKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GemInfoNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Gem);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, InventoryInfoNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.InventoryItems);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, LeaveAuctionRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Result comes first, then three update values for inventory, stack inventory and gem, in that
    /// order, each written by its own overload.
    /// </summary>
    private static void WriteStream(Writer writer, LeaveAuctionConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.UpdateInventory);
        WriteStream(writer, val.UpdateStackInventory);
        WriteStream(writer, val.UpdateGem);
        writer.WriteHeader();
    }
    /// <summary>
    /// The body is StackInventoryItems alone, written by the overload for its type, in the same way
    /// as InventoryInfoNotifyPacket above with InventoryItems.
    /// </summary>
    private static void WriteStream(Writer writer, StackItemInfoNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.StackInventoryItems);
        writer.WriteHeader();
    }
}
