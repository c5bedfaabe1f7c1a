/*
 * Turns village, weekly-reward, weekday-dungeon and zone packets into bytes on a shared Writer.
 * Every overload follows the same order: it reserves header space, writes the packet ID as a
 * short, writes each field through the WriteStream overload that matches that field's static type,
 * and then calls WriteHeader. The Writer is the only state involved, so each packet's bytes sit
 * between its own ReserveHeaderSpace and WriteHeader calls. The order of the field calls is the
 * wire layout, and a reader has to use the same order. These overloads are private, so only code
 * inside the partial PacketWriter class can reach them.
 */
using ServerLibrary;
using ServerLibrary.Packets;
using UnityEngine;
namespace ServerLibrary.Packets;

internal static partial class PacketWriter {
    /// <summary>
    /// The fields follow the ID in this order: UserID, InstantKey, VillageID, Position, RotationY.
    /// Reordering, inserting or removing a call changes the byte layout that the receiving side
    /// must match.
    /// </summary>
    private static void WriteStream(Writer writer, AuthorizeVillageRequestPacket val) {
        // Space is reserved before anything else is written, and WriteHeader is called only after
        // the last field. Every method here keeps this pairing, and a new packet writer should
        // keep it too.
        writer.ReserveHeaderSpace();
        // The ID goes through the Writer's short overload, so it is written as a 16-bit value
        // whatever the declared type of ID is.
        writer.Write((short)val.ID);
        // Overload resolution on each field's static type picks the encoder, so changing a field's
        // type can change how it is written even though this line stays the same.
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.InstantKey);
        WriteStream(writer, val.VillageID);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.RotationY);
        writer.WriteHeader();
    }
    /// <summary>
    /// This is the variant about another user. It puts NetID before State and adds MapID and
    /// MatchRoomID after it, while VillageChangeUserStatePacket below carries State alone.
    /// </summary>
    private static void WriteStream(Writer writer, VillageChangeOtherUserStatePacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.State);
        WriteStream(writer, val.MapID);
        WriteStream(writer, val.MatchRoomID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, VillageChangeUserStatePacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.State);
        writer.WriteHeader();
    }
    /// <summary>
    /// NetID comes after UserID, ClassID and ChatTitleID here, not first as in the change
    /// notifications below, and Msg is always last.
    /// </summary>
    private static void WriteStream(Writer writer, VillageChatPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.ClassID);
        WriteStream(writer, val.ChatTitleID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Msg);
        writer.WriteHeader();
    }
    /// <summary>
    /// This has the same last four fields as VillageMoveConfirmPacket (VillageIP, VillagePort,
    /// VillageID, InstantKey). Only the first field differs: Success here, Result there.
    /// </summary>
    private static void WriteStream(Writer writer, VillageConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        WriteStream(writer, val.VillageIP);
        WriteStream(writer, val.VillagePort);
        WriteStream(writer, val.VillageID);
        WriteStream(writer, val.InstantKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// This packet has no body: only the header and the ID are written.
    /// </summary>
    private static void WriteStream(Writer writer, VillageGetUserListRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        writer.WriteHeader();
    }
    /// <summary>
    /// UserInfos is written with one WriteStream call. Any count or element layout comes from the
    /// overload chosen for its type.
    /// </summary>
    private static void WriteStream(Writer writer, VillageGetUserListConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.UserInfos);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, VillageMoveRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.VillageID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, VillageMoveConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.VillageIP);
        WriteStream(writer, val.VillagePort);
        WriteStream(writer, val.VillageID);
        WriteStream(writer, val.InstantKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, VillageRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, VillageSendChatPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Msg);
        writer.WriteHeader();
    }
    /// <summary>
    /// This starts with PlayerInfo, then has the same State, MapID, MatchRoomID run as
    /// VillageChangeOtherUserStatePacket, then Position and Rotation. Note that it uses Rotation,
    /// whereas the authorize request sends RotationY.
    /// </summary>
    private static void WriteStream(Writer writer, VillageUserEnterPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.PlayerInfo);
        WriteStream(writer, val.State);
        WriteStream(writer, val.MapID);
        WriteStream(writer, val.MatchRoomID);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.Rotation);
        writer.WriteHeader();
    }
    /// <summary>
    /// Like the other VillageUser change notifications, this puts NetID first, followed by the
    /// changed values.
    /// </summary>
    private static void WriteStream(Writer writer, VillageUserGuildNameChangedPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.GuildName);
        WriteStream(writer, val.GuildEmblemMiniInfo);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, VillageUserItemChangedPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.EquipItems);
        writer.WriteHeader();
    }
    /// <summary>
    /// Unlike the other VillageUser notifications, this packet is keyed by UserID and not NetID,
    /// and ItemMessageType is written last.
    /// </summary>
    private static void WriteStream(Writer writer, VillageUserItemMessagePacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.ClassID);
        WriteStream(writer, val.UserName);
        WriteStream(writer, val.CreatureName);
        WriteStream(writer, val.InventoryItems);
        WriteStream(writer, val.ItemMessageType);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, VillageUserKingdomStoneChangedPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.KingdomStoneLevelInfos);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, VillageUserLeavePacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, VillageUserLevelChangedPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Level);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, VillageUserRoyalRankChangedPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.RoyalRank);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, VillageUserTitleChangedPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.TitleTableID);
        writer.WriteHeader();
    }
    /// <summary>
    /// Gem is written before Gold here, while both weekday-dungeon confirm packets write Gold
    /// before Gem. A shared reader helper for these fields would have to respect that difference.
    /// </summary>
    private static void WriteStream(Writer writer, WeekRewardConfirmPacket val) {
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
    /// RequestKey comes after RankType. Every request packet in this class that carries a
    /// RequestKey writes it as its last field.
    /// </summary>
    private static void WriteStream(Writer writer, WeekRewardRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RankType);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// This writes eleven fields after the ID. PotionStackItem and PotionStackItem2 are written one
    /// after the other, and GachaResult is last, so a new field added in the middle shifts every
    /// later value.
    /// </summary>
    private static void WriteStream(Writer writer, WeekdayDungeonEndConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.IsStageCleared);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.Gem);
        WriteStream(writer, val.HonorPoint);
        WriteStream(writer, val.InventoryItems);
        WriteStream(writer, val.StackInventoryItems);
        WriteStream(writer, val.RestSeconds);
        WriteStream(writer, val.PotionStackItem);
        WriteStream(writer, val.PotionStackItem2);
        WriteStream(writer, val.GachaResult);
        writer.WriteHeader();
    }
    /// <summary>
    /// RequestKey is last, after PlayTimeSec, which matches the other request packets here.
    /// </summary>
    private static void WriteStream(Writer writer, WeekdayDungeonEndRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.IsClear);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.BattleResult);
        WriteStream(writer, val.PlayTimeSec);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// This writes Result before the collection, the same order as the other confirm packets in
    /// this class.
    /// </summary>
    private static void WriteStream(Writer writer, WeekdayDungeonInfoConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.WeekdayDungeonInfos);
        writer.WriteHeader();
    }
    /// <summary>
    /// RequestKey is the only field after the ID.
    /// </summary>
    private static void WriteStream(Writer writer, WeekdayDungeonInfoRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Gold comes before Gem, the same order as WeekdayDungeonEndConfirmPacket and the opposite of
    /// WeekRewardConfirmPacket.
    /// </summary>
    private static void WriteStream(Writer writer, WeekdayDungeonStartConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.Gem);
        WriteStream(writer, val.TimeOptionInfos);
        writer.WriteHeader();
    }
    /// <summary>
    /// UsingBless sits between MapID and the trailing RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, WeekdayDungeonStartRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.MapID);
        WriteStream(writer, val.UsingBless);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Like VillageRequestPacket and VillageGetUserListRequestPacket, this packet carries only the
    /// ID between the header calls.
    /// </summary>
    private static void WriteStream(Writer writer, ZoneClearPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        writer.WriteHeader();
    }
}
