// Stands in for the game's servers: dispatch (characters sent to a DispatchMapTable map for its time, for DispatchRewardTable's rewards).
using System;
using System.Collections.Generic;
using ServerLibrary;
using ServerLibrary.Packets;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		/// <summary>
		/// DispatchInfo tells the dispatch under way, DispatchStart sends characters, DispatchEnd
		/// cancels it, collects it once its time is over, or finishes it early for gems.
		/// </summary>
		private bool AnswerDispatch(Account account, IPacket request, out IPacket reply)
		{
			reply = null;
			switch (request.ID)
			{
				case PacketID.DispatchInfoRequest:
					reply = new DispatchInfoConfirmPacket { _DispatchMapInfos = Dispatches(account) };
					return true;
				case PacketID.DispatchStartRequest:
					reply = DispatchStart(account, (DispatchStartRequestPacket)request);
					return true;
				case PacketID.DispatchEndRequest:
					reply = DispatchEnd(account, (DispatchEndRequestPacket)request);
					return true;
			}
			return false;
		}

		/// <summary>
		/// The dispatch under way as the client keeps it (AuthorizeConfirm, DispatchInfoConfirm), or none.
		/// </summary>
		private static DispatchMapInfo[] Dispatches(Account account)
		{
			if (account.DispatchMapID == -1)
			{
				return new DispatchMapInfo[0];
			}
			int remain = (int)Math.Ceiling((account.DispatchEndTime - DateTime.Now).TotalSeconds);
			return new[] { new DispatchMapInfo { _TableMapID = account.DispatchMapID, _ClassType = account.DispatchClassTypes, _RemainTime = Math.Max(0, remain) } };
		}

		/// <summary>
		/// One to three of the account's characters, none away already, to a map whose required
		/// map is cleared; its tickets are the PVE user tickets the client checks.
		/// </summary>
		private DispatchStartConfirmPacket DispatchStart(Account account, DispatchStartRequestPacket request)
		{
			Dictionary<string, string> map = DataTables.Find("DispatchMapTable", "Map_ID", request._TableMapID.ToString());
			int[] classes = request._ClassType ?? new int[0];
			bool known = Array.TrueForAll(classes, c => account.FindCreature(c) != null) && new HashSet<int>(classes).Count == classes.Length;
			int tickets = Math.Max(0, DataTables.Int(map, "Use_Ticket"));
			int required = map == null ? 0 : DataTables.Int(map, "Map_RequireID");
			if (map == null || account.DispatchMapID != -1 || classes.Length < 1 || classes.Length > 3 || known == false
				|| (required > 0 && account.MapClears.ContainsKey(new MapID(required)) == false) || account.NormalTickets < tickets)
			{
				return new DispatchStartConfirmPacket { _Result = Refused, _ClientUpdater = new ClientUpdaterNotifyPacket() };
			}
			account.NormalTickets -= tickets;
			account.DispatchMapID = request._TableMapID;
			account.DispatchClassTypes = classes;
			account.DispatchEndTime = DateTime.Now.AddSeconds(DataTables.Int(map, "Map_Time"));
			ClientUpdaterNotifyPacket updater = new ClientUpdaterNotifyPacket { _DispatchMapInfos = new[] { new ClientDispatchInfo { _UpsertItem = Dispatches(account) } } };
			return new DispatchStartConfirmPacket { _ClientUpdater = updater };
		}

		/// <summary>
		/// REMOVE gives nothing back; COMPLETE, once the time is over, and USEGEM, for the map's
		/// Finish_Gem scaled by the time left (Util.CalcOpenCost), give the rewards of the row for
		/// the number sent: each Gold or Gem reward its value, at its Rate in ten-thousandths (as DispatchRewardListRenderer shows it).
		/// </summary>
		private DispatchEndConfirmPacket DispatchEnd(Account account, DispatchEndRequestPacket request)
		{
			ClientUpdaterNotifyPacket updater = new ClientUpdaterNotifyPacket { _Golds = new ClientUpdaterGold[0], _Gems = new ClientUpdaterGem[0], _Mails = new MailBoxInfo[0] };
			DispatchEndConfirmPacket reply = new DispatchEndConfirmPacket { _ClientUpdater = updater };
			if (account.DispatchMapID == -1 || account.DispatchMapID != request._TableMapID)
			{
				reply._Result = Refused;
				return reply;
			}
			Dictionary<string, string> map = DataTables.Find("DispatchMapTable", "Map_ID", account.DispatchMapID.ToString());
			Dictionary<string, string> rewards = DataTables.Rows("DispatchRewardTable").Find(r => r["Map_ID"] == account.DispatchMapID.ToString() && DataTables.Int(r, "Creature_Count") == account.DispatchClassTypes.Length);
			double remain = Math.Max(0, (account.DispatchEndTime - DateTime.Now).TotalSeconds);
			int gems = request._OPCode == DispatchEndRequestPacket.OPCodeType.USEGEM ? (int)(DataTables.Int(rewards, "Finish_Gem") * remain / Math.Max(1, DataTables.Int(map, "Map_Time"))) + 1 : 0;
			if ((request._OPCode == DispatchEndRequestPacket.OPCodeType.COMPLETE && remain > 0) || account.Gem.m_value < gems)
			{
				reply._Result = Refused;
				return reply;
			}
			if (request._OPCode != DispatchEndRequestPacket.OPCodeType.REMOVE)
			{
				long gold = 0;
				long gem = -gems;
				for (int i = 0; rewards != null && rewards.ContainsKey("Type" + i) && rewards["Type" + i] != "-1"; ++i)
				{
					int roll;
					lock (m_random)
					{
						roll = m_random.Next(10000);
					}
					if (roll < DataTables.Int(rewards, "Rate" + i))
					{
						gold += rewards["Type" + i] == "Gold" ? DataTables.Int(rewards, "Value" + i) : 0;
						gem += rewards["Type" + i] == "Gem" ? DataTables.Int(rewards, "Value" + i) : 0;
					}
				}
				account.Gold = new Gold(account.Gold.m_value + gold);
				account.Gem = new Gem(account.Gem.m_value + gem);
				updater._Golds = new[] { new ClientUpdaterGold { _UpdateGold = new Gold(gold), _TotalGold = account.Gold } };
				updater._Gems = new[] { new ClientUpdaterGem { _UpdateGem = new Gem(gem), _TotalGem = account.Gem } };
			}
			updater._DispatchMapInfos = new[] { new ClientDispatchInfo { _DeleteItem = Dispatches(account) } };
			account.DispatchMapID = -1;
			return reply;
		}
	}
}
