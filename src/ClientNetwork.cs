/*
 * Carries packets between the game and the server over one TCP socket, trying IPv6 first and IPv4
 * after a failure. OnPacketReceived takes each incoming packet from the receiver. It routes
 * force-disconnect notices to a system queue, hands a packet to the first reservation waiting for
 * its type, and queues the rest for PopSinglePacket. Outgoing packets collect in a list until
 * FlushSend passes them to the sender, which happens only once the socket is connected and the
 * cipher has a table. Connect must come first, since it creates the cipher, receiver and sender
 * and clears state left from an earlier connection.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

public class ClientNetwork : INetwork, ISocketController
{
    private Socket m_socket;
    private PacketReceiver m_packetReceiver;
    private PacketSender m_packetSender;
    /// <summary>
    /// Filled by Send and emptied by Connect or by a FlushSend that gets past its check.
    /// </summary>
    private readonly List<IPacket> m_packetsToSend = new List<IPacket>();
    /// <summary>
    /// This queue, the system queue and the reservation list are read and written under m_lock by
    /// OnPacketReceived and the pop methods.
    /// </summary>
    private readonly Queue<IPacket> m_receivedPackets = new Queue<IPacket>();
    private readonly Queue<IPacket> m_receivedSystemPackets = new Queue<IPacket>();
    private readonly PacketPopLocker m_packetPopLocker;
    private string m_serverIP;
    private ushort m_serverPort;
    /// <summary>
    /// Reservations waiting for a reply type. Each is removed when it takes a packet or is aborted,
    /// and all are disposed on Connect.
    /// </summary>
    private readonly List<ReserveHandle> m_reserveHandles = new List<ReserveHandle>();
    private object m_lock = new object();

    public ClientNetwork(PacketPopLocker packetPopLocker)
    {
        m_packetPopLocker = packetPopLocker;
    }

    public void Connect(string ip, ushort port)
    {
        // Disposing rather than aborting ends old reservations without calling back into this list
        // while it is being cleared.
        foreach (var reserveHandle in m_reserveHandles)
            reserveHandle.Dispose();
        m_reserveHandles.Clear();
        m_receivedPackets.Clear();
        m_receivedSystemPackets.Clear();
        m_packetsToSend.Clear();
        // A new cipher has no table, so FlushSend holds outgoing packets until SetTable is called
        // on it.
        Cipher = new Cipher();

        m_packetReceiver = new PacketReceiver(this);

        m_packetSender = new PacketSender(this);

        m_serverIP = ip;
        m_serverPort = port;
        // Both IPv6 failure paths fall back to ConnectToServerv4.
        ConnectToServerv6();
    }

    void ConnectToServerv4()
    {
        try
        {
            m_socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // Errors thrown synchronously are caught below, while a failed connection attempt
            // surfaces in ConnectResultV4.
            m_socket.BeginConnect(m_serverIP, m_serverPort, ConnectResultV4, m_socket);
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            if (m_socket != null)
            {
                m_socket.Close();
                m_socket = null;
            }
        }
    }

    void ConnectToServerv6()
    {
        try
        {
            m_socket = new Socket(AddressFamily.InterNetworkV6, SocketType.Stream, ProtocolType.Tcp);
            m_socket.BeginConnect(m_serverIP, m_serverPort, ConnectResultV6, m_socket);
        }
        catch (Exception e)
        {
            Debug.Log("ConnectToServerv6 Fail. IPV6 not supported.");
            if (m_socket != null)
            {
                m_socket.Close();
                m_socket = null;
            }
            // connect to v4
            ConnectToServerv4();
        }
    }

    void ConnectResultV4(IAsyncResult asyncResult)
    {
        Socket socket = (Socket)asyncResult.AsyncState;
        try
        {
            // Failure here is reported through the catch, which closes the socket; there is no
            // further fallback after IPv4.
            if (socket.Connected == false)
                throw new Exception("ConnectFailed IPV4");
            socket.EndConnect(asyncResult);

            // Receiving starts only after EndConnect succeeds.
            m_packetReceiver.Start();
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            socket.Close();
        }
    }

    void ConnectResultV6(IAsyncResult asyncResult)
    {
        Socket socket = (Socket)asyncResult.AsyncState;
        try
        {
            if (socket.Connected == false)
                throw new Exception("ConnectFailed IPV6");
            socket.EndConnect(asyncResult);

            m_packetReceiver.Start();
        }
        catch (Exception e)
        {
            // Any exception in this callback leads to the IPv4 attempt.
            Debug.Log("ConnectResultV6 Fail. IPV6 not supported.");
            socket.Close();
            // connect to v4
            ConnectToServerv4();
        }
    }

    public void Close()
    {
        if (m_socket == null)
            return;
        m_socket.Close();
        m_socket = null;
    }

    public void OnPacketReceived(IPacket packet)
    {
        lock (m_lock)
        {
            // Force-disconnect notices skip reservations and the pop locker.
            if (packet.ID == PacketID.ForceDisconnect)
            {
                m_receivedSystemPackets.Enqueue(packet);
                return;
            }

            if (ReceivePacketIsReserved(packet) == false)
                m_receivedPackets.Enqueue(packet);
        }
    }

    /// <summary>
    /// Runs under m_lock. Only the first reservation whose type equals the packet's exact runtime
    /// type receives it, and that reservation is removed at once, so two reservations for one type
    /// are served in the order they were made.
    /// </summary>
    bool ReceivePacketIsReserved(IPacket packet)
    {
        if (m_reserveHandles.Count == 0)
            return false;

        for (int i = 0; i < m_reserveHandles.Count; i++)
        {
            ReserveHandle reserveHandle = m_reserveHandles[i];
            if (reserveHandle.ReservePacketType == packet.GetType())
            {
                reserveHandle.SetPacket(packet);
                m_reserveHandles.RemoveAt(i);
                return true;
            }
        }

        return false;
    }

    public IAsyncResult BeginReceive(byte[] buffer, int offset, int size, SocketFlags socketFlags, AsyncCallback callback)
    {
        // With no socket, the Begin wrappers return null and the End wrappers return 0.
        if (m_socket == null)
            return null;
        return m_socket.BeginReceive(buffer, offset, size, socketFlags, callback, m_socket);
    }

    public int EndReceive(IAsyncResult asyncResult)
    {
        if (m_socket == null)
            return 0;
        return m_socket.EndReceive(asyncResult);
    }

    public IAsyncResult BeginSend(byte[] buffer, int offset, int size, SocketFlags socketFlags, AsyncCallback callback)
    {
        if (m_socket == null)
            return null;
        return m_socket.BeginSend(buffer, offset, size, socketFlags, callback, m_socket);
    }

    public int EndSend(IAsyncResult asyncResult)
    {
        if (m_socket == null)
            return 0;
        return m_socket.EndSend(asyncResult);
    }

    public Cipher Cipher { get; private set; }

    public void Send(IPacket packet, bool showLog = true)
    {
        // Only queues the packet; nothing goes out until FlushSend.
        m_packetsToSend.Add(packet);
    }

    public IReserveHandle SendAndReserveReceive<TReceive>(IPacket packet)
    {
        // The reply is reserved before the request goes out, so a quick reply cannot reach the plain queue first.
        ReserveHandle handle = new ReserveHandle(typeof(TReceive), OnAbortReserveHandle);
        lock (m_lock)
            m_reserveHandles.Add(handle);

        Send(packet);
        FlushSend();
        return handle;
    }

    /// <summary>
    /// Reached through ReserveHandle.Abort. It removes the handle by reference and does nothing if
    /// the handle is already gone.
    /// </summary>
    void OnAbortReserveHandle(ReserveHandle abortHandle)
    {
        for (int i = 0; i < m_reserveHandles.Count; i++)
        {
            if (ReferenceEquals(m_reserveHandles[i], abortHandle))
            {
                m_reserveHandles.RemoveAt(i);
                return;
            }
        }
    }

    public void FlushSend()
    {
        // if not valid, can't flush send; before the server's cipher table arrives a packet would go out in clear and
        // not be understood, so it waits for a later flush
        if (Alive == false || Cipher.IsReady() == false)
            return;

        m_packetSender.Send(m_packetsToSend);

        // Cleared only after a flush passes the check, so held packets survive earlier attempts.
        m_packetsToSend.Clear();
    }

    public bool IsGenuine { get { return true; } }

    public IPacket PopSinglePacket()
    {
        // While the locker is locked, ordinary packets stay queued, but PopSystemPacket still
        // returns system packets.
        if (m_packetPopLocker.Locked)
            return null;

        lock (m_lock)
        {
            if (m_receivedPackets.Count == 0)
                return null;

            IPacket packet = m_receivedPackets.Dequeue();
            return packet;
        }
    }

    public IPacket PopSystemPacket()
    {
        lock (m_lock)
        {
            if (m_receivedSystemPackets.Count == 0)
                return null;

            IPacket packet = m_receivedSystemPackets.Dequeue();
            return packet;
        }
    }

    /// <summary>
    /// False after Close, because the socket is then null.
    /// </summary>
    public bool Alive { get { return m_socket != null && m_socket.Connected; } }

    /// <summary>
    /// Lets a caller wait for the next received packet of one type. It ends exactly once: through
    /// SetPacket storing the packet, through Dispose, or through Abort, which also removes it from
    /// the network's list. After it ends, later calls do nothing, so a reply that arrives after
    /// Abort is not stored.
    /// </summary>
    class ReserveHandle : IReserveHandle
    {
        public readonly Type ReservePacketType;
        private readonly Action<ReserveHandle> m_onAbort;
        private IPacket m_packet;
        private bool m_isTerminate;

        public ReserveHandle(Type reservePacketType, Action<ReserveHandle> onAbort)
        {
            ReservePacketType = reservePacketType;
            m_onAbort = onAbort;
        }

        ~ReserveHandle()
        {
            Abort();
        }

        public IPacket Packet { get { lock (this) { return m_packet; } } }

        public void Abort()
        {
            lock (this)
            {
                if (m_isTerminate)
                    return;
                // The callback runs inside the handle's lock, before the flag is set.
                m_onAbort(this);
                m_isTerminate = true;
            }
            GC.SuppressFinalize(this);
        }

        public void Dispose()
        {
            lock (this)
            {
                if (m_isTerminate)
                    return;
                m_isTerminate = true;
            }
            GC.SuppressFinalize(this);
        }

        public void SetPacket(IPacket packet)
        {
            lock (this)
            {
                if (m_isTerminate)
                    return;
                m_packet = packet;
                // Storing a packet also ends the handle, so Packet changes at most once.
                m_isTerminate = true;
            }
        }
    }
}
