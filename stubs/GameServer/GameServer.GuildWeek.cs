// Stands in for the game's servers: guild warfare's weekly reward and the held territory's (agit's) tax reward.
using System;
using System.Collections.Generic;
using System.Linq;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.GuildWarfare;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		/// <summary>
		/// The warfare's weekly reward (RankingRewardTable's GuildWarFare row of the guild's rank) and the territory's
		/// tax (GuildTerritoryTable's rewards, by mail): each once a member for its week, when due (else refused).
		/// </summary>
		private bool AnswerGuildWeek(Account account, IPacket request, out IPacket reply)
		{
			reply = null;
			GuildState guild = account.Guild;
			switch (request.ID)
			{
				case PacketID.WarfareWeeklyRewardRequest:
				{
					Dictionary<string, string> row = WeekRewardDue(account, ((WarfareWeeklyRewardRequestPacket)request).TerritoryID)
						? DataTables.Rows("RankingRewardTable").Find(r => r["CombatType"] == "GuildWarFare" && DataTables.Int(r, "Min") <= guild.WarfareWeekRank && guild.WarfareWeekRank <= DataTables.Int(r, "Max"))
						: null;
					if (row != null)
					{
						// A Gem or Gold of -1 marks the other one as the reward (as the reward list shows it).
						account.Gem = new Gem(account.Gem.m_value + Math.Max(0, DataTables.Int(row, "Gem")));
						account.Gold = new Gold(account.Gold.m_value + Math.Max(0, DataTables.Int(row, "Gold")));
						guild.WeekRewardTaken[account] = guild.WarfareWeek;
					}
					reply = new WarfareWeeklyRewardConfirmPacket
					{
						Result = row != null ? WarfareWeeklyRewardConfirmPacket.ResultType.Success : (WarfareWeeklyRewardConfirmPacket.ResultType)Refused,
						Gem = account.Gem, Gold = account.Gold, HonorPoint = account.HonorPoint, MailBoxInfos = new MailBoxInfo[0],
					};
					return true;
				}
				case PacketID.TerritoryRewardRequest:
				{
					List<MailBoxInfo> mails = new List<MailBoxInfo>();
					if (TaxDue(account))
					{
						Dictionary<string, string> territory = DataTables.Find("GuildTerritoryTable", "ID", guild.HeldTerritory.ToString());
						for (int i = 0; i < DataTables.Int(territory, "RewardCount"); i++)
						{
							mails.Add(account.AddMail(Enum(territory, "RewardType_" + i, MailType.Gold), DataTables.Int(territory, "RewardValue_" + i), 1, GuildMailTitle));
						}
						mails.ForEach(mail => mail.SenderName = guild.Info.GuildName);
						guild.TaxTaken[account] = LastWarfareOver();
					}
					reply = new TerritoryRewardConfirmPacket
					{
						Result = mails.Count > 0 ? TerritoryRewardConfirmPacket.ResultType.Success : (TerritoryRewardConfirmPacket.ResultType)Refused,
						TerritoryID = guild == null ? 0 : guild.HeldTerritory, MailBoxInfos = mails.ToArray(),
					};
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Whether the warfare of the week that starts on that Sunday is over: past the end of GuildBattleTimeTable's
		/// last battle window on the week's last battle day (the table's row is the week's schedule).
		/// </summary>
		private static bool WarfareOver(DateTime week)
		{
			Dictionary<string, string> row = DataTables.Rows("GuildBattleTimeTable").Find(r => r["CombatType"] == "GuildWarFare" && r["GuildMethod"] == "Battle");
			string[] days = { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };
			int last = row == null ? -1 : Array.FindLastIndex(days, day => row[day] == "1");
			if (last < 0)
			{
				return false;
			}
			TimeSpan end = Enumerable.Range(1, DataTables.Int(row, "CheckTimeCount")).Max(i => TimeSpan.Parse(row["EndTime_" + i]));
			return DateTime.Now > week.AddDays(last) + end;
		}

		// The last week whose warfare is over: this one once its warfare is, else the one before.
		private static DateTime LastWarfareOver()
		{
			DateTime week = GuildState.WeekOf(DateTime.Now);
			return WarfareOver(week) ? week : week.AddDays(-7);
		}

		/// <summary>
		/// The member's guild played that territory's warfare in a week now over, and the member has not taken its reward.
		/// </summary>
		private static bool WeekRewardDue(Account account, int territory)
		{
			GuildState guild = account.Guild;
			DateTime taken;
			return guild != null && guild.WarfareWeekRank != 0 && guild.WarfareWeekTerritory == territory && WarfareOver(guild.WarfareWeek)
				&& !(guild.WeekRewardTaken.TryGetValue(account, out taken) && taken == guild.WarfareWeek);
		}

		/// <summary>
		/// The member's guild has held its territory through a week's warfare now over, and the member has not taken that
		/// week's tax.
		/// </summary>
		private static bool TaxDue(Account account)
		{
			GuildState guild = account.Guild;
			DateTime taken, week = LastWarfareOver();
			return guild != null && guild.HeldTerritory != 0 && guild.HeldSince <= week
				&& !(guild.TaxTaken.TryGetValue(account, out taken) && taken == week);
		}
	}
}
