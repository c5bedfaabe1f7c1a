// Stands in for the game's servers: a guild's members' contribution rolled into last week's as each week ends.
using System;
using ServerLibrary.Packets.Guild;

namespace GameServerStandIn
{
	public partial class GuildState
	{
		public static int WeekKey(DateTime week)
		{
			return week.Year * 10000 + week.Month * 100 + week.Day;
		}

		/// <summary>
		/// Each member's ContributionWeekKey is the week its WeekContributiveness counts for (the one after the last week
		/// over). Once that week is over too, it becomes LastWeekContribution (none when a week without any came between),
		/// this week's starts at 0 and last week's reward may be taken again.
		/// </summary>
		public void RollContribution(DateTime lastOver)
		{
			foreach (Account account in Members)
			{
				GuildMemberInfo member = Grades[account];
				if (member.ContributionWeekKey > WeekKey(lastOver))
				{
					continue;
				}
				member.LastWeekContribution = member.ContributionWeekKey == WeekKey(lastOver) ? member.WeekContributiveness : 0;
				member.WeekContributiveness = 0;
				member.IsContributionReward = false;
				member.ContributionWeekKey = WeekKey(lastOver.AddDays(7));
				Grades[account] = member;
			}
		}
	}
}
