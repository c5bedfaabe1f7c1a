/*
 * Declares contracts for a network connection that sends packets and pops received ones, a
 * reconnect step run as a coroutine that reports through a callback and hands on to a next step,
 * and a handle to an awaited reply.
 */
using ServerLibrary;

namespace Assets.Script.Common
{
    public interface INetwork
    {
        void Connect(string ip, ushort port);
        void Close();
        void Send(IPacket packet, bool showLog = true);
        IReserveHandle SendAndReserveReceive<TReceive>(IPacket packet);
        IPacket PopSinglePacket();
        IPacket PopSystemPacket();
        bool Alive { get; }
        void FlushSend();
        bool IsGenuine { get; }
    }

    internal interface IReconnectState
    {
        System.Collections.IEnumerator Process(System.Action<ProgressResult> resultCallback);
        IReconnectState GetNextState();
    }

    public interface IReserveHandle
    {
        IPacket Packet { get; }

        void Abort();
    }
}
