/*
 * Decodes packet bodies from a Reader into typed packet objects for exploration, zone,
 * extinct-stage, free-for-all, battle-invite, friend, guard and guild messages. Each ReadStream
 * overload creates a new packet, assigns it to the out parameter, then fills its fields by calling
 * ReadStream again with each field as an out argument. C# overload resolution on the field's
 * declared type picks the decoder for that field, including nested packets and collections. The
 * Reader is the only shared state: every call advances it, so fields must be read in exactly the
 * order the sender wrote them. No read in these overloads depends on an earlier value, and none of
 * them checks a value.
 */
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets;

internal static partial class PacketReader
{
	private static void ReadStream(Reader reader, out ExplorationInfoRequestPacket result)
	{
		// The packet must exist before any field read, because each later call writes straight
		// into a field of result; this body holds only RequestKey.
		result = new ExplorationInfoRequestPacket();
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out ExplorationMonsterSpawnConfirmPacket result)
	{
		result = new ExplorationMonsterSpawnConfirmPacket();
		// Result is read before ZoneID; swapping these two calls would put the bytes of one into
		// the other and misalign nothing else, since the packet ends after ZoneID.
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.ZoneID);
	}

	private static void ReadStream(Reader reader, out ExplorationMonsterSpawnRequestPacket result)
	{
		result = new ExplorationMonsterSpawnRequestPacket();
		PacketReader.ReadStream(reader, out result.ZoneID);
		// MonsterInfos is decoded by the overload matching its declared type, so how far the
		// reader moves here depends on that decoder, and RequestKey is read from wherever it
		// stops.
		PacketReader.ReadStream(reader, out result.MonsterInfos);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out ExplorationPickUpItemConfirmPacket result)
	{
		result = new ExplorationPickUpItemConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
	}

	private static void ReadStream(Reader reader, out ExplorationPickUpItemRequestPacket result)
	{
		result = new ExplorationPickUpItemRequestPacket();
		// The order is PicUpItemID, PickUpCount, TriggerEventID, RequestKey; inserting a field
		// anywhere above RequestKey would shift where each later field is read from.
		PacketReader.ReadStream(reader, out result.PicUpItemID);
		PacketReader.ReadStream(reader, out result.PickUpCount);
		PacketReader.ReadStream(reader, out result.TriggerEventID);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out ExplorationStartConfirmPacket result)
	{
		result = new ExplorationStartConfirmPacket();
		// Result, MatchRoomID and HallOfFameRank are read unconditionally, so all three are
		// consumed even when Result holds a failure value.
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.MatchRoomID);
		PacketReader.ReadStream(reader, out result.HallOfFameRank);
	}

	private static void ReadStream(Reader reader, out ExplorationStartRequestPacket result)
	{
		result = new ExplorationStartRequestPacket();
		// Six fields; the two flags UsingBless and UseGem sit between MapID and RequestKey, so
		// RequestKey is read only after both flags.
		PacketReader.ReadStream(reader, out result.OpponentID);
		PacketReader.ReadStream(reader, out result.MatchRoomID);
		PacketReader.ReadStream(reader, out result.MapID);
		PacketReader.ReadStream(reader, out result.UsingBless);
		PacketReader.ReadStream(reader, out result.UseGem);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out MultiBattleExplorationMemberInfoPacket result)
	{
		result = new MultiBattleExplorationMemberInfoPacket();
		// Thirteen fields are read in sequence, starting with IsHost and MyNetID and ending with
		// TimeOptionInfos.
		PacketReader.ReadStream(reader, out result.IsHost);
		PacketReader.ReadStream(reader, out result.MyNetID);
		// Members, MemberSpawnIndexs and Positions are read as three separate fields one after
		// another; nothing here checks that their sizes match, so any pairing by index is left to
		// the code that uses the packet.
		PacketReader.ReadStream(reader, out result.Members);
		PacketReader.ReadStream(reader, out result.MemberSpawnIndexs);
		PacketReader.ReadStream(reader, out result.Positions);
		PacketReader.ReadStream(reader, out result.IsStart);
		PacketReader.ReadStream(reader, out result.TriggerCondition);
		PacketReader.ReadStream(reader, out result.TriggerEventIDs);
		// TicketCount and TicketRemainTime come after the trigger fields, so a decoding mismatch
		// in TriggerCondition or TriggerEventIDs would also corrupt these and everything read
		// after them.
		PacketReader.ReadStream(reader, out result.TicketCount);
		PacketReader.ReadStream(reader, out result.TicketRemainTime);
		PacketReader.ReadStream(reader, out result.Gold);
		PacketReader.ReadStream(reader, out result.Gem);
		// TimeOptionInfos is the final field; when this call returns, the reader sits at the end
		// of this packet's body as this overload sees it.
		PacketReader.ReadStream(reader, out result.TimeOptionInfos);
	}

	private static void ReadStream(Reader reader, out MultiBattleExplorationModeEndPacket result)
	{
		result = new MultiBattleExplorationModeEndPacket();
		// Twenty-five fields are read, from Result through ExplorationKillMonsters; every one is
		// read whatever Result holds.
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.Level);
		PacketReader.ReadStream(reader, out result.Exp);
		PacketReader.ReadStream(reader, out result.SkillPoint);
		PacketReader.ReadStream(reader, out result.PotionStackItem);
		// PotionStackItem and PotionStackItem2 are separate fields read back to back, each through
		// the overload for its own declared type.
		PacketReader.ReadStream(reader, out result.PotionStackItem2);
		PacketReader.ReadStream(reader, out result.TotalGold);
		PacketReader.ReadStream(reader, out result.TotalGem);
		PacketReader.ReadStream(reader, out result.Akkad);
		PacketReader.ReadStream(reader, out result.TotalHonorPoint);
		// RewardGachaResults is read between TotalHonorPoint and MvpAkkad, so the Akkad and
		// MvpAkkad values are separated by one whole decoded reward value.
		PacketReader.ReadStream(reader, out result.RewardGachaResults);
		PacketReader.ReadStream(reader, out result.MvpAkkad);
		PacketReader.ReadStream(reader, out result.InventoryItems);
		PacketReader.ReadStream(reader, out result.StackInventoryItems);
		PacketReader.ReadStream(reader, out result.GachaInventoryItems);
		PacketReader.ReadStream(reader, out result.GachaStackItems);
		// The gacha-related fields GachaInventoryItems, GachaStackItems and GachaResult are
		// consecutive here; moving one of them would misplace every later field down to
		// ExplorationKillMonsters.
		PacketReader.ReadStream(reader, out result.GachaResult);
		PacketReader.ReadStream(reader, out result.PickUpItems);
		PacketReader.ReadStream(reader, out result.MailBoxInfos);
		// Damage and TotalDamage are read as two separate fields, in that order; neither is
		// derived from the other in this decoder.
		PacketReader.ReadStream(reader, out result.Damage);
		PacketReader.ReadStream(reader, out result.TotalDamage);
		PacketReader.ReadStream(reader, out result.ExplorationRankingInfos);
		PacketReader.ReadStream(reader, out result.ExplorationConditions);
		PacketReader.ReadStream(reader, out result.ExplorationEventTriggerIDs);
		PacketReader.ReadStream(reader, out result.ExplorationKillMonsters);
	}

	private static void ReadStream(Reader reader, out MultiBattleExplorationModeStartPacket result)
	{
		// No field is read, so this overload leaves the reader where it was and returns a packet
		// holding only what its constructor and initializers set.
		result = new MultiBattleExplorationModeStartPacket();
	}

	private static void ReadStream(Reader reader, out ZoneEnterConfirmPacket result)
	{
		result = new ZoneEnterConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
		// Result and Success are both read as fields; neither controls whether the rest are read,
		// so a failure response still carries IsHost, ZoneID, UserNetIDs and MonsterInfos on the
		// wire.
		PacketReader.ReadStream(reader, out result.Success);
		PacketReader.ReadStream(reader, out result.IsHost);
		PacketReader.ReadStream(reader, out result.ZoneID);
		// UserNetIDs and then MonsterInfos are the last two fields; how many bytes each takes is
		// decided by the overload for its declared type.
		PacketReader.ReadStream(reader, out result.UserNetIDs);
		PacketReader.ReadStream(reader, out result.MonsterInfos);
	}

	private static void ReadStream(Reader reader, out ZoneEnterRequestPacket result)
	{
		result = new ZoneEnterRequestPacket();
		PacketReader.ReadStream(reader, out result.ZoneID);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out ZoneLeaveConfirmPacket result)
	{
		result = new ZoneLeaveConfirmPacket();
		// Success is read before ZoneID; ZoneLeaveRequestPacket below instead reads ZoneID first
		// and ends with RequestKey.
		PacketReader.ReadStream(reader, out result.Success);
		PacketReader.ReadStream(reader, out result.ZoneID);
	}

	private static void ReadStream(Reader reader, out ZoneLeaveRequestPacket result)
	{
		result = new ZoneLeaveRequestPacket();
		PacketReader.ReadStream(reader, out result.ZoneID);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out ExtinctStageCheckConfirmPacket result)
	{
		result = new ExtinctStageCheckConfirmPacket();
		// Four fields: Result, then RemainTicketCount, MaxTicketCount and AccumulatedGemUseCount,
		// all read whatever Result holds.
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.RemainTicketCount);
		PacketReader.ReadStream(reader, out result.MaxTicketCount);
		PacketReader.ReadStream(reader, out result.AccumulatedGemUseCount);
	}

	private static void ReadStream(Reader reader, out ExtinctStageCheckRequestPacket result)
	{
		result = new ExtinctStageCheckRequestPacket();
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out ExtinctStageConfirmPacket result)
	{
		result = new ExtinctStageConfirmPacket();
		// Twenty-five fields, from Result through MailBoxInfos, read in a fixed order and each
		// through the overload for its declared type.
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.Level);
		PacketReader.ReadStream(reader, out result.Exp);
		PacketReader.ReadStream(reader, out result.Gold);
		PacketReader.ReadStream(reader, out result.Gem);
		PacketReader.ReadStream(reader, out result.HonorPoint);
		PacketReader.ReadStream(reader, out result.Items);
		PacketReader.ReadStream(reader, out result.StackItems);
		// The extinct ticket fields and the normal ticket fields are consecutive but distinct:
		// ExtinctTicketCount, ExtinctMaxTicketCount and AccumulatedGemUseCount come before
		// NormalTicketCount and NormalTicketRemainSec.
		PacketReader.ReadStream(reader, out result.ExtinctTicketCount);
		PacketReader.ReadStream(reader, out result.ExtinctMaxTicketCount);
		PacketReader.ReadStream(reader, out result.AccumulatedGemUseCount);
		PacketReader.ReadStream(reader, out result.NormalTicketCount);
		PacketReader.ReadStream(reader, out result.NormalTicketRemainSec);
		PacketReader.ReadStream(reader, out result.WinExp);
		// The Reward fields follow WinExp and are read separately from the Items, StackItems,
		// Gold, Gem and HonorPoint fields read earlier, so the packet carries both sets.
		PacketReader.ReadStream(reader, out result.RewardItems);
		PacketReader.ReadStream(reader, out result.RewardStackItems);
		PacketReader.ReadStream(reader, out result.RewardGold);
		PacketReader.ReadStream(reader, out result.RewardGem);
		PacketReader.ReadStream(reader, out result.RewardHonorPoint);
		PacketReader.ReadStream(reader, out result.GachaResults);
		// MapID comes late in this packet, after GachaResults, while ExtinctStageRequestPacket
		// reads it first.
		PacketReader.ReadStream(reader, out result.MapID);
		PacketReader.ReadStream(reader, out result.SkillPoint);
		PacketReader.ReadStream(reader, out result.RestSeconds);
		PacketReader.ReadStream(reader, out result.PotionStackItem);
		PacketReader.ReadStream(reader, out result.MailBoxInfos);
	}

	private static void ReadStream(Reader reader, out ExtinctStageRequestPacket result)
	{
		result = new ExtinctStageRequestPacket();
		PacketReader.ReadStream(reader, out result.MapID);
		// ExtinctCostType sits between MapID and RequestKey.
		PacketReader.ReadStream(reader, out result.ExtinctCostType);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out ExtinctTicketAddConfirmPacket result)
	{
		result = new ExtinctTicketAddConfirmPacket();
		// Six fields; AccExtinctGemUseCount is read fourth, before RemainGold and RemainGem.
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.RemainTicketCount);
		PacketReader.ReadStream(reader, out result.MaxTicketCount);
		PacketReader.ReadStream(reader, out result.AccExtinctGemUseCount);
		PacketReader.ReadStream(reader, out result.RemainGold);
		PacketReader.ReadStream(reader, out result.RemainGem);
	}

	private static void ReadStream(Reader reader, out ExtinctTicketAddRequestPacket result)
	{
		result = new ExtinctTicketAddRequestPacket();
		PacketReader.ReadStream(reader, out result.PurchaseTicketCount);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out FallingPacket result)
	{
		result = new FallingPacket();
		// Position and Direction are decoded by the overloads for their declared types, which may
		// each read several values before AttackerNetID is reached.
		PacketReader.ReadStream(reader, out result.NetID);
		PacketReader.ReadStream(reader, out result.Position);
		PacketReader.ReadStream(reader, out result.Direction);
		PacketReader.ReadStream(reader, out result.AttackerNetID);
	}

	private static void ReadStream(Reader reader, out FlyingDefeatResultPacket result)
	{
		result = new FlyingDefeatResultPacket();
		// Seven fields; NetID, Position and RotationY form the same opening sequence used by
		// GroggySkillFailPacket, GuardStartPacket and GuardCounterPacket.
		PacketReader.ReadStream(reader, out result.NetID);
		PacketReader.ReadStream(reader, out result.Position);
		PacketReader.ReadStream(reader, out result.RotationY);
		PacketReader.ReadStream(reader, out result.FlyingTimeRate);
		PacketReader.ReadStream(reader, out result.FlyingHeight);
		// IsSmash and IsLongRange are the final two fields, read after FlyingTimeRate and
		// FlyingHeight.
		PacketReader.ReadStream(reader, out result.IsSmash);
		PacketReader.ReadStream(reader, out result.IsLongRange);
	}

	private static void ReadStream(Reader reader, out ForceDisconnectPacket result)
	{
		result = new ForceDisconnectPacket();
		// Single-field body: only DisconnectReason is read.
		PacketReader.ReadStream(reader, out result.DisconnectReason);
	}

	private static void ReadStream(Reader reader, out FreeForAllFriendScoreRequestPacket result)
	{
		result = new FreeForAllFriendScoreRequestPacket();
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out FreeForAllFriendScoreConfirmPacket result)
	{
		result = new FreeForAllFriendScoreConfirmPacket();
		// Success is read before Rankers, and Rankers is read regardless of Success.
		PacketReader.ReadStream(reader, out result.Success);
		PacketReader.ReadStream(reader, out result.Rankers);
	}

	private static void ReadStream(Reader reader, out FreeForAllInfoRequestPacket result)
	{
		result = new FreeForAllInfoRequestPacket();
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out FreeForAllInfoConfirmPacket result)
	{
		result = new FreeForAllInfoConfirmPacket();
		// Eight fields; Rankers sits between IsReward and TicketCount, so TicketCount is decoded
		// only after the whole Rankers value has been consumed.
		PacketReader.ReadStream(reader, out result.Success);
		PacketReader.ReadStream(reader, out result.Ranking);
		PacketReader.ReadStream(reader, out result.RankScore);
		PacketReader.ReadStream(reader, out result.TotalUserCount);
		PacketReader.ReadStream(reader, out result.MaxSerialKill);
		PacketReader.ReadStream(reader, out result.IsReward);
		PacketReader.ReadStream(reader, out result.Rankers);
		PacketReader.ReadStream(reader, out result.TicketCount);
	}

	private static void ReadStream(Reader reader, out FreeForAllStartConfirmPacket result)
	{
		result = new FreeForAllStartConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
	}

	private static void ReadStream(Reader reader, out FreeForAllStartRequestPacket result)
	{
		result = new FreeForAllStartRequestPacket();
		// MapID, UseGem, RequestKey; this request has no OpponentID or MatchRoomID, unlike
		// ExplorationStartRequestPacket.
		PacketReader.ReadStream(reader, out result.MapID);
		PacketReader.ReadStream(reader, out result.UseGem);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out MultiBattleAskBuffTakePacket result)
	{
		result = new MultiBattleAskBuffTakePacket();
		// Only BuffNetID is read; MultiBattleShowBuffNotifyPacket below starts with the same field
		// and adds Shown and TakerNetID.
		PacketReader.ReadStream(reader, out result.BuffNetID);
	}

	private static void ReadStream(Reader reader, out MultiBattleFreeForAllEndPacket result)
	{
		result = new MultiBattleFreeForAllEndPacket();
		// Ten fields from Result to TotalRanking; BaseHonorPoint, BonusHonorPoint and HonorPoint
		// are read as three separate fields, and none is computed from the others.
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.KillCount);
		PacketReader.ReadStream(reader, out result.MaxSerialKillCount);
		PacketReader.ReadStream(reader, out result.RankScore);
		// AllScores is decoded between RankScore and BaseHonorPoint, so the honor point fields
		// begin wherever the AllScores decoder stops.
		PacketReader.ReadStream(reader, out result.AllScores);
		PacketReader.ReadStream(reader, out result.BaseHonorPoint);
		PacketReader.ReadStream(reader, out result.BonusHonorPoint);
		PacketReader.ReadStream(reader, out result.HonorPoint);
		PacketReader.ReadStream(reader, out result.TotalUser);
		PacketReader.ReadStream(reader, out result.TotalRanking);
	}

	private static void ReadStream(Reader reader, out MultiBattleFreeForAllMemberInfoPacket result)
	{
		result = new MultiBattleFreeForAllMemberInfoPacket();
		// Eight fields beginning with SpawnIndex and ending with TotalGem; Members is read before
		// Position.
		PacketReader.ReadStream(reader, out result.SpawnIndex);
		PacketReader.ReadStream(reader, out result.Members);
		PacketReader.ReadStream(reader, out result.Position);
		PacketReader.ReadStream(reader, out result.HealthPoint);
		PacketReader.ReadStream(reader, out result.IsStart);
		PacketReader.ReadStream(reader, out result.TicketCount);
		PacketReader.ReadStream(reader, out result.RemainSec);
		PacketReader.ReadStream(reader, out result.TotalGem);
	}

	private static void ReadStream(Reader reader, out MultiBattleFreeForAllScoreNotifyPacket result)
	{
		result = new MultiBattleFreeForAllScoreNotifyPacket();
		// Single-field body: only Scores is read, through the overload for its declared type.
		PacketReader.ReadStream(reader, out result.Scores);
	}

	private static void ReadStream(Reader reader, out MultiBattleFreeForAllSerialKillNotifyPacket result)
	{
		result = new MultiBattleFreeForAllSerialKillNotifyPacket();
		PacketReader.ReadStream(reader, out result.SerialKillCount);
	}

	private static void ReadStream(Reader reader, out MultiBattleFreeForAllStartPacket result)
	{
		result = new MultiBattleFreeForAllStartPacket();
		// TotalDamage, UserCount and ElapsedSec are read in that order.
		PacketReader.ReadStream(reader, out result.TotalDamage);
		PacketReader.ReadStream(reader, out result.UserCount);
		PacketReader.ReadStream(reader, out result.ElapsedSec);
	}

	private static void ReadStream(Reader reader, out MultiBattleShowBuffNotifyPacket result)
	{
		result = new MultiBattleShowBuffNotifyPacket();
		// BuffNetID is followed by Shown and then TakerNetID.
		PacketReader.ReadStream(reader, out result.BuffNetID);
		PacketReader.ReadStream(reader, out result.Shown);
		PacketReader.ReadStream(reader, out result.TakerNetID);
	}

	private static void ReadStream(Reader reader, out BattleFriendInviteCancelPacket result)
	{
		result = new BattleFriendInviteCancelPacket();
		// VillageServerID is read first here, but BattleFriendInviteNotifyPacket reads it sixth,
		// so each overload must follow its own packet's layout rather than a shared one.
		PacketReader.ReadStream(reader, out result.VillageServerID);
		PacketReader.ReadStream(reader, out result.UserID);
		PacketReader.ReadStream(reader, out result.UserName);
		PacketReader.ReadStream(reader, out result.CreatureName);
	}

	private static void ReadStream(Reader reader, out BattleFriendInviteConfirmPacket result)
	{
		result = new BattleFriendInviteConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
	}

	private static void ReadStream(Reader reader, out BattleFriendInviteNotifyPacket result)
	{
		result = new BattleFriendInviteNotifyPacket();
		// Seven fields; RoomID and MapID come before the inviter's UserID, UserName and
		// CreatureName, with VillageServerID and TerritoryID last.
		PacketReader.ReadStream(reader, out result.RoomID);
		PacketReader.ReadStream(reader, out result.MapID);
		PacketReader.ReadStream(reader, out result.UserID);
		PacketReader.ReadStream(reader, out result.UserName);
		PacketReader.ReadStream(reader, out result.CreatureName);
		PacketReader.ReadStream(reader, out result.VillageServerID);
		PacketReader.ReadStream(reader, out result.TerritoryID);
	}

	private static void ReadStream(Reader reader, out BattleFriendInviteRequestPacket result)
	{
		result = new BattleFriendInviteRequestPacket();
		// InviteUserID, IsGuildMember, IsAI, then RequestKey.
		PacketReader.ReadStream(reader, out result.InviteUserID);
		PacketReader.ReadStream(reader, out result.IsGuildMember);
		PacketReader.ReadStream(reader, out result.IsAI);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out FriendAcceptNotifyPacket result)
	{
		result = new FriendAcceptNotifyPacket();
		// Only FriendInfo is read, decoded by the overload for its declared type.
		PacketReader.ReadStream(reader, out result.FriendInfo);
	}

	private static void ReadStream(Reader reader, out FriendCancelInviteConfirmPacket result)
	{
		result = new FriendCancelInviteConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
	}

	private static void ReadStream(Reader reader, out FriendCancelInviteRequestPacket result)
	{
		result = new FriendCancelInviteRequestPacket();
		// InviteeUserID precedes RequestKey.
		PacketReader.ReadStream(reader, out result.InviteeUserID);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out FriendDeleteConfirmPacket result)
	{
		result = new FriendDeleteConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
	}

	private static void ReadStream(Reader reader, out FriendDeleteRequestPacket result)
	{
		result = new FriendDeleteRequestPacket();
		// DeleteUserID precedes RequestKey.
		PacketReader.ReadStream(reader, out result.DeleteUserID);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out FriendDeletedNotifyPacket result)
	{
		result = new FriendDeletedNotifyPacket();
		PacketReader.ReadStream(reader, out result.FriendUserID);
	}

	private static void ReadStream(Reader reader, out FriendInviteCanceledNotifyPacket result)
	{
		result = new FriendInviteCanceledNotifyPacket();
		// TargetUserID is read before IsSentInvite.
		PacketReader.ReadStream(reader, out result.TargetUserID);
		PacketReader.ReadStream(reader, out result.IsSentInvite);
	}

	private static void ReadStream(Reader reader, out FriendInviteConfirmPacket result)
	{
		result = new FriendInviteConfirmPacket();
		// Result is followed by FriendInfo, and FriendInfo is read whatever Result holds.
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.FriendInfo);
	}

	private static void ReadStream(Reader reader, out FriendInviteNotifyPacket result)
	{
		result = new FriendInviteNotifyPacket();
		PacketReader.ReadStream(reader, out result.FriendInfo);
	}

	private static void ReadStream(Reader reader, out FriendInviteRequestPacket result)
	{
		result = new FriendInviteRequestPacket();
		PacketReader.ReadStream(reader, out result.InviteUserID);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out FriendOnlineInfoConfirmPacket result)
	{
		result = new FriendOnlineInfoConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
		// Five fields: Result, FriendInfos, SendInvitations, ReceiveInviations and Reflush, each
		// read through the overload for its declared type.
		PacketReader.ReadStream(reader, out result.FriendInfos);
		PacketReader.ReadStream(reader, out result.SendInvitations);
		PacketReader.ReadStream(reader, out result.ReceiveInviations);
		PacketReader.ReadStream(reader, out result.Reflush);
	}

	private static void ReadStream(Reader reader, out FriendOnlineInfoRequestPacket result)
	{
		result = new FriendOnlineInfoRequestPacket();
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out FriendSendTicketConfirmPacket result)
	{
		result = new FriendSendTicketConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
	}

	private static void ReadStream(Reader reader, out FriendSendTicketRequestPacket result)
	{
		result = new FriendSendTicketRequestPacket();
		// FriendUserID then RequestKey; MoveFriendVillageRequestPacket below has the same
		// two-field layout.
		PacketReader.ReadStream(reader, out result.FriendUserID);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out MoveFriendVillageRequestPacket result)
	{
		result = new MoveFriendVillageRequestPacket();
		PacketReader.ReadStream(reader, out result.FriendUserID);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out MoveFriendVillageConfirmPacket result)
	{
		result = new MoveFriendVillageConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
		// After Result come VillageIP, VillagePort, VillageID and InstantKey, and all four are
		// read even when Result holds a failure value.
		PacketReader.ReadStream(reader, out result.VillageIP);
		PacketReader.ReadStream(reader, out result.VillagePort);
		PacketReader.ReadStream(reader, out result.VillageID);
		PacketReader.ReadStream(reader, out result.InstantKey);
	}

	private static void ReadStream(Reader reader, out RandomFriendConfirmPacket result)
	{
		result = new RandomFriendConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
		// RandomFriendInfos is read after Result and whatever Result holds.
		PacketReader.ReadStream(reader, out result.RandomFriendInfos);
	}

	private static void ReadStream(Reader reader, out RandomFriendRequestPacket result)
	{
		result = new RandomFriendRequestPacket();
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out RequestFriendAcceptConfirmPacket result)
	{
		result = new RequestFriendAcceptConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.FriendInfo);
	}

	private static void ReadStream(Reader reader, out RequestFriendAcceptRequestPacket result)
	{
		result = new RequestFriendAcceptRequestPacket();
		// AcceptUserID precedes RequestKey.
		PacketReader.ReadStream(reader, out result.AcceptUserID);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out RequestFriendCancelConfirmPacket result)
	{
		result = new RequestFriendCancelConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
	}

	private static void ReadStream(Reader reader, out RequestFriendCancelRequestPacket result)
	{
		result = new RequestFriendCancelRequestPacket();
		// CancelUserID precedes RequestKey.
		PacketReader.ReadStream(reader, out result.CancelUserID);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out SearchUserNameConfirmPacket result)
	{
		result = new SearchUserNameConfirmPacket();
		PacketReader.ReadStream(reader, out result.Success);
		// Success then ToFriendInfo; ToFriendInfo is always read, whatever Success holds.
		PacketReader.ReadStream(reader, out result.ToFriendInfo);
	}

	private static void ReadStream(Reader reader, out SearchUserNameRequestPacket result)
	{
		result = new SearchUserNameRequestPacket();
		// Name is read first and RequestKey second.
		PacketReader.ReadStream(reader, out result.Name);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out UserCampMoveConfirmPacket result)
	{
		result = new UserCampMoveConfirmPacket();
		PacketReader.ReadStream(reader, out result.Success);
		// Success then CreatureInfos.
		PacketReader.ReadStream(reader, out result.CreatureInfos);
	}

	private static void ReadStream(Reader reader, out UserCampMoveRequestPacket result)
	{
		result = new UserCampMoveRequestPacket();
		PacketReader.ReadStream(reader, out result.UserID);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out UserCreatureInfoConfirmPacket result)
	{
		result = new UserCreatureInfoConfirmPacket();
		PacketReader.ReadStream(reader, out result.Success);
		// CreatureInfo and CreatureRankingInfo are two separate values read after Success.
		PacketReader.ReadStream(reader, out result.CreatureInfo);
		PacketReader.ReadStream(reader, out result.CreatureRankingInfo);
	}

	private static void ReadStream(Reader reader, out UserCreatureInfoRequestPacket result)
	{
		result = new UserCreatureInfoRequestPacket();
		PacketReader.ReadStream(reader, out result.UserID);
		// UserID, ClassID, then RequestKey.
		PacketReader.ReadStream(reader, out result.ClassID);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out GiveBirthPacket result)
	{
		result = new GiveBirthPacket();
		// NetID, ChildNetID, ChildIndex, in that order.
		PacketReader.ReadStream(reader, out result.NetID);
		PacketReader.ReadStream(reader, out result.ChildNetID);
		PacketReader.ReadStream(reader, out result.ChildIndex);
	}

	private static void ReadStream(Reader reader, out GroggyRaidPacket result)
	{
		result = new GroggyRaidPacket();
		// Only NetID is read.
		PacketReader.ReadStream(reader, out result.NetID);
	}

	private static void ReadStream(Reader reader, out GroggySkillFailPacket result)
	{
		result = new GroggySkillFailPacket();
		// NetID, Position and RotationY; GuardStartPacket reads the same three fields in the same
		// order.
		PacketReader.ReadStream(reader, out result.NetID);
		PacketReader.ReadStream(reader, out result.Position);
		PacketReader.ReadStream(reader, out result.RotationY);
	}

	private static void ReadStream(Reader reader, out GuardCounterPacket result)
	{
		result = new GuardCounterPacket();
		// The three-field NetID, Position, RotationY sequence is followed here by AttackerNetID.
		PacketReader.ReadStream(reader, out result.NetID);
		PacketReader.ReadStream(reader, out result.Position);
		PacketReader.ReadStream(reader, out result.RotationY);
		PacketReader.ReadStream(reader, out result.AttackerNetID);
	}

	private static void ReadStream(Reader reader, out GuardStartPacket result)
	{
		result = new GuardStartPacket();
		PacketReader.ReadStream(reader, out result.NetID);
		PacketReader.ReadStream(reader, out result.Position);
		PacketReader.ReadStream(reader, out result.RotationY);
	}

	private static void ReadStream(Reader reader, out GuardianRebornRequestPacket result)
	{
		result = new GuardianRebornRequestPacket();
		// Only RequestKey is read.
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out GuardianRebornConfirmPacket result)
	{
		result = new GuardianRebornConfirmPacket();
		// Result then _ClientUpdater, decoded through the overload for its declared type.
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result._ClientUpdater);
	}

	private static void ReadStream(Reader reader, out AgitShopActiveRquestPacket result)
	{
		result = new AgitShopActiveRquestPacket();
		// ShopTableID precedes RequestKey.
		PacketReader.ReadStream(reader, out result.ShopTableID);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out AgitShopActiveConfirmPacket result)
	{
		result = new AgitShopActiveConfirmPacket();
		// Five fields ending with ShopTableID, which is read again after RemainSec.
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.GuildGold);
		PacketReader.ReadStream(reader, out result.TotalGem);
		PacketReader.ReadStream(reader, out result.RemainSec);
		PacketReader.ReadStream(reader, out result.ShopTableID);
	}

	private static void ReadStream(Reader reader, out GuildAcceptCancelRequestPacket result)
	{
		result = new GuildAcceptCancelRequestPacket();
		// UserID precedes RequestKey.
		PacketReader.ReadStream(reader, out result.UserID);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out GuildAcceptCancelConfirmPacket result)
	{
		result = new GuildAcceptCancelConfirmPacket();
		PacketReader.ReadStream(reader, out result.Result);
	}

	private static void ReadStream(Reader reader, out GuildAcceptNotifyPacket result)
	{
		result = new GuildAcceptNotifyPacket();
		// GuildName, GuildID, then GuildEmblemMiniInfo.
		PacketReader.ReadStream(reader, out result.GuildName);
		PacketReader.ReadStream(reader, out result.GuildID);
		PacketReader.ReadStream(reader, out result.GuildEmblemMiniInfo);
	}

	private static void ReadStream(Reader reader, out GuildAcceptRequestPacket result)
	{
		result = new GuildAcceptRequestPacket();
		// UserID precedes RequestKey, the same two-field layout as GuildAcceptCancelRequestPacket.
		PacketReader.ReadStream(reader, out result.UserID);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
}
