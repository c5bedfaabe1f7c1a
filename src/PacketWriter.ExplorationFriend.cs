/*
 * Serializes whole packets for exploration, zones, extinct stages, free-for-all battles, friends,
 * guilds and combat events into a Writer. Every overload uses the same frame: ReserveHeaderSpace,
 * the packet's ID narrowed to a two-byte short, its fields through the value overloads of the
 * partial class, then WriteHeader. Each field's width comes from the overload chosen by its
 * declared type, so the body layout is just the order of the calls. Every request packet here ends
 * with RequestKey, and confirm packets lead with Result, Success or both.
 */
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets;

/// <summary>
/// Writers that mirror the readers of PacketReader.ExplorationFriend.cs: each writes the same fields, in the same order
/// and widths, as its ReadStream reads them. Packets get the header, the type number and
/// WriteHeader around their fields; nested values and arrays are written bare.
/// </summary>
internal static partial class PacketWriter {
    /// <summary>
    /// The reserve and write calls bracket the body. ReserveHeaderSpace comes before the ID so the
    /// header sits in front of it, and WriteHeader comes after the last field so it runs with the
    /// whole body already in the writer. Moving any field write after WriteHeader would put it
    /// outside that bracket.
    /// </summary>
    private static void WriteStream(Writer writer, ExplorationInfoRequestPacket val) {
        writer.ReserveHeaderSpace();
        // The ID is narrowed to two bytes. An ID above 32767 would wrap to a negative short under
        // the default unchecked cast, so IDs must fit that range to arrive intact.
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Result goes before ZoneID, so a reader checks the outcome before reading which zone it
    /// applies to.
    /// </summary>
    private static void WriteStream(Writer writer, ExplorationMonsterSpawnConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.ZoneID);
        writer.WriteHeader();
    }
    /// <summary>
    /// ZoneID, then MonsterInfos through the overload for its declared type; for an array that
    /// means a size prefix and then the elements, before the trailing RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, ExplorationMonsterSpawnRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ZoneID);
        WriteStream(writer, val.MonsterInfos);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ExplorationPickUpItemConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    /// <summary>
    /// Four fields after the ID: PicUpItemID, PickUpCount, TriggerEventID, then the RequestKey that
    /// closes every request packet here.
    /// </summary>
    private static void WriteStream(Writer writer, ExplorationPickUpItemRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.PicUpItemID);
        WriteStream(writer, val.PickUpCount);
        WriteStream(writer, val.TriggerEventID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Result, then the room id and HallOfFameRank. These two are always written, whatever Result
    /// holds, so the reader must consume them even on a failure result.
    /// </summary>
    private static void WriteStream(Writer writer, ExplorationStartConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.MatchRoomID);
        WriteStream(writer, val.HallOfFameRank);
        writer.WriteHeader();
    }
    /// <summary>
    /// The two flags UsingBless and UseGem sit between MapID and RequestKey; adding a flag here
    /// would shift where the reader finds RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, ExplorationStartRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.OpponentID);
        WriteStream(writer, val.MatchRoomID);
        WriteStream(writer, val.MapID);
        WriteStream(writer, val.UsingBless);
        WriteStream(writer, val.UseGem);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Thirteen fields: host flag and own NetID, then the member, spawn-index and position lists,
    /// the start flag, the trigger condition and its event ids, the ticket data, Gold and Gem, and
    /// TimeOptionInfos last. Every list keeps its slot even when empty, writing at least its size
    /// prefix.
    /// </summary>
    private static void WriteStream(Writer writer, MultiBattleExplorationMemberInfoPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.IsHost);
        WriteStream(writer, val.MyNetID);
        WriteStream(writer, val.Members);
        WriteStream(writer, val.MemberSpawnIndexs);
        WriteStream(writer, val.Positions);
        WriteStream(writer, val.IsStart);
        WriteStream(writer, val.TriggerCondition);
        WriteStream(writer, val.TriggerEventIDs);
        WriteStream(writer, val.TicketCount);
        WriteStream(writer, val.TicketRemainTime);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.Gem);
        WriteStream(writer, val.TimeOptionInfos);
        writer.WriteHeader();
    }
    /// <summary>
    /// Twenty-five fields: Result, progression (Level, Exp, SkillPoint), the two potion stacks,
    /// currency totals and MvpAkkad, the inventory and gacha lists, pickups and mail, the damage
    /// pair, then the exploration rankings, conditions, trigger ids and kill list. A reader must
    /// consume all of them in this order, because no field is skipped for any result.
    /// </summary>
    private static void WriteStream(Writer writer, MultiBattleExplorationModeEndPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.Level);
        WriteStream(writer, val.Exp);
        WriteStream(writer, val.SkillPoint);
        WriteStream(writer, val.PotionStackItem);
        WriteStream(writer, val.PotionStackItem2);
        WriteStream(writer, val.TotalGold);
        WriteStream(writer, val.TotalGem);
        WriteStream(writer, val.Akkad);
        WriteStream(writer, val.TotalHonorPoint);
        WriteStream(writer, val.RewardGachaResults);
        WriteStream(writer, val.MvpAkkad);
        WriteStream(writer, val.InventoryItems);
        WriteStream(writer, val.StackInventoryItems);
        WriteStream(writer, val.GachaInventoryItems);
        WriteStream(writer, val.GachaStackItems);
        WriteStream(writer, val.GachaResult);
        WriteStream(writer, val.PickUpItems);
        WriteStream(writer, val.MailBoxInfos);
        WriteStream(writer, val.Damage);
        WriteStream(writer, val.TotalDamage);
        WriteStream(writer, val.ExplorationRankingInfos);
        WriteStream(writer, val.ExplorationConditions);
        WriteStream(writer, val.ExplorationEventTriggerIDs);
        WriteStream(writer, val.ExplorationKillMonsters);
        writer.WriteHeader();
    }
    /// <summary>
    /// There is no body: the frame carries only the two-byte ID, so the packet type itself is the
    /// whole message.
    /// </summary>
    private static void WriteStream(Writer writer, MultiBattleExplorationModeStartPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        writer.WriteHeader();
    }
    /// <summary>
    /// Both Result and Success are written, Result first, followed by host flag, zone, the user
    /// NetID list and the monster list.
    /// </summary>
    private static void WriteStream(Writer writer, ZoneEnterConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.Success);
        WriteStream(writer, val.IsHost);
        WriteStream(writer, val.ZoneID);
        WriteStream(writer, val.UserNetIDs);
        WriteStream(writer, val.MonsterInfos);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ZoneEnterRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ZoneID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Success and ZoneID only; unlike the enter confirm there is no Result field.
    /// </summary>
    private static void WriteStream(Writer writer, ZoneLeaveConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        WriteStream(writer, val.ZoneID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ZoneLeaveRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ZoneID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Result, then the ticket counts (remaining and maximum) and the accumulated gem use count.
    /// </summary>
    private static void WriteStream(Writer writer, ExtinctStageCheckConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.RemainTicketCount);
        WriteStream(writer, val.MaxTicketCount);
        WriteStream(writer, val.AccumulatedGemUseCount);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ExtinctStageCheckRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Twenty-five fields. Running totals (Gold, Gem, HonorPoint, Items, StackItems) come early,
    /// the per-stage rewards (RewardItems through GachaResults) come later, and MapID appears near
    /// the end rather than first. The two groups use different names for similar data, so field
    /// order is the only thing that keeps totals and rewards apart.
    /// </summary>
    private static void WriteStream(Writer writer, ExtinctStageConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.Level);
        WriteStream(writer, val.Exp);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.Gem);
        WriteStream(writer, val.HonorPoint);
        WriteStream(writer, val.Items);
        WriteStream(writer, val.StackItems);
        WriteStream(writer, val.ExtinctTicketCount);
        WriteStream(writer, val.ExtinctMaxTicketCount);
        WriteStream(writer, val.AccumulatedGemUseCount);
        WriteStream(writer, val.NormalTicketCount);
        WriteStream(writer, val.NormalTicketRemainSec);
        WriteStream(writer, val.WinExp);
        WriteStream(writer, val.RewardItems);
        WriteStream(writer, val.RewardStackItems);
        WriteStream(writer, val.RewardGold);
        WriteStream(writer, val.RewardGem);
        WriteStream(writer, val.RewardHonorPoint);
        WriteStream(writer, val.GachaResults);
        WriteStream(writer, val.MapID);
        WriteStream(writer, val.SkillPoint);
        WriteStream(writer, val.RestSeconds);
        WriteStream(writer, val.PotionStackItem);
        WriteStream(writer, val.MailBoxInfos);
        writer.WriteHeader();
    }
    /// <summary>
    /// MapID, the cost type, then RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, ExtinctStageRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.MapID);
        WriteStream(writer, val.ExtinctCostType);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Result, ticket counts and gem use, then the remaining Gold and Gem balances after the
    /// purchase.
    /// </summary>
    private static void WriteStream(Writer writer, ExtinctTicketAddConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.RemainTicketCount);
        WriteStream(writer, val.MaxTicketCount);
        WriteStream(writer, val.AccExtinctGemUseCount);
        WriteStream(writer, val.RemainGold);
        WriteStream(writer, val.RemainGem);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, ExtinctTicketAddRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.PurchaseTicketCount);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// The falling unit's NetID, its Position and Direction, then the AttackerNetID.
    /// </summary>
    private static void WriteStream(Writer writer, FallingPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.Direction);
        WriteStream(writer, val.AttackerNetID);
        writer.WriteHeader();
    }
    /// <summary>
    /// Seven fields: NetID, Position, RotationY, the two flight values, then the IsSmash and
    /// IsLongRange flags.
    /// </summary>
    private static void WriteStream(Writer writer, FlyingDefeatResultPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.RotationY);
        WriteStream(writer, val.FlyingTimeRate);
        WriteStream(writer, val.FlyingHeight);
        WriteStream(writer, val.IsSmash);
        WriteStream(writer, val.IsLongRange);
        writer.WriteHeader();
    }
    /// <summary>
    /// The body is a single byte through the Reason overload, so the packet is the reserved header,
    /// two ID bytes and one reason byte.
    /// </summary>
    private static void WriteStream(Writer writer, ForceDisconnectPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.DisconnectReason);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, FreeForAllFriendScoreRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Success, then the Rankers list: a size prefix followed by the entries.
    /// </summary>
    private static void WriteStream(Writer writer, FreeForAllFriendScoreConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        WriteStream(writer, val.Rankers);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, FreeForAllInfoRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Success and the player's own standing first (Ranking, RankScore, TotalUserCount,
    /// MaxSerialKill, IsReward), then the Rankers list, with TicketCount written after the list
    /// rather than before it.
    /// </summary>
    private static void WriteStream(Writer writer, FreeForAllInfoConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        WriteStream(writer, val.Ranking);
        WriteStream(writer, val.RankScore);
        WriteStream(writer, val.TotalUserCount);
        WriteStream(writer, val.MaxSerialKill);
        WriteStream(writer, val.IsReward);
        WriteStream(writer, val.Rankers);
        WriteStream(writer, val.TicketCount);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, FreeForAllStartConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, FreeForAllStartRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.MapID);
        WriteStream(writer, val.UseGem);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Just the NetID of the buff being asked for.
    /// </summary>
    private static void WriteStream(Writer writer, MultiBattleAskBuffTakePacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.BuffNetID);
        writer.WriteHeader();
    }
    /// <summary>
    /// Ten fields: Result, kill stats, RankScore, then the AllScores list, then honor points (base,
    /// bonus, total), and TotalUser and TotalRanking last.
    /// </summary>
    private static void WriteStream(Writer writer, MultiBattleFreeForAllEndPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.KillCount);
        WriteStream(writer, val.MaxSerialKillCount);
        WriteStream(writer, val.RankScore);
        WriteStream(writer, val.AllScores);
        WriteStream(writer, val.BaseHonorPoint);
        WriteStream(writer, val.BonusHonorPoint);
        WriteStream(writer, val.HonorPoint);
        WriteStream(writer, val.TotalUser);
        WriteStream(writer, val.TotalRanking);
        writer.WriteHeader();
    }
    /// <summary>
    /// SpawnIndex, then the Members list, Position, HealthPoint and IsStart, then ticket data and
    /// TotalGem.
    /// </summary>
    private static void WriteStream(Writer writer, MultiBattleFreeForAllMemberInfoPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.SpawnIndex);
        WriteStream(writer, val.Members);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.HealthPoint);
        WriteStream(writer, val.IsStart);
        WriteStream(writer, val.TicketCount);
        WriteStream(writer, val.RemainSec);
        WriteStream(writer, val.TotalGem);
        writer.WriteHeader();
    }
    /// <summary>
    /// Only the Scores list, so the body is its size prefix plus the entries.
    /// </summary>
    private static void WriteStream(Writer writer, MultiBattleFreeForAllScoreNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Scores);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, MultiBattleFreeForAllSerialKillNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.SerialKillCount);
        writer.WriteHeader();
    }
    /// <summary>
    /// TotalDamage, UserCount and ElapsedSec, in that order.
    /// </summary>
    private static void WriteStream(Writer writer, MultiBattleFreeForAllStartPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.TotalDamage);
        WriteStream(writer, val.UserCount);
        WriteStream(writer, val.ElapsedSec);
        writer.WriteHeader();
    }
    /// <summary>
    /// BuffNetID, the Shown flag, then TakerNetID.
    /// </summary>
    private static void WriteStream(Writer writer, MultiBattleShowBuffNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.BuffNetID);
        WriteStream(writer, val.Shown);
        WriteStream(writer, val.TakerNetID);
        writer.WriteHeader();
    }
    /// <summary>
    /// VillageServerID comes first here, while the invite notify below places it after the names.
    /// </summary>
    private static void WriteStream(Writer writer, BattleFriendInviteCancelPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.VillageServerID);
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.UserName);
        WriteStream(writer, val.CreatureName);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, BattleFriendInviteConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    /// <summary>
    /// Seven fields: RoomID and MapID first, then the inviter's UserID and names, then
    /// VillageServerID and TerritoryID.
    /// </summary>
    private static void WriteStream(Writer writer, BattleFriendInviteNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RoomID);
        WriteStream(writer, val.MapID);
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.UserName);
        WriteStream(writer, val.CreatureName);
        WriteStream(writer, val.VillageServerID);
        WriteStream(writer, val.TerritoryID);
        writer.WriteHeader();
    }
    /// <summary>
    /// InviteUserID, then the IsGuildMember and IsAI flags, then RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, BattleFriendInviteRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.InviteUserID);
        WriteStream(writer, val.IsGuildMember);
        WriteStream(writer, val.IsAI);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// The body is one FriendInfo record; FriendInviteNotifyPacket has the identical layout, so
    /// only the ID tells the two apart.
    /// </summary>
    private static void WriteStream(Writer writer, FriendAcceptNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.FriendInfo);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, FriendCancelInviteConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, FriendCancelInviteRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        // InviteeUserID then RequestKey, the same layout as the other single-user friend requests
        // here.
        WriteStream(writer, val.InviteeUserID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, FriendDeleteConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, FriendDeleteRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.DeleteUserID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, FriendDeletedNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.FriendUserID);
        writer.WriteHeader();
    }
    /// <summary>
    /// TargetUserID, then the IsSentInvite flag.
    /// </summary>
    private static void WriteStream(Writer writer, FriendInviteCanceledNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.TargetUserID);
        WriteStream(writer, val.IsSentInvite);
        writer.WriteHeader();
    }
    /// <summary>
    /// Result, then FriendInfo. This matches the RequestFriendAcceptConfirmPacket body, so again
    /// only the ID separates them.
    /// </summary>
    private static void WriteStream(Writer writer, FriendInviteConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.FriendInfo);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, FriendInviteNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.FriendInfo);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, FriendInviteRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.InviteUserID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Result, then the three lists FriendInfos, SendInvitations and ReceiveInviations in that
    /// order, then the Reflush flag. Each list writes at least its size prefix.
    /// </summary>
    private static void WriteStream(Writer writer, FriendOnlineInfoConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.FriendInfos);
        WriteStream(writer, val.SendInvitations);
        WriteStream(writer, val.ReceiveInviations);
        WriteStream(writer, val.Reflush);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, FriendOnlineInfoRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, FriendSendTicketConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, FriendSendTicketRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.FriendUserID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, MoveFriendVillageRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.FriendUserID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Result, then the village connection data: VillageIP, VillagePort, VillageID, then
    /// InstantKey.
    /// </summary>
    private static void WriteStream(Writer writer, MoveFriendVillageConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.VillageIP);
        WriteStream(writer, val.VillagePort);
        WriteStream(writer, val.VillageID);
        WriteStream(writer, val.InstantKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Result, then RandomFriendInfos, written as a size prefix and six-field records.
    /// </summary>
    private static void WriteStream(Writer writer, RandomFriendConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.RandomFriendInfos);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, RandomFriendRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, RequestFriendAcceptConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.FriendInfo);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, RequestFriendAcceptRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.AcceptUserID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, RequestFriendCancelConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, RequestFriendCancelRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.CancelUserID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Success, then ToFriendInfo, written even when Success is false.
    /// </summary>
    private static void WriteStream(Writer writer, SearchUserNameConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        WriteStream(writer, val.ToFriendInfo);
        writer.WriteHeader();
    }
    /// <summary>
    /// The searched Name, then RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, SearchUserNameRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Name);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Success, then the CreatureInfos written through the overload for their declared type.
    /// </summary>
    private static void WriteStream(Writer writer, UserCampMoveConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        WriteStream(writer, val.CreatureInfos);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, UserCampMoveRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Success, CreatureInfo, then CreatureRankingInfo, the nine-field record: LeagueClass and four
    /// rank-and-total pairs.
    /// </summary>
    private static void WriteStream(Writer writer, UserCreatureInfoConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        WriteStream(writer, val.CreatureInfo);
        WriteStream(writer, val.CreatureRankingInfo);
        writer.WriteHeader();
    }
    /// <summary>
    /// UserID and ClassID, then RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, UserCreatureInfoRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.ClassID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Parent NetID, the child's NetID, then ChildIndex.
    /// </summary>
    private static void WriteStream(Writer writer, GiveBirthPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.ChildNetID);
        WriteStream(writer, val.ChildIndex);
        writer.WriteHeader();
    }
    /// <summary>
    /// One field: the NetID.
    /// </summary>
    private static void WriteStream(Writer writer, GroggyRaidPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GroggySkillFailPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.RotationY);
        writer.WriteHeader();
    }
    /// <summary>
    /// The same three fields as GuardStartPacket below, with AttackerNetID added at the end.
    /// </summary>
    private static void WriteStream(Writer writer, GuardCounterPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.RotationY);
        WriteStream(writer, val.AttackerNetID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuardStartPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.RotationY);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuardianRebornRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// _ClientUpdater goes through WriteStreamFields rather than WriteStream, so its bytes follow
    /// that helper's layout, placed between Result and the closing WriteHeader.
    /// </summary>
    private static void WriteStream(Writer writer, GuardianRebornConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStreamFields(writer, val._ClientUpdater);
        writer.WriteHeader();
    }
    /// <summary>
    /// ShopTableID comes first here; the confirm below moves it to the end.
    /// </summary>
    private static void WriteStream(Writer writer, AgitShopActiveRquestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ShopTableID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Result, GuildGold, TotalGem and RemainSec, then ShopTableID last.
    /// </summary>
    private static void WriteStream(Writer writer, AgitShopActiveConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.GuildGold);
        WriteStream(writer, val.TotalGem);
        WriteStream(writer, val.RemainSec);
        WriteStream(writer, val.ShopTableID);
        writer.WriteHeader();
    }
    /// <summary>
    /// UserID then RequestKey; GuildAcceptRequestPacket below has the identical layout, so the ID
    /// is what distinguishes them.
    /// </summary>
    private static void WriteStream(Writer writer, GuildAcceptCancelRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildAcceptCancelConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    /// <summary>
    /// GuildName comes before GuildID, the reverse of FriendInfo, which writes GuildID and then
    /// GuildName; the emblem info follows last.
    /// </summary>
    private static void WriteStream(Writer writer, GuildAcceptNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.GuildName);
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.GuildEmblemMiniInfo);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, GuildAcceptRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
}
