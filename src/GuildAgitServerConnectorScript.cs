/*
 * Moves the client into a guild agit in two steps. Prepare asks the game server for the guild's
 * agit info and stores the village and village-server IDs. Connect then sends a move request
 * through the game server, opens a separate socket to the village address in the reply, and
 * authorizes on that socket. m_state gates the calls: Connect runs only after Prepared, and
 * TryReconnect only after Connected. Every failure path goes through Disconnect, which stops this
 * component's coroutines, resets the state and closes the agit socket held on Engine.
 */
using System;
using System.Collections;
using Assets.Script.Engine;
using Message;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using UnityEngine;

public class GuildAgitServerConnectorScript : MonoBehaviour
{
    /// <summary>
    /// Disconnect is the default value, so a new component starts there. Preparing and Connecting
    /// are set before a request goes out, so a second call made while one is in flight returns
    /// early.
    /// </summary>
    private enum State
    {
        Disconnect,
        Preparing,
        Prepared,
        Connecting,
        Connected,
    }

    private int m_villageID;
    private int m_villageServerID;
    /// <summary>
    /// Written by ConnectToGuildAgitServer so that TryReconnect can reuse the last channel without
    /// the caller passing it again.
    /// </summary>
    private long m_channelIndex;

    private State m_state;

    /// <summary>
    /// The state is set before the callback runs, so the callback can call Connect at once; Connect
    /// requires Prepared.
    /// </summary>
    private void Prepared(Action<AgitInfoConfirmPacket> onSuccess, AgitInfoConfirmPacket packet)
    {
        m_state = State.Prepared;

        if (onSuccess != null)
            onSuccess(packet);
    }

    private void PrepareFail()
    {
        Disconnect();
    }

    private void ConnectingSuccess(AuthorizeVillageConfirmPacket confirm, Action<AuthorizeVillageConfirmPacket> onSuccess)
    {
        m_state = State.Connected;

        if (onSuccess != null)
            onSuccess(confirm);
    }

    private void ConnectingFail(Action onFail)
    {
        Disconnect();

        if (onFail != null)
            onFail();
    }

    /// <summary>
    /// The boomerang coroutines are started on this component, so StopAllCoroutines also halts any
    /// pending request, and a reply arriving later cannot reach its success callback.
    /// </summary>
    public void Disconnect()
    {
        StopAllCoroutines();

        m_state = State.Disconnect;

        CloseNetwork();
    }

    /// <summary>
    /// Nulling the shared reference after closing makes a second call do nothing. It also lets
    /// ConnectGuildAgitNetwork always start from an empty slot.
    /// </summary>
    private static void CloseNetwork()
    {
        if (Engine.Instance.GuildAgitNetwork != null)
        {
            Engine.Instance.GuildAgitNetwork.Close();
            Engine.Instance.GuildAgitNetwork = null;
        }
    }

    /// <summary>
    /// Any previous agit socket is closed and replaced. The new socket gets the same
    /// PacketPopLocker that the engine hands to its other networks.
    /// </summary>
    private void ConnectGuildAgitNetwork(string ip, ushort port)
    {
        CloseNetwork();

        Engine.Instance.GuildAgitNetwork = new ClientNetwork(Engine.Instance.PacketPopLocker);
        Engine.Instance.GuildAgitNetwork.Connect(ip, port);
    }

    /// <summary>
    /// A call is ignored only while another Prepare is in flight; from any other state, including
    /// Connected, it starts over. Prepare has no failure callback, so a failure only shows as the
    /// state returning to Disconnect with onSuccess never called.
    /// </summary>
    public void Prepare(Action<AgitInfoConfirmPacket> onSuccess)
    {
        if (m_state == State.Preparing)
            return;

        m_state = State.Preparing;

        var sendPacket = new AgitInfoRequestPacket();
        sendPacket.GuildID = Engine.Instance.GuildManager.myGuildInfo.GuildID;

        var boomerang = new PacketBoomerangForGameServer<AgitInfoRequestPacket, AgitInfoConfirmPacket>(sendPacket);

        // The positional arguments are: the reply handler, no waiting dialog, the failure handler,
        // and no error dialog.
        StartCoroutine(boomerang.Go(this,
        // 성공 했을 경우
        receivePacket =>
        {
            if (!receivePacket.IsSuccess)
            {
                PrepareFail();
                return;
            }

            if (!receivePacket.IsSuccess)
            {
                PrepareFail();
                return;
            }

            m_villageID = receivePacket.VillageID;
            m_villageServerID = receivePacket.VillageServerID;

            Prepared(onSuccess, receivePacket);
        },
        // UI를 작동시킬 경우
        false,
        // 실패 했을 경우
        _ =>
        {
            PrepareFail();
        },
        false));
    }

    /// <summary>
    /// Prepare must have succeeded first, because the move request needs the village IDs it stored.
    /// </summary>
    public void Connect(long channelIndex, Action<AuthorizeVillageConfirmPacket> onSuccess, Action onFail)
    {
        if (m_state != State.Prepared)
            return;

        TryConnect(channelIndex, onSuccess, onFail);
    }

    /// <summary>
    /// The last channel is used again. TryConnect also returns when Engine reports the agit network
    /// alive, so a reconnect goes ahead only while that socket is down.
    /// </summary>
    public void TryReconnect(Action<AuthorizeVillageConfirmPacket> onSuccess, Action onFail)
    {
        if (m_state != State.Connected)
            return;

        TryConnect(m_channelIndex, onSuccess, onFail);
    }

    /// <summary>
    /// On either early return the state stays unchanged and neither callback runs.
    /// </summary>
    private void TryConnect(long channelIndex, Action<AuthorizeVillageConfirmPacket> onSuccess, Action onFail)
    {
        if (m_state == State.Connecting)
            return;

        if (Engine.Instance.GuildAgitNetworkIsAlive)
            return;

        m_state = State.Connecting;

        StartCoroutine(ConnectToGuildAgitServer(channelIndex, onSuccess, onFail));
    }

    /// <summary>
    /// The move request goes through the game server, so this waits frame by frame until that
    /// connection is alive.
    /// </summary>
    private IEnumerator ConnectToGuildAgitServer(long channelIndex, Action<AuthorizeVillageConfirmPacket> onSuccess, Action onFail)
    {
        while (Engine.Instance.NetworkIsAlive == false)
            yield return null;

        var packet = new AgitMoveRequestPacket();
        packet.VillageID = m_villageID;
        packet.VillageServerID = m_villageServerID;

        GuildInfo gig = Engine.Instance.GuildManager.myGuildInfo;
        packet.GuildID = gig.GuildID;

        // A chained assignment: the channel index is remembered for TryReconnect and is also sent
        // as the InstantKey.
        packet.InstantKey = m_channelIndex = channelIndex;

        var boomerang = new PacketBoomerangForGameServer<AgitMoveRequestPacket, AgitMoveConfirmPacket>(packet);

        // Unlike Prepare, this request shows the waiting dialog.
        StartCoroutine(boomerang.Go(this,
        // 성공 했을 경우
        receivePacket =>
        {
            if (!receivePacket.IsSuccess)
            {
                ConnectingFail(onFail);
                return;
            }

            if (receivePacket.IsSuccess == false)
            {
                ConnectingFail(onFail);
                return;
            }

            AuthorizeVillagePacket(receivePacket, onSuccess, onFail);
        },
        // UI를 작동시킬 경우
        true,
        // 실패 했을 경우
        _ =>
        {
            ConnectingFail(onFail);
        },
        false));
    }

    /// <summary>
    /// The new socket is opened before the request is built. AgitInfo gets a shallow copy of the
    /// room array, and PlayerAgitNetID starts at 0 until the authorize confirm supplies the real
    /// ID.
    /// </summary>
    private void AuthorizeVillagePacket(AgitMoveConfirmPacket receivePacket, Action<AuthorizeVillageConfirmPacket> onSuccess, Action onFail)
    {
        ConnectGuildAgitNetwork(receivePacket.VillageIP, receivePacket.VillagePort);
        Engine.Instance.AgitInfo = new GuildAgitInfo
        {
            RoomInfos = (AgitRoomInfo[])receivePacket.RoomInfos.Clone(),
            PlayerAgitNetID = 0,
        };

        const bool showSuccessNotice = true;

        // The instant key and village ID are echoed from the move reply. The player's current
        // position and Y rotation are sent with them.
        var sendPacket = new AuthorizeVillageRequestPacket(
            Engine.Instance.UserID,
            receivePacket.InstantKey,
            receivePacket.VillageID,
            Engine.Instance.Player.Position,
            Engine.Instance.Player.RotationY);

        // This boomerang waits for the new socket to come alive and for its cipher before it
        // sends.
        var boomerang = new PacketBoomerangForSocket<AuthorizeVillageRequestPacket, AuthorizeVillageConfirmPacket>(Engine.Instance.GuildAgitNetwork, sendPacket);

        // 성공 했을 경우
        Action<AuthorizeVillageConfirmPacket> successCallback = p => OnEnterGuildAgitConfirm(p, receivePacket.VillageID, showSuccessNotice, onSuccess, onFail);
        // 실패 했을 경우
        Action<PacketBoomerangResult, string> failCallback = (r, msg) => OnFailAuthorizeVillage(r, msg, onFail);

        StartCoroutine(boomerang.Go(successCallback, true, failCallback));
    }

    /// <summary>
    /// The step fails if AgitInfo has been cleared in the meantime or if the confirm reports
    /// failure. On success, the guild main dialog is reserved to open and the player's net ID is
    /// stored before the state becomes Connected.
    /// </summary>
    private void OnEnterGuildAgitConfirm(AuthorizeVillageConfirmPacket confirm, int villageId, bool showNotice, Action<AuthorizeVillageConfirmPacket> onSuccess, Action onFail)
    {
        if (Engine.Instance.AgitInfo == null || !confirm.IsSuccess)
        {
            ConnectingFail(onFail);
            return;
        }

        Engine.Instance.villageDialogOpener = new DialogOpener.DialogOpenerReserveInfo(DialogOpener.DialogOpenerType.GuildMainDialog);

        Engine.Instance.AgitInfo.PlayerAgitNetID = confirm.NetID.RawValue;
        ConnectingSuccess(confirm, onSuccess);
    }

    /// <summary>
    /// Every authorize failure result, whether no connection, no response or a server error, ends
    /// the same way.
    /// </summary>
    private void OnFailAuthorizeVillage(PacketBoomerangResult obj, string errorMsg, Action onFail)
    {
        ConnectingFail(onFail);
    }
}
