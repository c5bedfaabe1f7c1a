// Stands in for the game's servers: the challenge menu's modes (infinity tower, day dungeons, proof tower) and exploration; dispatch and treasure chests in files of their own.
using System;
using System.Collections.Generic;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.InfinityTower;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		/// <summary>
		/// The challenge modes and exploration, then dispatch, treasure chests and the settings.
		/// </summary>
		private bool AnswerChallenge(Account account, IPacket request, out IPacket reply)
		{
			reply = null;
			switch (request.ID)
			{
				case PacketID.ExplorationInfoRequest:
					FillExplorationTickets(account);
					reply = new ExplorationInfoConfirmPacket { Success = true, ExplorationDayTicket = account.ExplorationTickets };
					return true;
				case PacketID.ExplorationStartRequest:
					reply = ExplorationStart(account, (ExplorationStartRequestPacket)request);
					return true;
				case PacketID.ZoneEnterRequest:
					// Alone in the exploration, the player is the zone's host, who spawns its monsters.
					reply = new ZoneEnterConfirmPacket { Success = true, IsHost = true, ZoneID = ((ZoneEnterRequestPacket)request).ZoneID, UserNetIDs = new NetID[0], MonsterInfos = new MonsterInfo[0] };
					return true;
				case PacketID.ZoneLeaveRequest:
					reply = new ZoneLeaveConfirmPacket { Success = true, ZoneID = ((ZoneLeaveRequestPacket)request).ZoneID };
					return true;
				case PacketID.ZoneClear:
					// A notice: the zone's monsters are all down; nothing to answer.
					return true;
				case PacketID.ExplorationMonsterSpawnRequest:
					reply = new ExplorationMonsterSpawnConfirmPacket { ZoneID = ((ExplorationMonsterSpawnRequestPacket)request).ZoneID };
					return true;
				case PacketID.ExplorationPickUpItemRequest:
					reply = ExplorationPickUp(account, (ExplorationPickUpItemRequestPacket)request);
					return true;
				case PacketID.ExplorationContributionRequest:
					// The only player, with no damage reported to the stand-in.
					reply = new ExplorationContributionConfirmPacket { DamageDatas = new ExplorationContributionData[0] };
					return true;
				case PacketID.LoadingCompleteRequest:
					// A battle room's loading is the together part's; a challenge stage (its start answered
					// here) is loaded alone, and the tower's waves begin on this answer.
					if (account.ChallengeMapID == MapID.Invalid)
					{
						return false;
					}
					reply = new LoadingCompleteConfirmPacket { Success = true };
					return true;
				case PacketID.MatchMakePublicRequest:
					// An exploration (no battle room: its start is answered here) is played alone: once public, the
					// player is its only member, at the first spawn point, told after the match's wait (as a room's, which
					// the waiting room locks itself for on the confirm).
					if (account.Room != null || ModeMaps("Exploration").Exists(r => r["ID"] == account.ChallengeMapID.RawValue.ToString()) == false)
					{
						return false;
					}
					reply = new MatchMakePublicConfirmPacket { Result = MatchMakePublicConfirmPacket.ResultType.Success };
					Later(MatchWaitMilliseconds, () => Notify(account, new MultiBattleExplorationMemberInfoPacket
					{
						IsHost = true, MyNetID = Creature(account).NetID, Members = new[] { Creature(account) }, MemberSpawnIndexs = new[] { 0 },
						Positions = new UnityEngine.Vector3[1], IsStart = true, TriggerCondition = new ExplorationConditionData[0], TriggerEventIDs = new int[0],
						TicketCount = account.NormalTickets, TicketRemainTime = account.NormalTicketRemainSec, Gold = account.Gold, Gem = account.Gem, TimeOptionInfos = new TimeOptionInfo[0],
					}));
					return true;
				case PacketID.ReadyToStartRequest:
					if (account.Room != null || account.ChallengeMapID == MapID.Invalid)
					{
						return false;
					}
					reply = new ReadyToStartConfirmPacket { Result = ReadyToStartConfirmPacket.ResultType.SUCCESS };
					Notify(account, new MultiBattleExplorationModeStartPacket());
					Later(ExplorationSeconds * 1000, () => EndExploration(account));
					return true;
				case PacketID.InfinityTowerInfoRequest:
					reply = InfinityTowerInfo(account);
					return true;
				case PacketID.InfinityTowerStartRequest:
					reply = InfinityTowerStart(account, ((InfinityTowerStartRequestPacket)request).InfinityTowerLevel);
					return true;
				case PacketID.InfinityTowerEnd_2_Request:
					reply = InfinityTowerEnd(account, (InfinityTowerEnd_2_RequestPacket)request);
					return true;
				case PacketID.WeekdayDungeonInfoRequest:
					reply = new WeekdayDungeonInfoConfirmPacket { WeekdayDungeonInfos = new[] { DayPlays(account, Today()), DayPlays(account, WeekdayType.Everyday) } };
					return true;
				case PacketID.WeekdayDungeonStartRequest:
					reply = WeekdayDungeonStart(account, ((WeekdayDungeonStartRequestPacket)request).MapID);
					return true;
				case PacketID.WeekdayDungeonEndRequest:
					reply = WeekdayDungeonEnd(account, (WeekdayDungeonEndRequestPacket)request);
					return true;
				case PacketID.ProofTowerInfoRequest:
					reply = new ProofTowerInfoConfirmPacket { LastClearMapID = account.ProofTowerLastClearMapID };
					return true;
				case PacketID.ProofTowerStartRequest:
					reply = ProofTowerStart(account, ((ProofTowerStartRequestPacket)request).MapID);
					return true;
				case PacketID.ProofTowerEndRequest:
					reply = ProofTowerEnd(account, ((ProofTowerEndRequestPacket)request).IsClear);
					return true;
			}
			return AnswerDispatch(account, request, out reply) || AnswerTreasureBox(account, request, out reply) || AnswerSettings(account, request, out reply);
		}

		/// <summary>
		/// The map table's rows of a combat type, in the table's order.
		/// </summary>
		private static List<Dictionary<string, string>> ModeMaps(string combatType)
		{
			return DataTables.Rows("MapTable").FindAll(r => r["CombatType"] == combatType);
		}

		/// <summary>
		/// The day's exploration tickets, as many as ExplorationChoiceDialog shows for the most
		/// (FormulaTable's Max_Exploration_Revive_Count, FormulaTable.GetReviveCount).
		/// </summary>
		private static void FillExplorationTickets(Account account)
		{
			if (account.ExplorationTickets < 0)
			{
				account.ExplorationTickets = DataTables.Formula("Max_Exploration_Revive_Count");
			}
		}

		/// <summary>
		/// The stand-in spawns no monsters and sets no zone conditions, so an exploration ends when its time is
		/// over (ExplorationSeconds, guessed): a win with nothing more given (the account's level, exp and goods
		/// as they are).
		/// </summary>
		private static void EndExploration(Account account)
		{
			CreatureInfo creature = Creature(account);
			account.ChallengeMapID = MapID.Invalid;
			Notify(account, new MultiBattleExplorationModeEndPacket
			{
				Result = Assets.Script.Common.MultiBattleResult.Win, Level = creature.Level, Exp = creature.Exp,
				SkillPoint = account.SelectedInventory != null ? account.SelectedInventory.SP : 0,
				PotionStackItem = new StackInventoryItem(), PotionStackItem2 = new StackInventoryItem(), TotalGold = account.Gold, TotalGem = account.Gem,
				RewardGachaResults = new GachaResult[0], InventoryItems = new InventoryItem[0], StackInventoryItems = new StackInventoryItem[0],
				GachaInventoryItems = new InventoryItem[0], GachaStackItems = new StackInventoryItem[0], GachaResult = new GachaResult[0],
				PickUpItems = new StackInventoryItem[0], MailBoxInfos = new MailBoxInfo[0], ExplorationRankingInfos = new ExplorationRanking[0],
				ExplorationConditions = new ExplorationConditionData[0], ExplorationEventTriggerIDs = new int[0], ExplorationKillMonsters = new ExplorationMonsterKilledData[0],
			});
		}

		/// <summary>
		/// A notice to be made after a while, sent once made.
		/// </summary>
		private void Later(int milliseconds, Action notify)
		{
			System.Threading.Tasks.Task.Delay(milliseconds).ContinueWith(_ =>
			{
				lock (m_accounts)
				{
					notify();
				}
				SendNotices();
			});
		}

		private const int ExplorationSeconds = 30;

		/// <summary>
		/// An Exploration map spends a day ticket, or with none left (UseGem) the map's entry gems.
		/// </summary>
		private ExplorationStartConfirmPacket ExplorationStart(Account account, ExplorationStartRequestPacket request)
		{
			FillExplorationTickets(account);
			Dictionary<string, string> map = ModeMaps("Exploration").Find(r => r["ID"] == request.MapID.RawValue.ToString());
			int gems = DataTables.Int(map, "SpendEnterGem");
			if (map == null || (request.UseGem ? account.Gem.m_value < gems : account.ExplorationTickets <= 0))
			{
				return new ExplorationStartConfirmPacket { Result = (ExplorationStartConfirmPacket.ResultType)Refused };
			}
			if (request.UseGem)
			{
				account.Gem = new Gem(account.Gem.m_value - gems);
			}
			else
			{
				account.ExplorationTickets--;
			}
			account.ChallengeMapID = request.MapID;
			return new ExplorationStartConfirmPacket();
		}

		/// <summary>
		/// An item picked up in the exploration goes to the character's stack items.
		/// </summary>
		private ExplorationPickUpItemConfirmPacket ExplorationPickUp(Account account, ExplorationPickUpItemRequestPacket request)
		{
			CreatureInventory inventory = account.SelectedInventory;
			if (inventory == null || account.ChallengeMapID == MapID.Invalid || request.PickUpCount <= 0)
			{
				return new ExplorationPickUpItemConfirmPacket { Result = (ExplorationPickUpItemConfirmPacket.ResultType)Refused };
			}
			StackInventoryItem stack = inventory.FindStackItem(request.PicUpItemID);
			if (stack == null)
			{
				inventory.StackItems.Add(new StackInventoryItem(request.PicUpItemID, request.PickUpCount, 0));
			}
			else
			{
				stack.Count += request.PickUpCount;
			}
			return new ExplorationPickUpItemConfirmPacket();
		}

		/// <summary>
		/// The tower's levels as SelectCreatureConfirm gives them (one per tower map, in order); an
		/// advanced start is never offered.
		/// </summary>
		public static InfinityTowerAdvancedStartAvailableInfo[] InfinityTowerLevels()
		{
			int count = ModeMaps("InfinityTower").Count;
			InfinityTowerAdvancedStartAvailableInfo[] infos = new InfinityTowerAdvancedStartAvailableInfo[count];
			for (int i = 0; i < count; ++i)
			{
				infos[i].InfinityTowerLevel = (sbyte)(i + 1);
			}
			return infos;
		}

		private InfinityTowerInfoConfirmPacket InfinityTowerInfo(Account account)
		{
			FillInfinityTowerTickets(account);
			bool played = account.InfinityTowerLevel > 0;
			return new InfinityTowerInfoConfirmPacket
			{
				Success = true,
				// The only player the stand-in ranks is this one.
				Ranking = played ? 1 : 0,
				TotalUserCount = 1,
				RankScore = account.InfinityTowerBestStage,
				StageCount = account.InfinityTowerBestStage,
				PlayTime = account.InfinityTowerPlayTime,
				InfinityTowerLevel = account.InfinityTowerLevel,
				RankerInfos = new RankerInfo[0],
				TicketCount = account.InfinityTowerTickets,
			};
		}

		private static void FillInfinityTowerTickets(Account account)
		{
			if (account.InfinityTowerTickets < 0)
			{
				account.InfinityTowerTickets = DataTables.Formula("Max_InfinityTower_Ticket_Count");
			}
		}

		private InfinityTowerStartConfirmPacket InfinityTowerStart(Account account, sbyte level)
		{
			FillInfinityTowerTickets(account);
			InfinityTowerStartConfirmPacket reply = new InfinityTowerStartConfirmPacket { LatWeekRankerInfos = new LatWeekRankerInfo[0], TimeOptionInfos = new TimeOptionInfo[0] };
			List<Dictionary<string, string>> maps = ModeMaps("InfinityTower");
			if (level < 1 || level > maps.Count || account.InfinityTowerTickets <= 0)
			{
				reply.Result = (InfinityTowerStartConfirmPacket.ResultType)Refused;
			}
			else
			{
				account.InfinityTowerTickets--;
				account.InfinityTowerLevel = level;
				account.ChallengeMapID = new MapID(DataTables.Int(maps[level - 1], "ID"));
			}
			reply.TicketCount = account.InfinityTowerTickets;
			reply.Gold = account.Gold;
			reply.Gem = account.Gem;
			return reply;
		}

		/// <summary>
		/// Each floor cleared gives the honor LocalFormulaTable names for the level (as the client's
		/// own count does); the best floor and its time are kept. A give-up gives nothing.
		/// </summary>
		private InfinityTowerEnd_2_ConfirmPacket InfinityTowerEnd(Account account, InfinityTowerEnd_2_RequestPacket request)
		{
			InfinityTowerEnd_2_ConfirmPacket reply = new InfinityTowerEnd_2_ConfirmPacket
			{
				RankerInfos = new RankerInfo[0],
				GachaResult = new GachaResult { GachaType = GachaType.None, Value = -1 },
				InventoryItem = new InventoryItem(),
				StackInventoryItem = new StackInventoryItem(StackItemTableID.Invalid, 0, 0),
				PotionStackItem = new StackInventoryItem(StackItemTableID.Invalid, 0, 0),
				PotionStackItem2 = new StackInventoryItem(StackItemTableID.Invalid, 0, 0),
				InfinityTowerAdvancedStartAvailableInfo = new InfinityTowerAdvancedStartAvailableInfo { InfinityTowerLevel = account.InfinityTowerLevel },
				PlayMiliSecond = request.PlayTimeMillisecond,
			};
			if (account.ChallengeMapID == MapID.Invalid || ModeMaps("InfinityTower").Exists(r => r["ID"] == account.ChallengeMapID.RawValue.ToString()) == false)
			{
				reply.Result = (InfinityTowerEnd_2_ConfirmPacket.ResultType)Refused;
			}
			else if (request.Canceled == false)
			{
				Dictionary<string, string> honor = DataTables.Find("LocalFormulaTable", "Name", "InfinityTowerRewardHonorPoint" + (account.InfinityTowerLevel - 1));
				account.HonorPoint += request.Stage * DataTables.Int(honor, "Value");
				if (request.Stage > account.InfinityTowerBestStage)
				{
					account.InfinityTowerBestStage = request.Stage;
					account.InfinityTowerPlayTime = request.PlayTimeMillisecond;
				}
				reply.Ranking = 1;
			}
			account.ChallengeMapID = MapID.Invalid;
			reply.HonorPoint = account.HonorPoint;
			reply.Gold = account.Gold;
			reply.Gem = account.Gem;
			return reply;
		}

		private static WeekdayType Today()
		{
			return (WeekdayType)(int)DateTime.Now.DayOfWeek;
		}

		private static WeekdayDungeonInfo DayPlays(Account account, WeekdayType day)
		{
			int plays;
			account.WeekdayDungeonPlays.TryGetValue(day, out plays);
			return new WeekdayDungeonInfo(day, (byte)plays);
		}

		/// <summary>
		/// A map of today's row of DayOfWeekTable (Saturday and Sunday play Monday's and Wednesday's,
		/// as DayChoiceDialog shows them) is a weekday play, one of its Everyday rows a gold dungeon
		/// play; each counts against its FormulaTable cap, and the map's entry gems are spent.
		/// </summary>
		private WeekdayDungeonStartConfirmPacket WeekdayDungeonStart(Account account, MapID mapID)
		{
			WeekdayType today = Today();
			string shown = (today == WeekdayType.Saturday ? WeekdayType.Monday : today == WeekdayType.Sunday ? WeekdayType.Wednesday : today).ToString();
			string map = mapID.RawValue.ToString();
			List<Dictionary<string, string>> rows = DataTables.Rows("DayOfWeekTable").FindAll(r => r["MapID"] == map);
			WeekdayType day = rows.Exists(r => r["DayOfWeek"] == shown) ? today : rows.Exists(r => r["DayOfWeek"] == "Everyday") ? WeekdayType.Everyday : WeekdayType.None;
			int cap = DataTables.Formula(day == WeekdayType.Everyday ? "Max_Everyday_Dungeon_PlayCount" : "Max_Weekday_Dungeon_PlayCount");
			int gems = DataTables.Int(DataTables.Find("MapTable", "ID", map), "SpendEnterGem");

			WeekdayDungeonStartConfirmPacket reply = new WeekdayDungeonStartConfirmPacket { TimeOptionInfos = new TimeOptionInfo[0] };
			if (day == WeekdayType.None || DayPlays(account, day).Count >= cap || account.Gem.m_value < gems)
			{
				reply.Result = (WeekdayDungeonStartConfirmPacket.ResultType)Refused;
			}
			else
			{
				account.WeekdayDungeonPlays[day] = DayPlays(account, day).Count + 1;
				account.Gem = new Gem(account.Gem.m_value - gems);
				account.ChallengeMapID = mapID;
			}
			reply.Gold = account.Gold;
			reply.Gem = account.Gem;
			return reply;
		}

		/// <summary>
		/// A clear gives the map's gold with the gold won in it.
		/// </summary>
		private WeekdayDungeonEndConfirmPacket WeekdayDungeonEnd(Account account, WeekdayDungeonEndRequestPacket request)
		{
			WeekdayDungeonEndConfirmPacket reply = EmptyWeekdayDungeonEnd();
			Dictionary<string, string> map = DataTables.Find("MapTable", "ID", account.ChallengeMapID.RawValue.ToString());
			if (map == null)
			{
				reply.Result = (WeekdayDungeonEndConfirmPacket.ResultType)Refused;
			}
			else if (request.IsClear)
			{
				account.Gold = new Gold(account.Gold.m_value + DataTables.Int(map, "RewardGold") + request.Gold.m_value);
				reply.IsStageCleared = true;
			}
			account.ChallengeMapID = MapID.Invalid;
			reply.Gold = account.Gold;
			reply.Gem = account.Gem;
			reply.HonorPoint = account.HonorPoint;
			return reply;
		}

		private static WeekdayDungeonEndConfirmPacket EmptyWeekdayDungeonEnd()
		{
			return new WeekdayDungeonEndConfirmPacket
			{
				InventoryItems = new InventoryItem[0],
				StackInventoryItems = new StackInventoryItem[0],
				PotionStackItem = new StackInventoryItem(StackItemTableID.Invalid, 0, 0),
				PotionStackItem2 = new StackInventoryItem(StackItemTableID.Invalid, 0, 0),
				GachaResult = new GachaResult { GachaType = GachaType.None },
			};
		}

		/// <summary>
		/// A floor of the proof tower (a ProofTower map) spends the map's normal tickets, as a
		/// stage does; a floor above the one after the last clear is refused.
		/// </summary>
		private ProofTowerStartConfirmPacket ProofTowerStart(Account account, MapID mapID)
		{
			ProofTowerStartConfirmPacket reply = new ProofTowerStartConfirmPacket { TimeOptionInfos = new TimeOptionInfo[0] };
			List<Dictionary<string, string>> floors = ModeMaps("ProofTower");
			int floor = floors.FindIndex(r => r["ID"] == mapID.RawValue.ToString());
			int cleared = floors.FindIndex(r => r["ID"] == account.ProofTowerLastClearMapID.ToString());
			int tickets = floor < 0 ? 0 : DataTables.Int(floors[floor], "SpendNormalTicket");
			if (floor < 0 || floor > cleared + 1 || account.NormalTickets < tickets)
			{
				reply.Result = (ProofTowerStartConfirmPacket.ResultType)Refused;
			}
			else
			{
				account.NormalTickets -= tickets;
				account.ChallengeMapID = mapID;
			}
			reply.TicketCount = account.NormalTickets;
			reply.RemainSec = account.NormalTicketRemainSec;
			reply.Gold = account.Gold;
			reply.Gem = account.Gem;
			return reply;
		}

		/// <summary>
		/// A clear gives the floor's gold and, past the last clear, becomes the last clear.
		/// </summary>
		private ProofTowerEndConfirmPacket ProofTowerEnd(Account account, bool isClear)
		{
			ProofTowerEndConfirmPacket reply = new ProofTowerEndConfirmPacket
			{
				GachaResult = new GachaResult { GachaType = GachaType.None },
				InventoryItem = new InventoryItem(),
				StackInventoryItem = new StackInventoryItem(StackItemTableID.Invalid, 0, 0),
				PotionStackItem = new StackInventoryItem(StackItemTableID.Invalid, 0, 0),
				PotionStackItem2 = new StackInventoryItem(StackItemTableID.Invalid, 0, 0),
			};
			List<Dictionary<string, string>> floors = ModeMaps("ProofTower");
			string map = account.ChallengeMapID.RawValue.ToString();
			int floor = floors.FindIndex(r => r["ID"] == map);
			if (floor < 0)
			{
				reply.Result = (ProofTowerEndConfirmPacket.ResultType)Refused;
			}
			else if (isClear)
			{
				reply.IsClear = true;
				account.Gold = new Gold(account.Gold.m_value + DataTables.Int(floors[floor], "RewardGold"));
				if (floor > floors.FindIndex(r => r["ID"] == account.ProofTowerLastClearMapID.ToString()))
				{
					account.ProofTowerLastClearMapID = account.ChallengeMapID.RawValue;
				}
			}
			account.ChallengeMapID = MapID.Invalid;
			reply.Gold = account.Gold;
			reply.Gem = account.Gem;
			reply.HonorPoint = account.HonorPoint;
			return reply;
		}
	}
}
