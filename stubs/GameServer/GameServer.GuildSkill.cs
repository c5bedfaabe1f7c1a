// Stands in for the game's servers: the guild's warfare skill donation.
using System.Collections.Generic;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using ServerLibrary.Packets.GuildWarfare;
using Assets.Script.Common;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		/// <summary>
		/// The donation: its own effect on the member's account and guild (a failure changes nothing).
		/// </summary>
		private bool AnswerGuildSkill(Account account, IPacket request, out IPacket reply)
		{
			reply = null;
			switch (request.ID)
			{
				case PacketID.WarfareSkillDonationRequest:
					reply = Donate(account, (WarfareSkillDonationRequestPacket)request);
					return true;
			}
			return false;
		}

		/// <summary>
		/// After a member's GuildInfo of its own guild, the guild's warfare skills as they stand
		/// (WarfareSkillInfoNotify: the client keeps them only from it and the donation).
		/// </summary>
		private void NotifyGuildSkills(Account account, IPacket request)
		{
			GuildInfoRequestPacket info = request as GuildInfoRequestPacket;
			if (info != null && account.Guild != null && info.GuildID == account.GuildID)
			{
				Notify(account, new WarfareSkillInfoNotifyPacket { _WarfareSkillInfos = (WarfareSkillInfo[])account.Guild.WarfareSkills.Clone() });
			}
		}

		/// <summary>
		/// Count units of gold or gems (GuildFormulaTable's GuildWarfareSkill_Need_Gold/Gem each)
		/// raise the skill by GuildWarfareSkill_Gold/Gem_Exp a unit, a level for each
		/// GuildWarFareSkillLevelTable NextLevelExp, up to the table's last level. Refused without a
		/// guild, a count or the goods, for a skill at its last level and for the free type.
		/// </summary>
		private WarfareSkillDonationConfirmPacket Donate(Account account, WarfareSkillDonationRequestPacket request)
		{
			GuildState guild = account.Guild;
			bool gold = request._NeedPossessionType == NeedPossessionType.Gold;
			long cost = (long)request._DonationCount * GuildFormula(gold ? "GuildWarfareSkill_Need_Gold" : "GuildWarfareSkill_Need_Gem");
			List<Dictionary<string, string>> levels = DataTables.Rows("GuildWarFareSkillLevelTable");
			int type = (int)request._WarfareSkillType;
			WarfareSkillDonationConfirmPacket reply = new WarfareSkillDonationConfirmPacket
			{
				_Result = Refused, _WarfareSkillInfos = guild != null ? (WarfareSkillInfo[])guild.WarfareSkills.Clone() : new WarfareSkillInfo[0], _TotalGem = account.Gem, _TotalGold = account.Gold,
			};
			if (guild == null || request._DonationCount <= 0 || request._NeedPossessionType == NeedPossessionType.Free || type < 0 || type >= guild.WarfareSkills.Length
				|| guild.WarfareSkills[type].Level >= levels.Count || (gold ? account.Gold.RawValue : account.Gem.RawValue) < cost)
			{
				return reply;
			}
			if (gold)
			{
				account.Gold = new Gold(account.Gold.RawValue - cost);
			}
			else
			{
				account.Gem = new Gem(account.Gem.RawValue - cost);
			}
			WarfareSkillInfo skill = guild.WarfareSkills[type];
			skill.Exp += (long)request._DonationCount * GuildFormula(gold ? "GuildWarfareSkill_Gold_Exp" : "GuildWarfareSkill_Gem_Exp");
			Dictionary<string, string> row;
			while (skill.Level < levels.Count && (row = levels.Find(r => DataTables.Int(r, "Level") == skill.Level)) != null && skill.Exp >= DataTables.Int(row, "NextLevelExp"))
			{
				skill.Exp -= DataTables.Int(row, "NextLevelExp");
				skill.Level++;
			}
			guild.WarfareSkills[type] = skill;

			GuildMemberInfo member = guild.Grades[account];
			if (gold)
			{
				member.WarfareSkillDonationGold = new Gold(member.WarfareSkillDonationGold.RawValue + cost);
			}
			else
			{
				member.WarfareSkillDonationGem = new Gem(member.WarfareSkillDonationGem.RawValue + cost);
			}
			guild.Grades[account] = member;

			reply._Result = 0;
			reply._WarfareSkillInfos = (WarfareSkillInfo[])guild.WarfareSkills.Clone();
			reply._TotalGem = account.Gem;
			reply._TotalGold = account.Gold;
			reply._TotalDonationGem = member.WarfareSkillDonationGem.RawValue;
			reply._TotalDonationGold = member.WarfareSkillDonationGold.RawValue;
			return reply;
		}
	}
}
