using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GameServerStandIn;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using Xunit;
using GameEngine = Assets.Script.Engine.Engine;

[Collection("Engine")]
public class AgitTests
{
	[Fact]
	public void TheMasterOfTheHoldingGuildBuysAnAgitBuffForItsCostAndAMemberIsRefused()
	{
		GameEngine.Instance = new GameEngine(null);
		Directory.CreateDirectory(UnityEngine.Application.persistentDataPath);
		GuildManager guild = GameEngine.Instance.GuildManager;
		using (StandInSession session = new StandInSession())
		{
			ClientNetwork ann = session.Enter("Ann");
			GuildCreateConfirmPacket created = session.Request<GuildCreateConfirmPacket>(ann, new GuildCreateRequestPacket { GuildName = "Lions", GuildProveMethod = GuildProveMethod.Auto });
			ClientNetwork bob = session.Enter("Bob");
			session.Request<GuildJoinConfirmPacket>(bob, new GuildJoinRequestPacket { GuildID = created.GuildInfo.GuildID });
			AgitShopActiveRquestPacket buy = new AgitShopActiveRquestPacket { ShopTableID = 9101 };
			// Before its warfare is won the guild has no agit and its shop sells nothing.
			Assert.False(session.Request<AgitShopActiveConfirmPacket>(ann, buy).IsSuccess);
			// Won (as the warfare's end leaves it): territory 1, whose GuildAgitTable row 9101 costs 10.
			var guilds = (List<GuildState>)typeof(GameServer).GetField("m_guilds", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(session.Server);
			// Territory is set by reflection on the server's private guild list; index 0 is taken
			// to be Lions, the one guild this session creates.
			guilds[0].HeldTerritory = 1;

			Assert.False(session.Request<AgitShopActiveConfirmPacket>(bob, buy).IsSuccess);
			AgitShopActiveConfirmPacket bought = session.Request<AgitShopActiveConfirmPacket>(ann, buy);
			// The request and its confirm are handed to GuildManager's private handler so that the
			// client-side gem count and buff fields take in the purchase.
			typeof(GuildManager).GetMethod("ProcessBoomerangPacket", BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(guild, new object[] { true, buy, bought });
			// 90 is the gem left once the row's cost of 10 is paid.
			Assert.Equal(90, GameEngine.Instance.InventoryManager.CurrentGem.RawValue);
			Assert.Equal(9101, guild.GetGuildBuffAShopTableID());
			Assert.True(guild.GetShopActiveEndTimeSec().TotalSeconds > 0);
			// Bob, asking the server, sees the buff too, so it is stored for the whole guild and
			// not only on Ann's client.
			Assert.Equal(9101, session.Request<GuildInfoConfirmPacket>(bob, new GuildInfoRequestPacket { GuildID = created.GuildInfo.GuildID }).GuildInfo.ActiveShopTableID);
		}
	}
}
