// Stands in for the game's servers: what an account keeps of the shop, mail and friends, in memory only.
using System.Collections.Generic;
using ServerLibrary.Packets;

namespace GameServerStandIn
{
	public partial class Account
	{
		public int MileagePoint;
		public byte MileageRewardStep;
		// Purchases made of each shop product.
		public readonly Dictionary<int, int> PurchaseCounts = new Dictionary<int, int>();

		// The shop product each payload handed out by IAPStart is for.
		public readonly Dictionary<long, int> IAPPayloads = new Dictionary<long, int>();

		public int AccrueRewardStep;
		public int AttendCount;
		public readonly List<int> AnsweredSurveys = new List<int>();
		public int NewUserAttendCount;
		public System.DateTime LastAttendDay;
		public int MarblePoint;
		public int MarblePosition;
		public byte MarbleRewardCount;

		public readonly List<MailBoxInfo> Mails = new List<MailBoxInfo>();
		public long LastMailNO;
		// Mail put in the box by another account's request, which the client hears of by NewMail; an
		// account's own requests hand their mail out in their reply.
		public readonly List<MailBoxInfo> UnsentMails = new List<MailBoxInfo>();

		// Friends by user id; invites this account sent and the ones it received.
		public readonly List<UserID> Friends = new List<UserID>();
		public readonly List<UserID> SentInvites = new List<UserID>();
		public readonly List<UserID> ReceivedInvites = new List<UserID>();
		// When a ticket was last sent to each friend.
		public readonly Dictionary<UserID, System.DateTime> TicketSentAt = new Dictionary<UserID, System.DateTime>();

		// A mail whose title is DialogTable's text of that id (a purchase's, received as Purchase: its ShopTableID).
		public MailBoxInfo AddMail(MailType type, int value, int stackCount, int title, RecieveType received = RecieveType.Present)
		{
			MailBoxInfo mail = new MailBoxInfo
			{
				MailNO = ++LastMailNO,
				StringIndex = title,
				RecieveType = received,
				SenderName = string.Empty,
				Msg = string.Empty,
				MailType = type,
				MailTypeValue = value,
				StackCount = stackCount,
				PeriodType = PeriodType.Permanent,
			};
			Mails.Add(mail);
			return mail;
		}
	}
}
