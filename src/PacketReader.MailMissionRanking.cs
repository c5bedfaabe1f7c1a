/*
 * Deserializes request, confirm and notify packets from a shared Reader, with one private overload
 * per packet type. Each overload builds a fresh instance, then fills its fields by calling further
 * ReadStream overloads chosen by each field's declared type, so a composite field is fully decoded
 * by its own overload before the next field is touched. The reader is the only state they share,
 * and it is consumed strictly in statement order. That order must match the order in which the
 * sending side wrote the fields, because nothing here tags, names or counts a field. No overload
 * here branches on a value it has read, and six overloads read nothing at all.
 */
namespace ServerLibrary.Packets;

internal static partial class PacketReader {
	/// <summary>
	/// C# picks this overload from the exact type of the out argument, and out arguments allow no
	/// conversion, so each field passed below must have a declared type that matches some
	/// ReadStream overload exactly. Fields are taken in sequence. If the writer emits MailNO=7,
	/// Position=2 and then RequestKey, those values land in those fields. Swapping the first two
	/// reads while both fields share a type would silently give MailNO=2 and Position=7 rather than
	/// fail.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.SelectedRuneRequestPacket result)
	{
		// The instance is constructed before any read so the field out-arguments below have a
		// target. Each field keeps its constructed value only until its turn in the sequence
		// overwrites it.
		result = new ServerLibrary.Packets.SelectedRuneRequestPacket();
		PacketReader.ReadStream(reader, out result.MailNO);
		PacketReader.ReadStream(reader, out result.Position);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	/// <summary>
	/// Result is read first, as in most confirm overloads here, followed by the single
	/// StackInventoryItem. If a nested read throws, the exception propagates and the later fields
	/// are never read.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.SelectedRuneConfirmPacket result)
	{
		result = new ServerLibrary.Packets.SelectedRuneConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.StackInventoryItem);
	}
	/// <summary>
	/// InventoryItem and StackInventoryItem are two separate fields read in that order. Both must
	/// be present in the stream whatever Result holds, because the reads are unconditional.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.SocketItemAppendConfirmPacket result)
	{
		result = new ServerLibrary.Packets.SocketItemAppendConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.InventoryItem);
		PacketReader.ReadStream(reader, out result.StackInventoryItem);
	}
	/// <summary>
	/// The sequence is ItemID, AppendPos, StackItemTableID and then RequestKey. Every request
	/// overload in this file that reads RequestKey reads it as its final field.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.SocketItemAppendRequestPacket result)
	{
		result = new ServerLibrary.Packets.SocketItemAppendRequestPacket();
		PacketReader.ReadStream(reader, out result.ItemID);
		PacketReader.ReadStream(reader, out result.AppendPos);
		PacketReader.ReadStream(reader, out result.StackItemTableID);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	/// <summary>
	/// Unlike the append confirm, this reads the plural StackInventoryItems before InventoryItem
	/// and ends with Gold. The two confirm layouts are not interchangeable even though they share
	/// field names.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.SocketItemRemoveConfirmPacket result)
	{
		result = new ServerLibrary.Packets.SocketItemRemoveConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.StackInventoryItems);
		PacketReader.ReadStream(reader, out result.InventoryItem);
		PacketReader.ReadStream(reader, out result.Gold);
	}
	/// <summary>
	/// The layout mirrors the append request with RemovePoss in place of AppendPos and without
	/// StackItemTableID, so it carries three fields rather than four.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.SocketItemRemoveRequestPacket result)
	{
		result = new ServerLibrary.Packets.SocketItemRemoveRequestPacket();
		PacketReader.ReadStream(reader, out result.ItemID);
		PacketReader.ReadStream(reader, out result.RemovePoss);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	/// <summary>
	/// This is a single-field confirm. Only Result is consumed, so the reader is advanced by
	/// exactly one nested read.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.StackItemEquipConfirmPacket result)
	{
		result = new ServerLibrary.Packets.StackItemEquipConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
	}
	/// <summary>
	/// TargetSlotIndex comes before StackItemTableID. A writer emitting them the other way round
	/// would put each value into the other field whenever the two types match.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.StackItemEquipRequestPacket result)
	{
		result = new ServerLibrary.Packets.StackItemEquipRequestPacket();
		PacketReader.ReadStream(reader, out result.TargetSlotIndex);
		PacketReader.ReadStream(reader, out result.StackItemTableID);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	/// <summary>
	/// _ClientUpdater is read last, after StackCount. The leading underscore is part of the field
	/// name, and its overload is selected by its declared type like any other field.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.StackItemSellConfirmPacket result)
	{
		result = new ServerLibrary.Packets.StackItemSellConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.StackCount);
		PacketReader.ReadStream(reader, out result._ClientUpdater);
	}
	/// <summary>
	/// StackItemSellType is decoded first, but nothing branches on it. StackItemTableIDs,
	/// StackCount and RequestKey are always read afterwards, whatever the sell type holds.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.StackItemSellRequestPacket result)
	{
		result = new ServerLibrary.Packets.StackItemSellRequestPacket();
		PacketReader.ReadStream(reader, out result.StackItemSellType);
		PacketReader.ReadStream(reader, out result.StackItemTableIDs);
		PacketReader.ReadStream(reader, out result.StackCount);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	/// <summary>
	/// TradeID is followed by TradeCount and then the trailing RequestKey. Like every overload
	/// here, this reads a fixed three-field layout.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.TradeRequestPacket result)
	{
		result = new ServerLibrary.Packets.TradeRequestPacket();
		PacketReader.ReadStream(reader, out result.TradeID);
		PacketReader.ReadStream(reader, out result.TradeCount);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	/// <summary>
	/// The confirm carries only the outcome and the plural StackInventoryItems. No single
	/// StackInventoryItem is read, unlike the rune and buff confirms.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.TradeConfirmPacket result)
	{
		result = new ServerLibrary.Packets.TradeConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.StackInventoryItems);
	}
	/// <summary>
	/// TimeOptionInfos is read last, after Result and StackInventoryItem. The same field name
	/// reappears at the end of MultiBattleDefenceModeMemberInfoPacket below.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.UseBuffItemConfirmPacket result)
	{
		result = new ServerLibrary.Packets.UseBuffItemConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.StackInventoryItem);
		PacketReader.ReadStream(reader, out result.TimeOptionInfos);
	}
	/// <summary>
	/// This has the same two-field layout as the level-change potion request that follows. It still
	/// needs its own overload, because overload choice goes by the packet's exact type and not by
	/// its shape.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.UseBuffItemRequestPacket result)
	{
		result = new ServerLibrary.Packets.UseBuffItemRequestPacket();
		PacketReader.ReadStream(reader, out result.StackItemTableID);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	/// <summary>
	/// StackItemTableID is read before RequestKey. Apart from its packet type, this matches the
	/// buff item request above.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.UserLevelChangePotionRequestPacket result)
	{
		result = new ServerLibrary.Packets.UserLevelChangePotionRequestPacket();
		PacketReader.ReadStream(reader, out result.StackItemTableID);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	/// <summary>
	/// The outcome is read into ResultCode rather than Result. Level, Exp and SkillPoint follow
	/// StackInventoryItem, and the two NormalTicket fields come last, giving seven reads in all.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.UserLevelChangePotionConfirmPacket result)
	{
		result = new ServerLibrary.Packets.UserLevelChangePotionConfirmPacket();
		PacketReader.ReadStream(reader, out result.ResultCode);
		PacketReader.ReadStream(reader, out result.StackInventoryItem);
		PacketReader.ReadStream(reader, out result.Level);
		PacketReader.ReadStream(reader, out result.Exp);
		PacketReader.ReadStream(reader, out result.SkillPoint);
		PacketReader.ReadStream(reader, out result.NormalTicketCount);
		PacketReader.ReadStream(reader, out result.NormalTicketRemainSec);
	}
	/// <summary>
	/// ItemID is read, then EquipIndex, then RequestKey, and no item counts or slots follow.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemEquipRequestPacket result)
	{
		result = new ServerLibrary.Packets.ItemEquipRequestPacket();
		PacketReader.ReadStream(reader, out result.ItemID);
		PacketReader.ReadStream(reader, out result.EquipIndex);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	/// <summary>
	/// The outcome field is named Success here, not Result, and it is the only field read.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemEquipConfirmPacket result)
	{
		result = new ServerLibrary.Packets.ItemEquipConfirmPacket();
		PacketReader.ReadStream(reader, out result.Success);
	}
	/// <summary>
	/// This confirm type sits in the InfinityTower namespace, while its request below sits in
	/// KingdomStone. Because overloads are matched on the full type, a caller must pass the exact
	/// namespaced type for this body to run.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InfinityTower.KingdomStoneConversionConfirmPacket result)
	{
		result = new ServerLibrary.Packets.InfinityTower.KingdomStoneConversionConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.ItemLevel);
		PacketReader.ReadStream(reader, out result.ItemExp);
		// ItemIDs is read after the level and exp pair, so the ID collection comes at the end of
		// the payload.
		PacketReader.ReadStream(reader, out result.ItemIDs);
	}
	/// <summary>
	/// KingdomStoneID is read before the ItemIDs collection, and RequestKey comes last, as in the
	/// other requests.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.KingdomStone.KingdomStoneConversionRequestPacket result)
	{
		result = new ServerLibrary.Packets.KingdomStone.KingdomStoneConversionRequestPacket();
		PacketReader.ReadStream(reader, out result.KingdomStoneID);
		PacketReader.ReadStream(reader, out result.ItemIDs);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	/// <summary>
	/// This is one of two confirm overloads here that read no Result or Success field first. The
	/// whole payload is the KingdomStoneInfos collection.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InfinityTower.KingdomStoneInfoConfirmPacket result)
	{
		result = new ServerLibrary.Packets.InfinityTower.KingdomStoneInfoConfirmPacket();
		PacketReader.ReadStream(reader, out result.KingdomStoneInfos);
	}
	/// <summary>
	/// The only field is RequestKey, so the request's type alone says what is being asked for.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.KingdomStone.KingdomStoneInfoRequestPacket result)
	{
		result = new ServerLibrary.Packets.KingdomStone.KingdomStoneInfoRequestPacket();
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	/// <summary>
	/// This has the conversion confirm's layout without the trailing ItemIDs. Result, ItemLevel and
	/// ItemExp are read in the same order.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InfinityTower.KingdomStoneLevelupConfirmPacket result)
	{
		result = new ServerLibrary.Packets.InfinityTower.KingdomStoneLevelupConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.ItemLevel);
		PacketReader.ReadStream(reader, out result.ItemExp);
	}
	/// <summary>
	/// Materials occupies the slot that ItemIDs holds in the conversion request, between
	/// KingdomStoneID and RequestKey.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.KingdomStone.KingdomStoneLevelupRequestPacket result)
	{
		result = new ServerLibrary.Packets.KingdomStone.KingdomStoneLevelupRequestPacket();
		PacketReader.ReadStream(reader, out result.KingdomStoneID);
		PacketReader.ReadStream(reader, out result.Materials);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	/// <summary>
	/// RequestKey is the sole field read.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.LoadingCompleteRequestPacket result)
	{
		result = new ServerLibrary.Packets.LoadingCompleteRequestPacket();
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	/// <summary>
	/// Success is the sole field read.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.LoadingCompleteConfirmPacket result)
	{
		result = new ServerLibrary.Packets.LoadingCompleteConfirmPacket();
		PacketReader.ReadStream(reader, out result.Success);
	}
	/// <summary>
	/// This login confirm reads ten fields in a fixed order. The game server address and port come
	/// before the InstantKey and the seed field, and the platform fields and ServerType close the
	/// layout. Inserting a field anywhere shifts every read after it.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.LoginConfirmPacket result)
	{
		result = new ServerLibrary.Packets.LoginConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.UserID);
		PacketReader.ReadStream(reader, out result.UserName);
		PacketReader.ReadStream(reader, out result.GameServerIP);
		PacketReader.ReadStream(reader, out result.GameServerPort);
		PacketReader.ReadStream(reader, out result.InstantKey);
		PacketReader.ReadStream(reader, out result.XignCodeSeed);
		PacketReader.ReadStream(reader, out result.PlatformUserID);
		PacketReader.ReadStream(reader, out result.PlatformTypeList);
		PacketReader.ReadStream(reader, out result.ServerType);
	}
	/// <summary>
	/// Neither this request nor the name-check request below reads a RequestKey. Name is read first
	/// and Version last.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.LoginServer.LoginRequestPacket result)
	{
		result = new ServerLibrary.Packets.LoginServer.LoginRequestPacket();
		PacketReader.ReadStream(reader, out result.Name);
		PacketReader.ReadStream(reader, out result.AccessToken);
		PacketReader.ReadStream(reader, out result.AccountInfo);
		PacketReader.ReadStream(reader, out result.Version);
	}
	/// <summary>
	/// Result is the sole field read.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.LoginServer.NewUserNameCheckConfirmPacket result)
	{
		result = new ServerLibrary.Packets.LoginServer.NewUserNameCheckConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
	}
	/// <summary>
	/// Name is the sole field read, again with no RequestKey.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.LoginServer.NewUserNameCheckRequestPacket result)
	{
		result = new ServerLibrary.Packets.LoginServer.NewUserNameCheckRequestPacket();
		PacketReader.ReadStream(reader, out result.Name);
	}
	/// <summary>
	/// No read is made, so the reader is left exactly where it was, and the caller gets a freshly
	/// constructed instance. The same holds for the other five empty overloads in this file.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.LogoutPacket result)
	{
		result = new ServerLibrary.Packets.LogoutPacket();
	}
	/// <summary>
	/// MailBoxCategory is read before RequestKey, selecting by category rather than by a single
	/// mail number.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MailItemReceiveRequestAllPacket result)
	{
		result = new ServerLibrary.Packets.MailItemReceiveRequestAllPacket();
		PacketReader.ReadStream(reader, out result.MailBoxCategory);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	/// <summary>
	/// Thirteen fields are read. Here Akkad is read before StackInventoryItem and DeleteMailNOs,
	/// whereas the single-mail confirm below reads StackInventoryItem before Akkad. Each order must
	/// match its own writer.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MailItemReceiveAllConfirmPacket result)
	{
		result = new ServerLibrary.Packets.MailItemReceiveAllConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.Gold);
		PacketReader.ReadStream(reader, out result.Gem);
		PacketReader.ReadStream(reader, out result.HonorPoint);
		PacketReader.ReadStream(reader, out result.TicketCount);
		PacketReader.ReadStream(reader, out result.RemainTime);
		PacketReader.ReadStream(reader, out result.Akkad);
		PacketReader.ReadStream(reader, out result.StackInventoryItem);
		// DeleteMailNOs sits between the item field and the progression fields. SkillPoint, Exp,
		// Level and RoyalRankExp then close the packet in that order.
		PacketReader.ReadStream(reader, out result.DeleteMailNOs);
		PacketReader.ReadStream(reader, out result.SkillPoint);
		PacketReader.ReadStream(reader, out result.Exp);
		PacketReader.ReadStream(reader, out result.Level);
		PacketReader.ReadStream(reader, out result.RoyalRankExp);
	}
	/// <summary>
	/// This mirrors the receive-all confirm but inserts MailNO after Result and InventoryItem after
	/// HonorPoint. It has no DeleteMailNOs, so the two confirm layouts differ in both length and
	/// order.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MailItemReceiveConfirmPacket result)
	{
		result = new ServerLibrary.Packets.MailItemReceiveConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.MailNO);
		PacketReader.ReadStream(reader, out result.Gold);
		PacketReader.ReadStream(reader, out result.Gem);
		PacketReader.ReadStream(reader, out result.HonorPoint);
		PacketReader.ReadStream(reader, out result.InventoryItem);
		PacketReader.ReadStream(reader, out result.TicketCount);
		PacketReader.ReadStream(reader, out result.RemainTime);
		PacketReader.ReadStream(reader, out result.StackInventoryItem);
		PacketReader.ReadStream(reader, out result.Akkad);
		PacketReader.ReadStream(reader, out result.SkillPoint);
		PacketReader.ReadStream(reader, out result.Exp);
		PacketReader.ReadStream(reader, out result.Level);
		PacketReader.ReadStream(reader, out result.RoyalRankExp);
	}
	/// <summary>
	/// MailNO names the one mail to receive, and RequestKey follows it.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MailItemReceiveRequestPacket result)
	{
		result = new ServerLibrary.Packets.MailItemReceiveRequestPacket();
		PacketReader.ReadStream(reader, out result.MailNO);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	/// <summary>
	/// After Result, two collections are read: MailBoxInfos, then PurchaseAttendInfos.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.NewMailConfirmPacket result)
	{
		result = new ServerLibrary.Packets.NewMailConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.MailBoxInfos);
		PacketReader.ReadStream(reader, out result.PurchaseAttendInfos);
	}
	/// <summary>
	/// RequestKey is the sole field read.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.NewMailRequestPacket result)
	{
		result = new ServerLibrary.Packets.NewMailRequestPacket();
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	/// <summary>
	/// RequestKey is the sole field read, as in the reward and throw requests below.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MarbleInfoRequestPacket result)
	{
		result = new ServerLibrary.Packets.MarbleInfoRequestPacket();
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	/// <summary>
	/// MarblePoint is read before CurrentPosition here, while the throw confirm below reads
	/// Position before MarblePoint. Field order differs between these sibling confirms.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MarbleInfoConfirmPacket result)
	{
		result = new ServerLibrary.Packets.MarbleInfoConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.MarblePoint);
		PacketReader.ReadStream(reader, out result.MarbleID);
		PacketReader.ReadStream(reader, out result.CurrentPosition);
		PacketReader.ReadStream(reader, out result.RewardCount);
	}
	/// <summary>
	/// RequestKey is the sole field read.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MarbleRewardRequestPacket result)
	{
		result = new ServerLibrary.Packets.MarbleRewardRequestPacket();
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	/// <summary>
	/// RewardCount precedes the MailBoxInfos collection.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MarbleRewardConfirmPacket result)
	{
		result = new ServerLibrary.Packets.MarbleRewardConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.RewardCount);
		PacketReader.ReadStream(reader, out result.MailBoxInfos);
	}
	/// <summary>
	/// RequestKey is the sole field read.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MarbleThrowRequestPacket result)
	{
		result = new ServerLibrary.Packets.MarbleThrowRequestPacket();
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	/// <summary>
	/// Result is followed by Position, MarblePoint and MailBoxInfos, in that order.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MarbleThrowConfirmPacket result)
	{
		result = new ServerLibrary.Packets.MarbleThrowConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.Position);
		PacketReader.ReadStream(reader, out result.MarblePoint);
		PacketReader.ReadStream(reader, out result.MailBoxInfos);
	}
	/// <summary>
	/// RequestKey is the sole field read.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MileageRewardRequestPacket result)
	{
		result = new ServerLibrary.Packets.MileageRewardRequestPacket();
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	/// <summary>
	/// MileagePoint and MileageRewardStep are read before the MailBoxInfos collection, which ends
	/// the packet.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MileageRewardConfirmPacket result)
	{
		result = new ServerLibrary.Packets.MileageRewardConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.MileagePoint);
		PacketReader.ReadStream(reader, out result.MileageRewardStep);
		PacketReader.ReadStream(reader, out result.MailBoxInfos);
	}
	/// <summary>
	/// This reads neither a Result nor a RequestKey. The packet is just the RewardAvailableMissions
	/// collection.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MissionAvailableRewardUpdatePacket result)
	{
		result = new ServerLibrary.Packets.MissionAvailableRewardUpdatePacket();
		PacketReader.ReadStream(reader, out result.RewardAvailableMissions);
	}
	/// <summary>
	/// This is the longest layout here, at twenty-four reads. The first block, running from Gold to
	/// RoyalRankExp, is read before the Reward-prefixed block, so adding a field in the middle
	/// shifts every later read.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MissionRewardConfirmPacket result)
	{
		result = new ServerLibrary.Packets.MissionRewardConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.Gold);
		PacketReader.ReadStream(reader, out result.Gem);
		PacketReader.ReadStream(reader, out result.HonorPoint);
		PacketReader.ReadStream(reader, out result.Level);
		PacketReader.ReadStream(reader, out result.Exp);
		PacketReader.ReadStream(reader, out result.NormalTicketCount);
		PacketReader.ReadStream(reader, out result.NormalTicketRemainSec);
		// DeletedMissions is read before UpdatedMissions. Both come before the MailBoxInfos and
		// the newly earned collections.
		PacketReader.ReadStream(reader, out result.DeletedMissions);
		PacketReader.ReadStream(reader, out result.UpdatedMissions);
		PacketReader.ReadStream(reader, out result.MailBoxInfos);
		PacketReader.ReadStream(reader, out result.NewlyEarnedTitles);
		PacketReader.ReadStream(reader, out result.NewlyEarnedSealedBooks);
		PacketReader.ReadStream(reader, out result.RoyalRankExp);
		// The Reward fields form a second block after RoyalRankExp. Gold and RewardGold are
		// distinct fields read at different points in the stream, so merging or reordering them
		// would misassign every field from there on.
		PacketReader.ReadStream(reader, out result.RewardGold);
		PacketReader.ReadStream(reader, out result.RewardGem);
		PacketReader.ReadStream(reader, out result.RewardHonorPoint);
		PacketReader.ReadStream(reader, out result.RewardExp);
		PacketReader.ReadStream(reader, out result.RewardRoyalRankExp);
		PacketReader.ReadStream(reader, out result.RewardGuildGold);
		PacketReader.ReadStream(reader, out result.RewardGuildExp);
		PacketReader.ReadStream(reader, out result.RewardGuildContribution);
		PacketReader.ReadStream(reader, out result.RewardGuildPoint);
		PacketReader.ReadStream(reader, out result.RewardAkkad);
	}
	/// <summary>
	/// MissionInfoKey identifies the mission, and RequestKey follows it.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MissionRewardRequestPacket result)
	{
		result = new ServerLibrary.Packets.MissionRewardRequestPacket();
		PacketReader.ReadStream(reader, out result.MissionInfoKey);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	/// <summary>
	/// This is the other confirm with no leading outcome field. Only UpdatedMissions is read.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MissionStatusUpdateConfirmPacket result)
	{
		result = new ServerLibrary.Packets.MissionStatusUpdateConfirmPacket();
		PacketReader.ReadStream(reader, out result.UpdatedMissions);
	}
	/// <summary>
	/// RequestKey is the sole field read.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MissionStatusUpdateRequestPacket result)
	{
		result = new ServerLibrary.Packets.MissionStatusUpdateRequestPacket();
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	/// <summary>
	/// Four fields are read with no Result or RequestKey: NetID, Position, RotationY and IsRun, in
	/// that order.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MoveDirectionPacket result)
	{
		result = new ServerLibrary.Packets.MoveDirectionPacket();
		PacketReader.ReadStream(reader, out result.NetID);
		PacketReader.ReadStream(reader, out result.Position);
		PacketReader.ReadStream(reader, out result.RotationY);
		PacketReader.ReadStream(reader, out result.IsRun);
	}
	/// <summary>
	/// No read is made, and the reader is left unchanged.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ActiveForgroundPacket result)
	{
		result = new ServerLibrary.Packets.ActiveForgroundPacket();
	}
	/// <summary>
	/// Result comes first, then MatchRoomID, then HallOfFameRank.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.DefenceBattleStartConfirmPacket result)
	{
		result = new ServerLibrary.Packets.DefenceBattleStartConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.MatchRoomID);
		PacketReader.ReadStream(reader, out result.HallOfFameRank);
	}
	/// <summary>
	/// Six fields are read. UsingBless and UseNormalTicket are two separate fields read after
	/// MapID, OpponentID and RoomID, and RequestKey comes last.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.DefenceBattleStartRequestPacket result)
	{
		result = new ServerLibrary.Packets.DefenceBattleStartRequestPacket();
		PacketReader.ReadStream(reader, out result.MapID);
		PacketReader.ReadStream(reader, out result.OpponentID);
		PacketReader.ReadStream(reader, out result.RoomID);
		PacketReader.ReadStream(reader, out result.UsingBless);
		PacketReader.ReadStream(reader, out result.UseNormalTicket);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	/// <summary>
	/// RemainStoneHP is the sole field read.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.DefenceModeClearPacket result)
	{
		result = new ServerLibrary.Packets.DefenceModeClearPacket();
		PacketReader.ReadStream(reader, out result.RemainStoneHP);
	}
	/// <summary>
	/// No read is made, and the reader is left unchanged.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MatchLobbyDestroyedPacket result)
	{
		result = new ServerLibrary.Packets.MatchLobbyDestroyedPacket();
	}
	/// <summary>
	/// RequestKey is the sole field read.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MatchMakePublicRequestPacket result)
	{
		result = new ServerLibrary.Packets.MatchMakePublicRequestPacket();
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	/// <summary>
	/// Result is the sole field read.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MatchMakePublicConfirmPacket result)
	{
		result = new ServerLibrary.Packets.MatchMakePublicConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
	}
	/// <summary>
	/// NetID is the sole field read.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MatchMakePublicNotifyPacket result)
	{
		result = new ServerLibrary.Packets.MatchMakePublicNotifyPacket();
		PacketReader.ReadStream(reader, out result.NetID);
	}
	/// <summary>
	/// NetID is followed by State.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MultiBattleActiviconPacket result)
	{
		result = new ServerLibrary.Packets.MultiBattleActiviconPacket();
		PacketReader.ReadStream(reader, out result.NetID);
		PacketReader.ReadStream(reader, out result.State);
	}
	/// <summary>
	/// Success is followed by RestSeconds. The type name is used exactly as spelled, and the
	/// overload matches only that spelling.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MultiBattleCancelConfirmtPacket result)
	{
		result = new ServerLibrary.Packets.MultiBattleCancelConfirmtPacket();
		PacketReader.ReadStream(reader, out result.Success);
		PacketReader.ReadStream(reader, out result.RestSeconds);
	}
	/// <summary>
	/// RequestKey is the sole field read.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MultiBattleCancelRequestPacket result)
	{
		result = new ServerLibrary.Packets.MultiBattleCancelRequestPacket();
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	/// <summary>
	/// NetID precedes Message.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MultiBattleChatPacket result)
	{
		result = new ServerLibrary.Packets.MultiBattleChatPacket();
		PacketReader.ReadStream(reader, out result.NetID);
		PacketReader.ReadStream(reader, out result.Message);
	}
	/// <summary>
	/// Sixteen fields are read. The two potion fields are separate reads, and playTime is spelled
	/// in lower case here but capitalised in the ranking info confirm below.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MultiBattleDefenceEndPacket result)
	{
		result = new ServerLibrary.Packets.MultiBattleDefenceEndPacket();
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.DefenceModeRankings);
		PacketReader.ReadStream(reader, out result.StrategyPoint);
		PacketReader.ReadStream(reader, out result.Gold);
		PacketReader.ReadStream(reader, out result.StoneHP);
		PacketReader.ReadStream(reader, out result.RestSeconds);
		PacketReader.ReadStream(reader, out result.PotionStackItem);
		PacketReader.ReadStream(reader, out result.PotionStackItem2);
		PacketReader.ReadStream(reader, out result.Ranking);
		PacketReader.ReadStream(reader, out result.RankScore);
		PacketReader.ReadStream(reader, out result.playTime);
		PacketReader.ReadStream(reader, out result.MapGrade);
		// RankerDefenceModeInfos, EndTime, WithPlayGuildMember and RewardStackInventoryItem
		// complete the layout after MapGrade.
		PacketReader.ReadStream(reader, out result.RankerDefenceModeInfos);
		PacketReader.ReadStream(reader, out result.EndTime);
		PacketReader.ReadStream(reader, out result.WithPlayGuildMember);
		PacketReader.ReadStream(reader, out result.RewardStackInventoryItem);
	}
	/// <summary>
	/// IsHost and spawnIndex lead, then the Members collection. The ticket, currency and
	/// TimeOptionInfos fields follow in a fixed order.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MultiBattleDefenceModeMemberInfoPacket result)
	{
		result = new ServerLibrary.Packets.MultiBattleDefenceModeMemberInfoPacket();
		PacketReader.ReadStream(reader, out result.IsHost);
		PacketReader.ReadStream(reader, out result.spawnIndex);
		PacketReader.ReadStream(reader, out result.Members);
		PacketReader.ReadStream(reader, out result.TicketCount);
		PacketReader.ReadStream(reader, out result.RemainSec);
		PacketReader.ReadStream(reader, out result.Gold);
		PacketReader.ReadStream(reader, out result.Gem);
		PacketReader.ReadStream(reader, out result.TimeOptionInfos);
	}
	/// <summary>
	/// StartTime is the sole field read.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MultiBattleDefenceStartPacket result)
	{
		result = new ServerLibrary.Packets.MultiBattleDefenceStartPacket();
		PacketReader.ReadStream(reader, out result.StartTime);
	}
	/// <summary>
	/// No read is made, and the reader is left unchanged.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MultiBattleGiveUpPacket result)
	{
		result = new ServerLibrary.Packets.MultiBattleGiveUpPacket();
	}
	/// <summary>
	/// Four fields about the other participant are read: OtherMember, OtherRanking,
	/// OtherSuccessiveWin and OtherLeagueClass, in that order.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MultiBattleMemberJoinPacket result)
	{
		result = new ServerLibrary.Packets.MultiBattleMemberJoinPacket();
		PacketReader.ReadStream(reader, out result.OtherMember);
		PacketReader.ReadStream(reader, out result.OtherRanking);
		PacketReader.ReadStream(reader, out result.OtherSuccessiveWin);
		PacketReader.ReadStream(reader, out result.OtherLeagueClass);
	}
	/// <summary>
	/// NetID is the sole field read.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MultiBattleMemberLeavePacket result)
	{
		result = new ServerLibrary.Packets.MultiBattleMemberLeavePacket();
		PacketReader.ReadStream(reader, out result.NetID);
	}
	/// <summary>
	/// No read is made, and the reader is left unchanged.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MultiBattlePingPacket result)
	{
		result = new ServerLibrary.Packets.MultiBattlePingPacket();
	}
	/// <summary>
	/// The layout matches the ranking league end confirm below, Result then RankingBattleResult,
	/// but under a different packet type.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MultiBattlePvpLeagueEndPacket result)
	{
		result = new ServerLibrary.Packets.MultiBattlePvpLeagueEndPacket();
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.RankingBattleResult);
	}
	/// <summary>
	/// MyHP is read before OtherHP. Swapping these two same-named-style fields would exchange the
	/// values whenever their types match.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.PvpLeagueBattleTimeoutPacket result)
	{
		result = new ServerLibrary.Packets.PvpLeagueBattleTimeoutPacket();
		PacketReader.ReadStream(reader, out result.MyHP);
		PacketReader.ReadStream(reader, out result.OtherHP);
	}
	/// <summary>
	/// Success is followed by RankerDefenceModeInfo, a single info field rather than a collection.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.RankingDefenceModeFriendScoreConfirmPacket result)
	{
		result = new ServerLibrary.Packets.RankingDefenceModeFriendScoreConfirmPacket();
		PacketReader.ReadStream(reader, out result.Success);
		PacketReader.ReadStream(reader, out result.RankerDefenceModeInfo);
	}
	/// <summary>
	/// RequestKey is the sole field read.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.RankingDefenceModeFriendScoreRequestPacket result)
	{
		result = new ServerLibrary.Packets.RankingDefenceModeFriendScoreRequestPacket();
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	/// <summary>
	/// Eleven fields are read, opening with Success. RankerInfos and then TotalUserCount close the
	/// layout, after the player's own strategy, score and map fields.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.RankingDefenceModeInfoConfirmPacket result)
	{
		result = new ServerLibrary.Packets.RankingDefenceModeInfoConfirmPacket();
		PacketReader.ReadStream(reader, out result.Success);
		PacketReader.ReadStream(reader, out result.StrategyPoint);
		PacketReader.ReadStream(reader, out result.StrategyRewardCount);
		PacketReader.ReadStream(reader, out result.RankScore);
		PacketReader.ReadStream(reader, out result.Ranking);
		PacketReader.ReadStream(reader, out result.PlayTime);
		PacketReader.ReadStream(reader, out result.StoneHP);
		PacketReader.ReadStream(reader, out result.MapGrade);
		PacketReader.ReadStream(reader, out result.IsReward);
		PacketReader.ReadStream(reader, out result.RankerInfos);
		PacketReader.ReadStream(reader, out result.TotalUserCount);
	}
	/// <summary>
	/// RequestKey is the sole field read.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.RankingDefenceModeInfoRequestPacket result)
	{
		result = new ServerLibrary.Packets.RankingDefenceModeInfoRequestPacket();
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	/// <summary>
	/// No read is made, and the reader is left unchanged.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.RankingLeagueCancelNotifyPacket result)
	{
		result = new ServerLibrary.Packets.RankingLeagueCancelNotifyPacket();
	}
	/// <summary>
	/// Result precedes RankingBattleResult, the same order as the multi-battle PvP league end
	/// packet above.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.RankingLeagueEndConfirmPacket result)
	{
		result = new ServerLibrary.Packets.RankingLeagueEndConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.RankingBattleResult);
	}
	/// <summary>
	/// IsWin is read before RequestKey.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.RankingLeagueEndRequestPacket result)
	{
		result = new ServerLibrary.Packets.RankingLeagueEndRequestPacket();
		PacketReader.ReadStream(reader, out result.IsWin);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	/// <summary>
	/// This type lives in the InfinityTower namespace. Success comes first, then FriendRankerInfos.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InfinityTower.RankingLeagueFriendScoreConfirmPacket result)
	{
		result = new ServerLibrary.Packets.InfinityTower.RankingLeagueFriendScoreConfirmPacket();
		PacketReader.ReadStream(reader, out result.Success);
		PacketReader.ReadStream(reader, out result.FriendRankerInfos);
	}
	/// <summary>
	/// RequestKey is the sole field read, and the overload matches only the
	/// InfinityTower-namespaced type.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InfinityTower.RankingLeagueFriendScoreRequestPacket result)
	{
		result = new ServerLibrary.Packets.InfinityTower.RankingLeagueFriendScoreRequestPacket();
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	/// <summary>
	/// Result comes first, then the single RankingLeagueInfo field.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.RankingLeagueInfoConfirmPacket result)
	{
		result = new ServerLibrary.Packets.RankingLeagueInfoConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.RankingLeagueInfo);
	}
	/// <summary>
	/// RequestKey is the sole field read.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.RankingLeagueInfoRequestPacket result)
	{
		result = new ServerLibrary.Packets.RankingLeagueInfoRequestPacket();
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
}
