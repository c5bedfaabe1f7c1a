/*
 * Moves the client onto a village server in two stages. A request to the main server (a first
 * connect, a chosen village or a friend's village) returns an address, port, one-time key and
 * village ID. AuthorizeVillageRequest then opens a new village socket and authorizes on it. Every
 * step runs as a coroutine and finishes in a callback, so the public methods return before any
 * connection exists. A lock flag keeps a first connect or a village change from starting while one
 * is in flight, and End releases it in the success and failure callbacks.
 */
using System.Collections;
using UnityEngine;

using Assets.Script.Engine;
using Assets.Script.Common;

public class VillageServerConnectorScript : MonoBehaviour
{
	/// <summary>
	/// Set true when a first connect or a village change starts, and cleared by End. While it is
	/// true, TryConnectToVillageServer and ChangeVillage return at once.
	/// </summary>
	bool				m_lockVillageServerConnect;
	/// <summary>
	/// Set on the first real connect attempt and never cleared, so calls with reconnect=true are
	/// honored only after that attempt.
	/// </summary>
	bool				m_connectingTried;
	/// <summary>
	/// Receives OnEnterVillageConfirm after each successful authorization; when null, that notice
	/// is skipped.
	/// </summary>
	IVillageServerObserver		m_observer;
	/// <summary>
	/// Last state given to ChangeLogic; it is sent now if a village socket exists, and sent again
	/// after each new authorization.
	/// </summary>
	ServerLibrary.Packets.VillageUserState m_state;

	public VillageServerConnectorScript() : base() {}

	/// <summary>
	/// Use called by target village only
	/// </summary>
	/// <param name="observer"></param>
	/// <param name="state"></param>
	public void ChangeLogic( IVillageServerObserver observer, ServerLibrary.Packets.VillageUserState state)
	{
		// The observer is replaced on every call, even when the state is unchanged.
		m_observer = observer;

		// Passing the same state again sends nothing.
		if (m_state != state)
		{
			m_state = state;

			SendVillageChangeUserStatePacket();
		}
	}
	/// <summary>
	/// Available anywhere in village
	/// </summary>
	void SendVillageChangeUserStatePacket()
	{
		// With no village network yet, the state is only stored; OnEnterVillageConfirm delivers it
		// later.
		if (Engine.Instance.VillageNetwork == null)
			return;

		Engine.Instance.VillageNetwork.Send(new ServerLibrary.Packets.VillageChangeUserStatePacket(m_state), true);
	}


	public void TryConnectToVillageServer(bool reconnect=false)
	{
		if (m_lockVillageServerConnect)
		{
			return;
		}

		// A live village connection makes this a no-op, so no second socket is opened.
		if (Engine.Instance.VillageNetworkIsAlive)
		{
			return;
		}

		// Calling with reconnect=true before any plain attempt returns without connecting and
		// leaves m_connectingTried false.
		if (reconnect && !m_connectingTried) return; //When challenge to recconect, check before attempt. if connecting was not tried, it's not right attempt to reconnect

		m_connectingTried = true;
		// The lock is taken before the coroutine starts, so a second call in the same frame is
		// stopped by the check above.
		m_lockVillageServerConnect = true;

		StartCoroutine(ConnectToVillageServer());
	}



	IEnumerator ConnectToVillageServer()
	{
		// wait network
		while (!Engine.Instance.NetworkIsAlive)
		{
			// Polls once per frame until the main network is up, with no timeout.
			yield return null;
		}

		// VillageServer connection request
		ServerLibrary.Packets.VillageRequestPacket villageRequest = new ServerLibrary.Packets.VillageRequestPacket();
		PacketBoomerangForSocket<ServerLibrary.Packets.VillageRequestPacket, ServerLibrary.Packets.VillageConfirmPacket> boomerang = new PacketBoomerangForSocket<ServerLibrary.Packets.VillageRequestPacket, ServerLibrary.Packets.VillageConfirmPacket>(Engine.Instance.Network, villageRequest);
		// Only the failure path calls End here; success continues into AuthorizeVillageRequest,
		// whose callbacks call End.
		StartCoroutine(boomerang.Go(
			OnVillageConfirm, true/*ignoreMyLock*/,
			OnVillageFail));

		//OnVillageConfirm is done async, On fail, End() must be called
	}



	void OnVillageFail(PacketBoomerangResult result, string errorMsg)
	{
		End();
	}

	void OnVillageConfirm(ServerLibrary.Packets.VillageConfirmPacket confirm)
	{
		// The first connect passes false, so the entry notice is not shown, unlike a village move.
		AuthorizeVillageRequest(confirm.VillageIP, confirm.VillagePort, confirm.InstantKey, confirm.VillageID, false);
	}



	/// <summary>
	/// 마을 이동 요청
	/// </summary>
	/// <param name="changeVillage"></param>
	/// <param name="village"></param>
	public void ChangeVillage(int changeVillage, IVillageServerObserver village)
	{
		if (m_lockVillageServerConnect)
		{
			return;
		}

		m_lockVillageServerConnect = true;

		// request village move and get village server info
		ServerLibrary.Packets.VillageMoveRequestPacket villageMoveRequest = new ServerLibrary.Packets.VillageMoveRequestPacket(changeVillage);
		PacketBoomerangForGameServer<ServerLibrary.Packets.VillageMoveRequestPacket, ServerLibrary.Packets.VillageMoveConfirmPacket> boomerang = new PacketBoomerangForGameServer<ServerLibrary.Packets.VillageMoveRequestPacket, ServerLibrary.Packets.VillageMoveConfirmPacket>(villageMoveRequest);
		StartCoroutine(boomerang.Go(
			this,
			OnVillageMoveConfirm, true/*lockIgnore*/,
			OnVillageMoveFail, false));
	}

	void OnVillageMoveFail(PacketBoomerangResult result)
	{
		// Releasing the lock lets a later move request run.
		End();
	}

	void OnVillageMoveConfirm(ServerLibrary.Packets.VillageMoveConfirmPacket packet)
	{
		AuthorizeVillageRequest(packet.VillageIP, packet.VillagePort, packet.InstantKey, packet.VillageID);
	}

	public void RequestMoveFriendVillage( ServerLibrary.Packets.UserID friendUserID )
	{
		ServerLibrary.Packets.MoveFriendVillageRequestPacket request = new ServerLibrary.Packets.MoveFriendVillageRequestPacket(friendUserID);
		
		PacketBoomerangForGameServer<ServerLibrary.Packets.MoveFriendVillageRequestPacket, ServerLibrary.Packets.MoveFriendVillageConfirmPacket> boomerang = new PacketBoomerangForGameServer<ServerLibrary.Packets.MoveFriendVillageRequestPacket, ServerLibrary.Packets.MoveFriendVillageConfirmPacket>(request);
		
		base.StartCoroutine(boomerang.Go(
			this,
			OnMoveFriendVillageConfirm, false,
			null, true
			));
	}

	void OnMoveFriendVillageConfirm( ServerLibrary.Packets.MoveFriendVillageConfirmPacket confirm )
	{
		AuthorizeVillageRequest(confirm.VillageIP, confirm.VillagePort, confirm.InstantKey, confirm.VillageID);
	}






	void AuthorizeVillageRequest(string villageIP, ushort villagePort, long instantKey, int villageID, bool showSuccessNotice=true)
	{
		// request auth
		ServerLibrary.Packets.AuthorizeVillageRequestPacket authorizeRequest = new ServerLibrary.Packets.AuthorizeVillageRequestPacket(Engine.Instance.UserID, instantKey, villageID, Engine.Instance.Player.Position, Engine.Instance.Player.RotationY);

		// A fresh ClientNetwork replaces Engine's village network on each authorization, and the
		// auth packet goes over this new socket.
		Engine.Instance.VillageNetwork = new ClientNetwork(Engine.Instance.PacketPopLocker);
		Engine.Instance.VillageNetwork.Connect(villageIP, villagePort);

		PacketBoomerangForSocket<ServerLibrary.Packets.AuthorizeVillageRequestPacket, ServerLibrary.Packets.AuthorizeVillageConfirmPacket> boomerang = new PacketBoomerangForSocket<ServerLibrary.Packets.AuthorizeVillageRequestPacket, ServerLibrary.Packets.AuthorizeVillageConfirmPacket>(Engine.Instance.VillageNetwork, authorizeRequest);
		// The delegate captures villageID and showSuccessNotice so they reach
		// OnEnterVillageConfirm along with the confirm packet.
		StartCoroutine(boomerang.Go(
			delegate(ServerLibrary.Packets.AuthorizeVillageConfirmPacket p) { OnEnterVillageConfirm(p, villageID, showSuccessNotice); }, true, // ignore lock
			OnFailAuthorizeVillage));

		//done async. Exit
	}



	/// <summary>
	/// Stores the village net ID before notifying the observer, then re-sends the current state to
	/// the newly connected server.
	/// </summary>
	void OnEnterVillageConfirm(ServerLibrary.Packets.AuthorizeVillageConfirmPacket confirm, int villageId, bool showNotice)
	{
		// 마을서버 넷아이디 갱신
		Engine.Instance.VillageNetID = confirm.NetID;

		if( m_observer != null )
			m_observer.OnEnterVillageConfirm(confirm, villageId, showNotice);

		//Send UserState
		Engine.Instance.VillageNetwork.Send(new ServerLibrary.Packets.VillageChangeUserStatePacket(m_state), true);

		End();
	}

	void OnFailAuthorizeVillage(PacketBoomerangResult obj, string errorMsg)
	{
		End();
	}



	void End()
	{
		// Only the lock is cleared; m_connectingTried stays set.
		m_lockVillageServerConnect = false;
	}
}
