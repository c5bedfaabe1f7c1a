// Stands in for the game's servers: shop, mail, friends, attendance and events.
using System;
using System.Collections.Generic;
using Assets.Script.Common;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.LoginServer;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		// ErrorTable codes of the refusals (guessed values; the client shows ErrorTable's text).
		public const int ErrorNotEnoughGoods = 12101;
		public const int ErrorNoSuchProduct = 12102;
		public const int ErrorSoldOut = 12103;
		public const int ErrorNotPaid = 12140;
		public const int ErrorNoSuchMail = 12201;
		public const int ErrorFriendRefused = 12301;
		public const int ErrorUnknownCoupon = 12401;
		public const int ErrorNotReached = 12501;
		// The board has 16 blocks (MarbleEventTable.MAX_BLOCK_COUNT); a die has six faces.
		private const int MarbleBlockCount = 16;
		// The attendance rewards of AttandTable every account gets.
		private const int AttendRewardID = 1;
		private const int NewUserEventTableID = 1;

		// A ticket can be sent to the same friend once a day (FriendsListActions.REMAIN_SECOND).
		private const int TicketSendCoolSeconds = 3600 * 24;
		// The mails' titles, DialogTable's texts of each kind (the friend's ticket's takes the sender's name).
		private const int AttendMailTitle = 3001, NewUserAttendMailTitle = 3002, AccrueMailTitle = 3003, MileageMailTitle = 3004,
			MarbleMailTitle = 3005, SurveyMailTitle = 3006, TicketMailTitle = 3011;

		/// <summary>
		/// The shop, mail, friends, attendance and events.
		/// </summary>
		private bool AnswerShop(Account account, IPacket request, out IPacket reply)
		{
			reply = null;
			switch (request.ID)
			{
				case PacketID.SequentialShopProductPopupRequest:
					reply = new SequentialShopProductPopupConfirmPacket { SequentialShopProducts = SequentialShopProducts(account) };
					return true;
				case PacketID.ShopOpenRequest:
					reply = new ShopOpenConfirmPacket
					{
						ShopEventInfos = new ShopEventInfo[0],
						MileagePoint = account.MileagePoint,
						MileageRewardStep = account.MileageRewardStep,
					};
					return true;
				case PacketID.ShopPurchaseRequest:
					reply = ShopPurchase(account, ((ShopPurchaseRequestPacket)request).ShopTableID);
					return true;
				case PacketID.MileageRewardRequest:
					reply = MileageReward(account);
					return true;
				case PacketID.IAPStartRequest:
					reply = IAPStart(account, ((IAPStartRequestPacket)request).ShopTableID);
					return true;
				case PacketID.IAPEndRequest:
					reply = IAPEnd(account, ((IAPEndRequestPacket)request).PurchaseResult);
					return true;
				case PacketID.NewMailRequest:
					// Only the mail the client has not been sent yet (MailBoxManager.Refresh adds what it gets).
					reply = new NewMailConfirmPacket { MailBoxInfos = account.UnsentMails.ToArray() };
					account.UnsentMails.Clear();
					return true;
				case PacketID.MailItemReciveRequest:
					reply = ReceiveMail(account, ((MailItemReceiveRequestPacket)request).MailNO);
					return true;
				case PacketID.SelectedRuneRequest:
					reply = SelectedRune(account, (SelectedRuneRequestPacket)request);
					return true;
				case PacketID.MailItemReciveAllRequest:
					reply = ReceiveAllMail(account, ((MailItemReceiveRequestAllPacket)request).MailBoxCategory);
					return true;
				case PacketID.FriendOnlineInfoRequest:
					reply = new FriendOnlineInfoConfirmPacket
					{
						Result = FriendOnlineInfoConfirmPacket.ResultType.SUCCESS,
						FriendInfos = FriendInfos(account, account.Friends),
						SendInvitations = FriendInfos(account, account.SentInvites),
						ReceiveInviations = FriendInfos(account, account.ReceivedInvites),
					};
					return true;
				case PacketID.RandomFriendRequest:
					reply = RandomFriends(account);
					return true;
				case PacketID.FriendInviteRequest:
					reply = FriendInvite(account, ((FriendInviteRequestPacket)request).InviteUserID);
					return true;
				case PacketID.RequestFriendAcceptRequest:
					reply = new RequestFriendAcceptConfirmPacket { Result = (RequestFriendAcceptConfirmPacket.ResultType)FriendAccept(account, ((RequestFriendAcceptRequestPacket)request).AcceptUserID) };
					return true;
				case PacketID.RequestFriendCancelRequest:
					reply = new RequestFriendCancelConfirmPacket { Result = (RequestFriendCancelConfirmPacket.ResultType)DropInvite(FindAccount(((RequestFriendCancelRequestPacket)request).CancelUserID), account, false) };
					return true;
				case PacketID.FriendCancelInviteRequest:
					reply = new FriendCancelInviteConfirmPacket { Result = (FriendCancelInviteConfirmPacket.ResultType)DropInvite(account, FindAccount(((FriendCancelInviteRequestPacket)request).InviteeUserID), true) };
					return true;
				case PacketID.FriendDeleteRequest:
					reply = new FriendDeleteConfirmPacket { Result = (FriendDeleteConfirmPacket.ResultType)FriendDelete(account, ((FriendDeleteRequestPacket)request).DeleteUserID) };
					return true;
				case PacketID.FriendSendTicketRequest:
					reply = new FriendSendTicketConfirmPacket { Result = (FriendSendTicketConfirmPacket.ResultType)SendTicket(account, ((FriendSendTicketRequestPacket)request).FriendUserID) };
					return true;
				case PacketID.SearchUserNameRequest:
					reply = SearchUserName(account, ((SearchUserNameRequestPacket)request).Name);
					return true;
				case PacketID.ConnectKeepRewardRequest:
					// No reward is given: the totals stay as they are.
					reply = new ConnectKeepRewardConfirmPacket
					{
						Result = ConnectKeepRewardConfirmPacket.ResultType.SUCCESS,
						Gem = account.Gem,
						Gold = account.Gold,
					};
					return true;
				case PacketID.AccrueRewardUpdateRequest:
					reply = new AccrueRewardUpdateConfirmPacket { _AccrueSec = account.SecondsConnected, _MaxReceivedReward = account.AccrueRewardStep };
					return true;
				case PacketID.AccrueRewardReceiveRequest:
					reply = AccrueRewardReceive(account);
					return true;
				case PacketID.CouponRegisterRequest:
					// The stand-in knows no coupon: every code is refused with ErrorTable's text.
					reply = new CouponRegisterConfirmPacket { Result = (CouponRegisterConfirmPacket.ResultType)ErrorUnknownCoupon, FailMsg = string.Empty };
					return true;
				case PacketID.SurveyAnswerRequest:
					reply = SurveyAnswer(account, ((SurveyAnswerRequestPacket)request).SurveyID);
					return true;
				case PacketID.MarbleInfoRequest:
					reply = new MarbleInfoConfirmPacket
					{
						MarbleID = MarbleBoardID(),
						MarblePoint = account.MarblePoint,
						CurrentPosition = account.MarblePosition,
						RewardCount = account.MarbleRewardCount,
					};
					return true;
				case PacketID.MarbleThrowRequest:
					reply = MarbleThrow(account);
					return true;
				case PacketID.MarbleRewardRequest:
					reply = MarbleReward(account);
					return true;
			}
			return false;
		}

		/// <summary>
		/// What the authorize confirm carries of this part: the mail box, the friend lists and the
		/// attendance. The first authorize of a (UTC) day attends: the day's reward of AttandTable
		/// (reward id 1, one row a day, in a cycle) comes by mail.
		/// </summary>
		private void AuthorizeShop(Account account, AuthorizeConfirmPacket reply)
		{
			if (account.LastAttendDay != DateTime.UtcNow.Date)
			{
				account.LastAttendDay = DateTime.UtcNow.Date;
				List<Dictionary<string, string>> days = new List<Dictionary<string, string>>();
				foreach (Dictionary<string, string> row in DataTables.Rows("AttandTable"))
				{
					if (DataTables.Int(row, "AttendRewardID") == AttendRewardID)
					{
						days.Add(row);
					}
				}
				MailType type;
				if (days.Count > 0)
				{
					account.AttendCount = account.AttendCount % days.Count + 1;
					Dictionary<string, string> today = days.Find(d => DataTables.Int(d, "Day") == account.AttendCount);
					if (today != null && RewardMailType(RewardOf(Enum(today, "RewardType", (ProductType)(-1))), out type))
					{
						account.AddMail(type, DataTables.Int(today, "Count"), 1, AttendMailTitle);
					}
					reply.AttendReward = true;
				}
				reply.AttendInfos = NewUserAttend(account);
			}
			reply.SurveyID = OpenSurvey(account);
			reply.AccrueInfo._MaxReceivedReward = account.AccrueRewardStep;
			reply.AttendCount = (sbyte)account.AttendCount;
			reply.AttendRewardID = AttendRewardID;
			reply.MailBoxInfos = account.Mails.ToArray();
			account.UnsentMails.Clear();
			reply.ToFriendInfos = FriendInfos(account, account.Friends);
			reply.RequestFriendInfos = FriendInfos(account, account.ReceivedInvites);
			reply.InvitedFriendInfos = FriendInfos(account, account.SentInvites);
		}

		/// <summary>
		/// The new user's event attendance: one day of EventAttendTable's table NewUserEventTableID
		/// (days in file order) a day until its days run out; the day's reward comes by mail.
		/// </summary>
		private static AuthorizeConfirmPacket.AttendInfo[] NewUserAttend(Account account)
		{
			List<Dictionary<string, string>> days = new List<Dictionary<string, string>>();
			foreach (Dictionary<string, string> row in DataTables.Rows("EventAttendTable"))
			{
				if (DataTables.Int(row, "TableID") == NewUserEventTableID)
				{
					days.Add(row);
				}
			}
			MailType type;
			if (account.NewUserAttendCount >= days.Count)
			{
				return new AuthorizeConfirmPacket.AttendInfo[0];
			}
			Dictionary<string, string> today = days[account.NewUserAttendCount++];
			if (RewardMailType(RewardOf(Enum(today, "ProductType", (ProductType)(-1))), out type))
			{
				account.AddMail(type, DataTables.Int(today, "RewardValue"), 1, NewUserAttendMailTitle);
			}
			return new[] { new AuthorizeConfirmPacket.AttendInfo { EventType = AuthorizeConfirmPacket.EventType.NewUser, AttendCount = (sbyte)account.NewUserAttendCount, EventRewardTableID = NewUserEventTableID } };
		}

		private static RewardType RewardOf(ProductType product)
		{
			switch (product)
			{
				case ProductType.Gold: return RewardType.Gold;
				case ProductType.Gem: return RewardType.Gem;
				default: return RewardType.None;
			}
		}

		private static Dictionary<string, string> FindShopRow(int shopTableID)
		{
			return DataTables.Find("ShopTable", "ShopTableID", shopTableID.ToString()) ?? DataTables.Find("BlackMarketShopTable", "ShopTableID", shopTableID.ToString())
				?? DataTables.Find("GuildShopTable", "ShopTableID", shopTableID.ToString());
		}

		private static T Enum<T>(Dictionary<string, string> row, string column, T otherwise) where T : struct
		{
			T value;
			return row.ContainsKey(column) && System.Enum.TryParse(row[column], out value) ? value : otherwise;
		}

		private static ShopResultProduct ResultProduct(Account account)
		{
			return new ShopResultProduct
			{
				Gold = account.Gold,
				Gem = account.Gem,
				HonorPoint = account.HonorPoint,
				TicketCount = -1,
				InventoryItems = new InventoryItem[0],
				StackInventoryItems = new StackInventoryItem[0],
				MailBoxInfos = new MailBoxInfo[0],
				PurchaseAttendInfos = new AuthorizeConfirmPacket.AttendInfo[0],
				GuildPoint = -1,
				MileagePoint = account.MileagePoint,
				TimeOptionInfos = new TimeOptionInfo[0],
			};
		}

		/// <summary>
		/// Takes the price in the row's currency (the client checks it first; a shortfall is
		/// refused here too) and gives the product. Cash products are bought through IAPStart/IAPEnd.
		/// </summary>
		private ShopPurchaseConfirmPacket ShopPurchase(Account account, int shopTableID)
		{
			Dictionary<string, string> row = FindShopRow(shopTableID);
			ShopPurchaseConfirmPacket reply = new ShopPurchaseConfirmPacket { ResultProduct = ResultProduct(account) };
			if (row == null)
			{
				reply.Result = (ShopPurchaseConfirmPacket.ResultType)ErrorNoSuchProduct;
				return reply;
			}

			int bought;
			account.PurchaseCounts.TryGetValue(shopTableID, out bought);
			int maxCount = DataTables.Int(row, "MaxPurchaseCount");
			if (maxCount > 0 && bought >= maxCount)
			{
				reply.Result = (ShopPurchaseConfirmPacket.ResultType)ErrorSoldOut;
				return reply;
			}

			int price = DataTables.Int(row, "Price");
			switch (Enum(row, "Purchase_Type", PurchaseType.None))
			{
				case PurchaseType.Gold:
					if (account.Gold.m_value < price)
					{
						reply.Result = (ShopPurchaseConfirmPacket.ResultType)ErrorNotEnoughGoods;
						return reply;
					}
					account.Gold = new Gold(account.Gold.m_value - price);
					break;
				case PurchaseType.Gem:
					if (account.Gem.m_value < price)
					{
						reply.Result = (ShopPurchaseConfirmPacket.ResultType)ErrorNotEnoughGoods;
						return reply;
					}
					account.Gem = new Gem(account.Gem.m_value - price);
					// Gems spent count toward the mileage (guessed rule).
					account.MileagePoint += price;
					break;
				case PurchaseType.HonorPoint:
					if (account.HonorPoint < price)
					{
						reply.Result = (ShopPurchaseConfirmPacket.ResultType)ErrorNotEnoughGoods;
						return reply;
					}
					account.HonorPoint -= price;
					break;
				case PurchaseType.Free:
					break;
				default:
					reply.Result = (ShopPurchaseConfirmPacket.ResultType)ErrorNoSuchProduct;
					return reply;
			}

			account.PurchaseCounts[shopTableID] = bought + 1;
			reply.ResultProduct = GiveProduct(account, row);
			return reply;
		}

		/// <summary>
		/// Gives a row's product: gold, gems and PVE tickets at once, a gacha's draw (a stack item), item packages
		/// by mail to the mail box's Gachas tab, a name change ticket as a name change mail.
		/// </summary>
		private ShopResultProduct GiveProduct(Account account, Dictionary<string, string> row)
		{
			int value = DataTables.Int(row, "Value_0");
			int shopTableID = DataTables.Int(row, "ShopTableID");
			ShopResultProduct result;
			MailBoxInfo mail;
			switch (Enum(row, "Product_Type_0", (ProductType)(-1)))
			{
				case ProductType.Gold:
					account.Gold = new Gold(account.Gold.m_value + value);
					result = ResultProduct(account);
					result.RewardGold = new Gold(value);
					return result;
				case ProductType.Gem:
					account.Gem = new Gem(account.Gem.m_value + value);
					result = ResultProduct(account);
					result.RewardGem = new Gem(value);
					return result;
				case ProductType.Ticket:
					int pve = PveTickets(account);
					if (pve >= 0)
					{
						account.UserTicketInfos[pve].TicketCount += value;
					}
					result = ResultProduct(account);
					result.TicketCount = pve >= 0 ? account.UserTicketInfos[pve].TicketCount : -1;
					result.TicketRemainSec = pve >= 0 ? account.UserTicketInfos[pve].RemainSec : 0;
					result.RewardTicketCount = value;
					return result;
				case ProductType.SelectedRune:
					// A choice of SelectedRuneTable's runes, made in the mail box (SelectedRune).
					mail = account.AddMail(MailType.SelectedRune, value, 1, shopTableID, RecieveType.Purchase);
					result = ResultProduct(account);
					result.MailBoxInfos = new[] { mail };
					return result;
				case ProductType.Gacha:
					mail = account.AddMail(MailType.StackItem, DrawGacha(value), 1, shopTableID, RecieveType.Purchase);
					result = ResultProduct(account);
					result.MailBoxInfos = new[] { mail };
					return result;
				default:
					mail = account.AddMail(Enum(row, "Product_Type_0", (ProductType)(-1)) == ProductType.NickNameChangeTicket ? MailType.NickNameChange : MailType.ItemPackage, value, 1, shopTableID, RecieveType.Purchase);
					result = ResultProduct(account);
					result.MailBoxInfos = new[] { mail };
					return result;
			}
		}

		/// <summary>
		/// A draw of GachaAllTable's gacha: one of its item pools by its rate (ItemPool_ID_n, Rate_n), then one
		/// of the pool's stack items (ItemPoolTable StackItemID_n); the stack item's id.
		/// </summary>
		private int DrawGacha(int gachaID)
		{
			Dictionary<string, string> gacha = DataTables.Find("GachaAllTable", "GachaID", gachaID.ToString());
			int count = gacha == null ? 0 : DataTables.Int(gacha, "Count");
			int total = 0;
			for (int i = 0; i < count; ++i)
			{
				total += DataTables.Int(gacha, "Rate_" + i);
			}
			int roll;
			lock (m_random)
			{
				roll = m_random.Next(Math.Max(total, 1));
			}
			for (int i = 0; i < count; ++i)
			{
				roll -= DataTables.Int(gacha, "Rate_" + i);
				if (roll < 0)
				{
					Dictionary<string, string> pool = DataTables.Find("ItemPoolTable", "ItemPool_ID", DataTables.Int(gacha, "ItemPool_ID_" + i).ToString());
					int stackCount = pool == null ? 0 : DataTables.Int(pool, "StackItemCount");
					lock (m_random)
					{
						return stackCount == 0 ? 0 : DataTables.Int(pool, "StackItemID_" + m_random.Next(stackCount));
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// The next mileage step, once the points reach it: its rewards (MileageTable MailType_0..2,
		/// Value_0..2) come by mail.
		/// </summary>
		private MileageRewardConfirmPacket MileageReward(Account account)
		{
			MileageRewardConfirmPacket reply = new MileageRewardConfirmPacket { MailBoxInfos = new MailBoxInfo[0] };
			Dictionary<string, string> row = DataTables.Find("MileageTable", "MileageRewardStep", (account.MileageRewardStep + 1).ToString());
			if (row == null || account.MileagePoint < DataTables.Int(row, "MileagePoint"))
			{
				reply.Result = (MileageRewardConfirmPacket.ResultType)ErrorNotEnoughGoods;
			}
			else
			{
				List<MailBoxInfo> mails = new List<MailBoxInfo>();
				for (int i = 0; i < 3; ++i)
				{
					MailType type;
					if (RewardMailType(Enum(row, "MailType_" + i, RewardType.None), out type))
					{
						mails.Add(account.AddMail(type, DataTables.Int(row, "Value_" + i), 1, MileageMailTitle));
					}
				}
				account.MileageRewardStep++;
				reply.MailBoxInfos = mails.ToArray();
			}
			reply.MileagePoint = account.MileagePoint;
			reply.MileageRewardStep = account.MileageRewardStep;
			return reply;
		}

		private static bool RewardMailType(RewardType reward, out MailType type)
		{
			switch (reward)
			{
				case RewardType.Gold: type = MailType.Gold; return true;
				case RewardType.Gem: type = MailType.Gem; return true;
				case RewardType.PackageItem: type = MailType.ItemPackage; return true;
				default: type = MailType.Normal; return false;
			}
		}

		/// <summary>
		/// Every accrue-time tier (AccrueRewardTable: ID, Time in minutes, Type, Value) reached and
		/// not yet claimed; the rewards come by mail.
		/// </summary>
		private AccrueRewardReceiveConfirmPacket AccrueRewardReceive(Account account)
		{
			int minutes = account.SecondsConnected / 60;
			List<MailBoxInfo> mails = new List<MailBoxInfo>();
			foreach (Dictionary<string, string> row in DataTables.Rows("AccrueRewardTable"))
			{
				int id = DataTables.Int(row, "ID");
				MailType type;
				if (id > account.AccrueRewardStep && DataTables.Int(row, "Time") <= minutes
					&& RewardMailType(Enum(row, "Type", RewardType.None), out type))
				{
					mails.Add(account.AddMail(type, DataTables.Int(row, "Value"), 1, AccrueMailTitle));
					account.AccrueRewardStep = Math.Max(account.AccrueRewardStep, id);
				}
			}
			return new AccrueRewardReceiveConfirmPacket
			{
				_Result = mails.Count > 0 ? 0 : ErrorNotReached,
				_AccrueSec = account.SecondsConnected,
				_MaxReceivedReward = account.AccrueRewardStep,
				_ClientUpdater = new ClientUpdaterNotifyPacket { _Mails = mails.ToArray() },
			};
		}

		/// <summary>
		/// The board of the marble event: the first one of MarbleBoardTable.
		/// </summary>
		private static int MarbleBoardID()
		{
			List<Dictionary<string, string>> rows = DataTables.Rows("MarbleBoardTable");
			return rows.Count > 0 ? DataTables.Int(rows[0], "BoardID") : MarbleEventTable.INVALIDE_EVENT_ID;
		}

		/// <summary>
		/// A throw costs FormulaTable's Using_Marble_Point; the die moves the pawn on, and the block it
		/// lands on gives its reward (MarbleBoardTable Type, Value) by mail.
		/// </summary>
		private MarbleThrowConfirmPacket MarbleThrow(Account account)
		{
			int price = DataTables.Formula("Using_Marble_Point");
			MarbleThrowConfirmPacket reply = new MarbleThrowConfirmPacket { MailBoxInfos = new MailBoxInfo[0] };
			if (account.MarblePoint < price)
			{
				reply.Result = (MarbleThrowConfirmPacket.ResultType)ErrorNotEnoughGoods;
			}
			else
			{
				int board = MarbleBoardID();
				account.MarblePoint -= price;
				lock (m_random)
				{
					account.MarblePosition += m_random.Next(1, 7);
				}
				int block = (account.MarblePosition - 1) % MarbleBlockCount + 1;
				foreach (Dictionary<string, string> row in DataTables.Rows("MarbleBoardTable"))
				{
					MailType type;
					if (DataTables.Int(row, "BoardID") == board && DataTables.Int(row, "Block") == block && RewardMailType(Enum(row, "Type", RewardType.None), out type))
					{
						reply.MailBoxInfos = new[] { account.AddMail(type, DataTables.Int(row, "Value"), 1, MarbleMailTitle) };
					}
				}
			}
			reply.Position = account.MarblePosition;
			reply.MarblePoint = account.MarblePoint;
			return reply;
		}

		/// <summary>
		/// The next lap reward (MarbleFinishTable, in file order) once the pawn has gone round the
		/// board that many times; it comes by mail.
		/// </summary>
		private MarbleRewardConfirmPacket MarbleReward(Account account)
		{
			int board = MarbleBoardID();
			List<Dictionary<string, string>> finishes = new List<Dictionary<string, string>>();
			foreach (Dictionary<string, string> row in DataTables.Rows("MarbleFinishTable"))
			{
				if (DataTables.Int(row, "BoardID") == board)
				{
					finishes.Add(row);
				}
			}
			MarbleRewardConfirmPacket reply = new MarbleRewardConfirmPacket { MailBoxInfos = new MailBoxInfo[0] };
			MailType type;
			if (account.MarbleRewardCount >= finishes.Count
				|| DataTables.Int(finishes[account.MarbleRewardCount], "Finish") > account.MarblePosition / MarbleBlockCount
				|| RewardMailType(Enum(finishes[account.MarbleRewardCount], "Type", RewardType.None), out type) == false)
			{
				reply.Result = (MarbleRewardConfirmPacket.ResultType)ErrorNotReached;
			}
			else
			{
				reply.MailBoxInfos = new[] { account.AddMail(type, DataTables.Int(finishes[account.MarbleRewardCount], "Value"), 1, MarbleMailTitle) };
				account.MarbleRewardCount++;
			}
			reply.RewardCount = account.MarbleRewardCount;
			return reply;
		}

		/// <summary>
		/// For each sequence of SequentialShopProductTable (not Deleted), the first of its products
		/// (ShopTableID_0 .. ShopTableID_Count-1) the account has not bought yet.
		/// </summary>
		private static SequentialShopProduct[] SequentialShopProducts(Account account)
		{
			List<SequentialShopProduct> products = new List<SequentialShopProduct>();
			foreach (Dictionary<string, string> row in DataTables.Rows("SequentialShopProductTable"))
			{
				if (row["Deleted"].ToUpper() == "Y")
				{
					continue;
				}
				for (int i = 0; i < DataTables.Int(row, "Count"); ++i)
				{
					int shopTableID = DataTables.Int(row, "ShopTableID_" + i);
					if (account.PurchaseCounts.ContainsKey(shopTableID) == false)
					{
						products.Add(new SequentialShopProduct { SequentialShopProductTableID = DataTables.Int(row, "SequentialShopProductTableID"), ShopTableID = shopTableID });
						break;
					}
				}
			}
			return products.ToArray();
		}

		/// <summary>
		/// The first survey of SurveyTable the account has not answered, else none (-1).
		/// </summary>
		private static int OpenSurvey(Account account)
		{
			foreach (Dictionary<string, string> row in DataTables.Rows("SurveyTable"))
			{
				if (account.AnsweredSurveys.Contains(DataTables.Int(row, "SurveyID")) == false)
				{
					return DataTables.Int(row, "SurveyID");
				}
			}
			return SurveyManager.INVALIDE_INDEX;
		}

		/// <summary>
		/// An open survey is answered once; its reward (SurveyRewardTable Value, guessed to be
		/// gems) comes by mail.
		/// </summary>
		private SurveyAnswerConfirmPacket SurveyAnswer(Account account, int surveyID)
		{
			SurveyAnswerConfirmPacket reply = new SurveyAnswerConfirmPacket { MailBoxInfos = new MailBoxInfo[0] };
			if (surveyID != OpenSurvey(account))
			{
				reply.Result = (SurveyAnswerConfirmPacket.ResultType)ErrorNotReached;
				return reply;
			}
			account.AnsweredSurveys.Add(surveyID);
			Dictionary<string, string> reward = DataTables.Find("SurveyRewardTable", "SurveyID", surveyID.ToString());
			if (reward != null)
			{
				reply.MailBoxInfos = new[] { account.AddMail(MailType.Gem, DataTables.Int(reward, "Value"), 1, SurveyMailTitle) };
			}
			return reply;
		}

		/// <summary>
		/// A payload for a Cash product, which the store hands back with the purchase.
		/// </summary>
		private IAPStartConfirmPacket IAPStart(Account account, int shopTableID)
		{
			Dictionary<string, string> row = FindShopRow(shopTableID);
			if (row == null || Enum(row, "Purchase_Type", PurchaseType.None) != PurchaseType.Cash)
			{
				return new IAPStartConfirmPacket { Result = (IAPStartConfirmPacket.ResultType)ErrorNoSuchProduct };
			}
			long payload = NewKey();
			account.IAPPayloads[payload] = shopTableID;
			return new IAPStartConfirmPacket { Payload = payload };
		}

		/// <summary>
		/// Only a purchase the store reports paid, with a payload this server handed out, gives the
		/// product; any other is refused. Either way the receipt is done with.
		/// </summary>
		private IAPEndConfirmPacket IAPEnd(Account account, PurchaseResult purchase)
		{
			int shopTableID;
			IAPEndConfirmPacket reply = new IAPEndConfirmPacket { DeleteReceipt = true, ResultProduct = ResultProduct(account) };
			if (account.IAPPayloads.TryGetValue(purchase.Payload, out shopTableID) == false || purchase.Success == false)
			{
				reply.Result = (IAPEndConfirmPacket.ResultType)ErrorNotPaid;
				return reply;
			}
			account.IAPPayloads.Remove(purchase.Payload);
			int bought;
			account.PurchaseCounts.TryGetValue(shopTableID, out bought);
			account.PurchaseCounts[shopTableID] = bought + 1;
			reply.ShopTableID = shopTableID;
			reply.ResultProduct = GiveProduct(account, FindShopRow(shopTableID));
			return reply;
		}

		/// <summary>
		/// Takes one mail out of the box and gives what it holds.
		/// </summary>
		private MailItemReceiveConfirmPacket ReceiveMail(Account account, long mailNO)
		{
			MailBoxInfo mail = account.Mails.Find(m => m.MailNO == mailNO);
			MailItemReceiveConfirmPacket reply = new MailItemReceiveConfirmPacket { MailNO = mailNO, TicketCount = -1 };
			List<StackInventoryItem> stacks = new List<StackInventoryItem>();
			if (mail == null || GiveMail(account, mail, stacks) == false)
			{
				reply.Result = (MailItemReceiveConfirmPacket.ResultType)ErrorNoSuchMail;
			}
			else if (mail.MailType == MailType.PVE_TICKET)
			{
				reply.TicketCount = account.UserTicketInfos[PveTickets(account)].TicketCount;
				reply.RemainTime = account.UserTicketInfos[PveTickets(account)].RemainSec;
			}
			reply.Gold = account.Gold;
			reply.Gem = account.Gem;
			CreatureInfo creature = account.FindCreature(account.SelectedClassID);
			reply.Level = creature != null ? creature.Level : new Level(1);
			reply.Exp = creature != null ? creature.Exp : new Exp(0);
			reply.InventoryItem = new InventoryItem[0];
			reply.StackInventoryItem = stacks.ToArray();
			// The client takes these as the totals it now has.
			reply.SkillPoint = account.SelectedInventory != null ? account.SelectedInventory.SP : 0;
			reply.HonorPoint = account.HonorPoint;
			return reply;
		}

		/// <summary>
		/// A rune-choice mail is taken with the rune at the chosen position of its SelectedRuneTable row,
		/// which goes to the selected character's bag.
		/// </summary>
		private SelectedRuneConfirmPacket SelectedRune(Account account, SelectedRuneRequestPacket request)
		{
			MailBoxInfo mail = account.Mails.Find(m => m.MailNO == request.MailNO && m.MailType == MailType.SelectedRune);
			Dictionary<string, string> row = mail == null ? null : DataTables.Find("SelectedRuneTable", "SelectedRuneID", mail.MailTypeValue.ToString());
			if (row == null || request.Position >= DataTables.Int(row, "Count") || account.SelectedInventory == null)
			{
				return new SelectedRuneConfirmPacket { Result = (SelectedRuneConfirmPacket.ResultType)ErrorNoSuchMail, StackInventoryItem = new StackInventoryItem(StackItemTableID.Invalid, 0, 0) };
			}
			account.Mails.Remove(mail);
			StackItemTableID rune = new StackItemTableID(DataTables.Int(row, "StackItemTableID_" + request.Position));
			return new SelectedRuneConfirmPacket { StackInventoryItem = GiveStackItem(account.SelectedInventory, rune, mail.StackCount) };
		}

		/// <summary>
		/// Takes every mail of a mail box tab that gives goods here.
		/// </summary>
		private MailItemReceiveAllConfirmPacket ReceiveAllMail(Account account, MailBoxCategory category)
		{
			List<long> taken = new List<long>();
			List<StackInventoryItem> stacks = new List<StackInventoryItem>();
			foreach (MailBoxInfo mail in account.Mails.ToArray())
			{
				if (CategoryOf(mail.MailType) == category && GiveMail(account, mail, stacks))
				{
					taken.Add(mail.MailNO);
				}
			}
			CreatureInfo creature = account.FindCreature(account.SelectedClassID);
			int pve = PveTickets(account);
			return new MailItemReceiveAllConfirmPacket
			{
				TicketCount = pve < 0 ? 0 : account.UserTicketInfos[pve].TicketCount,
				RemainTime = pve < 0 ? 0 : account.UserTicketInfos[pve].RemainSec,
				Gold = account.Gold,
				Gem = account.Gem,
				StackInventoryItem = stacks.ToArray(),
				DeleteMailNOs = taken.ToArray(),
				SkillPoint = account.SelectedInventory != null ? account.SelectedInventory.SP : 0,
				HonorPoint = account.HonorPoint,
				Level = creature != null ? creature.Level : new Level(1),
				Exp = creature != null ? creature.Exp : new Exp(0),
			};
		}

		private static MailBoxCategory CategoryOf(MailType type)
		{
			switch (type)
			{
				case MailType.PVE_TICKET:
					return MailBoxCategory.Tickets;
				case MailType.Gold:
				case MailType.Gem:
				case MailType.PurchaseGem:
				case MailType.HonorPoint:
				case MailType.Akkad:
				case MailType.Exp:
				case MailType.SkillPoint:
				case MailType.RoyalRankExp:
				case MailType.PackageItemTable:
					return MailBoxCategory.Presents;
				default:
					return MailBoxCategory.Gachas;
			}
		}

		/// <summary>
		/// Gives the gold, gems, PVE tickets or stack items (the selected character's; the stack's new total
		/// joins stacks) a mail holds and takes it out of the box; false for a mail whose goods this
		/// stand-in cannot give, which stays.
		/// </summary>
		private static bool GiveMail(Account account, MailBoxInfo mail, List<StackInventoryItem> stacks)
		{
			switch (mail.MailType)
			{
				case MailType.Gold:
					account.Gold = new Gold(account.Gold.m_value + mail.MailTypeValue);
					break;
				case MailType.Gem:
				case MailType.PurchaseGem:
					account.Gem = new Gem(account.Gem.m_value + mail.MailTypeValue);
					break;
				case MailType.PVE_TICKET:
					int pve = PveTickets(account);
					if (pve < 0)
					{
						return false;
					}
					account.UserTicketInfos[pve].TicketCount += mail.MailTypeValue;
					break;
				case MailType.StackItem:
					if (account.SelectedInventory == null || mail.MailTypeValue <= 0)
					{
						return false;
					}
					StackInventoryItem stack = GiveStackItem(account.SelectedInventory, new StackItemTableID(mail.MailTypeValue), mail.StackCount);
					stacks.RemoveAll(s => s.StackItemTableID == stack.StackItemTableID);
					stacks.Add(stack);
					break;
				default:
					return false;
			}
			account.Mails.Remove(mail);
			return true;
		}

		/// <summary>
		/// The index of the account's PVE tickets among its UserTicketInfos, -1 when it has none.
		/// </summary>
		private static int PveTickets(Account account)
		{
			return account.UserTicketInfos == null ? -1 : Array.FindIndex(account.UserTicketInfos, t => t.UserTicketType == UserTicketType.PVE);
		}

		private Account FindAccount(UserID userID)
		{
			return m_accounts.Find(a => a.UserID == userID);
		}

		private static FriendInfo MakeFriendInfo(Account owner, Account friend)
		{
			CreatureInfo creature = friend.FindCreature(friend.SelectedClassID) ?? (friend.Creatures.Count > 0 ? friend.Creatures[0] : null);
			FriendInfo info = new FriendInfo
			{
				UserID = friend.UserID,
				ClassID = new ClassID(creature != null ? creature.ClassID : 0),
				Level = creature != null ? creature.Level : new Level(1),
				UserName = friend.UserName,
				CreatureName = creature != null ? creature.CreatureName : string.Empty,
				IsOnline = friend.SelectedClassID != -1,
				VillageID = friend.VillageID,
				GuildID = GuildID.Invalid,
				GuildName = string.Empty,
			};
			DateTime sentAt;
			if (owner.TicketSentAt.TryGetValue(friend.UserID, out sentAt))
			{
				info.RemainSec = Math.Max(0, TicketSendCoolSeconds - (int)(DateTime.UtcNow - sentAt).TotalSeconds);
				info.IsSend = info.RemainSec > 0;
			}
			return info;
		}

		private FriendInfo[] FriendInfos(Account owner, List<UserID> userIDs)
		{
			List<FriendInfo> infos = new List<FriendInfo>();
			foreach (UserID userID in userIDs)
			{
				Account friend = FindAccount(userID);
				if (friend != null)
				{
					infos.Add(MakeFriendInfo(owner, friend));
				}
			}
			return infos.ToArray();
		}

		/// <summary>
		/// Other accounts with a character that are not yet friends or invited either way.
		/// </summary>
		private RandomFriendConfirmPacket RandomFriends(Account account)
		{
			List<RandomFriendInfo> infos = new List<RandomFriendInfo>();
			foreach (Account other in m_accounts)
			{
				if (other == account || other.Creatures.Count == 0 || account.Friends.Contains(other.UserID)
					|| account.SentInvites.Contains(other.UserID) || account.ReceivedInvites.Contains(other.UserID))
				{
					continue;
				}
				FriendInfo info = MakeFriendInfo(account, other);
				infos.Add(new RandomFriendInfo { UserID = info.UserID, ClassID = info.ClassID, Level = info.Level, UserName = info.UserName, CreatureName = info.CreatureName });
			}
			return new RandomFriendConfirmPacket { RandomFriendInfos = infos.ToArray() };
		}

		private FriendInviteConfirmPacket FriendInvite(Account account, UserID userID)
		{
			Account invitee = FindAccount(userID);
			if (invitee == null || invitee == account || account.Friends.Contains(userID) || account.SentInvites.Contains(userID))
			{
				return new FriendInviteConfirmPacket { Result = (FriendInviteConfirmPacket.ResultType)ErrorFriendRefused };
			}
			account.SentInvites.Add(userID);
			invitee.ReceivedInvites.Add(account.UserID);
			SendNow(invitee, new FriendInviteNotifyPacket { FriendInfo = MakeFriendInfo(invitee, account) });
			return new FriendInviteConfirmPacket { FriendInfo = MakeFriendInfo(account, invitee) };
		}

		private int FriendAccept(Account account, UserID userID)
		{
			Account inviter = FindAccount(userID);
			if (inviter == null || account.ReceivedInvites.Remove(userID) == false)
			{
				return ErrorFriendRefused;
			}
			inviter.SentInvites.Remove(account.UserID);
			account.Friends.Add(userID);
			inviter.Friends.Add(account.UserID);
			SendNow(inviter, new FriendAcceptNotifyPacket { FriendInfo = MakeFriendInfo(inviter, account) });
			return 0;
		}

		/// <summary>
		/// Drops the invite the inviter sent the invitee (cancelled by either side); the other side
		/// hears of it.
		/// </summary>
		private int DropInvite(Account inviter, Account invitee, bool byInviter)
		{
			if (inviter == null || invitee == null || inviter.SentInvites.Remove(invitee.UserID) == false)
			{
				return ErrorFriendRefused;
			}
			invitee.ReceivedInvites.Remove(inviter.UserID);
			if (byInviter)
			{
				SendNow(invitee, new FriendInviteCanceledNotifyPacket { TargetUserID = inviter.UserID, IsSentInvite = false });
			}
			else
			{
				SendNow(inviter, new FriendInviteCanceledNotifyPacket { TargetUserID = invitee.UserID, IsSentInvite = true });
			}
			return 0;
		}

		private int FriendDelete(Account account, UserID userID)
		{
			Account friend = FindAccount(userID);
			if (friend == null || account.Friends.Remove(userID) == false)
			{
				return ErrorFriendRefused;
			}
			friend.Friends.Remove(account.UserID);
			SendNow(friend, new FriendDeletedNotifyPacket { FriendUserID = account.UserID });
			return 0;
		}

		/// <summary>
		/// A friend gets one PVE ticket by mail, once a day from each friend.
		/// </summary>
		private int SendTicket(Account account, UserID userID)
		{
			Account friend = FindAccount(userID);
			DateTime sentAt;
			if (friend == null || account.Friends.Contains(userID) == false
				|| (account.TicketSentAt.TryGetValue(userID, out sentAt) && (DateTime.UtcNow - sentAt).TotalSeconds < TicketSendCoolSeconds))
			{
				return ErrorFriendRefused;
			}
			account.TicketSentAt[userID] = DateTime.UtcNow;
			MailBoxInfo mail = friend.AddMail(MailType.PVE_TICKET, 1, 1, TicketMailTitle);
			friend.UnsentMails.Add(mail);
			mail.SenderUserID = account.UserID;
			mail.SenderName = account.UserName;
			return 0;
		}

		/// <summary>
		/// Another account by its (knightage) name or one of its characters' names.
		/// </summary>
		private SearchUserNameConfirmPacket SearchUserName(Account account, string name)
		{
			Account found = m_accounts.Find(a => a != account && a.Creatures.Count > 0
				&& (a.UserName == name || a.Creatures.Exists(c => c.CreatureName == name)));
			if (found == null)
			{
				return new SearchUserNameConfirmPacket { Success = false, ToFriendInfo = new FriendInfo { UserName = string.Empty, CreatureName = string.Empty, GuildName = string.Empty } };
			}
			return new SearchUserNameConfirmPacket { Success = true, ToFriendInfo = MakeFriendInfo(account, found) };
		}
	}
}
