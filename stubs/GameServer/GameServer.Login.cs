// Stands in for the game's servers: login, authorize, reconnect and character select.
using System;
using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.LoginServer;
using PlatformID = ServerLibrary.Packets.PlatformID;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		/// <summary>
		/// The requests answered before and while an account is authorized: name check, login,
		/// authorize, reconnect, village authorize and the keep-alive.
		/// </summary>
		private bool AnswerLogin(ServerConnection connection, IPacket request, out IPacket reply)
		{
			reply = null;
			switch (request.ID)
			{
				case PacketID.NewUserNameCheckRequest:
					reply = new NewUserNameCheckConfirmPacket
					{
						Result = (NewUserNameCheckConfirmPacket.ResultType)CheckUserName(((NewUserNameCheckRequestPacket)request).Name, null)
					};
					return true;
				case PacketID.LoginRequest:
					reply = Login((LoginRequestPacket)request);
					return true;
				case PacketID.AuthorizeRequest:
					reply = Authorize(connection, (AuthorizeRequestPacket)request);
					return true;
				case PacketID.ReconnectAuthorizeRequest:
					reply = ReconnectAuthorize(connection, (ReconnectAuthorizeRequestPacket)request);
					return true;
				case PacketID.AuthorizeVillageRequest:
					reply = AuthorizeVillage(connection, (AuthorizeVillageRequestPacket)request);
					return true;
				case PacketID.IamAlive:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Character select: create, select, return to the select screen, the tutorial's progress.
		/// </summary>
		private bool AnswerCharacters(Account account, IPacket request, out IPacket reply)
		{
			reply = null;
			switch (request.ID)
			{
				case PacketID.CreateCreatureRequest:
					reply = CreateCreature(account, (CreateCreatureRequestPacket)request);
					return true;
				case PacketID.SelectCreatureRequest:
					reply = SelectCreature(account, ((SelectCreatureRequestPacket)request).ClassID.RawValue);
					return true;
				case PacketID.ReturnToCreatureSelectRequest:
					reply = new ReturnToCreatreSelectConfirmPacket { Success = account.SelectedClassID != -1 };
					return true;
				case PacketID.TutorialSequenceNotify:
					if (account.SelectedClassID != -1)
					{
						account.TutorialSequences[account.SelectedClassID] = ((TutorialSequenceNotifyPacket)request).TutorialSequence;
					}
					return true;
			}
			return false;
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
				NewAccount.Give(account);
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
			account.RechargeTickets();
			// The clears are the account's: each character's info carries them (the dispatch dialog reads another's).
			account.Creatures.ForEach(creature => creature.MapClearInfos = account.MapClearInfos());
			AuthorizeConfirmPacket reply = new AuthorizeConfirmPacket
			{
				ResultCode = AuthorizeConfirmPacket.ResultCodeEnum.SUCCESS,
				UserName = account.UserName,
				CreatureInfos = account.Creatures.ToArray(),
				ClassID = account.SelectedClassID,
				Gold = account.Gold,
				Gem = account.Gem,
				HonorPoint = account.HonorPoint,
				GuildID = account.GuildID,
				ServerTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
				UserTicketInfos = account.UserTicketInfos,
				AccrueInfo = new AccrueInfo(),
				EventInfos = WithHalidom(RunningEvents()),
				_DispatchMapInfos = Dispatches(account),
			};
			AuthorizeShop(account, reply);
			return reply;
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
			account.RechargeTickets();
			if (account.SelectedClassID != -1)
			{
				account.TutorialSequences[account.SelectedClassID] = request.TutorialSequence;
			}
			CreatureInventory inventory = account.SelectedInventory ?? new CreatureInventory();
			return new ReconnectAuthorizeConfirmPacket
			{
				Success = true,
				ReconnectInfo = new ReconnectInfo
				{
					IsVillage = account.VillageNetID != NetID.Invalid,
					Gold = account.Gold.m_value,
					Gem = account.Gem.m_value,
					GuildID = account.GuildID,
					InventoryItems = inventory.Items.ToArray(),
					StackInventoryItems = inventory.StackItems.ToArray(),
					SkillGrownLockIDs = inventory.SkillGrownLockIDs.ToArray(),
					SP = inventory.SP,
					PurchaseSP = inventory.PurchaseSP,
					TicketInfos = inventory.TicketInfos ?? account.NewTicketInfos(),
					UserTicketInfos = account.UserTicketInfos,
					ExpansionCount = inventory.ExpansionCount,
					PetExpansionCount = inventory.PetExpansionCount,
					EquipStackItem = inventory.EquipStackItem,
					EquipStackItem2 = inventory.EquipStackItem2,
					KeepSeconds = account.SecondsConnected,
					TutorialSequence = request.TutorialSequence,
					ActivatedEquipmentSlotGroup = EquipmentSlotGroup.EQUIPMENT_SLOT_A,
					AccrueInfo = new AccrueInfo { _AccrueSec = account.SecondsConnected },
					EventInfos = WithHalidom(RunningEvents()),
				},
			};
		}

		/// <summary>
		/// One character to a class, with a name no other character has; it starts at level 1.
		/// </summary>
		private CreateCreatureConfirmPacket CreateCreature(Account account, CreateCreatureRequestPacket request)
		{
			CreateCreatureConfirmPacket reply = new CreateCreatureConfirmPacket { RemainGold = account.Gold, CreatureInfo = new CreatureInfo() };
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
				// The first royal rank (ranks count from 1: MissionDiaryDialog shows rank r in slot r - 1).
				RoyalRank = 1,
				// No element chosen yet (ElementalUpgradeDialog: one of its sockets above level 0 first).
				ElementalType = ElementalType.None,
				GuildID = GuildID.Invalid,
				// No guild: no emblem (CharacterMark hides it at -1).
				GuildEmblemMiniInfo = new ServerLibrary.Packets.Guild.GuildEmblemMiniInfo { MainIndex = -1 },
			};
			account.Creatures.Add(creature);
			NewAccount.Give(account, classID);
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
			CreatureInventory inventory = account.GetInventory(classID);
			return WithGrowth(account, new SelectCreatureConfirmPacket
			{
				Success = true,
				classID = new ClassID(classID),
				InventoryItems = inventory.Items.ToArray(),
				StackInventoryItems = inventory.StackItems.ToArray(),
				SkillGrownLockIDs = inventory.SkillGrownLockIDs.ToArray(),
				SP = inventory.SP,
				PurchaseSP = inventory.PurchaseSP,
				TicketInfos = inventory.TicketInfos,
				ExpansionCount = inventory.ExpansionCount,
				PetExpansionCount = inventory.PetExpansionCount,
				EquipStackItem = inventory.EquipStackItem,
				EquipStackItem2 = inventory.EquipStackItem2,
				SkillMasteryInfos = inventory.SkillMasteryInfos.ToArray(),
				ConnectKeepSeconds = account.SecondsConnected,
				TutorialEnabled = true,
				TutorialSequence = account.GetTutorialSequence(classID),
				MapClearInfos = account.MapClearInfos(),
				InfinityTowerAdvancedStartAvailableInfos = InfinityTowerLevels(),
				ActivatedEquipmentSlotGroup = EquipmentSlotGroup.EQUIPMENT_SLOT_A,
			});
		}
	}
}
