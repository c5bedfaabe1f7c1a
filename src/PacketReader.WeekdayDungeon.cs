/*
 * Turns incoming bytes into weekday dungeon and weekly reward packets. Each overload creates a new
 * packet, then fills its fields one by one by calling the ReadStream overload that matches each
 * field's type, all on the same reader. Because the reads happen in sequence, the order of calls
 * here sets the field layout each packet expects.
 */
using ServerLibrary.Packets;

namespace ServerLibrary.Packets;

internal static partial class PacketReader
{
	private static void ReadStream(Reader reader, out WeekRewardConfirmPacket result)
	{
		// The instance must exist before its fields can be passed as out arguments to the nested
		// reads.
		result = new WeekRewardConfirmPacket();
		// Result is read first in every confirm packet in this file; the request packets start
		// with other fields.
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.Gem);
		ReadStream(reader, out result.Gold);
		ReadStream(reader, out result.HonorPoint);
		ReadStream(reader, out result.MailBoxInfos);
	}

	private static void ReadStream(Reader reader, out WeekRewardRequestPacket result)
	{
		result = new WeekRewardRequestPacket();
		ReadStream(reader, out result.RankType);
		ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out WeekdayDungeonEndConfirmPacket result)
	{
		result = new WeekdayDungeonEndConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.IsStageCleared);
		ReadStream(reader, out result.Gold);
		ReadStream(reader, out result.Gem);
		ReadStream(reader, out result.HonorPoint);
		// Inventory items and stack inventory items are read by separate calls, so each list's
		// encoding is handled by its own type's overload.
		ReadStream(reader, out result.InventoryItems);
		ReadStream(reader, out result.StackInventoryItems);
		ReadStream(reader, out result.RestSeconds);
		// The two potion fields are read back to back, so swapping these calls would swap their
		// values.
		ReadStream(reader, out result.PotionStackItem);
		ReadStream(reader, out result.PotionStackItem2);
		ReadStream(reader, out result.GachaResult);
	}

	private static void ReadStream(Reader reader, out WeekdayDungeonEndRequestPacket result)
	{
		result = new WeekdayDungeonEndRequestPacket();
		ReadStream(reader, out result.IsClear);
		ReadStream(reader, out result.Gold);
		ReadStream(reader, out result.BattleResult);
		ReadStream(reader, out result.PlayTimeSec);
		ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out WeekdayDungeonInfoConfirmPacket result)
	{
		result = new WeekdayDungeonInfoConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.WeekdayDungeonInfos);
	}

	private static void ReadStream(Reader reader, out WeekdayDungeonInfoRequestPacket result)
	{
		result = new WeekdayDungeonInfoRequestPacket();
		ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out WeekdayDungeonStartConfirmPacket result)
	{
		result = new WeekdayDungeonStartConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.Gold);
		ReadStream(reader, out result.Gem);
		ReadStream(reader, out result.TimeOptionInfos);
	}

	private static void ReadStream(Reader reader, out WeekdayDungeonStartRequestPacket result)
	{
		result = new WeekdayDungeonStartRequestPacket();
		ReadStream(reader, out result.MapID);
		ReadStream(reader, out result.UsingBless);
		ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out ZoneClearPacket result)
	{
		// Nothing is read here, so the reader's position is left unchanged and the packet has no
		// fields to fill.
		result = new ZoneClearPacket();
	}
}
