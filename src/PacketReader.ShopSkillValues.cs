/*
 * Decodes values from a Reader into enums, small structs, arrays of those structs and whole packet
 * objects. All of it is done by overloads of one private ReadStream method, and the compiler picks
 * the overload from the out parameter's type. Enum overloads read a raw int or byte and cast it.
 * Struct and packet overloads call ReadStream once per field in a fixed order, so the order of
 * those calls is the layout the sender must match. Array overloads read a length with
 * ReadArraySize and then decode that many elements. Composite readers such as ReconnectInfo and
 * ClientUpdaterNotifyPacket recurse through these overloads on one shared Reader, whose position
 * moves forward with every read.
 */
using System;
using ServerLibrary.Packets;
using ServerLibrary.Packets.SharedStorage;
using UnityEngine;
using Assets.Script.Common;


namespace ServerLibrary.Packets;

internal static partial class PacketReader
{
	/// <summary>
	/// Result enums are decoded from a full int and then cast. A C# enum cast does no range check,
	/// so a value the enum does not define passes through unchanged. For example, if the enum only
	/// defines 0 to 3, a 7 arrives as (ResultType)7 and a caller's switch falls to its default
	/// branch.
	/// </summary>
	private static void ReadStream(Reader reader, out AddLoginAccountConfirmPacket.ResultType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (AddLoginAccountConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// Each ResultType is a separate nested enum, so each one needs its own overload for the out
	/// argument to resolve, even though the bodies are identical.
	/// </summary>
	private static void ReadStream(Reader reader, out ProofTowerEndConfirmPacket.ResultType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (ProofTowerEndConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(Reader reader, out ProofTowerInfoConfirmPacket.ResultType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (ProofTowerInfoConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// The start, end and info confirms for this feature all use the same int-then-cast pattern, so
	/// they take the same width from the stream.
	/// </summary>
	private static void ReadStream(Reader reader, out ProofTowerStartConfirmPacket.ResultType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (ProofTowerStartConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// PvpSide is read through the int overload, like the result enums, not through the byte
	/// overload used by the shop states below.
	/// </summary>
	private static void ReadStream(Reader reader, out PvpSide result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (PvpSide)readValue;
	}

	/// <summary>
	/// The shop states use Reader's byte overload rather than the int one. If this width differs
	/// from what the sender writes, every later field of ShopProductStateInfo is misaligned.
	/// </summary>
	private static void ReadStream(Reader reader, out ShopProductOpenState result)
	{
		byte readValue;
		reader.Read(out readValue);
		result = (ShopProductOpenState)readValue;
	}

	private static void ReadStream(Reader reader, out ShopProductPurchaseState result)
	{
		byte readValue;
		reader.Read(out readValue);
		result = (ShopProductPurchaseState)readValue;
	}

	/// <summary>
	/// ShopProductStateInfo is filled without new. That compiles only because it is a value type
	/// and every field is definitely assigned through an out argument. Adding a field to the struct
	/// therefore means adding a read here, at the position the sender writes it. The layout is
	/// ShopID, the two byte-width states, PurchaseCount, then the two remaining-second values.
	/// </summary>
	private static void ReadStream(Reader reader, out ShopProductStateInfo result)
	{
		PacketReader.ReadStream(reader, out result.ShopID);
		PacketReader.ReadStream(reader, out result.OpenState);
		PacketReader.ReadStream(reader, out result.PurchaseState);
		PacketReader.ReadStream(reader, out result.PurchaseCount);
		PacketReader.ReadStream(reader, out result.NextAvailableRemainSec);
		PacketReader.ReadStream(reader, out result.OpenRemainSec);
	}

	private static void ReadStream(Reader reader, out ShopProductStateInfo[] result)
	{
		// The length comes from ReadArraySize as a ushort, so an array holds at most 65535
		// elements. A length of 0 gives an empty array rather than null, so callers can loop over
		// the result without a null check.
		ushort arrayLength = reader.ReadArraySize();
		result = new ShopProductStateInfo[arrayLength];
		for (int i = 0; i < arrayLength; i++)
		{
			// result[i] is passed as an out argument, so each element is decoded directly into its
			// array slot with no temporary copy.
			PacketReader.ReadStream(reader, out result[i]);
		}
	}

	/// <summary>
	/// SkillGrownLockID is decoded as its single m_value field with no prefix of its own. On the
	/// stream it takes exactly the width of m_value's reader.
	/// </summary>
	private static void ReadStream(Reader reader, out SkillGrownLockID result)
	{
		PacketReader.ReadStream(reader, out result.m_value);
	}

	/// <summary>
	/// The array reader uses the same length-then-elements scheme as the other arrays, with each
	/// element going through the single-value overload above.
	/// </summary>
	private static void ReadStream(Reader reader, out SkillGrownLockID[] result)
	{
		ushort arrayLength = reader.ReadArraySize();
		result = new SkillGrownLockID[arrayLength];
		for (int i = 0; i < arrayLength; i++)
		{
			PacketReader.ReadStream(reader, out result[i]);
		}
	}

	private static void ReadStream(Reader reader, out TicketInfo[] result)
	{
		ushort arrayLength = reader.ReadArraySize();
		result = new TicketInfo[arrayLength];
		for (int i = 0; i < arrayLength; i++)
		{
			PacketReader.ReadStream(reader, out result[i]);
		}
	}

	private static void ReadStream(Reader reader, out InfinityTowerAdvancedStartAvailableInfo[] result)
	{
		ushort arrayLength = reader.ReadArraySize();
		result = new InfinityTowerAdvancedStartAvailableInfo[arrayLength];
		for (int i = 0; i < arrayLength; i++)
		{
			PacketReader.ReadStream(reader, out result[i]);
		}
	}

	/// <summary>
	/// ReconnectInfo is the longest fixed sequence here. Scalars such as Gold, Gem, GuildID and
	/// RegionID are interleaved with arrays such as InventoryItems and TicketInfos. Each array
	/// carries its own count, so where a later field starts depends on earlier counts. The struct
	/// is filled without new, so every field must be assigned here. Reordering, inserting or
	/// dropping any read misaligns every field after it.
	/// </summary>
	private static void ReadStream(Reader reader, out ReconnectInfo result)
	{
		PacketReader.ReadStream(reader, out result.IsVillage);
		PacketReader.ReadStream(reader, out result.RewardAvailableMissions);
		PacketReader.ReadStream(reader, out result.ToFriendInfos);
		PacketReader.ReadStream(reader, out result.RequestFriendInfos);
		PacketReader.ReadStream(reader, out result.InvitedFriendInfos);
		PacketReader.ReadStream(reader, out result.ShopProductOpenInfos);
		PacketReader.ReadStream(reader, out result.EventInfos);
		PacketReader.ReadStream(reader, out result.Gold);
		PacketReader.ReadStream(reader, out result.Gem);
		PacketReader.ReadStream(reader, out result.HonorPoint);
		PacketReader.ReadStream(reader, out result.TimeOptionInfos);
		PacketReader.ReadStream(reader, out result.MailBoxInfos);
		PacketReader.ReadStream(reader, out result.FreeShopInfos);
		PacketReader.ReadStream(reader, out result.GuildID);
		PacketReader.ReadStream(reader, out result.GuildLeaveRemainSec);
		PacketReader.ReadStream(reader, out result.InventoryItems);
		PacketReader.ReadStream(reader, out result.StackInventoryItems);
		// SkillGrownLockIDs and, three reads later, TicketInfos resolve to the array readers in
		// this class. Each consumes a ushort count and then that many elements.
		PacketReader.ReadStream(reader, out result.SkillGrownLockIDs);
		PacketReader.ReadStream(reader, out result.SP);
		PacketReader.ReadStream(reader, out result.PurchaseSP);
		PacketReader.ReadStream(reader, out result.TicketInfos);
		PacketReader.ReadStream(reader, out result.MapClearInfos);
		PacketReader.ReadStream(reader, out result.RegionID);
		PacketReader.ReadStream(reader, out result.ExpansionCount);
		PacketReader.ReadStream(reader, out result.PetExpansionCount);
		PacketReader.ReadStream(reader, out result.EquipStackItem);
		PacketReader.ReadStream(reader, out result.EquipStackItem2);
		PacketReader.ReadStream(reader, out result.RestSeconds);
		PacketReader.ReadStream(reader, out result.KeepSeconds);
		PacketReader.ReadStream(reader, out result.EarnedTitles);
		PacketReader.ReadStream(reader, out result.RoyalRankExp);
		PacketReader.ReadStream(reader, out result.RoyalRankSkillIndex);
		// InfinityTowerAdvancedStartAvailableInfos also goes through its array reader. How each
		// element is laid out is set by the element overload, not here.
		PacketReader.ReadStream(reader, out result.InfinityTowerAdvancedStartAvailableInfos);
		PacketReader.ReadStream(reader, out result.TutorialSequence);
		PacketReader.ReadStream(reader, out result.UserTicketInfos);
		PacketReader.ReadStream(reader, out result.ActivatedEquipmentSlotGroup);
		PacketReader.ReadStream(reader, out result._DispatchMapInfos);
		PacketReader.ReadStream(reader, out result.AccrueInfo);
		PacketReader.ReadStream(reader, out result.ElementalType);
		PacketReader.ReadStream(reader, out result.ElementalInfos);
	}

	/// <summary>
	/// RestRewardType is an int-width enum, unlike the byte-width GuardinRewardType and
	/// SharedStorageType further down.
	/// </summary>
	private static void ReadStream(Reader reader, out RestRewardType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (RestRewardType)readValue;
	}

	private static void ReadStream(Reader reader, out RestRewardConfirmPacket.ResultType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (RestRewardConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(Reader reader, out RestRewardForMaxLevelConfirmPacket.ResultType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (RestRewardForMaxLevelConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(Reader reader, out RoyalRankSkillChangeConfirmPacket.ResultType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (RoyalRankSkillChangeConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(Reader reader, out RoyalRankUpConfirmPacket.ResultType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (RoyalRankUpConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(Reader reader, out SealedBookSocketChangeConfirmPacket.ResultType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (SealedBookSocketChangeConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(Reader reader, out SealedBookStoneAppendConfirmPacket.ResultType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (SealedBookStoneAppendConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(Reader reader, out SealedBookStoneRemoveConfirmPacket.ResultType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (SealedBookStoneRemoveConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(Reader reader, out SecessionConfirmPacket.ResultType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (SecessionConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// GuardinRewardType is read through the byte overload. Changing it to int would consume extra
	/// bytes and shift whatever the caller reads next.
	/// </summary>
	private static void ReadStream(Reader reader, out GuardinRewardType result)
	{
		byte readValue;
		reader.Read(out readValue);
		result = (GuardinRewardType)readValue;
	}

	private static void ReadStream(Reader reader, out SharedStorageItemConfirmPacket.ResultType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (SharedStorageItemConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// SharedStorageType is byte-width, while both shared-storage ResultType enums around it are
	/// int-width. The width follows each overload, not the feature.
	/// </summary>
	private static void ReadStream(Reader reader, out SharedStorageType result)
	{
		byte readValue;
		reader.Read(out readValue);
		result = (SharedStorageType)readValue;
	}

	private static void ReadStream(Reader reader, out SharedStorageStackItemConfirmPacket.ResultType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (SharedStorageStackItemConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// SequentialShopProductTableID is read first and ShopTableID second. Both are plain fields, so
	/// the pair has no prefix on the stream.
	/// </summary>
	private static void ReadStream(Reader reader, out SequentialShopProduct result)
	{
		PacketReader.ReadStream(reader, out result.SequentialShopProductTableID);
		PacketReader.ReadStream(reader, out result.ShopTableID);
	}

	/// <summary>
	/// This array reader follows the same length-prefixed pattern; an empty array means the sender
	/// wrote a count of 0.
	/// </summary>
	private static void ReadStream(Reader reader, out SequentialShopProduct[] result)
	{
		ushort arrayLength = reader.ReadArraySize();
		result = new SequentialShopProduct[arrayLength];
		for (int i = 0; i < arrayLength; i++)
		{
			PacketReader.ReadStream(reader, out result[i]);
		}
	}

	/// <summary>
	/// RemainSec and EndTime are read as separate fields, and neither is computed from the other
	/// here. If they disagree, that comes from the sender.
	/// </summary>
	private static void ReadStream(Reader reader, out ShopEventInfo result)
	{
		PacketReader.ReadStream(reader, out result.ShopTableID);
		PacketReader.ReadStream(reader, out result.Value);
		PacketReader.ReadStream(reader, out result.RemainSec);
		PacketReader.ReadStream(reader, out result.EndTime);
	}

	private static void ReadStream(Reader reader, out ShopEventInfo[] result)
	{
		ushort arrayLength = reader.ReadArraySize();
		result = new ShopEventInfo[arrayLength];
		for (int i = 0; i < arrayLength; i++)
		{
			PacketReader.ReadStream(reader, out result[i]);
		}
	}

	private static void ReadStream(Reader reader, out ShopPurchaseConfirmPacket.ResultType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (ShopPurchaseConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(Reader reader, out SkillInitConfirmPacket.ResultType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (SkillInitConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// SkillInitType is read as a byte, while the neighbouring SkillInitConfirmPacket.ResultType is
	/// read as an int, so the two take different widths from the stream.
	/// </summary>
	private static void ReadStream(Reader reader, out SkillInitType result)
	{
		byte readValue;
		reader.Read(out readValue);
		result = (SkillInitType)readValue;
	}

	private static void ReadStream(Reader reader, out SkillLockRemoveConfirmPacket.ResultType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (SkillLockRemoveConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(Reader reader, out SkillMasteryInitConfirmPacket.ResultType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (SkillMasteryInitConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(Reader reader, out SkillMasteryOpenConfirmPacket.ResultType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (SkillMasteryOpenConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(Reader reader, out SkillMasteryRegistConfirmPacket.ResultType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (SkillMasteryRegistConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(Reader reader, out SkillMasteryTypeChangeConfirmPacket.ResultType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (SkillMasteryTypeChangeConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(Reader reader, out SkillPointPurchaseConfirmPacket.ResultType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (SkillPointPurchaseConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// SkillGrownResult and WeaponBoneType are int-width enums with no packet nesting, and the same
	/// unchecked-cast rule applies to them.
	/// </summary>
	private static void ReadStream(Reader reader, out SkillGrownResult result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (SkillGrownResult)readValue;
	}

	private static void ReadStream(Reader reader, out WeaponBoneType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (WeaponBoneType)readValue;
	}

	/// <summary>
	/// SelectCount is read before Answers as its own field. Nothing here checks SelectCount against
	/// the contents of Answers.
	/// </summary>
	private static void ReadStream(Reader reader, out SurveyAnswerInfo result)
	{
		PacketReader.ReadStream(reader, out result.SelectCount);
		PacketReader.ReadStream(reader, out result.Answers);
	}

	private static void ReadStream(Reader reader, out SurveyAnswerInfo[] result)
	{
		ushort arrayLength = reader.ReadArraySize();
		result = new SurveyAnswerInfo[arrayLength];
		for (int i = 0; i < arrayLength; i++)
		{
			PacketReader.ReadStream(reader, out result[i]);
		}
	}

	private static void ReadStream(Reader reader, out SurveyAnswerConfirmPacket.ResultType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (SurveyAnswerConfirmPacket.ResultType)readValue;
	}
	
	/// <summary>
	/// TreasureBoxInfos is created with new before its two fields are assigned, unlike the value
	/// types filled directly above. Any field that is not read keeps whatever the constructor set.
	/// </summary>
	private static void ReadStream(Reader reader, out TreasureBoxInfos result)
	{
		result = new TreasureBoxInfos();
		PacketReader.ReadStream(reader, out result._OpenSlotMaxCount);
		PacketReader.ReadStream(reader, out result._TreasureBoxItems);
	}

	/// <summary>
	/// OPCodeType is nested in a request packet but decoded the same way as the result enums, as an
	/// int followed by an unchecked cast.
	/// </summary>
	private static void ReadStream(Reader reader, out TreasureBoxOpenEndRequestPacket.OPCodeType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (TreasureBoxOpenEndRequestPacket.OPCodeType)readValue;
	}

	/// <summary>
	/// TurnType uses the byte overload.
	/// </summary>
	private static void ReadStream(Reader reader, out TurnType result)
	{
		byte readValue;
		reader.Read(out readValue);
		result = (TurnType)readValue;
	}

	/// <summary>
	/// Index, UserCount and MaxCount are taken as sent. Nothing here checks that UserCount stays
	/// within MaxCount.
	/// </summary>
	private static void ReadStream(Reader reader, out AgitRoomInfo result)
	{
		PacketReader.ReadStream(reader, out result.Index);
		PacketReader.ReadStream(reader, out result.UserCount);
		PacketReader.ReadStream(reader, out result.MaxCount);
	}

	private static void ReadStream(Reader reader, out AgitRoomInfo[] result)
	{
		ushort arrayLength = reader.ReadArraySize();
		result = new AgitRoomInfo[arrayLength];
		for (int i = 0; i < arrayLength; i++)
		{
			PacketReader.ReadStream(reader, out result[i]);
		}
	}

	private static void ReadStream(Reader reader, out AgitMoveConfirmPacket.ResultType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (AgitMoveConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// VillageUserState is byte-width, while VillageMoveConfirmPacket.ResultType right after it is
	/// int-width.
	/// </summary>
	private static void ReadStream(Reader reader, out VillageUserState result)
	{
		byte readValue;
		reader.Read(out readValue);
		result = (VillageUserState)readValue;
	}

	private static void ReadStream(Reader reader, out VillageMoveConfirmPacket.ResultType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (VillageMoveConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// ItemMessageType uses the byte overload; out-of-range bytes still cast without error.
	/// </summary>
	private static void ReadStream(Reader reader, out ItemMessageType result)
	{
		byte readValue;
		reader.Read(out readValue);
		result = (ItemMessageType)readValue;
	}

	private static void ReadStream(Reader reader, out WeekRewardConfirmPacket.ResultType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (WeekRewardConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(Reader reader, out WeekdayDungeonEndConfirmPacket.ResultType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (WeekdayDungeonEndConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(Reader reader, out WeekdayDungeonInfoConfirmPacket.ResultType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (WeekdayDungeonInfoConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// WeekdayType is byte-width, and WeekdayDungeonInfo below uses this overload for its first
	/// field.
	/// </summary>
	private static void ReadStream(Reader reader, out WeekdayType result)
	{
		byte readValue;
		reader.Read(out readValue);
		result = (WeekdayType)readValue;
	}

	/// <summary>
	/// Each WeekdayDungeonInfo is the byte-width WeekdayType followed by Count. In an array, every
	/// element takes that byte plus whatever width Count's reader consumes.
	/// </summary>
	private static void ReadStream(Reader reader, out WeekdayDungeonInfo result)
	{
		PacketReader.ReadStream(reader, out result.WeekdayType);
		PacketReader.ReadStream(reader, out result.Count);
	}

	private static void ReadStream(Reader reader, out WeekdayDungeonInfo[] result)
	{
		ushort arrayLength = reader.ReadArraySize();
		result = new WeekdayDungeonInfo[arrayLength];
		for (int i = 0; i < arrayLength; i++)
		{
			PacketReader.ReadStream(reader, out result[i]);
		}
	}

	private static void ReadStream(Reader reader, out WeekdayDungeonStartConfirmPacket.ResultType result)
	{
		int readValue;
		reader.Read(out readValue);
		result = (WeekdayDungeonStartConfirmPacket.ResultType)readValue;
	}
	
	/// <summary>
	/// Reads nothing from the stream. This confirm packet has no payload, so the Reader position
	/// does not change and a freshly constructed instance is returned.
	/// </summary>
	private static void ReadStream(Reader reader, out AbusingAlarmConfirmPacket result)
	{
		result = new AbusingAlarmConfirmPacket();
	}

	/// <summary>
	/// Request packets in this class always read RequestKey last, after their payload fields. Here
	/// that means after AbusingType and ToolInfo.
	/// </summary>
	private static void ReadStream(Reader reader, out AbusingAlarmRequestPacket result)
	{
		result = new AbusingAlarmRequestPacket();
		PacketReader.ReadStream(reader, out result.AbusingType);
		PacketReader.ReadStream(reader, out result.ToolInfo);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// DivideID, TotalSize, TotalCount and CurrentIndex are read before Contents, so the header of
	/// a piece is known before its body. This reader decodes only one piece; it does not join
	/// pieces together.
	/// </summary>
	private static void ReadStream(Reader reader, out DividedPacket result)
	{
		result = new DividedPacket();
		PacketReader.ReadStream(reader, out result.DivideID);
		PacketReader.ReadStream(reader, out result.TotalSize);
		PacketReader.ReadStream(reader, out result.TotalCount);
		PacketReader.ReadStream(reader, out result.CurrentIndex);
		PacketReader.ReadStream(reader, out result.Contents);
	}
	
	/// <summary>
	/// Uses the same leading layout as AccrueRewardReceiveConfirmPacket: _Result, _AccrueSec and
	/// _MaxReceivedReward. The receive confirm adds _ClientUpdater after these three.
	/// </summary>
	private static void ReadStream(Reader reader, out AccrueRewardUpdateConfirmPacket result)
	{
		result = new AccrueRewardUpdateConfirmPacket();
		PacketReader.ReadStream(reader, out result._Result);
		PacketReader.ReadStream(reader, out result._AccrueSec);
		PacketReader.ReadStream(reader, out result._MaxReceivedReward);
	}
	
	/// <summary>
	/// Fourteen collections are read in a fixed order with no conditions, and SkillPoints sits
	/// between _CombatInfos and _KingdomStoneInfos. Every field is read on every call, so the
	/// stream must contain an encoding for each one even when nothing changed.
	/// </summary>
	private static void ReadStream(Reader reader, out ClientUpdaterNotifyPacket result)
	{
		result = new ClientUpdaterNotifyPacket();
		PacketReader.ReadStream(reader, out result._Golds);
		PacketReader.ReadStream(reader, out result._Gems);
		PacketReader.ReadStream(reader, out result._Items);
		PacketReader.ReadStream(reader, out result._Maps);
		PacketReader.ReadStream(reader, out result._StackItems);
		PacketReader.ReadStream(reader, out result._TreasureBoxs);
		PacketReader.ReadStream(reader, out result._Mails);
		PacketReader.ReadStream(reader, out result._Exps);
		PacketReader.ReadStream(reader, out result._Levels);
		PacketReader.ReadStream(reader, out result._Moneys);
		PacketReader.ReadStream(reader, out result._CombatInfos);
		PacketReader.ReadStream(reader, out result.SkillPoints);
		PacketReader.ReadStream(reader, out result._KingdomStoneInfos);
		PacketReader.ReadStream(reader, out result._DispatchMapInfos);
	}
	
	private static void ReadStream(Reader reader, out AccrueRewardReceiveConfirmPacket result)
	{
		result = new AccrueRewardReceiveConfirmPacket();
		PacketReader.ReadStream(reader, out result._Result);
		PacketReader.ReadStream(reader, out result._AccrueSec);
		PacketReader.ReadStream(reader, out result._MaxReceivedReward);
		// _ClientUpdater comes last, after the three accrual fields, and is decoded by the
		// overload matching its declared type.
		PacketReader.ReadStream(reader, out result._ClientUpdater);
	}
	
	/// <summary>
	/// A request with only RequestKey. The same shape is used by the accrue-update, async-battle
	/// end and start, and auction enter and leave requests.
	/// </summary>
	private static void ReadStream(Reader reader, out AccrueRewardReceiveRequestPacket result)
	{
		result = new AccrueRewardReceiveRequestPacket();
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	
	private static void ReadStream(Reader reader, out AccrueRewardUpdateRequestPacket result)
	{
		result = new AccrueRewardUpdateRequestPacket();
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	
	/// <summary>
	/// NetID is read first, as in the other combat packets that follow, then State.
	/// </summary>
	private static void ReadStream(Reader reader, out ActiviconPacket result)
	{
		result = new ActiviconPacket();
		PacketReader.ReadStream(reader, out result.NetID);
		PacketReader.ReadStream(reader, out result.State);
	}
	
	/// <summary>
	/// Two entity ids come first, then BuffTypeID, BuffLevel, CurrentGeneration and SeedDamage. All
	/// six are read unconditionally.
	/// </summary>
	private static void ReadStream(Reader reader, out AddBuffPacket result)
	{
		result = new AddBuffPacket();
		PacketReader.ReadStream(reader, out result.NetID);
		PacketReader.ReadStream(reader, out result.OriginNetID);
		PacketReader.ReadStream(reader, out result.BuffTypeID);
		PacketReader.ReadStream(reader, out result.BuffLevel);
		PacketReader.ReadStream(reader, out result.CurrentGeneration);
		PacketReader.ReadStream(reader, out result.SeedDamage);
	}
	
	/// <summary>
	/// Position is followed by RotationY, the same order AttackStartPacket uses for its second and
	/// third fields.
	/// </summary>
	private static void ReadStream(Reader reader, out AdvancePacket result)
	{
		result = new AdvancePacket();
		PacketReader.ReadStream(reader, out result.NetID);
		PacketReader.ReadStream(reader, out result.Position);
		PacketReader.ReadStream(reader, out result.RotationY);
	}

	/// <summary>
	/// The whole payload is the single m_aggroArray field, decoded by the overload for its type.
	/// </summary>
	private static void ReadStream(Reader reader, out AggroDataSyncPacket result)
	{
		result = new AggroDataSyncPacket();
		PacketReader.ReadStream(reader, out result.m_aggroArray);
	}
	
	/// <summary>
	/// SmsAlarmInfo and PushAlarmInfo are read before RequestKey, in that order.
	/// </summary>
	private static void ReadStream(Reader reader, out AlarmSettingRequestPacket result)
	{
		result = new AlarmSettingRequestPacket();
		PacketReader.ReadStream(reader, out result.SmsAlarmInfo);
		PacketReader.ReadStream(reader, out result.PushAlarmInfo);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// The payload is only the Success field.
	/// </summary>
	private static void ReadStream(Reader reader, out AlarmSettingConfirmPacket result)
	{
		result = new AlarmSettingConfirmPacket();
		PacketReader.ReadStream(reader, out result.Success);
	}
	
	/// <summary>
	/// CreatureInfo is read even when Success is false. No read here branches on an earlier value.
	/// </summary>
	private static void ReadStream(Reader reader, out AsyncBattleConfirmPacket result)
	{
		result = new AsyncBattleConfirmPacket();
		PacketReader.ReadStream(reader, out result.Success);
		PacketReader.ReadStream(reader, out result.CreatureInfo);
	}
	
	/// <summary>
	/// RestSeconds follows Success unconditionally, like CreatureInfo in the battle confirm.
	/// </summary>
	private static void ReadStream(Reader reader, out AsyncBattleEndConfirmPacket result)
	{
		result = new AsyncBattleEndConfirmPacket();
		PacketReader.ReadStream(reader, out result.Success);
		PacketReader.ReadStream(reader, out result.RestSeconds);
	}
	
	private static void ReadStream(Reader reader, out AsyncBattleEndRequestPacket result)
	{
		result = new AsyncBattleEndRequestPacket();
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	
	/// <summary>
	/// UserID, ClassID and MapID come before RequestKey. Swapping ClassID and MapID would still
	/// decode without error if their types match, but the values would land in the wrong fields.
	/// </summary>
	private static void ReadStream(Reader reader, out AsyncBattleRequestPacket result)
	{
		result = new AsyncBattleRequestPacket();
		PacketReader.ReadStream(reader, out result.UserID);
		PacketReader.ReadStream(reader, out result.ClassID);
		PacketReader.ReadStream(reader, out result.MapID);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	
	private static void ReadStream(Reader reader, out AsyncBattleStartConfirmPacket result)
	{
		result = new AsyncBattleStartConfirmPacket();
		PacketReader.ReadStream(reader, out result.Success);
	}
	
	private static void ReadStream(Reader reader, out AsyncBattleStartRequestPacket result)
	{
		result = new AsyncBattleStartRequestPacket();
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	
	private static void ReadStream(Reader reader, out AttackMissPacket result)
	{
		result = new AttackMissPacket();
		PacketReader.ReadStream(reader, out result.NetID);
		PacketReader.ReadStream(reader, out result.AttackerNetID);
	}
	
	/// <summary>
	/// Twelve fields are read with no conditions. DashTimeForAttack and RandomSeed are on the
	/// stream even when DashForAttack or IsTeleport is false.
	/// </summary>
	private static void ReadStream(Reader reader, out AttackStartPacket result)
	{
		result = new AttackStartPacket();
		PacketReader.ReadStream(reader, out result.NetID);
		PacketReader.ReadStream(reader, out result.Position);
		PacketReader.ReadStream(reader, out result.RotationY);
		PacketReader.ReadStream(reader, out result.MoveRequested);
		PacketReader.ReadStream(reader, out result.AttackType);
		PacketReader.ReadStream(reader, out result.SkillIndex);
		PacketReader.ReadStream(reader, out result.HitIndex);
		PacketReader.ReadStream(reader, out result.TargetNetID);
		PacketReader.ReadStream(reader, out result.DashForAttack);
		PacketReader.ReadStream(reader, out result.DashTimeForAttack);
		PacketReader.ReadStream(reader, out result.IsTeleport);
		PacketReader.ReadStream(reader, out result.RandomSeed);
	}
	
	/// <summary>
	/// This packet uses InputRotationY where AdvancePacket and AttackStartPacket use RotationY, and
	/// it has no attack details after MoveRequested.
	/// </summary>
	private static void ReadStream(Reader reader, out AttackSyncPacket result)
	{
		result = new AttackSyncPacket();
		PacketReader.ReadStream(reader, out result.NetID);
		PacketReader.ReadStream(reader, out result.Position);
		PacketReader.ReadStream(reader, out result.InputRotationY);
		PacketReader.ReadStream(reader, out result.MoveRequested);
	}
	
	/// <summary>
	/// After the two entity ids come six outcome fields, ending with DeadNow. Each is read in this
	/// fixed order regardless of the others.
	/// </summary>
	private static void ReadStream(Reader reader, out AttackerDealDamagePacket result)
	{
		result = new AttackerDealDamagePacket();
		PacketReader.ReadStream(reader, out result.NetID);
		PacketReader.ReadStream(reader, out result.AttackerNetID);
		PacketReader.ReadStream(reader, out result.AttackerBlocked);
		PacketReader.ReadStream(reader, out result.TargetCounterAttacked);
		PacketReader.ReadStream(reader, out result.IsLongRange);
		PacketReader.ReadStream(reader, out result.AttackPriority);
		PacketReader.ReadStream(reader, out result.IsGroggyAttack);
		PacketReader.ReadStream(reader, out result.DeadNow);
	}

	private static void ReadStream(Reader reader, out EnterAuctionRequestPacket result)
	{
		result = new EnterAuctionRequestPacket();
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// AuthKey is read whatever Result holds, so the sender must always write it.
	/// </summary>
	private static void ReadStream(Reader reader, out EnterAuctionConfirmPacket result)
	{
		result = new EnterAuctionConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.AuthKey);
	}

	/// <summary>
	/// The payload is only Gem.
	/// </summary>
	private static void ReadStream(Reader reader, out GemInfoNotifyPacket result)
	{
		result = new GemInfoNotifyPacket();
		PacketReader.ReadStream(reader, out result.Gem);
	}

	/// <summary>
	/// The payload is only InventoryItems, the same field name ReconnectInfo carries.
	/// </summary>
	private static void ReadStream(Reader reader, out InventoryInfoNotifyPacket result)
	{
		result = new InventoryInfoNotifyPacket();
		PacketReader.ReadStream(reader, out result.InventoryItems);
	}

	private static void ReadStream(Reader reader, out LeaveAuctionRequestPacket result)
	{
		result = new LeaveAuctionRequestPacket();
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// UpdateInventory, UpdateStackInventory and UpdateGem follow Result unconditionally, even on a
	/// failing Result.
	/// </summary>
	private static void ReadStream(Reader reader, out LeaveAuctionConfirmPacket result)
	{
		result = new LeaveAuctionConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.UpdateInventory);
		PacketReader.ReadStream(reader, out result.UpdateStackInventory);
		PacketReader.ReadStream(reader, out result.UpdateGem);
	}

	/// <summary>
	/// The payload is only StackInventoryItems, the same field name ReconnectInfo carries.
	/// </summary>
	private static void ReadStream(Reader reader, out StackItemInfoNotifyPacket result)
	{
		result = new StackItemInfoNotifyPacket();
		PacketReader.ReadStream(reader, out result.StackInventoryItems);
	}
}
