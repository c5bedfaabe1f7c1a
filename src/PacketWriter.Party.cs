/*
 * Serializes party, battle-sync, proof-tower, rest-reward, royal-rank, sealed-book and account
 * packets into a caller-supplied Writer. Every packet overload runs the same fixed sequence:
 * reserve header space, write the packet's ID narrowed to a 16-bit short, write each field, then
 * call WriteHeader. Each field goes through the WriteStream overload that matches its declared
 * type, or through WriteStreamFields, so nested types and arrays are encoded by other members of
 * this partial class. These methods only decide which fields appear and in what order. No state is
 * kept between calls: everything lives in the Writer passed in, and because the overloads are
 * private they are reached only from other members of PacketWriter.
 */
using System;
using ServerLibrary.Packets;
using UnityEngine;

namespace ServerLibrary.Packets;

/// <summary>
/// Writers that mirror the readers of PacketReader.Party.cs: each writes the same fields, in the same order
/// and widths, as its ReadStream reads them. Packets get the header, the type number and
/// WriteHeader around their fields; nested values and arrays are written bare.
/// </summary>
internal static partial class PacketWriter {
    /// <summary>
    /// Writes the reply to a ranking-league start: Result first, then MatchRoomID.
    /// </summary>
    private static void WriteStream(Writer writer, RankingLeagueStartConfirmPacket val) {
        // Every packet body sits between ReserveHeaderSpace and WriteHeader, with the type number
        // immediately after the reserved space. A field written before the reserve or after
        // WriteHeader would fall outside that bracket and out of step with the mirrored reader.
        writer.ReserveHeaderSpace();
        // The cast narrows the ID to a short. In C#'s default unchecked context, a value outside
        // -32768..32767 wraps silently, so 40000 would go out as -25536.
        writer.Write((short)val.ID);
        // Each WriteStream overload is chosen at compile time from the field's declared type.
        // Changing a field's type therefore changes the bytes written here with no edit to this
        // method.
        WriteStream(writer, val.Result);
        WriteStream(writer, val.MatchRoomID);
        writer.WriteHeader();
    }
    /// <summary>
    /// RequestKey comes after MapID and UseGem. Every request packet in this file that carries a
    /// RequestKey writes it as its last field.
    /// </summary>
    private static void WriteStream(Writer writer, RankingLeagueStartRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.MapID);
        WriteStream(writer, val.UseGem);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// The body is the type number followed only by RequestKey. The StrategyReward, PartyDel,
    /// PartyList, PartyMemberLeave, ProofTowerInfo, RestRewardForMaxLevel, ReturnToCreatureSelect,
    /// RoyalRankUp and Secession requests share this shape and differ only in the ID written.
    /// </summary>
    private static void WriteStream(Writer writer, ReadyToStartRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Result is the whole body, the most common confirm shape in this file. PartyDel, PartyInvite,
    /// PartyJoin, PartyMemberBanish, PartyMemberLeave, PartyPublicJoin, PartyUpdate and Secession
    /// confirms match it apart from the ID.
    /// </summary>
    private static void WriteStream(Writer writer, ReadyToStartConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    /// <summary>
    /// Writes Result, StrategyPoint and StrategyRewardStep, then the _ClientUpdater tail.
    /// PetEvolveConfirm and the three sealed-book confirms also end with that tail.
    /// </summary>
    private static void WriteStream(Writer writer, StrategyRewardConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.StrategyPoint);
        WriteStream(writer, val.StrategyRewardStep);
        // _ClientUpdater is emitted through WriteStreamFields rather than a WriteStream overload.
        // Its bytes therefore come from that method's encoding, not the overload used for the
        // fields before it.
        WriteStreamFields(writer, val._ClientUpdater);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, StrategyRewardRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// spawnIndex is written before Member. Swapping them would move Member's bytes by the width of
    /// spawnIndex's encoding.
    /// </summary>
    private static void WriteStream(Writer writer, MultiBattleJoinInfoPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.spawnIndex);
        WriteStream(writer, val.Member);
        writer.WriteHeader();
    }
    /// <summary>
    /// This confirm reports a Success field where most confirms here write Result. The encoding
    /// follows Success's declared type.
    /// </summary>
    private static void WriteStream(Writer writer, MultiBattleTotalOffenseConfirm val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, MultiBattleTotalOffenseRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.TotalOffense);
        writer.WriteHeader();
    }
    /// <summary>
    /// NetID is the first field after the type number in every groggy, target-change, damage, buff,
    /// position-sync, retreat and revive packet in this file. Here AttackerNetID follows it.
    /// </summary>
    private static void WriteStream(Writer writer, NotifyGroggyAttackMorePacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.AttackerNetID);
        writer.WriteHeader();
    }
    /// <summary>
    /// Has the same body as NotifyGroggySuccessPacket: a single NetID. Only the type number written
    /// first tells the two apart.
    /// </summary>
    private static void WriteStream(Writer writer, NotifyGroggyFailPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, NotifyGroggySuccessPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        writer.WriteHeader();
    }
    /// <summary>
    /// TargetNetID follows NetID. A reader that takes the first id as the target would swap the two
    /// entities.
    /// </summary>
    private static void WriteStream(Writer writer, NotifyTargetChangePacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.TargetNetID);
        writer.WriteHeader();
    }
    /// <summary>
    /// Shares NetID, AttackerNetID, IsCritical and Damage with RequestDamagePacket, in the same
    /// order. It then inserts Hp before IsLongRange and appends ExplorationMonsterID, so from the
    /// fifth field on the two bodies no longer line up.
    /// </summary>
    private static void WriteStream(Writer writer, OnDamagedPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.AttackerNetID);
        WriteStream(writer, val.IsCritical);
        WriteStream(writer, val.Damage);
        WriteStream(writer, val.Hp);
        WriteStream(writer, val.IsLongRange);
        WriteStream(writer, val.ExplorationMonsterID);
        writer.WriteHeader();
    }
    /// <summary>
    /// Writes five fields: CombatType, MapID, UsingBless, InfoTime and RequestKey.
    /// ProofTowerStartRequest keeps MapID and UsingBless in the same relative order but drops
    /// CombatType and InfoTime.
    /// </summary>
    private static void WriteStream(Writer writer, PartyBattleStartRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.CombatType);
        WriteStream(writer, val.MapID);
        WriteStream(writer, val.UsingBless);
        WriteStream(writer, val.InfoTime);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Result and CancelInfos are followed by RequiredGem. PartyBattleCancelFromServerNotify writes
    /// the same first two fields and stops there.
    /// </summary>
    private static void WriteStream(Writer writer, PartyBattleStartConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        // CancelInfos is encoded entirely by its own WriteStream overload, including any element
        // count that overload emits.
        WriteStream(writer, val.CancelInfos);
        WriteStream(writer, val.RequiredGem);
        writer.WriteHeader();
    }
    /// <summary>
    /// MapID precedes RoomID, both written through the overloads of their declared types.
    /// </summary>
    private static void WriteStream(Writer writer, PartyBattleStartFromServerNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.MapID);
        WriteStream(writer, val.RoomID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, PartyBattleCancelFromServerNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.CancelInfos);
        writer.WriteHeader();
    }
    /// <summary>
    /// Message is the only field. The server notify form keeps Message last and puts PartyID,
    /// UserID and ClassID ahead of it.
    /// </summary>
    private static void WriteStream(Writer writer, PartyChatPackets val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Message);
        writer.WriteHeader();
    }
    /// <summary>
    /// The sender is identified by UserID and ClassID together. PartyPublicJoinAcceptRequest pairs
    /// the same two kinds of value.
    /// </summary>
    private static void WriteStream(Writer writer, PartyChatFromServerNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.PartyID);
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.ClassID);
        WriteStream(writer, val.Message);
        writer.WriteHeader();
    }
    /// <summary>
    /// PartyCreateRequest and PartyUpdateRequest write PartyName, PartyOption and RequestKey in
    /// identical order. PartyUpdateFromServerNotify repeats the first two without the key.
    /// </summary>
    private static void WriteStream(Writer writer, PartyCreateRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.PartyName);
        WriteStream(writer, val.PartyOption);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Returns the new PartyID after Result. On any Result the field is still written, so the body
    /// length does not depend on the outcome.
    /// </summary>
    private static void WriteStream(Writer writer, PartyCreateConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.PartyID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, PartyDelRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, PartyDelConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    /// <summary>
    /// No fields follow the type number. The two-byte ID alone is the whole body, as in
    /// MultiBattlePvpLeagueStartPacket.
    /// </summary>
    private static void WriteStream(Writer writer, PartyDelFromServerNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        writer.WriteHeader();
    }
    /// <summary>
    /// Invitee is written before RequestKey through the overload of its declared type.
    /// </summary>
    private static void WriteStream(Writer writer, PartyInviteRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Invitee);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, PartyInviteConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    /// <summary>
    /// PartyInfo is the only field, encoded by its own overload.
    /// </summary>
    private static void WriteStream(Writer writer, PartyInviteFromServerNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.PartyInfo);
        writer.WriteHeader();
    }
    /// <summary>
    /// Matches PartyPublicJoinRequest except for IsAccept, placed between PartyID and RequestKey.
    /// The two bodies therefore diverge at the third field.
    /// </summary>
    private static void WriteStream(Writer writer, PartyJoinRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.OwnerID);
        WriteStream(writer, val.PartyID);
        WriteStream(writer, val.IsAccept);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, PartyJoinConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    /// <summary>
    /// IsAccept comes before InviteeCreatureInfo. PartyPublicJoinAcceptFromServerNotify uses the
    /// opposite order, writing PartyInfo before IsAccept.
    /// </summary>
    private static void WriteStream(Writer writer, PartyJoinFromServerNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.IsAccept);
        WriteStream(writer, val.InviteeCreatureInfo);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, PartyListRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// PartyList follows Result, and its length and element layout come from the PartyList
    /// overload.
    /// </summary>
    private static void WriteStream(Writer writer, PartyListConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.PartyList);
        writer.WriteHeader();
    }
    /// <summary>
    /// The Add notify sends a full Member, while the Del notify below sends only a UserID.
    /// </summary>
    private static void WriteStream(Writer writer, PartyMemberAddFromServerNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Member);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, PartyMemberDelFromServerNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.UserID);
        writer.WriteHeader();
    }
    /// <summary>
    /// Reason follows Member, so a reader must consume the whole Member encoding before it can
    /// reach Reason.
    /// </summary>
    private static void WriteStream(Writer writer, PartyMemberUpdateFromServerNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Member);
        WriteStream(writer, val.Reason);
        writer.WriteHeader();
    }
    /// <summary>
    /// The banish target is named by UserID, written before RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, PartyMemberBanishRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, PartyMemberBanishConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, PartyMemberLeaveRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, PartyMemberLeaveConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    /// <summary>
    /// Writes the requester's UserID and ClassID, the IsAccept decision, then RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, PartyPublicJoinAcceptRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.JoinRequesterUserID);
        WriteStream(writer, val.JoinRequesterClassID);
        WriteStream(writer, val.IsAccept);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Member follows Result and is written on every outcome, because nothing here branches on
    /// Result.
    /// </summary>
    private static void WriteStream(Writer writer, PartyPublicJoinAcceptConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.Member);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, PartyPublicJoinAcceptFromServerNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.PartyInfo);
        WriteStream(writer, val.IsAccept);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, PartyPublicJoinRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.OwnerID);
        WriteStream(writer, val.PartyID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, PartyPublicJoinConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    /// <summary>
    /// RequesterCreatureInfo is the only field, written through its own overload.
    /// </summary>
    private static void WriteStream(Writer writer, PartyPublicJoinFromServerNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequesterCreatureInfo);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, PartyUpdateRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.PartyName);
        WriteStream(writer, val.PartyOption);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, PartyUpdateConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    /// <summary>
    /// Carries PartyName and PartyOption with no Result or RequestKey, since it is a server notify.
    /// </summary>
    private static void WriteStream(Writer writer, PartyUpdateFromServerNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.PartyName);
        WriteStream(writer, val.PartyOption);
        writer.WriteHeader();
    }
    /// <summary>
    /// PetID1 is written before PetID2, so swapping the arguments swaps the two pets on the wire.
    /// </summary>
    private static void WriteStream(Writer writer, PetEvolveRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.PetID1);
        WriteStream(writer, val.PetID2);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, PetEvolveConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStreamFields(writer, val._ClientUpdater);
        writer.WriteHeader();
    }
    /// <summary>
    /// Ping carries a single Ask field and, unlike the other requests, no RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, PingPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Ask);
        writer.WriteHeader();
    }
    /// <summary>
    /// PlatformTypeList follows Result, and its encoding comes from its own overload.
    /// </summary>
    private static void WriteStream(Writer writer, AddLoginAccountConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.PlatformTypeList);
        writer.WriteHeader();
    }
    /// <summary>
    /// Writes NewAccessToken, then Platform_ID, then RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, AddLoginAccountRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NewAccessToken);
        WriteStream(writer, val.Platform_ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Writes NetID, Position and RotationY. RevivePacket writes the same three fields in the same
    /// order, and RetreatPacket appends RetreatRotationY after them.
    /// </summary>
    private static void WriteStream(Writer writer, PositionSyncPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.RotationY);
        writer.WriteHeader();
    }
    /// <summary>
    /// IsClear is the first field here, but ProofTowerEndConfirm writes it near the end, after
    /// PotionStackItem2. The two layouts cannot share field offsets.
    /// </summary>
    private static void WriteStream(Writer writer, ProofTowerEndRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.IsClear);
        WriteStream(writer, val.BattleResult);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Writes eleven fields in a fixed order. Gold and Gem come right after Result, and HonorPoint
    /// is last. Each item or collection field is encoded by its own overload, so the body length
    /// varies with their content.
    /// </summary>
    private static void WriteStream(Writer writer, ProofTowerEndConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.Gem);
        WriteStream(writer, val.GachaResult);
        WriteStream(writer, val.InventoryItem);
        WriteStream(writer, val.StackInventoryItem);
        WriteStream(writer, val.RestSeconds);
        WriteStream(writer, val.PotionStackItem);
        WriteStream(writer, val.PotionStackItem2);
        WriteStream(writer, val.IsClear);
        WriteStream(writer, val.HonorPoint);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ProofTowerInfoRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// LastClearMapID is the only field after Result.
    /// </summary>
    private static void WriteStream(Writer writer, ProofTowerInfoConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.LastClearMapID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ProofTowerStartRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.MapID);
        WriteStream(writer, val.UsingBless);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Writes TicketCount, RemainSec, Gold, Gem, then TimeOptionInfos.
    /// MultiBattlePvpLeagueMemberInfoPacket writes TicketCount, RemainSec and Gem in that order,
    /// with no Gold.
    /// </summary>
    private static void WriteStream(Writer writer, ProofTowerStartConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.TicketCount);
        WriteStream(writer, val.RemainSec);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.Gem);
        WriteStream(writer, val.TimeOptionInfos);
        writer.WriteHeader();
    }
    /// <summary>
    /// Writes PvpSide first, then MyInfo and EnemyInfo, then ticket and gem values, and AIPlay
    /// last.
    /// </summary>
    private static void WriteStream(Writer writer, MultiBattlePvpLeagueMemberInfoPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.PvpSide);
        WriteStream(writer, val.MyInfo);
        WriteStream(writer, val.EnemyInfo);
        WriteStream(writer, val.TicketCount);
        WriteStream(writer, val.RemainSec);
        WriteStream(writer, val.Gem);
        WriteStream(writer, val.AIPlay);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, MultiBattlePvpLeagueStartPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        writer.WriteHeader();
    }
    /// <summary>
    /// Reports Success rather than Result, followed by ReconnectInfo.
    /// </summary>
    private static void WriteStream(Writer writer, ReconnectAuthorizeConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        WriteStream(writer, val.ReconnectInfo);
        writer.WriteHeader();
    }
    /// <summary>
    /// The only request in this file without a RequestKey. It writes UserID, InstantKey and
    /// TutorialSequence instead.
    /// </summary>
    private static void WriteStream(Writer writer, ReconnectAuthorizeRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.InstantKey);
        WriteStream(writer, val.TutorialSequence);
        writer.WriteHeader();
    }
    /// <summary>
    /// Names the buff by NetID and BuffTypeID only.
    /// </summary>
    private static void WriteStream(Writer writer, RemoveBuffPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.BuffTypeID);
        writer.WriteHeader();
    }
    /// <summary>
    /// RequestBuffPacket starts with NetID and OriginNetID, then the buff description: type, level,
    /// ProbabilityPerTT, CurrentGeneration and SeedDamage. RemoveBuffPacket uses just the NetID and
    /// BuffTypeID pair.
    /// </summary>
    private static void WriteStream(Writer writer, RequestBuffPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.OriginNetID);
        WriteStream(writer, val.BuffTypeID);
        WriteStream(writer, val.BuffLevel);
        WriteStream(writer, val.ProbabilityPerTT);
        WriteStream(writer, val.CurrentGeneration);
        WriteStream(writer, val.SeedDamage);
        writer.WriteHeader();
    }
    /// <summary>
    /// Unlike OnDamagedPacket, this writes no Hp or ExplorationMonsterID, and IsLongRange directly
    /// follows Damage.
    /// </summary>
    private static void WriteStream(Writer writer, RequestDamagePacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.AttackerNetID);
        WriteStream(writer, val.IsCritical);
        WriteStream(writer, val.Damage);
        WriteStream(writer, val.IsLongRange);
        writer.WriteHeader();
    }
    /// <summary>
    /// Type and UsedRestMinutesForReward precede RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, RestRewardRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Type);
        WriteStream(writer, val.UsedRestMinutesForReward);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Writes ten fields after the type number, from Result to RewardExp. MailBoxInfos is the only
    /// collection-like field and sits second to last, so everything before it has offsets
    /// independent of the mailbox content.
    /// </summary>
    private static void WriteStream(Writer writer, RestRewardConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.Level);
        WriteStream(writer, val.Exp);
        WriteStream(writer, val.SkillPoint);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.Gem);
        WriteStream(writer, val.NormalTicketCount);
        WriteStream(writer, val.NormalTicketRemainSec);
        WriteStream(writer, val.MailBoxInfos);
        WriteStream(writer, val.RewardExp);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, RestRewardForMaxLevelRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Writes the updated Gold before RewardGold, both after Result.
    /// </summary>
    private static void WriteStream(Writer writer, RestRewardForMaxLevelConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.RewardGold);
        writer.WriteHeader();
    }
    /// <summary>
    /// Adds RetreatRotationY after the NetID, Position and RotationY triple that PositionSyncPacket
    /// uses.
    /// </summary>
    private static void WriteStream(Writer writer, RetreatPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.RotationY);
        WriteStream(writer, val.RetreatRotationY);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ReturnToCreatureSelectRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Writes a single Success field, like ReconnectAuthorizeConfirm.
    /// </summary>
    private static void WriteStream(Writer writer, ReturnToCreatreSelectConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, RevivePacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.RotationY);
        writer.WriteHeader();
    }
    /// <summary>
    /// Echoes RoyalRankSkillIndex after Result, the same field the matching request writes before
    /// its RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, RoyalRankSkillChangeConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.RoyalRankSkillIndex);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, RoyalRankSkillChangeRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RoyalRankSkillIndex);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Writes RoyalRank and RoyalRankExp after Result.
    /// </summary>
    private static void WriteStream(Writer writer, RoyalRankUpConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.RoyalRank);
        WriteStream(writer, val.RoyalRankExp);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, RoyalRankUpRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Writes ResultSocketType between Result and the _ClientUpdater tail.
    /// </summary>
    private static void WriteStream(Writer writer, SealedBookSocketChangeConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.ResultSocketType);
        WriteStreamFields(writer, val._ClientUpdater);
        writer.WriteHeader();
    }
    /// <summary>
    /// Each sealed-book request starts with TargetBookID. A position field follows: TargetPos here,
    /// AppendPos or RemovePoss in the others.
    /// </summary>
    private static void WriteStream(Writer writer, SealedBookSocketChangeRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.TargetBookID);
        WriteStream(writer, val.TargetPos);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, SealedBookStoneAppendConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStreamFields(writer, val._ClientUpdater);
        writer.WriteHeader();
    }
    /// <summary>
    /// Writes AppendPos, then StackItemTableID, then RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, SealedBookStoneAppendRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.TargetBookID);
        WriteStream(writer, val.AppendPos);
        WriteStream(writer, val.StackItemTableID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, SealedBookStoneRemoveConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStreamFields(writer, val._ClientUpdater);
        writer.WriteHeader();
    }
    /// <summary>
    /// RemovePoss is encoded by the overload for its declared type, including any count that
    /// overload emits.
    /// </summary>
    private static void WriteStream(Writer writer, SealedBookStoneRemoveRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.TargetBookID);
        WriteStream(writer, val.RemovePoss);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, SecessionConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, SecessionRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
}
