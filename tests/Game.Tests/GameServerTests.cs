using System;
using System.Collections.Generic;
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
	/// <summary>
	/// Builds a PC-platform login request for the given name and access token at version 1.
	/// </summary>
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
		using (StandInSession session = new StandInSession())
		{
			session.Server.OnLog += line => { lock (log) log.Add(line); };
			ClientNetwork login = session.Connect(session.Server.LoginPort);

			// The empty name gets NameTooShort; the same token with a name then succeeds.
			LoginConfirmPacket noName = session.Request<LoginConfirmPacket>(login, MakeLogin(string.Empty, "pc-user"));
			Assert.Equal(LoginConfirmPacket.ResultType.NameTooShort, noName.Result);

			LoginConfirmPacket confirm = session.Request<LoginConfirmPacket>(login, MakeLogin("Knights", "pc-user"));
			Assert.Equal(LoginConfirmPacket.ResultType.Success, confirm.Result);
			Assert.Equal("Knights", confirm.UserName);
			Assert.Equal(GameServer.Address, confirm.GameServerIP);
			Assert.Equal(session.Server.GamePort, confirm.GameServerPort);
			Assert.Equal(new[] { ServerLibrary.Packets.PlatformID.PC }, confirm.PlatformTypeList);

			ClientNetwork game = session.Connect(confirm.GameServerPort);
			// Authorize hands back the user id and instance key from the login confirm; the cookie
			// is sent empty.
			AuthorizeRequestPacket authorize = new AuthorizeRequestPacket { UserID = confirm.UserID, InstanceKey = confirm.InstantKey, XignCodeCookie = string.Empty };
			AuthorizeConfirmPacket authorized = session.Request<AuthorizeConfirmPacket>(game, authorize);
			Assert.True(authorized.IsSuccess);
			Assert.Equal("Knights", authorized.UserName);
			Assert.Empty(authorized.CreatureInfos);

			// Read under the lock the OnLog handler writes under.
			lock (log)
			{
				Assert.Contains("[login] LoginRequest -> LoginConfirm", log);
				Assert.Contains("[game] AuthorizeRequest -> AuthorizeConfirm", log);
			}
		}
	}
}
