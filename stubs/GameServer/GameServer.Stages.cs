// Stands in for the game's servers: the stages: a normal stage's start, revive and end, and the sweep (extinct) of a cleared stage.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		// Any result that is not 0 is a failure; the client shows the error table's row of it.
		private const int StageFailed = 1;

		/// <summary>
		/// BattleStart spends the map's tickets, BattleRevive the formula's gems, BattleEnd gives the
		/// map's exp and gold with what the player won and keeps the clear; the sweep does the same
		/// without a battle for a sweep ticket (or the accumulated price once none is left).
		/// </summary>
		private bool AnswerStages(Account account, IPacket request, out IPacket reply)
		{
			reply = null;
			switch (request.ID)
			{
				case PacketID.BattleStartRequest:
					reply = BattleStart(account, ((BattleStartRequestPacket)request).MapID);
					return true;
				case PacketID.BattleReviveRequest:
					reply = BattleRevive(account);
					return true;
				case PacketID.BattleEndRequest:
					reply = BattleEnd(account, (BattleEndRequestPacket)request);
					return true;
				case PacketID.ExtinctStageCheckRequest:
					FillExtinctTickets(account);
					reply = new ExtinctStageCheckConfirmPacket { RemainTicketCount = account.ExtinctTickets, MaxTicketCount = account.ExtinctMaxTickets, AccumulatedGemUseCount = account.ExtinctGemUseCount };
					return true;
				case PacketID.ExtinctStageRequest:
					reply = ExtinctStage(account, (ExtinctStageRequestPacket)request);
					return true;
				case PacketID.ExtinctTicketAddRequest:
					reply = ExtinctTicketAdd(account, ((ExtinctTicketAddRequestPacket)request).PurchaseTicketCount);
					return true;
			}
			return false;
		}

		private BattleStartConfirmPacket BattleStart(Account account, MapID mapID)
		{
			BattleStartConfirmPacket reply = new BattleStartConfirmPacket
			{
				BossDropItemIDs = new GachaResult[0],
				SemiBossDropItemIDs = new GachaResult[0],
				TimeOptionInfos = new TimeOptionInfo[0],
			};
			Dictionary<string, string> map = DataTables.Find("MapTable", "ID", mapID.RawValue.ToString());
			int tickets = map == null ? 0 : DataTables.Int(map, "SpendNormalTicket");
			int gems = map == null ? 0 : DataTables.Int(map, "SpendEnterGem");
			if (map == null || account.NormalTickets < tickets || account.Gem.m_value < gems)
			{
				reply.Result = (BattleStartConfirmPacket.ResultType)StageFailed;
			}
			else
			{
				account.NormalTickets -= tickets;
				account.Gem = new Gem(account.Gem.m_value - gems);
				account.StageMapID = mapID;
			}
			reply.TicketCount = account.NormalTickets;
			reply.RemainSec = account.NormalTicketRemainSec;
			reply.Gold = account.Gold;
			reply.Gem = account.Gem;
			return reply;
		}

		private BattleReviveConfirmPacket BattleRevive(Account account)
		{
			Dictionary<string, string> price = DataTables.Find("FormulaTable", "Name", "Revive_Using_Gem");
			if (account.StageMapID == MapID.Invalid || price == null || account.Gem.m_value < DataTables.Int(price, "Value"))
			{
				return new BattleReviveConfirmPacket { Result = (BattleReviveConfirmPacket.ResultType)StageFailed, RemainGem = account.Gem };
			}
			account.Gem = new Gem(account.Gem.m_value - DataTables.Int(price, "Value"));
			return new BattleReviveConfirmPacket { RemainGem = account.Gem };
		}

		private BattleEndConfirmPacket BattleEnd(Account account, BattleEndRequestPacket request)
		{
			BattleEndConfirmPacket reply = new BattleEndConfirmPacket
			{
				IsStageCleared = request.IsStageCleared,
				MapID = account.StageMapID,
				MapClearLevel = MapClearLevel.Invalid,
				WinExp = Exp.Zero,
				RewardGold = Gold.Zero,
			};
			Dictionary<string, string> map = DataTables.Find("MapTable", "ID", account.StageMapID.RawValue.ToString());
			if (map == null)
			{
				reply.Result = (BattleEndConfirmPacket.ResultType)StageFailed;
			}
			else if (request.IsStageCleared)
			{
				reply.WinExp = new Exp(DataTables.Int(map, "RewardExp") + request.WinExp.m_value);
				reply.RewardGold = new Gold(DataTables.Int(map, "RewardGold") + request.Gold.m_value);
				// Three stars within the best record time, two within the normal one, else one.
				sbyte level = (sbyte)(request.PlayTimeSec <= DataTables.Int(map, "RecordTime_Best") ? 2 : request.PlayTimeSec <= DataTables.Int(map, "RecordTime_Normal") ? 1 : 0);
				reply.MapClearLevel = new MapClearLevel(level);
				MapClearLevel best;
				if (account.MapClears.TryGetValue(account.StageMapID, out best) == false || best.m_value < level)
				{
					account.MapClears[account.StageMapID] = reply.MapClearLevel;
				}
				GiveStageRewards(account, reply.WinExp, reply.RewardGold);
				GiveMarblePoints(account, "EventMarbleStage" + (MapLevel)DataTables.Int(map, "Map_Level") + "Clear");
				// The tutorial stage cleared: the character is no longer asked to play it.
				if (map["CombatType"] == "Tutorial")
				{
					account.TutorialSequences[account.SelectedClassID] = TutorialGuideTable.TutorialStageCleared;
				}
			}
			account.StageMapID = MapID.Invalid;

			CreatureInfo creature = account.FindCreature(account.SelectedClassID);
			reply.Level = creature.Level;
			reply.Exp = creature.Exp;
			reply.Gold = account.Gold;
			reply.Gem = account.Gem;
			reply.NormalTicketCount = account.NormalTickets;
			reply.NormalTicketRemainSec = account.NormalTicketRemainSec;
			reply.Items = new InventoryItem[0];
			reply.StackItems = new StackInventoryItem[0];
			reply.RewardItems = new ItemTableID[0];
			reply.RewardStackItems = new StackInventoryItem[0];
			reply.PotionStackItem = new StackInventoryItem(StackItemTableID.Invalid, 0, 0);
			reply.PotionStackItem2 = new StackInventoryItem(StackItemTableID.Invalid, 0, 0);
			reply.MailBoxInfos = new MailBoxInfo[0];
			return reply;
		}

		/// <summary>
		/// Gold to the account, exp to the selected character, which goes up a level each time its
		/// exp reaches its class's NextLevelExp in the level table.
		/// </summary>
		private void GiveStageRewards(Account account, Exp exp, Gold gold)
		{
			account.Gold = new Gold(account.Gold.m_value + gold.m_value);
			CreatureInfo creature = account.FindCreature(account.SelectedClassID);
			creature.Exp = new Exp(creature.Exp.m_value + exp.m_value);
			Predicate<Dictionary<string, string>> current = r => r["ID"] == creature.ClassID.ToString() && r["Level"] == creature.Level.m_value.ToString();
			for (Dictionary<string, string> level = DataTables.Rows("LevelTable").Find(current);
				level != null && DataTables.Int(level, "NextLevelExp") > 0 && creature.Exp.m_value >= DataTables.Int(level, "NextLevelExp");
				level = DataTables.Rows("LevelTable").Find(current))
			{
				creature.Exp = new Exp(creature.Exp.m_value - DataTables.Int(level, "NextLevelExp"));
				creature.Level = new Level(creature.Level.m_value + 1);
			}
		}

		/// <summary>
		/// A new account's sweep tickets are full at the first count of the expansion table.
		/// </summary>
		private void FillExtinctTickets(Account account)
		{
			if (account.ExtinctMaxTickets == -1)
			{
				Dictionary<string, string> first = DataTables.Find("ExpandExtinctTicketTable", "ID", "1");
				account.ExtinctMaxTickets = first == null ? 0 : DataTables.Int(first, "CurrentNum");
				account.ExtinctTickets = account.ExtinctMaxTickets;
			}
		}

		/// <summary>
		/// A sweep of a map cleared with three stars: a sweep ticket, or once none is left the price
		/// of the accumulated table's next row (cost type 1), and the map's tickets; gives the map's
		/// exp and gold.
		/// </summary>
		private ExtinctStageConfirmPacket ExtinctStage(Account account, ExtinctStageRequestPacket request)
		{
			FillExtinctTickets(account);
			Dictionary<string, string> map = DataTables.Find("MapTable", "ID", request.MapID.RawValue.ToString());
			Dictionary<string, string> price = DataTables.Find("AccumulatedExtinctTable", "AccumulatedNum", (account.ExtinctGemUseCount + 1).ToString());
			MapClearLevel cleared;
			bool paid = request.ExtinctCostType == 0 ? account.ExtinctTickets > 0 : price != null && CanPay(account, price["PurchaseType"], DataTables.Int(price, "Value"));
			ExtinctStageConfirmPacket reply = new ExtinctStageConfirmPacket { MapID = request.MapID, WinExp = Exp.Zero, RewardGold = Gold.Zero };
			if (map == null || account.MapClears.TryGetValue(request.MapID, out cleared) == false || cleared.m_value < 2
				|| paid == false || account.NormalTickets < DataTables.Int(map, "SpendNormalTicket"))
			{
				reply.Result = (ExtinctStageConfirmPacket.ResultType)StageFailed;
			}
			else
			{
				if (request.ExtinctCostType == 0)
				{
					account.ExtinctTickets--;
				}
				else
				{
					Pay(account, price["PurchaseType"], DataTables.Int(price, "Value"));
					account.ExtinctGemUseCount++;
				}
				account.NormalTickets -= DataTables.Int(map, "SpendNormalTicket");
				reply.WinExp = new Exp(DataTables.Int(map, "RewardExp"));
				reply.RewardGold = new Gold(DataTables.Int(map, "RewardGold"));
				GiveStageRewards(account, reply.WinExp, reply.RewardGold);
			}

			CreatureInfo creature = account.FindCreature(account.SelectedClassID);
			reply.Level = creature.Level;
			reply.Exp = creature.Exp;
			reply.Gold = account.Gold;
			reply.Gem = account.Gem;
			reply.ExtinctTicketCount = account.ExtinctTickets;
			reply.ExtinctMaxTicketCount = account.ExtinctMaxTickets;
			reply.AccumulatedGemUseCount = account.ExtinctGemUseCount;
			reply.NormalTicketCount = account.NormalTickets;
			reply.NormalTicketRemainSec = account.NormalTicketRemainSec;
			reply.Items = new InventoryItem[0];
			reply.StackItems = new StackInventoryItem[0];
			reply.RewardItems = new ItemTableID[0];
			reply.RewardStackItems = new StackInventoryItem[0];
			reply.PotionStackItem = new StackInventoryItem(StackItemTableID.Invalid, 0, 0);
			reply.MailBoxInfos = new MailBoxInfo[0];
			return reply;
		}

		/// <summary>
		/// The tickets bought take the sweep tickets' cap from its number to that number plus the count through the
		/// expansion rows between (the first's CurrentNum the cap, the last's NextNum the new cap), for their prices
		/// summed as the purchase dialog sums them; the tickets added are ready to use.
		/// </summary>
		private ExtinctTicketAddConfirmPacket ExtinctTicketAdd(Account account, int count)
		{
			FillExtinctTickets(account);
			List<Dictionary<string, string>> rows = DataTables.Rows("ExpandExtinctTicketTable").FindAll(r => DataTables.Int(r, "CurrentNum") >= account.ExtinctMaxTickets
				&& DataTables.Int(r, "NextNum") <= account.ExtinctMaxTickets + count);
			int price = rows.Sum(r => DataTables.Int(r, "Value"));
			ExtinctTicketAddConfirmPacket reply = new ExtinctTicketAddConfirmPacket();
			if (rows.Count == 0 || DataTables.Int(rows[0], "CurrentNum") != account.ExtinctMaxTickets || DataTables.Int(rows[rows.Count - 1], "NextNum") != account.ExtinctMaxTickets + count
				|| CanPay(account, rows[0]["PurchaseType"], price) == false)
			{
				reply.Result = (ExtinctTicketAddConfirmPacket.ResultType)StageFailed;
			}
			else
			{
				Pay(account, rows[0]["PurchaseType"], price);
				account.ExtinctTickets += count;
				account.ExtinctMaxTickets += count;
			}
			reply.RemainTicketCount = account.ExtinctTickets;
			reply.MaxTicketCount = account.ExtinctMaxTickets;
			reply.AccExtinctGemUseCount = account.ExtinctGemUseCount;
			reply.RemainGold = account.Gold;
			reply.RemainGem = account.Gem;
			return reply;
		}

		private static bool CanPay(Account account, string purchaseType, int value)
		{
			return (purchaseType == "Gold" ? account.Gold.m_value : account.Gem.m_value) >= value;
		}

		private static void Pay(Account account, string purchaseType, int value)
		{
			if (purchaseType == "Gold")
			{
				account.Gold = new Gold(account.Gold.m_value - value);
			}
			else
			{
				account.Gem = new Gem(account.Gem.m_value - value);
			}
		}
	}
}
