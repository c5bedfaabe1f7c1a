/*
 * Decodes packets from a Reader into typed packet objects, with one overload for each packet type.
 * Each overload creates a fresh instance and then fills its fields in turn by calling further
 * ReadStream overloads, which the compiler picks from each field's declared type. The overloads
 * share no state except the reader's position, so each call consumes the next bytes of the
 * payload. The order of reads in each method is the payload's layout. If a sender writes the
 * fields in another order, or the wrong overload decodes a payload, every later field is
 * misaligned.
 */
using System;
using ServerLibrary.Packets;

using UnityEngine;

namespace ServerLibrary.Packets;

internal static partial class PacketReader
{
	private static void ReadStream(Reader reader, out RankingLeagueStartConfirmPacket result)
	{
		// The instance must be created first. An out parameter starts unassigned, so result.Result
		// cannot be passed by reference until result holds an object. Each target must also be a
		// field, not a property, because only variables can be passed as out arguments.
		result = new RankingLeagueStartConfirmPacket();

		// Result is read before MatchRoomID. Swapping the two lines would give each field the
		// other's bytes, or shift the rest of the stream if the two types have different sizes.
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.MatchRoomID);
	}

	/// <summary>
	/// RequestKey is read last here, as in every request overload in this file that carries one.
	/// MapID and UseGem therefore come before it in the payload.
	/// </summary>
	private static void ReadStream(Reader reader, out RankingLeagueStartRequestPacket result)
	{
		result = new RankingLeagueStartRequestPacket();

		ReadStream(reader, out result.MapID);
		ReadStream(reader, out result.UseGem);
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// The key is the only field in this layout, so the reader advances by exactly the size of one
	/// RequestKey value.
	/// </summary>
	private static void ReadStream(Reader reader, out ReadyToStartRequestPacket result)
	{
		result = new ReadyToStartRequestPacket();

		ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out ReadyToStartConfirmPacket result)
	{
		result = new ReadyToStartConfirmPacket();

		ReadStream(reader, out result.Result);
	}

	/// <summary>
	/// This confirm layout is Result, then StrategyPoint, StrategyRewardStep and _ClientUpdater.
	/// </summary>
	private static void ReadStream(Reader reader, out StrategyRewardConfirmPacket result)
	{
		result = new StrategyRewardConfirmPacket();

		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.StrategyPoint);
		ReadStream(reader, out result.StrategyRewardStep);
		// _ClientUpdater is decoded by the overload for its declared type. It is also the last
		// field read in the pet evolve and sealed book confirm layouts below.
		ReadStream(reader, out result._ClientUpdater);
	}

	private static void ReadStream(Reader reader, out StrategyRewardRequestPacket result)
	{
		result = new StrategyRewardRequestPacket();

		ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out MultiBattleJoinInfoPacket result)
	{
		result = new MultiBattleJoinInfoPacket();

		// spawnIndex comes before the nested Member value. Member is decoded by its own type's
		// overload, so the bytes it consumes are set by that overload.
		ReadStream(reader, out result.spawnIndex);
		ReadStream(reader, out result.Member);
	}

	/// <summary>
	/// This confirm carries a Success field rather than a Result field. Success is its only field.
	/// </summary>
	private static void ReadStream(Reader reader, out MultiBattleTotalOffenseConfirm result)
	{
		result = new MultiBattleTotalOffenseConfirm();

		ReadStream(reader, out result.Success);
	}

	private static void ReadStream(Reader reader, out MultiBattleTotalOffenseRequestPacket result)
	{
		result = new MultiBattleTotalOffenseRequestPacket();

		ReadStream(reader, out result.TotalOffense);
	}

	/// <summary>
	/// This layout carries both a NetID and an AttackerNetID. The fail and success layouts below
	/// carry only NetID. A payload read with the wrong one of these three leaves bytes unread or
	/// reads past its end.
	/// </summary>
	private static void ReadStream(Reader reader, out NotifyGroggyAttackMorePacket result)
	{
		result = new NotifyGroggyAttackMorePacket();

		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.AttackerNetID);
	}

	private static void ReadStream(Reader reader, out NotifyGroggyFailPacket result)
	{
		result = new NotifyGroggyFailPacket();

		ReadStream(reader, out result.NetID);
	}

	private static void ReadStream(Reader reader, out NotifyGroggySuccessPacket result)
	{
		result = new NotifyGroggySuccessPacket();

		ReadStream(reader, out result.NetID);
	}

	/// <summary>
	/// NetID is read before TargetNetID. Both are net IDs, so swapping the lines would not shift
	/// the stream but would silently exchange the two values.
	/// </summary>
	private static void ReadStream(Reader reader, out NotifyTargetChangePacket result)
	{
		result = new NotifyTargetChangePacket();

		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.TargetNetID);
	}

	/// <summary>
	/// This layout shares its first four fields with RequestDamagePacket below, then differs. For
	/// example, here the fifth read fills Hp and the sixth fills IsLongRange, while in
	/// RequestDamagePacket the fifth read is already IsLongRange. Decoding one payload with the
	/// other overload misaligns everything after Damage.
	/// </summary>
	private static void ReadStream(Reader reader, out OnDamagedPacket result)
	{
		result = new OnDamagedPacket();

		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.AttackerNetID);
		ReadStream(reader, out result.IsCritical);
		ReadStream(reader, out result.Damage);
		// Hp sits between Damage and IsLongRange. Because of it, ExplorationMonsterID is the
		// seventh and last field.
		ReadStream(reader, out result.Hp);
		ReadStream(reader, out result.IsLongRange);
		ReadStream(reader, out result.ExplorationMonsterID);
	}

	/// <summary>
	/// There are five fields, ending with RequestKey. CombatType comes first, so MapID is the
	/// second value on the wire.
	/// </summary>
	private static void ReadStream(Reader reader, out PartyBattleStartRequestPacket result)
	{
		result = new PartyBattleStartRequestPacket();

		ReadStream(reader, out result.CombatType);
		ReadStream(reader, out result.MapID);
		ReadStream(reader, out result.UsingBless);
		ReadStream(reader, out result.InfoTime);
		ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out PartyBattleStartConfirmPacket result)
	{
		result = new PartyBattleStartConfirmPacket();

		ReadStream(reader, out result.Result);
		// CancelInfos follows Result here and in the cancel notify layout below. This confirm
		// layout then appends RequiredGem after the two.
		ReadStream(reader, out result.CancelInfos);
		ReadStream(reader, out result.RequiredGem);
	}

	private static void ReadStream(Reader reader, out PartyBattleStartFromServerNotifyPacket result)
	{
		result = new PartyBattleStartFromServerNotifyPacket();

		ReadStream(reader, out result.MapID);
		ReadStream(reader, out result.RoomID);
	}

	/// <summary>
	/// This layout is the same as the first two fields of PartyBattleStartConfirmPacket. It stops
	/// before RequiredGem.
	/// </summary>
	private static void ReadStream(Reader reader, out PartyBattleCancelFromServerNotifyPacket result)
	{
		result = new PartyBattleCancelFromServerNotifyPacket();

		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.CancelInfos);
	}

	/// <summary>
	/// This layout reads only Message. The server notify layout below reads PartyID, UserID and
	/// ClassID before its Message, so in that layout Message is the fourth field rather than the
	/// first.
	/// </summary>
	private static void ReadStream(Reader reader, out PartyChatPackets result)
	{
		result = new PartyChatPackets();

		ReadStream(reader, out result.Message);
	}

	private static void ReadStream(Reader reader, out PartyChatFromServerNotifyPacket result)
	{
		result = new PartyChatFromServerNotifyPacket();

		ReadStream(reader, out result.PartyID);
		ReadStream(reader, out result.UserID);
		ReadStream(reader, out result.ClassID);
		ReadStream(reader, out result.Message);
	}

	/// <summary>
	/// The layout is PartyName, PartyOption, RequestKey. This is the same field order as
	/// PartyUpdateRequestPacket.
	/// </summary>
	private static void ReadStream(Reader reader, out PartyCreateRequestPacket result)
	{
		result = new PartyCreateRequestPacket();

		ReadStream(reader, out result.PartyName);
		ReadStream(reader, out result.PartyOption);
		ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out PartyCreateConfirmPacket result)
	{
		result = new PartyCreateConfirmPacket();

		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.PartyID);
	}

	private static void ReadStream(Reader reader, out PartyDelRequestPacket result)
	{
		result = new PartyDelRequestPacket();

		ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out PartyDelConfirmPacket result)
	{
		result = new PartyDelConfirmPacket();

		ReadStream(reader, out result.Result);
	}

	/// <summary>
	/// No fields are read and no bytes are consumed from reader. The caller gets an instance
	/// holding only what its constructor sets.
	/// </summary>
	private static void ReadStream(Reader reader, out PartyDelFromServerNotifyPacket result)
	{
		result = new PartyDelFromServerNotifyPacket();

	}

	private static void ReadStream(Reader reader, out PartyInviteRequestPacket result)
	{
		result = new PartyInviteRequestPacket();

		// The nested Invitee value is decoded before RequestKey. Whatever that value's overload
		// consumes therefore determines where the key starts.
		ReadStream(reader, out result.Invitee);
		ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out PartyInviteConfirmPacket result)
	{
		result = new PartyInviteConfirmPacket();

		ReadStream(reader, out result.Result);
	}

	private static void ReadStream(Reader reader, out PartyInviteFromServerNotifyPacket result)
	{
		result = new PartyInviteFromServerNotifyPacket();

		// The whole payload is one nested PartyInfo value, decoded by the overload for its type.
		ReadStream(reader, out result.PartyInfo);
	}

	/// <summary>
	/// The layout is OwnerID, PartyID, IsAccept, RequestKey. The public join request below has the
	/// same fields without IsAccept. Decoding that shorter payload here would take its RequestKey
	/// bytes as IsAccept.
	/// </summary>
	private static void ReadStream(Reader reader, out PartyJoinRequestPacket result)
	{
		result = new PartyJoinRequestPacket();

		ReadStream(reader, out result.OwnerID);
		ReadStream(reader, out result.PartyID);
		ReadStream(reader, out result.IsAccept);
		ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out PartyJoinConfirmPacket result)
	{
		result = new PartyJoinConfirmPacket();

		ReadStream(reader, out result.Result);
	}

	private static void ReadStream(Reader reader, out PartyJoinFromServerNotifyPacket result)
	{
		result = new PartyJoinFromServerNotifyPacket();

		// IsAccept is read before InviteeCreatureInfo. The public join accept notify below uses
		// the opposite order, with the nested PartyInfo first and IsAccept second.
		ReadStream(reader, out result.IsAccept);
		ReadStream(reader, out result.InviteeCreatureInfo);
	}

	private static void ReadStream(Reader reader, out PartyListRequestPacket result)
	{
		result = new PartyListRequestPacket();

		ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out PartyListConfirmPacket result)
	{
		result = new PartyListConfirmPacket();

		ReadStream(reader, out result.Result);
		// PartyList follows Result. Its length on the wire depends on the overload for its
		// declared type.
		ReadStream(reader, out result.PartyList);
	}

	private static void ReadStream(Reader reader, out PartyMemberAddFromServerNotifyPacket result)
	{
		result = new PartyMemberAddFromServerNotifyPacket();

		// The add notify carries one nested Member. The delete notify below carries only a UserID,
		// and the update notify carries a Member followed by Reason.
		ReadStream(reader, out result.Member);
	}

	private static void ReadStream(Reader reader, out PartyMemberDelFromServerNotifyPacket result)
	{
		result = new PartyMemberDelFromServerNotifyPacket();

		ReadStream(reader, out result.UserID);
	}

	private static void ReadStream(Reader reader, out PartyMemberUpdateFromServerNotifyPacket result)
	{
		result = new PartyMemberUpdateFromServerNotifyPacket();

		// Member comes first, so Reason starts only after the nested member value has been fully
		// decoded.
		ReadStream(reader, out result.Member);
		ReadStream(reader, out result.Reason);
	}

	private static void ReadStream(Reader reader, out PartyMemberBanishRequestPacket result)
	{
		result = new PartyMemberBanishRequestPacket();

		// UserID names the member this request targets. It is read before RequestKey.
		ReadStream(reader, out result.UserID);
		ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out PartyMemberBanishConfirmPacket result)
	{
		result = new PartyMemberBanishConfirmPacket();

		ReadStream(reader, out result.Result);
	}

	private static void ReadStream(Reader reader, out PartyMemberLeaveRequestPacket result)
	{
		result = new PartyMemberLeaveRequestPacket();

		ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out PartyMemberLeaveConfirmPacket result)
	{
		result = new PartyMemberLeaveConfirmPacket();

		ReadStream(reader, out result.Result);
	}

	private static void ReadStream(Reader reader, out PartyPublicJoinAcceptRequestPacket result)
	{
		result = new PartyPublicJoinAcceptRequestPacket();

		// There are four fields: requester user ID, requester class ID, the accept flag, then
		// RequestKey.
		ReadStream(reader, out result.JoinRequesterUserID);
		ReadStream(reader, out result.JoinRequesterClassID);
		ReadStream(reader, out result.IsAccept);
		ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out PartyPublicJoinAcceptConfirmPacket result)
	{
		result = new PartyPublicJoinAcceptConfirmPacket();

		ReadStream(reader, out result.Result);
		// Result is followed by a nested Member, as in MultiBattleJoinInfoPacket after its
		// spawnIndex.
		ReadStream(reader, out result.Member);
	}

	private static void ReadStream(Reader reader, out PartyPublicJoinAcceptFromServerNotifyPacket result)
	{
		result = new PartyPublicJoinAcceptFromServerNotifyPacket();

		// PartyInfo is read first, so IsAccept lies after however many bytes the PartyInfo
		// overload consumes.
		ReadStream(reader, out result.PartyInfo);
		ReadStream(reader, out result.IsAccept);
	}

	private static void ReadStream(Reader reader, out PartyPublicJoinRequestPacket result)
	{
		result = new PartyPublicJoinRequestPacket();

		ReadStream(reader, out result.OwnerID);
		ReadStream(reader, out result.PartyID);
		ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out PartyPublicJoinConfirmPacket result)
	{
		result = new PartyPublicJoinConfirmPacket();

		ReadStream(reader, out result.Result);
	}

	private static void ReadStream(Reader reader, out PartyPublicJoinFromServerNotifyPacket result)
	{
		result = new PartyPublicJoinFromServerNotifyPacket();

		// The single nested RequesterCreatureInfo is the entire payload.
		ReadStream(reader, out result.RequesterCreatureInfo);
	}

	private static void ReadStream(Reader reader, out PartyUpdateRequestPacket result)
	{
		result = new PartyUpdateRequestPacket();

		ReadStream(reader, out result.PartyName);
		ReadStream(reader, out result.PartyOption);
		ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out PartyUpdateConfirmPacket result)
	{
		result = new PartyUpdateConfirmPacket();

		ReadStream(reader, out result.Result);
	}

	private static void ReadStream(Reader reader, out PartyUpdateFromServerNotifyPacket result)
	{
		result = new PartyUpdateFromServerNotifyPacket();

		// This layout is PartyUpdateRequestPacket without the trailing RequestKey. The two fields
		// are read in the same order.
		ReadStream(reader, out result.PartyName);
		ReadStream(reader, out result.PartyOption);
	}

	private static void ReadStream(Reader reader, out PetEvolveRequestPacket result)
	{
		result = new PetEvolveRequestPacket();

		// PetID1 is read before PetID2. Both are the same kind of value, so swapping the lines
		// would exchange the two pets without shifting the stream.
		ReadStream(reader, out result.PetID1);
		ReadStream(reader, out result.PetID2);
		ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out PetEvolveConfirmPacket result)
	{
		result = new PetEvolveConfirmPacket();

		ReadStream(reader, out result.Result);
		ReadStream(reader, out result._ClientUpdater);
	}

	private static void ReadStream(Reader reader, out PingPacket result)
	{
		result = new PingPacket();

		// Ask is the only field, so a ping payload is exactly one value long.
		ReadStream(reader, out result.Ask);
	}

	private static void ReadStream(Reader reader, out AddLoginAccountConfirmPacket result)
	{
		result = new AddLoginAccountConfirmPacket();

		ReadStream(reader, out result.Result);
		// PlatformTypeList comes after Result and is decoded by the overload for its declared
		// type.
		ReadStream(reader, out result.PlatformTypeList);
	}

	private static void ReadStream(Reader reader, out AddLoginAccountRequestPacket result)
	{
		result = new AddLoginAccountRequestPacket();

		// NewAccessToken comes first, then Platform_ID, then RequestKey.
		ReadStream(reader, out result.NewAccessToken);
		ReadStream(reader, out result.Platform_ID);
		ReadStream(reader, out result.RequestKey);
	}

	/// <summary>
	/// NetID, Position and RotationY are the same three fields, in the same order, as RevivePacket
	/// and the start of RetreatPacket below.
	/// </summary>
	private static void ReadStream(Reader reader, out PositionSyncPacket result)
	{
		result = new PositionSyncPacket();

		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.Position);
		ReadStream(reader, out result.RotationY);
	}

	private static void ReadStream(Reader reader, out ProofTowerEndRequestPacket result)
	{
		result = new ProofTowerEndRequestPacket();

		// IsClear leads this request. The matching confirm layout reads its own IsClear near the
		// end, after the potion stack items.
		ReadStream(reader, out result.IsClear);
		ReadStream(reader, out result.BattleResult);
		ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out ProofTowerEndConfirmPacket result)
	{
		result = new ProofTowerEndConfirmPacket();

		// There are eleven fields in a fixed order: currencies, gacha and item results,
		// RestSeconds, two potion stacks, IsClear, then HonorPoint. Moving IsClear to sit beside
		// Result would shift every field between them.
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.Gold);
		ReadStream(reader, out result.Gem);
		ReadStream(reader, out result.GachaResult);
		ReadStream(reader, out result.InventoryItem);
		ReadStream(reader, out result.StackInventoryItem);
		ReadStream(reader, out result.RestSeconds);
		ReadStream(reader, out result.PotionStackItem);
		ReadStream(reader, out result.PotionStackItem2);
		ReadStream(reader, out result.IsClear);
		ReadStream(reader, out result.HonorPoint);
	}

	private static void ReadStream(Reader reader, out ProofTowerInfoRequestPacket result)
	{
		result = new ProofTowerInfoRequestPacket();

		ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out ProofTowerInfoConfirmPacket result)
	{
		result = new ProofTowerInfoConfirmPacket();

		ReadStream(reader, out result.Result);
		// LastClearMapID is the only value after Result.
		ReadStream(reader, out result.LastClearMapID);
	}

	private static void ReadStream(Reader reader, out ProofTowerStartRequestPacket result)
	{
		result = new ProofTowerStartRequestPacket();

		ReadStream(reader, out result.MapID);
		ReadStream(reader, out result.UsingBless);
		ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out ProofTowerStartConfirmPacket result)
	{
		result = new ProofTowerStartConfirmPacket();

		// The layout is Result, TicketCount, RemainSec, Gold, Gem, then the TimeOptionInfos value,
		// which its own overload decodes.
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.TicketCount);
		ReadStream(reader, out result.RemainSec);
		ReadStream(reader, out result.Gold);
		ReadStream(reader, out result.Gem);
		ReadStream(reader, out result.TimeOptionInfos);
	}

	private static void ReadStream(Reader reader, out MultiBattlePvpLeagueMemberInfoPacket result)
	{
		result = new MultiBattlePvpLeagueMemberInfoPacket();

		// PvpSide leads, followed by MyInfo then EnemyInfo, each decoded by its declared type's
		// overload. Ticket, time, gem and AIPlay values follow them.
		ReadStream(reader, out result.PvpSide);
		ReadStream(reader, out result.MyInfo);
		ReadStream(reader, out result.EnemyInfo);
		ReadStream(reader, out result.TicketCount);
		ReadStream(reader, out result.RemainSec);
		ReadStream(reader, out result.Gem);
		ReadStream(reader, out result.AIPlay);
	}

	/// <summary>
	/// Like PartyDelFromServerNotifyPacket, this consumes nothing from reader.
	/// </summary>
	private static void ReadStream(Reader reader, out MultiBattlePvpLeagueStartPacket result)
	{
		result = new MultiBattlePvpLeagueStartPacket();

	}

	private static void ReadStream(Reader reader, out ReconnectAuthorizeConfirmPacket result)
	{
		result = new ReconnectAuthorizeConfirmPacket();

		// Success is read before the nested ReconnectInfo, which is the last field.
		ReadStream(reader, out result.Success);
		ReadStream(reader, out result.ReconnectInfo);
	}

	private static void ReadStream(Reader reader, out ReconnectAuthorizeRequestPacket result)
	{
		result = new ReconnectAuthorizeRequestPacket();

		// This request has no RequestKey. Its three fields are UserID, InstantKey and
		// TutorialSequence.
		ReadStream(reader, out result.UserID);
		ReadStream(reader, out result.InstantKey);
		ReadStream(reader, out result.TutorialSequence);
	}

	private static void ReadStream(Reader reader, out RemoveBuffPacket result)
	{
		result = new RemoveBuffPacket();

		// BuffTypeID is the second field here. In RequestBuffPacket it is the third, after
		// OriginNetID, so these two layouts are not interchangeable even for their shared fields.
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.BuffTypeID);
	}

	private static void ReadStream(Reader reader, out RequestBuffPacket result)
	{
		result = new RequestBuffPacket();

		// There are seven fields. Target and origin net IDs come first, then buff type and level,
		// then ProbabilityPerTT, CurrentGeneration and SeedDamage.
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.OriginNetID);
		ReadStream(reader, out result.BuffTypeID);
		ReadStream(reader, out result.BuffLevel);
		ReadStream(reader, out result.ProbabilityPerTT);
		ReadStream(reader, out result.CurrentGeneration);
		ReadStream(reader, out result.SeedDamage);
	}

	private static void ReadStream(Reader reader, out RequestDamagePacket result)
	{
		result = new RequestDamagePacket();

		// There are five fields: NetID, AttackerNetID, IsCritical, Damage and IsLongRange. See
		// OnDamagedPacket for how that layout continues differently after Damage.
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.AttackerNetID);
		ReadStream(reader, out result.IsCritical);
		ReadStream(reader, out result.Damage);
		ReadStream(reader, out result.IsLongRange);
	}

	private static void ReadStream(Reader reader, out RestRewardRequestPacket result)
	{
		result = new RestRewardRequestPacket();

		// Type and UsedRestMinutesForReward are read before RequestKey.
		ReadStream(reader, out result.Type);
		ReadStream(reader, out result.UsedRestMinutesForReward);
		ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out RestRewardConfirmPacket result)
	{
		result = new RestRewardConfirmPacket();

		// There are ten fields. MailBoxInfos is decoded by its own overload between
		// NormalTicketRemainSec and RewardExp, so the position of RewardExp depends on how much
		// MailBoxInfos consumes.
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.Level);
		ReadStream(reader, out result.Exp);
		ReadStream(reader, out result.SkillPoint);
		ReadStream(reader, out result.Gold);
		ReadStream(reader, out result.Gem);
		ReadStream(reader, out result.NormalTicketCount);
		ReadStream(reader, out result.NormalTicketRemainSec);
		ReadStream(reader, out result.MailBoxInfos);
		ReadStream(reader, out result.RewardExp);
	}

	private static void ReadStream(Reader reader, out RestRewardForMaxLevelRequestPacket result)
	{
		result = new RestRewardForMaxLevelRequestPacket();

		ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out RestRewardForMaxLevelConfirmPacket result)
	{
		result = new RestRewardForMaxLevelConfirmPacket();

		// Gold is read before RewardGold.
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.Gold);
		ReadStream(reader, out result.RewardGold);
	}

	/// <summary>
	/// This is the same prefix as PositionSyncPacket, with RetreatRotationY added as a fourth
	/// field.
	/// </summary>
	private static void ReadStream(Reader reader, out RetreatPacket result)
	{
		result = new RetreatPacket();

		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.Position);
		ReadStream(reader, out result.RotationY);
		ReadStream(reader, out result.RetreatRotationY);
	}

	private static void ReadStream(Reader reader, out ReturnToCreatureSelectRequestPacket result)
	{
		result = new ReturnToCreatureSelectRequestPacket();

		ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out ReturnToCreatreSelectConfirmPacket result)
	{
		result = new ReturnToCreatreSelectConfirmPacket();

		// This confirm's only field is Success.
		ReadStream(reader, out result.Success);
	}

	private static void ReadStream(Reader reader, out RevivePacket result)
	{
		result = new RevivePacket();

		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.Position);
		ReadStream(reader, out result.RotationY);
	}

	private static void ReadStream(Reader reader, out RoyalRankSkillChangeConfirmPacket result)
	{
		result = new RoyalRankSkillChangeConfirmPacket();

		// RoyalRankSkillIndex follows Result. The matching request below reads its own
		// RoyalRankSkillIndex before RequestKey.
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.RoyalRankSkillIndex);
	}

	private static void ReadStream(Reader reader, out RoyalRankSkillChangeRequestPacket result)
	{
		result = new RoyalRankSkillChangeRequestPacket();

		ReadStream(reader, out result.RoyalRankSkillIndex);
		ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out RoyalRankUpConfirmPacket result)
	{
		result = new RoyalRankUpConfirmPacket();

		// RoyalRank is read before RoyalRankExp.
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.RoyalRank);
		ReadStream(reader, out result.RoyalRankExp);
	}

	private static void ReadStream(Reader reader, out RoyalRankUpRequestPacket result)
	{
		result = new RoyalRankUpRequestPacket();

		ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out SealedBookSocketChangeConfirmPacket result)
	{
		result = new SealedBookSocketChangeConfirmPacket();

		// ResultSocketType sits between Result and _ClientUpdater.
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.ResultSocketType);
		ReadStream(reader, out result._ClientUpdater);
	}

	private static void ReadStream(Reader reader, out SealedBookSocketChangeRequestPacket result)
	{
		result = new SealedBookSocketChangeRequestPacket();

		// TargetBookID comes first, then TargetPos, then RequestKey.
		ReadStream(reader, out result.TargetBookID);
		ReadStream(reader, out result.TargetPos);
		ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out SealedBookStoneAppendConfirmPacket result)
	{
		result = new SealedBookStoneAppendConfirmPacket();

		ReadStream(reader, out result.Result);
		ReadStream(reader, out result._ClientUpdater);
	}

	private static void ReadStream(Reader reader, out SealedBookStoneAppendRequestPacket result)
	{
		result = new SealedBookStoneAppendRequestPacket();

		// There are four fields. AppendPos and StackItemTableID lie between the book ID and
		// RequestKey.
		ReadStream(reader, out result.TargetBookID);
		ReadStream(reader, out result.AppendPos);
		ReadStream(reader, out result.StackItemTableID);
		ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out SealedBookStoneRemoveConfirmPacket result)
	{
		result = new SealedBookStoneRemoveConfirmPacket();

		ReadStream(reader, out result.Result);
		ReadStream(reader, out result._ClientUpdater);
	}

	private static void ReadStream(Reader reader, out SealedBookStoneRemoveRequestPacket result)
	{
		result = new SealedBookStoneRemoveRequestPacket();

		ReadStream(reader, out result.TargetBookID);
		// RemovePoss sits in the same second slot that AppendPos and TargetPos occupy in the other
		// sealed book requests. It is decoded by the overload for its declared type.
		ReadStream(reader, out result.RemovePoss);
		ReadStream(reader, out result.RequestKey);
	}

	private static void ReadStream(Reader reader, out SecessionConfirmPacket result)
	{
		result = new SecessionConfirmPacket();

		// Result is the whole payload of this confirm.
		ReadStream(reader, out result.Result);
	}

	private static void ReadStream(Reader reader, out SecessionRequestPacket result)
	{
		result = new SecessionRequestPacket();

		ReadStream(reader, out result.RequestKey);
	}

}
