// Stands in for the game's servers: the login, game and village servers on 127.0.0.1, answering the requests from login to the village from an in-memory account.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using ServerLibrary.Packets.LoginServer;
using PlatformID = ServerLibrary.Packets.PlatformID;

namespace GameServerStandIn
{
	/// <summary>
	/// Three listeners on 127.0.0.1: the login server, the game server whose address LoginConfirm
	/// hands out, and the village server whose address VillageConfirm hands out. Each reply is
	/// built from the request and the account; a request it does not answer is logged.
	/// </summary>
	public class GameServer
	{
		public const string Address = "127.0.0.1";

		// Above every range NetID keeps for level and monster objects.
		private const int FirstPlayerNetID = 31000000;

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
					connection.Account.VillageNetID = NetID.Invalid;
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
				return;
			}
			Log(connection.Kind, "{0} -> {1}", request.ID, reply.ID);
			connection.Send(reply);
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
		/// and for a request this stand-in does not answer.
		/// </summary>
		private IPacket Answer(ServerConnection connection, IPacket request)
		{
			switch (request.ID)
			{
				case PacketID.NewUserNameCheckRequest:
					return new NewUserNameCheckConfirmPacket
					{
						Result = (NewUserNameCheckConfirmPacket.ResultType)CheckUserName(((NewUserNameCheckRequestPacket)request).Name, null)
					};
				case PacketID.LoginRequest:
					return Login((LoginRequestPacket)request);
				case PacketID.AuthorizeRequest:
					return Authorize(connection, (AuthorizeRequestPacket)request);
				case PacketID.ReconnectAuthorizeRequest:
					return ReconnectAuthorize(connection, (ReconnectAuthorizeRequestPacket)request);
				case PacketID.AuthorizeVillageRequest:
					return AuthorizeVillage(connection, (AuthorizeVillageRequestPacket)request);
				case PacketID.IamAlive:
					return null;
			}

			Account account = connection.Account;
			if (account == null)
			{
				Log(connection.Kind, "{0} before authorize: not answered", request.ID);
				return null;
			}

			switch (request.ID)
			{
				case PacketID.CreateCreatureRequest:
					return CreateCreature(account, (CreateCreatureRequestPacket)request);
				case PacketID.SelectCreatureRequest:
					return SelectCreature(account, ((SelectCreatureRequestPacket)request).ClassID.RawValue);
				case PacketID.ReturnToCreatureSelectRequest:
					return new ReturnToCreatreSelectConfirmPacket { Success = account.SelectedClassID != -1 };
				case PacketID.TutorialSequenceNotify:
					if (account.SelectedClassID != -1)
					{
						account.TutorialSequences[account.SelectedClassID] = ((TutorialSequenceNotifyPacket)request).TutorialSequence;
					}
					return null;
				case PacketID.VillageRequest:
					account.VillageKey = NewKey();
					account.VillageID = 1;
					return new VillageConfirmPacket
					{
						Success = account.SelectedClassID != -1,
						VillageIP = Address,
						VillagePort = VillagePort,
						VillageID = account.VillageID,
						InstantKey = account.VillageKey,
					};
				case PacketID.VillageChangeUserState:
					account.VillageState = ((VillageChangeUserStatePacket)request).State;
					return null;
				case PacketID.FriendOnlineInfoRequest:
					// No other account is a friend: the lists are empty.
					return new FriendOnlineInfoConfirmPacket { Result = FriendOnlineInfoConfirmPacket.ResultType.SUCCESS };
				case PacketID.ConnectKeepRewardRequest:
					// No reward is given: the totals stay as they are.
					return new ConnectKeepRewardConfirmPacket
					{
						Result = ConnectKeepRewardConfirmPacket.ResultType.SUCCESS,
						Gem = account.Gem,
						Gold = account.Gold,
					};
				case PacketID.AccrueRewardUpdateRequest:
					return new AccrueRewardUpdateConfirmPacket { _AccrueSec = account.SecondsConnected };
				case PacketID.CoopEliteBattleMapIDRequest:
					return new CoopEliteBattleMapIDConfirmPacket { Result = CoopEliteBattleMapIDConfirmPacket.ResultType.SUCCESS };
				case PacketID.TreasureBoxInfoRequest:
					// The account has no treasure boxes and no slot opened for one.
					return new TreasureBoxInfoConfirmPacket
					{
						_TreasureBoxInfos = new TreasureBoxInfos { _OpenSlotMaxCount = 0, _TreasureBoxItems = new TreasureBoxItem[0] },
					};
				case PacketID.ExplorationInfoRequest:
					// No exploration played yet: no damage score, currency or day tickets.
					return new ExplorationInfoConfirmPacket { Success = true };
				case PacketID.SequentialShopProductPopupRequest:
					return new SequentialShopProductPopupConfirmPacket();
				case PacketID.MissionStatusUpdateRequest:
					return new MissionStatusUpdateConfirmPacket();
				case PacketID.GuildInfoRequest:
					// There are no guilds, so no guild's information is found (the only result
					// named is SUCCESS; any other value is a failure).
					return new GuildInfoConfirmPacket
					{
						Result = (GuildInfoConfirmPacket.ResultType)1,
						IsAttend = ((GuildInfoRequestPacket)request).IsAttend,
					};
			}

			Log(connection.Kind, "{0}: not answered by the stand-in", request.ID);
			return null;
		}

		/// <summary>
		/// 0 when the name can be taken, else the LoginConfirm result that says why not.
		/// </summary>
		private int CheckUserName(string name, Account owner)
		{
			if (string.IsNullOrEmpty(name))
			{
				return (int)LoginConfirmPacket.ResultType.NameTooShort;
			}
			Account holder = m_accounts.Find(a => a.UserName == name);
			if (holder != null && holder != owner)
			{
				return (int)LoginConfirmPacket.ResultType.NameDuplicated;
			}
			return (int)LoginConfirmPacket.ResultType.Success;
		}

		private long NewKey()
		{
			lock (m_random)
			{
				return m_random.NextInt64(1, long.MaxValue);
			}
		}

		/// <summary>
		/// The account is the one of the access token (the name typed at a PC login), made on its
		/// first login. An account with no name yet takes the name the request brings; an empty
		/// one answers NameTooShort, which has the client ask for a name.
		/// </summary>
		private LoginConfirmPacket Login(LoginRequestPacket request)
		{
			LoginConfirmPacket reply = new LoginConfirmPacket
			{
				UserID = UserID.Invalid,
				UserName = request.Name,
				GameServerIP = Address,
				GameServerPort = GamePort,
				XignCodeSeed = string.Empty,
				PlatformUserID = request.AccessToken,
				ServerType = LoginConfirmPacket.ServerTypeEnum.Dev,
			};
			if (string.IsNullOrEmpty(request.AccessToken))
			{
				reply.Result = LoginConfirmPacket.ResultType.EmptyAccessToken;
				return reply;
			}

			Account account = m_accounts.Find(a => a.AccessToken == request.AccessToken);
			if (account == null)
			{
				account = new Account
				{
					UserID = new UserID(++m_lastUserID),
					AccessToken = request.AccessToken,
					PlatformID = request.AccountInfo.PlatformID,
				};
				m_accounts.Add(account);
			}
			if (account.UserName.Length == 0)
			{
				reply.Result = (LoginConfirmPacket.ResultType)CheckUserName(request.Name, account);
				if (reply.Result != LoginConfirmPacket.ResultType.Success)
				{
					return reply;
				}
				account.UserName = request.Name;
			}

			account.InstantKey = NewKey();
			reply.UserID = account.UserID;
			reply.UserName = account.UserName;
			reply.InstantKey = account.InstantKey;
			reply.PlatformTypeList = new PlatformID[] { account.PlatformID };
			return reply;
		}

		private Account FindAccount(UserID userID, long instantKey)
		{
			return m_accounts.Find(a => a.UserID == userID && a.InstantKey == instantKey && instantKey != 0);
		}

		private AuthorizeConfirmPacket Authorize(ServerConnection connection, AuthorizeRequestPacket request)
		{
			Account account = FindAccount(request.UserID, request.InstanceKey);
			if (account == null)
			{
				return new AuthorizeConfirmPacket { ResultCode = AuthorizeConfirmPacket.ResultCodeEnum.FAIL, AccrueInfo = new AccrueInfo() };
			}

			connection.Account = account;
			account.AuthorizedAt = DateTime.UtcNow;
			return new AuthorizeConfirmPacket
			{
				ResultCode = AuthorizeConfirmPacket.ResultCodeEnum.SUCCESS,
				UserName = account.UserName,
				CreatureInfos = account.Creatures.ToArray(),
				ClassID = account.SelectedClassID,
				Gold = account.Gold,
				Gem = account.Gem,
				GuildID = GuildID.Invalid,
				ServerTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
				AccrueInfo = new AccrueInfo(),
			};
		}

		/// <summary>
		/// A reconnect with the key of the last login gets the account's state back.
		/// </summary>
		private ReconnectAuthorizeConfirmPacket ReconnectAuthorize(ServerConnection connection, ReconnectAuthorizeRequestPacket request)
		{
			Account account = FindAccount(request.UserID, request.InstantKey);
			if (account == null)
			{
				return new ReconnectAuthorizeConfirmPacket { Success = false, ReconnectInfo = new ReconnectInfo { AccrueInfo = new AccrueInfo() } };
			}

			connection.Account = account;
			if (account.SelectedClassID != -1)
			{
				account.TutorialSequences[account.SelectedClassID] = request.TutorialSequence;
			}
			return new ReconnectAuthorizeConfirmPacket
			{
				Success = true,
				ReconnectInfo = new ReconnectInfo
				{
					IsVillage = account.VillageNetID != NetID.Invalid,
					Gold = account.Gold.m_value,
					Gem = account.Gem.m_value,
					GuildID = GuildID.Invalid,
					EquipStackItem = StackItemTableID.Invalid,
					EquipStackItem2 = StackItemTableID.Invalid,
					KeepSeconds = account.SecondsConnected,
					TutorialSequence = request.TutorialSequence,
					ActivatedEquipmentSlotGroup = EquipmentSlotGroup.EQUIPMENT_SLOT_A,
					AccrueInfo = new AccrueInfo { _AccrueSec = account.SecondsConnected },
				},
			};
		}

		/// <summary>
		/// One character to a class, with a name no other character has; it starts at level 1.
		/// </summary>
		private CreateCreatureConfirmPacket CreateCreature(Account account, CreateCreatureRequestPacket request)
		{
			CreateCreatureConfirmPacket reply = new CreateCreatureConfirmPacket { RemainGold = account.Gold };
			int classID = request.ClassID.RawValue;
			if (string.IsNullOrEmpty(request.CreatureName))
			{
				reply.Result = (CreateCreatureConfirmPacket.ResultType)LoginConfirmPacket.ResultType.NameTooShort;
				return reply;
			}
			bool nameTaken = m_accounts.Exists(a => a.Creatures.Exists(c => c.CreatureName == request.CreatureName));
			if (nameTaken || account.FindCreature(classID) != null)
			{
				reply.Result = (CreateCreatureConfirmPacket.ResultType)LoginConfirmPacket.ResultType.NameDuplicated;
				return reply;
			}

			CreatureInfo creature = new CreatureInfo
			{
				CreatureType = CreatureType.Player,
				UserName = account.UserName,
				CreatureName = request.CreatureName,
				UserID = account.UserID,
				ClassID = classID,
				NetID = NetID.Invalid,
				Level = new Level(1),
				Exp = new Exp(0),
				GuildID = GuildID.Invalid,
			};
			account.Creatures.Add(creature);
			reply.Result = CreateCreatureConfirmPacket.ResultType.SUCCESS;
			reply.CreatureInfo = creature;
			return reply;
		}

		private SelectCreatureConfirmPacket SelectCreature(Account account, int classID)
		{
			if (account.FindCreature(classID) == null)
			{
				return new SelectCreatureConfirmPacket { Success = false, classID = new ClassID(classID) };
			}

			account.SelectedClassID = classID;
			return new SelectCreatureConfirmPacket
			{
				Success = true,
				classID = new ClassID(classID),
				EquipStackItem = StackItemTableID.Invalid,
				EquipStackItem2 = StackItemTableID.Invalid,
				ConnectKeepSeconds = account.SecondsConnected,
				TutorialEnabled = true,
				TutorialSequence = account.GetTutorialSequence(classID),
				ActivatedEquipmentSlotGroup = EquipmentSlotGroup.EQUIPMENT_SLOT_A,
			};
		}

		private AuthorizeVillageConfirmPacket AuthorizeVillage(ServerConnection connection, AuthorizeVillageRequestPacket request)
		{
			Account account = m_accounts.Find(a => a.UserID == request.UserID && a.VillageKey == request.InstantKey
				&& a.VillageID == request.VillageID && request.InstantKey != 0);
			if (account == null)
			{
				return new AuthorizeVillageConfirmPacket { Success = false, NetID = NetID.Invalid };
			}

			connection.Account = account;
			account.VillageNetID = new NetID(++m_lastNetID);
			account.VillagePosition = request.Position;
			account.VillageRotationY = request.RotationY;
			return new AuthorizeVillageConfirmPacket { Success = true, NetID = account.VillageNetID };
		}
	}
}
