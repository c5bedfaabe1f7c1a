// Stands in for the game's servers: the login, game and village servers on 127.0.0.1, answering the requests from login to the village from an in-memory account.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using ServerLibrary;
using ServerLibrary.Packets;

namespace GameServerStandIn
{
	/// <summary>
	/// Three listeners on 127.0.0.1: the login server, the game server whose address LoginConfirm
	/// hands out, and the village server whose address VillageConfirm hands out. Each reply is
	/// built from the request and the account; a request it does not answer is logged.
	/// </summary>
	public partial class GameServer
	{
		public const string Address = "127.0.0.1";

		// Above every range NetID keeps for level and monster objects.
		private const int FirstPlayerNetID = 31000000;

		// The result enums of most confirms name only their success (0); the client takes any
		// other value as a failure and shows ErrorTable's text of that index. The stand-in
		// refuses with 1.
		private const int Refused = 1;

		private readonly TcpListener m_loginListener;
		private readonly TcpListener m_gameListener;
		private readonly TcpListener m_villageListener;
		private readonly List<Account> m_accounts = new List<Account>();
		private readonly List<ServerConnection> m_connections = new List<ServerConnection>();
		private readonly Random m_random = new Random();
		private long m_lastUserID;
		private int m_lastNetID = FirstPlayerNetID;

		/// <summary>
		/// The game and village servers take the two ports after the login port; login port 0
		/// takes three free ports.
		/// </summary>
		public GameServer(int loginPort)
		{
			IPAddress address = IPAddress.Parse(Address);
			m_loginListener = new TcpListener(address, loginPort);
			m_gameListener = new TcpListener(address, loginPort == 0 ? 0 : loginPort + 1);
			m_villageListener = new TcpListener(address, loginPort == 0 ? 0 : loginPort + 2);
		}

		public event Action<string> OnLog;

		public ushort LoginPort { get { return PortOf(m_loginListener); } }
		public ushort GamePort { get { return PortOf(m_gameListener); } }
		public ushort VillagePort { get { return PortOf(m_villageListener); } }

		private static ushort PortOf(TcpListener listener)
		{
			return (ushort)((IPEndPoint)listener.LocalEndpoint).Port;
		}

		public void Start()
		{
			Listen(m_loginListener, "login");
			Listen(m_gameListener, "game");
			Listen(m_villageListener, "village");
			Log("-", "listening on {0}: login {1}, game {2}, village {3}", Address, LoginPort, GamePort, VillagePort);
		}

		public void Stop()
		{
			m_loginListener.Stop();
			m_gameListener.Stop();
			m_villageListener.Stop();
			foreach (ServerConnection connection in Snapshot())
			{
				connection.Close();
			}
		}

		private void Listen(TcpListener listener, string kind)
		{
			listener.Start();
			Task.Run(async () =>
			{
				while (true)
				{
					Socket socket;
					try
					{
						socket = await listener.AcceptSocketAsync();
					}
					catch (Exception)
					{
						return; // stopped
					}
					ServerConnection connection = new ServerConnection(this, kind, socket);
					lock (m_connections)
					{
						m_connections.Add(connection);
					}
					Log(kind, "connected from {0}", socket.RemoteEndPoint);
					byte[] cipherTable = new byte[64];
					lock (m_random)
					{
						m_random.NextBytes(cipherTable);
					}
					connection.Start(cipherTable);
				}
			});
		}

		private List<ServerConnection> Snapshot()
		{
			lock (m_connections)
			{
				return new List<ServerConnection>(m_connections);
			}
		}

		internal void OnClosed(ServerConnection connection)
		{
			lock (m_connections)
			{
				m_connections.Remove(connection);
			}
			if (connection.Kind == "village" && connection.Account != null)
			{
				lock (m_accounts)
				{
					OnVillageClosed(connection);
				}
			}
			Log(connection.Kind, "closed");
		}

		internal void OnRequest(ServerConnection connection, IPacket request)
		{
			IPacket reply;
			try
			{
				lock (m_accounts)
				{
					reply = Answer(connection, request);
				}
			}
			catch (Exception e)
			{
				Log(connection.Kind, "{0} failed: {1}", request.ID, e);
				return;
			}

			if (reply == null)
			{
				Log(connection.Kind, "{0}", request.ID);
				SendNotices();
				return;
			}
			Log(connection.Kind, "{0} -> {1}", request.ID, reply.ID);
			connection.Send(reply);
			SendNotices();
		}

		private void Log(string kind, string format, params object[] args)
		{
			string line = "[" + kind + "] " + string.Format(format, args);
			if (OnLog != null)
			{
				OnLog(line);
			}
			else
			{
				Console.WriteLine(line);
			}
		}

		/// <summary>
		/// The reply to a request, or null for a notice that has none (IamAlive, a state change)
		/// and for a request this stand-in does not answer. Each part of the game answers its own
		/// requests in a file of its own (GameServer.Part.cs).
		/// </summary>
		private IPacket Answer(ServerConnection connection, IPacket request)
		{
			IPacket reply;
			if (AnswerLogin(connection, request, out reply))
			{
				return reply;
			}

			Account account = connection.Account;
			if (account == null)
			{
				Log(connection.Kind, "{0} before authorize: not answered", request.ID);
				return null;
			}

			NotifyGuildSkills(account, request);
			RollContribution(account);
			account.RechargeTickets();
			if (AnswerCharacters(account, request, out reply)
				|| AnswerVillage(account, request, out reply)
				|| RelayVillage(connection, request, out reply)
				|| AnswerGrowth(account, request, out reply)
				|| AnswerShop(account, request, out reply)
				|| AnswerTogether(account, request, out reply)
				|| AnswerGuildRewards(account, request, out reply)
				|| AnswerChallenge(account, request, out reply)
				|| AnswerStages(account, request, out reply)
				|| AnswerItemsMagic(account, request, out reply)
				|| AnswerItems(account, request, out reply)
				|| AnswerKingdomStoneElementalPet(account, request, out reply)
				|| AnswerGuildSkill(account, request, out reply)
				|| AnswerGuildContribution(account, request, out reply)
				|| AnswerItemsCompose(account, request, out reply)
				|| AnswerSealedBook(account, request, out reply)
				|| AnswerAgit(account, request, out reply)
				|| AnswerGuildWeek(account, request, out reply)
				|| AnswerGuildBattle(account, request, out reply))
			{
				return reply;
			}

			Log(connection.Kind, "{0}: not answered by the stand-in", request.ID);
			return null;
		}
	}
}
