// Stands in for the game's servers: a member's guild contribution, given by a guild mission's package reward, rolled into last week's as each week ends, and its reward.
using System.Collections.Generic;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		/// <summary>
		/// The contribution reward: its own effect on the member (a failure changes nothing).
		/// </summary>
		private bool AnswerGuildContribution(Account account, IPacket request, out IPacket reply)
		{
			reply = null;
			if (request.ID != PacketID.GuildContributionRewardRequest)
			{
				return false;
			}
			// Last week's contribution reaching a GuildContributionRewardTable tier (the client's
			// GuildRankingReward asset), once a week: the reply names the tier's box; the table
			// names no goods, so nothing is mailed.
			GuildState guild = account.Guild;
			GuildMemberInfo member = guild != null ? guild.Grades[account] : default(GuildMemberInfo);
			Dictionary<string, string> tier = DataTables.Rows("GuildRankingRewardTable").FindLast(r => DataTables.Int(r, "Min") <= member.LastWeekContribution);
			bool rewarded = guild != null && tier != null && !member.IsContributionReward;
			if (rewarded)
			{
				member.IsContributionReward = true;
				guild.Grades[account] = member;
			}
			reply = new GuildContributionRewardConfirmPacket
			{
				Result = rewarded ? GuildContributionRewardConfirmPacket.ResultType.SUCCESS : (GuildContributionRewardConfirmPacket.ResultType)Refused,
				RewardID = rewarded ? DataTables.Int(tier, "ID") : 0, MailBoxInfos = new MailBoxInfo[0],
			};
			return true;
		}

		/// <summary>
		/// A mission's PackageCommonTable reward: its GuildContribution products added to the member's contribution of
		/// this week and in all (a member of a guild only; the package's other products are not given here).
		/// </summary>
		private static void GiveGuildContribution(Account account, int package, MissionRewardConfirmPacket reply)
		{
			Dictionary<string, string> row = DataTables.Find("PackageCommonTable", "ID", package.ToString());
			if (account.Guild == null || row == null)
			{
				return;
			}
			GuildMemberInfo member = account.Guild.Grades[account];
			for (int i = 0; i < DataTables.Int(row, "Count"); ++i)
			{
				if (row["Product_Type_" + i] == "GuildContribution")
				{
					reply.RewardGuildContribution += DataTables.Int(row, "Value_" + i);
				}
			}
			member.WeekContributiveness += reply.RewardGuildContribution;
			member.TotalContributiveness += reply.RewardGuildContribution;
			account.Guild.Grades[account] = member;
		}

		/// <summary>
		/// Before each request of a guild's member: the guild's members whose week of contribution is over (past the week's
		/// warfare, as GameServer.GuildWeek.cs ends a week) have it rolled into last week's.
		/// </summary>
		private static void RollContribution(Account account)
		{
			if (account.Guild != null)
			{
				account.Guild.RollContribution(LastWarfareOver());
			}
		}
	}
}
