/*
 * Serializes each packet of this group into a Writer as a flat run of fields, so the other side
 * can rebuild it by reading the same positions back. Every packet overload follows one pattern:
 * call ReserveHeaderSpace, write the ID as a short, pass each field to the WriteStream overload
 * picked by that field's declared type, then call WriteHeader. The overloads share no state beyond
 * the Writer passed in. Nothing in the stream names a field, so the order of the calls is the
 * format itself. Request layouts always end with RequestKey, and most confirm layouts open with
 * Result or Success.
 */
using UnityEngine;
using System;
using ServerLibrary.Packets;
using ServerLibrary.Packets.LoginServer;
using ServerLibrary.Packets.SharedStorage;

namespace ServerLibrary.Packets;

/// <summary>
/// Writers that mirror the readers of PacketReader.SkillTreasureBox.cs: each writes the same fields, in the same order
/// and widths, as its ReadStream reads them. Packets get the header, the type number and
/// WriteHeader around their fields; nested values and arrays are written bare.
/// </summary>
internal static partial class PacketWriter {
    /// <summary>
    /// This is the longest layout here, with thirty-two fields after the ID. Fields carry no tags,
    /// so inserting, dropping or moving any line shifts every later field for the reader. Two
    /// adjacent fields of the same type, swapped, would still parse but would land in each other's
    /// slots.
    /// </summary>
    private static void WriteStream(Writer writer, SelectCreatureConfirmPacket val) {
        // ReserveHeaderSpace runs before any byte of the packet and WriteHeader only after the
        // last field. Any new field must go between the two calls.
        writer.ReserveHeaderSpace();
        // The ID is cast to short and written ahead of every field, so the reader meets the type
        // number first. An ID whose value does not fit in a short would not come through
        // unchanged.
        writer.Write((short)val.ID);
        // The WriteStream overload that runs is fixed at compile time by the declared type of each
        // field. Changing a field's type therefore changes its encoding here, and the matching
        // reader must change with it.
        WriteStream(writer, val.Success);
        WriteStream(writer, val.classID);
        WriteStream(writer, val.InventoryItems);
        WriteStream(writer, val.StackInventoryItems);
        WriteStream(writer, val.SkillGrownLockIDs);
        WriteStream(writer, val.SP);
        WriteStream(writer, val.PurchaseSP);
        WriteStream(writer, val.TicketInfos);
        WriteStream(writer, val.MapClearInfos);
        WriteStream(writer, val.RewardAvailableMissions);
        WriteStream(writer, val.RegionID);
        WriteStream(writer, val.ExpansionCount);
        WriteStream(writer, val.PetExpansionCount);
        WriteStream(writer, val.EquipStackItem);
        WriteStream(writer, val.EquipStackItem2);
        WriteStream(writer, val.RestSeconds);
        WriteStream(writer, val.ConnectKeepSeconds);
        WriteStream(writer, val.EarnedTitles);
        WriteStream(writer, val.RoyalRankExp);
        WriteStream(writer, val.RoyalRankSkillIndex);
        WriteStream(writer, val.InfinityTowerAdvancedStartAvailableInfos);
        WriteStream(writer, val.TutorialEnabled);
        WriteStream(writer, val.TutorialSequence);
        WriteStream(writer, val.ShopProductOpenInfos);
        WriteStream(writer, val.Akkad);
        WriteStream(writer, val.SkillMasteryInfos);
        WriteStream(writer, val.CurrentSkillMastery);
        WriteStream(writer, val.OpenSkillMastery);
        WriteStream(writer, val.IsGuardian);
        WriteStream(writer, val.ActivatedEquipmentSlotGroup);
        WriteStream(writer, val.GuardinRewardType);
        // WriteHeader must stay after the final field. A field written after it would fall outside
        // the packet that ReserveHeaderSpace opened.
        writer.WriteHeader();
    }
    /// <summary>
    /// ClassID is written before RequestKey, which ends this request as it ends every request
    /// layout in this class.
    /// </summary>
    private static void WriteStream(Writer writer, SelectCreatureRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ClassID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// The names Success, InventoryItems and StackInventoryItems also appear in
    /// SelectCreatureConfirmPacket. Here they form their own packet with its own ID, so the two
    /// layouts can change independently.
    /// </summary>
    private static void WriteStream(Writer writer, SharedStorageInfoConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        WriteStream(writer, val.InventoryItems);
        WriteStream(writer, val.StackInventoryItems);
        writer.WriteHeader();
    }
    /// <summary>
    /// RequestKey is the only field. SequentialShopProductPopupRequestPacket,
    /// ShopOpenRequestPacket, TreasureBoxInfoRequestPacket and
    /// TreasureBoxOpenSlotExpansionRequestPacket have the same layout, so only the ID written first
    /// tells these packets apart.
    /// </summary>
    private static void WriteStream(Writer writer, SharedStorageInfoRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Both the request and the confirm carry SharedStorageType followed by ItemID. The confirm
    /// puts Result before them and InventoryItem after them.
    /// </summary>
    private static void WriteStream(Writer writer, SharedStorageItemConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.SharedStorageType);
        WriteStream(writer, val.ItemID);
        WriteStream(writer, val.InventoryItem);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, SharedStorageItemRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.SharedStorageType);
        WriteStream(writer, val.ItemID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// StackCount and StorageStackCount are adjacent. If their types match, a swap in either the
    /// writer or the reader still parses but exchanges the two counts.
    /// </summary>
    private static void WriteStream(Writer writer, SharedStorageStackItemConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.SharedStorageType);
        WriteStream(writer, val.StackItemTableID);
        WriteStream(writer, val.StackCount);
        WriteStream(writer, val.StorageStackCount);
        writer.WriteHeader();
    }
    /// <summary>
    /// The request repeats the confirm's SharedStorageType, StackItemTableID and StackCount order,
    /// then ends with RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, SharedStorageStackItemRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.SharedStorageType);
        WriteStream(writer, val.StackItemTableID);
        WriteStream(writer, val.StackCount);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// This is one of the smallest layouts: the ID, then NetID.
    /// </summary>
    private static void WriteStream(Writer writer, ShieldBrokenPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, SequentialShopProductPopupRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// SequentialShopProducts is the only field, so its overload alone sets the body.
    /// </summary>
    private static void WriteStream(Writer writer, SequentialShopProductPopupConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.SequentialShopProducts);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ShopOpenRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// MileagePoint and MileageRewardStep follow ShopEventInfos in this fixed order.
    /// </summary>
    private static void WriteStream(Writer writer, ShopOpenConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ShopEventInfos);
        WriteStream(writer, val.MileagePoint);
        WriteStream(writer, val.MileageRewardStep);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ShopPurchaseConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.ResultProduct);
        writer.WriteHeader();
    }
    /// <summary>
    /// IsEventGoods sits between ShopTableID and RequestKey. Removing it would shift RequestKey
    /// into its slot for the reader.
    /// </summary>
    private static void WriteStream(Writer writer, ShopPurchaseRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ShopTableID);
        WriteStream(writer, val.IsEventGoods);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// ShopProductOpenInfos is also written inside SelectCreatureConfirmPacket. Both places go
    /// through whichever overload matches the field's declared type.
    /// </summary>
    private static void WriteStream(Writer writer, ShopProductOpenNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ShopProductOpenInfos);
        writer.WriteHeader();
    }
    /// <summary>
    /// NetID comes first, then the ShouldShow flag.
    /// </summary>
    private static void WriteStream(Writer writer, ShowHideCoreTargetingEffectPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.ShouldShow);
        writer.WriteHeader();
    }
    /// <summary>
    /// The confirm and the request both write SkillInitType directly before TabIndices, so that
    /// pair reads the same way in both directions. RemainSP and Gold close the confirm.
    /// </summary>
    private static void WriteStream(Writer writer, SkillInitConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.SkillInitType);
        WriteStream(writer, val.TabIndices);
        WriteStream(writer, val.RemainSP);
        WriteStream(writer, val.Gold);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, SkillInitRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.SkillInitType);
        WriteStream(writer, val.TabIndices);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// UnlockID is followed by Gem in the confirm. The matching request sends UnlockID and
    /// RequestKey only.
    /// </summary>
    private static void WriteStream(Writer writer, SkillLockRemoveConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.UnlockID);
        WriteStream(writer, val.Gem);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, SkillLockRemoveRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.UnlockID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// This takes a single TabIndex where SkillInitRequestPacket takes TabIndices. The overload
    /// used for this slot differs accordingly.
    /// </summary>
    private static void WriteStream(Writer writer, SkillMasteryInitRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.SkillInitType);
        WriteStream(writer, val.TabIndex);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// _ClientUpdater goes through WriteStreamFields rather than a WriteStream overload. In every
    /// packet of this class that has it, it is the last field before WriteHeader.
    /// </summary>
    private static void WriteStream(Writer writer, SkillMasteryInitConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.SkillMasteryInfos);
        WriteStreamFields(writer, val._ClientUpdater);
        writer.WriteHeader();
    }
    /// <summary>
    /// SkillMasteryType is written before RequestKey, as in SkillMasteryTypeChangeRequestPacket
    /// below. Only the ID distinguishes the two requests.
    /// </summary>
    private static void WriteStream(Writer writer, SkillMasteryOpenRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.SkillMasteryType);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Result and SkillMasteryType come first, and the client updater is written last.
    /// </summary>
    private static void WriteStream(Writer writer, SkillMasteryOpenConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.SkillMasteryType);
        WriteStreamFields(writer, val._ClientUpdater);
        writer.WriteHeader();
    }
    /// <summary>
    /// The four SkillMasteryID fields are separate values written 0 through 3, not an array, so
    /// their count is fixed by the layout. Reordering them would exchange slots.
    /// </summary>
    private static void WriteStream(Writer writer, SkillMasteryRegistRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.TabIndex);
        WriteStream(writer, val.SkillMasteryID_0);
        WriteStream(writer, val.SkillMasteryID_1);
        WriteStream(writer, val.SkillMasteryID_2);
        WriteStream(writer, val.SkillMasteryID_3);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// SkillMasteryInfo is a single value here, while SkillMasteryInitConfirmPacket writes
    /// SkillMasteryInfos.
    /// </summary>
    private static void WriteStream(Writer writer, SkillMasteryRegistConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.SkillMasteryInfo);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, SkillMasteryTypeChangeRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.SkillMasteryType);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Result is the only field after the ID.
    /// </summary>
    private static void WriteStream(Writer writer, SkillMasteryTypeChangeConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    /// <summary>
    /// RemainSP, PurchaseSP and Gem follow Result in this order.
    /// </summary>
    private static void WriteStream(Writer writer, SkillPointPurchaseConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.RemainSP);
        WriteStream(writer, val.PurchaseSP);
        WriteStream(writer, val.Gem);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, SkillPointPurchaseRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.SkillPoint);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// SkillGrownTableID is written between Result and RemainSP. The request sends the same table
    /// ID before its RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, SkillGrownConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.SkillGrownTableID);
        WriteStream(writer, val.RemainSP);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, SkillGrownRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.SkillGrownTableID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// SpawnPacket, StandPacket, ThreatenPacket, TurnPacket and TankDeepSleepPacket all begin with
    /// NetID, Position and RotationY. SpawnPacket then adds HP and RespawnCount.
    /// </summary>
    private static void WriteStream(Writer writer, SpawnPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.RotationY);
        WriteStream(writer, val.HP);
        WriteStream(writer, val.RespawnCount);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, StandPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.RotationY);
        writer.WriteHeader();
    }
    /// <summary>
    /// AttackerNetID directly follows NetID. A swap of the two would exchange the target and the
    /// attacker for the reader.
    /// </summary>
    private static void WriteStream(Writer writer, StickedPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.AttackerNetID);
        WriteStream(writer, val.WeaponBoneType);
        WriteStream(writer, val.DefeatType);
        writer.WriteHeader();
    }
    /// <summary>
    /// AnwserCount is written as its own field just before Answers. Nothing in this method derives
    /// one from the other, so the caller must keep them consistent.
    /// </summary>
    private static void WriteStream(Writer writer, SurveyAnswerRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.SurveyID);
        WriteStream(writer, val.Mode);
        WriteStream(writer, val.AnwserCount);
        WriteStream(writer, val.Answers);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// MailBoxInfos follows Result.
    /// </summary>
    private static void WriteStream(Writer writer, SurveyAnswerConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.MailBoxInfos);
        writer.WriteHeader();
    }
    /// <summary>
    /// This layout uses the shared NetID, Position, RotationY prefix, then appends AttackerNetID.
    /// </summary>
    private static void WriteStream(Writer writer, TankDeepSleepPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.RotationY);
        WriteStream(writer, val.AttackerNetID);
        writer.WriteHeader();
    }
    /// <summary>
    /// Index follows the shared movement prefix.
    /// </summary>
    private static void WriteStream(Writer writer, ThreatenPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.RotationY);
        WriteStream(writer, val.Index);
        writer.WriteHeader();
    }
    /// <summary>
    /// IsTimeCheck is the only field.
    /// </summary>
    private static void WriteStream(Writer writer, TimeCheckNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.IsTimeCheck);
        writer.WriteHeader();
    }
    /// <summary>
    /// The confirm writes TitleEquipResult and then CurrentTitleTableID. The request sends
    /// TitleTableID before RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, TitleEquipConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.TitleEquipResult);
        WriteStream(writer, val.CurrentTitleTableID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, TitleEquipRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.TitleTableID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, TreasureBoxInfoRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// _TreasureBoxInfos is the only field in this confirm.
    /// </summary>
    private static void WriteStream(Writer writer, TreasureBoxInfoConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val._TreasureBoxInfos);
        writer.WriteHeader();
    }
    /// <summary>
    /// _SortNum and _OPCode precede RequestKey. TreasureBoxOpenStartRequestPacket writes _SortNum
    /// without _OPCode, so the two requests differ by that one field.
    /// </summary>
    private static void WriteStream(Writer writer, TreasureBoxOpenEndRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val._SortNum);
        WriteStream(writer, val._OPCode);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// _Result is followed by the client updater, written through WriteStreamFields.
    /// </summary>
    private static void WriteStream(Writer writer, TreasureBoxOpenEndConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val._Result);
        WriteStreamFields(writer, val._ClientUpdater);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, TreasureBoxOpenSlotExpansionRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// _OpenSlotMaxCount sits between _Result and the client updater.
    /// </summary>
    private static void WriteStream(Writer writer, TreasureBoxOpenSlotExpansionConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val._Result);
        WriteStream(writer, val._OpenSlotMaxCount);
        WriteStreamFields(writer, val._ClientUpdater);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, TreasureBoxOpenStartRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val._SortNum);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// TreasureBoxOpenEndConfirmPacket, TreasureBoxRewardNotifyPacket and this packet share the
    /// same layout, _Result then the client updater. Only the ID separates them.
    /// </summary>
    private static void WriteStream(Writer writer, TreasureBoxOpenStartConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val._Result);
        WriteStreamFields(writer, val._ClientUpdater);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, TreasureBoxRewardNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val._Result);
        WriteStreamFields(writer, val._ClientUpdater);
        writer.WriteHeader();
    }
    /// <summary>
    /// The request inserts PermitSameKey between TriggerID and InteractionCount, while this packet
    /// does not. InteractionCount therefore sits at a different position in each layout.
    /// </summary>
    private static void WriteStream(Writer writer, TriggerInvoketPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.TriggerID);
        WriteStream(writer, val.InteractionCount);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, TriggerRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.TriggerID);
        WriteStream(writer, val.PermitSameKey);
        WriteStream(writer, val.InteractionCount);
        writer.WriteHeader();
    }
    /// <summary>
    /// TurnType follows the shared NetID, Position, RotationY prefix.
    /// </summary>
    private static void WriteStream(Writer writer, TurnPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.RotationY);
        WriteStream(writer, val.TurnType);
        writer.WriteHeader();
    }
    /// <summary>
    /// TutorialSequence is the only field. The same name also appears in
    /// SelectCreatureConfirmPacket next to TutorialEnabled.
    /// </summary>
    private static void WriteStream(Writer writer, TutorialSequenceNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.TutorialSequence);
        writer.WriteHeader();
    }
    /// <summary>
    /// UseHpPotionPacket, UseMpPotionPacket and UseSpecialPotionPacket have the same field list,
    /// NetID then Value. The ID written first is all that distinguishes them in the stream.
    /// </summary>
    private static void WriteStream(Writer writer, UseHpPotionPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Value);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, UseMpPotionPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Value);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, UseSpecialPotionPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Value);
        writer.WriteHeader();
    }
    /// <summary>
    /// VillageID is written before VillageServerID, in the same order AgitMoveRequestPacket uses
    /// for that pair.
    /// </summary>
    private static void WriteStream(Writer writer, AgitInfoConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        WriteStream(writer, val.VillageID);
        WriteStream(writer, val.VillageServerID);
        WriteStream(writer, val.RoomInfos);
        writer.WriteHeader();
    }
    /// <summary>
    /// GuildID precedes RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, AgitInfoRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// VillageIP and VillagePort come between Result and VillageID, and InstantKey comes before
    /// RoomInfos. AgitMoveRequestPacket also sends an InstantKey, placed just before its
    /// RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, AgitMoveConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.VillageIP);
        WriteStream(writer, val.VillagePort);
        WriteStream(writer, val.VillageID);
        WriteStream(writer, val.InstantKey);
        WriteStream(writer, val.RoomInfos);
        writer.WriteHeader();
    }
    /// <summary>
    /// VillageID, VillageServerID, GuildID and InstantKey are written in this order, then
    /// RequestKey closes the request.
    /// </summary>
    private static void WriteStream(Writer writer, AgitMoveRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.VillageID);
        WriteStream(writer, val.VillageServerID);
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.InstantKey);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Success is written first, then NetID.
    /// </summary>
    private static void WriteStream(Writer writer, AuthorizeVillageConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        WriteStream(writer, val.NetID);
        writer.WriteHeader();
    }
}
