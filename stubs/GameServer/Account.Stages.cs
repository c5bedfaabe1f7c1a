// Stands in for the game's servers: what an account keeps of the stages: the maps it cleared, the stage it is in, its sweep tickets.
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
		// Sweep tickets: -1 until the first check fills them to the expansion table's first count.
		public int ExtinctTickets = -1;
		public int ExtinctMaxTickets = -1;
		public int ExtinctGemUseCount;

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
