/*
 * Writes whole request, confirm and notify packets for item, login, mail, mission, match and
 * ranking traffic onto a Writer. Every overload follows the same fixed sequence: reserve header
 * space, write the packet's ID as a short, write each field through the value overloads of this
 * class, then call WriteHeader. Requests mostly end with RequestKey. Confirms mostly open with a
 * result field (Result, ResultCode or Success). A few notify packets have no fields at all. Only
 * field order reaches the reader, never names, so any reordering must be matched on the reading
 * side.
 */
namespace ServerLibrary.Packets;

/// <summary>
/// Writers that mirror the readers of PacketReader.MailMissionRanking.cs: each writes the same fields, in the same order
/// and widths, as its ReadStream reads them. Packets get the header, the type number and
/// WriteHeader around their fields; nested values and arrays are written bare.
/// </summary>
internal static partial class PacketWriter {
    private static void WriteStream(Writer writer, ServerLibrary.Packets.SelectedRuneRequestPacket val) {
        // Reserve first, ID next, fields in declaration order, WriteHeader last: every overload
        // below keeps this sequence, and a new packet writer should follow it exactly. This
        // request sends MailNO and Position ahead of its RequestKey.
        writer.ReserveHeaderSpace();
        // The ID goes out through the short cast, so it occupies a short-width slot directly after
        // the reserved header space and ahead of every field.
        writer.Write((short)val.ID);
        WriteStream(writer, val.MailNO);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.SelectedRuneConfirmPacket val) {
        // Result is written at int width through SelectedRuneConfirmPacket.ResultType, followed by
        // StackInventoryItem.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.StackInventoryItem);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.SocketItemAppendConfirmPacket val) {
        // The append confirm writes InventoryItem before StackInventoryItem, after its int-width
        // Result.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.InventoryItem);
        WriteStream(writer, val.StackInventoryItem);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.SocketItemAppendRequestPacket val) {
        // Four fields: ItemID, AppendPos, StackItemTableID, then RequestKey last.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ItemID);
        WriteStream(writer, val.AppendPos);
        WriteStream(writer, val.StackItemTableID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.SocketItemRemoveConfirmPacket val) {
        // The remove confirm puts StackInventoryItems before InventoryItem, the reverse of the
        // append confirm's order, and then adds Gold.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.StackInventoryItems);
        WriteStream(writer, val.InventoryItem);
        WriteStream(writer, val.Gold);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.SocketItemRemoveRequestPacket val) {
        // ItemID, RemovePoss, then RequestKey.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ItemID);
        WriteStream(writer, val.RemovePoss);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.StackItemEquipConfirmPacket val) {
        // Only a result. The body after the header is the short ID plus one int-width result code.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.StackItemEquipRequestPacket val) {
        // TargetSlotIndex leads, ahead of StackItemTableID and RequestKey, and is written by the
        // overload matching its declared type.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.TargetSlotIndex);
        WriteStream(writer, val.StackItemTableID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.StackItemSellConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.StackCount);
        // _ClientUpdater goes through WriteStreamFields rather than a WriteStream overload, the
        // only field in this class handled that way. Whatever it writes follows StackCount
        // directly and comes before WriteHeader.
        WriteStreamFields(writer, val._ClientUpdater);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.StackItemSellRequestPacket val) {
        // StackItemSellType first, then StackItemTableIDs, StackCount and RequestKey.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.StackItemSellType);
        WriteStream(writer, val.StackItemTableIDs);
        WriteStream(writer, val.StackCount);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.TradeRequestPacket val) {
        // Trade request: TradeID, TradeCount, then RequestKey.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.TradeID);
        WriteStream(writer, val.TradeCount);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.TradeConfirmPacket val) {
        // Trade confirm: int-width Result, then StackInventoryItems.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.StackInventoryItems);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.UseBuffItemConfirmPacket val) {
        // The buff confirm adds TimeOptionInfos after the stack item.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.StackInventoryItem);
        WriteStream(writer, val.TimeOptionInfos);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.UseBuffItemRequestPacket val) {
        // The buff item request and the level potion request below share one layout:
        // StackItemTableID, then RequestKey.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.StackItemTableID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.UserLevelChangePotionRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.StackItemTableID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.UserLevelChangePotionConfirmPacket val) {
        // The leading field is named ResultCode rather than Result but is still written first,
        // followed by the stack item and six fields of character state, from Level to
        // NormalTicketRemainSec.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ResultCode);
        WriteStream(writer, val.StackInventoryItem);
        WriteStream(writer, val.Level);
        WriteStream(writer, val.Exp);
        WriteStream(writer, val.SkillPoint);
        WriteStream(writer, val.NormalTicketCount);
        WriteStream(writer, val.NormalTicketRemainSec);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemEquipRequestPacket val) {
        // Equip request: ItemID, EquipIndex, RequestKey.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ItemID);
        WriteStream(writer, val.EquipIndex);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ItemEquipConfirmPacket val) {
        // Equip confirm carries only Success.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InfinityTower.KingdomStoneConversionConfirmPacket val) {
        // This confirm type lives in the InfinityTower namespace while its request lives in
        // KingdomStone. Overloads are told apart by the full type name, so both can be written
        // side by side. ItemLevel and ItemExp come before ItemIDs.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.ItemLevel);
        WriteStream(writer, val.ItemExp);
        WriteStream(writer, val.ItemIDs);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.KingdomStone.KingdomStoneConversionRequestPacket val) {
        // ItemIDs sits between KingdomStoneID and RequestKey.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.KingdomStoneID);
        WriteStream(writer, val.ItemIDs);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InfinityTower.KingdomStoneInfoConfirmPacket val) {
        // The only field is KingdomStoneInfos; there is no result field ahead of it.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.KingdomStoneInfos);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.KingdomStone.KingdomStoneInfoRequestPacket val) {
        // The info request carries nothing but RequestKey.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InfinityTower.KingdomStoneLevelupConfirmPacket val) {
        // The level-up confirm is the conversion confirm without ItemIDs: Result, ItemLevel,
        // ItemExp.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.ItemLevel);
        WriteStream(writer, val.ItemExp);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.KingdomStone.KingdomStoneLevelupRequestPacket val) {
        // Materials sits between KingdomStoneID and RequestKey.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.KingdomStoneID);
        WriteStream(writer, val.Materials);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.LoadingCompleteRequestPacket val) {
        // The loading-complete request sends only RequestKey, and its confirm only Success.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.LoadingCompleteConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.LoginConfirmPacket val) {
        // Ten fields follow the ID. Result is a single byte through LoginConfirmPacket.ResultType,
        // and ServerType closes the packet at int width. PlatformTypeList sits between
        // PlatformUserID and ServerType, so its length marker decides where ServerType is read.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.UserName);
        WriteStream(writer, val.GameServerIP);
        WriteStream(writer, val.GameServerPort);
        WriteStream(writer, val.InstantKey);
        WriteStream(writer, val.XignCodeSeed);
        WriteStream(writer, val.PlatformUserID);
        WriteStream(writer, val.PlatformTypeList);
        WriteStream(writer, val.ServerType);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.LoginServer.LoginRequestPacket val) {
        // Name and AccessToken are followed by AccountInfo's seventeen fields and Version's two,
        // written inline with no header of their own. The body after the ID is therefore
        // twenty-one fields long.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Name);
        WriteStream(writer, val.AccessToken);
        WriteStream(writer, val.AccountInfo);
        WriteStream(writer, val.Version);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.LoginServer.NewUserNameCheckConfirmPacket val) {
        // The name check confirm carries only its int-width Result.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.LoginServer.NewUserNameCheckRequestPacket val) {
        // The name check request carries only Name.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Name);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.LogoutPacket val) {
        // No fields: the header and ID are the whole message. ActiveForgroundPacket,
        // MatchLobbyDestroyedPacket, MultiBattleGiveUpPacket, MultiBattlePingPacket and
        // RankingLeagueCancelNotifyPacket below have the same shape.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MailItemReceiveRequestAllPacket val) {
        // MailBoxCategory at int width, then RequestKey.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.MailBoxCategory);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MailItemReceiveAllConfirmPacket val) {
        // Thirteen fields. Akkad comes before StackInventoryItem here, whereas the single-mail
        // confirm below writes StackInventoryItem before Akkad, so the two layouts cannot share
        // reading code field for field. DeleteMailNOs follows the stack item.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.Gem);
        WriteStream(writer, val.HonorPoint);
        WriteStream(writer, val.TicketCount);
        WriteStream(writer, val.RemainTime);
        WriteStream(writer, val.Akkad);
        WriteStream(writer, val.StackInventoryItem);
        WriteStream(writer, val.DeleteMailNOs);
        WriteStream(writer, val.SkillPoint);
        WriteStream(writer, val.Exp);
        WriteStream(writer, val.Level);
        WriteStream(writer, val.RoyalRankExp);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MailItemReceiveConfirmPacket val) {
        // The single-mail confirm adds MailNO after Result and InventoryItem after HonorPoint. Its
        // last four fields, SkillPoint, Exp, Level and RoyalRankExp, match the receive-all
        // confirm.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.MailNO);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.Gem);
        WriteStream(writer, val.HonorPoint);
        WriteStream(writer, val.InventoryItem);
        WriteStream(writer, val.TicketCount);
        WriteStream(writer, val.RemainTime);
        WriteStream(writer, val.StackInventoryItem);
        WriteStream(writer, val.Akkad);
        WriteStream(writer, val.SkillPoint);
        WriteStream(writer, val.Exp);
        WriteStream(writer, val.Level);
        WriteStream(writer, val.RoyalRankExp);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MailItemReceiveRequestPacket val) {
        // MailNO, then RequestKey.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.MailNO);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.NewMailConfirmPacket val) {
        // The new-mail confirm writes MailBoxInfos and then PurchaseAttendInfos after its Result.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.MailBoxInfos);
        WriteStream(writer, val.PurchaseAttendInfos);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.NewMailRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MarbleInfoRequestPacket val) {
        // The marble info, reward and throw requests below, like the mileage request, carry
        // RequestKey alone.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MarbleInfoConfirmPacket val) {
        // Four fields after Result: MarblePoint, MarbleID, CurrentPosition, RewardCount.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.MarblePoint);
        WriteStream(writer, val.MarbleID);
        WriteStream(writer, val.CurrentPosition);
        WriteStream(writer, val.RewardCount);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MarbleRewardRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MarbleRewardConfirmPacket val) {
        // RewardCount, then MailBoxInfos.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.RewardCount);
        WriteStream(writer, val.MailBoxInfos);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MarbleThrowRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MarbleThrowConfirmPacket val) {
        // The throw confirm writes Position before MarblePoint, then MailBoxInfos.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.MarblePoint);
        WriteStream(writer, val.MailBoxInfos);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MileageRewardRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MileageRewardConfirmPacket val) {
        // MileagePoint and MileageRewardStep come before MailBoxInfos.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.MileagePoint);
        WriteStream(writer, val.MileageRewardStep);
        WriteStream(writer, val.MailBoxInfos);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MissionAvailableRewardUpdatePacket val) {
        // This update has no result field; RewardAvailableMissions is the whole body.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RewardAvailableMissions);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MissionRewardConfirmPacket val) {
        // Twenty-four fields follow the ID: Result, seven values from Gold to
        // NormalTicketRemainSec, five fields from DeletedMissions to NewlyEarnedSealedBooks,
        // RoyalRankExp, then ten Reward values from RewardGold to RewardAkkad. Gold is field two
        // and RewardGold field fifteen, so each appears in its own slot.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.Gem);
        WriteStream(writer, val.HonorPoint);
        WriteStream(writer, val.Level);
        WriteStream(writer, val.Exp);
        WriteStream(writer, val.NormalTicketCount);
        WriteStream(writer, val.NormalTicketRemainSec);
        WriteStream(writer, val.DeletedMissions);
        WriteStream(writer, val.UpdatedMissions);
        WriteStream(writer, val.MailBoxInfos);
        WriteStream(writer, val.NewlyEarnedTitles);
        WriteStream(writer, val.NewlyEarnedSealedBooks);
        WriteStream(writer, val.RoyalRankExp);
        WriteStream(writer, val.RewardGold);
        WriteStream(writer, val.RewardGem);
        WriteStream(writer, val.RewardHonorPoint);
        WriteStream(writer, val.RewardExp);
        WriteStream(writer, val.RewardRoyalRankExp);
        WriteStream(writer, val.RewardGuildGold);
        WriteStream(writer, val.RewardGuildExp);
        WriteStream(writer, val.RewardGuildContribution);
        WriteStream(writer, val.RewardGuildPoint);
        WriteStream(writer, val.RewardAkkad);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MissionRewardRequestPacket val) {
        // MissionInfoKey, then RequestKey.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.MissionInfoKey);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MissionStatusUpdateConfirmPacket val) {
        // UpdatedMissions is the only field.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.UpdatedMissions);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MissionStatusUpdateRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MoveDirectionPacket val) {
        // The movement packet has no RequestKey: NetID, Position, RotationY, then IsRun.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.RotationY);
        WriteStream(writer, val.IsRun);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.ActiveForgroundPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.DefenceBattleStartConfirmPacket val) {
        // MatchRoomID and HallOfFameRank follow the int-width Result.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.MatchRoomID);
        WriteStream(writer, val.HallOfFameRank);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.DefenceBattleStartRequestPacket val) {
        // Six fields: MapID, OpponentID, RoomID, UsingBless, UseNormalTicket, then RequestKey.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.MapID);
        WriteStream(writer, val.OpponentID);
        WriteStream(writer, val.RoomID);
        WriteStream(writer, val.UsingBless);
        WriteStream(writer, val.UseNormalTicket);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.DefenceModeClearPacket val) {
        // RemainStoneHP is the only field.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RemainStoneHP);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MatchLobbyDestroyedPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MatchMakePublicRequestPacket val) {
        // The public match request sends only RequestKey, and its confirm only the int-width
        // Result.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MatchMakePublicConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MatchMakePublicNotifyPacket val) {
        // NetID is the only field.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MultiBattleActiviconPacket val) {
        // NetID, then State.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.State);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MultiBattleCancelConfirmtPacket val) {
        // Success, then RestSeconds.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        WriteStream(writer, val.RestSeconds);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MultiBattleCancelRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MultiBattleChatPacket val) {
        // NetID goes ahead of Message, so the message's bytes always follow a known-width
        // identifier.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Message);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MultiBattleDefenceEndPacket val) {
        // Sixteen fields. DefenceModeRankings comes second and RankerDefenceModeInfos thirteenth,
        // each written by the overload of its declared type. PotionStackItem and PotionStackItem2
        // are two separate fields written back to back.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.DefenceModeRankings);
        WriteStream(writer, val.StrategyPoint);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.StoneHP);
        WriteStream(writer, val.RestSeconds);
        WriteStream(writer, val.PotionStackItem);
        WriteStream(writer, val.PotionStackItem2);
        WriteStream(writer, val.Ranking);
        WriteStream(writer, val.RankScore);
        WriteStream(writer, val.playTime);
        WriteStream(writer, val.MapGrade);
        WriteStream(writer, val.RankerDefenceModeInfos);
        WriteStream(writer, val.EndTime);
        WriteStream(writer, val.WithPlayGuildMember);
        WriteStream(writer, val.RewardStackInventoryItem);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MultiBattleDefenceModeMemberInfoPacket val) {
        // Eight fields: IsHost, spawnIndex, Members, TicketCount, RemainSec, Gold, Gem,
        // TimeOptionInfos.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.IsHost);
        WriteStream(writer, val.spawnIndex);
        WriteStream(writer, val.Members);
        WriteStream(writer, val.TicketCount);
        WriteStream(writer, val.RemainSec);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.Gem);
        WriteStream(writer, val.TimeOptionInfos);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MultiBattleDefenceStartPacket val) {
        // StartTime is the only field.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.StartTime);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MultiBattleGiveUpPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MultiBattleMemberJoinPacket val) {
        // OtherMember comes first, followed by OtherRanking, OtherSuccessiveWin and
        // OtherLeagueClass.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.OtherMember);
        WriteStream(writer, val.OtherRanking);
        WriteStream(writer, val.OtherSuccessiveWin);
        WriteStream(writer, val.OtherLeagueClass);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MultiBattleMemberLeavePacket val) {
        // NetID is the only field.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MultiBattlePingPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.MultiBattlePvpLeagueEndPacket val) {
        // Result, then the ten-field RankingBattleResult written inline.
        // RankingLeagueEndConfirmPacket below has the same two-field shape.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.RankingBattleResult);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.PvpLeagueBattleTimeoutPacket val) {
        // MyHP, then OtherHP.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.MyHP);
        WriteStream(writer, val.OtherHP);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.RankingDefenceModeFriendScoreConfirmPacket val) {
        // Success, then one RankerDefenceModeInfo of ten fields inline.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        WriteStream(writer, val.RankerDefenceModeInfo);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.RankingDefenceModeFriendScoreRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.RankingDefenceModeInfoConfirmPacket val) {
        // Eleven fields after the ID. RankerInfos is second to last and TotalUserCount last, so
        // the count is read only after every ranker entry.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        WriteStream(writer, val.StrategyPoint);
        WriteStream(writer, val.StrategyRewardCount);
        WriteStream(writer, val.RankScore);
        WriteStream(writer, val.Ranking);
        WriteStream(writer, val.PlayTime);
        WriteStream(writer, val.StoneHP);
        WriteStream(writer, val.MapGrade);
        WriteStream(writer, val.IsReward);
        WriteStream(writer, val.RankerInfos);
        WriteStream(writer, val.TotalUserCount);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.RankingDefenceModeInfoRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.RankingLeagueCancelNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.RankingLeagueEndConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.RankingBattleResult);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.RankingLeagueEndRequestPacket val) {
        // IsWin goes ahead of RequestKey.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.IsWin);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InfinityTower.RankingLeagueFriendScoreConfirmPacket val) {
        // These friend score packets are declared in the InfinityTower namespace. The confirm
        // writes Success, then FriendRankerInfos.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        WriteStream(writer, val.FriendRankerInfos);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.InfinityTower.RankingLeagueFriendScoreRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.RankingLeagueInfoConfirmPacket val) {
        // Result, then RankingLeagueInfo's sixteen fields inline.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.RankingLeagueInfo);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ServerLibrary.Packets.RankingLeagueInfoRequestPacket val) {
        // The league info request carries only RequestKey, like the other info requests.
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
}
