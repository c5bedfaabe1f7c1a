/*
 * Turns data held by a Reader into packet objects, with one private ReadStream overload for each
 * packet type. The compiler picks the overload from the static type of the out argument, so the
 * order of the methods in the class has no effect. Each overload here creates a new packet and
 * then fills its fields from the same reader, which moves forward as each nested ReadStream
 * consumes its part. The order of the lines in a method is the wire layout: it must match the
 * order the sender wrote the fields in, and moving one line shifts every later read. Each nested
 * call goes to another ReadStream overload of this partial class, chosen by the declared type of
 * the field it fills.
 */
namespace ServerLibrary.Packets;

internal static partial class PacketReader
{
	/// <summary>
	/// Reads nine fields, Result first and the two ticket fields last. The reader ends up just past
	/// TicketCount, which is where the caller continues from.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.GuildWarfare.MultiGuildWarfareEndPacket result)
	{
		// The instance is created before any read because each later line writes into one of its
		// fields. If a nested read throws, result already points at this partly filled object.
		result = new ServerLibrary.Packets.GuildWarfare.MultiGuildWarfareEndPacket();
		// Passing a field as out lets the nested overload write it in place. C# allows this for
		// fields but not for properties, so these packet members must stay fields for this code to
		// compile.
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.Score);
		// Where Ranking starts depends on how much Result and Score consumed. For example, if each
		// took 4 bytes, Ranking would begin 8 bytes after the packet start.
		ReadStream(reader, out result.Ranking);
		// The overload that reads AllScores is chosen by its declared type. Changing that type
		// changes how many bytes are consumed here and therefore where every later field is read
		// from.
		ReadStream(reader, out result.AllScores);
		ReadStream(reader, out result.WinWithGuildMember);
		ReadStream(reader, out result.TotalGuildGold);
		ReadStream(reader, out result.TotalGuildPoint);
		ReadStream(reader, out result.UseTicket);
		ReadStream(reader, out result.TicketCount);
	}

	/// <summary>
	/// Reads a single field, so it consumes exactly the bytes of one RequestKey. Every request
	/// packet in this file reads RequestKey as its last field.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.GuildWarfare.TerritoryRewardRequestPacket result)
	{
		result = new ServerLibrary.Packets.GuildWarfare.TerritoryRewardRequestPacket();
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// Reads Result, TerritoryID and then MailBoxInfos. MailBoxInfos is read through the overload
	/// for its own type.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.GuildWarfare.TerritoryRewardConfirmPacket result)
	{
		result = new ServerLibrary.Packets.GuildWarfare.TerritoryRewardConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.TerritoryID);
		ReadStream(reader, out result.MailBoxInfos);
	}

	/// <summary>
	/// The four fields are read in declared order: the three underscore-prefixed fields first,
	/// RequestKey last. The field names are used as they stand.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.GuildWarfare.WarfareSkillDonationRequestPacket result)
	{
		result = new ServerLibrary.Packets.GuildWarfare.WarfareSkillDonationRequestPacket();
		ReadStream(reader, out result._WarfareSkillType);
		ReadStream(reader, out result._NeedPossessionType);
		ReadStream(reader, out result._DonationCount);
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// Reads six fields, starting with _Result and then _WarfareSkillInfos. The four totals follow
	/// in the order gem, gold, donation gem, donation gold; swapping two of them would put each
	/// value into the other's field.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.GuildWarfare.WarfareSkillDonationConfirmPacket result)
	{
		result = new ServerLibrary.Packets.GuildWarfare.WarfareSkillDonationConfirmPacket();
		ReadStream(reader, out result._Result);
		ReadStream(reader, out result._WarfareSkillInfos);
		ReadStream(reader, out result._TotalGem);
		ReadStream(reader, out result._TotalGold);
		ReadStream(reader, out result._TotalDonationGem);
		ReadStream(reader, out result._TotalDonationGold);
	}

	/// <summary>
	/// Holds only _WarfareSkillInfos, read with the same overload that fills the field of the same
	/// name in the donation confirm packet.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.GuildWarfare.WarfareSkillInfoNotifyPacket result)
	{
		result = new ServerLibrary.Packets.GuildWarfare.WarfareSkillInfoNotifyPacket();
		ReadStream(reader, out result._WarfareSkillInfos);
	}

	/// <summary>
	/// TerritoryID comes before RequestKey here, so the territory value is at the start of this
	/// packet's data.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.GuildWarfare.WarfareWeeklyRewardRequestPacket result)
	{
		result = new ServerLibrary.Packets.GuildWarfare.WarfareWeeklyRewardRequestPacket();
		ReadStream(reader, out result.TerritoryID);
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// Reads Result, three numeric rewards and then MailBoxInfos, in that fixed sequence.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.GuildWarfare.WarfareWeeklyRewardConfirmPacket result)
	{
		result = new ServerLibrary.Packets.GuildWarfare.WarfareWeeklyRewardConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.Gem);
		ReadStream(reader, out result.Gold);
		ReadStream(reader, out result.HonorPoint);
		ReadStream(reader, out result.MailBoxInfos);
	}

	/// <summary>
	/// Reads two fields, Result then Rank.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.HalidomAskActivateConfirmPacket result)
	{
		result = new ServerLibrary.Packets.HalidomAskActivateConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.Rank);
	}

	/// <summary>
	/// Reads a request that contains nothing but RequestKey.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.HalidomAskActivateRequestPacket result)
	{
		result = new ServerLibrary.Packets.HalidomAskActivateRequestPacket();
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// Reads Result and then Options. Options is read with the overload for its declared type.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.HallOfFameActivateHalidomConfirmPacket result)
	{
		result = new ServerLibrary.Packets.HallOfFameActivateHalidomConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.Options);
	}

	/// <summary>
	/// SelectedBuff and Message are read before RequestKey. Message is read with the overload for
	/// its declared type, so its length is governed by that overload, not by this method.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.HallOfFameActivateHalidomRequestPacket result)
	{
		result = new ServerLibrary.Packets.HallOfFameActivateHalidomRequestPacket();
		ReadStream(reader, out result.SelectedBuff);
		ReadStream(reader, out result.Message);
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// CheerCount and MailBoxInfos follow Result and Rank.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.HallOfFameCheerConfirmPacket result)
	{
		result = new ServerLibrary.Packets.HallOfFameCheerConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.Rank);
		ReadStream(reader, out result.CheerCount);
		ReadStream(reader, out result.MailBoxInfos);
	}

	/// <summary>
	/// UserID and ClassID together identify the target and must be read in this order before
	/// RequestKey.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.HallOfFameCheerRequestPacket result)
	{
		result = new ServerLibrary.Packets.HallOfFameCheerRequestPacket();
		ReadStream(reader, out result.UserID);
		ReadStream(reader, out result.ClassID);
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// Same two-field shape as the halidom activate confirm reader: Result then Rank.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.HallOfFameSpeechBubbleConfirmPacket result)
	{
		result = new ServerLibrary.Packets.HallOfFameSpeechBubbleConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.Rank);
	}

	/// <summary>
	/// Reads Message and then RequestKey.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.HallOfFameSpeechBubbleRequestPacket result)
	{
		result = new ServerLibrary.Packets.HallOfFameSpeechBubbleRequestPacket();
		ReadStream(reader, out result.Message);
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// Reads six fields. ExpireTime is last, so the reader ends up just past it.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.HallOfFameTouchHalidomConfirmPacket result)
	{
		result = new ServerLibrary.Packets.HallOfFameTouchHalidomConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.Options);
		ReadStream(reader, out result.Rank);
		ReadStream(reader, out result.Name);
		ReadStream(reader, out result.Message);
		ReadStream(reader, out result.ExpireTime);
	}

	/// <summary>
	/// Reads only RequestKey.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.HallOfFameTouchHalidomRequestPacket result)
	{
		result = new ServerLibrary.Packets.HallOfFameTouchHalidomRequestPacket();
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// Reads eight fields. The two lists, RankerInfoList and SpeechInfoList, sit on either side of
	/// MyRankInfo. RankType, EnableCheer, EnableActivate and Ratio come after all of these.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.LastWeekRankConfirmPacket result)
	{
		result = new ServerLibrary.Packets.LastWeekRankConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.RankerInfoList);
		ReadStream(reader, out result.MyRankInfo);
		ReadStream(reader, out result.SpeechInfoList);
		ReadStream(reader, out result.RankType);
		ReadStream(reader, out result.EnableCheer);
		ReadStream(reader, out result.EnableActivate);
		ReadStream(reader, out result.Ratio);
	}

	/// <summary>
	/// RankType is read before RequestKey, matching the field order of the reply packet's own
	/// RankType.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.LastWeekRankRequestPacket result)
	{
		result = new ServerLibrary.Packets.LastWeekRankRequestPacket();
		ReadStream(reader, out result.RankType);
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// Reads three fields in order: NetID, PreviousHp, CurrentHp. Reversing the two hp fields would
	/// swap the two values.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.HpSyncPacket result)
	{
		result = new ServerLibrary.Packets.HpSyncPacket();
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.PreviousHp);
		ReadStream(reader, out result.CurrentHp);
	}

	/// <summary>
	/// DeleteReceipt sits between Result and ShopTableID. ResultProduct is read last.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.IAPEndConfirmPacket result)
	{
		result = new ServerLibrary.Packets.IAPEndConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.DeleteReceipt);
		ReadStream(reader, out result.ShopTableID);
		ReadStream(reader, out result.ResultProduct);
	}

	/// <summary>
	/// Reads PurchaseResult with its own overload, then RequestKey.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.IAPEndRequestPacket result)
	{
		result = new ServerLibrary.Packets.IAPEndRequestPacket();
		ReadStream(reader, out result.PurchaseResult);
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// Reads Result and then Payload.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.IAPStartConfirmPacket result)
	{
		result = new ServerLibrary.Packets.IAPStartConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.Payload);
	}

	/// <summary>
	/// Reads ShopTableID, IsEventGoods and RequestKey, in that order.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.IAPStartRequestPacket result)
	{
		result = new ServerLibrary.Packets.IAPStartRequestPacket();
		ReadStream(reader, out result.ShopTableID);
		ReadStream(reader, out result.IsEventGoods);
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// This packet has no fields to read, so this overload consumes nothing and leaves the reader
	/// where it was. It only produces a new instance.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.IamAlivePacket result)
	{
		result = new ServerLibrary.Packets.IamAlivePacket();
	}

	/// <summary>
	/// Reads six fields. AttackerNetID comes after LifeTime and before HeightOffset.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InTheAirPacket result)
	{
		result = new ServerLibrary.Packets.InTheAirPacket();
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.Position);
		ReadStream(reader, out result.RotationY);
		ReadStream(reader, out result.LifeTime);
		ReadStream(reader, out result.AttackerNetID);
		ReadStream(reader, out result.HeightOffset);
	}

	/// <summary>
	/// Reads thirteen fields in fixed order. The item and potion fields follow the currency fields,
	/// and InfinityTowerAdvancedStartAvailableInfo closes the packet.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InfinityTower.InfinityTowerEndConfirmPacket result)
	{
		result = new ServerLibrary.Packets.InfinityTower.InfinityTowerEndConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.Ranking);
		ReadStream(reader, out result.RankerInfos);
		ReadStream(reader, out result.HonorPoint);
		ReadStream(reader, out result.Gold);
		ReadStream(reader, out result.Gem);
		ReadStream(reader, out result.GachaResult);
		ReadStream(reader, out result.InventoryItem);
		ReadStream(reader, out result.StackInventoryItem);
		// RestSeconds is read between StackInventoryItem and the two potion fields. Moving it
		// would shift both potion reads.
		ReadStream(reader, out result.RestSeconds);
		ReadStream(reader, out result.PotionStackItem);
		ReadStream(reader, out result.PotionStackItem2);
		ReadStream(reader, out result.InfinityTowerAdvancedStartAvailableInfo);
	}

	/// <summary>
	/// Reads Stage, PlayTimeMillisecond, BattleResult, Canceled and RequestKey. The End_2 request
	/// reader below reads the same five fields in the same order.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InfinityTower.InfinityTowerEndRequestPacket result)
	{
		result = new ServerLibrary.Packets.InfinityTower.InfinityTowerEndRequestPacket();
		ReadStream(reader, out result.Stage);
		ReadStream(reader, out result.PlayTimeMillisecond);
		ReadStream(reader, out result.BattleResult);
		ReadStream(reader, out result.Canceled);
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// Repeats the thirteen fields of the tower end confirm reader in the same order, then adds
	/// PlayMiliSecond. Data in this form is therefore longer by exactly that last field.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InfinityTower.InfinityTowerEnd_2_ConfirmPacket result)
	{
		result = new ServerLibrary.Packets.InfinityTower.InfinityTowerEnd_2_ConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.Ranking);
		ReadStream(reader, out result.RankerInfos);
		ReadStream(reader, out result.HonorPoint);
		ReadStream(reader, out result.Gold);
		ReadStream(reader, out result.Gem);
		ReadStream(reader, out result.GachaResult);
		ReadStream(reader, out result.InventoryItem);
		ReadStream(reader, out result.StackInventoryItem);
		ReadStream(reader, out result.RestSeconds);
		ReadStream(reader, out result.PotionStackItem);
		ReadStream(reader, out result.PotionStackItem2);
		ReadStream(reader, out result.InfinityTowerAdvancedStartAvailableInfo);
		// PlayMiliSecond is the only field this packet has beyond the shorter end confirm. It must
		// stay last for the first thirteen reads to line up with the shorter form.
		ReadStream(reader, out result.PlayMiliSecond);
	}

	/// <summary>
	/// The field sequence matches the tower end request reader above, field for field.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InfinityTower.InfinityTowerEnd_2_RequestPacket result)
	{
		result = new ServerLibrary.Packets.InfinityTower.InfinityTowerEnd_2_RequestPacket();
		ReadStream(reader, out result.Stage);
		ReadStream(reader, out result.PlayTimeMillisecond);
		ReadStream(reader, out result.BattleResult);
		ReadStream(reader, out result.Canceled);
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// Reads Success and then FriendRankerInfos.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InfinityTower.InfinityTowerFriendScoreConfirmPacket result)
	{
		result = new ServerLibrary.Packets.InfinityTower.InfinityTowerFriendScoreConfirmPacket();
		ReadStream(reader, out result.Success);
		ReadStream(reader, out result.FriendRankerInfos);
	}

	/// <summary>
	/// Reads only RequestKey.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InfinityTower.InfinityTowerFriendScoreRequestPacket result)
	{
		result = new ServerLibrary.Packets.InfinityTower.InfinityTowerFriendScoreRequestPacket();
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// Reads ten fields. RankerInfos comes after IsReward and before TotalUserCount and
	/// TicketCount, so how much the list consumes decides where those two counts are read from.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InfinityTower.InfinityTowerInfoConfirmPacket result)
	{
		result = new ServerLibrary.Packets.InfinityTower.InfinityTowerInfoConfirmPacket();
		ReadStream(reader, out result.Success);
		ReadStream(reader, out result.RankScore);
		ReadStream(reader, out result.Ranking);
		ReadStream(reader, out result.PlayTime);
		ReadStream(reader, out result.StageCount);
		ReadStream(reader, out result.InfinityTowerLevel);
		ReadStream(reader, out result.IsReward);
		ReadStream(reader, out result.RankerInfos);
		ReadStream(reader, out result.TotalUserCount);
		ReadStream(reader, out result.TicketCount);
	}

	/// <summary>
	/// Reads only RequestKey.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InfinityTower.InfinityTowerInfoRequestPacket result)
	{
		result = new ServerLibrary.Packets.InfinityTower.InfinityTowerInfoRequestPacket();
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// Reads six fields, ending with TimeOptionInfos. LatWeekRankerInfos is used as it stands.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InfinityTower.InfinityTowerStartConfirmPacket result)
	{
		result = new ServerLibrary.Packets.InfinityTower.InfinityTowerStartConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.TicketCount);
		ReadStream(reader, out result.LatWeekRankerInfos);
		ReadStream(reader, out result.Gold);
		ReadStream(reader, out result.Gem);
		ReadStream(reader, out result.TimeOptionInfos);
	}

	/// <summary>
	/// Reads InfinityTowerLevel and UsingBless before RequestKey.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InfinityTower.InfinityTowerStartRequestPacket result)
	{
		result = new ServerLibrary.Packets.InfinityTower.InfinityTowerStartRequestPacket();
		ReadStream(reader, out result.InfinityTowerLevel);
		ReadStream(reader, out result.UsingBless);
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// Reads Success, then CreatureInfo through the overload for its declared type.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InfinityTower.TopRankerCreatureInfoConfirmPacket result)
	{
		result = new ServerLibrary.Packets.InfinityTower.TopRankerCreatureInfoConfirmPacket();
		ReadStream(reader, out result.Success);
		ReadStream(reader, out result.CreatureInfo);
	}

	/// <summary>
	/// Reads RankType, UserID and ClassID in front of RequestKey.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InfinityTower.TopRankerCreatureInfoRequestPacket result)
	{
		result = new ServerLibrary.Packets.InfinityTower.TopRankerCreatureInfoRequestPacket();
		ReadStream(reader, out result.RankType);
		ReadStream(reader, out result.UserID);
		ReadStream(reader, out result.ClassID);
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// Reads ExpansionType and then RequestKey.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InventoryExpansionRequestPacket result)
	{
		result = new ServerLibrary.Packets.InventoryExpansionRequestPacket();
		ReadStream(reader, out result.ExpansionType);
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// Reads Result, ExpansionCount and Gem, in that order.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InventoryExpansionConfirmPacket result)
	{
		result = new ServerLibrary.Packets.InventoryExpansionConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.ExpansionCount);
		ReadStream(reader, out result.Gem);
	}

	/// <summary>
	/// Reads only RequestKey.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InventoryRequestPacket result)
	{
		result = new ServerLibrary.Packets.InventoryRequestPacket();
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// Reads Success and then the InventoryItems collection.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InventoryConfirmPacket result)
	{
		result = new ServerLibrary.Packets.InventoryConfirmPacket();
		ReadStream(reader, out result.Success);
		ReadStream(reader, out result.InventoryItems);
	}

	/// <summary>
	/// Reads two collections, FriendInfos and then GuildMemeberInfos, followed by Reflush. The
	/// names are kept as declared.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InviteMemberOnlineInfoConfirmPacket result)
	{
		result = new ServerLibrary.Packets.InviteMemberOnlineInfoConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.FriendInfos);
		ReadStream(reader, out result.GuildMemeberInfos);
		ReadStream(reader, out result.Reflush);
	}

	/// <summary>
	/// Reads only RequestKey.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InviteMemberOnlineInfoRequestPacket result)
	{
		result = new ServerLibrary.Packets.InviteMemberOnlineInfoRequestPacket();
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// MailNO is read before ItemTableID. Both precede RequestKey.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.AccessoriesSelectRequestPacket result)
	{
		result = new ServerLibrary.Packets.AccessoriesSelectRequestPacket();
		ReadStream(reader, out result.MailNO);
		ReadStream(reader, out result.ItemTableID);
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// Reads Result and the resulting InventoryItem.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.AccessoriesSelectConfirmPacket result)
	{
		result = new ServerLibrary.Packets.AccessoriesSelectConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.InventoryItem);
	}

	/// <summary>
	/// This confirm type lives directly in ServerLibrary.Packets while its request lives in
	/// ServerLibrary.Packets.Item. Overloads are matched by full type, so each resolves on its own.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.EquipmentSlotGroupChangeConfirmPacket result)
	{
		result = new ServerLibrary.Packets.EquipmentSlotGroupChangeConfirmPacket();
		// Result is the only field, so this overload reads one value.
		ReadStream(reader, out result.Result);
	}

	/// <summary>
	/// Reads TargetGroup and then RequestKey.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Item.EquipmentSlotGroupChangeRequestPacket result)
	{
		result = new ServerLibrary.Packets.Item.EquipmentSlotGroupChangeRequestPacket();
		ReadStream(reader, out result.TargetGroup);
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// Reads ItemID and then RequestKey.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemComposeRequestPacket result)
	{
		result = new ServerLibrary.Packets.ItemComposeRequestPacket();
		ReadStream(reader, out result.ItemID);
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// ResultCode is read first, followed by InventoryItem and Gold.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemComposeConfirmPacket result)
	{
		result = new ServerLibrary.Packets.ItemComposeConfirmPacket();
		ReadStream(reader, out result.ResultCode);
		ReadStream(reader, out result.InventoryItem);
		ReadStream(reader, out result.Gold);
	}

	/// <summary>
	/// Reads eight fields, with TradePossibleCount last.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemLevelupConfirmPacket result)
	{
		result = new ServerLibrary.Packets.ItemLevelupConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.TargetItemID);
		// MaterialStackItems sits between TargetItemID and CurrentGold. Its size therefore decides
		// where CurrentGold is read from.
		ReadStream(reader, out result.MaterialStackItems);
		ReadStream(reader, out result.CurrentGold);
		ReadStream(reader, out result.ItemLevel);
		ReadStream(reader, out result.AddLevelupRate);
		ReadStream(reader, out result.LevelupResult);
		ReadStream(reader, out result.TradePossibleCount);
	}

	/// <summary>
	/// The two material fields are read in index order, 0 then 1, followed by PreventStackID and
	/// RequestKey.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemLevelupRequestPacket result)
	{
		result = new ServerLibrary.Packets.ItemLevelupRequestPacket();
		ReadStream(reader, out result.TargetItemID);
		ReadStream(reader, out result.MaterialID_0);
		ReadStream(reader, out result.MaterialID_1);
		ReadStream(reader, out result.PreventStackID);
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// Reads only Result.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemLockConfirmPacket result)
	{
		result = new ServerLibrary.Packets.ItemLockConfirmPacket();
		ReadStream(reader, out result.Result);
	}

	/// <summary>
	/// Reads ItemID, the ItemLock flag and RequestKey.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemLockRequestPacket result)
	{
		result = new ServerLibrary.Packets.ItemLockRequestPacket();
		ReadStream(reader, out result.ItemID);
		ReadStream(reader, out result.ItemLock);
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// dynamicOptions is read right after DynamicOptionGroupID. StackInventoryItem and Gem follow.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemOptionChangeConfirmPacket result)
	{
		result = new ServerLibrary.Packets.ItemOptionChangeConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.ItemID);
		ReadStream(reader, out result.DynamicOptionGroupID);
		ReadStream(reader, out result.dynamicOptions);
		ReadStream(reader, out result.StackInventoryItem);
		ReadStream(reader, out result.Gem);
	}

	/// <summary>
	/// Reads seven fields, with OptionPositions between ChangeType and UseGem. MagicOptionType is
	/// the last field before RequestKey.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemOptionChangeRequestPacket result)
	{
		result = new ServerLibrary.Packets.ItemOptionChangeRequestPacket();
		ReadStream(reader, out result.ItemID);
		ReadStream(reader, out result.StackItemTableID);
		ReadStream(reader, out result.ChangeType);
		ReadStream(reader, out result.OptionPositions);
		ReadStream(reader, out result.UseGem);
		ReadStream(reader, out result.MagicOptionType);
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// Reads eight fields. The item and stack item lists come before the Gold and Gem totals.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemProducedConfirmPacket result)
	{
		result = new ServerLibrary.Packets.ItemProducedConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.ItemMaterialIDs);
		ReadStream(reader, out result.MaterialInfos);
		ReadStream(reader, out result.SeedItemID);
		ReadStream(reader, out result.InventoryItems);
		ReadStream(reader, out result.StackInventoryItems);
		ReadStream(reader, out result.Gold);
		ReadStream(reader, out result.Gem);
	}

	/// <summary>
	/// ItemMaterialIDs is read after SeedItemID and before SelectPoss. The list's size fixes where
	/// SelectPoss starts.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemProducedRequestPacket result)
	{
		result = new ServerLibrary.Packets.ItemProducedRequestPacket();
		ReadStream(reader, out result.ItemProducedID);
		ReadStream(reader, out result.ProducedCount);
		ReadStream(reader, out result.SeedItemID);
		ReadStream(reader, out result.ItemMaterialIDs);
		ReadStream(reader, out result.SelectPoss);
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// Reads MailNO, ItemType and then RequestKey.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemSelectedRequestPacket result)
	{
		result = new ServerLibrary.Packets.ItemSelectedRequestPacket();
		ReadStream(reader, out result.MailNO);
		ReadStream(reader, out result.ItemType);
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// Reads Result and then InventoryItem.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemSelectedConfirmPacket result)
	{
		result = new ServerLibrary.Packets.ItemSelectedConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.InventoryItem);
	}

	/// <summary>
	/// Reads Result, then _ClientUpdater through the overload for its declared type.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemSellConfirmPacket result)
	{
		result = new ServerLibrary.Packets.ItemSellConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result._ClientUpdater);
	}

	/// <summary>
	/// Reads ItemID and then RequestKey.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemSellRequestPacket result)
	{
		result = new ServerLibrary.Packets.ItemSellRequestPacket();
		ReadStream(reader, out result.ItemID);
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// Reads only Success.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemUnEquipConfirmPacket result)
	{
		result = new ServerLibrary.Packets.ItemUnEquipConfirmPacket();
		ReadStream(reader, out result.Success);
	}

	/// <summary>
	/// Reads only Success, like the single-item unequip confirm reader.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemUnEquipManyConfirmPacket result)
	{
		result = new ServerLibrary.Packets.ItemUnEquipManyConfirmPacket();
		ReadStream(reader, out result.Success);
	}

	/// <summary>
	/// Reads the ItemIDs collection and then RequestKey.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemUnEquipManyRequestPacket result)
	{
		result = new ServerLibrary.Packets.ItemUnEquipManyRequestPacket();
		ReadStream(reader, out result.ItemIDs);
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// IsAll is read between ItemID and RequestKey.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemUnEquipRequestPacket result)
	{
		result = new ServerLibrary.Packets.ItemUnEquipRequestPacket();
		ReadStream(reader, out result.ItemID);
		ReadStream(reader, out result.IsAll);
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// Reads six fields. ItemExp and NewInventoryItem follow CurrentGold.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemUpgradeConfirmPacket result)
	{
		result = new ServerLibrary.Packets.ItemUpgradeConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.TargetItemID);
		ReadStream(reader, out result.MaterialStackItems);
		ReadStream(reader, out result.CurrentGold);
		ReadStream(reader, out result.ItemExp);
		ReadStream(reader, out result.NewInventoryItem);
	}

	/// <summary>
	/// MaterialStackItems is read between TargetItemID and RequestKey.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemUpgradeRequestPacket result)
	{
		result = new ServerLibrary.Packets.ItemUpgradeRequestPacket();
		ReadStream(reader, out result.TargetItemID);
		ReadStream(reader, out result.MaterialStackItems);
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// Reads Result, ItemID, StackInventoryItem, ItemValue and Gem, in that order.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemValueChangeConfirmPacket result)
	{
		result = new ServerLibrary.Packets.ItemValueChangeConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.ItemID);
		ReadStream(reader, out result.StackInventoryItem);
		ReadStream(reader, out result.ItemValue);
		ReadStream(reader, out result.Gem);
	}

	/// <summary>
	/// Reads ItemID, StackItemTableID, the UseGem flag and RequestKey.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemValueChangeRequestPacket result)
	{
		result = new ServerLibrary.Packets.ItemValueChangeRequestPacket();
		ReadStream(reader, out result.ItemID);
		ReadStream(reader, out result.StackItemTableID);
		ReadStream(reader, out result.UseGem);
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// Reads six fields. The change item ID and its count come before Gold.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.RuneChangeConfirmPacket result)
	{
		result = new ServerLibrary.Packets.RuneChangeConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.StackItemTableID);
		ReadStream(reader, out result.TargetStackItemTableID);
		ReadStream(reader, out result.ChangeStackItemTableID);
		ReadStream(reader, out result.ChangeStackItemCount);
		ReadStream(reader, out result.Gold);
	}

	/// <summary>
	/// StackItemTableID is read before TargetStackItemTableID.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.RuneChangeRequestPacket result)
	{
		result = new ServerLibrary.Packets.RuneChangeRequestPacket();
		ReadStream(reader, out result.StackItemTableID);
		ReadStream(reader, out result.TargetStackItemTableID);
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// Reads seven fields. The new upgrade item ID and its count precede HonorPoint and Gold.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.RuneUpgradeConfirmPacket result)
	{
		result = new ServerLibrary.Packets.RuneUpgradeConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.StackItemTableID);
		ReadStream(reader, out result.MaterialStackItemTableIDs);
		ReadStream(reader, out result.NewUpgradeStackItemTableID);
		ReadStream(reader, out result.NewUpgradeStackItemCount);
		ReadStream(reader, out result.HonorPoint);
		ReadStream(reader, out result.Gold);
	}

	/// <summary>
	/// ProductCount is read after the MaterialStackItemTableIDs collection and before RequestKey.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.RuneUpgradeRequestPacket result)
	{
		result = new ServerLibrary.Packets.RuneUpgradeRequestPacket();
		ReadStream(reader, out result.StackItemTableID);
		ReadStream(reader, out result.MaterialStackItemTableIDs);
		ReadStream(reader, out result.ProductCount);
		ReadStream(reader, out result.RequestKey);
	}
}
