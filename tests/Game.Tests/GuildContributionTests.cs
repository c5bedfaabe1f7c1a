using System;
using System.Collections.Generic;
using System.Reflection;
using GameServerStandIn;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using Xunit;

[Collection("Engine")]
public class GuildContributionTests
{
	[Fact]
	public void AGuildMissionsContributionGivesTheRewardOnceItsWeekIsOver()
	{
		using (StandInSession session = new StandInSession())
		{
			ClientNetwork ann = session.Enter("Ann");
			MissionRewardRequestPacket mission = new MissionRewardRequestPacket(new MissionInfoKey { MissionType = MissionType.MISSION_TYPE_TIME_LIMIT, ID = new MissionTableID(110) });
			session.Request<GuildCreateConfirmPacket>(ann, new GuildCreateRequestPacket { GuildName = "Givers", GuildProveMethod = GuildProveMethod.Auto });
			// The guild mission's package: 100 contribution this week, which gives no reward while the week runs.
			Assert.Equal(100, session.Request<MissionRewardConfirmPacket>(ann, mission).RewardGuildContribution);
			GuildContributionRewardRequestPacket reward = new GuildContributionRewardRequestPacket();
			Assert.False(session.Request<GuildContributionRewardConfirmPacket>(ann, reward).IsSuccess);
			// The code's week does not end in a test: the contribution was kept for the last week over.
			GuildState guild = ((List<GuildState>)typeof(GameServer).GetField("m_guilds", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(session.Server))[0];
			GuildMemberInfo member = guild.Grades[guild.Members[0]];
			// Seven days before the start of the current week gives last week's key, so the 100
			// now counts as a finished week.
			member.ContributionWeekKey = GuildState.WeekKey(GuildState.WeekOf(DateTime.Now).AddDays(-7));
			// Stores the edited member back into Grades so the server reads the changed week key.
			guild.Grades[guild.Members[0]] = member;
			GuildInfoConfirmPacket info = session.Request<GuildInfoConfirmPacket>(ann, new GuildInfoRequestPacket { GuildID = guild.Info.GuildID });
			Assert.Equal(100, Array.Find(info.GuildMemberInfos, m => m.UserID == session.UserID).LastWeekContribution);
			Assert.True(session.Request<GuildContributionRewardConfirmPacket>(ann, reward).IsSuccess);
			// A second claim is refused: the reward is given only once.
			Assert.False(session.Request<GuildContributionRewardConfirmPacket>(ann, reward).IsSuccess);
		}
	}
}
