// Stands in for the game's servers: a guild's warfare week (the week of its last warfare, its rank there, since when it holds its territory) and the members who took that week's reward and the territory's tax.
using System;
using System.Collections.Generic;

namespace GameServerStandIn
{
	public partial class GuildState
	{
		// The week (its Sunday, as GuildBattleTimeTable's days run) of the guild's last warfare, its territory and the
		// guild's rank in it (1 the side that won, 2 the other: guessed; 0 none played).
		public DateTime WarfareWeek;
		public int WarfareWeekTerritory, WarfareWeekRank;
		// The week the guild won the territory it holds.
		public DateTime HeldSince;
		// The week each member last took the warfare's weekly reward, and the territory's tax.
		public readonly Dictionary<Account, DateTime> WeekRewardTaken = new Dictionary<Account, DateTime>();
		public readonly Dictionary<Account, DateTime> TaxTaken = new Dictionary<Account, DateTime>();

		public static DateTime WeekOf(DateTime time)
		{
			return time.Date.AddDays(-(int)time.DayOfWeek);
		}

		/// <summary>
		/// The warfare's end (MultiGuildWarfareEnd) for this guild: its week, territory and rank are kept.
		/// </summary>
		public void PlayedWarfare(bool won)
		{
			WarfareWeek = WeekOf(DateTime.Now);
			WarfareWeekTerritory = WarfareTerritory;
			WarfareWeekRank = won ? 1 : 2;
			if (won)
			{
				HeldSince = WarfareWeek;
			}
		}
	}
}
