// Stands in for the game's servers: treasure chests (a box for each stage cleared, opened in a release slot over its TreasureBoxRewardTable time).
using System;
using System.Collections.Generic;
using ServerLibrary;
using ServerLibrary.Packets;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		// As many boxes as TreasureChestManager.MAX_TREASURE_COUNT holds.
		private const int MaxTreasureBoxes = 5;
		// The box a stage's clear gives (TreasureBoxRewardTable Box_ID, guessed).
		private const int StageTreasureBox = 1;

		/// <summary>
		/// TreasureBoxInfo lists the boxes, OpenStart puts a box in a free release slot,
		/// OpenSlotExpansion buys the next slot, OpenEnd opens a box (its time over, or early for
		/// gems) or throws it away. A normal stage's clear (BattleEnd, answered by the stages) gives
		/// a box: this only looks at it on its way there.
		/// </summary>
		private bool AnswerTreasureBox(Account account, IPacket request, out IPacket reply)
		{
			reply = null;
			switch (request.ID)
			{
				case PacketID.BattleEndRequest:
					if (((BattleEndRequestPacket)request).IsStageCleared && account.StageMapID != MapID.Invalid && account.TreasureBoxes.Count < MaxTreasureBoxes)
					{
						account.TreasureBoxes.Add(new TreasureBoxItem { _SortNum = ++account.LastTreasureBoxSortNum, _ItemTableID = StageTreasureBox, _OpenSlotIndex = -1 });
					}
					return false;
				case PacketID.TreasureBoxInfoRequest:
					reply = new TreasureBoxInfoConfirmPacket { _TreasureBoxInfos = new TreasureBoxInfos { _OpenSlotMaxCount = account.TreasureBoxSlots, _TreasureBoxItems = TreasureBoxes(account) } };
					return true;
				case PacketID.TreasureBoxOpenStartRequest:
					reply = TreasureBoxOpenStart(account, ((TreasureBoxOpenStartRequestPacket)request)._SortNum);
					return true;
				case PacketID.TreasureBoxOpenSlotExpansionRequest:
					reply = TreasureBoxSlotExpansion(account);
					return true;
				case PacketID.TreasureBoxOpenEndRequest:
					reply = TreasureBoxOpenEnd(account, (TreasureBoxOpenEndRequestPacket)request);
					return true;
			}
			return false;
		}

		/// <summary>
		/// The boxes as the client keeps them: a box being opened with its seconds left.
		/// </summary>
		private static TreasureBoxItem[] TreasureBoxes(Account account)
		{
			foreach (TreasureBoxItem box in account.TreasureBoxes)
			{
				DateTime open;
				box._RemainTime = account.TreasureBoxOpenTimes.TryGetValue(box._SortNum, out open) ? Math.Max(0, (int)Math.Ceiling((open - DateTime.Now).TotalSeconds)) : 0;
			}
			return account.TreasureBoxes.ToArray();
		}

		private static ClientUpdaterNotifyPacket TreasureBoxUpdater(TreasureBoxItem[] updated, TreasureBoxItem[] deleted)
		{
			return new ClientUpdaterNotifyPacket
			{
				_Golds = new ClientUpdaterGold[0],
				_Gems = new ClientUpdaterGem[0],
				_Mails = new MailBoxInfo[0],
				_TreasureBoxs = new[] { new ClientUpdaterTreasureBox { _UpdateItem = updated, _DeleteItem = deleted } },
			};
		}

		private TreasureBoxOpenStartConfirmPacket TreasureBoxOpenStart(Account account, long sortNum)
		{
			TreasureBoxItem box = account.TreasureBoxes.Find(b => b._SortNum == sortNum);
			int slot = 0;
			while (account.TreasureBoxes.Exists(b => b._OpenSlotIndex == slot))
			{
				++slot;
			}
			Dictionary<string, string> row = box == null ? null : DataTables.Find("TreasureBoxRewardTable", "Box_ID", box._ItemTableID.ToString());
			if (row == null || box._OpenSlotIndex != -1 || slot >= account.TreasureBoxSlots)
			{
				return new TreasureBoxOpenStartConfirmPacket { _Result = Refused, _ClientUpdater = new ClientUpdaterNotifyPacket() };
			}
			box._OpenSlotIndex = slot;
			account.TreasureBoxOpenTimes[sortNum] = DateTime.Now.AddSeconds(DataTables.Int(row, "Open_Time"));
			TreasureBoxes(account);
			return new TreasureBoxOpenStartConfirmPacket { _ClientUpdater = TreasureBoxUpdater(new[] { box }, new TreasureBoxItem[0]) };
		}

		/// <summary>
		/// The next release slot for its TreasureBoxOpenCostTable gems, from its level.
		/// </summary>
		private TreasureBoxOpenSlotExpansionConfirmPacket TreasureBoxSlotExpansion(Account account)
		{
			Dictionary<string, string> row = DataTables.Find("TreasureBoxOpenCostTable", "Slot", (account.TreasureBoxSlots + 1).ToString());
			CreatureInfo creature = account.FindCreature(account.SelectedClassID);
			int gems = DataTables.Int(row, "Box_Open_Cost_Gem");
			TreasureBoxOpenSlotExpansionConfirmPacket reply = new TreasureBoxOpenSlotExpansionConfirmPacket { _ClientUpdater = TreasureBoxUpdater(new TreasureBoxItem[0], new TreasureBoxItem[0]) };
			if (row == null || creature == null || creature.Level.m_value < DataTables.Int(row, "Box_Open_Level") || account.Gem.m_value < gems)
			{
				reply._Result = Refused;
			}
			else
			{
				account.TreasureBoxSlots++;
				account.Gem = new Gem(account.Gem.m_value - gems);
				reply._ClientUpdater._Gems = new[] { new ClientUpdaterGem { _UpdateGem = new Gem(-gems), _TotalGem = account.Gem } };
			}
			reply._OpenSlotMaxCount = account.TreasureBoxSlots;
			return reply;
		}

		/// <summary>
		/// REMOVE throws the box away; COMPLETE opens a box whose time is over, USEGEM one still
		/// opening for its Open_Cost scaled by the time left (Util.CalcOpenCost); each Gold or Gem
		/// reward of its row gives its Reward_ID as the amount (guessed). An advertisement is never
		/// watched here, so that is refused.
		/// </summary>
		private TreasureBoxOpenEndConfirmPacket TreasureBoxOpenEnd(Account account, TreasureBoxOpenEndRequestPacket request)
		{
			TreasureBoxItem box = account.TreasureBoxes.Find(b => b._SortNum == request._SortNum);
			Dictionary<string, string> row = box == null ? null : DataTables.Find("TreasureBoxRewardTable", "Box_ID", box._ItemTableID.ToString());
			TreasureBoxOpenEndConfirmPacket reply = new TreasureBoxOpenEndConfirmPacket { _ClientUpdater = TreasureBoxUpdater(new TreasureBoxItem[0], new TreasureBoxItem[0]) };
			TreasureBoxes(account);
			int remain = box == null ? 0 : box._RemainTime;
			int gems = request._OPCode == TreasureBoxOpenEndRequestPacket.OPCodeType.USEGEM ? (int)(DataTables.Int(row, "Open_Cost") * (float)remain / Math.Max(1, DataTables.Int(row, "Open_Time"))) + 1 : 0;
			bool opening = box != null && box._OpenSlotIndex != -1;
			if (row == null || request._OPCode == TreasureBoxOpenEndRequestPacket.OPCodeType.ADVERTISEMENT
				|| (request._OPCode == TreasureBoxOpenEndRequestPacket.OPCodeType.COMPLETE && (opening == false || remain > 0))
				|| (request._OPCode == TreasureBoxOpenEndRequestPacket.OPCodeType.USEGEM && (opening == false || account.Gem.m_value < gems)))
			{
				reply._Result = Refused;
				return reply;
			}
			account.TreasureBoxes.Remove(box);
			account.TreasureBoxOpenTimes.Remove(box._SortNum);
			reply._ClientUpdater._TreasureBoxs[0]._DeleteItem = new[] { box };
			if (request._OPCode == TreasureBoxOpenEndRequestPacket.OPCodeType.REMOVE)
			{
				return reply;
			}
			long gold = 0;
			long gem = -gems;
			for (int i = 1; row.ContainsKey("Reward_Type_" + i); ++i)
			{
				gold += row["Reward_Type_" + i] == "Gold" ? DataTables.Int(row, "Reward_ID_" + i) : 0;
				gem += row["Reward_Type_" + i] == "Gem" ? DataTables.Int(row, "Reward_ID_" + i) : 0;
			}
			account.Gold = new Gold(account.Gold.m_value + gold);
			account.Gem = new Gem(account.Gem.m_value + gem);
			reply._ClientUpdater._Golds = new[] { new ClientUpdaterGold { _UpdateGold = new Gold(gold), _TotalGold = account.Gold } };
			reply._ClientUpdater._Gems = new[] { new ClientUpdaterGem { _UpdateGem = new Gem(gem), _TotalGem = account.Gem } };
			return reply;
		}
	}
}
