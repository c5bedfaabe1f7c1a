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
/// The game-server stand-in on free ports, and clients that log in to it with the client's own
/// ClientNetwork and select a character, as the start does (login, authorize, create, select).
/// </summary>
sealed class StandInSession : IDisposable
{
	public readonly GameServer Server;
	// The authorize confirm, the user id, the character created and its selection of the last Enter.
	public AuthorizeConfirmPacket Authorized;
	public UserID UserID;
	public CreatureInfo Created;
	public SelectCreatureConfirmPacket Selected;
	readonly List<ClientNetwork> m_networks = new List<ClientNetwork>();
	readonly int m_loginPort;

	public StandInSession()
	{
		Server = new GameServer(0);
		Server.Start();
		m_loginPort = Server.LoginPort;
	}

	/// <summary>
	/// Clients of a stand-in started elsewhere (the one a started host plays against), at its login port.
	/// </summary>
	public StandInSession(int loginPort)
	{
		m_loginPort = loginPort;
	}

	public static void WaitFor(Func<bool> done)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (done() == false)
		{
			Assert.True(watch.ElapsedMilliseconds < 5000, "no answer within 5 s");
			Thread.Sleep(10);
		}
	}

	public TConfirm Request<TConfirm>(ClientNetwork network, IPacket request) where TConfirm : class, IPacket
	{
		IReserveHandle handle = network.SendAndReserveReceive<TConfirm>(request);
		IPacket reply = null;
		WaitFor(() => (reply = handle.Packet) != null);
		return Assert.IsType<TConfirm>(reply);
	}

	/// <summary>
	/// The next packet the server sent unasked (a notice).
	/// </summary>
	public TNotice Notice<TNotice>(ClientNetwork network) where TNotice : class, IPacket
	{
		IPacket notice = null;
		WaitFor(() => (notice = network.PopSinglePacket()) != null);
		return Assert.IsType<TNotice>(notice);
	}

	public ClientNetwork Connect(ushort port)
	{
		ClientNetwork network = new ClientNetwork(new PacketPopLocker());
		m_networks.Add(network);
		network.Connect(GameServer.Address, port);
		WaitFor(() => network.Alive && network.Cipher.IsReady());
		return network;
	}

	/// <summary>
	/// A new account of that name with a character of the same name (class 1 unless given), selected.
	/// </summary>
	public ClientNetwork Enter(string name, int classID = 1)
	{
		AccountInfo accountInfo = new AccountInfo { PlatformID = ServerLibrary.Packets.PlatformID.PC };
		LoginConfirmPacket login = Request<LoginConfirmPacket>(Connect((ushort)m_loginPort),
			new LoginRequestPacket(name, "token-" + name, accountInfo, new ServerLibrary.Packets.Version(1)));
		ClientNetwork game = Connect(login.GameServerPort);
		UserID = login.UserID;
		Authorized = Request<AuthorizeConfirmPacket>(game, new AuthorizeRequestPacket { UserID = login.UserID, InstanceKey = login.InstantKey, XignCodeCookie = string.Empty });
		Assert.True(Authorized.IsSuccess);
		Created = Request<CreateCreatureConfirmPacket>(game, new CreateCreatureRequestPacket { ClassID = new ClassID(classID), CreatureName = name }).CreatureInfo;
		Selected = Request<SelectCreatureConfirmPacket>(game, new SelectCreatureRequestPacket(new ClassID(classID)));
		Assert.True(Selected.Success);
		return game;
	}

	public void Dispose()
	{
		foreach (ClientNetwork network in m_networks)
			network.Close();
		Server?.Stop();
	}
}
