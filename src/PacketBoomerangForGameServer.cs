/*
 * Sends one request over Engine's game-server network and waits for its reply, driven as a chain
 * of coroutine states. Go starts with NetworkAliveCheckState and runs each state's Progress as a
 * nested coroutine on the caller's MonoBehaviour. It then moves to whatever NextState that
 * Progress set, stopping when none is set. The normal path is alive check, send and wait, then
 * receive; reconnect and forced-disconnect states handle a dropped network or a missing reply. End
 * records the result and message, closes the waiting dialog and calls onFail on any non-success;
 * onReceive runs only after a successful End.
 */
using System.Collections;
using Assets.Script.Engine;
using Message;
using ServerLibrary;
using UnityEngine;
using Assets.Script.Common;

/// <summary>
/// TSend must be a request packet. TReceive only has to be a packet, because the reply is cast from
/// the reserve handle.
/// </summary>
public class PacketBoomerangForGameServer<TSend, TReceive>
    where TSend : ServerLibrary.Packets.AbstractRequestPacket, IPacket
    where TReceive : IPacket
{
    /// <summary>
    /// Each state carries the owner and both callbacks, and passes them unchanged to the next state
    /// it creates. A NextState left null ends Go's loop.
    /// </summary>
    private abstract class State
    {
        protected readonly PacketBoomerangForGameServer<TSend, TReceive> m_owner;
        protected readonly System.Action<TReceive> m_onReceive;
        protected readonly System.Action<PacketBoomerangResult> m_onFail;
        protected State m_nextState;

        public State(
            PacketBoomerangForGameServer<TSend, TReceive> owner,
            System.Action<TReceive> onReceive,
            System.Action<PacketBoomerangResult> onFail)
        {
            m_owner = owner;
            m_onReceive = onReceive;
            m_onFail = onFail;
        }

        public State NextState { get { return m_nextState; } }

        public abstract IEnumerator Progress();
    }

    /// <summary>
    /// Measured against Time.realtimeSinceStartup, so a paused or scaled Time.timeScale does not
    /// stretch it.
    /// </summary>
    public const float CONFIRM_WAIT_TIME = 10.0f;

    /// <summary>
    /// Looked up once, in the constructor. When it is null, every UI method below returns without
    /// doing anything.
    /// </summary>
    private readonly AttachComponent m_uiAttachComponent;
    private readonly TSend m_sendPacket;

    private readonly string m_connectionFailMessage;
    private readonly string m_noResponseMessage;
    private readonly string m_failMessage;

    /// <summary>
    /// Set in Go just before ReceivePacketState runs. It keeps its default value if the exchange
    /// ends without a reply.
    /// </summary>
    public TReceive receivedPacket { get; private set; }

    private string m_message;
    private PacketBoomerangResult m_result;
    /// <summary>
    /// Set anew on each Go call. It decides only whether End opens a notice dialog for a failure.
    /// </summary>
    private bool m_errorMessageShowDialog;

    /// <summary>
    /// Uses the standard no-connect, no-response and fail texts from SystemMessage.
    /// </summary>
    public PacketBoomerangForGameServer(TSend sendPacket)
        : this(
        sendPacket,
        SystemMessage.Get(SystemMessage.Key.Boomerang_NoConnect),
        SystemMessage.Get(SystemMessage.Key.Boomerang_NoResponse),
        SystemMessage.Get(SystemMessage.Key.Boomerang_Fail))
    {
    }

    public PacketBoomerangForGameServer(
        TSend sendPacket,
        string connectionFailMessage,
        string noReponseMessage,
        string failMessage)
    {
        m_sendPacket = sendPacket;

        m_connectionFailMessage = connectionFailMessage;
        m_noResponseMessage = noReponseMessage;
        m_failMessage = failMessage;
        m_uiAttachComponent = Engine.Instance.UIRoot.GetComponentInChildren<AttachComponent>();
    }

    public PacketBoomerangResult Result { get { return m_result; } }

    public string GetMessage()
    {
        return m_message;
    }

    /// <summary>
    /// The waiting dialog is raised before the first state runs, so it covers the initial network
    /// wait as well.
    /// </summary>
    public IEnumerator Go(MonoBehaviour mono, System.Action<TReceive> onReceive = null, bool isDisplayModal = true, System.Action<PacketBoomerangResult> onFail = null, bool errorMessageShowDialog = false)
    {
        StartConnectingUI(isDisplayModal);
        m_errorMessageShowDialog = errorMessageShowDialog;

        State state = new NetworkAliveCheckState(this, onReceive, onFail);
        while (true)
        {
            // Assigned before Progress runs, so the property already holds the reply when
            // onReceive is called inside that Progress.
            if (state is ReceivePacketState)
                receivedPacket = (state as ReceivePacketState).ReceivedPacket;

            // The nested coroutine runs on mono, so stopping mono's coroutines also stops the
            // whole chain.
            yield return mono.StartCoroutine(state.Progress());

            if (state.NextState == null)
                break;

            state = state.NextState;
        }
    }

    /// <summary>
    /// The message is stored only on failure; on success GetMessage returns whatever was there
    /// before, initially null. Order: the error dialog first, then the waiting dialog is closed
    /// with that message, then onFail.
    /// </summary>
    private void End(PacketBoomerangResult result, string errorMessage, System.Action<PacketBoomerangResult> onFail)
    {
        m_result = result;

        if (result != PacketBoomerangResult.Success)
        {
            m_message = errorMessage;

            if (m_errorMessageShowDialog)
            {
                ShowErrorMessageDialog();
            }
            else
            {
                // 다이얼로그 사용 안함
            }
        }

        EndConnectingUI();

        if (result != PacketBoomerangResult.Success)
        {
            if (onFail != null)
                onFail(result);
        }
    }

    //------------------------------------------------------------------------------
    // UI

    private void StartConnectingUI(bool isDisplayModal)
    {
        if (m_uiAttachComponent == null)
            return;

        // When a waiting dialog is already showing, no second one is made. EndConnectingUI closes
        // it whenever one is showing, so the first boomerang to end closes a shared dialog, even
        // one started with isDisplayModal false.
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
            m_uiAttachComponent.LoadingWaitingDialogDestroy(m_message);
        }
    }

    private void ShowErrorMessageDialog()
    {
        if (m_uiAttachComponent == null)
            return;

        NormalDialog errorDialog = m_uiAttachComponent.CreateNoticeDialog(
            0,
            UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
            UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
            m_message
            );
        errorDialog.ConfirmButton.gameObject.GetComponent<UIButtonIdentifier>().m_identifier = -1; // DialogActionTable.XLS에 없는 ID로 처리
        // The dialog is parented under the UI root so it sits with the rest of the UI.
        errorDialog.transform.parent = Engine.Instance.UIRoot.transform;
    }

    private class NetworkAliveCheckState : State
    {
        public NetworkAliveCheckState(PacketBoomerangForGameServer<TSend, TReceive> owner, System.Action<TReceive> onReceive, System.Action<PacketBoomerangResult> onFail)
            : base(owner, onReceive, onFail)
        {
        }

        /// <summary>
        /// Polls ten times, 0.2 s apart, so it gives up after about 2 seconds and moves to
        /// ReconnectState instead of failing.
        /// </summary>
        public override IEnumerator Progress()
        {
            const int WAIT_CYCLE = 10;
            for (int i = 0; i < WAIT_CYCLE; ++i)
            {
                if (Engine.Instance.NetworkIsAlive)
                {
                    m_nextState = new SendPacketAndWaitResponseState(m_owner, m_onReceive, m_onFail);
                    yield break;
                }

                yield return new WaitForSeconds(0.2f);
            }

            m_nextState = new ReconnectState(m_owner, m_onReceive, m_onFail);
            yield break;
        }
    }

    private class ReconnectState : State
    {
        public ReconnectState(
            PacketBoomerangForGameServer<TSend, TReceive> owner,
            System.Action<TReceive> onReceive,
            System.Action<PacketBoomerangResult> onFail)
            : base(owner, onReceive, onFail)
        {
        }

        /// <summary>
        /// The engine's reconnect reports through a callback, so this polls every 0.2 s until the
        /// callback has run. Only Abort ends the exchange, as ConnectionFail; any other result goes
        /// on to resend the request.
        /// </summary>
        public override IEnumerator Progress()
        {
            bool reconnectWait = true;
            ProgressResult progressResult = ProgressResult.KeepGoing;

            Engine.Instance.ReconnectGameServer(r =>
                {
                    reconnectWait = false;
                    progressResult = r;
                });

            while (reconnectWait)
            {
                yield return new WaitForSeconds(0.2f);
            }

            if (progressResult == ProgressResult.Abort)
            {
                m_owner.End(PacketBoomerangResult.ConnectionFail, m_owner.m_connectionFailMessage, m_onFail);
                m_nextState = null;
                yield break;
            }

            m_nextState = new SendPacketAndWaitResponseState(m_owner, m_onReceive, m_onFail);
        }
    }

    private class SendPacketAndWaitResponseState : State
    {
        public SendPacketAndWaitResponseState(
            PacketBoomerangForGameServer<TSend, TReceive> owner,
            System.Action<TReceive> onReceive,
            System.Action<PacketBoomerangResult> onFail)
            : base(owner, onReceive, onFail)
        {
        }

        /// <summary>
        /// A reply timeout does not end the exchange. It leads to a forced disconnect, a reconnect
        /// and a resend, so the loop ends only with a reply or an aborted reconnect.
        /// </summary>
        public override IEnumerator Progress()
        {
            if (Engine.Instance.NetworkIsAlive == false)
            {
                m_nextState = new ReconnectState(m_owner, m_onReceive, m_onFail);
                yield break;
            }

            // Called before every send, including each resend after a reconnect.
            Engine.Instance.TutorialGuideManager.TrySendCurrentGuideEndPacket();

            var receiveHandle = Engine.Instance.Network.SendAndReserveReceive<TReceive>(m_owner.m_sendPacket);

            var startTime = Time.realtimeSinceStartup;

            // The network is checked every frame. If it drops, the reserved reply is aborted
            // first, so a stale handle cannot pick up the reply to the resend.
            while (receiveHandle.Packet == null)
            {
                if (Engine.Instance.NetworkIsAlive == false)
                {
                    receiveHandle.Abort();
                    m_nextState = new ReconnectState(m_owner, m_onReceive, m_onFail);
                    yield break;
                }
                if (Time.realtimeSinceStartup - startTime > CONFIRM_WAIT_TIME)
                {
                    receiveHandle.Abort();
                    // Ten seconds without a reply, even while the network is alive, is treated as
                    // a dead connection.
                    m_nextState = new ForceDisconnectGameServerState(m_owner, m_onReceive, m_onFail);
                    yield break;
                }
                yield return null;
            }

            m_nextState = new ReceivePacketState(m_owner, m_onReceive, m_onFail, receiveHandle);
        }
    }

    /// <summary>
    /// Drops the game-server connection so that ReconnectState builds a fresh one and the request
    /// is sent again.
    /// </summary>
    private class ForceDisconnectGameServerState : State
    {
        public ForceDisconnectGameServerState(
            PacketBoomerangForGameServer<TSend, TReceive> owner,
            System.Action<TReceive> onReceive,
            System.Action<PacketBoomerangResult> onFail)
            : base(owner, onReceive, onFail)
        {
        }

        public override IEnumerator Progress()
        {
            Engine.Instance.DisconnectGameServer();
            m_nextState = new ReconnectState(m_owner, m_onReceive, m_onFail);
            yield break;
        }
    }

    /// <summary>
    /// Reads the reply from the handle on each access, casting it to TReceive.
    /// </summary>
    private class ReceivePacketState : State
    {
        private readonly IReserveHandle m_receivePacketHandle;

        public ReceivePacketState(
            PacketBoomerangForGameServer<TSend, TReceive> owner,
            System.Action<TReceive> onReceive,
            System.Action<PacketBoomerangResult> onFail,
            IReserveHandle receivePacketHandle)
            : base(owner, onReceive, onFail)
        {
            m_receivePacketHandle = receivePacketHandle;
        }

        public TReceive ReceivedPacket
        {
            get { return (TReceive)m_receivePacketHandle.Packet; }
        }

        public override IEnumerator Progress()
        {
            // Only replies that carry a success flag are checked. Any other reply counts as
            // success.
            if (ReceivedPacket is ISuccessCheckPacket)
            {
                var successCheckPacket = (ISuccessCheckPacket)ReceivedPacket;
                if (successCheckPacket.IsSuccess == false)
                {
                    // The failure text is looked up in ErrorTable by the reply's MessageIndex.
                    // onReceive is skipped on this path.
                    var errorMsg = ErrorTable.Get(successCheckPacket.MessageIndex);
                    m_owner.End(PacketBoomerangResult.Fail, errorMsg, m_onFail);
                    yield break;
                }
            }

            // End runs before onReceive, so by the time the callback runs, Result is Success and
            // the waiting dialog is gone.
            m_owner.End(PacketBoomerangResult.Success, string.Empty, m_onFail);
            if (m_onReceive != null)
                m_onReceive(ReceivedPacket);
        }
    }
}
