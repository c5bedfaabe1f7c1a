/*
 * Turns incoming bytes into battle, co-op, chat, dispatch, elemental and exploration packet
 * objects, one private ReadStream overload per packet type. Each overload creates a fresh packet,
 * then fills its fields one at a time by calling ReadStream again on the same reader. C# overload
 * resolution picks the right reader from each field's declared type, so composite fields pass into
 * other overloads of this partial class. The reader is the only shared state, and each call
 * consumes from it in turn, so the order of calls in a method is that packet's byte layout and
 * must match the sender exactly. No method branches on a value it has read, so every listed field
 * is read on every call; warning CS0219 is turned off for the whole file.
 */
#pragma warning disable 219

namespace ServerLibrary.Packets;

internal static partial class PacketReader
{
	/// <summary>
	/// Reads the login reply in fixed groups: result code and identity, then class and currency,
	/// mail, three friend lists, attendance, honor, missions and free shop, and finally guild,
	/// events, server time, tickets, dispatch maps, AccrueInfo and SurveyID. Whatever ResultCode
	/// holds, all following fields are still read, so the sender must write every one of them or
	/// later fields will pick up the wrong bytes.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.AuthorizeConfirmPacket result)
	{
		// The packet must exist before its members can be passed as out arguments. Since out works
		// only on fields and not on properties, these members must stay fields for every method
		// here to compile.
		result = new global::ServerLibrary.Packets.AuthorizeConfirmPacket();
		
		// ResultCode is read first and is not checked in this method. A reply carrying any code
		// still comes back as a fully read packet.
		PacketReader.ReadStream(reader, out result.ResultCode);
		PacketReader.ReadStream(reader, out result.UserName);
		// CreatureInfos, like the other plural members, is handled by whichever overload matches
		// its declared type. How its element count is stored in the stream is decided there, not
		// here.
		PacketReader.ReadStream(reader, out result.CreatureInfos);
		
		PacketReader.ReadStream(reader, out result.ClassID);
		PacketReader.ReadStream(reader, out result.Gold);
		PacketReader.ReadStream(reader, out result.Gem);
		
		PacketReader.ReadStream(reader, out result.MailBoxInfos);
		
		// The three friend lists are read as separate fields in this order. Swapping two of them
		// would still compile if their types match, but each list would then receive the other's
		// data.
		PacketReader.ReadStream(reader, out result.ToFriendInfos);
		PacketReader.ReadStream(reader, out result.RequestFriendInfos);
		PacketReader.ReadStream(reader, out result.InvitedFriendInfos);
		
		// Attendance state takes five consecutive reads, from AttendCount through
		// PurchaseAttendInfos. Inserting a field inside this block moves the start of HonorPoint
		// and of everything after it.
		PacketReader.ReadStream(reader, out result.AttendCount);
		PacketReader.ReadStream(reader, out result.AttendReward);
		PacketReader.ReadStream(reader, out result.AttendRewardID);
		PacketReader.ReadStream(reader, out result.AttendInfos);
		PacketReader.ReadStream(reader, out result.PurchaseAttendInfos);
		
		PacketReader.ReadStream(reader, out result.HonorPoint);
		
		PacketReader.ReadStream(reader, out result.RewardAvailableMissions);
		PacketReader.ReadStream(reader, out result.FreeShopInfos);
		
		PacketReader.ReadStream(reader, out result.GuildID);
		PacketReader.ReadStream(reader, out result.GuildLeaveRemainSec);
		PacketReader.ReadStream(reader, out result.EventInfos);
		// ServerTime sits between EventInfos and UserTicketInfos. Its encoding comes from the
		// overload for its type, so changing that type changes how many bytes are consumed here.
		PacketReader.ReadStream(reader, out result.ServerTime);
		PacketReader.ReadStream(reader, out result.UserTicketInfos);
		// _DispatchMapInfos keeps its leading underscore as declared. DispatchInfoConfirmPacket
		// reads a member of the same name as its only content.
		PacketReader.ReadStream(reader, out result._DispatchMapInfos);
		PacketReader.ReadStream(reader, out result.AccrueInfo);
		// SurveyID is the last read. Any bytes the sender writes after it stay unconsumed in the
		// reader for the caller.
		PacketReader.ReadStream(reader, out result.SurveyID);
	}
	
	/// <summary>
	/// Reads the login request as UserID, InstanceKey, then XignCodeCookie. Unlike every other type
	/// here named with the RequestPacket suffix, it has no RequestKey field.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.AuthorizeRequestPacket result)
	{
		result = new global::ServerLibrary.Packets.AuthorizeRequestPacket();
		
		PacketReader.ReadStream(reader, out result.UserID);
		PacketReader.ReadStream(reader, out result.InstanceKey);
		PacketReader.ReadStream(reader, out result.XignCodeCookie);
	}
	
	/// <summary>
	/// Reads the end-of-battle reply. The order is: outcome and player totals, owned item lists,
	/// normal ticket state, WinExp, reward amounts and reward lists, gacha results, map progress,
	/// skill point and rest timer, two potion stacks, and mail.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.BattleEndConfirmPacket result)
	{
		result = new global::ServerLibrary.Packets.BattleEndConfirmPacket();
		
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.IsStageCleared);
		PacketReader.ReadStream(reader, out result.Level);
		PacketReader.ReadStream(reader, out result.Exp);
		// Gold, Gem and HonorPoint here are separate members from RewardGold, RewardGem and
		// RewardHonorPoint, which are read later. Both sets arrive in the same packet.
		PacketReader.ReadStream(reader, out result.Gold);
		PacketReader.ReadStream(reader, out result.Gem);
		PacketReader.ReadStream(reader, out result.HonorPoint);
		
		// Items and StackItems come before RewardItems and RewardStackItems. Each list is read by
		// its own declared type, so moving a pair compiles but shifts the bytes of every field
		// after it.
		PacketReader.ReadStream(reader, out result.Items);
		PacketReader.ReadStream(reader, out result.StackItems);
		
		PacketReader.ReadStream(reader, out result.NormalTicketCount);
		PacketReader.ReadStream(reader, out result.NormalTicketRemainSec);
		
		PacketReader.ReadStream(reader, out result.WinExp);
		
		PacketReader.ReadStream(reader, out result.RewardItems);
		PacketReader.ReadStream(reader, out result.RewardStackItems);
		
		PacketReader.ReadStream(reader, out result.RewardGold);
		PacketReader.ReadStream(reader, out result.RewardGem);
		PacketReader.ReadStream(reader, out result.RewardHonorPoint);
		
		// GachaResults follows the reward currencies and comes before MapID and MapClearLevel.
		PacketReader.ReadStream(reader, out result.GachaResults);
		
		PacketReader.ReadStream(reader, out result.MapID);
		PacketReader.ReadStream(reader, out result.MapClearLevel);
		
		PacketReader.ReadStream(reader, out result.SkillPoint);
		PacketReader.ReadStream(reader, out result.RestSeconds);
		// PotionStackItem and PotionStackItem2 are two independent reads. Both are consumed even
		// if one of them carries nothing of use.
		PacketReader.ReadStream(reader, out result.PotionStackItem);
		PacketReader.ReadStream(reader, out result.PotionStackItem2);
		
		PacketReader.ReadStream(reader, out result.MailBoxInfos);
	}
	
	/// <summary>
	/// Reads the client's battle report, from IsStageCleared through BattleResult. Like every
	/// RequestPacket here except the authorize request, it reads RequestKey last.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.BattleEndRequestPacket result)
	{
		result = new global::ServerLibrary.Packets.BattleEndRequestPacket();
		
		PacketReader.ReadStream(reader, out result.IsStageCleared);
		PacketReader.ReadStream(reader, out result.WinExp);
		// CatchMonsters and CatchGoldenToad are not adjacent, because Gold is read between them.
		// The order matters more than the grouping by name.
		PacketReader.ReadStream(reader, out result.CatchMonsters);
		PacketReader.ReadStream(reader, out result.Gold);
		PacketReader.ReadStream(reader, out result.CatchGoldenToad);
		PacketReader.ReadStream(reader, out result.PlayTimeSec);
		PacketReader.ReadStream(reader, out result.BattleResult);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	
	/// <summary>
	/// Reads the revive reply: Result, then RemainGem.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.BattleReviveConfirmPacket result)
	{
		result = new global::ServerLibrary.Packets.BattleReviveConfirmPacket();
		
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.RemainGem);
	}
	
	/// <summary>
	/// The revive request carries only RequestKey.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.BattleReviveRequestPacket result)
	{
		result = new global::ServerLibrary.Packets.BattleReviveRequestPacket();
		
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	
	/// <summary>
	/// Reads the battle start reply: Result, the boss and semi-boss drop ID lists, two golden toad
	/// fields, and then a five-field tail of ticket, currency and time options.
	/// MultiBattleCoopMemberInfoPacket ends with the same tail.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.BattleStartConfirmPacket result)
	{
		result = new global::ServerLibrary.Packets.BattleStartConfirmPacket();
		
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.BossDropItemIDs);
		PacketReader.ReadStream(reader, out result.SemiBossDropItemIDs);
		// GoldenToadDropInfo and GoldenToad are read back to back as distinct members.
		PacketReader.ReadStream(reader, out result.GoldenToadDropInfo);
		PacketReader.ReadStream(reader, out result.GoldenToad);
		PacketReader.ReadStream(reader, out result.TicketCount);
		PacketReader.ReadStream(reader, out result.RemainSec);
		PacketReader.ReadStream(reader, out result.Gold);
		PacketReader.ReadStream(reader, out result.Gem);
		PacketReader.ReadStream(reader, out result.TimeOptionInfos);
	}
	
	/// <summary>
	/// Reads MapID, UsingBless, then RequestKey. For example, a request for one map consumes the
	/// bytes of those three values in exactly that order.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.BattleStartRequestPacket result)
	{
		result = new global::ServerLibrary.Packets.BattleStartRequestPacket();
		
		PacketReader.ReadStream(reader, out result.MapID);
		PacketReader.ReadStream(reader, out result.UsingBless);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	
	/// <summary>
	/// BlockedPacket reads NetID, Position and RotationY. BlockingPacket below has the same layout
	/// in a separate method, so a layout change to one does not carry over to the other.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.BlockedPacket result)
	{
		result = new global::ServerLibrary.Packets.BlockedPacket();
		
		PacketReader.ReadStream(reader, out result.NetID);
		PacketReader.ReadStream(reader, out result.Position);
		PacketReader.ReadStream(reader, out result.RotationY);
	}
	
	/// <summary>
	/// Uses the same three fields and the same order as BlockedPacket above.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.BlockingPacket result)
	{
		result = new global::ServerLibrary.Packets.BlockingPacket();
		
		PacketReader.ReadStream(reader, out result.NetID);
		PacketReader.ReadStream(reader, out result.Position);
		PacketReader.ReadStream(reader, out result.RotationY);
	}
	
	/// <summary>
	/// Reads the target NetID followed by Value.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.ChangeHpWithBuffPacket result)
	{
		result = new global::ServerLibrary.Packets.ChangeHpWithBuffPacket();
		
		PacketReader.ReadStream(reader, out result.NetID);
		PacketReader.ReadStream(reader, out result.Value);
	}
	
	/// <summary>
	/// The name change reply carries only Result.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.NameChangeConfirmPacket result)
	{
		result = new global::ServerLibrary.Packets.NameChangeConfirmPacket();
		
		PacketReader.ReadStream(reader, out result.Result);
	}
	
	/// <summary>
	/// Reads ChangedName, MailNO, SelectedClassID, then RequestKey. ChangedName comes first, unlike
	/// the whisper request, where the receiver's name leads.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.NameChangeRequestPacket result)
	{
		result = new global::ServerLibrary.Packets.NameChangeRequestPacket();
		
		PacketReader.ReadStream(reader, out result.ChangedName);
		PacketReader.ReadStream(reader, out result.MailNO);
		PacketReader.ReadStream(reader, out result.SelectedClassID);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	
	/// <summary>
	/// Reads the receiver's name and the message text, then RequestKey.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.WhisperRequestPacket result)
	{
		result = new global::ServerLibrary.Packets.WhisperRequestPacket();
		
		PacketReader.ReadStream(reader, out result.ReceiverName);
		PacketReader.ReadStream(reader, out result.Message);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	
	/// <summary>
	/// The whisper reply is a single Success field.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.WhisperConfirmPacket result)
	{
		result = new global::ServerLibrary.Packets.WhisperConfirmPacket();
		
		PacketReader.ReadStream(reader, out result.Success);
	}
	
	/// <summary>
	/// The whisper notification carries the sender's identity before the message: user ID, class
	/// ID, name, creature name and chat title. Message is read last, after ChatTitleID.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.WhisperNotifyPacket result)
	{
		result = new global::ServerLibrary.Packets.WhisperNotifyPacket();
		
		PacketReader.ReadStream(reader, out result.SenderUserID);
		PacketReader.ReadStream(reader, out result.SenderClassID);
		PacketReader.ReadStream(reader, out result.SenderName);
		
		PacketReader.ReadStream(reader, out result.SenderCreatureName);
		PacketReader.ReadStream(reader, out result.ChatTitleID);
		
		PacketReader.ReadStream(reader, out result.Message);
	}
	
	/// <summary>
	/// Reads the speaker's NetID followed by the Chat content.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.ChatPacket result)
	{
		result = new global::ServerLibrary.Packets.ChatPacket();
		
		PacketReader.ReadStream(reader, out result.NetID);
		PacketReader.ReadStream(reader, out result.Chat);
	}
	
	/// <summary>
	/// Reads a single Table member. Its format and length are handled entirely by the overload for
	/// its declared type.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.CipherPacket result)
	{
		result = new global::ServerLibrary.Packets.CipherPacket();
		
		PacketReader.ReadStream(reader, out result.Table);
	}
	
	/// <summary>
	/// The connection-keep reward request carries only RequestKey.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.ConnectKeepRewardRequestPacket result)
	{
		result = new global::ServerLibrary.Packets.ConnectKeepRewardRequestPacket();
		
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	
	/// <summary>
	/// Reads Result, then Gem before Gold. That is the reverse of the Gold-then-Gem order used in
	/// the battle packets, so copying a block from those methods would swap the two values.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.ConnectKeepRewardConfirmPacket result)
	{
		result = new global::ServerLibrary.Packets.ConnectKeepRewardConfirmPacket();
		
		PacketReader.ReadStream(reader, out result.Result);
		
		PacketReader.ReadStream(reader, out result.Gem);
		PacketReader.ReadStream(reader, out result.Gold);
		
		PacketReader.ReadStream(reader, out result.InventoryItems);
		PacketReader.ReadStream(reader, out result.StackInventoryItems);
		
		PacketReader.ReadStream(reader, out result.MailBoxInfos);
	}
	
	/// <summary>
	/// Reads Result, MatchRoomID and HallOfFameRank. CoopEliteBattleStartConfirmPacket uses the
	/// same three-field layout.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.CoopBattleStartConfirmPacket result)
	{
		result = new global::ServerLibrary.Packets.CoopBattleStartConfirmPacket();
		
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.MatchRoomID);
		PacketReader.ReadStream(reader, out result.HallOfFameRank);
	}
	
	/// <summary>
	/// Reads MapID, OpponentID, RoomID, UsingBless and UseNormalTicket, then RequestKey. The elite
	/// version below inserts InfoTime just before RequestKey.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.CoopBattleStartRequestPacket result)
	{
		result = new global::ServerLibrary.Packets.CoopBattleStartRequestPacket();
		
		PacketReader.ReadStream(reader, out result.MapID);
		PacketReader.ReadStream(reader, out result.OpponentID);
		PacketReader.ReadStream(reader, out result.RoomID);
		PacketReader.ReadStream(reader, out result.UsingBless);
		PacketReader.ReadStream(reader, out result.UseNormalTicket);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	
	/// <summary>
	/// Has no body to read: the method only creates the packet and leaves the reader's position
	/// unchanged.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.CoopChangeHostPacket result)
	{
		result = new global::ServerLibrary.Packets.CoopChangeHostPacket();
	}
	
	/// <summary>
	/// Reads Success, then FriendRankerInfos.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.CoopEliteBattleFriendScoreConfirmPacket result)
	{
		result = new global::ServerLibrary.Packets.CoopEliteBattleFriendScoreConfirmPacket();
		
		PacketReader.ReadStream(reader, out result.Success);
		PacketReader.ReadStream(reader, out result.FriendRankerInfos);
	}
	
	/// <summary>
	/// The friend score request carries only RequestKey.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.CoopEliteBattleFriendScoreRequestPacket result)
	{
		result = new global::ServerLibrary.Packets.CoopEliteBattleFriendScoreRequestPacket();
		
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	
	/// <summary>
	/// Reads the elite co-op status: Result, map IDs, rank score, ranking, win count, reward flag,
	/// ranker list, total user count, ticket count, and finally InfoTime.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.CoopEliteBattleInfoConfirmPacket result)
	{
		result = new global::ServerLibrary.Packets.CoopEliteBattleInfoConfirmPacket();
		
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.MapIDs);
		PacketReader.ReadStream(reader, out result.RankScore);
		PacketReader.ReadStream(reader, out result.Ranking);
		PacketReader.ReadStream(reader, out result.WinCount);
		PacketReader.ReadStream(reader, out result.IsReward);
		PacketReader.ReadStream(reader, out result.RankerInfos);
		PacketReader.ReadStream(reader, out result.TotalUserCount);
		PacketReader.ReadStream(reader, out result.TicketCount);
		// InfoTime is the last field here. The elite start request reads a member of the same name
		// just before its RequestKey.
		PacketReader.ReadStream(reader, out result.InfoTime);
	}
	
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.CoopEliteBattleInfoRequestPacket result)
	{
		result = new global::ServerLibrary.Packets.CoopEliteBattleInfoRequestPacket();
		
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	
	/// <summary>
	/// Reads Result and then MapIDs, the same leading pair as the elite info reply.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.CoopEliteBattleMapIDConfirmPacket result)
	{
		result = new global::ServerLibrary.Packets.CoopEliteBattleMapIDConfirmPacket();
		
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.MapIDs);
	}
	
	/// <summary>
	/// The map ID request carries only RequestKey.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.CoopEliteBattleMapIDRequestPacket result)
	{
		result = new global::ServerLibrary.Packets.CoopEliteBattleMapIDRequestPacket();
		
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	
	/// <summary>
	/// Uses the same layout as CoopBattleStartConfirmPacket: Result, MatchRoomID, HallOfFameRank.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.CoopEliteBattleStartConfirmPacket result)
	{
		result = new global::ServerLibrary.Packets.CoopEliteBattleStartConfirmPacket();
		
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.MatchRoomID);
		PacketReader.ReadStream(reader, out result.HallOfFameRank);
	}
	
	/// <summary>
	/// Matches CoopBattleStartRequestPacket field for field, except that InfoTime is read between
	/// UseNormalTicket and RequestKey.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.CoopEliteBattleStartRequestPacket result)
	{
		result = new global::ServerLibrary.Packets.CoopEliteBattleStartRequestPacket();
		
		PacketReader.ReadStream(reader, out result.MapID);
		PacketReader.ReadStream(reader, out result.OpponentID);
		PacketReader.ReadStream(reader, out result.RoomID);
		PacketReader.ReadStream(reader, out result.UsingBless);
		PacketReader.ReadStream(reader, out result.UseNormalTicket);
		PacketReader.ReadStream(reader, out result.InfoTime);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	
	/// <summary>
	/// Bodiless packet: nothing is read from the reader.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.CoopLevelClearPacket result)
	{
		result = new global::ServerLibrary.Packets.CoopLevelClearPacket();
	}
	
	/// <summary>
	/// Despite its name, this packet reads no data here; only an empty instance is produced.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.CoopSyncPlayersPosPacket result)
	{
		result = new global::ServerLibrary.Packets.CoopSyncPlayersPosPacket();
	}
	
	/// <summary>
	/// Bodiless notification: the reader is not touched.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.CoopTimeoutNotifyPacket result)
	{
		result = new global::ServerLibrary.Packets.CoopTimeoutNotifyPacket();
	}
	
	/// <summary>
	/// Reads a single WaveIndex.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.DefenceStartWavePacket result)
	{
		result = new global::ServerLibrary.Packets.DefenceStartWavePacket();
		
		PacketReader.ReadStream(reader, out result.WaveIndex);
	}
	
	/// <summary>
	/// Reads SpawnLocation and SpawnIndex before NetID. This is one of the few layouts here where
	/// NetID is not the first field.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.DefenceWaveMonsterSpawnPacket result)
	{
		result = new global::ServerLibrary.Packets.DefenceWaveMonsterSpawnPacket();
		
		PacketReader.ReadStream(reader, out result.SpawnLocation);
		PacketReader.ReadStream(reader, out result.SpawnIndex);
		PacketReader.ReadStream(reader, out result.NetID);
	}
	
	/// <summary>
	/// Reads the co-op battle result: win and loss record, per-player reward info, level and exp,
	/// skill point, ticket and rest state, potion stacks, total currencies, gacha results,
	/// inventory and mail, and finally ranking and damage figures.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.MultiBattleCoopEndPacket result)
	{
		result = new global::ServerLibrary.Packets.MultiBattleCoopEndPacket();
		
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.VictoryCount);
		PacketReader.ReadStream(reader, out result.DefeatCount);
		PacketReader.ReadStream(reader, out result.WinningStreak);
		// CoopRewardItemPlayerInfos closes the record group and comes before the player's own
		// Level and Exp.
		PacketReader.ReadStream(reader, out result.CoopRewardItemPlayerInfos);
		
		PacketReader.ReadStream(reader, out result.Level);
		PacketReader.ReadStream(reader, out result.Exp);
		
		PacketReader.ReadStream(reader, out result.SkillPoint);
		
		PacketReader.ReadStream(reader, out result.TicketCount);
		PacketReader.ReadStream(reader, out result.RemainSec);
		PacketReader.ReadStream(reader, out result.RestSeconds);
		PacketReader.ReadStream(reader, out result.PotionStackItem);
		PacketReader.ReadStream(reader, out result.PotionStackItem2);
		
		// The Total currency fields are read here, after the potion stacks and before
		// RewardGachaResults.
		PacketReader.ReadStream(reader, out result.TotalGold);
		PacketReader.ReadStream(reader, out result.TotalGem);
		PacketReader.ReadStream(reader, out result.TotalHonorPoint);
		PacketReader.ReadStream(reader, out result.RewardGachaResults);
		
		PacketReader.ReadStream(reader, out result.InventoryItems);
		PacketReader.ReadStream(reader, out result.StackInventoryItems);
		PacketReader.ReadStream(reader, out result.MailBoxInfos);
		
		// The scoring block is Ranking, Contribution, Damage, TotalDamage and WithPlayGuildMember,
		// and it ends the packet.
		PacketReader.ReadStream(reader, out result.Ranking);
		PacketReader.ReadStream(reader, out result.Contribution);
		PacketReader.ReadStream(reader, out result.Damage);
		PacketReader.ReadStream(reader, out result.TotalDamage);
		PacketReader.ReadStream(reader, out result.WithPlayGuildMember);
	}
	
	/// <summary>
	/// Reads the co-op lobby state: IsHost, spawnIndex (lowercase as declared) and Members. It ends
	/// with the same ticket, currency and time option tail as BattleStartConfirmPacket.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.MultiBattleCoopMemberInfoPacket result)
	{
		result = new global::ServerLibrary.Packets.MultiBattleCoopMemberInfoPacket();
		
		PacketReader.ReadStream(reader, out result.IsHost);
		PacketReader.ReadStream(reader, out result.spawnIndex);
		PacketReader.ReadStream(reader, out result.Members);
		PacketReader.ReadStream(reader, out result.TicketCount);
		PacketReader.ReadStream(reader, out result.RemainSec);
		PacketReader.ReadStream(reader, out result.Gold);
		PacketReader.ReadStream(reader, out result.Gem);
		PacketReader.ReadStream(reader, out result.TimeOptionInfos);
	}
	
	/// <summary>
	/// Bodiless start signal: only the instance is created.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.MultiBattleCoopStartPacket result)
	{
		result = new global::ServerLibrary.Packets.MultiBattleCoopStartPacket();
	}
	
	/// <summary>
	/// Reads four elite score fields first: Score, ScoreList, ContributionList and TotalRanking.
	/// From Result onward, the sequence is identical to MultiBattleCoopEndPacket.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.MultiBattleEliteCoopEndPacket result)
	{
		result = new global::ServerLibrary.Packets.MultiBattleEliteCoopEndPacket();
		
		PacketReader.ReadStream(reader, out result.Score);
		PacketReader.ReadStream(reader, out result.ScoreList);
		PacketReader.ReadStream(reader, out result.ContributionList);
		PacketReader.ReadStream(reader, out result.TotalRanking);
		
		// Result is not the first field in this packet, unlike the non-elite end packet. Code that
		// assumes Result leads would misread this layout.
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.VictoryCount);
		PacketReader.ReadStream(reader, out result.DefeatCount);
		PacketReader.ReadStream(reader, out result.WinningStreak);
		PacketReader.ReadStream(reader, out result.CoopRewardItemPlayerInfos);
		
		PacketReader.ReadStream(reader, out result.Level);
		PacketReader.ReadStream(reader, out result.Exp);
		
		PacketReader.ReadStream(reader, out result.SkillPoint);
		
		PacketReader.ReadStream(reader, out result.TicketCount);
		PacketReader.ReadStream(reader, out result.RemainSec);
		PacketReader.ReadStream(reader, out result.RestSeconds);
		PacketReader.ReadStream(reader, out result.PotionStackItem);
		PacketReader.ReadStream(reader, out result.PotionStackItem2);
		
		PacketReader.ReadStream(reader, out result.TotalGold);
		PacketReader.ReadStream(reader, out result.TotalGem);
		PacketReader.ReadStream(reader, out result.TotalHonorPoint);
		PacketReader.ReadStream(reader, out result.RewardGachaResults);
		
		PacketReader.ReadStream(reader, out result.InventoryItems);
		PacketReader.ReadStream(reader, out result.StackInventoryItems);
		PacketReader.ReadStream(reader, out result.MailBoxInfos);
		
		PacketReader.ReadStream(reader, out result.Ranking);
		PacketReader.ReadStream(reader, out result.Contribution);
		PacketReader.ReadStream(reader, out result.Damage);
		PacketReader.ReadStream(reader, out result.TotalDamage);
		PacketReader.ReadStream(reader, out result.WithPlayGuildMember);
	}
	
	/// <summary>
	/// Has the same layout as MultiBattleCoopMemberInfoPacket, including the lowercase spawnIndex.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.MultiBattleEliteCoopMemberInfoPacket result)
	{
		result = new global::ServerLibrary.Packets.MultiBattleEliteCoopMemberInfoPacket();
		
		PacketReader.ReadStream(reader, out result.IsHost);
		PacketReader.ReadStream(reader, out result.spawnIndex);
		PacketReader.ReadStream(reader, out result.Members);
		PacketReader.ReadStream(reader, out result.TicketCount);
		PacketReader.ReadStream(reader, out result.RemainSec);
		PacketReader.ReadStream(reader, out result.Gold);
		PacketReader.ReadStream(reader, out result.Gem);
		PacketReader.ReadStream(reader, out result.TimeOptionInfos);
	}
	
	/// <summary>
	/// Bodiless elite start signal: the reader is left where it was.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.MultiBattleEliteCoopStartPacket result)
	{
		result = new global::ServerLibrary.Packets.MultiBattleEliteCoopStartPacket();
	}
	
	/// <summary>
	/// Bodiless notice: nothing is consumed from the reader.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.MultiBattleNoOpponentPacket result)
	{
		result = new global::ServerLibrary.Packets.MultiBattleNoOpponentPacket();
	}
	
	/// <summary>
	/// Reads Result, then FailMsg and MailBoxInfos. FailMsg is read whatever Result holds.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.CouponRegisterConfirmPacket result)
	{
		result = new global::ServerLibrary.Packets.CouponRegisterConfirmPacket();
		
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.FailMsg);
		PacketReader.ReadStream(reader, out result.MailBoxInfos);
	}
	
	/// <summary>
	/// Reads CouponCode, then RequestKey.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.CouponRegisterRequestPacket result)
	{
		result = new global::ServerLibrary.Packets.CouponRegisterRequestPacket();
		
		PacketReader.ReadStream(reader, out result.CouponCode);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	
	/// <summary>
	/// Reads ClassID and CreatureName before RequestKey.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.CreateCreatureRequestPacket result)
	{
		result = new global::ServerLibrary.Packets.CreateCreatureRequestPacket();
		
		PacketReader.ReadStream(reader, out result.ClassID);
		PacketReader.ReadStream(reader, out result.CreatureName);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	
	/// <summary>
	/// Reads Result, then the single CreatureInfo, RemainGold and MailBoxInfos.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.CreateCreatureConfirmPacket result)
	{
		result = new global::ServerLibrary.Packets.CreateCreatureConfirmPacket();
		
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.CreatureInfo);
		PacketReader.ReadStream(reader, out result.RemainGold);
		PacketReader.ReadStream(reader, out result.MailBoxInfos);
	}
	
	/// <summary>
	/// Reads NetID, then Index.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.CreatureTransformPacket result)
	{
		result = new global::ServerLibrary.Packets.CreatureTransformPacket();
		
		PacketReader.ReadStream(reader, out result.NetID);
		PacketReader.ReadStream(reader, out result.Index);
	}
	
	/// <summary>
	/// Reads the dead unit's NetID, the AttackerNetID, position and facing, DefeatType, and last
	/// CreatureID.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.DeadPacket result)
	{
		result = new global::ServerLibrary.Packets.DeadPacket();
		
		PacketReader.ReadStream(reader, out result.NetID);
		PacketReader.ReadStream(reader, out result.AttackerNetID);
		PacketReader.ReadStream(reader, out result.Position);
		PacketReader.ReadStream(reader, out result.RotationY);
		PacketReader.ReadStream(reader, out result.DefeatType);
		PacketReader.ReadStream(reader, out result.CreatureID);
	}
	
	/// <summary>
	/// Reads the hit outcome: NetID, position and facing, DefeatType and GroggyType, then
	/// KnockdownTimeMan and three flags. Every flag is read whatever the defeat type is.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.DealResultPacket result)
	{
		result = new global::ServerLibrary.Packets.DealResultPacket();
		
		PacketReader.ReadStream(reader, out result.NetID);
		PacketReader.ReadStream(reader, out result.Position);
		PacketReader.ReadStream(reader, out result.RotationY);
		PacketReader.ReadStream(reader, out result.DefeatType);
		PacketReader.ReadStream(reader, out result.GroggyType);
		PacketReader.ReadStream(reader, out result.KnockdownTimeMan);
		PacketReader.ReadStream(reader, out result.IsLongRange);
		PacketReader.ReadStream(reader, out result.StandImmediate);
		PacketReader.ReadStream(reader, out result.FreezeHighPriority);
	}
	
	/// <summary>
	/// Reads NetID, Position and RotationY before AttackerNetID. In DeadPacket the attacker comes
	/// second instead, so the two layouts are not interchangeable.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.DeepSleepPacket result)
	{
		result = new global::ServerLibrary.Packets.DeepSleepPacket();
		
		PacketReader.ReadStream(reader, out result.NetID);
		PacketReader.ReadStream(reader, out result.Position);
		PacketReader.ReadStream(reader, out result.RotationY);
		PacketReader.ReadStream(reader, out result.AttackerNetID);
	}
	
	/// <summary>
	/// Reads only NetID.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.DefeatOnGroggyPacket result)
	{
		result = new global::ServerLibrary.Packets.DefeatOnGroggyPacket();
		
		PacketReader.ReadStream(reader, out result.NetID);
	}
	
	/// <summary>
	/// Reads Result, TotalStackItems, then OffsetStackItems.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.DisassembleConfirmPacket result)
	{
		result = new global::ServerLibrary.Packets.DisassembleConfirmPacket();
		
		PacketReader.ReadStream(reader, out result.Result);
		PacketReader.ReadStream(reader, out result.TotalStackItems);
		
		PacketReader.ReadStream(reader, out result.OffsetStackItems);
	}
	
	/// <summary>
	/// Reads ItemID, then RequestKey.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.DisassembleRequestPacket result)
	{
		result = new global::ServerLibrary.Packets.DisassembleRequestPacket();
		
		PacketReader.ReadStream(reader, out result.ItemID);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	
	/// <summary>
	/// The dispatch info request carries only RequestKey.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.DispatchInfoRequestPacket result)
	{
		result = new global::ServerLibrary.Packets.DispatchInfoRequestPacket();
		
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	
	/// <summary>
	/// Reads a single _DispatchMapInfos, the same member name that AuthorizeConfirmPacket reads
	/// near its end.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.DispatchInfoConfirmPacket result)
	{
		result = new global::ServerLibrary.Packets.DispatchInfoConfirmPacket();
		
		PacketReader.ReadStream(reader, out result._DispatchMapInfos);
	}
	
	/// <summary>
	/// Reads _ClassType and _TableMapID before RequestKey. The underscore names are kept as
	/// declared.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.DispatchStartRequestPacket result)
	{
		result = new global::ServerLibrary.Packets.DispatchStartRequestPacket();
		
		PacketReader.ReadStream(reader, out result._ClassType);
		PacketReader.ReadStream(reader, out result._TableMapID);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	
	/// <summary>
	/// Reads _Result, then _ClientUpdater. DispatchEndConfirmPacket uses the same two-field layout.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.DispatchStartConfirmPacket result)
	{
		result = new global::ServerLibrary.Packets.DispatchStartConfirmPacket();
		
		PacketReader.ReadStream(reader, out result._Result);
		PacketReader.ReadStream(reader, out result._ClientUpdater);
	}
	
	/// <summary>
	/// Reads _TableMapID, _OPCode, then RequestKey.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.DispatchEndRequestPacket result)
	{
		result = new global::ServerLibrary.Packets.DispatchEndRequestPacket();
		
		PacketReader.ReadStream(reader, out result._TableMapID);
		PacketReader.ReadStream(reader, out result._OPCode);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	
	/// <summary>
	/// Has the same layout as DispatchStartConfirmPacket.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.DispatchEndConfirmPacket result)
	{
		result = new global::ServerLibrary.Packets.DispatchEndConfirmPacket();
		
		PacketReader.ReadStream(reader, out result._Result);
		PacketReader.ReadStream(reader, out result._ClientUpdater);
	}
	
	/// <summary>
	/// Reads NetID, OriginNetID, AttackerNetID, then Depth.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.RequestElectricShockPacket result)
	{
		result = new global::ServerLibrary.Packets.RequestElectricShockPacket();
		
		PacketReader.ReadStream(reader, out result.NetID);
		PacketReader.ReadStream(reader, out result.OriginNetID);
		PacketReader.ReadStream(reader, out result.AttackerNetID);
		PacketReader.ReadStream(reader, out result.Depth);
	}
	
	/// <summary>
	/// Reads NetID and AttackerNetID only.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.RequestElectricShockEndPacket result)
	{
		result = new global::ServerLibrary.Packets.RequestElectricShockEndPacket();
		
		PacketReader.ReadStream(reader, out result.NetID);
		PacketReader.ReadStream(reader, out result.AttackerNetID);
	}
	
	/// <summary>
	/// Extends the request layout: it adds Position and RotationY after NetID, and UseMaintainTime
	/// and MaintainTime after Depth. MaintainTime is read even when UseMaintainTime is false.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.ElectricShockPacket result)
	{
		result = new global::ServerLibrary.Packets.ElectricShockPacket();
		
		PacketReader.ReadStream(reader, out result.NetID);
		PacketReader.ReadStream(reader, out result.Position);
		PacketReader.ReadStream(reader, out result.RotationY);
		PacketReader.ReadStream(reader, out result.OriginNetID);
		PacketReader.ReadStream(reader, out result.AttackerNetID);
		PacketReader.ReadStream(reader, out result.Depth);
		PacketReader.ReadStream(reader, out result.UseMaintainTime);
		PacketReader.ReadStream(reader, out result.MaintainTime);
	}
	
	/// <summary>
	/// The elemental packet types sit in the Elemental sub-namespace, so these overloads are told
	/// apart by full type name. This one reads ClassID, ElementalType, then RequestKey.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.Elemental.ElementalChangeRequestPacket result)
	{
		result = new global::ServerLibrary.Packets.Elemental.ElementalChangeRequestPacket();
		
		PacketReader.ReadStream(reader, out result.ClassID);
		PacketReader.ReadStream(reader, out result.ElementalType);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	
	/// <summary>
	/// Reads _Result, then ElementalType.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.Elemental.ElementalChangeConfirmPacket result)
	{
		result = new global::ServerLibrary.Packets.Elemental.ElementalChangeConfirmPacket();
		
		PacketReader.ReadStream(reader, out result._Result);
		PacketReader.ReadStream(reader, out result.ElementalType);
	}
	
	/// <summary>
	/// Reads ElementalType, Position and StackInventoryItems before RequestKey.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.Elemental.ElementalLevelupRequestPacket result)
	{
		result = new global::ServerLibrary.Packets.Elemental.ElementalLevelupRequestPacket();
		
		PacketReader.ReadStream(reader, out result.ElementalType);
		PacketReader.ReadStream(reader, out result.Position);
		PacketReader.ReadStream(reader, out result.StackInventoryItems);
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	
	/// <summary>
	/// Reads _Result and ElementalInfos, then repeats Position and StackInventoryItems from the
	/// request, and adds Gold last.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.Elemental.ElementalLevelupConfirmPacket result)
	{
		result = new global::ServerLibrary.Packets.Elemental.ElementalLevelupConfirmPacket();
		
		PacketReader.ReadStream(reader, out result._Result);
		PacketReader.ReadStream(reader, out result.ElementalInfos);
		PacketReader.ReadStream(reader, out result.Position);
		PacketReader.ReadStream(reader, out result.StackInventoryItems);
		PacketReader.ReadStream(reader, out result.Gold);
	}
	
	/// <summary>
	/// Reads a single EventInfo, unlike the EventInfos member read by AuthorizeConfirmPacket.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.EventNotifyPacket result)
	{
		result = new global::ServerLibrary.Packets.EventNotifyPacket();
		
		PacketReader.ReadStream(reader, out result.EventInfo);
	}
	
	/// <summary>
	/// Reads ZoneID. This differs from CoopChangeHostPacket, which has no body at all.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.ExplorationChangeHostPacket result)
	{
		result = new global::ServerLibrary.Packets.ExplorationChangeHostPacket();
		
		PacketReader.ReadStream(reader, out result.ZoneID);
	}
	
	/// <summary>
	/// Reads TriggerCondition, then TriggerEventIDs.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.ExplorationConditionUpdateNotifyPacket result)
	{
		result = new global::ServerLibrary.Packets.ExplorationConditionUpdateNotifyPacket();
		
		PacketReader.ReadStream(reader, out result.TriggerCondition);
		PacketReader.ReadStream(reader, out result.TriggerEventIDs);
	}
	
	/// <summary>
	/// Reads DamageDatas, then TotalDamage.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.ExplorationContributionConfirmPacket result)
	{
		result = new global::ServerLibrary.Packets.ExplorationContributionConfirmPacket();
		
		PacketReader.ReadStream(reader, out result.DamageDatas);
		PacketReader.ReadStream(reader, out result.TotalDamage);
	}
	
	/// <summary>
	/// The contribution request carries only RequestKey.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.ExplorationContributionRequestPacket result)
	{
		result = new global::ServerLibrary.Packets.ExplorationContributionRequestPacket();
		
		PacketReader.ReadStream(reader, out result.RequestKey);
	}
	
	/// <summary>
	/// Reads PicupGachaID (spelled as declared), then GachaResult.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.ExplorationGachaNotifyPacket result)
	{
		result = new global::ServerLibrary.Packets.ExplorationGachaNotifyPacket();
		
		PacketReader.ReadStream(reader, out result.PicupGachaID);
		PacketReader.ReadStream(reader, out result.GachaResult);
	}
	
	/// <summary>
	/// Reads Success, DamageScore, Akkad, then ExplorationDayTicket. It is the last overload in
	/// this part of the class.
	/// </summary>
	private static void ReadStream(global::ServerLibrary.Packets.Reader reader, out global::ServerLibrary.Packets.ExplorationInfoConfirmPacket result)
	{
		result = new global::ServerLibrary.Packets.ExplorationInfoConfirmPacket();
		
		PacketReader.ReadStream(reader, out result.Success);
		PacketReader.ReadStream(reader, out result.DamageScore);
		PacketReader.ReadStream(reader, out result.Akkad);
		PacketReader.ReadStream(reader, out result.ExplorationDayTicket);
	}
}
