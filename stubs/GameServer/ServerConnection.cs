// Stands in for the game's servers: one client socket of the game-server stand-in, framed and enciphered by the project's own PacketSender, PacketReceiver and Cipher.
using System;
using System.Net.Sockets;
using ServerLibrary;
using ServerLibrary.Packets;

namespace GameServerStandIn
{
	/// <summary>
	/// Sends the cipher table first, in clear, then reads the client's requests and hands each
	/// to the server; replies go out through the same PacketSender the client uses.
	/// </summary>
	public class ServerConnection : ISocketController
	{
		private readonly GameServer m_server;
		private readonly Socket m_socket;
		private readonly PacketSender m_packetSender;
		private readonly PacketReceiver m_packetReceiver;
		private bool m_closed;

		public ServerConnection(GameServer server, string kind, Socket socket)
		{
			m_server = server;
			Kind = kind;
			m_socket = socket;
			Cipher = new Cipher();
			m_packetSender = new PacketSender(this);
			m_packetReceiver = new PacketReceiver(this);
		}

		/// <summary>
		/// "login", "game" or "village": which of the servers the client reached.
		/// </summary>
		public string Kind { get; private set; }

		/// <summary>
		/// The account this socket was authorized for; null on the login server.
		/// </summary>
		public Account Account { get; set; }

		public Cipher Cipher { get; private set; }

		public void Start(byte[] cipherTable)
		{
			// The sender enciphers a packet as it queues it, so the table packet goes in clear
			// and everything after it is enciphered, as the client's receiver expects.
			m_packetSender.Send(new CipherPacket { Table = cipherTable });
			Cipher.SetTable(cipherTable);
			m_packetReceiver.Start();
		}

		public void Send(IPacket packet)
		{
			m_packetSender.Send(packet);
		}

		public void Close()
		{
			lock (this)
			{
				if (m_closed)
				{
					return;
				}
				m_closed = true;
			}
			m_socket.Close();
			m_server.OnClosed(this);
		}

		public void OnPacketReceived(IPacket packet)
		{
			m_server.OnRequest(this, packet);
		}

		public IAsyncResult BeginReceive(byte[] buffer, int offset, int size, SocketFlags socketFlags, AsyncCallback callback)
		{
			return m_socket.BeginReceive(buffer, offset, size, socketFlags, callback, null);
		}

		public int EndReceive(IAsyncResult asyncResult)
		{
			return m_socket.EndReceive(asyncResult);
		}

		public IAsyncResult BeginSend(byte[] buffer, int offset, int size, SocketFlags socketFlags, AsyncCallback callback)
		{
			return m_socket.BeginSend(buffer, offset, size, socketFlags, callback, null);
		}

		public int EndSend(IAsyncResult asyncResult)
		{
			return m_socket.EndSend(asyncResult);
		}
	}
}
