/*
 * Sends packets through PacketSender and reads them back through PacketReceiver over MemorySocket.
 * MemorySocket records what is sent and hands fed bytes back a few at a time, so every frame is
 * read across several partial receives. SendAndReceive sends the cipher table in clear, sets it on
 * the sending cipher and sends the rest enciphered, while PacketBytes makes a single clear frame.
 * The tests cover the frame layout, strings, nested structs and arrays, a packet inside another,
 * and joining a packet split into parts. A reflective test fills every concrete packet type
 * through Fill and checks that reading and writing again gives the same bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.LoginServer;
using Xunit;

/// <summary>
/// Packets written by PacketSender (PacketWriter, header, Cipher) and read back by PacketReceiver
/// (Cipher, header, PacketReader.ReadPacket, DividedPacketCombiner) over an in-memory socket.
/// </summary>
public class PacketTests
{
	/// <summary>
	/// Seven bytes sent in clear by SendAndReceive, then set on the sending cipher; their count
	/// also fixes the cipher frame's size below.
	/// </summary>
	static readonly byte[] CipherTable = { 0x5A, 0x13, 0xC7, 0x01, 0xFE, 0x80, 0x2B };

	/// <summary>
	/// One end of a connection: keeps the bytes PacketSender sends, and gives PacketReceiver the
	/// bytes of the other end in reads of at most ChunkSize bytes, so that frames arrive split.
	/// </summary>
	class MemorySocket : ISocketController
	{
		/// <summary>
		/// A send or receive already finished: the callback runs before Begin returns, and End
		/// hands back the byte count stored here.
		/// </summary>
		class Done : IAsyncResult
		{
			public int Length;
			public object AsyncState { get { return null; } }
			public System.Threading.WaitHandle AsyncWaitHandle { get { return null; } }
			public bool CompletedSynchronously { get { return true; } }
			public bool IsCompleted { get { return true; } }
		}

		/// <summary>
		/// Smaller than the 6-byte header, so even a frame's header arrives across two reads.
		/// </summary>
		const int ChunkSize = 5;

		readonly Cipher m_cipher = new Cipher();
		public readonly List<byte> Sent = new List<byte>();
		public readonly List<IPacket> Received = new List<IPacket>();
		/// <summary>
		/// Set through Close, which the receiver calls once a read returns no bytes.
		/// </summary>
		public bool Closed;
		byte[] m_incoming = new byte[0];
		int m_readPosition;

		public void Feed(byte[] bytes)
		{
			// Feed replaces the bytes rather than adding to them, and reading starts over from the
			// first.
			m_incoming = bytes;
			m_readPosition = 0;
		}

		public Cipher Cipher { get { return m_cipher; } }
		public void Close() { Closed = true; }
		public void OnPacketReceived(IPacket packet) { Received.Add(packet); }

		public IAsyncResult BeginReceive(byte[] buffer, int offset, int size, SocketFlags socketFlags, AsyncCallback callback)
		{
			// The smallest of the space asked for, ChunkSize and what is left: a 17-byte frame is
			// read as 5, 5, 5 and 2 bytes, then 0 once nothing remains.
			int length = Math.Min(Math.Min(size, ChunkSize), m_incoming.Length - m_readPosition);
			Buffer.BlockCopy(m_incoming, m_readPosition, buffer, offset, length);
			m_readPosition += length;
			Done done = new Done { Length = length };
			// Calling back before returning makes every receive run inside Start, so results can
			// be checked right after it.
			callback(done);
			return done;
		}

		public int EndReceive(IAsyncResult asyncResult) { return ((Done)asyncResult).Length; }

		public IAsyncResult BeginSend(byte[] buffer, int offset, int size, SocketFlags socketFlags, AsyncCallback callback)
		{
			// Each send takes every byte at once and reports the full size, so the sender never
			// sees a partial send.
			for (int i = 0; i < size; i++)
				Sent.Add(buffer[offset + i]);
			Done done = new Done { Length = size };
			callback(done);
			return done;
		}

		public int EndSend(IAsyncResult asyncResult) { return ((Done)asyncResult).Length; }
	}

	/// <summary>
	/// Sends the cipher table in clear, as the server does first, then the packets enciphered, and
	/// gives every byte to a fresh receiver; returns what the receiver dispatched.
	/// </summary>
	static List<IPacket> SendAndReceive(params IPacket[] packets)
	{
		MemorySocket serverSide = new MemorySocket();
		PacketSender sender = new PacketSender(serverSide);
		// Sent before any table is set, so this packet goes in clear and the table can be read
		// from it.
		sender.Send(new CipherPacket { Table = CipherTable });
		// From here on the server side enciphers with the table.
		serverSide.Cipher.SetTable(CipherTable);
		sender.Send(packets);

		MemorySocket clientSide = new MemorySocket();
		// All frames reach the receiving side as one buffer, which its reads take apart in chunks.
		clientSide.Feed(serverSide.Sent.ToArray());
		new PacketReceiver(clientSide).Start();

		Assert.True(clientSide.Closed); // the reads ran to the end of the bytes, then found none
		return clientSide.Received;
	}

	[Fact]
	public void FrameHoldsLengthThenBodyStartingWithTheID()
	{
		MemorySocket socket = new MemorySocket();
		new PacketSender(socket).Send(new CipherPacket { Table = CipherTable });
		byte[] frame = socket.Sent.ToArray();

		// No table is set yet, so the cipher packet goes in clear: 6-byte header, ID, the table.
		Assert.Equal(6 + 2 + 2 + CipherTable.Length, frame.Length);
		// The first two header bytes give the frame's whole length, header included.
		Assert.Equal(frame.Length, BitConverter.ToUInt16(frame, 0));
		Assert.Equal((short)PacketID.CipherPacketID, BitConverter.ToInt16(frame, 6));
		// The table is prefixed by its length as two bytes, 7 here.
		Assert.Equal(CipherTable.Length, BitConverter.ToUInt16(frame, 8));
	}

	[Fact]
	public void RequestsComeBackWithTheirStringsStructsAndArrays()
	{
		AccountInfo account = new AccountInfo();
		account.PlatformID = ServerLibrary.Packets.PlatformID.GOOGLE;
		account.AccountType = AccountType.User_Normal;
		// Non-ASCII text in two fields makes sure strings beyond single-byte characters survive
		// the round trip.
		account.InviteInfo = "친구";
		account.PushToken = "token-1";
		account.PhoneNum = null;
		// Only the data version 42 is given; the execute part comes back as
		// ExecuteVersion.Version.
		LoginRequestPacket login = new LoginRequestPacket("플레이어", "access", account, new ServerLibrary.Packets.Version(42));

		SurveyAnswerRequestPacket survey = new SurveyAnswerRequestPacket();
		survey.SurveyID = 7;
		survey.AnwserCount = 2;
		// The second answer has no selections, so an empty array is read between other fields.
		survey.Answers = new[]
		{
			new SurveyAnswerInfo { SelectCount = 2, Answers = new[] { 3, 1 } },
			new SurveyAnswerInfo { SelectCount = 0, Answers = new int[0] },
		};

		List<IPacket> received = SendAndReceive(login, survey);

		Assert.Equal(2, received.Count);
		LoginRequestPacket loginBack = Assert.IsType<LoginRequestPacket>(received[0]);
		Assert.Equal("플레이어", loginBack.Name);
		Assert.Equal("access", loginBack.AccessToken);
		Assert.Equal(ServerLibrary.Packets.PlatformID.GOOGLE, loginBack.AccountInfo.PlatformID);
		Assert.Equal(AccountType.User_Normal, loginBack.AccountInfo.AccountType);
		Assert.Equal("친구", loginBack.AccountInfo.InviteInfo);
		Assert.Equal("token-1", loginBack.AccountInfo.PushToken);
		Assert.Equal("", loginBack.AccountInfo.PhoneNum); // null goes as an empty string
		Assert.Equal(ExecuteVersion.Version, loginBack.Version.Execute);
		Assert.Equal(42, loginBack.Version.Data);

		SurveyAnswerRequestPacket surveyBack = Assert.IsType<SurveyAnswerRequestPacket>(received[1]);
		Assert.Equal(7, surveyBack.SurveyID);
		Assert.Equal(2, surveyBack.AnwserCount);
		// The request key is not set here, yet it must come back as it was.
		Assert.Equal(survey.RequestKey, surveyBack.RequestKey);
		Assert.Equal(2, surveyBack.Answers.Length);
		Assert.Equal(new[] { 3, 1 }, surveyBack.Answers[0].Answers);
		Assert.Empty(surveyBack.Answers[1].Answers);
	}

	static AgitMoveConfirmPacket MakeAgitMoveConfirm(int roomCount)
	{
		AgitMoveConfirmPacket confirm = new AgitMoveConfirmPacket();
		confirm.Result = AgitMoveConfirmPacket.ResultType.Success;
		confirm.VillageIP = "127.0.0.1";
		confirm.VillagePort = 9100;
		confirm.VillageID = 3;
		// Each byte of this key differs, so a byte-order mistake would not compare equal.
		confirm.InstantKey = 0x1122334455667788L;
		confirm.RoomInfos = new AgitRoomInfo[roomCount];
		for (int i = 0; i < roomCount; i++)
			confirm.RoomInfos[i] = new AgitRoomInfo { Index = i, UserCount = i % 7, MaxCount = 20 };
		return confirm;
	}

	static void AssertSameAgitMoveConfirm(AgitMoveConfirmPacket expected, IPacket packet)
	{
		AgitMoveConfirmPacket actual = Assert.IsType<AgitMoveConfirmPacket>(packet);
		Assert.True(actual.IsSuccess);
		Assert.Equal(expected.VillageIP, actual.VillageIP);
		Assert.Equal(expected.VillagePort, actual.VillagePort);
		Assert.Equal(expected.VillageID, actual.VillageID);
		Assert.Equal(expected.InstantKey, actual.InstantKey);
		Assert.Equal(expected.RoomInfos, actual.RoomInfos);
	}

	[Fact]
	public void ConfirmComesBackWithItsArrayOfStructs()
	{
		AgitMoveConfirmPacket confirm = MakeAgitMoveConfirm(3);

		List<IPacket> received = SendAndReceive(confirm);

		Assert.Single(received);
		AssertSameAgitMoveConfirm(confirm, received[0]);
	}

	[Fact]
	public void PacketInsideAConfirmGoesWithoutItsOwnHeader()
	{
		StackItemSellConfirmPacket confirm = new StackItemSellConfirmPacket();
		confirm.Result = StackItemSellConfirmPacket.ResultType.SUCCESS;
		confirm.StackCount = 4;
		confirm._ClientUpdater = new ClientUpdaterNotifyPacket();
		ClientUpdaterGold gold = new ClientUpdaterGold();
		// A negative amount checks that signed gold survives the round trip.
		gold._UpdateGold = new Gold(-300);
		gold._TotalGold = new Gold(1200);
		confirm._ClientUpdater._Golds = new[] { gold };

		// The second packet is only read as its own packet if the nested one took no header of its
		// own; a stray header would shift every later frame.
		List<IPacket> received = SendAndReceive(confirm, new ClientUpdaterNotifyPacket());

		Assert.Equal(2, received.Count);
		StackItemSellConfirmPacket back = Assert.IsType<StackItemSellConfirmPacket>(received[0]);
		Assert.Equal(4, back.StackCount);
		Assert.Single(back._ClientUpdater._Golds);
		Assert.Equal(-300, back._ClientUpdater._Golds[0]._UpdateGold.RawValue);
		Assert.Equal(1200, back._ClientUpdater._Golds[0]._TotalGold.RawValue);
		Assert.Empty(back._ClientUpdater._Gems); // null arrays go as empty ones
		Assert.IsType<ClientUpdaterNotifyPacket>(received[1]);
	}

	[Fact]
	public void DividedPacketsAreJoinedIntoTheWholePacket()
	{
		AgitMoveConfirmPacket confirm = MakeAgitMoveConfirm(100);
		// The split below needs a frame longer than 900 bytes.
		byte[] whole = PacketBytes(confirm);

		// Three parts, sent out of order; the first keeps the 6-byte header of the whole packet.
		int[] starts = { 0, 400, 900 };
		DividedPacket[] parts = new DividedPacket[starts.Length];
		for (int i = 0; i < starts.Length; i++)
		{
			// Each part runs up to the next start, the last to the end: bytes 0-399, 400-899 and
			// 900 to the end.
			int end = i + 1 < starts.Length ? starts[i + 1] : whole.Length;
			byte[] contents = new byte[end - starts[i]];
			Buffer.BlockCopy(whole, starts[i], contents, 0, contents.Length);
			// All parts share DivideID 77 and the whole size; CurrentIndex gives each part's
			// place.
			parts[i] = new DividedPacket { DivideID = 77, TotalSize = whole.Length, TotalCount = (ushort)starts.Length, CurrentIndex = (ushort)i, Contents = contents };
		}

		// Sent in the order 2, 0, 1, so the parts must be put back in index order before the
		// joined frame is read.
		List<IPacket> received = SendAndReceive(parts[2], parts[0], parts[1]);

		Assert.Single(received);
		AssertSameAgitMoveConfirm(confirm, received[0]);
	}

	/// <summary>
	/// A value for every public field, arrays of two, nested values filled in turn; each number
	/// differs from the last, so a field read into the wrong place shows.
	/// </summary>
	static object Fill(Type type, int depth, ref int counter)
	{
		// The counter rises before each value, nested ones included, so the first string is s1 and
		// no two neighbouring fields match.
		counter++;
		if (type == typeof(string)) return "s" + counter;
		if (type == typeof(bool)) return true;
		// Kept from 1 to 200, never 0, so a byte left at its default would show; sbytes likewise
		// run from 1 to 100.
		if (type == typeof(byte)) return (byte)(counter % 200 + 1);
		if (type == typeof(sbyte)) return (sbyte)(counter % 100 + 1);
		if (type == typeof(short)) return (short)counter;
		if (type == typeof(ushort)) return (ushort)counter;
		if (type == typeof(int)) return counter;
		// Scaled so longs go past int range: counter 21475 gives 2147500000.
		if (type == typeof(long)) return counter * 100000L;
		if (type == typeof(float)) return counter + 0.5f;
		if (type.IsEnum)
		{
			Array values = Enum.GetValues(type);
			// The second declared value where there is one, so it differs from the first; an enum
			// with one value gets its zero value.
			return values.Length > 1 ? values.GetValue(1) : Activator.CreateInstance(type);
		}
		if (type.IsArray)
		{
			// Two elements each, but none below depth 4, which ends recursion through nested
			// arrays.
			Array array = Array.CreateInstance(type.GetElementType(), depth > 4 ? 0 : 2);
			for (int i = 0; i < array.Length; i++)
				array.SetValue(Fill(type.GetElementType(), depth + 1, ref counter), i);
			return array;
		}
		// Made without running any constructor; readonly fields are skipped, and fields at depth 6
		// or deeper keep their defaults.
		object value = RuntimeHelpers.GetUninitializedObject(type);
		foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
			if (!field.IsInitOnly && depth < 6)
				field.SetValue(value, Fill(field.FieldType, depth + 1, ref counter));
		return value;
	}

	[Fact]
	public void EveryPacketIsWrittenAsItIsRead()
	{
		int checkedCount = 0;
		int counter = 0;
		// Every concrete class in the assembly that declares IPacket.
		foreach (Type type in typeof(IPacket).Assembly.GetTypes().Where(t => typeof(IPacket).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface))
		{
			// These two are taken by the receiver itself and never handed on.
			if (type == typeof(CipherPacket) || type == typeof(DividedPacket))
				continue;

			// The counter carries on from packet to packet, so values keep rising.
			IPacket packet = (IPacket)Fill(type, 0, ref counter);
			byte[] written;
			try
			{
				written = PacketBytes(packet);
			}
			catch (NotImplementedException)
			{
				continue; // a packet class that no PacketID case writes
			}

			MemorySocket socket = new MemorySocket();
			socket.Feed(written);
			// Fed in clear: no cipher packet comes first, so neither side has a table.
			new PacketReceiver(socket).Start();

			IPacket read = Assert.Single(socket.Received);
			Assert.IsType(type, read);
			// Comparing bytes, not fields, catches any field the reader skips or reads into the
			// wrong place, since the rewrite would then differ.
			Assert.True(written.SequenceEqual(PacketBytes(read)), type.Name + " is not written back as it was read");
			checkedCount++;
		}

		// A floor on the count, so types skipped in bulk would not go unnoticed.
		Assert.True(checkedCount > 600, checkedCount + " packets checked");
	}

	/// <summary>
	/// The frame PacketWriter makes for one packet, as it would go out with no cipher table.
	/// </summary>
	static byte[] PacketBytes(IPacket packet)
	{
		MemorySocket socket = new MemorySocket();
		new PacketSender(socket).Send(packet);
		return socket.Sent.ToArray();
	}
}
