/*
 * Sends one request over a given INetwork socket and waits for its reply, as a single coroutine
 * with no reconnect. Go waits about 2 seconds for the socket to come alive. For a ClientNetwork it
 * then waits up to about 5 seconds for the cipher, sends, and waits up to 10 seconds for the
 * reply. A missing reply ends with NoResponse, and onFail receives both the result and the message
 * text. End and the UI helpers work as in the game-server version, except that a closing failure
 * message gets the fail text as a prefix.
 */
using System.Collections;
using Assets.Script.Engine;
using Message;
using ServerLibrary;
using UnityEngine;
using Assets.Script.Common;

public class PacketBoomerangForSocket<TSend, TReceive>
    where TSend : IPacket
    where TReceive : IPacket
{
    public const float CONFIRM_WAIT_TIME = 10.0f;

    /// <summary>
    /// When null, Go ends at once without any UI or callbacks, and Result keeps its default value.
    /// </summary>
    private readonly INetwork m_network;

    private readonly AttachComponent m_uiAttachComponent;
    private readonly TSend m_sendPacket;

    private readonly string m_connectionFailMessage;
    private readonly string m_noResponseMessage;
    private readonly string m_failMessage;

    private string m_message;
    private PacketBoomerangResult m_result;

    public PacketBoomerangForSocket(INetwork network, TSend sendPacket)
        : this(
        network,
        sendPacket,
        SystemMessage.Get(SystemMessage.Key.Boomerang_NoConnect),
        SystemMessage.Get(SystemMessage.Key.Boomerang_NoResponse),
        SystemMessage.Get(SystemMessage.Key.Boomerang_Fail))
    {
    }

    public PacketBoomerangForSocket(
        INetwork network,
        TSend sendPacket,
        string connectionFailMessage,
        string noResponseMessage,
        string failMessage)
    {
        m_network = network;
        m_sendPacket = sendPacket;

        m_connectionFailMessage = connectionFailMessage;
        m_noResponseMessage = noResponseMessage;
        m_failMessage = failMessage;

        // UIRoot may be absent, for example before the UI exists. The boomerang then simply shows
        // no dialogs.
        if (Engine.Instance.UIRoot != null)
        {
            m_uiAttachComponent = Engine.Instance.UIRoot.GetComponentInChildren<AttachComponent>();
        }
    }

    public PacketBoomerangResult Result { get { return m_result; } }

    public string GetMessage()
    {
        return m_message;
    }

    public IEnumerator Go(System.Action<TReceive> onReceive = null, bool isDisplayModal = true, System.Action<PacketBoomerangResult, string> onFail = null)
    {
        // Neither callback runs here, so a caller waiting on onSuccess or onFail gets neither.
        if (m_network == null)
            yield break;

        StartConnectingUI(isDisplayModal);

        // Up to ten checks, 0.2 s apart, give the socket about 2 seconds to come alive.
        if (m_network.Alive == false)
        {
            const int WAIT_CYCLE = 10;
            for (int i = 0; i < WAIT_CYCLE; ++i)
            {
                if (m_network.Alive)
                    break;

                yield return new WaitForSeconds(0.2f);
            }
        }

        if (m_network.Alive == false)
        {
            End(PacketBoomerangResult.ConnectionFail, m_connectionFailMessage, onFail);
            yield break;
        }

        // A just opened socket's request also waits for the server's cipher table, as the connector's WaitCipherReady
        // does: ClientNetwork.FlushSend holds a packet back until then and only a later flush would send it.
        var clientNetwork = m_network as ClientNetwork;
        // A network that is not a ClientNetwork skips this wait. After 25 tries, about 5 seconds,
        // the packet is sent even if the cipher is still not ready.
        for (int i = 0; i < 25 && clientNetwork != null && clientNetwork.Cipher.IsReady() == false; ++i)
            yield return new WaitForSeconds(0.2f);

        var receiveHandle = m_network.SendAndReserveReceive<TReceive>(m_sendPacket);

        var startTime = Time.realtimeSinceStartup;

        // The time limit is checked before the packet. A reply first seen after the 10-second mark
        // still ends as NoResponse.
        while (true)
        {
            if (Time.realtimeSinceStartup - startTime > CONFIRM_WAIT_TIME)
            {
                receiveHandle.Abort();
                End(PacketBoomerangResult.NoResponse, m_noResponseMessage, onFail);
                yield break;
            }
            if (receiveHandle.Packet == null)
            {
                yield return null;
                continue;
            }

            break;
        }

        var receivePacket = receiveHandle.Packet;
        // Only replies that carry a success flag can fail here; the error text comes from
        // ErrorTable by MessageIndex.
        if (receivePacket is ISuccessCheckPacket)
        {
            var successCheckPacket = (ISuccessCheckPacket)receivePacket;
            if (successCheckPacket.IsSuccess == false)
            {
                var errorMsg = ErrorTable.Get(successCheckPacket.MessageIndex);
                End(PacketBoomerangResult.Fail, errorMsg, onFail);
                yield break;
            }
        }

        End(PacketBoomerangResult.Success, string.Empty, onFail);
        if (onReceive != null)
            onReceive((TReceive)receivePacket);
    }

    /// <summary>
    /// onFail receives the same message that is shown when the waiting dialog closes.
    /// </summary>
    private void End(PacketBoomerangResult result, string errorMessage, System.Action<PacketBoomerangResult, string> onFail)
    {
        m_result = result;

        if (result != PacketBoomerangResult.Success)
            m_message = errorMessage;

        EndConnectingUI();

        if (result != PacketBoomerangResult.Success)
        {
            if (onFail != null)
                onFail(result, errorMessage);
        }
    }

    //------------------------------------------------------------------------------
    // UI

    private void StartConnectingUI(bool isDisplayModal)
    {
        if (m_uiAttachComponent == null)
            return;

        if (isDisplayModal == false)
            return;

        if (m_uiAttachComponent.IsShowingWaitingDialog == false)
            m_uiAttachComponent.CreateLoadingWaitingDialog(SystemMessage.Get(SystemMessage.Key.Boomerang_Connecting), true);
    }

    private void EndConnectingUI()
    {
        if (m_uiAttachComponent == null)
            return;

        if (m_uiAttachComponent.IsShowingWaitingDialog)
        {
            var failMessage = m_message;
            // The prefix is added only when both texts are non-empty. For example, a fail text "F"
            // and a message "E" are shown as "F-E"; with no message, the text is passed through
            // unchanged.
            if (!string.IsNullOrEmpty(failMessage) && !string.IsNullOrEmpty(m_failMessage))
            {
                failMessage = m_failMessage + "-" + failMessage;
            }

            m_uiAttachComponent.LoadingWaitingDialogDestroy(failMessage);
        }
    }
}
