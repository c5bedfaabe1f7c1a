/*
 * Serializes request, confirm and notify packets for guild warfare, hall of fame, in-app purchase,
 * infinity tower, inventory, item and rune features into a shared Writer, with one private
 * overload per packet type. Each overload appends the packet's ID as a short and then hands every
 * field, in a fixed order, to the WriteStream overload picked by that field's compile-time type.
 * Nested structures and collections therefore recurse into other overloads of this partial class.
 * The Writer is the only shared state, and calls append in sequence, so the order of calls inside
 * each method is the order of values in the body. Every request packet here ends with RequestKey,
 * and most confirm packets open with a result or success field.
 */
namespace ServerLibrary.Packets;

/// <summary>
/// Writers that mirror the readers of PacketReader.InfinityTowerItem.cs: each writes the same fields, in the same order
/// and widths, as its ReadStream reads them. Packets get the header, the type number and
/// WriteHeader around their fields; nested values and arrays are written bare.
/// </summary>
internal static partial class PacketWriter {
    /// <summary>
    /// ReserveHeaderSpace must come before the ID and WriteHeader after the last field. A new field
    /// belongs between the final WriteStream call and WriteHeader, in the slot the matching reader
    /// expects. Fields are written unconditionally here and in every method below: nothing skips an
    /// empty, null-looking or default value. The body's shape depends only on the packet type and
    /// the overloads it reaches.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.GuildWarfare.MultiGuildWarfareEndPacket val) {
        writer.ReserveHeaderSpace();
        // The cast selects the Write(short) overload, so the type number always takes the width of
        // a short, whatever type ID is declared with. The reader must take it at that same width.
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.Score);
        WriteStream(writer, val.Ranking);
        WriteStream(writer, val.AllScores);
        WriteStream(writer, val.WinWithGuildMember);
        WriteStream(writer, val.TotalGuildGold);
        WriteStream(writer, val.TotalGuildPoint);
        WriteStream(writer, val.UseTicket);
        WriteStream(writer, val.TicketCount);
        writer.WriteHeader();
    }
    /// <summary>
    /// The body is only the RequestKey; no territory is named in the request, while the confirm
    /// below returns TerritoryID alongside the mail entries.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.GuildWarfare.TerritoryRewardRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Result is written first, then TerritoryID, with MailBoxInfos last.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.GuildWarfare.TerritoryRewardConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.TerritoryID);
        WriteStream(writer, val.MailBoxInfos);
        writer.WriteHeader();
    }
    /// <summary>
    /// Fields with a leading underscore go through the same overloads as any other. The skill type,
    /// possession type and count precede RequestKey and must be read back in exactly this sequence.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.GuildWarfare.WarfareSkillDonationRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val._WarfareSkillType);
        WriteStream(writer, val._NeedPossessionType);
        WriteStream(writer, val._DonationCount);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// The four totals are written gem, gold, donation gem, donation gold. When consecutive fields
    /// share a type, swapping two of them here or in the reader still compiles and only shows up as
    /// values landing in the wrong field.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.GuildWarfare.WarfareSkillDonationConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val._Result);
        WriteStream(writer, val._WarfareSkillInfos);
        WriteStream(writer, val._TotalGem);
        WriteStream(writer, val._TotalGold);
        WriteStream(writer, val._TotalDonationGem);
        WriteStream(writer, val._TotalDonationGold);
        writer.WriteHeader();
    }
    /// <summary>
    /// A notify packet with no result and no RequestKey, so the body after the ID is only
    /// _WarfareSkillInfos, the same field the donation confirm carries after its result.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.GuildWarfare.WarfareSkillInfoNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val._WarfareSkillInfos);
        writer.WriteHeader();
    }
    /// <summary>
    /// TerritoryID goes before RequestKey, unlike the territory reward request above, which sends
    /// no territory at all.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.GuildWarfare.WarfareWeeklyRewardRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.TerritoryID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// After Result come three amounts in the order Gem, Gold, HonorPoint, then MailBoxInfos last.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.GuildWarfare.WarfareWeeklyRewardConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.Gem);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.HonorPoint);
        WriteStream(writer, val.MailBoxInfos);
        writer.WriteHeader();
    }
    /// <summary>
    /// The confirm is declared before its request here. Method order does not matter, because each
    /// overload is chosen by the packet's type, not by its position.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.HalidomAskActivateConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.Rank);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.HalidomAskActivateRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Options follows Result, the same two leading fields HallOfFameTouchHalidomConfirmPacket
    /// starts with, before it adds rank, name, message and expiry.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.HallOfFameActivateHalidomConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.Options);
        writer.WriteHeader();
    }
    /// <summary>
    /// SelectedBuff is written before Message, and RequestKey closes the body.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.HallOfFameActivateHalidomRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.SelectedBuff);
        WriteStream(writer, val.Message);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// The body is Rank, CheerCount and then MailBoxInfos after Result. Rank appears in the same
    /// place, right after Result, in the speech bubble and halidom activation confirms.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.HallOfFameCheerConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.Rank);
        WriteStream(writer, val.CheerCount);
        WriteStream(writer, val.MailBoxInfos);
        writer.WriteHeader();
    }
    /// <summary>
    /// UserID precedes ClassID; TopRankerCreatureInfoRequestPacket sends the same pair in the same
    /// order, but after its RankType.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.HallOfFameCheerRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.ClassID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Its body matches HalidomAskActivateConfirmPacket field for field, Result then Rank. Only the
    /// type number written first distinguishes the two on the wire.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.HallOfFameSpeechBubbleConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.Rank);
        writer.WriteHeader();
    }
    /// <summary>
    /// Message is the only payload besides the RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.HallOfFameSpeechBubbleRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Message);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Six fields follow the ID. Name, Message and ExpireTime come after Rank and must be read in
    /// that exact sequence.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.HallOfFameTouchHalidomConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.Options);
        WriteStream(writer, val.Rank);
        WriteStream(writer, val.Name);
        WriteStream(writer, val.Message);
        WriteStream(writer, val.ExpireTime);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.HallOfFameTouchHalidomRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// RankType comes after the three ranker and speech lists, not first as in the request below. A
    /// reader mirroring the request's order would misplace it.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.LastWeekRankConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.RankerInfoList);
        WriteStream(writer, val.MyRankInfo);
        WriteStream(writer, val.SpeechInfoList);
        WriteStream(writer, val.RankType);
        WriteStream(writer, val.EnableCheer);
        WriteStream(writer, val.EnableActivate);
        WriteStream(writer, val.Ratio);
        writer.WriteHeader();
    }
    /// <summary>
    /// RankType is written before RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.LastWeekRankRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RankType);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// There is no result or RequestKey. The body is NetID followed by both the previous and the
    /// current hp, rather than a single difference.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.HpSyncPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.PreviousHp);
        WriteStream(writer, val.CurrentHp);
        writer.WriteHeader();
    }
    /// <summary>
    /// Result, DeleteReceipt, ShopTableID and ResultProduct are written in that order. ShopTableID
    /// repeats the field the start request sent.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.IAPEndConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.DeleteReceipt);
        WriteStream(writer, val.ShopTableID);
        WriteStream(writer, val.ResultProduct);
        writer.WriteHeader();
    }
    /// <summary>
    /// PurchaseResult is the only payload ahead of RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.IAPEndRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.PurchaseResult);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Payload follows Result and is the only other field in this confirm.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.IAPStartConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.Payload);
        writer.WriteHeader();
    }
    /// <summary>
    /// ShopTableID precedes IsEventGoods, and both come before RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.IAPStartRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ShopTableID);
        WriteStream(writer, val.IsEventGoods);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// The smallest packet in this set: header space, the ID and the header, with no fields in
    /// between.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.IamAlivePacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        writer.WriteHeader();
    }
    /// <summary>
    /// NetID and AttackerNetID both travel in this body, separated by three other fields. Swapping
    /// them in either writer or reader compiles without complaint.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InTheAirPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.RotationY);
        WriteStream(writer, val.LifeTime);
        WriteStream(writer, val.AttackerNetID);
        WriteStream(writer, val.HeightOffset);
        writer.WriteHeader();
    }
    /// <summary>
    /// Thirteen fields follow the ID. PotionStackItem and PotionStackItem2 are adjacent, so their
    /// relative order is another one that types alone will not enforce.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InfinityTower.InfinityTowerEndConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.Ranking);
        WriteStream(writer, val.RankerInfos);
        WriteStream(writer, val.HonorPoint);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.Gem);
        WriteStream(writer, val.GachaResult);
        WriteStream(writer, val.InventoryItem);
        WriteStream(writer, val.StackInventoryItem);
        WriteStream(writer, val.RestSeconds);
        WriteStream(writer, val.PotionStackItem);
        WriteStream(writer, val.PotionStackItem2);
        WriteStream(writer, val.InfinityTowerAdvancedStartAvailableInfo);
        writer.WriteHeader();
    }
    /// <summary>
    /// Stage, PlayTimeMillisecond, BattleResult and Canceled are written before the RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InfinityTower.InfinityTowerEndRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Stage);
        WriteStream(writer, val.PlayTimeMillisecond);
        WriteStream(writer, val.BattleResult);
        WriteStream(writer, val.Canceled);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// The first thirteen fields match InfinityTowerEndConfirmPacket in name and order, and
    /// PlayMiliSecond is appended last. A reader built on the shorter layout would leave that final
    /// field unread.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InfinityTower.InfinityTowerEnd_2_ConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.Ranking);
        WriteStream(writer, val.RankerInfos);
        WriteStream(writer, val.HonorPoint);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.Gem);
        WriteStream(writer, val.GachaResult);
        WriteStream(writer, val.InventoryItem);
        WriteStream(writer, val.StackInventoryItem);
        WriteStream(writer, val.RestSeconds);
        WriteStream(writer, val.PotionStackItem);
        WriteStream(writer, val.PotionStackItem2);
        WriteStream(writer, val.InfinityTowerAdvancedStartAvailableInfo);
        WriteStream(writer, val.PlayMiliSecond);
        writer.WriteHeader();
    }
    /// <summary>
    /// The field list is identical to InfinityTowerEndRequestPacket, so on the wire the two can
    /// differ only in the type number written first.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InfinityTower.InfinityTowerEnd_2_RequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Stage);
        WriteStream(writer, val.PlayTimeMillisecond);
        WriteStream(writer, val.BattleResult);
        WriteStream(writer, val.Canceled);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// This confirm opens with Success instead of Result, followed only by FriendRankerInfos.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InfinityTower.InfinityTowerFriendScoreConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        WriteStream(writer, val.FriendRankerInfos);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InfinityTower.InfinityTowerFriendScoreRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Ten fields follow Success, with the RankerInfos list placed between IsReward and
    /// TotalUserCount rather than at either end.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InfinityTower.InfinityTowerInfoConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        WriteStream(writer, val.RankScore);
        WriteStream(writer, val.Ranking);
        WriteStream(writer, val.PlayTime);
        WriteStream(writer, val.StageCount);
        WriteStream(writer, val.InfinityTowerLevel);
        WriteStream(writer, val.IsReward);
        WriteStream(writer, val.RankerInfos);
        WriteStream(writer, val.TotalUserCount);
        WriteStream(writer, val.TicketCount);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InfinityTower.InfinityTowerInfoRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// TicketCount comes right after Result, followed by LatWeekRankerInfos, Gold, Gem and finally
    /// TimeOptionInfos.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InfinityTower.InfinityTowerStartConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.TicketCount);
        WriteStream(writer, val.LatWeekRankerInfos);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.Gem);
        WriteStream(writer, val.TimeOptionInfos);
        writer.WriteHeader();
    }
    /// <summary>
    /// InfinityTowerLevel precedes UsingBless.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InfinityTower.InfinityTowerStartRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.InfinityTowerLevel);
        WriteStream(writer, val.UsingBless);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// The body is Success followed by CreatureInfo.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InfinityTower.TopRankerCreatureInfoConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        WriteStream(writer, val.CreatureInfo);
        writer.WriteHeader();
    }
    /// <summary>
    /// RankType leads, then UserID and ClassID, and finally RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InfinityTower.TopRankerCreatureInfoRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RankType);
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.ClassID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// In this pair the request is declared before its confirm, which again has no effect on how
    /// either is chosen.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InventoryExpansionRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ExpansionType);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// After Result come ExpansionCount and Gem.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InventoryExpansionConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.ExpansionCount);
        WriteStream(writer, val.Gem);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InventoryRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// This confirm uses Success rather than Result, followed by the whole InventoryItems
    /// collection.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InventoryConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        WriteStream(writer, val.InventoryItems);
        writer.WriteHeader();
    }
    /// <summary>
    /// FriendInfos comes before GuildMemeberInfos, and the trailing Reflush value is written after
    /// both lists.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InviteMemberOnlineInfoConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.FriendInfos);
        WriteStream(writer, val.GuildMemeberInfos);
        WriteStream(writer, val.Reflush);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InviteMemberOnlineInfoRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// MailNO precedes ItemTableID.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.AccessoriesSelectRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.MailNO);
        WriteStream(writer, val.ItemTableID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// The body is Result followed by InventoryItem.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.AccessoriesSelectConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.InventoryItem);
        writer.WriteHeader();
    }
    /// <summary>
    /// This confirm lives in ServerLibrary.Packets, while its request is in
    /// ServerLibrary.Packets.Item. Overload resolution uses the full type, so both coexist in this
    /// class.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.EquipmentSlotGroupChangeConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.Item.EquipmentSlotGroupChangeRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.TargetGroup);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// ItemID is the only payload ahead of RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemComposeRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ItemID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// The result field here is named ResultCode, followed by InventoryItem and Gold.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemComposeConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ResultCode);
        WriteStream(writer, val.InventoryItem);
        WriteStream(writer, val.Gold);
        writer.WriteHeader();
    }
    /// <summary>
    /// Eight fields follow the ID, from Result through TradePossibleCount. TargetItemID echoes the
    /// field the request sends first.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemLevelupConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.TargetItemID);
        WriteStream(writer, val.MaterialStackItems);
        WriteStream(writer, val.CurrentGold);
        WriteStream(writer, val.ItemLevel);
        WriteStream(writer, val.AddLevelupRate);
        WriteStream(writer, val.LevelupResult);
        WriteStream(writer, val.TradePossibleCount);
        writer.WriteHeader();
    }
    /// <summary>
    /// MaterialID_0 is written before MaterialID_1, and PreventStackID follows them both.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemLevelupRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.TargetItemID);
        WriteStream(writer, val.MaterialID_0);
        WriteStream(writer, val.MaterialID_1);
        WriteStream(writer, val.PreventStackID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemLockConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    /// <summary>
    /// ItemID precedes the ItemLock value.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemLockRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ItemID);
        WriteStream(writer, val.ItemLock);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// dynamicOptions keeps its lowercase name and is written between DynamicOptionGroupID and
    /// StackInventoryItem.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemOptionChangeConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.ItemID);
        WriteStream(writer, val.DynamicOptionGroupID);
        WriteStream(writer, val.dynamicOptions);
        WriteStream(writer, val.StackInventoryItem);
        WriteStream(writer, val.Gem);
        writer.WriteHeader();
    }
    /// <summary>
    /// Six fields precede RequestKey. OptionPositions is written between ChangeType and UseGem.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemOptionChangeRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ItemID);
        WriteStream(writer, val.StackItemTableID);
        WriteStream(writer, val.ChangeType);
        WriteStream(writer, val.OptionPositions);
        WriteStream(writer, val.UseGem);
        WriteStream(writer, val.MagicOptionType);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// ItemMaterialIDs is written before SeedItemID here, while the request below writes SeedItemID
    /// first. Each direction's reader must follow its own order even though the fields are shared.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemProducedConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.ItemMaterialIDs);
        WriteStream(writer, val.MaterialInfos);
        WriteStream(writer, val.SeedItemID);
        WriteStream(writer, val.InventoryItems);
        WriteStream(writer, val.StackInventoryItems);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.Gem);
        writer.WriteHeader();
    }
    /// <summary>
    /// SeedItemID precedes ItemMaterialIDs, and SelectPoss sits between them and RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemProducedRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ItemProducedID);
        WriteStream(writer, val.ProducedCount);
        WriteStream(writer, val.SeedItemID);
        WriteStream(writer, val.ItemMaterialIDs);
        WriteStream(writer, val.SelectPoss);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// MailNO precedes ItemType, which is the same leading pattern as
    /// AccessoriesSelectRequestPacket but with an item type in place of a table ID.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemSelectedRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.MailNO);
        WriteStream(writer, val.ItemType);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemSelectedConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.InventoryItem);
        writer.WriteHeader();
    }
    /// <summary>
    /// _ClientUpdater goes through WriteStreamFields instead of WriteStream, so it is written by a
    /// different routine than every other field here. The reader must use the matching counterpart
    /// at this position.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemSellConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStreamFields(writer, val._ClientUpdater);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemSellRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ItemID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Success is the only field. ItemUnEquipManyConfirmPacket has the same body, so the two differ
    /// on the wire only by type number.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemUnEquipConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemUnEquipManyConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        writer.WriteHeader();
    }
    /// <summary>
    /// ItemIDs is written ahead of RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemUnEquipManyRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ItemIDs);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// IsAll follows ItemID.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemUnEquipRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ItemID);
        WriteStream(writer, val.IsAll);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// NewInventoryItem is written last, after CurrentGold and ItemExp.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemUpgradeConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.TargetItemID);
        WriteStream(writer, val.MaterialStackItems);
        WriteStream(writer, val.CurrentGold);
        WriteStream(writer, val.ItemExp);
        WriteStream(writer, val.NewInventoryItem);
        writer.WriteHeader();
    }
    /// <summary>
    /// MaterialStackItems is written between TargetItemID and RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemUpgradeRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.TargetItemID);
        WriteStream(writer, val.MaterialStackItems);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// StackInventoryItem comes before ItemValue, and Gem is written last.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemValueChangeConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.ItemID);
        WriteStream(writer, val.StackInventoryItem);
        WriteStream(writer, val.ItemValue);
        WriteStream(writer, val.Gem);
        writer.WriteHeader();
    }
    /// <summary>
    /// StackItemTableID precedes UseGem.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemValueChangeRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ItemID);
        WriteStream(writer, val.StackItemTableID);
        WriteStream(writer, val.UseGem);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// The two table IDs the request sent are echoed after Result, followed by the change item's ID
    /// and count, then Gold.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.RuneChangeConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.StackItemTableID);
        WriteStream(writer, val.TargetStackItemTableID);
        WriteStream(writer, val.ChangeStackItemTableID);
        WriteStream(writer, val.ChangeStackItemCount);
        WriteStream(writer, val.Gold);
        writer.WriteHeader();
    }
    /// <summary>
    /// StackItemTableID is written before TargetStackItemTableID.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.RuneChangeRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.StackItemTableID);
        WriteStream(writer, val.TargetStackItemTableID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// HonorPoint is written before Gold, the reverse of where Gold would fall if the fields
    /// followed the rune change confirm's layout.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.RuneUpgradeConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.StackItemTableID);
        WriteStream(writer, val.MaterialStackItemTableIDs);
        WriteStream(writer, val.NewUpgradeStackItemTableID);
        WriteStream(writer, val.NewUpgradeStackItemCount);
        WriteStream(writer, val.HonorPoint);
        WriteStream(writer, val.Gold);
        writer.WriteHeader();
    }
    /// <summary>
    /// ProductCount sits between MaterialStackItemTableIDs and RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, ServerLibrary.Packets.RuneUpgradeRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.StackItemTableID);
        WriteStream(writer, val.MaterialStackItemTableIDs);
        WriteStream(writer, val.ProductCount);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
}
