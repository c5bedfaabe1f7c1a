/*
 * Steps of a game-server reconnect. Each step runs Process as a coroutine and sets the step that
 * follows, which the driver reads through GetNextState. CreateNetworkState builds a new
 * ClientNetwork. NetworkConnectState then calls Connect every 0.5 s with the address from the
 * login confirm until the socket is alive. CheckCipherState then waits for the cipher: it moves on
 * to authorization when the cipher is ready, or starts over with a fresh network if it is not.
 * Among these steps, resultCallback is called only when the user gives up, with Abort.
 */
using System;
using System.Collections;
using Assets.Script.Engine;
using Assets.Script.Common;
using ServerLibrary.Packets;
using UnityEngine;

/// <summary>
/// Ten checks, 0.5 s apart, give the cipher about 5 seconds. After that the sequence starts over
/// with a brand-new network instead of failing.
/// </summary>
internal class CheckCipherState : IReconnectState
{
    private readonly ServerConnectorScript m_owner;
    private readonly LoginConfirmPacket m_loginConfirmPacket;
    private ClientNetwork m_network;
    private IReconnectState m_nextState;

    public CheckCipherState(
        ServerConnectorScript owner,
        LoginConfirmPacket loginConfirmPacket,
        ClientNetwork network)
    {
        m_owner = owner;
        m_loginConfirmPacket = loginConfirmPacket;
        m_network = network;
    }

    public IEnumerator Process(Action<ProgressResult> resultCallback)
    {
        const int WAIT_CYCLE = 10;
        for (int i = 0; i < WAIT_CYCLE; ++i)
        {
            if (m_network.Cipher.IsReady())
            {
                m_nextState = new ReconnectAuthorizeState(m_owner, m_loginConfirmPacket, m_network);
                yield break;
            }

            yield return new WaitForSeconds(0.5f);
        }

        m_nextState = new CreateNetworkState(m_owner, m_loginConfirmPacket);
    }

    public IReconnectState GetNextState()
    {
        return m_nextState;
    }
}

/// <summary>
/// Only builds the network and does not connect it; connecting is left to NetworkConnectState.
/// </summary>
internal class CreateNetworkState : IReconnectState
{
    private readonly ServerConnectorScript m_owner;
    private readonly LoginConfirmPacket m_loginConfirmPacket;
    private ClientNetwork m_network;
    private IReconnectState m_nextState;

    public CreateNetworkState(ServerConnectorScript owner, LoginConfirmPacket loginConfirmPacket)
    {
        m_owner = owner;
        m_loginConfirmPacket = loginConfirmPacket;
    }

    public IEnumerator Process(Action<ProgressResult> resultCallback)
    {
        m_network = new ClientNetwork(Engine.Instance.PacketPopLocker);

        m_nextState = new NetworkConnectState(m_owner, m_loginConfirmPacket, m_network);

        yield break;
    }

    public IReconnectState GetNextState()
    {
        return m_nextState;
    }
}

internal class NetworkConnectState : IReconnectState
{
    private readonly ServerConnectorScript m_owner;
    private readonly LoginConfirmPacket m_loginConfirmPacket;
    private readonly ClientNetwork m_network;
    private IReconnectState m_nextState;

    public NetworkConnectState(ServerConnectorScript owner, LoginConfirmPacket loginConfirmPacket, ClientNetwork network)
    {
        m_owner = owner;
        m_loginConfirmPacket = loginConfirmPacket;
        m_network = network;
    }

    /// <summary>
    /// Each pass checks, in order: connected, then user abort, then whether to prompt, then another
    /// Connect attempt, then a 0.5 s wait.
    /// </summary>
    public IEnumerator Process(Action<ProgressResult> resultCallback)
    {
        NormalDialog noticeDialog = null;
        // Set by the callback given to the notice dialog. It is read on the next pass of the loop.
        bool abortByUser = false;
        int waitCount = 0;
        while (true)
        {
            // Success closes the notice dialog if it was shown, so a connection made after the
            // prompt also dismisses it.
            if (m_network.Alive)
            {
                if (noticeDialog != null)
                {
                    noticeDialog.Close();
                }

                m_nextState = new CheckCipherState(m_owner, m_loginConfirmPacket, m_network);
                yield break;
            }


            // Clearing m_nextState ends the chain. The result callback reports Abort before the
            // owner is disconnected.
            if (abortByUser)
            {
                if (noticeDialog != null)
                {
                    noticeDialog.Close();
                }

                m_nextState = null;
                if (resultCallback != null)
                    resultCallback(ProgressResult.Abort);

                m_owner.ForceDisconnectNoDelay();
                yield break;
            }

            waitCount++;

            // 일정 횟수 대기후에도 재접속이 되지 않을경우 다시 시작 다이얼로그 오픈
            if (waitCount > 10 && noticeDialog == null)
            {
                // The loading dialog is cleared before any notice dialog is shown.
                Engine.Instance.UIContainer.LoadingWaitingDialogDestroy(string.Empty);

                bool auctionIsOpen = Engine.Instance.UIContainer.AuctionIsOpen;

                // NOTE : 경매장에 있을때는 다시 시작 다이얼로그 없이 재시작 대기 상태로 전환
                if (auctionIsOpen)
                {
                    // While the auction screen is open, no prompt is shown and the sequence
                    // switches to waiting for a restart.
                    m_nextState = new WaitAndRestartGameState(m_owner);
                    yield break;
                }

                noticeDialog = Engine.Instance.UIContainer.CreateConfirmCancelNoticeDialog(
                    0,
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.QueryRestartWhileReconnecting),
                    () =>
                        {
                            abortByUser = true;
                        });
            }

            // An exception from Connect is swallowed, so a failed attempt just becomes another
            // retry on the next pass.
            try
            {
                m_network.Connect(m_loginConfirmPacket.GameServerIP, m_loginConfirmPacket.GameServerPort);
            }
            catch
            {
            }

            yield return new WaitForSeconds(0.5f);
        }
    }

    public IReconnectState GetNextState()
    {
        return m_nextState;
    }
}
