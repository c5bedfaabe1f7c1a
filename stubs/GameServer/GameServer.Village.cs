// Stands in for the game's servers: the village: entering it, its channels, the users in it, their moves and chat, whispers, visits, the auction, trades, name changes.
using System;
using System.Collections.Generic;
using BindingFlags = System.Reflection.BindingFlags;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.LoginServer;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		// The ErrorTable code of a channel move to a channel that is not there (guessed value).
		public const int ErrorNoSuchChannel = 12601;

		/// <summary>
		/// Entering the village and the user's state there, its chat, whispers, camp visits and
		/// the auction.
		/// </summary>
		private bool AnswerVillage(Account account, IPacket request, out IPacket reply)
		{
			reply = null;
			switch (request.ID)
			{
				case PacketID.VillageRequest:
					account.VillageKey = NewKey();
					account.VillageID = 1;
					reply = new VillageConfirmPacket
					{
						Success = account.SelectedClassID != -1,
						VillageIP = Address,
						VillagePort = VillagePort,
						VillageID = account.VillageID,
						InstantKey = account.VillageKey,
					};
					return true;
				case PacketID.VillageMoveRequest:
					reply = MoveVillage(account, ((VillageMoveRequestPacket)request).VillageID);
					return true;
				case PacketID.VillageChangeUserState:
					account.VillageState = ((VillageChangeUserStatePacket)request).State;
					ShowInVillage(account);
					return true;
				case PacketID.VillageSendChat:
					foreach (Account other in SharingPlace(account))
					{
						other.VillageConnection.Send(new VillageChatPacket
						{
							UserID = account.UserID,
							ClassID = new ClassID(account.SelectedClassID),
							NetID = account.ShownNetID,
							Msg = ((VillageSendChatPacket)request).Msg,
						});
					}
					return true;
				case PacketID.WhisperRequest:
					reply = new WhisperConfirmPacket(Whisper(account, (WhisperRequestPacket)request));
					return true;
				case PacketID.UserCampMoveRequest:
					Account host = m_accounts.Find(a => a.UserID == ((UserCampMoveRequestPacket)request).UserID);
					reply = new UserCampMoveConfirmPacket
					{
						Success = host != null && host.Creatures.Count > 0,
						CreatureInfos = host == null ? new CreatureInfo[0] : host.Creatures.ToArray(),
					};
					return true;
				case PacketID.EnterAuctionRequest:
					account.AuctionKey = NewKey();
					reply = new EnterAuctionConfirmPacket { Result = EnterAuctionConfirmPacket.ResultType.SUCCESS, AuthKey = account.AuctionKey };
					return true;
				case PacketID.LeaveAuctionRequest:
					// Nothing is bought or sold in an auction page that is never shown, so nothing
					// of the inventory or gems changed; leaving an auction not entered fails.
					reply = new LeaveAuctionConfirmPacket { Result = (LeaveAuctionConfirmPacket.ResultType)(account.AuctionKey == 0 ? 1 : 0) };
					account.AuctionKey = 0;
					return true;
				case PacketID.TradeRequest:
					reply = Trade(account, (TradeRequestPacket)request);
					return true;
				case PacketID.NameChangeRequest:
					reply = new NameChangeConfirmPacket { Result = (NameChangeConfirmPacket.ResultType)RenameCreature(account, (NameChangeRequestPacket)request) };
					return true;
			}
			return false;
		}

		/// <summary>
		/// A packet from a user shown in the village that no part answers (a move, a stand, an
		/// emote) goes to the others who see that user; a move or stand also keeps where it is.
		/// </summary>
		private bool RelayVillage(ServerConnection connection, IPacket request, out IPacket reply)
		{
			reply = null;
			Account account = connection.Account;
			if (connection.Kind != "village" || account.VillageConnection != connection || account.ShownZone == 0)
			{
				return false;
			}
			if (request is MoveDirectionPacket)
			{
				account.VillagePosition = ((MoveDirectionPacket)request).Position;
				account.VillageRotationY = ((MoveDirectionPacket)request).RotationY;
			}
			else if (request is StandPacket)
			{
				account.VillagePosition = ((StandPacket)request).Position;
				account.VillageRotationY = ((StandPacket)request).RotationY;
			}
			else if (request is ActiviconPacket)
			{
				// The client sends its emote unnamed (NetID.Invalid); the others are told whose it is.
				((ActiviconPacket)request).NetID = account.ShownNetID;
			}
			foreach (Account other in SharingPlace(account))
			{
				other.VillageConnection.Send(request);
			}
			return true;
		}

		/// <summary>
		/// Another channel of the village: a new key to authorize there with. Channels are
		/// numbered from 1, as the first entry gives.
		/// </summary>
		private VillageMoveConfirmPacket MoveVillage(Account account, int villageID)
		{
			if (villageID < 1 || account.SelectedClassID == -1)
			{
				return new VillageMoveConfirmPacket { Result = (VillageMoveConfirmPacket.ResultType)ErrorNoSuchChannel, VillageIP = string.Empty };
			}
			account.VillageKey = NewKey();
			account.VillageID = villageID;
			return new VillageMoveConfirmPacket
			{
				Result = VillageMoveConfirmPacket.ResultType.SUCCESS,
				VillageIP = Address,
				VillagePort = VillagePort,
				VillageID = villageID,
				InstantKey = account.VillageKey,
			};
		}

		/// <summary>
		/// The events the stand-in runs: the trade event of each TradeTable group (its value names
		/// the group), open from the start of the day to its end (UTC); the day is a guess.
		/// </summary>
		private static EventInfo[] RunningEvents()
		{
			DateTime today = DateTime.UtcNow.Date;
			List<EventInfo> events = new List<EventInfo>();
			foreach (Dictionary<string, string> row in DataTables.Rows("TradeTable"))
			{
				int group = int.Parse(row["GroupID"]);
				if (events.Exists(e => e.Value == group) == false)
				{
					events.Add(new EventInfo
					{
						ServerEventType = ServerEventType.Trade_Open,
						EventTypeIndex = events.Count,
						Value = group,
						Notify = string.Empty,
						RemainSec = (int)(today.AddDays(1) - DateTime.UtcNow).TotalSeconds,
						EndTime = new DateTimeOffset(today.AddDays(1)).ToUnixTimeSeconds(),
						StartDate = today.ToString("yyyy,M,d,H,m"),
						EndDate = today.AddDays(1).ToString("yyyy,M,d,H,m"),
					});
				}
			}
			return events.ToArray();
		}

		/// <summary>
		/// A trade of the trade table, count times: ProductValue of the product stack item and Cost
		/// trade coins (the stack item FormulaTable Trade_Possession_Stack_Table_ID names) for
		/// ResultValue of the result stack item. Too few of either fails and changes nothing.
		/// </summary>
		private TradeConfirmPacket Trade(Account account, TradeRequestPacket request)
		{
			TradeConfirmPacket reply = new TradeConfirmPacket { Result = (TradeConfirmPacket.ResultType)Refused, StackInventoryItems = new StackInventoryItem[0] };
			Dictionary<string, string> row = DataTables.Find("TradeTable", "ID", request.TradeID.ToString());
			if (row == null || account.SelectedClassID == -1 || request.TradeCount < 1)
			{
				return reply;
			}
			CreatureInventory inventory = account.SelectedInventory;
			int[] ids = { int.Parse(row["ProductID"]), DataTables.Formula("Trade_Possession_Stack_Table_ID"), int.Parse(row["ResultID"]) };
			int[] changes = { -int.Parse(row["ProductValue"]) * request.TradeCount, -int.Parse(row["Cost"]) * request.TradeCount, int.Parse(row["ResultValue"]) * request.TradeCount };
			for (int i = 0; i < 2; ++i)
			{
				StackInventoryItem owned = inventory.FindStackItem(new StackItemTableID(ids[i]));
				if (changes[i] < 0 && (owned == null || owned.Count < -changes[i]))
				{
					reply.Result = (TradeConfirmPacket.ResultType)ErrorNotEnoughGoods;
					return reply;
				}
			}
			List<StackInventoryItem> changed = new List<StackInventoryItem>();
			for (int i = 0; i < ids.Length; ++i)
			{
				if (changes[i] == 0)
				{
					continue;
				}
				StackInventoryItem item = inventory.FindStackItem(new StackItemTableID(ids[i]));
				if (item == null)
				{
					item = new StackInventoryItem(new StackItemTableID(ids[i]), 0, 0);
					inventory.StackItems.Add(item);
				}
				item.Count += changes[i];
				if (item.Count == 0)
				{
					inventory.StackItems.Remove(item);
				}
				changed.Add(new StackInventoryItem(item.StackItemTableID, item.Count, item.RemainSec));
			}
			reply.Result = TradeConfirmPacket.ResultType.SUCCESS;
			reply.StackInventoryItems = changed.ToArray();
			return reply;
		}

		/// <summary>
		/// The character of the class takes the new name, which no character may have yet (the
		/// name results of character creation), and the name change mail named is spent; 0 when
		/// it did.
		/// </summary>
		private int RenameCreature(Account account, NameChangeRequestPacket request)
		{
			CreatureInfo creature = account.FindCreature(request.SelectedClassID.RawValue);
			MailBoxInfo mail = account.Mails.Find(m => m.MailNO == request.MailNO && m.MailType == MailType.NickNameChange);
			if (mail == null)
			{
				return ErrorNoSuchMail;
			}
			if (creature == null || string.IsNullOrEmpty(request.ChangedName))
			{
				return (int)LoginConfirmPacket.ResultType.NameTooShort;
			}
			if (m_accounts.Exists(a => a.Creatures.Exists(c => c.CreatureName == request.ChangedName)))
			{
				return (int)LoginConfirmPacket.ResultType.NameDuplicated;
			}
			creature.CreatureName = request.ChangedName;
			account.Mails.Remove(mail);
			return 0;
		}

		/// <summary>
		/// A whisper reaches the user of that account or character name whose village socket is
		/// open, on that socket; any other name fails.
		/// </summary>
		private bool Whisper(Account account, WhisperRequestPacket request)
		{
			Account receiver = m_accounts.Find(a => a != account && a.VillageConnection != null
				&& (a.UserName == request.ReceiverName || a.Creatures.Exists(c => c.ClassID == a.SelectedClassID && c.CreatureName == request.ReceiverName)));
			CreatureInfo sender = account.FindCreature(account.SelectedClassID);
			if (receiver == null || sender == null)
			{
				return false;
			}
			receiver.VillageConnection.Send(new WhisperNotifyPacket(account.UserName, sender.CreatureName, request.Message)
			{
				SenderUserID = account.UserID,
				SenderClassID = new ClassID(sender.ClassID),
			});
			return true;
		}

		private AuthorizeVillageConfirmPacket AuthorizeVillage(ServerConnection connection, AuthorizeVillageRequestPacket request)
		{
			Account account = m_accounts.Find(a => a.UserID == request.UserID && a.VillageKey == request.InstantKey
				&& a.VillageID == request.VillageID && request.InstantKey != 0);
			if (account == null)
			{
				return new AuthorizeVillageConfirmPacket { Success = false, NetID = NetID.Invalid };
			}

			// Seen no more where it stood (another channel, an older socket); the state the
			// client sends next shows it again.
			HideInVillage(account);
			connection.Account = account;
			account.VillageConnection = connection;
			account.VillageNetID = new NetID(++m_lastNetID);
			account.VillagePosition = request.Position;
			account.VillageRotationY = request.RotationY;
			return new AuthorizeVillageConfirmPacket { Success = true, NetID = account.VillageNetID };
		}

		/// <summary>
		/// The account's village socket closed: the others see it leave. An older socket of the
		/// account (before a channel move) changes nothing.
		/// </summary>
		private void OnVillageClosed(ServerConnection connection)
		{
			Account account = connection.Account;
			if (account.VillageConnection != connection)
			{
				return;
			}
			HideInVillage(account);
			account.VillageConnection = null;
			account.VillageNetID = NetID.Invalid;
		}

		/// <summary>
		/// Where a state is seen: 1 the village itself (standing there, or in a battle, the
		/// auction or the guild agit from it), 2 its training ground, 0 nowhere (camp, outside).
		/// </summary>
		private static int VillageZone(VillageUserState state)
		{
			switch (state)
			{
				case VillageUserState.VILLAGE_NORMAL:
				case VillageUserState.BATTLE:
				case VillageUserState.AUCTION:
				case VillageUserState.AGIT:
					return 1;
				case VillageUserState.VILLAGE_BATTLE:
					return 2;
			}
			return 0;
		}

		/// <summary>
		/// After a state change: the users in the same zone and channel are told of it, or, when
		/// the account moved to another zone, see it leave the old one and enter the new one, and
		/// it is told who is there.
		/// </summary>
		private void ShowInVillage(Account account)
		{
			int zone = VillageZone(account.VillageState);
			if (zone != 0 && account.ShownZone == zone && account.ShownVillageID == account.VillageID && account.ShownNetID == account.VillageNetID)
			{
				foreach (Account other in SharingPlace(account))
				{
					other.VillageConnection.Send(new VillageChangeOtherUserStatePacket
					{
						NetID = account.ShownNetID,
						State = account.VillageState,
						MapID = MapID.Invalid,
						MatchRoomID = -1,
					});
				}
				return;
			}

			HideInVillage(account);
			if (zone == 0 || account.VillageConnection == null || account.FindCreature(account.SelectedClassID) == null)
			{
				return;
			}
			account.ShownZone = zone;
			account.ShownVillageID = account.VillageID;
			account.ShownNetID = account.VillageNetID;
			List<Account> others = SharingPlace(account);
			foreach (Account other in others)
			{
				other.VillageConnection.Send(UserEnter(account));
				account.VillageConnection.Send(UserEnter(other));
			}
			Log("village", "{0} enters zone {1} of channel {2} ({3}), seen by {4} other(s)", account.UserName, zone, account.VillageID, account.VillageState, others.Count);
		}

		private void HideInVillage(Account account)
		{
			List<Account> others = SharingPlace(account);
			foreach (Account other in others)
			{
				other.VillageConnection.Send(new VillageUserLeavePacket { NetID = account.ShownNetID });
			}
			if (account.ShownZone != 0)
			{
				Log("village", "{0} leaves zone {1} of channel {2}, seen by {3} other(s)", account.UserName, account.ShownZone, account.ShownVillageID, others.Count);
			}
			account.ShownZone = 0;
		}

		/// <summary>
		/// The other accounts seen in the same zone and channel as this one.
		/// </summary>
		private List<Account> SharingPlace(Account account)
		{
			return m_accounts.FindAll(a => a != account && account.ShownZone != 0 && a.ShownZone == account.ShownZone
				&& a.ShownVillageID == account.ShownVillageID && a.VillageConnection != null);
		}

		/// <summary>
		/// The account's selected character as the others see it enter: a copy with its village
		/// NetID, where it stands and its state.
		/// </summary>
		private static VillageUserEnterPacket UserEnter(Account account)
		{
			CreatureInfo creature = account.FindCreature(account.SelectedClassID);
			CreatureInfo shown = (CreatureInfo)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(creature, null);
			shown.NetID = account.ShownNetID;
			return new VillageUserEnterPacket
			{
				PlayerInfo = shown,
				State = account.VillageState,
				MapID = MapID.Invalid,
				MatchRoomID = -1,
				Position = account.VillagePosition,
				Rotation = account.VillageRotationY,
			};
		}
	}
}
