using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Assets.Script.Common;
using GameServerStandIn;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.LoginServer;
using UnityEngine;
using Xunit;

/// <summary>
/// Two users of the client's own ClientNetwork in the village of the game-server stand-in, as
/// ServerConnectorScript and VillageServerConnectorScript take them there: login, authorize,
/// a character, VillageRequest, AuthorizeVillage on the village server and the state the
/// scene's logic sends.
/// </summary>
[Collection("Engine")]
public class VillageTests
{
	class User
	{
		public ClientNetwork Game;
		public ClientNetwork Village;
		public UserID UserID;
		public NetID NetID;
	}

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

	// The next packet the server sent this socket unasked.
	static T Next<T>(ClientNetwork network) where T : class, IPacket
	{
		IPacket packet = null;
		WaitFor(() => (packet = network.PopSinglePacket()) != null);
		return Assert.IsType<T>(packet);
	}

	static ClientNetwork Connect(ushort port)
	{
		ClientNetwork network = new ClientNetwork(new PacketPopLocker());
		network.Connect(GameServer.Address, port);
		WaitFor(() => network.Alive && network.Cipher.IsReady());
		return network;
	}

	static void Send(ClientNetwork network, IPacket packet)
	{
		network.Send(packet);
		network.FlushSend();
	}

	static User Enter(GameServer server, string name, List<ClientNetwork> opened)
	{
		AccountInfo accountInfo = new AccountInfo();
		accountInfo.PlatformID = ServerLibrary.Packets.PlatformID.PC;
		ClientNetwork login = Connect(server.LoginPort);
		opened.Add(login);
		LoginConfirmPacket confirm = Request<LoginConfirmPacket>(login, new LoginRequestPacket(name, name, accountInfo, new ServerLibrary.Packets.Version(1)));
		User user = new User { Game = Connect(confirm.GameServerPort), UserID = confirm.UserID };
		opened.Add(user.Game);
		Request<AuthorizeConfirmPacket>(user.Game, new AuthorizeRequestPacket { UserID = confirm.UserID, InstanceKey = confirm.InstantKey, XignCodeCookie = string.Empty });
		Request<CreateCreatureConfirmPacket>(user.Game, new CreateCreatureRequestPacket { ClassID = new ClassID(0), CreatureName = name + "0" });
		Request<SelectCreatureConfirmPacket>(user.Game, new SelectCreatureRequestPacket(new ClassID(0)));
		VillageConfirmPacket village = Request<VillageConfirmPacket>(user.Game, new VillageRequestPacket());
		user.Village = Connect(village.VillagePort);
		opened.Add(user.Village);
		AuthorizeVillageConfirmPacket authorized = Request<AuthorizeVillageConfirmPacket>(user.Village,
			new AuthorizeVillageRequestPacket(confirm.UserID, village.InstantKey, village.VillageID, Vector3.zero, 0f));
		Assert.True(authorized.IsSuccess);
		user.NetID = authorized.NetID;
		return user;
	}

	static void Run(Action<GameServer, List<ClientNetwork>> test)
	{
		GameServer server = new GameServer(0);
		server.OnLog += line => { };
		server.Start();
		List<ClientNetwork> opened = new List<ClientNetwork>();
		try
		{
			test(server, opened);
		}
		finally
		{
			foreach (ClientNetwork network in opened)
				network.Close();
			server.Stop();
		}
	}

	[Fact]
	public void UsersInOneChannelSeeEachOtherEnterMoveChatAndLeaveForTheCamp()
	{
		Run((server, opened) =>
		{
			User ann = Enter(server, "Ann", opened);
			User bob = Enter(server, "Bob", opened);
			Send(ann.Village, new VillageChangeUserStatePacket(VillageUserState.VILLAGE_NORMAL));
			Send(bob.Village, new VillageChangeUserStatePacket(VillageUserState.VILLAGE_NORMAL));

			VillageUserEnterPacket bobSeen = Next<VillageUserEnterPacket>(ann.Village);
			Assert.Equal(bob.NetID, bobSeen.PlayerInfo.NetID);
			Assert.Equal("Bob0", bobSeen.PlayerInfo.CreatureName);
			Assert.Equal(ann.NetID, Next<VillageUserEnterPacket>(bob.Village).PlayerInfo.NetID);

			Send(bob.Village, new MoveDirectionPacket(bob.NetID, new Vector3(3f, 0f, 4f), 90f, true));
			MoveDirectionPacket move = Next<MoveDirectionPacket>(ann.Village);
			Assert.Equal(bob.NetID, move.NetID);
			Assert.Equal(3f, move.Position.x);

			Send(bob.Village, new VillageSendChatPacket("hello"));
			VillageChatPacket chat = Next<VillageChatPacket>(ann.Village);
			Assert.Equal("hello", chat.Msg);
			Assert.Equal(bob.NetID, chat.NetID);

			Send(bob.Village, new VillageChangeUserStatePacket(VillageUserState.CAMP));
			Assert.Equal(bob.NetID, Next<VillageUserLeavePacket>(ann.Village).NetID);
			Send(bob.Village, new VillageSendChatPacket("from the camp"));
			Send(bob.Village, new VillageChangeUserStatePacket(VillageUserState.VILLAGE_NORMAL));
			Assert.Equal(bob.NetID, Next<VillageUserEnterPacket>(ann.Village).PlayerInfo.NetID);
			Assert.Null(ann.Village.PopSinglePacket());
		});
	}

	[Fact]
	public void AWhisperReachesTheNamedUserAndAnUnknownNameIsRefused()
	{
		Run((server, opened) =>
		{
			User ann = Enter(server, "Ann", opened);
			User bob = Enter(server, "Bob", opened);

			Assert.True(Request<WhisperConfirmPacket>(bob.Game, new WhisperRequestPacket("Ann", "psst")).IsSuccess);
			WhisperNotifyPacket whisper = Next<WhisperNotifyPacket>(ann.Village);
			Assert.Equal("psst", whisper.Message);
			Assert.Equal("Bob0", whisper.SenderCreatureName);

			Assert.False(Request<WhisperConfirmPacket>(bob.Game, new WhisperRequestPacket("Nobody", "psst")).IsSuccess);
		});
	}

	[Fact]
	public void AChannelMoveLeavesTheOldChannelAndChannelZeroIsRefused()
	{
		Run((server, opened) =>
		{
			User ann = Enter(server, "Ann", opened);
			User bob = Enter(server, "Bob", opened);
			Send(ann.Village, new VillageChangeUserStatePacket(VillageUserState.VILLAGE_NORMAL));
			Send(bob.Village, new VillageChangeUserStatePacket(VillageUserState.VILLAGE_NORMAL));
			Next<VillageUserEnterPacket>(ann.Village);

			Assert.False(Request<VillageMoveConfirmPacket>(bob.Game, new VillageMoveRequestPacket(0)).IsSuccess);
			VillageMoveConfirmPacket moved = Request<VillageMoveConfirmPacket>(bob.Game, new VillageMoveRequestPacket(2));
			Assert.True(moved.IsSuccess);
			ClientNetwork second = Connect(moved.VillagePort);
			opened.Add(second);
			Assert.True(Request<AuthorizeVillageConfirmPacket>(second, new AuthorizeVillageRequestPacket(bob.UserID, moved.InstantKey, 2, Vector3.zero, 0f)).IsSuccess);
			Assert.Equal(bob.NetID, Next<VillageUserLeavePacket>(ann.Village).NetID);

			// The socket of the old channel closing tells nobody anything more.
			bob.Village.Close();
			Send(second, new VillageChangeUserStatePacket(VillageUserState.VILLAGE_NORMAL));
			Send(second, new VillageSendChatPacket("channel two"));
			Thread.Sleep(200);
			Assert.Null(ann.Village.PopSinglePacket());
		});
	}

	[Fact]
	public void ANameChangeRenamesTheCharacterAndANameTakenIsRefused()
	{
		Run((server, opened) =>
		{
			User ann = Enter(server, "Ann", opened);
			User bob = Enter(server, "Bob", opened);

			Assert.False(Request<NameChangeConfirmPacket>(bob.Game, new NameChangeRequestPacket("Ann0", 1, new ClassID(0))).IsSuccess);
			Assert.True(Request<NameChangeConfirmPacket>(bob.Game, new NameChangeRequestPacket("Robert", 1, new ClassID(0))).IsSuccess);
			Send(ann.Village, new VillageChangeUserStatePacket(VillageUserState.VILLAGE_NORMAL));
			Send(bob.Village, new VillageChangeUserStatePacket(VillageUserState.VILLAGE_NORMAL));
			Assert.Equal("Robert", Next<VillageUserEnterPacket>(ann.Village).PlayerInfo.CreatureName);
		});
	}

	[Fact]
	public void TheAuctionGivesAKeyOnEnteringAndLeavingItTwiceFails()
	{
		Run((server, opened) =>
		{
			User ann = Enter(server, "Ann", opened);

			Assert.NotEqual(0, Request<EnterAuctionConfirmPacket>(ann.Game, new EnterAuctionRequestPacket()).AuthKey);
			LeaveAuctionConfirmPacket left = Request<LeaveAuctionConfirmPacket>(ann.Game, new LeaveAuctionRequestPacket());
			Assert.True(left.IsSuccess);
			Assert.False(left.UpdateInventory || left.UpdateStackInventory || left.UpdateGem);
			Assert.False(Request<LeaveAuctionConfirmPacket>(ann.Game, new LeaveAuctionRequestPacket()).IsSuccess);
		});
	}
}
