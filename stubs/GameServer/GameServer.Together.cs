// Stands in for the game's servers: battles of several players (co-op and elite raids, abyss defence, league, free-for-all) and the guild.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using ServerLibrary.Packets.GuildBattle;
using ServerLibrary.Packets.GuildWarfare;
using ServerLibrary.Packets.InfinityTower;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		// How long a room made public waits for other players of the same map before it starts
		// with whoever is in it (a guess: long enough for a second player to press start).
		private const int MatchWaitMilliseconds = 5000;
		// How long a free-for-all lasts once started (a guess; the server's clock ends it).
		private const int FreeForAllMilliseconds = 180000;

		private readonly List<BattleRoom> m_rooms = new List<BattleRoom>();
		private readonly List<GuildState> m_guilds = new List<GuildState>();
		private long m_lastGuildID;
		private int m_lastRoomID;

		// The notices a request gives to other players (or to the sender after its reply), sent
		// once the reply has gone out; each request is answered on its connection's own thread.
		[ThreadStatic]
		private static List<KeyValuePair<Account, IPacket>> s_notices;

		/// <summary>
		/// Playing together: co-op raids and the guild.
		/// </summary>
		private bool AnswerTogether(Account account, IPacket request, out IPacket reply)
		{
			reply = null;
			switch (request.ID)
			{
				case PacketID.MultiBattlePing:
					// The battle's keep-alive: nothing to answer.
					return true;
				case PacketID.CoopEliteBattleMapIDRequest:
					// No elite co-op map is open: one Invalid id, as the client reads the first one.
					reply = new CoopEliteBattleMapIDConfirmPacket { Result = CoopEliteBattleMapIDConfirmPacket.ResultType.SUCCESS, MapIDs = new MapID[] { MapID.Invalid } };
					return true;
				case PacketID.CoopEliteBattleInfoRequest:
					// The elite raids are the map table's; no score or ranking played yet.
					reply = new CoopEliteBattleInfoConfirmPacket
					{
						Result = CoopEliteBattleInfoConfirmPacket.ResultType.SUCCESS,
						MapIDs = MapsOf(CombatType.EliteRaid),
						RankerInfos = new EliteRaidRankerInfo[0],
						TotalUserCount = m_accounts.Count,
						TicketCount = TicketCount(account, TicketType.COOP),
					};
					return true;
				case PacketID.RankingDefenceModeInfoRequest:
					reply = new RankingDefenceModeInfoConfirmPacket
					{
						Success = true,
						StrategyPoint = account.StrategyPoint,
						RankerInfos = new RankerDefenceModeInfo[0],
						TotalUserCount = m_accounts.Count,
					};
					return true;
				case PacketID.RankingLeagueInfoRequest:
					account.League.Ranking = Ranking(account);
					account.League.TotalUser = account.League.RankTotalUser = m_accounts.Count;
					reply = new RankingLeagueInfoConfirmPacket { Result = RankingLeagueInfoConfirmPacket.ResultType.SUCCESS, RankingLeagueInfo = account.League };
					return true;
				case PacketID.RankingLeagueFriendScoreRequest:
					// The stand-in keeps no friends: no friend has a score.
					reply = new RankingLeagueFriendScoreConfirmPacket { Success = true, FriendRankerInfos = new AsyncRankerInfo[0] };
					return true;
				case PacketID.WeekRewardRequest:
					// No league week has ended on the stand-in, so there is no week reward to take.
					reply = new WeekRewardConfirmPacket { Result = (WeekRewardConfirmPacket.ResultType)Refused, Gem = account.Gem, Gold = account.Gold, HonorPoint = account.HonorPoint, MailBoxInfos = new MailBoxInfo[0] };
					return true;
				case PacketID.FreeForAllInfoRequest:
					reply = new FreeForAllInfoConfirmPacket
					{
						Success = true, RankScore = account.FreeForAllScore, TotalUserCount = m_accounts.Count,
						Ranking = 1 + m_accounts.FindAll(a => a.FreeForAllScore > account.FreeForAllScore).Count,
						Rankers = new FreeForAllRankerInfo[0], TicketCount = TicketCount(account, TicketType.FREE_FOR_ALL),
					};
					return true;
				case PacketID.AsyncBattleStartRequest:
					reply = new AsyncBattleStartConfirmPacket { Success = true };
					return true;
				case PacketID.AsyncBattleEndRequest:
					reply = new AsyncBattleEndConfirmPacket { Success = true };
					return true;
			}
			return AnswerGuild(account, request, out reply) || AnswerRoom(account, request, out reply);
		}

		/// <summary>
		/// The battles of several players: the start of a co-op, elite or defence battle puts the
		/// player in a room of its map, the room's start makes it public and matches it with the
		/// other public rooms of that map, and the room's packets go between its members.
		/// </summary>
		private bool AnswerRoom(Account account, IPacket request, out IPacket reply)
		{
			reply = null;
			BattleRoom room = account.Room;
			switch (request.ID)
			{
				case PacketID.CoopBattleStartRequest:
				{
					CoopBattleStartRequestPacket start = (CoopBattleStartRequestPacket)request;
					bool entered = EnterRoom(account, CombatType.Coop, start.MapID, start.UseNormalTicket, TicketType.COOP);
					reply = new CoopBattleStartConfirmPacket(entered ? CoopBattleStartConfirmPacket.ResultType.SUCCESS : (CoopBattleStartConfirmPacket.ResultType)Refused, entered ? account.Room.ID : 0, 0);
					return true;
				}
				case PacketID.CoopEliteBattleStartRequest:
				{
					CoopEliteBattleStartRequestPacket start = (CoopEliteBattleStartRequestPacket)request;
					// EliteRaidDialog asks to spend a ticket (UseNormalTicket); a start that does not pays the map's gems.
					bool entered = EnterRoom(account, CombatType.EliteRaid, start.MapID, !start.UseNormalTicket, TicketType.COOP);
					reply = new CoopEliteBattleStartConfirmPacket(entered ? CoopEliteBattleStartConfirmPacket.ResultType.SUCCESS : (CoopEliteBattleStartConfirmPacket.ResultType)Refused, entered ? account.Room.ID : 0, 0);
					return true;
				}
				case PacketID.RankingLeagueStartRequest:
				{
					RankingLeagueStartRequestPacket start = (RankingLeagueStartRequestPacket)request;
					bool entered = EnterRoom(account, CombatType.PvPLeague, start.MapID, start.UseGem, TicketType.PVP);
					reply = new RankingLeagueStartConfirmPacket(entered ? RankingLeagueStartConfirmPacket.ResultType.SUCCESS : (RankingLeagueStartConfirmPacket.ResultType)Refused, entered ? account.Room.ID : 0);
					return true;
				}
				case PacketID.FreeForAllStartRequest:
				{
					FreeForAllStartRequestPacket start = (FreeForAllStartRequestPacket)request;
					bool entered = EnterRoom(account, CombatType.FreeForAll, start.MapID, start.UseGem, TicketType.FREE_FOR_ALL);
					reply = new FreeForAllStartConfirmPacket { Result = entered ? FreeForAllStartConfirmPacket.ResultType.SUCCESS : (FreeForAllStartConfirmPacket.ResultType)Refused };
					return true;
				}
				case PacketID.GuildBattleStartRequest:
				{
					GuildBattleStartRequestPacket start = (GuildBattleStartRequestPacket)request;
					// An invited member (OpponentID: the inviter) starts in the inviter's room while it waits.
					BattleRoom inviter = m_rooms.Find(r => r.ID == start.RoomID && r.Started == false && r.CombatType == CombatType.GuildBattle && r.Members[0].Guild == account.Guild);
					bool entered = account.Guild != null && (start.OpponentID == UserID.Invalid || inviter != null) && EnterRoom(account, CombatType.GuildBattle, start.MapID, start.UseGem, TicketType.GUILD_BATTLE, inviter);
					reply = new GuildBattleStartConfirmPacket { Result = entered ? GuildBattleStartConfirmPacket.ResultType.Success : (GuildBattleStartConfirmPacket.ResultType)Refused, MatchRoomID = entered ? account.Room.ID : 0 };
					return true;
				}
				case PacketID.GuildWarfareStartRequest:
				{
					// Only a guild registered for the territory; no warfare ticket is kept, so the map's entry gems (none) are paid.
					GuildWarfareStartRequestPacket start = (GuildWarfareStartRequestPacket)request;
					bool entered = account.Guild != null && account.Guild.WarfareTerritory == start.TerritoryID && EnterRoom(account, CombatType.GuildWarFare, start.MapID, true, TicketType.GUILD_BATTLE);
					if (entered)
						account.Guild.WarfareChosenSkills = start.WarfareSkillInfos;
					reply = new GuildWarfareStartConfirmPacket { Result = entered ? GuildWarfareStartConfirmPacket.ResultType.Success : (GuildWarfareStartConfirmPacket.ResultType)Refused, MatchRoomID = entered ? account.Room.ID : 0 };
					return true;
				}
				case PacketID.DefenceBattleStartRequest:
				{
					DefenceBattleStartRequestPacket start = (DefenceBattleStartRequestPacket)request;
					bool entered = EnterRoom(account, CombatType.Defence, start.MapID, start.UseNormalTicket, TicketType.DEFENCE);
					reply = new DefenceBattleStartConfirmPacket(entered ? DefenceBattleStartConfirmPacket.ResultType.SUCCESS : (DefenceBattleStartConfirmPacket.ResultType)Refused, entered ? account.Room.ID : 0, 0);
					return true;
				}
			}

			if (room == null)
			{
				// Each member's own timer tells the time-out; the first one's ended the room, the later ones have nothing
				// left to end.
				return request.ID == PacketID.CoopTimeoutNotify;
			}
			switch (request.ID)
			{
				case PacketID.LoadingCompleteRequest:
					reply = new LoadingCompleteConfirmPacket { Success = true };
					// The free-for-all and the league have no start button (nothing calls the league waiting dialog's
					// OnReady): a loaded player is matched at once.
					if (room.CombatType == CombatType.FreeForAll || room.CombatType == CombatType.PvPLeague)
					{
						MakePublic(account, room);
					}
					// A guild battle's invited member, loaded, and the room's others see each other in the waiting room.
					if (room.CombatType == CombatType.GuildBattle)
					{
						room.Members.ForEach(member => { if (member != account) { Notify(member, MemberJoin(account)); Notify(account, MemberJoin(member)); } });
					}
					return true;
				case PacketID.MultiBattleTotalOffenseRequest:
					room.Offence[account] = ((MultiBattleTotalOffenseRequestPacket)request).TotalOffense;
					return true;
				case PacketID.MatchMakePublicRequest:
					reply = new MatchMakePublicConfirmPacket { Result = MatchMakePublicConfirmPacket.ResultType.Success };
					MakePublic(account, room);
					return true;
				case PacketID.ReadyToStartRequest:
					reply = new ReadyToStartConfirmPacket { Result = ReadyToStartConfirmPacket.ResultType.SUCCESS };
					room.Ready.Add(account);
					if (room.AllOf(room.Ready))
					{
						IPacket started = room.CombatType == CombatType.Coop ? new MultiBattleCoopStartPacket()
							: room.CombatType == CombatType.EliteRaid ? new MultiBattleEliteCoopStartPacket()
							: room.CombatType == CombatType.PvPLeague ? new MultiBattlePvpLeagueStartPacket()
							: room.CombatType == CombatType.FreeForAll ? new MultiBattleFreeForAllStartPacket { TotalDamage = room.Members.ConvertAll(TotalOffence).Sum(), UserCount = room.Members.Count }
							: room.CombatType == CombatType.GuildBattle ? new MultiGuildBattleStartPacket()
							: room.CombatType == CombatType.GuildWarFare ? new MultiGuildWarfareStartPacket()
							: (IPacket)new MultiBattleDefenceStartPacket { StartTime = DateTime.UtcNow.Ticks };
						room.Members.ForEach(member => Notify(member, started));
						if (room.CombatType == CombatType.FreeForAll || room.CombatType == CombatType.GuildBattle || room.CombatType == CombatType.GuildWarFare)
						{
							Task.Delay(FreeForAllMilliseconds).ContinueWith(_ =>
							{
								lock (m_accounts)
								{
									if (room.CombatType != CombatType.FreeForAll)
										EndGuildBattle(room);
									else
										EndFreeForAll(room);
								}
								SendNotices();
							});
						}
					}
					return true;
				case PacketID.MultiBattleCancelRequest:
					reply = new MultiBattleCancelConfirmtPacket { Success = true };
					LeaveRoom(account);
					return true;
				case PacketID.MultiBattleGiveUp:
					LeaveRoom(account);
					return true;
				case PacketID.CoopLevelClear:
				case PacketID.DefenceModeClear:
					EndRoom(room, MultiBattleResult.Win, (request as DefenceModeClearPacket)?.RemainStoneHP ?? 0);
					return true;
				case PacketID.CoopTimeoutNotify:
					EndRoom(room, MultiBattleResult.Fail);
					return true;
				case PacketID.RankingLeagueEndRequest:
				{
					// The one who saw the fight decided tells it; the other hears the opposite.
					bool isWin = ((RankingLeagueEndRequestPacket)request).IsWin;
					reply = new RankingLeagueEndConfirmPacket { Result = RankingLeagueEndConfirmPacket.ResultType.SUCCESS, RankingBattleResult = EndLeague(account, isWin) };
					return true;
				}
				case PacketID.PvpLeagueBattleTimeout:
				{
					// At the time limit the one with more HP left wins.
					PvpLeagueBattleTimeoutPacket timeout = (PvpLeagueBattleTimeoutPacket)request;
					bool isWin = timeout.MyHP > timeout.OtherHP;
					Notify(account, new MultiBattlePvpLeagueEndPacket { Result = isWin ? MultiBattleResult.Win : MultiBattleResult.Lose, RankingBattleResult = EndLeague(account, isWin) });
					return true;
				}
			}

			// Any other packet of a started battle is the player's own play: the others see it
			// (and the free-for-all counts its kills).
			string name = request.ID.ToString();
			if (room.Started && name.EndsWith("Request") == false)
			{
				DeadPacket dead = request as DeadPacket;
				Account killer = null;
				if (dead != null && dead.AttackerNetID != dead.NetID)
				{
					int kills, serial, most;
					room.Kills.TryGetValue(dead.AttackerNetID, out kills);
					room.Kills[dead.AttackerNetID] = kills + 1;
					room.SerialKills.TryGetValue(dead.AttackerNetID, out serial);
					room.SerialKills[dead.AttackerNetID] = serial + 1;
					room.MaxSerialKills.TryGetValue(dead.AttackerNetID, out most);
					room.MaxSerialKills[dead.AttackerNetID] = Math.Max(most, serial + 1);
					killer = room.Members.Find(m => Creature(m).NetID == dead.AttackerNetID);
				}
				if (dead != null)
				{
					room.SerialKills.Remove(dead.NetID);
				}
				room.Members.ForEach(member => { if (member != account) Notify(member, request); });
				if (killer != null && (room.CombatType == CombatType.FreeForAll || room.CombatType == CombatType.GuildBattle || room.CombatType == CombatType.GuildWarFare))
				{
					NotifyScores(room, killer);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Pays the entry (a ticket of the mode, or the map's gems when the client asks to pay with
		/// gems) and puts the player alone in a new room of the map, or in the room given (an invite's).
		/// </summary>
		private bool EnterRoom(Account account, CombatType combatType, MapID mapID, bool payWithGem, TicketType ticketType, BattleRoom join = null)
		{
			if (account.Room != null)
			{
				LeaveRoom(account);
			}
			Dictionary<string, string> map = MapRow(mapID);
			if (map == null)
			{
				return false;
			}
			if (payWithGem)
			{
				Gem cost = new Gem(long.Parse(map["SpendEnterGem"]));
				if (account.Gem.RawValue < cost.RawValue)
				{
					return false;
				}
				account.Gem = new Gem(account.Gem.RawValue - cost.RawValue);
			}
			else if (SpendTicket(account, ticketType) == false)
			{
				return false;
			}

			BattleRoom room = join ?? new BattleRoom { ID = ++m_lastRoomID, CombatType = combatType, MapID = mapID };
			if (join == null)
			{
				m_rooms.Add(room);
			}
			room.Members.Add(account);
			account.Room = room;
			account.FindCreature(account.SelectedClassID).NetID = new NetID(++m_lastNetID);
			// The stand-in keeps no play hours (the elite raid's start asks whether the server checks them).
			Notify(account, new TimeCheckNotifyPacket { IsTimeCheck = false });
			return true;
		}

		/// <summary>
		/// The room goes public: it joins the first public room of the same map that has seats for
		/// it, or waits for others to join it and starts once full or once the wait is over.
		/// </summary>
		private void MakePublic(Account account, BattleRoom room)
		{
			room.Matched.Add(account);
			// A guild battle meets another guild's room; its waiting room shows its own side only (no joins).
			bool guildBattle = room.CombatType == CombatType.GuildBattle;
			BattleRoom other = m_rooms.Find(r => r != room && r.Started == false && r.Matched.Count > 0
				&& r.CombatType == room.CombatType && r.MapID == room.MapID && r.Members.Count + room.Members.Count <= r.Capacity
				&& (guildBattle == false || r.Members[0].Guild != room.Members[0].Guild));
			if (other == null)
			{
				room.Members.ForEach(member => { if (member != account) Notify(member, new MatchMakePublicNotifyPacket { NetID = Creature(account).NetID }); });
				Task.Delay(MatchWaitMilliseconds).ContinueWith(_ =>
				{
					lock (m_accounts)
					{
						StartRoom(room);
					}
					SendNotices();
				});
				return;
			}

			foreach (Account joining in room.Members)
			{
				foreach (Account member in guildBattle ? new List<Account>() : other.Members)
				{
					Notify(member, MemberJoin(joining));
					Notify(joining, MemberJoin(member));
				}
				joining.Room = other;
				other.Matched.Add(joining);
			}
			other.Members.AddRange(room.Members);
			m_rooms.Remove(room);
			if (other.Members.Count == other.Capacity)
			{
				StartRoom(other);
			}
		}

		/// <summary>
		/// Tells each member who plays (the first to come is the host, each its own spawn slot),
		/// what its tickets and goods are now; the battle starts when all say they are ready.
		/// </summary>
		private void StartRoom(BattleRoom room)
		{
			if (room.Started || m_rooms.Contains(room) == false || room.Members.Count == 0)
			{
				return;
			}
			room.Started = true;
			CreatureInfo[] members = room.Members.ConvertAll(Creature).ToArray();
			for (int i = 0; i < room.Members.Count; ++i)
			{
				Account member = room.Members[i];
				TicketType ticketType = room.CombatType == CombatType.Defence ? TicketType.DEFENCE : TicketType.COOP;
				if (room.CombatType == CombatType.FreeForAll)
				{
					Notify(member, new MultiBattleFreeForAllMemberInfoPacket
					{
						SpawnIndex = i, Members = members, Position = new UnityEngine.Vector3[members.Length], HealthPoint = Array.ConvertAll(members, m => -1),
						IsStart = true, TicketCount = TicketCount(member, TicketType.FREE_FOR_ALL), TotalGem = member.Gem,
						RemainSec = Ticket(member, TicketType.FREE_FOR_ALL).RemainSec,
					});
					continue;
				}
				if (room.CombatType == CombatType.GuildBattle)
				{
					// Two sides: the members of this one's guild, and the others; each member's spawn index is its place in
					// the room, the same on every side (the client keeps all creatures by it).
					List<Account> mine = room.Members.FindAll(m => m.Guild == member.Guild), theirs = room.Members.FindAll(m => m.Guild != member.Guild);
					// The two guilds (their emblems, their rankings as GuildRankingInfo answers) come first.
					Notify(member, new GuildBattleJoinNotifyPacket
					{
						MyGuildEmblemInfo = member.Guild.Info.GuildEmblem, MyTeamRanking = member.Guild.Ranking(),
						TargetGuildEmblemInfo = theirs.Count > 0 ? theirs[0].Guild.Info.GuildEmblem : default(GuildEmblemInfo), TargetTeamRanking = theirs.Count > 0 ? theirs[0].Guild.Ranking() : default(GuildRankingInfo),
					});
					Notify(member, new GuildBattleMemberInfoPacket
					{
						IsHost = i == 0, MyCreaturePos = mine.IndexOf(member), MyCreatureInfos = mine.ConvertAll(Creature).ToArray(), TargetCreatureInfos = theirs.ConvertAll(Creature).ToArray(),
						MyTeamSpawnIndexs = mine.ConvertAll(room.Members.IndexOf).ToArray(), TargetTeamSpawnIndexs = theirs.ConvertAll(room.Members.IndexOf).ToArray(),
						MyTeamType = TeamType.Blue, TargetTeamType = TeamType.Red, TicketCount = TicketCount(member, TicketType.GUILD_BATTLE), Gold = member.Gold, Gem = member.Gem,
					});
					continue;
				}
				if (room.CombatType == CombatType.GuildWarFare)
				{
					List<Account> mine = room.Members.FindAll(m => m.Guild == member.Guild), theirs = room.Members.FindAll(m => m.Guild != member.Guild);
					// The two guilds (their emblems, the skills each side chose at its start; no ranking kept) come first.
					Notify(member, new GuildWarfareJoinNotifyPacket
					{
						MyGuildEmblemInfo = member.Guild.Info.GuildEmblem, MyTeamWarfareSkillInfos = member.Guild.WarfareChosenSkills,
						TargetGuildEmblemInfo = theirs.Count > 0 ? theirs[0].Guild.Info.GuildEmblem : default(GuildEmblemInfo), TargetTeamWarfareSkillInfos = theirs.Count > 0 ? theirs[0].Guild.WarfareChosenSkills : null,
					});
					Notify(member, new GuildWarfareMemberInfoPacket
					{
						IsHost = i == 0, MyCreaturePos = mine.IndexOf(member), MyCreatureInfos = mine.ConvertAll(Creature).ToArray(), TargetCreatureInfos = theirs.ConvertAll(Creature).ToArray(),
						MyTeamSpawnIndexs = mine.ConvertAll(room.Members.IndexOf).ToArray(), TargetTeamSpawnIndexs = theirs.ConvertAll(room.Members.IndexOf).ToArray(),
						MyTeamType = TeamType.Blue, TargetTeamType = TeamType.Red, Gold = member.Gold, Gem = member.Gem,
					});
					continue;
				}
				if (room.CombatType == CombatType.PvPLeague)
				{
					// Alone, the player fights another account's character (or its own) played as AI.
					bool alone = room.Members.Count == 1;
					Notify(member, new MultiBattlePvpLeagueMemberInfoPacket
					{
						PvpSide = (PvpSide)i, MyInfo = members[i], EnemyInfo = alone ? RecordedOpponent(member) : members[1 - i],
						AIPlay = alone, TicketCount = TicketCount(member, TicketType.PVP), Gem = member.Gem,
						RemainSec = Ticket(member, TicketType.PVP).RemainSec,
					});
					continue;
				}
				if (room.CombatType == CombatType.Defence)
				{
					Notify(member, new MultiBattleDefenceModeMemberInfoPacket
					{
						IsHost = i == 0, spawnIndex = i, Members = members, TicketCount = TicketCount(member, ticketType),
						Gold = member.Gold, Gem = member.Gem, TimeOptionInfos = new TimeOptionInfo[0],
					});
					continue;
				}
				MultiBattleCoopMemberInfoPacket info = room.CombatType == CombatType.EliteRaid ? new MultiBattleEliteCoopMemberInfoPacket() : new MultiBattleCoopMemberInfoPacket();
				info.IsHost = i == 0;
				info.spawnIndex = i;
				info.Members = members;
				info.TicketCount = TicketCount(member, ticketType);
				info.Gold = member.Gold;
				info.Gem = member.Gem;
				info.TimeOptionInfos = new TimeOptionInfo[0];
				Notify(member, info);
			}
		}

		private void LeaveRoom(Account account)
		{
			BattleRoom room = account.Room;
			account.Room = null;
			room.Members.Remove(account);
			room.Matched.Remove(account);
			room.Ready.Remove(account);
			room.Members.ForEach(member => Notify(member, new MultiBattleMemberLeavePacket(Creature(account).NetID)));
			if (room.Members.Count == 0)
			{
				m_rooms.Remove(room);
			}
		}

		/// <summary>
		/// The battle is over for all: a win gives each member the map's gold and experience.
		/// </summary>
		private void EndRoom(BattleRoom room, MultiBattleResult result, byte stoneHP = 0)
		{
			Dictionary<string, string> map = MapRow(room.MapID);
			Gold gold = new Gold(result == MultiBattleResult.Win ? long.Parse(map["RewardGold"]) : 0);
			long exp = result == MultiBattleResult.Win ? Exp.Parse(map["RewardExp"]).RawValue : 0;
			int strategyPoint = result == MultiBattleResult.Win ? int.Parse(map["StrategyPoint"]) : 0;
			foreach (Account member in room.Members)
			{
				CreatureInfo creature = Creature(member);
				member.Gold = member.Gold + gold;
				creature.Exp = new Exp(creature.Exp.RawValue + exp);
				member.StrategyPoint += strategyPoint;
				if (room.CombatType == CombatType.Defence)
				{
					Notify(member, new MultiBattleDefenceEndPacket
					{
						Result = result, Gold = member.Gold, StrategyPoint = member.StrategyPoint,
						DefenceModeRankings = new MultiBattleDefenceEndPacket.DefenceModeRanking[0],
						RankerDefenceModeInfos = new RankerDefenceModeInfo[0],
						StoneHP = stoneHP, EndTime = DateTime.UtcNow.Ticks,
						PotionStackItem = new StackInventoryItem { StackItemTableID = StackItemTableID.Invalid },
						PotionStackItem2 = new StackInventoryItem { StackItemTableID = StackItemTableID.Invalid },
						RewardStackInventoryItem = new StackInventoryItem { StackItemTableID = StackItemTableID.Invalid },
					});
				}
				else
				{
					MultiBattleCoopEndPacket end = room.CombatType == CombatType.EliteRaid ? new MultiBattleEliteCoopEndPacket { ScoreList = new long[0], ContributionList = new int[0] } : new MultiBattleCoopEndPacket();
					end.Result = result;
					GiveMarblePoints(member, "EventMarbleCoopPlay");
					end.Level = creature.Level;
					end.Exp = creature.Exp;
					// The normal tickets: CoopLogicScript's end sets the PVE ticket from them.
					end.TicketCount = member.NormalTickets;
					end.RemainSec = member.NormalTicketRemainSec;
					end.TotalGold = member.Gold;
					end.TotalGem = member.Gem;
					end.PotionStackItem = new StackInventoryItem { StackItemTableID = StackItemTableID.Invalid };
					end.PotionStackItem2 = new StackInventoryItem { StackItemTableID = StackItemTableID.Invalid };
					Notify(member, end);
				}
				member.Room = null;
			}
			m_rooms.Remove(room);
		}

		private static MapID[] MapsOf(CombatType combatType)
		{
			return DataTables.Rows("MapTable").FindAll(r => r["CombatType"] == combatType.ToString()).ConvertAll(r => MapID.Parse(r["ID"])).ToArray();
		}

		private static Dictionary<string, string> MapRow(MapID mapID)
		{
			return DataTables.Find("MapTable", "ID", mapID.RawValue.ToString());
		}

		/// <summary>
		/// The selected character's tickets of the type (one per type, at the index of its type).
		/// </summary>
		private static TicketInfo Ticket(Account account, TicketType type)
		{
			return account.SelectedInventory.TicketInfos[(int)type];
		}

		private static int TicketCount(Account account, TicketType type)
		{
			return Ticket(account, type).TicketCount;
		}

		private static bool SpendTicket(Account account, TicketType type)
		{
			TicketInfo ticket = Ticket(account, type);
			if (ticket.TicketCount <= 0)
			{
				return false;
			}
			ticket.TicketCount -= 1;
			account.SelectedInventory.TicketInfos[(int)type] = ticket;
			return true;
		}

		private long TotalOffence(Account account)
		{
			long offence;
			return account.Room.Offence.TryGetValue(account, out offence) ? offence : 0;
		}

		/// <summary>
		/// The free-for-all's time is up: each kill is worth 10 rank score and 2 honor over a base
		/// of 5 honor (guessed); the one with most kills is first.
		/// </summary>
		private void EndFreeForAll(BattleRoom room)
		{
			if (m_rooms.Remove(room) == false)
			{
				return;
			}
			FreeForAllScore[] scores = Scores(room);
			for (int i = 0; i < room.Members.Count; ++i)
			{
				Account member = room.Members[i];
				int most;
				room.MaxSerialKills.TryGetValue(scores[i].NetID, out most);
				member.FreeForAllScore += scores[i].RankScore;
				member.HonorPoint += 5 + scores[i].KillCount * 2;
				member.Room = null;
				Notify(member, new MultiBattleFreeForAllEndPacket
				{
					Result = MultiBattleResult.Win, KillCount = scores[i].KillCount, MaxSerialKillCount = most, RankScore = member.FreeForAllScore, AllScores = scores.OrderByDescending(score => score.KillCount).ToArray(),
					BaseHonorPoint = 5, BonusHonorPoint = scores[i].KillCount * 2, HonorPoint = member.HonorPoint,
					TotalUser = m_accounts.Count, TotalRanking = 1 + m_accounts.FindAll(a => a.FreeForAllScore > member.FreeForAllScore).Count,
				});
			}
		}

		/// <summary>
		/// The guild battle's (or warfare's) clock has run out: each member's kills are its score, the side with more wins.
		/// </summary>
		private void EndGuildBattle(BattleRoom room)
		{
			if (m_rooms.Remove(room) == false)
			{
				return;
			}
			Func<Account, int> kills = member => KillCount(room, member);
			FreeForAllScore[] scores = Scores(room);
			// The warfare's territory goes to the side with more kills (on a tie, the host's side) and from any guild that held it.
			GuildState holder = room.Members.GroupBy(m => m.Guild).OrderByDescending(side => side.Sum(kills)).ThenBy(side => side.Key != room.Members[0].Guild).First().Key;
			foreach (Account member in room.Members)
			{
				int mine = room.Members.FindAll(m => m.Guild == member.Guild).Sum(kills), theirs = room.Members.FindAll(m => m.Guild != member.Guild).Sum(kills);
				member.Room = null;
				MultiBattleResult result = mine >= theirs ? MultiBattleResult.Win : MultiBattleResult.Lose;
				if (room.CombatType == CombatType.GuildWarFare)
				{
					result = member.Guild == holder ? MultiBattleResult.Win : MultiBattleResult.Lose;
					member.Guild.PlayedWarfare(result == MultiBattleResult.Win);
					if (result == MultiBattleResult.Win && holder.WarfareTerritory != 0)
					{
						m_guilds.ForEach(g => { if (g.HeldTerritory == holder.WarfareTerritory) g.HeldTerritory = 0; });
						holder.HeldTerritory = holder.WarfareTerritory;
					}
					Notify(member, new MultiGuildWarfareEndPacket { Result = result, Score = mine * 10, AllScores = scores });
					continue;
				}
				Notify(member, new MultiGuildBattleEndPacket
				{
					Result = result, Score = mine * 10, MyScore = kills(member) * 10, TotalMyScore = kills(member) * 10,
					AllScores = scores, GuildScores = new GuildScore[0], Gold = member.Gold, UseTicket = true, TicketCount = TicketCount(member, TicketType.GUILD_BATTLE),
				});
			}
		}

		/// <summary>
		/// The kills a member's play counted in its room.
		/// </summary>
		private int KillCount(BattleRoom room, Account member)
		{
			int kills;
			room.Kills.TryGetValue(Creature(member).NetID, out kills);
			return kills;
		}

		/// <summary>
		/// Each member's kills and score (10 a kill) in the room's member order, as its end and its score notices give them.
		/// </summary>
		private FreeForAllScore[] Scores(BattleRoom room)
		{
			return room.Members.ConvertAll(m => new FreeForAllScore { NetID = Creature(m).NetID, KillCount = KillCount(room, m), RankScore = KillCount(room, m) * 10 }).ToArray();
		}

		/// <summary>
		/// A kill has counted: the room hears its scores as its end gives them (the free-for-all's, or the guild battle's and
		/// warfare's with each side's), the killer its kills in a row.
		/// </summary>
		private void NotifyScores(BattleRoom room, Account killer)
		{
			FreeForAllScore[] scores = Scores(room).OrderByDescending(score => score.KillCount).ToArray();
			IPacket notice = room.CombatType == CombatType.FreeForAll ? new MultiBattleFreeForAllScoreNotifyPacket { Scores = scores }
				: (IPacket)new MultiBattleGuildBattleScoreNotifyPacket { Scores = scores, GuildScores = room.Members.GroupBy(m => m.Guild).Select(side => new GuildScore { GuildID = side.Key.Info.GuildID, RankScore = side.Sum(m => KillCount(room, m)) * 10 }).ToArray() };
			room.Members.ForEach(member => Notify(member, notice));
			Notify(killer, new MultiBattleFreeForAllSerialKillNotifyPacket { SerialKillCount = room.SerialKills[Creature(killer).NetID] });
		}

		private MultiBattleMemberJoinPacket MemberJoin(Account account)
		{
			return new MultiBattleMemberJoinPacket(Creature(account))
			{
				OtherLeagueClass = account.League.LeagueClass,
				OtherRanking = Ranking(account),
				OtherSuccessiveWin = account.League.SuccessiveWin,
			};
		}

		private int Ranking(Account account)
		{
			return 1 + m_accounts.FindAll(a => a.League.RankScore > account.League.RankScore).Count;
		}

		/// <summary>
		/// A character of another account, or the player's own, as the AI that plays it sees it.
		/// </summary>
		private CreatureInfo RecordedOpponent(Account account)
		{
			Account other = m_accounts.Find(a => a != account && a.Creatures.Count > 0) ?? account;
			CreatureInfo recorded = other == account ? Creature(account) : other.Creatures[0];
			return new CreatureInfo(CreatureType.Player, recorded.UserName, recorded.CreatureName, recorded.ClassID, new NetID(++m_lastNetID),
				recorded.MaxHp, recorded.Level, recorded.Exp, new InventoryItem[0], new SkillGrownID[0], new TimeOptionInfo[0], recorded.ElementalType, new ElementalInfo[0]) { UserID = UserID.Invalid };
		}

		/// <summary>
		/// The league fight is over: the winner gains rank score (20) and honor (10), the loser
		/// loses score (10, not below 0) and gets honor (2) (amounts guessed); the other player of
		/// the room hears the opposite.
		/// </summary>
		private RankingBattleResult EndLeague(Account account, bool isWin)
		{
			BattleRoom room = account.Room;
			foreach (Account other in room.Members)
			{
				if (other != account)
				{
					Notify(other, new MultiBattlePvpLeagueEndPacket { Result = isWin ? MultiBattleResult.Lose : MultiBattleResult.Win, RankingBattleResult = LeagueResult(other, isWin == false) });
				}
				other.Room = null;
			}
			m_rooms.Remove(room);
			return LeagueResult(account, isWin);
		}

		private RankingBattleResult LeagueResult(Account account, bool isWin)
		{
			RankingLeagueInfo league = account.League;
			int honor = isWin ? 10 : 2;
			league.RankScore = isWin ? league.RankScore + 20 : Math.Max(0, league.RankScore - 10);
			league.TotalWin += isWin ? 1 : 0;
			league.TotalLose += isWin ? 0 : 1;
			league.SuccessiveWin = isWin ? league.SuccessiveWin + 1 : 0;
			league.BestSuccessiveWin = Math.Max(league.BestSuccessiveWin, league.SuccessiveWin);
			account.HonorPoint += honor;
			return new RankingBattleResult
			{
				Ranking = Ranking(account), RankScore = league.RankScore, WinCount = league.TotalWin, LoseCount = league.TotalLose,
				Successive_win = league.SuccessiveWin, AsyncRankerInfo = new AsyncRankerInfo[0], HonorPoint = account.HonorPoint,
				RewardHonorPoint = honor, CurrentLeagueClass = league.LeagueClass,
			};
		}

		private static CreatureInfo Creature(Account account)
		{
			return account.FindCreature(account.SelectedClassID);
		}

		/// <summary>
		/// A notice to the player, sent after the reply to the request being answered.
		/// </summary>
		private static void Notify(Account account, IPacket packet)
		{
			if (s_notices == null)
			{
				s_notices = new List<KeyValuePair<Account, IPacket>>();
			}
			s_notices.Add(new KeyValuePair<Account, IPacket>(account, packet));
		}

		private void SendNotices()
		{
			if (s_notices == null)
			{
				return;
			}
			List<KeyValuePair<Account, IPacket>> notices = s_notices;
			s_notices = null;
			foreach (KeyValuePair<Account, IPacket> notice in notices)
			{
				SendNow(notice.Key, notice.Value);
			}
		}

		/// <summary>
		/// Sends on the player's game-server connection, if it has one.
		/// </summary>
		private void SendNow(Account account, IPacket packet)
		{
			ServerConnection connection = Snapshot().Find(c => c.Kind == "game" && c.Account == account);
			if (connection != null)
			{
				Log("game", "{0} to {1}", packet.ID, account.UserName);
				connection.Send(packet);
			}
		}

		/// <summary>
		/// Whether now (local time, as the client checks it: after the start, to the end's minute) is in GuildBattleTimeTable's
		/// warfare registration window; outside it a registered guild may enter its territory's battle.
		/// </summary>
		private static bool WarfareRegistTime()
		{
			Dictionary<string, string> row = DataTables.Rows("GuildBattleTimeTable").Find(r => r["CombatType"] == "GuildWarFare" && r["GuildMethod"] == "Regist");
			DateTime now = DateTime.Now;
			return row != null && row[now.DayOfWeek.ToString().Substring(0, 3)] == "1"
				&& TimeSpan.Parse(row["StartTime_1"]) < now.TimeOfDay && now.TimeOfDay <= TimeSpan.Parse(row["EndTime_1"]);
		}

		// An agit's channels (the channel dialog's two) and the members each takes (guessed).
		private const int AgitChannels = 2, AgitChannelMembers = 50;

		// The agit's village: one of its own for its territory, apart from the village's channels (numbered from 1; guessed).
		private static int AgitVillage(GuildState guild)
		{
			return 1000 + guild.HeldTerritory;
		}

		private static AgitRoomInfo[] AgitRooms(GuildState guild)
		{
			return Enumerable.Range(0, AgitChannels).Select(i => new AgitRoomInfo
			{
				Index = i, MaxCount = AgitChannelMembers, UserCount = guild.Members.Count(m => m.VillageID == AgitVillage(guild) && m.AgitChannel == i),
			}).ToArray();
		}

		private TerritoryOccupationGuildInfo Occupation(int territory)
		{
			GuildState holder = m_guilds.Find(g => g.HeldTerritory == territory);
			return new TerritoryOccupationGuildInfo { TerritoryID = territory, GuildID = holder == null ? GuildID.Invalid : holder.Info.GuildID, GuildName = holder == null ? string.Empty : holder.Info.GuildName };
		}

		private static WarFareApplicationGuildInfo Application(GuildState guild)
		{
			return new WarFareApplicationGuildInfo { GuildID = guild.Info.GuildID, GuildName = guild.Info.GuildName, GuildLevel = guild.Info.GuildLevel, Ranking = 1 };
		}

		/// <summary>
		/// The guild: each request's own effect on the guilds the accounts made (a failure
		/// changes nothing).
		/// </summary>
		private bool AnswerGuild(Account account, IPacket request, out IPacket reply)
		{
			reply = null;
			GuildState guild = account.Guild;
			switch (request.ID)
			{
				case PacketID.GuildInfoRequest:
				{
					GuildInfoRequestPacket info = (GuildInfoRequestPacket)request;
					GuildState asked = m_guilds.Find(g => g.Info.GuildID == info.GuildID);
					if (asked == null)
					{
						reply = new GuildInfoConfirmPacket { Result = (GuildInfoConfirmPacket.ResultType)Refused, IsAttend = info.IsAttend };
						return true;
					}
					// Asked with IsAttend by a member, the member attends the guild for the day.
					bool attends = info.IsAttend && asked == guild && Array.Exists(asked.Info.GuildAttendUserInfos, u => u.UserID == account.UserID) == false;
					if (attends)
					{
						GuildMemberInfo member = asked.Grades[account];
						member.AttendDay += 1;
						member.IsAttendReward = true;
						asked.Grades[account] = member;
						asked.Info.GuildAttendCount += 1;
						asked.Info.GuildAttendUserInfos = asked.Info.GuildAttendUserInfos.Append(new GuildAttendUserInfo { UserID = account.UserID, UserName = account.UserName, CreatureName = Creature(account).CreatureName }).ToArray();
					}
					reply = new GuildInfoConfirmPacket
					{
						Result = GuildInfoConfirmPacket.ResultType.SUCCESS, GuildInfo = WithCount(asked), GuildMemberInfos = asked.MemberInfos(),
						GuildAcceptInfos = asked.AcceptInfos(), IsAttend = attends,
					};
					return true;
				}
				case PacketID.GuildRandomRequest:
					// Up to five guilds the player is not in, in no order.
					reply = new GuildRandomConfirmPacket
					{
						Result = GuildRandomConfirmPacket.ResultType.SUCCESS,
						GuildRandomInfos = m_guilds.Where(g => g != guild).OrderBy(g => Guid.NewGuid()).Take(5).Select(g => g.RandomInfo()).ToArray(),
					};
					return true;
				case PacketID.GuildSearchRequest:
				{
					// No guild of the name is a reply of one guild with no id (GuildListDialog shows none).
					GuildState found = m_guilds.Find(g => g.Info.GuildName == ((GuildSearchRequestPacket)request).GuildName);
					reply = new GuildSearchConfirmPacket
					{
						Result = GuildSearchConfirmPacket.ResultType.SUCCESS,
						GuildRandomInfo = found == null ? new GuildRandomInfo { GuildID = GuildID.Invalid } : found.RandomInfo(),
					};
					return true;
				}
				case PacketID.GuildCreateRequest:
					reply = CreateGuild(account, (GuildCreateRequestPacket)request);
					return true;
				case PacketID.GuildJoinRequest:
					reply = JoinGuild(account, ((GuildJoinRequestPacket)request).GuildID);
					return true;
				case PacketID.GuildJoinInfoRequest:
					reply = new GuildJoinInfoConfirmPacket { Result = GuildJoinInfoConfirmPacket.ResultType.SUCCESS, GuildJoinInfos = JoinInfos(account) };
					return true;
				case PacketID.GuildJoinCancelRequest:
				{
					GuildState applied = m_guilds.Find(g => g.Info.GuildID == ((GuildJoinCancelRequestPacket)request).GuildID);
					bool cancelled = applied != null && applied.Applicants.Remove(account);
					reply = new GuildJoinCancelConfirmPacket { Result = cancelled ? GuildJoinCancelConfirmPacket.ResultType.SUCCESS : (GuildJoinCancelConfirmPacket.ResultType)Refused };
					return true;
				}
			}

			if (guild == null)
			{
				return false;
			}
			switch (request.ID)
			{
				case PacketID.GuildRankingInfoRequest:
					// No guild battle has been played: every guild ranks first with no score, no week reward.
					reply = new GuildRankingInfoConfirmPacket
					{
						Result = GuildRankingInfoConfirmPacket.ResultType.Success, Ranking = 1, TotalGuildCount = m_guilds.Count,
						GuildRankingInfos = new GuildRankingInfo[0], TicketCount = TicketCount(account, TicketType.GUILD_BATTLE),
					};
					return true;
				case PacketID.GuildWarfareInfoRequest:
				{
					// Registration is open all week (guessed); the guilds registered for the territory are its applicants; no warfare
					// has been played, so the tickets are at their cap. The members that start it are the guild's, five at most (guessed).
					int territory = ((GuildWarfareInfoRequestPacket)request).TerritoryID;
					WarFareApplicationGuildInfo[] applicants = m_guilds.Where(g => g.WarfareTerritory == territory).Select(Application).ToArray();
					reply = new GuildWarfareInfoConfirmPacket
					{
						Result = GuildWarfareInfoConfirmPacket.ResultType.Success, GuildInfo = Application(guild),
						WarfareProcessType = WarfareRegistTime() == false ? (guild.WarfareTerritory == territory ? ProcessType.ENTER_POSSIBLE : ProcessType.ENTER_IMPOSSIBLE)
							: guild.WarfareTerritory == territory ? ProcessType.REGIST_COMPLETE : guild.WarfareTerritory == 0 ? ProcessType.REGIST_POSSIBLE : ProcessType.REGIST_IMPOSSIBLE,
						TicketCount = DataTables.Formula("Max_Guild_Warfare_Ticket_Count"), ApplicationGuildCount = applicants.Length, ApplicationInfos = applicants,
						OccupationInfo = Occupation(territory), MaxPlayUserCount = Math.Min(guild.Members.Count, 5), IsWeekReward = WeekRewardDue(account, territory),
					};
					return true;
				}
				case PacketID.GuildWarfareRegistRequest:
				{
					// One territory a guild, registered by one who may choose how the guild is run (ProveMethod).
					int territory = ((GuildWarfareRegistRequestPacket)request).TerritoryID;
					bool registered = guild.WarfareTerritory == 0 && Allowed(guild, account, "ProveMethod");
					if (registered)
					{
						guild.WarfareTerritory = territory;
					}
					reply = new GuildWarfareRegistConfirmPacket
					{
						Result = registered ? GuildWarfareRegistConfirmPacket.ResultType.Success : (GuildWarfareRegistConfirmPacket.ResultType)Refused,
						GuildID = guild.Info.GuildID, TerritoryID = territory, WarfareProcessType = registered ? ProcessType.REGIST_COMPLETE : ProcessType.REGIST_IMPOSSIBLE,
					};
					return true;
				}
				case PacketID.AgitInfoRequest:
					// The agit of a guild that holds a territory: its own village and its channels.
					reply = new AgitInfoConfirmPacket { Success = guild.HeldTerritory != 0, VillageID = AgitVillage(guild), VillageServerID = 1, RoomInfos = AgitRooms(guild) };
					return true;
				case PacketID.AgitMoveRequest:
				{
					// The channel asked (the client sends its index as the key) and a new key to authorize on the village
					// server with, as a village move.
					AgitMoveRequestPacket move = (AgitMoveRequestPacket)request;
					bool moved = guild.HeldTerritory != 0 && move.InstantKey >= 0 && move.InstantKey < AgitChannels;
					if (moved)
					{
						account.VillageKey = NewKey();
						account.VillageID = AgitVillage(guild);
						account.AgitChannel = (int)move.InstantKey;
					}
					reply = new AgitMoveConfirmPacket
					{
						Result = moved ? AgitMoveConfirmPacket.ResultType.Success : (AgitMoveConfirmPacket.ResultType)Refused,
						VillageIP = Address, VillagePort = VillagePort, VillageID = AgitVillage(guild), InstantKey = moved ? account.VillageKey : 0, RoomInfos = AgitRooms(guild),
					};
					return true;
				}
				case PacketID.GuildWarfareBaseInfosRequest:
					// The ten territories (TerritoryType 1..10), each with the guild that won it in warfare, if any; a guild that holds one has an agit.
					// The territory the guild registered for (the client starts its warfare there) and its agit shop's buff bought.
					reply = new GuildWarfareBaseInfosConfirmPacket
					{
						Result = GuildWarfareBaseInfosConfirmPacket.ResultType.Success, GuildID = ((GuildWarfareBaseInfosRequestPacket)request).GuildID,
						Infos = Enumerable.Range(1, 10).Select(Occupation).ToArray(), HasAGIT = guild.HeldTerritory != 0, IsAgitReward = TaxDue(account),
						TerritoryID = guild.WarfareTerritory, ActiveBuff = guild.Info.ShopActiveRemainSec > 0,
					};
					return true;
				case PacketID.GuildAcceptRequest:
				{
					Account applicant = guild.Applicants.Find(a => a.UserID == ((GuildAcceptRequestPacket)request).UserID);
					bool accepted = applicant != null && applicant.Guild == null && Allowed(guild, account, "AcceptRequest");
					if (accepted)
					{
						AddMember(guild, applicant, GuildMemberGrade.Member);
						Notify(applicant, new GuildAcceptNotifyPacket { GuildID = guild.Info.GuildID, GuildName = guild.Info.GuildName });
					}
					reply = new GuildAcceptConfirmPacket { Result = accepted ? GuildAcceptConfirmPacket.ResultType.SUCCESS : (GuildAcceptConfirmPacket.ResultType)Refused, GuildMemberInfos = guild.MemberInfos() };
					return true;
				}
				case PacketID.GuildAcceptCancelRequest:
				{
					bool refused = Allowed(guild, account, "AcceptCancel") && guild.Applicants.RemoveAll(a => a.UserID == ((GuildAcceptCancelRequestPacket)request).UserID) > 0;
					reply = new GuildAcceptCancelConfirmPacket { Result = refused ? GuildAcceptCancelConfirmPacket.ResultType.SUCCESS : (GuildAcceptCancelConfirmPacket.ResultType)Refused };
					return true;
				}
				case PacketID.GuildGradeChangeRequest:
				{
					GuildGradeChangeRequestPacket change = (GuildGradeChangeRequestPacket)request;
					Account target = guild.Find(change.UserID);
					bool changed = target != null && target != account && change.GuildMemberGrade != GuildMemberGrade.Master && Allowed(guild, account, "ChangeGrade");
					if (changed)
					{
						SetGrade(guild, target, change.GuildMemberGrade);
					}
					reply = new GuildGradeChangeConfirmPacket { Result = changed ? GuildGradeChangeConfirmPacket.ResultType.SUCCESS : (GuildGradeChangeConfirmPacket.ResultType)Refused };
					return true;
				}
				case PacketID.GuildLeaderChangeRequest:
				{
					// The master hands the lead over and becomes a member.
					Account target = guild.Find(((GuildLeaderChangeRequestPacket)request).UserID);
					bool changed = target != null && target != account && guild.Info.LeaderUserID == account.UserID;
					if (changed)
					{
						SetGrade(guild, target, GuildMemberGrade.Master);
						SetGrade(guild, account, GuildMemberGrade.Member);
						guild.Info.LeaderUserID = target.UserID;
					}
					reply = new GuildLeaderChangeConfirmPacket { Result = changed ? GuildLeaderChangeConfirmPacket.ResultType.SUCCESS : (GuildLeaderChangeConfirmPacket.ResultType)Refused };
					return true;
				}
				case PacketID.GuildNotifyChangeRequest:
				{
					bool changed = Allowed(guild, account, "ChangeNotify");
					if (changed)
					{
						guild.Info.GuildNotify = ((GuildNotifyChangeRequestPacket)request).Notify;
					}
					reply = new GuildNotifyChangeConfirmPacket { Result = changed ? GuildNotifyChangeConfirmPacket.ResultType.SUCCESS : (GuildNotifyChangeConfirmPacket.ResultType)Refused };
					return true;
				}
				case PacketID.GuildNoticeBoardRequest:
					reply = new GuildNoticeBoardConfirmPacket { Result = GuildNoticeBoardConfirmPacket.ResultType.SUCCESS, guildNoticeBoardInfos = guild.NoticeBoard.ToArray() };
					return true;
				case PacketID.GuildInsertNoticeBoardRequest:
				{
					GuildMemberInfo writer = guild.MemberInfo(account);
					guild.NoticeBoard.Insert(0, new GuildNoticeBoardInfo
					{
						UserID = account.UserID, ClassID = writer.ClassID, UserName = writer.UserName, CreatureName = writer.CreatureName,
						GuildMemberGrade = writer.GuildMemberGrade, Message = ((GuildInsertNoticeBoardRequestPacket)request).Message, RegTime = DateTime.UtcNow.Ticks,
					});
					reply = new GuildInsertNoticeBoardConfirmPacket { Result = GuildInsertNoticeBoardConfirmPacket.ResultType.SUCCESS, GuildNoticeBoardInfos = guild.NoticeBoard.ToArray() };
					return true;
				}
				case PacketID.GuildEmblemChangeRequest:
				{
					// The emblem costs the guild's gold (GuildFormulaTable UsingGuildEmblemChange).
					int cost = GuildFormula("UsingGuildEmblemChange");
					bool changed = Allowed(guild, account, "ChangeFlag") && guild.Info.GuildGold >= cost;
					if (changed)
					{
						guild.Info.GuildGold -= cost;
						guild.Info.GuildEmblem = ((GuildEmblemChangeRequestPacket)request).GuildEmblemInfo;
						guild.Members.ForEach(m => m.Creatures.ForEach(c => c.GuildEmblemMiniInfo = guild.EmblemMiniInfo()));
					}
					reply = new GuildEmblemChangeConfirmPacket { Result = changed ? GuildEmblemChangeConfirmPacket.ResultType.SUCCESS : (GuildEmblemChangeConfirmPacket.ResultType)Refused, GuildGold = guild.Info.GuildGold };
					return true;
				}
				case PacketID.GuildForceLeaveRequest:
				{
					Account target = guild.Find(((GuildForceLeaveRequestPacket)request).UserID);
					bool removed = target != null && target != account && Allowed(guild, account, "ForceLeave");
					if (removed)
					{
						RemoveMember(guild, target);
						Notify(target, new GuildForceLeaveNotifyPacket());
					}
					reply = new GuildForceLeaveConfirmPacket { Result = removed ? GuildForceLeaveConfirmPacket.ResultType.SUCCESS : (GuildForceLeaveConfirmPacket.ResultType)Refused };
					return true;
				}
				case PacketID.GuildLeaveRequest:
				{
					// The master leaves only a guild with nobody else in it, which then closes.
					bool left = guild.Info.LeaderUserID != account.UserID || guild.Members.Count == 1;
					if (left)
					{
						RemoveMember(guild, account);
					}
					reply = new GuildLeaveConfirmPacket { Result = left ? GuildLeaveConfirmPacket.ResultType.SUCCESS : (GuildLeaveConfirmPacket.ResultType)Refused };
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A guild of a name no other has, made by a player in none, for the gold GuildFormulaTable
		/// asks (GuildCreateGold); its maker is its master.
		/// </summary>
		private GuildCreateConfirmPacket CreateGuild(Account account, GuildCreateRequestPacket request)
		{
			Gold cost = new Gold(GuildFormula("GuildCreateGold"));
			if (string.IsNullOrEmpty(request.GuildName) || account.Guild != null || account.Gold < cost || m_guilds.Exists(g => g.Info.GuildName == request.GuildName))
			{
				return new GuildCreateConfirmPacket { Result = (GuildCreateConfirmPacket.ResultType)Refused, Gold = account.Gold, GuildMemberInfos = new GuildMemberInfo[0] };
			}
			account.Gold = account.Gold - cost;
			GuildState guild = new GuildState();
			guild.Info = new GuildInfo
			{
				GuildID = new GuildID(++m_lastGuildID), GuildName = request.GuildName, LeaderUserID = account.UserID, GuildNotify = string.Empty,
				GuildLevel = new GuildLevel(1), GuildProveMethod = request.GuildProveMethod, GuildAttendUserInfos = new GuildAttendUserInfo[0],
			};
			m_guilds.Add(guild);
			AddMember(guild, account, GuildMemberGrade.Master);
			return new GuildCreateConfirmPacket { Result = GuildCreateConfirmPacket.ResultType.SUCCESS, GuildInfo = WithCount(guild), GuildMemberInfos = guild.MemberInfos(), Gold = account.Gold };
		}

		/// <summary>
		/// A guild that takes all (Auto) makes the player a member at once; one that approves by
		/// hand keeps the request, up to GuildFormulaTable MaxGuildJoinCount requests a player.
		/// </summary>
		private GuildJoinConfirmPacket JoinGuild(Account account, GuildID guildID)
		{
			GuildState guild = m_guilds.Find(g => g.Info.GuildID == guildID);
			GuildJoinConfirmPacket reply = new GuildJoinConfirmPacket { Result = (GuildJoinConfirmPacket.ResultType)Refused, GuildMemberInfos = new GuildMemberInfo[0], GuildJoinInfo = JoinInfos(account) };
			if (guild == null || account.Guild != null || guild.Applicants.Contains(account) || JoinInfos(account).Length >= GuildFormula("MaxGuildJoinCount"))
			{
				return reply;
			}
			reply.Result = GuildJoinConfirmPacket.ResultType.SUCCESS;
			reply.GuildProveMethod = guild.Info.GuildProveMethod;
			if (guild.Info.GuildProveMethod == GuildProveMethod.Auto)
			{
				AddMember(guild, account, GuildMemberGrade.Member);
				reply.GuildInfo = WithCount(guild);
				reply.GuildMemberInfos = guild.MemberInfos();
			}
			else
			{
				guild.Applicants.Add(account);
				reply.GuildJoinInfo = JoinInfos(account);
			}
			return reply;
		}

		private GuildJoinInfo[] JoinInfos(Account account)
		{
			return m_guilds.Where(g => g.Applicants.Contains(account)).Select(g => g.JoinInfo()).ToArray();
		}

		/// <summary>
		/// A new member, whose requests to other guilds end; its characters carry the guild.
		/// </summary>
		private void AddMember(GuildState guild, Account account, GuildMemberGrade grade)
		{
			m_guilds.ForEach(g => g.Applicants.Remove(account));
			guild.Members.Add(account);
			guild.Grades[account] = new GuildMemberInfo { GuildMemberGrade = grade, RegTime = DateTime.UtcNow.Ticks, IsOnline = true };
			account.Guild = guild;
			account.Creatures.ForEach(c => { c.GuildID = guild.Info.GuildID; c.GuildName = guild.Info.GuildName; c.GuildEmblemMiniInfo = guild.EmblemMiniInfo(); });
		}

		private void RemoveMember(GuildState guild, Account account)
		{
			guild.Members.Remove(account);
			guild.Grades.Remove(account);
			account.Guild = null;
			account.Creatures.ForEach(c => { c.GuildID = GuildID.Invalid; c.GuildName = string.Empty; c.GuildEmblemMiniInfo = new GuildEmblemMiniInfo { MainIndex = -1 }; });
			if (guild.Members.Count == 0)
			{
				m_guilds.Remove(guild);
			}
		}

		private static void SetGrade(GuildState guild, Account member, GuildMemberGrade grade)
		{
			GuildMemberInfo info = guild.Grades[member];
			info.GuildMemberGrade = grade;
			guild.Grades[member] = info;
		}

		private static GuildInfo WithCount(GuildState guild)
		{
			GuildInfo info = guild.Info;
			info.GuildUserCount = guild.Members.Count;
			return info;
		}

		/// <summary>
		/// Whether the member's grade has the right (a column of GuildGradeTable, 1 for yes).
		/// </summary>
		private static bool Allowed(GuildState guild, Account member, string right)
		{
			Dictionary<string, string> row = DataTables.Find("GuildGradeTable", "GuildGrade", guild.Grades[member].GuildMemberGrade.ToString());
			return row != null && row[right] == "1";
		}

		private static int GuildFormula(string name)
		{
			return DataTables.Int(DataTables.Find("GuildFormulaTable", "Name", name), "Value");
		}
	}
}
