using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Assets.Script.Common;
using GameServerStandIn;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.LoginServer;
using Xunit;

/// <summary>
/// The client's own ClientNetwork logs in to the game-server stand-in on a free loopback port, as
/// ServerConnectorScript does: cipher first, LoginRequest, then Authorize on the game server the
/// LoginConfirm names.
/// </summary>
public class GameServerTests
{
	static void WaitFor(Func<bool> done)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (done() == false)
		{
			Assert.True(watch.ElapsedMilliseconds < 5000, "no answer within 5 s");
			Thread.Sleep(10);
		}
	}

	static TConfirm Request<TConfirm>(ClientNetwork network, IPacket request) where TConfirm : class, IPacket
	{
		IReserveHandle handle = network.SendAndReserveReceive<TConfirm>(request);
		IPacket reply = null;
		WaitFor(() => (reply = handle.Packet) != null);
		return Assert.IsType<TConfirm>(reply);
	}

	static ClientNetwork Connect(ushort port)
	{
		ClientNetwork network = new ClientNetwork(new PacketPopLocker());
		network.Connect(GameServer.Address, port);
		WaitFor(() => network.Alive && network.Cipher.IsReady());
		return network;
	}

	static LoginRequestPacket MakeLogin(string name, string accessToken)
	{
		AccountInfo accountInfo = new AccountInfo();
		accountInfo.PlatformID = ServerLibrary.Packets.PlatformID.PC;
		return new LoginRequestPacket(name, accessToken, accountInfo, new ServerLibrary.Packets.Version(1));
	}

	[Fact]
	public void NewAccountIsAskedForANameThenLogsInAndIsAuthorizedOnTheGameServer()
	{
		List<string> log = new List<string>();
		GameServer server = new GameServer(0);
		server.OnLog += line => { lock (log) log.Add(line); };
		server.Start();
		ClientNetwork login = null;
		ClientNetwork game = null;
		try
		{
			login = Connect(server.LoginPort);

			LoginConfirmPacket noName = Request<LoginConfirmPacket>(login, MakeLogin(string.Empty, "pc-user"));
			Assert.Equal(LoginConfirmPacket.ResultType.NameTooShort, noName.Result);

			LoginConfirmPacket confirm = Request<LoginConfirmPacket>(login, MakeLogin("Knights", "pc-user"));
			Assert.Equal(LoginConfirmPacket.ResultType.Success, confirm.Result);
			Assert.Equal("Knights", confirm.UserName);
			Assert.Equal(GameServer.Address, confirm.GameServerIP);
			Assert.Equal(server.GamePort, confirm.GameServerPort);
			Assert.Equal(new[] { ServerLibrary.Packets.PlatformID.PC }, confirm.PlatformTypeList);

			game = Connect(confirm.GameServerPort);
			AuthorizeRequestPacket authorize = new AuthorizeRequestPacket { UserID = confirm.UserID, InstanceKey = confirm.InstantKey, XignCodeCookie = string.Empty };
			AuthorizeConfirmPacket authorized = Request<AuthorizeConfirmPacket>(game, authorize);
			Assert.True(authorized.IsSuccess);
			Assert.Equal("Knights", authorized.UserName);
			Assert.Empty(authorized.CreatureInfos);

			lock (log)
			{
				Assert.Contains("[login] LoginRequest -> LoginConfirm", log);
				Assert.Contains("[game] AuthorizeRequest -> AuthorizeConfirm", log);
			}
		}
		finally
		{
			if (login != null) login.Close();
			if (game != null) game.Close();
			server.Stop();
		}
	}
}
