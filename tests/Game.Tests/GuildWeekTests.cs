using System.Collections.Generic;
using System.Reflection;
using GameServerStandIn;
using ServerLibrary;
using ServerLibrary.Packets.Guild;
using ServerLibrary.Packets.GuildWarfare;
using Xunit;

[Collection("Engine")]
public class GuildWeekTests
{
	[Fact]
	public void AWarfareWeekOverGivesItsRankRewardAndTheHeldTerritorysTaxOnceAMember()
	{
		using (StandInSession session = new StandInSession())
		{
			ClientNetwork ann = session.Enter("Ann");
			session.Request<GuildCreateConfirmPacket>(ann, new GuildCreateRequestPacket { GuildName = "Winners", GuildProveMethod = GuildProveMethod.Auto });
			session.Request<GuildWarfareRegistConfirmPacket>(ann, new GuildWarfareRegistRequestPacket { TerritoryID = 1 });
			WarfareWeeklyRewardRequestPacket week = new WarfareWeeklyRewardRequestPacket { TerritoryID = 1 };
			// No warfare played: nothing is due.
			WarfareWeeklyRewardConfirmPacket refused = session.Request<WarfareWeeklyRewardConfirmPacket>(ann, week);
			Assert.False(refused.IsSuccess);
			// The code's week does not end in a test: the guild won its territory's warfare (as its end keeps it) a week ago.
			GuildState guild = ((List<GuildState>)typeof(GameServer).GetField("m_guilds", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(session.Server))[0];
			guild.PlayedWarfare(true);
			guild.HeldTerritory = 1;
			guild.WarfareWeek = guild.HeldSince = guild.WarfareWeek.AddDays(-7);
			Assert.False(session.Request<GuildWarfareInfoConfirmPacket>(ann, new GuildWarfareInfoRequestPacket { TerritoryID = 2 }).IsWeekReward);
			Assert.True(session.Request<GuildWarfareInfoConfirmPacket>(ann, new GuildWarfareInfoRequestPacket { TerritoryID = 1 }).IsWeekReward);
			// The first rank's RankingRewardTable row: 100 gems, once.
			Assert.Equal(refused.Gem.m_value + 100, session.Request<WarfareWeeklyRewardConfirmPacket>(ann, week).Gem.m_value);
			Assert.False(session.Request<WarfareWeeklyRewardConfirmPacket>(ann, week).IsSuccess);
			Assert.False(session.Request<GuildWarfareInfoConfirmPacket>(ann, new GuildWarfareInfoRequestPacket { TerritoryID = 1 }).IsWeekReward);
			// The territory's tax: GuildTerritoryTable's two rewards by mail, once.
			GuildWarfareBaseInfosRequestPacket baseInfos = new GuildWarfareBaseInfosRequestPacket();
			Assert.True(session.Request<GuildWarfareBaseInfosConfirmPacket>(ann, baseInfos).IsAgitReward);
			Assert.Equal(2, session.Request<TerritoryRewardConfirmPacket>(ann, new TerritoryRewardRequestPacket()).MailBoxInfos.Length);
			Assert.False(session.Request<TerritoryRewardConfirmPacket>(ann, new TerritoryRewardRequestPacket()).IsSuccess);
			Assert.False(session.Request<GuildWarfareBaseInfosConfirmPacket>(ann, baseInfos).IsAgitReward);
		}
	}
}
