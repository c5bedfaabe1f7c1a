/*
 * Decodes packet values from a Reader through overloads of ReadStream, with the compiler choosing
 * each overload from the type of the out argument. Enums are read as a primitive (int, byte or
 * sbyte, depending on the enum) and then cast. Composite records are filled field by field through
 * other overloads, and arrays read a ushort count from ReadArraySize followed by that many
 * elements. Every call takes data in sequence from the one shared reader, so the order of reads
 * inside each method is the wire layout. Swapping two reads, or reading with a different width,
 * shifts every value that follows.
 */
using System;
using ServerLibrary.Packets;
using ServerLibrary.Packets.InfinityTower;
using ServerLibrary.Packets.LoginServer;
using ServerLibrary.Packets.Guild;
using Assets.Script.Common;


namespace ServerLibrary.Packets;

internal static partial class PacketReader
{

/// <summary>
/// Reads the result code as an int and casts it. The cast does not check the value against the
/// enum's named members, so an unlisted code arrives as its bare number and must be handled by
/// whoever inspects the result.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InfinityTower.InfinityTowerStartConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.InfinityTower.InfinityTowerStartConfirmPacket.ResultType)value;
}

/// <summary>
/// Reads UserID, Ranking and CreatureInfo in that order, which must match the sender's layout. No
/// instance is created first, so the type must be a struct. The compiler then requires every field
/// to be assigned before return, so a field added to the struct needs a read here or this method
/// stops compiling.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.LatWeekRankerInfo result)
{
	ReadStream(reader, out result.UserID);
	ReadStream(reader, out result.Ranking);
	ReadStream(reader, out result.CreatureInfo);
}

/// <summary>
/// Reads a ushort element count, then that many records one after another. A count of 0 gives an
/// empty array, not null, and the largest possible count is 65535. For example, a count of 2 makes
/// two calls to the single-record overload, filling index 0 and then index 1.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.LatWeekRankerInfo[] result)
{
	ushort size = reader.ReadArraySize();

	result = new ServerLibrary.Packets.LatWeekRankerInfo[size];
	for (int i = 0; i < size;  i++)
	{
		// Passing result[i] as an out argument lets the element overload write into the array slot
		// in place, so no temporary value is needed.
		ReadStream(reader, out result[i]);
	}
}

/// <summary>
/// ExpansionType comes from an int-sized value. Its width must match what the writer sent, or the
/// fields after it in the same packet are read from the wrong position.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ExpansionType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.ExpansionType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InventoryExpansionConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.InventoryExpansionConfirmPacket.ResultType)value;
}

/// <summary>
/// Same int-then-cast pattern as the other confirm result codes. Only the target enum differs, and
/// the overload is picked by the declared type of the field that receives it.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InviteMemberOnlineInfoConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.InviteMemberOnlineInfoConfirmPacket.ResultType)value;
}

/// <summary>
/// Eight fields are read in fixed order: identity and class first, then level and connect time,
/// then the two names, the online flag and the village. The names sit in the middle of the record,
/// so whatever length framing the string reader uses decides where IsOnline and VillageID start.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildMemberInviteInfo result)
{
	ReadStream(reader, out result.UserID);
	ReadStream(reader, out result.ClassID);
	ReadStream(reader, out result.Level);
	ReadStream(reader, out result.ConnectTime);
	ReadStream(reader, out result.UserName);
	ReadStream(reader, out result.CreatureName);
	ReadStream(reader, out result.IsOnline);
	ReadStream(reader, out result.VillageID);
}

/// <summary>
/// Array form of the invite-info reader. It has the same ushort count prefix and the same
/// empty-array result for a zero count as the other array readers in this class.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildMemberInviteInfo[] result)
{
	ushort size = reader.ReadArraySize();

	result = new ServerLibrary.Packets.Guild.GuildMemberInviteInfo[size];
	for (int i = 0; i < size;  i++)
	{
		ReadStream(reader, out result[i]);
	}
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.AccessoriesSelectConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.AccessoriesSelectConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.EquipmentSlotGroupChangeConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.EquipmentSlotGroupChangeConfirmPacket.ResultType)value;
}

/// <summary>
/// Item composition results are int-coded like most other ResultType enums here. Changing one of
/// these to a narrower read would desynchronise the rest of the packet.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemComposeConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.ItemComposeConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemLevelupConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.ItemLevelupConfirmPacket.ResultType)value;
}

/// <summary>
/// Reads five fields in this order: the table ID, then Count, then RemainSec, LimitType and
/// DeleteTime. As a struct read without construction, every field must be covered before the method
/// returns.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MaterialStackItem result)
{
	ReadStream(reader, out result.TargetItemTableID);
	ReadStream(reader, out result.Count);
	ReadStream(reader, out result.RemainSec);
	ReadStream(reader, out result.LimitType);
	ReadStream(reader, out result.DeleteTime);
}

/// <summary>
/// Each material entry is decoded in full, all five of its fields, before the loop moves to the
/// next one. The array is therefore laid out entry by entry, not field by field.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MaterialStackItem[] result)
{
	ushort size = reader.ReadArraySize();

	result = new ServerLibrary.Packets.MaterialStackItem[size];
	for (int i = 0; i < size;  i++)
	{
		ReadStream(reader, out result[i]);
	}
}

/// <summary>
/// Unlike the int-coded result enums around it, this level-up outcome is read from a single byte.
/// Reading an int here would swallow bytes that belong to the next field.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemLevelupConfirmPacket.ItemLevelupResult result)
{
	byte value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.ItemLevelupConfirmPacket.ItemLevelupResult)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemLockConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.ItemLockConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemOptionChangeConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.ItemOptionChangeConfirmPacket.ResultType)value;
}

/// <summary>
/// The option change kind is byte-coded, so only values 0 to 255 can arrive before the cast.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemOptionChangeRequestPacket.OptionChangeType result)
{
	byte value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.ItemOptionChangeRequestPacket.OptionChangeType)value;
}

/// <summary>
/// DynamicOptionPrefixType has no namespace prefix and is resolved through the using directives at
/// the top. It is read as an int.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out DynamicOptionPrefixType result)
{
	int value;
	reader.Read(out value);
	result = (DynamicOptionPrefixType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemProducedConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.ItemProducedConfirmPacket.ResultType)value;
}

/// <summary>
/// ItemType is also unqualified and int-coded. If another imported namespace declared a type with
/// the same name, this reference would become ambiguous and fail to compile.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ItemType result)
{
	int value;
	reader.Read(out value);
	result = (ItemType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemSelectedConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.ItemSelectedConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemSellConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.ItemSellConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemUpgradeConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.ItemUpgradeConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ItemValueChangeConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.ItemValueChangeConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.RuneChangeConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.RuneChangeConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.RuneUpgradeConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.RuneUpgradeConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.SelectedRuneConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.SelectedRuneConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.SocketItemAppendConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.SocketItemAppendConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.SocketItemRemoveConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.SocketItemRemoveConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.StackItemEquipConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.StackItemEquipConfirmPacket.ResultType)value;
}

/// <summary>
/// Read as a signed byte, so slot codes range from -128 to 127. A negative value reaches the enum
/// unchanged by the cast.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.StackItemEquipSlotIndex result)
{
	sbyte value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.StackItemEquipSlotIndex)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.StackItemSellConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.StackItemSellConfirmPacket.ResultType)value;
}

/// <summary>
/// The sell type is one unsigned byte, unlike the int-coded StackItemSellConfirmPacket result read
/// just above it.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out StackItemSellType result)
{
	byte value;
	reader.Read(out value);
	result = (StackItemSellType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.TradeConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.TradeConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.UseBuffItemConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.UseBuffItemConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.UserLevelChangePotionConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.UserLevelChangePotionConfirmPacket.ResultType)value;
}

/// <summary>
/// The kingdom stone result types live under the InfinityTower namespace but are still written out
/// in full. This keeps them apart from any same-named nested types elsewhere.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InfinityTower.KingdomStoneConversionConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.InfinityTower.KingdomStoneConversionConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InfinityTower.KingdomStoneLevelupConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.InfinityTower.KingdomStoneLevelupConfirmPacket.ResultType)value;
}

/// <summary>
/// The login result is byte-coded, while ServerTypeEnum in the same packet class is read as an int.
/// Each width must be kept per enum, not per packet.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.LoginConfirmPacket.ResultType result)
{
	byte value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.LoginConfirmPacket.ResultType)value;
}

/// <summary>
/// The platform ID takes a single signed byte on the wire.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.PlatformID result)
{
	sbyte value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.PlatformID)value;
}

/// <summary>
/// An array of platform IDs costs the ushort count plus one sbyte per entry. For example, three
/// platforms are read as the count followed by three single-byte reads.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.PlatformID[] result)
{
	ushort size = reader.ReadArraySize();

	result = new ServerLibrary.Packets.PlatformID[size];
	for (int i = 0; i < size;  i++)
	{
		ReadStream(reader, out result[i]);
	}
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.LoginConfirmPacket.ServerTypeEnum result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.LoginConfirmPacket.ServerTypeEnum)value;
}

/// <summary>
/// AccountType is one unsigned byte, so it cannot carry a negative code, unlike the sbyte-coded IDs
/// below it.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.AccountType result)
{
	byte value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.AccountType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InviteType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.InviteType)value;
}

/// <summary>
/// OSID, MarketID, CountryID and LanguageID are all read as signed bytes. They appear in that order
/// inside AccountInfo.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.OSID result)
{
	sbyte value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.OSID)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MarketID result)
{
	sbyte value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.MarketID)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.CountryID result)
{
	sbyte value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.CountryID)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.LanguageID result)
{
	sbyte value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.LanguageID)value;
}

/// <summary>
/// Here an instance is created before any field is read. Taking an out reference to a field
/// requires the containing object to be assigned first, so the fields cannot be accessed without
/// it. Any field of the object that is not read below keeps the value its constructor gave it.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.AccountInfo result)
{
	result = new ServerLibrary.Packets.AccountInfo();
	ReadStream(reader, out result.PlatformID);
	ReadStream(reader, out result.AccountType);
	ReadStream(reader, out result.InviteType);
	// InviteInfo is read right after InviteType with no branching, so it is on the wire whatever
	// the invite type is.
	ReadStream(reader, out result.InviteInfo);
	ReadStream(reader, out result.SmsAlarm);
	ReadStream(reader, out result.PushAlarm);
	// The OS of the push token comes before the token itself. The two reads depend on their order,
	// like every pair in this record.
	ReadStream(reader, out result.PushTokenOS);
	ReadStream(reader, out result.PushToken);
	ReadStream(reader, out result.PhoneNum);
	// OS, market, country and language codes follow the phone number as four consecutive
	// single-byte reads.
	ReadStream(reader, out result.OSType);
	ReadStream(reader, out result.MarketID);
	ReadStream(reader, out result.CountryID);
	ReadStream(reader, out result.LanguageID);
	ReadStream(reader, out result.DeviceModel);
	ReadStream(reader, out result.OSVersion);
	ReadStream(reader, out result.AdID);
	// The last field of the account record, ContryString, is read through the same overload set as
	// the other fields.
	ReadStream(reader, out result.ContryString);
}

/// <summary>
/// Version is two fields, Execute then Data. No instance is created, so both must be assigned for
/// the method to compile.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Version result)
{
	ReadStream(reader, out result.Execute);
	ReadStream(reader, out result.Data);
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.LoginServer.NewUserNameCheckConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.LoginServer.NewUserNameCheckConfirmPacket.ResultType)value;
}

/// <summary>
/// The mail box category is an int-coded enum from the imported namespaces, read the same way as
/// the packet result codes.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out MailBoxCategory result)
{
	int value;
	reader.Read(out value);
	result = (MailBoxCategory)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MailItemReceiveAllConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.MailItemReceiveAllConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MailItemReceiveConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.MailItemReceiveConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.NewMailConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.NewMailConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MarbleInfoConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.MarbleInfoConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MarbleRewardConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.MarbleRewardConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MarbleThrowConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.MarbleThrowConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MileageRewardConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.MileageRewardConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MissionRewardConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.MissionRewardConfirmPacket.ResultType)value;
}

/// <summary>
/// The wrapper carries a single inner value m_value. On the wire it is exactly that value, with no
/// extra header or count.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out MissionRepeatCount result)
{
	ReadStream(reader, out result.m_value);
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MissionStatusType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.MissionStatusType)value;
}

/// <summary>
/// Root key, current ID, repeat count and status are read in that order. RepeatCount goes through
/// the wrapper reader above, and MissionStatus goes through the int-coded MissionStatusType reader.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MissionSyncData result)
{
	ReadStream(reader, out result.RootKey);
	ReadStream(reader, out result.CurrentID);
	ReadStream(reader, out result.RepeatCount);
	ReadStream(reader, out result.MissionStatus);
}

/// <summary>
/// Mission sync entries are read back to back after the count. The array length always equals the
/// count received, even when it is zero.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MissionSyncData[] result)
{
	ushort size = reader.ReadArraySize();

	result = new ServerLibrary.Packets.MissionSyncData[size];
	for (int i = 0; i < size;  i++)
	{
		ReadStream(reader, out result[i]);
	}
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.DefenceBattleStartConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.DefenceBattleStartConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MatchMakePublicConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.MatchMakePublicConfirmPacket.ResultType)value;
}

/// <summary>
/// Each ranking entry is just NetID followed by Score.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MultiBattleDefenceEndPacket.DefenceModeRanking result)
{
	ReadStream(reader, out result.NetID);
	ReadStream(reader, out result.Score);
}

/// <summary>
/// Array of defence rankings with the usual ushort count prefix. For example, a count of 4 gives
/// four NetID/Score pairs in the order they were sent.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.MultiBattleDefenceEndPacket.DefenceModeRanking[] result)
{
	ushort size = reader.ReadArraySize();

	result = new ServerLibrary.Packets.MultiBattleDefenceEndPacket.DefenceModeRanking[size];
	for (int i = 0; i < size;  i++)
	{
		ReadStream(reader, out result[i]);
	}
}

/// <summary>
/// Ten fields are read in fixed order: ranking and play data first (Ranking, PlayTime, StoneHP,
/// MapGrade, RankScore), then the two names, then ClassID and Level last.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.RankerDefenceModeInfo result)
{
	ReadStream(reader, out result.UserId);
	ReadStream(reader, out result.Ranking);
	ReadStream(reader, out result.PlayTime);
	ReadStream(reader, out result.StoneHP);
	ReadStream(reader, out result.MapGrade);
	ReadStream(reader, out result.RankScore);
	ReadStream(reader, out result.Name);
	ReadStream(reader, out result.CreatureName);
	ReadStream(reader, out result.ClassID);
	ReadStream(reader, out result.Level);
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.RankerDefenceModeInfo[] result)
{
	ushort size = reader.ReadArraySize();

	result = new ServerLibrary.Packets.RankerDefenceModeInfo[size];
	for (int i = 0; i < size;  i++)
	{
		ReadStream(reader, out result[i]);
	}
}

/// <summary>
/// Identity, class and level come first, then the two names, then the ranking numbers and
/// LeagueClass. The field order differs from RankerDefenceModeInfo even though many field names are
/// shared.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.AsyncRankerInfo result)
{
	ReadStream(reader, out result.UserID);
	ReadStream(reader, out result.ClassID);
	ReadStream(reader, out result.Level);
	ReadStream(reader, out result.Name);
	ReadStream(reader, out result.CreatureName);
	ReadStream(reader, out result.Ranking);
	ReadStream(reader, out result.RankScore);
	ReadStream(reader, out result.LeagueClass);
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.AsyncRankerInfo[] result)
{
	ushort size = reader.ReadArraySize();

	result = new ServerLibrary.Packets.AsyncRankerInfo[size];
	for (int i = 0; i < size;  i++)
	{
		ReadStream(reader, out result[i]);
	}
}

/// <summary>
/// AsyncRankerInfo is decoded in the middle of the battle result, between the win streak and the
/// honor points. Whether it is a single record or an array depends on the declared type of that
/// field, since overload resolution picks the reader.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.RankingBattleResult result)
{
	ReadStream(reader, out result.Ranking);
	ReadStream(reader, out result.RankScore);
	ReadStream(reader, out result.WinCount);
	ReadStream(reader, out result.LoseCount);
	ReadStream(reader, out result.Successive_win);
	ReadStream(reader, out result.AsyncRankerInfo);
	ReadStream(reader, out result.HonorPoint);
	ReadStream(reader, out result.RewardHonorPoint);
	ReadStream(reader, out result.RestSeconds);
	ReadStream(reader, out result.CurrentLeagueClass);
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.RankingLeagueEndConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.RankingLeagueEndConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.RankingLeagueInfoConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.RankingLeagueInfoConfirmPacket.ResultType)value;
}

/// <summary>
/// Created with new before reading, like AccountInfo. Nested ranker-info fields are decoded inline
/// between scalar fields, and there is no length for the record as a whole. A wrong count inside a
/// nested reader therefore misplaces every later field, such as TotalWin and PrePlayCount.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.RankingLeagueInfo result)
{
	result = new ServerLibrary.Packets.RankingLeagueInfo();
	ReadStream(reader, out result.LeagueClass);
	ReadStream(reader, out result.PreLeagueClass);
	ReadStream(reader, out result.Ranking);
	ReadStream(reader, out result.RankScore);
	ReadStream(reader, out result.IsReward);
	ReadStream(reader, out result.LeagueRankerInfos);
	ReadStream(reader, out result.BestRankerInfos);
	ReadStream(reader, out result.BestSuccessiveWin);
	ReadStream(reader, out result.SuccessiveWin);
	ReadStream(reader, out result.TotalWin);
	ReadStream(reader, out result.TotalLose);
	ReadStream(reader, out result.TotalUser);
	ReadStream(reader, out result.RankTotalUser);
	ReadStream(reader, out result.TotalRanking);
	ReadStream(reader, out result.LeagueChangeNotice);
	ReadStream(reader, out result.PrePlayCount);
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.RankingLeagueStartConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.RankingLeagueStartConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ReadyToStartConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.ReadyToStartConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.StrategyRewardConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.StrategyRewardConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.PartyBattleStartConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.PartyBattleStartConfirmPacket.ResultType)value;
}

/// <summary>
/// The cancel reason is read before the user it applies to.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.PartyBattleCancelInfo result)
{
	ReadStream(reader, out result.Reason);
	ReadStream(reader, out result.UserID);
}

/// <summary>
/// One cancel entry per element. A zero count yields an empty array, so callers can iterate without
/// a null check.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.PartyBattleCancelInfo[] result)
{
	ushort size = reader.ReadArraySize();

	result = new ServerLibrary.Packets.PartyBattleCancelInfo[size];
	for (int i = 0; i < size;  i++)
	{
		ReadStream(reader, out result[i]);
	}
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.PartyBattleCancelFromServerNotifyPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.PartyBattleCancelFromServerNotifyPacket.ResultType)value;
}

/// <summary>
/// PartyOption is int-coded and is reused inside PartyInfo right after the party name.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.PartyOption result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.PartyOption)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.PartyCreateConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.PartyCreateConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.PartyDelConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.PartyDelConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.PartyInviteConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.PartyInviteConfirmPacket.ResultType)value;
}

/// <summary>
/// The party name comes first, then the option, the IDs, and the owner's class, level and name.
/// Every field is assigned, since no instance is created up front.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.PartyInfo result)
{
	ReadStream(reader, out result.PartyName);
	ReadStream(reader, out result.PartyOption);
	ReadStream(reader, out result.PartyID);
	ReadStream(reader, out result.OwnerID);
	ReadStream(reader, out result.ClassID);
	ReadStream(reader, out result.OwnerLevel);
	ReadStream(reader, out result.OwnerName);
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.PartyJoinConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.PartyJoinConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.PartyListConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.PartyListConfirmPacket.ResultType)value;
}

/// <summary>
/// The nested PartyInfo is decoded completely, all seven of its fields, before CurrentMemberCount
/// is read.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.PartyInfoWithMemberCount result)
{
	ReadStream(reader, out result.PartyInfo);
	ReadStream(reader, out result.CurrentMemberCount);
}

/// <summary>
/// The party list is read as a counted array of these pairs. For example, a count of 2 gives
/// PartyInfo, count, PartyInfo, count in that order.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.PartyInfoWithMemberCount[] result)
{
	ushort size = reader.ReadArraySize();

	result = new ServerLibrary.Packets.PartyInfoWithMemberCount[size];
	for (int i = 0; i < size;  i++)
	{
		ReadStream(reader, out result[i]);
	}
}

/// <summary>
/// The member update reason is an int-coded enum. It is separate from the confirm result types even
/// though it is read the same way.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.PartyMemberUpdateReason result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.PartyMemberUpdateReason)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.PartyMemberBanishConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.PartyMemberBanishConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.PartyMemberLeaveConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.PartyMemberLeaveConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.PartyPublicJoinAcceptConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.PartyPublicJoinAcceptConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.PartyPublicJoinConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.PartyPublicJoinConfirmPacket.ResultType)value;
}

private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.PartyUpdateConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.PartyUpdateConfirmPacket.ResultType)value;
}

/// <summary>
/// The pet evolve result is int-coded and cast without validation, like the other confirm results
/// in this class.
/// </summary>
private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.PetEvolveConfirmPacket.ResultType result)
{
	int value;
	reader.Read(out value);
	result = (ServerLibrary.Packets.PetEvolveConfirmPacket.ResultType)value;
}

}
