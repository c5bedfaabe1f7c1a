/*
 * Reads packets from a socket in a loop of two steps. A HeaderReceiver fetches a fixed six-byte
 * header, decrypts it and reads the size from it. A BodyReceiver then fetches the rest, decrypts
 * it, builds a packet and starts the header step again. PacketReceiver is the shared hub: it owns
 * both receivers and passes socket reads, closing, the cipher and finished packets through to the
 * ISocketController. Cipher packets are used here to change the cipher table, and
 * DividedPacketCombiner holds divided packets until all their fragments arrive, then rebuilds them
 * as one packet.
 */
using ServerLibrary.Packets;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;

namespace ServerLibrary.Packets
{
	public class PacketReceiver
	{
		/// <summary>
		/// Every member of PacketReceiver below hands its work to this controller, including reads,
		/// closing, cipher access and delivery of finished packets.
		/// </summary>
		readonly ISocketController m_socketController;

		readonly HeaderReceiver m_headerReceiver;
		readonly BodyReceiver m_bodyReceiver;

		public PacketReceiver(ISocketController socketController)
		{
			this.m_socketController = socketController;

			this.m_headerReceiver = new HeaderReceiver(this);
			this.m_bodyReceiver = new BodyReceiver(this);
		}

		/// <summary>
		/// One call is enough, because BodyReceiver starts the next header step after each packet.
		/// </summary>
		public void Start()
		{
			this.StartReceiveHeader();
		}

		internal void StartReceiveHeader()
		{
			// Six bytes, which HeaderReceiver parses as a two-byte size followed by a four-byte
			// value.
			this.m_headerReceiver.StartReceive(6);
		}

		internal void StartReceiveBody(int packetSize)
		{
			this.m_bodyReceiver.StartReceive(packetSize);
		}

		internal IAsyncResult BeginReceive(byte[] buffer, int offset, int size, AsyncCallback callback)
		{
			return this.m_socketController.BeginReceive(buffer, offset, size, SocketFlags.None, callback);
		}

		internal int EndReceive(IAsyncResult asyncResult)
		{
			return this.m_socketController.EndReceive(asyncResult);
		}

		internal void Close()
		{
			this.m_socketController.Close();
		}

		internal void OnReceived(IPacket packet)
		{
			this.m_socketController.OnPacketReceived(packet);
		}

		/// <summary>
		/// This is read through from the controller on every use, so a table set by a cipher packet
		/// applies to the very next header that is decrypted.
		/// </summary>
		internal Cipher Cipher
		{
			get { return this.m_socketController.Cipher; }
		}
	}


	class HeaderReceiver : AbstractReceiver
	{
		public HeaderReceiver(PacketReceiver packetReceiver)
			: base(packetReceiver)
		{

		}

		protected override void OnReceiveCompleted()
		{
			// Decrypts the header bytes in place before the size is read from them; the body gets
			// its own separate Decrypt call later.
			this.m_packetReceiver.Cipher.Decrypt(this.m_buffer);

			// The size counts the header itself, so a header saying 20 leads to a body receive of
			// 20 - 6 = 14 bytes. As a UInt16 it can be at most 65535.
			int packetSize = BitConverter.ToUInt16(this.m_buffer, 0);
			uint hashCode = BitConverter.ToUInt32(this.m_buffer, 2);

			// A size under six would give a negative body length, so the connection is closed and
			// no further receive is started.
			if (packetSize < 6)
			{
				Debug.LogErrorFormat("Packet size {0} is smaller than header", packetSize);
				this.m_packetReceiver.Close();
				return;
			}

			this.m_packetReceiver.StartReceiveBody(packetSize - 6);
		}
	}

	class BodyReceiver : AbstractReceiver
	{
		readonly DividedPacketCombiner m_dividedPacketCombiner;

		public BodyReceiver(PacketReceiver packetReceiver)
			: base(packetReceiver)
		{
			m_dividedPacketCombiner = new DividedPacketCombiner(packetReceiver);
		}

		protected override void OnReceiveCompleted()
		{
			// The body is decrypted with the cipher as it stands, before any cipher packet inside
			// it changes the table.
			this.m_packetReceiver.Cipher.Decrypt(this.m_buffer);

			IPacket packet = Create(this.m_buffer);
			// Cipher and divided packets are handled here and never reach OnReceived; every other
			// packet goes on to the controller.
			switch (packet.ID)
			{
				case PacketID.CipherPacketID:
					CipherPacket cipherPacket = (CipherPacket)packet;
					this.m_packetReceiver.Cipher.SetTable(cipherPacket.Table);
					break;

				case PacketID.DividedPacketID:
					DividedPacket dividedPacket = (DividedPacket)packet;
					this.m_dividedPacketCombiner.Insert(dividedPacket);
					break;
				default:
					this.m_packetReceiver.OnReceived(packet);
					break;
			}

			// This runs only after the packet is handled, so a table from a cipher packet is
			// already set when the next header is decrypted.
			this.m_packetReceiver.StartReceiveHeader();
		}

		public static IPacket Create(byte[] buffer)
		{
			return Create(new Reader(buffer));
		}

		/// <summary>
		/// The body starts with a 16-bit PacketID, which decides how PacketReader reads the
		/// remaining fields.
		/// </summary>
		public static IPacket Create(Reader reader)
		{
			PacketID packetID = (PacketID)reader.ReadInt16();
			return PacketReader.ReadPacket(packetID, reader);
		}
	}

	/// <summary>
	/// Groups divided packets by DivideID, with one array slot per fragment index, and rebuilds and
	/// delivers the whole packet once every slot is filled.
	/// </summary>
	class DividedPacketCombiner
	{
		readonly PacketReceiver m_packetReceiver;
		readonly Dictionary<int, DividedPacket[]> m_dividedPacketGroups = new Dictionary<int, DividedPacket[]>();

		public DividedPacketCombiner(PacketReceiver packetReceiver)
		{
			this.m_packetReceiver = packetReceiver;
		}

		internal void Insert(DividedPacket dividedPacket)
		{
			DividedPacket[] dividedPacketGroup;
			// The first fragment seen for an ID, whatever its index, fixes the group size from its
			// TotalCount; the TotalCount of later fragments is not compared.
			if (this.m_dividedPacketGroups.TryGetValue(dividedPacket.DivideID, out dividedPacketGroup) == false)
			{
				if (dividedPacket.TotalCount <= 0)
				{
					Debug.LogErrorFormat("Divided Packet ID {0} invalid total count {1}", dividedPacket.DivideID, dividedPacket.TotalCount);
					return;
				}

				dividedPacketGroup = new DividedPacket[dividedPacket.TotalCount];
				this.m_dividedPacketGroups.Add(dividedPacket.DivideID, dividedPacketGroup);
			}

			// This also guards against an index that is valid for a fragment's own TotalCount but
			// too large for a group sized by an earlier fragment.
			if (dividedPacket.CurrentIndex < 0 || dividedPacket.CurrentIndex >= dividedPacketGroup.Length)
			{
				Debug.LogErrorFormat("Divided Packet ID {0} Index {1} out of range", dividedPacket.DivideID, dividedPacket.CurrentIndex);
				return;
			}

			// A repeated index keeps the fragment already stored and drops the new one, but the
			// full-group check below still runs.
			if (dividedPacketGroup[dividedPacket.CurrentIndex] == null)
			{
				dividedPacketGroup[dividedPacket.CurrentIndex] = dividedPacket;
			}
			else
			{
				Debug.LogErrorFormat("Divided Packet ID {0} Index {1} already inserted", dividedPacket.DivideID, dividedPacket.CurrentIndex);
			}

			if (GroupIsFull(dividedPacketGroup))
			{
				CreatePacketFromGroup(dividedPacketGroup);
			}
		}

		private bool GroupIsFull(DividedPacket[] dividedPacketGroup)
		{
			for (int i = 0; i < dividedPacketGroup.Length; ++i)
			{
				if (dividedPacketGroup[i] == null)
				{
					return false;
				}
			}

			return true;
		}

		private void CreatePacketFromGroup(DividedPacket[] dividedPacketGroup)
		{
			// Only fragment 0's TotalSize is used. Fragment 0 loses its first six bytes, the same
			// count as the header, and the remaining bytes of all fragments must add up to
			// TotalSize - 6. Example: TotalSize 106 with fragments of 46, 30 and 30 bytes gives 40
			// + 30 + 30 = 100, which matches.
			DividedPacket baseDividedPacket = dividedPacketGroup[0];
			long expectedLength = (long)baseDividedPacket.TotalSize - 6;
			long contentsLength = 0;

			for (int i = 0; i < dividedPacketGroup.Length; ++i)
			{
				int offset = (i == 0) ? 6 : 0;
				int bufferLength = dividedPacketGroup[i].Contents.Length - offset;
				// Only fragment 0 can go negative here, when it holds fewer than six bytes.
				if (bufferLength < 0)
				{
					Debug.LogErrorFormat("Divided Packet ID {0} Index {1} too short", baseDividedPacket.DivideID, i);
					return;
				}

				contentsLength += bufferLength;
			}

			if (contentsLength != expectedLength)
			{
				Debug.LogErrorFormat("Divided Packet ID {0} size mismatch, expected {1} but {2}", baseDividedPacket.DivideID, expectedLength, contentsLength);
				return;
			}

			// The second pass copies each fragment's payload back to back, in index order, into a
			// buffer of exactly the checked length.
			byte[] totalBuffer = new byte[(int)contentsLength];
			int position = 0;

			for (int i = 0; i < dividedPacketGroup.Length; ++i)
			{
				DividedPacket dividedPacket = dividedPacketGroup[i];
				int offset = (i == 0) ? 6 : 0;
				int bufferLength = dividedPacket.Contents.Length - offset;

				Buffer.BlockCopy(dividedPacket.Contents, offset, totalBuffer, position, bufferLength);
				position += bufferLength;
			}

			// The joined bytes start with a PacketID just like a normal body, so the same factory
			// rebuilds the packet.
			IPacket packet = BodyReceiver.Create(totalBuffer);
			this.m_packetReceiver.OnReceived(packet);

			// Removing the group after delivery lets the same DivideID start a new group later.
			this.m_dividedPacketGroups.Remove(baseDividedPacket.DivideID);
		}
	}
}
