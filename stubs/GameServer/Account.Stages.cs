// Stands in for the game's servers: what an account keeps of the stages: the maps it cleared, the stage it is in, its sweep tickets, its tickets' clock.
using System;
using System.Collections.Generic;
using ServerLibrary.Packets;

namespace GameServerStandIn
{
	public partial class Account
	{
		// Each map cleared, with the best clear level (0 to 2, one star less than shown).
		public readonly Dictionary<MapID, MapClearLevel> MapClears = new Dictionary<MapID, MapClearLevel>();
		// The stage a BattleStart entered, until its BattleEnd.
		public MapID StageMapID = MapID.Invalid;
		// Normal stage tickets: the account's PVE ticket.
		public int NormalTickets
		{
			get { return UserTicketInfos[(int)UserTicketType.PVE].TicketCount; }
			set { UserTicketInfos[(int)UserTicketType.PVE].TicketCount = value; }
		}
		// Seconds to the next normal ticket (RechargeTickets).
		public int NormalTicketRemainSec
		{
			get { return UserTicketInfos[(int)UserTicketType.PVE].RemainSec; }
		}
		// Sweep tickets: -1 until the first check fills them to the expansion table's first count.
		public int ExtinctTickets = -1;
		public int ExtinctMaxTickets = -1;
		public int ExtinctGemUseCount;

		/// <summary>
		/// The account's tickets and each character's brought up to now by the client's clock (TicketManager): under its
		/// cap a ticket comes back each interval of its type (TicketTypeIssueSec, UserTicketTypeIssueSec), the first an
		/// interval after the count fell under the cap; RemainSec is the seconds left to the next (the whole interval at
		/// the cap, where the clock waits). A ticket's UpdateTime keeps when its running interval began (UTC ticks).
		/// </summary>
		public void RechargeTickets()
		{
			for (int i = 0; UserTicketInfos != null && i < UserTicketInfos.Length; i++)
			{
				Recharge(ref UserTicketInfos[i].TicketCount, ref UserTicketInfos[i].RemainSec, ref UserTicketInfos[i].UpdateTime,
					UserTicketCap(UserTicketInfos[i].UserTicketType), DataTables.Formula("Normal_Refresh_Sec"));
			}
			TicketInfo[] caps = NewTicketInfos();
			foreach (CreatureInventory inventory in Inventories.Values)
			{
				for (int i = 0; inventory.TicketInfos != null && i < inventory.TicketInfos.Length; i++)
				{
					Recharge(ref inventory.TicketInfos[i].TicketCount, ref inventory.TicketInfos[i].RemainSec, ref inventory.TicketInfos[i].UpdateTime,
						caps[i].TicketCount, TicketIssueSec(inventory.TicketInfos[i].TicketType));
				}
			}
		}

		private static void Recharge(ref int count, ref int remainSec, ref long updateTime, int cap, int interval)
		{
			long now = DateTime.UtcNow.Ticks, step = interval * TimeSpan.TicksPerSecond;
			if (count < cap)
			{
				long come = Math.Min((now - updateTime) / step, cap - count);
				count += (int)come;
				updateTime += come * step;
			}
			if (count >= cap)
			{
				updateTime = now;
			}
			remainSec = (int)Math.Ceiling((updateTime + step - now) / (double)TimeSpan.TicksPerSecond);
		}

		// The seconds between two tickets of the type, as TicketManager.TicketTypeIssueSec reads them.
		private static int TicketIssueSec(TicketType type)
		{
			switch (type)
			{
				case TicketType.PVP: return DataTables.Formula("PvpLeague_Refresh_Sec");
				case TicketType.DEFENCE: return DataTables.Formula("Defence_Refresh_Sec");
				case TicketType.COOP: return DataTables.Formula("Coop_Refresh_Sec");
				case TicketType.FREE_FOR_ALL: return DataTables.Formula("FreeForAll_Refresh_Sec");
				case TicketType.GUILD_BATTLE: return DataTables.Formula("GuildBattle_Refresh_Sec");
				default: return DataTables.Formula("Normal_Refresh_Sec");
			}
		}

		public MapClearInfo[] MapClearInfos()
		{
			List<MapClearInfo> infos = new List<MapClearInfo>();
			foreach (KeyValuePair<MapID, MapClearLevel> clear in MapClears)
			{
				infos.Add(new MapClearInfo { MapID = clear.Key, Level = clear.Value });
			}
			return infos.ToArray();
		}
	}
}
