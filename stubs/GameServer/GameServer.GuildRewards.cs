// Stands in for the game's servers: the guild's rewards and its master's management (attend reward, name and join method changes).
using System.Collections.Generic;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		// The guild's reward mails' title, DialogTable's text that takes the guild's name.
		private const int GuildMailTitle = 3028;

		/// <summary>
		/// The guild's rewards and management: each request's own effect on the member's account
		/// and guild (a failure changes nothing).
		/// </summary>
		private bool AnswerGuildRewards(Account account, IPacket request, out IPacket reply)
		{
			reply = null;
			GuildState guild = account.Guild;
			switch (request.ID)
			{
				case PacketID.GuildAttendRewardRequest:
				{
					// A member who attended today and has not taken it gets the tier of yesterday's
					// attendees (GuildAttendRewardTable, as the client shows it) by mail.
					List<MailBoxInfo> mails = new List<MailBoxInfo>();
					GuildMemberInfo member = guild != null ? guild.Grades[account] : default(GuildMemberInfo);
					Dictionary<string, string> tier = DataTables.Rows("GuildAttendRewardTable").FindLast(r => DataTables.Int(r, "Min") <= guild?.Info.GuildLastDayUserCount);
					if (member.IsAttendReward && tier != null)
					{
						for (int n = 1; tier.ContainsKey("RewardType_" + n) && tier["RewardType_" + n] != string.Empty; n++)
						{
							mails.Add(account.AddMail(AttendMailType(tier["RewardType_" + n]), DataTables.Int(tier, "RewardValue_" + n), 1, GuildMailTitle));
						}
						mails.ForEach(mail => mail.SenderName = guild.Info.GuildName);
						member.IsAttendReward = false;
						guild.Grades[account] = member;
					}
					reply = new GuildAttendRewardConfirmPacket { Result = mails.Count > 0 ? GuildAttendRewardConfirmPacket.ResultType.SUCCESS : (GuildAttendRewardConfirmPacket.ResultType)Refused, MailBoxInfos = mails.ToArray() };
					return true;
				}
				case PacketID.GuildNameChangeRequest:
				{
					// A new name no guild has, by a grade with ChangeName, for GuildFormulaTable's
					// UsingGuildNameChange gems (the dialog asks gems).
					string name = ((GuildNameChangeRequestPacket)request).GuildName;
					Gem cost = new Gem(GuildFormula("UsingGuildNameChange"));
					bool changed = guild != null && !string.IsNullOrEmpty(name) && Allowed(guild, account, "ChangeName") && !(account.Gem < cost) && !m_guilds.Exists(g => g.Info.GuildName == name);
					if (changed)
					{
						account.Gem = account.Gem - cost;
						guild.Info.GuildName = name;
						guild.Members.ForEach(m => m.Creatures.ForEach(c => c.GuildName = name));
					}
					reply = new GuildNameChangeConfirmPacket { Result = changed ? GuildNameChangeConfirmPacket.ResultType.SUCCESS : (GuildNameChangeConfirmPacket.ResultType)Refused, Gem = account.Gem };
					return true;
				}
				case PacketID.GuildProveMethodChangeRequest:
				{
					bool changed = guild != null && Allowed(guild, account, "ProveMethod");
					if (changed)
					{
						guild.Info.GuildProveMethod = ((GuildProveMethodChangeRequestPacket)request).GuildProveMethod;
					}
					reply = new GuildProveMethodChangeConfirmPacket { Result = changed ? GuildProveMethodChangeConfirmPacket.ResultType.SUCCESS : (GuildProveMethodChangeConfirmPacket.ResultType)Refused };
					return true;
				}
			}
			return false;
		}

		// GuildAttendRewardType's names as the mail that carries each.
		private static MailType AttendMailType(string type)
		{
			switch (type)
			{
				case "Ticket": return MailType.PVE_TICKET;
				case "Gold": return MailType.Gold;
				case "Gem": return MailType.Gem;
				default: return MailType.ItemPackage;
			}
		}
	}
}
