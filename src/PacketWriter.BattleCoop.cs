/*
 * Serializes battle, co-op, dispatch, elemental, exploration and account packets into a Writer by
 * writing their fields in one fixed sequence. Every packet method has the same shape:
 * ReserveHeaderSpace, the packet's ID narrowed to a 16-bit short, one WriteStream or
 * WriteStreamFields call per field, and WriteHeader last. Field writes go to other WriteStream
 * overloads chosen by each field's compile-time type, so nested infos and lists recurse through
 * the same overload set. The Writer is the only shared state, and each method appends to it in
 * strict order, so the byte layout comes entirely from the order of these calls.
 */
namespace ServerLibrary.Packets;

/// <summary>
/// Writers that mirror the readers of PacketReader.BattleCoop.cs: each writes the same fields, in the same order
/// and widths, as its ReadStream reads them. Packets get the header, the type number and
/// WriteHeader around their fields; nested values and arrays are written bare.
/// </summary>
internal static partial class PacketWriter {
    /// <summary>
    /// The largest writer here, with twenty-six fields after the type number. Collections such as
    /// CreatureInfos and MailBoxInfos sit between scalar fields, so a reader reaches ClassID only
    /// after it has consumed all of CreatureInfos. Inserting, removing or moving any line moves
    /// every field after it.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.AuthorizeConfirmPacket val) {
        // This must be the first call, because the type number and every field are appended after
        // the reserved space. WriteHeader at the end is the matching closing call.
        writer.ReserveHeaderSpace();
        // The ID is narrowed to 16 bits. In C#'s default unchecked context a value such as 40000
        // wraps to -25536 instead of throwing, so packet IDs have to fit in -32768..32767 to
        // arrive intact.
        writer.Write((short)val.ID);
        // This packet's status field is named ResultCode, where most confirm writers here use
        // Result, _Result or Success.
        WriteStream(writer, val.ResultCode);
        WriteStream(writer, val.UserName);
        WriteStream(writer, val.CreatureInfos);
        WriteStream(writer, val.ClassID);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.Gem);
        WriteStream(writer, val.MailBoxInfos);
        WriteStream(writer, val.ToFriendInfos);
        WriteStream(writer, val.RequestFriendInfos);
        WriteStream(writer, val.InvitedFriendInfos);
        WriteStream(writer, val.AttendCount);
        WriteStream(writer, val.AttendReward);
        WriteStream(writer, val.AttendRewardID);
        WriteStream(writer, val.AttendInfos);
        WriteStream(writer, val.PurchaseAttendInfos);
        WriteStream(writer, val.HonorPoint);
        WriteStream(writer, val.RewardAvailableMissions);
        WriteStream(writer, val.FreeShopInfos);
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.GuildLeaveRemainSec);
        WriteStream(writer, val.EventInfos);
        WriteStream(writer, val.ServerTime);
        WriteStream(writer, val.UserTicketInfos);
        WriteStream(writer, val._DispatchMapInfos);
        WriteStream(writer, val.AccrueInfo);
        WriteStream(writer, val.SurveyID);
        // This is the closing call for the packet, so every field write must come before it. A new
        // field goes above this line and at the same position in the reader.
        writer.WriteHeader();
    }
    /// <summary>
    /// Writes three fields, UserID, InstanceKey and then the cookie field. Unlike most request
    /// writers in this file, it carries no RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.AuthorizeRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.InstanceKey);
        WriteStream(writer, val.XignCodeCookie);
        writer.WriteHeader();
    }
    /// <summary>
    /// Running totals (Level, Exp, Gold, Gem, HonorPoint) and the per-battle Reward* values are
    /// separate fields, told apart only by position. If two of them share a type, swapping their
    /// lines still compiles but changes what the reader assigns to each.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.BattleEndConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.IsStageCleared);
        WriteStream(writer, val.Level);
        WriteStream(writer, val.Exp);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.Gem);
        WriteStream(writer, val.HonorPoint);
        WriteStream(writer, val.Items);
        WriteStream(writer, val.StackItems);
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
        WriteStream(writer, val.MapClearLevel);
        WriteStream(writer, val.SkillPoint);
        WriteStream(writer, val.RestSeconds);
        // PotionStackItem and PotionStackItem2 are two separate fields written back to back. Both
        // MultiBattle end writers write the same pair in the same order.
        WriteStream(writer, val.PotionStackItem);
        WriteStream(writer, val.PotionStackItem2);
        WriteStream(writer, val.MailBoxInfos);
        writer.WriteHeader();
    }
    /// <summary>
    /// RequestKey is written last here, as it is in every request writer in this file that has one.
    /// Its position after all other fields is part of the layout.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.BattleEndRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.IsStageCleared);
        WriteStream(writer, val.WinExp);
        WriteStream(writer, val.CatchMonsters);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.CatchGoldenToad);
        WriteStream(writer, val.PlayTimeSec);
        WriteStream(writer, val.BattleResult);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// The reply holds just Result and then RemainGem, while the matching request below sends only
    /// RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.BattleReviveConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.RemainGem);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.BattleReviveRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// The two ID lists, BossDropItemIDs then SemiBossDropItemIDs, come first, followed by
    /// GoldenToadDropInfo and GoldenToad as separate fields. The closing run of TicketCount,
    /// RemainSec, Gold, Gem and TimeOptionInfos matches the end of both MultiBattle member-info
    /// writers.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.BattleStartConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.BossDropItemIDs);
        WriteStream(writer, val.SemiBossDropItemIDs);
        WriteStream(writer, val.GoldenToadDropInfo);
        WriteStream(writer, val.GoldenToad);
        WriteStream(writer, val.TicketCount);
        WriteStream(writer, val.RemainSec);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.Gem);
        WriteStream(writer, val.TimeOptionInfos);
        writer.WriteHeader();
    }
    /// <summary>
    /// UsingBless sits between MapID and RequestKey here. CoopBattleStartRequestPacket writes
    /// OpponentID and RoomID before it, so the two request layouts are not interchangeable.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.BattleStartRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.MapID);
        WriteStream(writer, val.UsingBless);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// BlockedPacket and BlockingPacket below write the same NetID, Position, RotationY layout.
    /// Only the type number written on the next line tells a reader which one it has.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.BlockedPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.RotationY);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.BlockingPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.RotationY);
        writer.WriteHeader();
    }
    /// <summary>
    /// The overload used for Value is picked by its declared type. Changing that type changes how
    /// many bytes Value takes, and that shifts nothing else only because it is the last field.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.ChangeHpWithBuffPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Value);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.NameChangeConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        writer.WriteHeader();
    }
    /// <summary>
    /// ChangedName is written first, so whatever width its overload produces determines where
    /// MailNO, SelectedClassID and RequestKey land.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.NameChangeRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ChangedName);
        WriteStream(writer, val.MailNO);
        WriteStream(writer, val.SelectedClassID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// The request names the receiver by ReceiverName. WhisperNotifyPacket below writes six
    /// sender-side fields from SenderUserID to Message, and Message comes after the name fields in
    /// both writers.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.WhisperRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ReceiverName);
        WriteStream(writer, val.Message);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.WhisperConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.WhisperNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.SenderUserID);
        WriteStream(writer, val.SenderClassID);
        WriteStream(writer, val.SenderName);
        WriteStream(writer, val.SenderCreatureName);
        WriteStream(writer, val.ChatTitleID);
        WriteStream(writer, val.Message);
        writer.WriteHeader();
    }
    /// <summary>
    /// This carries a NetID in place of a receiver name and has no RequestKey, so its layout is
    /// just NetID then Chat.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.ChatPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Chat);
        writer.WriteHeader();
    }
    /// <summary>
    /// Only Table follows the type number, and its bytes are whatever the overload for Table's
    /// declared type writes.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.CipherPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Table);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.ConnectKeepRewardRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Gem is written before Gold here, while BattleEndConfirmPacket and BattleStartConfirmPacket
    /// write Gold before Gem. Each reader must follow its own packet's order.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.ConnectKeepRewardConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.Gem);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.InventoryItems);
        WriteStream(writer, val.StackInventoryItems);
        WriteStream(writer, val.MailBoxInfos);
        writer.WriteHeader();
    }
    /// <summary>
    /// The layout is Result, MatchRoomID, HallOfFameRank, the same as
    /// CoopEliteBattleStartConfirmPacket, so the two differ on the wire only by type number.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.CoopBattleStartConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.MatchRoomID);
        WriteStream(writer, val.HallOfFameRank);
        writer.WriteHeader();
    }
    /// <summary>
    /// Writes six fields. CoopEliteBattleStartRequestPacket repeats them in the same order and
    /// inserts InfoTime just before RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.CoopBattleStartRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.MapID);
        WriteStream(writer, val.OpponentID);
        WriteStream(writer, val.RoomID);
        WriteStream(writer, val.UsingBless);
        WriteStream(writer, val.UseNormalTicket);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// This packet has no fields, so the header and type number are the whole message and val is
    /// read only for its ID. The same holds for CoopLevelClearPacket, CoopSyncPlayersPosPacket,
    /// CoopTimeoutNotifyPacket, MultiBattleCoopStartPacket, MultiBattleEliteCoopStartPacket and
    /// MultiBattleNoOpponentPacket.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.CoopChangeHostPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        writer.WriteHeader();
    }
    /// <summary>
    /// The status field here is Success, not Result, and it comes before the FriendRankerInfos
    /// collection.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.CoopEliteBattleFriendScoreConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        WriteStream(writer, val.FriendRankerInfos);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.CoopEliteBattleFriendScoreRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// RankerInfos is a collection followed by the scalar TotalUserCount, so a reader finds
    /// TotalUserCount only after the full list. InfoTime closes this reply, and
    /// CoopEliteBattleStartRequestPacket also carries a field named InfoTime.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.CoopEliteBattleInfoConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.MapIDs);
        WriteStream(writer, val.RankScore);
        WriteStream(writer, val.Ranking);
        WriteStream(writer, val.WinCount);
        WriteStream(writer, val.IsReward);
        WriteStream(writer, val.RankerInfos);
        WriteStream(writer, val.TotalUserCount);
        WriteStream(writer, val.TicketCount);
        WriteStream(writer, val.InfoTime);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.CoopEliteBattleInfoRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Result and MapIDs appear in the same order as the first two fields of
    /// CoopEliteBattleInfoConfirmPacket.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.CoopEliteBattleMapIDConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.MapIDs);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.CoopEliteBattleMapIDRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.CoopEliteBattleStartConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.MatchRoomID);
        WriteStream(writer, val.HallOfFameRank);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.CoopEliteBattleStartRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.MapID);
        WriteStream(writer, val.OpponentID);
        WriteStream(writer, val.RoomID);
        WriteStream(writer, val.UsingBless);
        WriteStream(writer, val.UseNormalTicket);
        // InfoTime is the only field that sets this layout apart from
        // CoopBattleStartRequestPacket, and it must stay before RequestKey.
        WriteStream(writer, val.InfoTime);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.CoopLevelClearPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.CoopSyncPlayersPosPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.CoopTimeoutNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.DefenceStartWavePacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.WaveIndex);
        writer.WriteHeader();
    }
    /// <summary>
    /// SpawnLocation and SpawnIndex come before NetID here, whereas most combat writers in this
    /// file put NetID first.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.DefenceWaveMonsterSpawnPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.SpawnLocation);
        WriteStream(writer, val.SpawnIndex);
        WriteStream(writer, val.NetID);
        writer.WriteHeader();
    }
    /// <summary>
    /// Writes twenty-five fields. They open with Result and the VictoryCount, DefeatCount,
    /// WinningStreak record, continue through rewards and inventory, then give the Ranking,
    /// Contribution, Damage and TotalDamage statistics, and end with WithPlayGuildMember.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.MultiBattleCoopEndPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.VictoryCount);
        WriteStream(writer, val.DefeatCount);
        WriteStream(writer, val.WinningStreak);
        WriteStream(writer, val.CoopRewardItemPlayerInfos);
        WriteStream(writer, val.Level);
        WriteStream(writer, val.Exp);
        WriteStream(writer, val.SkillPoint);
        WriteStream(writer, val.TicketCount);
        WriteStream(writer, val.RemainSec);
        WriteStream(writer, val.RestSeconds);
        WriteStream(writer, val.PotionStackItem);
        WriteStream(writer, val.PotionStackItem2);
        WriteStream(writer, val.TotalGold);
        WriteStream(writer, val.TotalGem);
        WriteStream(writer, val.TotalHonorPoint);
        WriteStream(writer, val.RewardGachaResults);
        WriteStream(writer, val.InventoryItems);
        WriteStream(writer, val.StackInventoryItems);
        WriteStream(writer, val.MailBoxInfos);
        WriteStream(writer, val.Ranking);
        WriteStream(writer, val.Contribution);
        WriteStream(writer, val.Damage);
        WriteStream(writer, val.TotalDamage);
        WriteStream(writer, val.WithPlayGuildMember);
        writer.WriteHeader();
    }
    /// <summary>
    /// IsHost comes first and the Members collection follows spawnIndex. The member name spawnIndex
    /// is written as declared.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.MultiBattleCoopMemberInfoPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.IsHost);
        WriteStream(writer, val.spawnIndex);
        WriteStream(writer, val.Members);
        WriteStream(writer, val.TicketCount);
        WriteStream(writer, val.RemainSec);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.Gem);
        WriteStream(writer, val.TimeOptionInfos);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.MultiBattleCoopStartPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        writer.WriteHeader();
    }
    /// <summary>
    /// Score, ScoreList, ContributionList and TotalRanking come first. From Result onward the tail
    /// matches MultiBattleCoopEndPacket field for field, all twenty-five in the same order.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.MultiBattleEliteCoopEndPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Score);
        WriteStream(writer, val.ScoreList);
        WriteStream(writer, val.ContributionList);
        WriteStream(writer, val.TotalRanking);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.VictoryCount);
        WriteStream(writer, val.DefeatCount);
        WriteStream(writer, val.WinningStreak);
        WriteStream(writer, val.CoopRewardItemPlayerInfos);
        WriteStream(writer, val.Level);
        WriteStream(writer, val.Exp);
        WriteStream(writer, val.SkillPoint);
        WriteStream(writer, val.TicketCount);
        WriteStream(writer, val.RemainSec);
        WriteStream(writer, val.RestSeconds);
        WriteStream(writer, val.PotionStackItem);
        WriteStream(writer, val.PotionStackItem2);
        WriteStream(writer, val.TotalGold);
        WriteStream(writer, val.TotalGem);
        WriteStream(writer, val.TotalHonorPoint);
        WriteStream(writer, val.RewardGachaResults);
        WriteStream(writer, val.InventoryItems);
        WriteStream(writer, val.StackInventoryItems);
        WriteStream(writer, val.MailBoxInfos);
        WriteStream(writer, val.Ranking);
        WriteStream(writer, val.Contribution);
        WriteStream(writer, val.Damage);
        WriteStream(writer, val.TotalDamage);
        WriteStream(writer, val.WithPlayGuildMember);
        writer.WriteHeader();
    }
    /// <summary>
    /// This matches MultiBattleCoopMemberInfoPacket field for field, and only the type number
    /// differs.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.MultiBattleEliteCoopMemberInfoPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.IsHost);
        WriteStream(writer, val.spawnIndex);
        WriteStream(writer, val.Members);
        WriteStream(writer, val.TicketCount);
        WriteStream(writer, val.RemainSec);
        WriteStream(writer, val.Gold);
        WriteStream(writer, val.Gem);
        WriteStream(writer, val.TimeOptionInfos);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.MultiBattleEliteCoopStartPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.MultiBattleNoOpponentPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        writer.WriteHeader();
    }
    /// <summary>
    /// FailMsg is written between Result and MailBoxInfos whatever Result holds. No writer in this
    /// file skips a field based on its value, so every field is always present.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.CouponRegisterConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.FailMsg);
        WriteStream(writer, val.MailBoxInfos);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.CouponRegisterRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.CouponCode);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.CreateCreatureRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ClassID);
        WriteStream(writer, val.CreatureName);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// Writes a single CreatureInfo, whereas AuthorizeConfirmPacket writes a CreatureInfos
    /// collection. RemainGold and then MailBoxInfos follow.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.CreateCreatureConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.CreatureInfo);
        WriteStream(writer, val.RemainGold);
        WriteStream(writer, val.MailBoxInfos);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.CreatureTransformPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Index);
        writer.WriteHeader();
    }
    /// <summary>
    /// AttackerNetID comes right after NetID, before Position and RotationY. DeepSleepPacket writes
    /// AttackerNetID after RotationY, so a body copied between the two would misplace fields.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.DeadPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.AttackerNetID);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.RotationY);
        WriteStream(writer, val.DefeatType);
        WriteStream(writer, val.CreatureID);
        writer.WriteHeader();
    }
    /// <summary>
    /// The layout starts with NetID, Position, RotationY and DefeatType, like DeadPacket without
    /// AttackerNetID. Five more fields, from GroggyType to FreezeHighPriority, follow.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.DealResultPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.RotationY);
        WriteStream(writer, val.DefeatType);
        WriteStream(writer, val.GroggyType);
        WriteStream(writer, val.KnockdownTimeMan);
        WriteStream(writer, val.IsLongRange);
        WriteStream(writer, val.StandImmediate);
        WriteStream(writer, val.FreezeHighPriority);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.DeepSleepPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.RotationY);
        WriteStream(writer, val.AttackerNetID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.DefeatOnGroggyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        writer.WriteHeader();
    }
    /// <summary>
    /// TotalStackItems is written before OffsetStackItems, and the reader has to take the two lists
    /// in that order.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.DisassembleConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Result);
        WriteStream(writer, val.TotalStackItems);
        WriteStream(writer, val.OffsetStackItems);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.DisassembleRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ItemID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.DispatchInfoRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.DispatchInfoConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val._DispatchMapInfos);
        writer.WriteHeader();
    }
    /// <summary>
    /// Writes _ClassType first, then _TableMapID and RequestKey. DispatchEndRequestPacket puts
    /// _TableMapID first and adds _OPCode.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.DispatchStartRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val._ClassType);
        WriteStream(writer, val._TableMapID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// _ClientUpdater goes through WriteStreamFields instead of WriteStream, unlike every other
    /// field here. DispatchEndConfirmPacket does the same, and the matching readers must use the
    /// counterpart of that helper.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.DispatchStartConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val._Result);
        WriteStreamFields(writer, val._ClientUpdater);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.DispatchEndRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val._TableMapID);
        WriteStream(writer, val._OPCode);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.DispatchEndConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val._Result);
        WriteStreamFields(writer, val._ClientUpdater);
        writer.WriteHeader();
    }
    /// <summary>
    /// Carries NetID, OriginNetID, AttackerNetID and Depth. ElectricShockPacket below inserts
    /// Position and RotationY after NetID and appends UseMaintainTime and MaintainTime.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.RequestElectricShockPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.OriginNetID);
        WriteStream(writer, val.AttackerNetID);
        WriteStream(writer, val.Depth);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.RequestElectricShockEndPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.AttackerNetID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.ElectricShockPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.RotationY);
        WriteStream(writer, val.OriginNetID);
        WriteStream(writer, val.AttackerNetID);
        WriteStream(writer, val.Depth);
        // UseMaintainTime is written unconditionally and MaintainTime always follows it, whatever
        // UseMaintainTime holds.
        WriteStream(writer, val.UseMaintainTime);
        WriteStream(writer, val.MaintainTime);
        writer.WriteHeader();
    }
    /// <summary>
    /// The global:: prefix resolves the Elemental types from the root namespace. These four writers
    /// take types from that nested namespace but join the same WriteStream overload set.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.Elemental.ElementalChangeRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ClassID);
        WriteStream(writer, val.ElementalType);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.Elemental.ElementalChangeConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val._Result);
        WriteStream(writer, val.ElementalType);
        writer.WriteHeader();
    }
    /// <summary>
    /// Position and StackInventoryItems appear again in the same order in
    /// ElementalLevelupConfirmPacket, placed after ElementalInfos there.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.Elemental.ElementalLevelupRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ElementalType);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.StackInventoryItems);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.Elemental.ElementalLevelupConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val._Result);
        WriteStream(writer, val.ElementalInfos);
        WriteStream(writer, val.Position);
        WriteStream(writer, val.StackInventoryItems);
        WriteStream(writer, val.Gold);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.EventNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.EventInfo);
        writer.WriteHeader();
    }
    /// <summary>
    /// ZoneID is the only field, whereas CoopChangeHostPacket writes none.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.ExplorationChangeHostPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.ZoneID);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.ExplorationConditionUpdateNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.TriggerCondition);
        WriteStream(writer, val.TriggerEventIDs);
        writer.WriteHeader();
    }
    /// <summary>
    /// The DamageDatas collection comes first, then TotalDamage, while the request below sends only
    /// RequestKey.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.ExplorationContributionConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.DamageDatas);
        WriteStream(writer, val.TotalDamage);
        writer.WriteHeader();
    }
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.ExplorationContributionRequestPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.RequestKey);
        writer.WriteHeader();
    }
    /// <summary>
    /// PicupGachaID comes before a single GachaResult, whereas BattleEndConfirmPacket writes a
    /// GachaResults collection.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.ExplorationGachaNotifyPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.PicupGachaID);
        WriteStream(writer, val.GachaResult);
        writer.WriteHeader();
    }
    /// <summary>
    /// Writes Success, then DamageScore, Akkad and ExplorationDayTicket. This last writer follows
    /// the same reserve, ID, fields, WriteHeader sequence as every other packet here.
    /// </summary>
    private static void WriteStream(Writer writer, global::ServerLibrary.Packets.ExplorationInfoConfirmPacket val) {
        writer.ReserveHeaderSpace();
        writer.Write((short)val.ID);
        WriteStream(writer, val.Success);
        WriteStream(writer, val.DamageScore);
        WriteStream(writer, val.Akkad);
        WriteStream(writer, val.ExplorationDayTicket);
        writer.WriteHeader();
    }
}
