/*
 * Turns the bytes held by a Packets.Reader into friend, mission, shop, event, ticket, battle,
 * exploration, ranking and guild packet values through ReadStream overloads that the compiler
 * picks by the type of the out parameter. Record readers call the overload for each field in turn,
 * array readers read a count and then that many elements, and enum readers read a raw byte or int
 * and cast it. Every call consumes from the same reader in sequence, so the order of the calls
 * defines the layout the incoming data must follow. A change to any order, or to the width used
 * for an enum, moves every later read in the same packet.
 */
using System;
using System.Linq;
using Assets.Script.Common;
using Assets.Script.Engine;
using Packets = ServerLibrary.Packets;


namespace ServerLibrary.Packets;

internal static partial class PacketReader
{
	/// <summary>
	/// Reads the thirteen FriendInfo fields in this order, from UserID through GuildName. result is
	/// never constructed here, and C# accepts filling an out parameter field by field only for a
	/// value type whose fields all end up assigned. A field added to FriendInfo therefore needs a
	/// matching read here, placed where it falls in the incoming data.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.FriendInfo result)
	{
		ReadStream(reader, out result.UserID);
		ReadStream(reader, out result.ClassID);
		ReadStream(reader, out result.Level);
		ReadStream(reader, out result.ConnectTime);
		ReadStream(reader, out result.RemainSec);
		ReadStream(reader, out result.RemainTime);
		ReadStream(reader, out result.UserName);
		ReadStream(reader, out result.CreatureName);
		ReadStream(reader, out result.IsSend);
		ReadStream(reader, out result.IsOnline);
		ReadStream(reader, out result.VillageID);
		ReadStream(reader, out result.GuildID);
		ReadStream(reader, out result.GuildName);
	}
	private static void ReadStream(Packets.Reader reader, out Packets.FriendInfo[] result)
	{
		// The element count comes first and is read once, before any element, so the array can be
		// sized exactly.
		var size = reader.ReadArraySize();
		// The array is allocated before the loop, so a count of zero gives an empty array rather
		// than null, and nothing more is read for it.
		result = new Packets.FriendInfo[size];
		// Elements are filled in index order, each one read completely before the next starts.
		// With a count of 2, result[0] takes all thirteen field reads and then result[1] takes the
		// next thirteen.
		for (int i = 0; i < size; ++i)
			ReadStream(reader, out result[i]);
	}
	/// <summary>
	/// This enum is read through a byte temp, so the byte overload of Read is used. The sender must
	/// use the same width, or every following field is misaligned.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.AuthorizeConfirmPacket.EventType result)
	{
		byte temp;

		reader.Read(out temp);
		// The cast does not check the value. A byte that matches no named EventType member passes
		// through unchanged and is stored as is.
		result = (Packets.AuthorizeConfirmPacket.EventType)temp;
	}
	/// <summary>
	/// EventType goes through the byte-based enum overload above, and then AttendCount and
	/// EventRewardTableID are read with the overloads for their own field types.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.AuthorizeConfirmPacket.AttendInfo result)
	{
		ReadStream(reader, out result.EventType);
		ReadStream(reader, out result.AttendCount);
		ReadStream(reader, out result.EventRewardTableID);
	}
	private static void ReadStream(Packets.Reader reader, out Packets.AuthorizeConfirmPacket.AttendInfo[] result)
	{
		// Same count-then-elements pattern as the FriendInfo array. Here each element costs three
		// field reads.
		var size = reader.ReadArraySize();
		result = new Packets.AuthorizeConfirmPacket.AttendInfo[size];
		for (int i = 0; i < size; ++i)
			ReadStream(reader, out result[i]);
	}
	/// <summary>
	/// MissionType is read as a full int rather than a byte, unlike the AuthorizeConfirmPacket
	/// event type. The choice of temp type is what sets the width.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.MissionType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.MissionType)temp;
	}
	/// <summary>
	/// MissionTableID carries only m_value, so its on-stream form is just that one value with
	/// nothing around it.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out MissionTableID result)
	{
		ReadStream(reader, out result.m_value);
	}
	/// <summary>
	/// The key is the int-based mission type followed by the ID. The overload for ID is chosen by
	/// that field's declared type.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.MissionInfoKey result)
	{
		ReadStream(reader, out result.MissionType);
		ReadStream(reader, out result.ID);
	}
	private static void ReadStream(Packets.Reader reader, out Packets.MissionInfoKey[] result)
	{
		var size = reader.ReadArraySize();
		result = new Packets.MissionInfoKey[size];
		for (int i = 0; i < size; ++i)
			ReadStream(reader, out result[i]);
	}
	/// <summary>
	/// PurchaseType uses the byte width, like the other byte-backed enums in this class.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out PurchaseType result)
	{
		byte temp;

		reader.Read(out temp);
		result = (PurchaseType)temp;
	}
	/// <summary>
	/// The purchase type comes first and uses the byte reader, then the use count, the end time and
	/// the remaining seconds follow.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.FreeShopInfo result)
	{
		ReadStream(reader, out result.PurchaseType);
		ReadStream(reader, out result.UseCount);
		ReadStream(reader, out result.EndTime);
		ReadStream(reader, out result.RemainSec);
	}
	/// <summary>
	/// An empty FreeShopInfo list arrives as a count of zero and produces a zero-length array.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.FreeShopInfo[] result)
	{
		var size = reader.ReadArraySize();
		result = new Packets.FreeShopInfo[size];
		for (int i = 0; i < size; ++i)
			ReadStream(reader, out result[i]);
	}
	/// <summary>
	/// ServerEventType is read as an int and cast without range checking.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.ServerEventType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.ServerEventType)temp;
	}
	/// <summary>
	/// Eight fields are read in this order: event type, type index, value, notify flag, remaining
	/// seconds, end time, start date and end date. Each uses the overload for its field type.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.EventInfo result)
	{
		ReadStream(reader, out result.ServerEventType);
		ReadStream(reader, out result.EventTypeIndex);
		ReadStream(reader, out result.Value);
		ReadStream(reader, out result.Notify);
		ReadStream(reader, out result.RemainSec);
		ReadStream(reader, out result.EndTime);
		ReadStream(reader, out result.StartDate);
		ReadStream(reader, out result.EndDate);
	}
	private static void ReadStream(Packets.Reader reader, out Packets.EventInfo[] result)
	{
		var size = reader.ReadArraySize();
		result = new Packets.EventInfo[size];
		for (int i = 0; i < size; ++i)
			ReadStream(reader, out result[i]);
	}
	/// <summary>
	/// TicketFormula and UserTicketType below are both byte-wide enums.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.TicketFormula result)
	{
		byte temp;

		reader.Read(out temp);
		result = (Packets.TicketFormula)temp;
	}
	private static void ReadStream(Packets.Reader reader, out Packets.UserTicketType result)
	{
		byte temp;

		reader.Read(out temp);
		result = (Packets.UserTicketType)temp;
	}
	/// <summary>
	/// The record starts with the two byte-wide enum reads, formula then ticket type, before count,
	/// remaining seconds, day key and update time.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.UserTicketInfo result)
	{
		ReadStream(reader, out result.TicketFormula);
		ReadStream(reader, out result.UserTicketType);
		ReadStream(reader, out result.TicketCount);
		ReadStream(reader, out result.RemainSec);
		ReadStream(reader, out result.DayKey);
		ReadStream(reader, out result.UpdateTime);
	}
	private static void ReadStream(Packets.Reader reader, out Packets.UserTicketInfo[] result)
	{
		var size = reader.ReadArraySize();
		result = new Packets.UserTicketInfo[size];
		for (int i = 0; i < size; ++i)
			ReadStream(reader, out result[i]);
	}
	/// <summary>
	/// Unlike most readers here, this one constructs result before reading. The field reads below
	/// then have an instance to land in, and any member not read keeps whatever the constructor
	/// gave it.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.AccrueInfo result)
	{
		result = new Packets.AccrueInfo();
		// The three underscore-prefixed members are read in the order day key, accrued seconds,
		// maximum received reward.
		ReadStream(reader, out result._DayKey);
		ReadStream(reader, out result._AccrueSec);
		ReadStream(reader, out result._MaxReceivedReward);
	}
	/// <summary>
	/// Each ResultType reader from here on reads an int and casts it into the enum nested in its
	/// own packet type. Overload resolution keeps them apart, because each nested enum is a
	/// distinct type.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.BattleEndConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.BattleEndConfirmPacket.ResultType)temp;
	}
	/// <summary>
	/// Each ItemTableID element is read by the overload for that type, after the element count.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out ItemTableID[] result)
	{
		var size = reader.ReadArraySize();
		result = new ItemTableID[size];
		for (int i = 0; i < size; ++i)
			ReadStream(reader, out result[i]);
	}
	/// <summary>
	/// GachaType is byte-wide. GachaResult below depends on this, since its first field goes
	/// through this overload.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out GachaType result)
	{
		byte temp;

		reader.Read(out temp);
		result = (GachaType)temp;
	}
	/// <summary>
	/// Type, value and stack count are read in that order.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out GachaResult result)
	{
		ReadStream(reader, out result.GachaType);
		ReadStream(reader, out result.Value);
		ReadStream(reader, out result.StackCount);
	}
	/// <summary>
	/// A caught monster is a class ID followed by a count.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.BattleEndRequestPacket.CatchMonster result)
	{
		ReadStream(reader, out result.ClassID);
		ReadStream(reader, out result.Count);
	}
	private static void ReadStream(Packets.Reader reader, out Packets.BattleEndRequestPacket.CatchMonster[] result)
	{
		var size = reader.ReadArraySize();
		result = new Packets.BattleEndRequestPacket.CatchMonster[size];
		for (int i = 0; i < size; ++i)
			ReadStream(reader, out result[i]);
	}
	/// <summary>
	/// Ten fields are read in a fixed order. The two potion counts come first, then kill, death,
	/// auto-play, guard-counter and roll figures, and the Hp, Attack and Defence values come last.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out BattleResult result)
	{
		ReadStream(reader, out result.UsingPotionCount);
		ReadStream(reader, out result.UsingPotionCount2);
		ReadStream(reader, out result.FallKillCount);
		ReadStream(reader, out result.PlayerDeadCount);
		ReadStream(reader, out result.AutoPlay);
		ReadStream(reader, out result.GuardCounterCount);
		ReadStream(reader, out result.RollCount);
		ReadStream(reader, out result.Hp);
		ReadStream(reader, out result.Attack);
		ReadStream(reader, out result.Defence);
	}
	private static void ReadStream(Packets.Reader reader, out Packets.BattleReviveConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.BattleReviveConfirmPacket.ResultType)temp;
	}
	private static void ReadStream(Packets.Reader reader, out Packets.BattleStartConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.BattleStartConfirmPacket.ResultType)temp;
	}
	/// <summary>
	/// The count is read first and then each GachaResult, which takes three reads: a byte-wide
	/// type, the value and the stack count.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out GachaResult[] result)
	{
		var size = reader.ReadArraySize();
		result = new GachaResult[size];
		for (int i = 0; i < size; ++i)
			ReadStream(reader, out result[i]);
	}
	private static void ReadStream(Packets.Reader reader, out Packets.NameChangeConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.NameChangeConfirmPacket.ResultType)temp;
	}
	private static void ReadStream(Packets.Reader reader, out Packets.ConnectKeepRewardConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.ConnectKeepRewardConfirmPacket.ResultType)temp;
	}
	private static void ReadStream(Packets.Reader reader, out Packets.CoopBattleStartConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.CoopBattleStartConfirmPacket.ResultType)temp;
	}
	/// <summary>
	/// Eight ranker fields are read. Identity and level come first, then the two names, then
	/// ranking, score and win count.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.EliteRaidRankerInfo result)
	{
		ReadStream(reader, out result.UserID);
		ReadStream(reader, out result.ClassID);
		ReadStream(reader, out result.Level);
		ReadStream(reader, out result.UserName);
		ReadStream(reader, out result.CreatureName);
		ReadStream(reader, out result.Ranking);
		ReadStream(reader, out result.RankScore);
		ReadStream(reader, out result.WinCount);
	}
	private static void ReadStream(Packets.Reader reader, out Packets.EliteRaidRankerInfo[] result)
	{
		var size = reader.ReadArraySize();
		result = new Packets.EliteRaidRankerInfo[size];
		for (int i = 0; i < size; ++i)
			ReadStream(reader, out result[i]);
	}
	private static void ReadStream(Packets.Reader reader, out Packets.CoopEliteBattleInfoConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.CoopEliteBattleInfoConfirmPacket.ResultType)temp;
	}
	/// <summary>
	/// MapID elements are read one by one after their count, each through the MapID overload.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.MapID[] result)
	{
		var size = reader.ReadArraySize();
		result = new Packets.MapID[size];
		for (int i = 0; i < size; ++i)
			ReadStream(reader, out result[i]);
	}
	private static void ReadStream(Packets.Reader reader, out Packets.CoopEliteBattleMapIDConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.CoopEliteBattleMapIDConfirmPacket.ResultType)temp;
	}
	private static void ReadStream(Packets.Reader reader, out Packets.CoopEliteBattleStartConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.CoopEliteBattleStartConfirmPacket.ResultType)temp;
	}
	/// <summary>
	/// MultiBattleResult is read as an int. An undefined number is kept as is, because the cast
	/// does not reject it.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out MultiBattleResult result)
	{
		int temp;

		reader.Read(out temp);
		result = (MultiBattleResult)temp;
	}
	/// <summary>
	/// The player's NetID comes first, then the gacha reward data, read by the overload for that
	/// field's declared type.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.MultiBattleCoopEndPacket.CoopRewardItemPlayerInfo result)
	{
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.GachaResult);
	}
	private static void ReadStream(Packets.Reader reader, out Packets.MultiBattleCoopEndPacket.CoopRewardItemPlayerInfo[] result)
	{
		var size = reader.ReadArraySize();
		result = new Packets.MultiBattleCoopEndPacket.CoopRewardItemPlayerInfo[size];
		for (int i = 0; i < size; ++i)
			ReadStream(reader, out result[i]);
	}
	/// <summary>
	/// Each long is read by the scalar long overload, so an array of length n consumes the count
	/// plus n long reads.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out long[] result)
	{
		var size = reader.ReadArraySize();
		result = new long[size];
		for (int i = 0; i < size; ++i)
			ReadStream(reader, out result[i]);
	}
	private static void ReadStream(Packets.Reader reader, out Packets.CouponRegisterConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.CouponRegisterConfirmPacket.ResultType)temp;
	}
	private static void ReadStream(Packets.Reader reader, out Packets.CreateCreatureConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.CreateCreatureConfirmPacket.ResultType)temp;
	}
	/// <summary>
	/// DefeatType and GroggyType below are both int-backed enums with no range check.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out DefeatType result)
	{
		int temp;

		reader.Read(out temp);
		result = (DefeatType)temp;
	}
	private static void ReadStream(Packets.Reader reader, out GroggyType result)
	{
		int temp;

		reader.Read(out temp);
		result = (GroggyType)temp;
	}
	private static void ReadStream(Packets.Reader reader, out Packets.DisassembleConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.DisassembleConfirmPacket.ResultType)temp;
	}
	/// <summary>
	/// ItemID arrays follow the same count-then-elements layout as ItemTableID arrays, but each
	/// element goes through the ItemID overload.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out ItemID[] result)
	{
		var size = reader.ReadArraySize();
		result = new ItemID[size];
		for (int i = 0; i < size; ++i)
			ReadStream(reader, out result[i]);
	}
	/// <summary>
	/// The opcode type is read from an int and cast, so its numeric value reaches callers
	/// unchanged.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.DispatchEndRequestPacket.OPCodeType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.DispatchEndRequestPacket.OPCodeType)temp;
	}
	/// <summary>
	/// A condition is its ID, its value and its state, read in that order.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.ExplorationConditionData result)
	{
		ReadStream(reader, out result.ConditionID);
		ReadStream(reader, out result.ExplorationConditionValue);
		ReadStream(reader, out result.ExplorationConditionState);
	}
	private static void ReadStream(Packets.Reader reader, out Packets.ExplorationConditionData[] result)
	{
		var size = reader.ReadArraySize();
		result = new Packets.ExplorationConditionData[size];
		for (int i = 0; i < size; ++i)
			ReadStream(reader, out result[i]);
	}
	/// <summary>
	/// A contribution pairs a NetID with a damage figure.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.ExplorationContributionData result)
	{
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.Damage);
	}
	private static void ReadStream(Packets.Reader reader, out Packets.ExplorationContributionData[] result)
	{
		var size = reader.ReadArraySize();
		result = new Packets.ExplorationContributionData[size];
		for (int i = 0; i < size; ++i)
			ReadStream(reader, out result[i]);
	}
	private static void ReadStream(Packets.Reader reader, out Packets.ExplorationMonsterSpawnConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.ExplorationMonsterSpawnConfirmPacket.ResultType)temp;
	}
	/// <summary>
	/// The spawn record is read as NetID, position, rotation and then max HP. Position and rotation
	/// use the overloads for their field types.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.MosterSpawnInfo result)
	{
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.Position);
		ReadStream(reader, out result.Rotation);
		ReadStream(reader, out result.MaxHP);
	}
	private static void ReadStream(Packets.Reader reader, out Packets.MosterSpawnInfo[] result)
	{
		var size = reader.ReadArraySize();
		result = new Packets.MosterSpawnInfo[size];
		for (int i = 0; i < size; ++i)
			ReadStream(reader, out result[i]);
	}
	private static void ReadStream(Packets.Reader reader, out Packets.ExplorationPickUpItemConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.ExplorationPickUpItemConfirmPacket.ResultType)temp;
	}
	private static void ReadStream(Packets.Reader reader, out Packets.ExplorationStartConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.ExplorationStartConfirmPacket.ResultType)temp;
	}
	/// <summary>
	/// Vector3 elements are read one at a time after the count. Each element uses the Vector3
	/// overload rather than separate reads for x, y and z here.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out UnityEngine.Vector3[] result)
	{
		var size = reader.ReadArraySize();
		result = new UnityEngine.Vector3[size];
		for (int i = 0; i < size; ++i)
			ReadStream(reader, out result[i]);
	}
	/// <summary>
	/// Like AccrueInfo, the instance is created before its fields are read, so the three reads that
	/// follow fill an existing object.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.ExplorationRanking result)
	{
		result = new Packets.ExplorationRanking();
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.Score);
		ReadStream(reader, out result.Contribution);
	}
	/// <summary>
	/// A count of 3 yields three ExplorationRanking instances, each built by the constructor call
	/// above and then filled.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.ExplorationRanking[] result)
	{
		var size = reader.ReadArraySize();
		result = new Packets.ExplorationRanking[size];
		for (int i = 0; i < size; ++i)
			ReadStream(reader, out result[i]);
	}
	/// <summary>
	/// The killed-monster record is the monster ID followed by the count.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.ExplorationMonsterKilledData result)
	{
		ReadStream(reader, out result.MonsterID);
		ReadStream(reader, out result.MonsterCount);
	}
	private static void ReadStream(Packets.Reader reader, out Packets.ExplorationMonsterKilledData[] result)
	{
		var size = reader.ReadArraySize();
		result = new Packets.ExplorationMonsterKilledData[size];
		for (int i = 0; i < size; ++i)
			ReadStream(reader, out result[i]);
	}
	private static void ReadStream(Packets.Reader reader, out Packets.ZoneEnterConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.ZoneEnterConfirmPacket.ResultType)temp;
	}
	/// <summary>
	/// NetID arrays use the NetID overload for each element after the count.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.NetID[] result)
	{
		var size = reader.ReadArraySize();
		result = new Packets.NetID[size];
		for (int i = 0; i < size; ++i)
			ReadStream(reader, out result[i]);
	}
	/// <summary>
	/// Eight monster fields are read: zone, NetID, position, rotation, HP, transform index, groggy
	/// flag and spawn count. The layout starts with the zone, unlike MosterSpawnInfo, which starts
	/// with the NetID.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.MonsterInfo result)
	{
		ReadStream(reader, out result.ZoneID);
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.Position);
		ReadStream(reader, out result.Rotation);
		ReadStream(reader, out result.HP);
		ReadStream(reader, out result.TransformIndex);
		ReadStream(reader, out result.IsGroggy);
		ReadStream(reader, out result.SpawnCount);
	}
	private static void ReadStream(Packets.Reader reader, out Packets.MonsterInfo[] result)
	{
		var size = reader.ReadArraySize();
		result = new Packets.MonsterInfo[size];
		for (int i = 0; i < size; ++i)
			ReadStream(reader, out result[i]);
	}
	private static void ReadStream(Packets.Reader reader, out Packets.ExtinctStageCheckConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.ExtinctStageCheckConfirmPacket.ResultType)temp;
	}
	private static void ReadStream(Packets.Reader reader, out Packets.ExtinctStageConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.ExtinctStageConfirmPacket.ResultType)temp;
	}
	private static void ReadStream(Packets.Reader reader, out Packets.ExtinctTicketAddConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.ExtinctTicketAddConfirmPacket.ResultType)temp;
	}
	/// <summary>
	/// The disconnect reason is one of the byte-wide enums, so it does not use the int reader the
	/// ResultType enums use.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.ForceDisconnectPacket.Reason result)
	{
		byte temp;

		reader.Read(out temp);
		result = (Packets.ForceDisconnectPacket.Reason)temp;
	}
	/// <summary>
	/// Seven fields are read. The order differs from EliteRaidRankerInfo: ranking and score come
	/// right after the ID, and class and level come last. Each record type needs its own layout.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.FreeForAllRankerInfo result)
	{
		ReadStream(reader, out result.UserId);
		ReadStream(reader, out result.Ranking);
		ReadStream(reader, out result.RankScore);
		ReadStream(reader, out result.Name);
		ReadStream(reader, out result.CreatureName);
		ReadStream(reader, out result.ClassID);
		ReadStream(reader, out result.Level);
	}
	private static void ReadStream(Packets.Reader reader, out Packets.FreeForAllRankerInfo[] result)
	{
		var size = reader.ReadArraySize();
		result = new Packets.FreeForAllRankerInfo[size];
		for (int i = 0; i < size; ++i)
			ReadStream(reader, out result[i]);
	}
	private static void ReadStream(Packets.Reader reader, out Packets.FreeForAllStartConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.FreeForAllStartConfirmPacket.ResultType)temp;
	}
	/// <summary>
	/// A score entry is NetID, kill count and rank score, in that order.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.FreeForAllScore result)
	{
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.KillCount);
		ReadStream(reader, out result.RankScore);
	}
	/// <summary>
	/// Scores arrive as a counted list and are read into a new array of that length.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.FreeForAllScore[] result)
	{
		var size = reader.ReadArraySize();
		result = new Packets.FreeForAllScore[size];
		for (int i = 0; i < size; ++i)
			ReadStream(reader, out result[i]);
	}
	private static void ReadStream(Packets.Reader reader, out Packets.BattleFriendInviteConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.BattleFriendInviteConfirmPacket.ResultType)temp;
	}
	private static void ReadStream(Packets.Reader reader, out Packets.FriendCancelInviteConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.FriendCancelInviteConfirmPacket.ResultType)temp;
	}
	private static void ReadStream(Packets.Reader reader, out Packets.FriendDeleteConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.FriendDeleteConfirmPacket.ResultType)temp;
	}
	private static void ReadStream(Packets.Reader reader, out Packets.FriendInviteConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.FriendInviteConfirmPacket.ResultType)temp;
	}
	private static void ReadStream(Packets.Reader reader, out Packets.FriendOnlineInfoConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.FriendOnlineInfoConfirmPacket.ResultType)temp;
	}
	private static void ReadStream(Packets.Reader reader, out Packets.FriendSendTicketConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.FriendSendTicketConfirmPacket.ResultType)temp;
	}
	private static void ReadStream(Packets.Reader reader, out Packets.MoveFriendVillageConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.MoveFriendVillageConfirmPacket.ResultType)temp;
	}
	private static void ReadStream(Packets.Reader reader, out Packets.RandomFriendConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.RandomFriendConfirmPacket.ResultType)temp;
	}
	/// <summary>
	/// This is a separate six-field layout, not a prefix of FriendInfo. ConnectTime is followed
	/// directly by the names, with no RemainSec or RemainTime between them.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.RandomFriendInfo result)
	{
		ReadStream(reader, out result.UserID);
		ReadStream(reader, out result.ClassID);
		ReadStream(reader, out result.Level);
		ReadStream(reader, out result.ConnectTime);
		ReadStream(reader, out result.UserName);
		ReadStream(reader, out result.CreatureName);
	}
	/// <summary>
	/// The count, then six field reads per random friend.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.RandomFriendInfo[] result)
	{
		var size = reader.ReadArraySize();
		result = new Packets.RandomFriendInfo[size];
		for (int i = 0; i < size; ++i)
			ReadStream(reader, out result[i]);
	}
	private static void ReadStream(Packets.Reader reader, out Packets.RequestFriendAcceptConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.RequestFriendAcceptConfirmPacket.ResultType)temp;
	}
	private static void ReadStream(Packets.Reader reader, out Packets.RequestFriendCancelConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.RequestFriendCancelConfirmPacket.ResultType)temp;
	}
	/// <summary>
	/// Nine fields are read. LeagueClass comes first, then ranking and total-user pairs for PVP,
	/// infinity tower, defence mode and free-for-all, in that order.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.CreatureRankingInfo result)
	{
		ReadStream(reader, out result.LeagueClass);
		ReadStream(reader, out result.PVPRanking);
		ReadStream(reader, out result.PVPTotalUser);
		ReadStream(reader, out result.InfinityTowerRanking);
		ReadStream(reader, out result.InfinityTowerTotalUser);
		ReadStream(reader, out result.DefenceModeRanking);
		ReadStream(reader, out result.DefenceModeTotalUser);
		ReadStream(reader, out result.FreeForAllRanking);
		ReadStream(reader, out result.FreeForAllTotalUser);
	}
	private static void ReadStream(Packets.Reader reader, out Packets.GuardianRebornConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.GuardianRebornConfirmPacket.ResultType)temp;
	}
	/// <summary>
	/// The guild-namespaced result types are read the same way as the others: an int cast to the
	/// nested enum.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.Guild.AgitShopActiveConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.Guild.AgitShopActiveConfirmPacket.ResultType)temp;
	}
	private static void ReadStream(Packets.Reader reader, out Packets.Guild.GuildAcceptCancelConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.Guild.GuildAcceptCancelConfirmPacket.ResultType)temp;
	}
	private static void ReadStream(Packets.Reader reader, out Packets.Guild.GuildAcceptConfirmPacket.ResultType result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.Guild.GuildAcceptConfirmPacket.ResultType)temp;
	}
	/// <summary>
	/// GuildMemberGrade is int-backed. GuildMemberInfo below reads its third field through this
	/// overload.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.Guild.GuildMemberGrade result)
	{
		int temp;

		reader.Read(out temp);
		result = (Packets.Guild.GuildMemberGrade)temp;
	}
	/// <summary>
	/// This is the longest record here, with twenty-three fields. The week keys sit next to the
	/// values they qualify: ContributionWeekKey follows the contribution totals, IsRewardWeekKey
	/// follows IsReward, and GuildBattleScoreWeekKey comes after RegTime. The two warfare donation
	/// amounts, gem then gold, come last. Because result is not constructed first, every field of
	/// the struct has to be read here for the method to compile.
	/// </summary>
	private static void ReadStream(Packets.Reader reader, out Packets.Guild.GuildMemberInfo result)
	{
		ReadStream(reader, out result.UserID);
		ReadStream(reader, out result.ClassID);
		ReadStream(reader, out result.GuildMemberGrade);
		ReadStream(reader, out result.UserName);
		ReadStream(reader, out result.CreatureName);
		ReadStream(reader, out result.Level);
		ReadStream(reader, out result.LastWeekContribution);
		ReadStream(reader, out result.WeekContributiveness);
		ReadStream(reader, out result.TotalContributiveness);
		ReadStream(reader, out result.ContributionWeekKey);
		ReadStream(reader, out result.GuildPoint);
		ReadStream(reader, out result.ConnectTime);
		ReadStream(reader, out result.IsOnline);
		ReadStream(reader, out result.IsAttendReward);
		ReadStream(reader, out result.IsContributionReward);
		ReadStream(reader, out result.AttendDay);
		ReadStream(reader, out result.GuildBattleScore);
		ReadStream(reader, out result.IsReward);
		ReadStream(reader, out result.IsRewardWeekKey);
		ReadStream(reader, out result.RegTime);
		ReadStream(reader, out result.GuildBattleScoreWeekKey);
		ReadStream(reader, out result.WarfareSkillDonationGem);
		ReadStream(reader, out result.WarfareSkillDonationGold);
	}
}
