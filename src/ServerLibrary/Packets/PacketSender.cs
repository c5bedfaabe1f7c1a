/*
 * Sends packets one at a time through the socket controller. Send queues packets under a lock and
 * starts a send chain if none is running. Each step of the chain serializes one packet, encrypts
 * it in place and calls BeginSend until every byte is out, then moves on to the next packet until
 * the queue is empty. PacketStreamer<T> converts one packet type to and from bytes.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using ServerLibrary.Packets;
using UnityEngine;

namespace ServerLibrary.Packets
{
	public class PacketSender
	{
		/// <summary>
		/// True while a send chain is running. It is set and cleared under the queue lock, so at
		/// most one chain runs at a time.
		/// </summary>
		bool isSending;

		readonly ISocketController m_socketController;
		readonly Queue<IPacket> packets = new Queue<IPacket>();

		byte[] buffer;
		/// <summary>
		/// Counts the bytes of the current buffer still unsent, and so also gives the offset where
		/// sending resumes.
		/// </summary>
		int sentBufferLength;

		public PacketSender(ISocketController socketController)
		{
			this.m_socketController = socketController;
		}

		public void Send(IList<IPacket> packets)
		{
			lock (this.packets)
			{
				foreach (IPacket packet in packets)
				{
					this.packets.Enqueue(packet);
				}

				if (isSending == false)
				{
					this.isSending = true;
					this.StartSend();
				}
			}
		}

		public void Send(IPacket packet)
		{
			lock (this.packets)
			{
				this.packets.Enqueue(packet);

				if (isSending == false)
				{
					this.isSending = true;
					this.StartSend();
				}
			}
		}

		private void StartSend()
		{
			lock (this.packets)
			{
				// didn't remain packets
				if (this.packets.Count == 0)
				{
					this.isSending = false;
					return;
				}

				IPacket packet = this.packets.Dequeue();
				this.buffer = PacketWriter.GetBytes(packet);
				this.m_socketController.Cipher.Encrypt(this.buffer);
				this.sentBufferLength = this.buffer.Length;

				try
				{
					this.m_socketController.BeginSend(this.buffer, 0, this.buffer.Length, SocketFlags.None, SendCallback);
				}
				catch
				{
					this.m_socketController.Close();
				}
			}
		}

		private void SendCallback(IAsyncResult asyncResult)
		{
			try
			{
				int lengthSended = this.m_socketController.EndSend(asyncResult);
				// A send that reports zero bytes is treated as a dead connection.
				if (lengthSended == 0)
				{
					this.m_socketController.Close();
					return;
				}

				this.sentBufferLength -= lengthSended;

				if (this.sentBufferLength == 0)
				{
					OnStartSendComplete();
				}
				else
				{
					// Resumes after a partial send. For a 100-byte buffer where 60 bytes went out,
					// 40 remain, so the next send starts at offset 60 with length 40.
					this.m_socketController.BeginSend(this.buffer, this.buffer.Length - this.sentBufferLength, this.sentBufferLength, SocketFlags.None, SendCallback);
				}
			}
			catch
			{
				this.m_socketController.Close();
			}
		}

		private void OnStartSendComplete()
		{
			this.StartSend();
		}
	}

	public class PacketStreamer<T> : IPacketStreamer where T : IPacket , new()
	{
		readonly CustomSerializer serializer;

		public PacketStreamer()
		{
			this.serializer = new CustomSerializer(typeof(T));
		}

		public IPacket Create(PacketID packetID, Reader reader)
		{
			IPacket packet = (IPacket)this.serializer.Read(reader);
			// Returns null when the decoded packet reports an ID other than the one asked for.
			if (packet.ID != packetID)
			{
				return null;
			}

			return packet;
		}

		public byte[] GetBytes(IPacket packet)
		{
			Writer writer = new Writer();
			// Header space is reserved first, and WriteHeader runs only after the ID and every
			// field have been written.
			writer.ReserveHeaderSpace();
			writer.Write((Int16)packet.ID);

			this.serializer.Write(packet, writer);

			writer.WriteHeader();

			return writer.GetBuffer();
		}
	}
}
