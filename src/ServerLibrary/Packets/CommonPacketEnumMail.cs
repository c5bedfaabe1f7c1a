/*
 * Mail packets exchanged between client and server. A new-mail request is answered with
 * MailBoxInfo entries and attendance info. A receive request for one mail (by MailNO) or for a
 * whole mailbox category is answered by a confirm. That confirm carries currency, honor, ticket,
 * skill point, item, experience, level and royal rank values. The receive-all confirm also carries
 * a list of mail numbers (DeleteMailNOs). Every confirm here treats only result code 0 as success
 * and returns the raw result code as its MessageIndex.
 */
using ServerLibrary;
using Assets.Script.Common;

namespace ServerLibrary.Packets
{
	// Arbitary
	class MailItemReceiveRequestAllPacket : AbstractRequestPacket, IPacket
	{
		/// <summary>
		/// Selects the mailbox category that the receive-all request applies to.
		/// </summary>
		public MailBoxCategory MailBoxCategory;
		
		public PacketID ID { get { return PacketID.MailItemReciveAllRequest; } }
	} // class MailItemReceiveRequestAllPacket

	// Arbitary
	class MailItemReceiveAllConfirmPacket: IPacket
	{
		public PacketID ID { get { return PacketID.MailItemReciveAllConfirm; } }
		
		/// <summary>
		/// Only SUCCESS is declared, so any other value received arrives as an undeclared numeric
		/// code. MessageIndex passes that code through unchanged.
		/// </summary>
		public enum ResultType
 		{
    		SUCCESS = 0, // success
		}
		
		public ResultType Result;
		
		public Gold Gold;
		public Gem Gem; 
		public int HonorPoint;
		public int TicketCount;
		public int RemainTime; // >0이면 timeTicket이 해당 초 뒤에 1 증가   
		public int Akkad;
		public StackInventoryItem[] StackInventoryItem;

		/// <summary>
		/// Unlike the single-mail confirm, this receive-all form reports no MailNO, only this list
		/// of mail numbers.
		/// </summary>
		public long[]	DeleteMailNOs;

		public int SkillPoint;
		
		public Exp		Exp;
		public Level	Level;
		
		public long RoyalRankExp; // 로얄 랭킹 보상
		
		public bool IsSuccess
		{
			get { return (this.Result == ResultType.SUCCESS); }
		}
		
		public int MessageIndex
		{
			get { return (int)Result; }
		}
	} // class MailItemReceiveAllConfirmPacket : IPacket


	// Arbitary
	class MailItemReceiveConfirmPacket: IPacket
	{
		public PacketID ID { get { return PacketID.MailItemReciveConfirm; } }
		
		public enum ResultType
 		{
    		SUCCESS = 0, // success
		}
		
		public ResultType Result;
		
		/// <summary>
		/// Uses the same long mail number type as MailItemReceiveRequestPacket and MailBoxInfo.
		/// </summary>
		public long MailNO;
		
		public Gold Gold;
		public Gem Gem; 
		public int HonorPoint;
		public InventoryItem[] InventoryItem;
		public int TicketCount;
		public int RemainTime; // >0이면 timeTicket이 해당 초 뒤에 1 증가   
		public StackInventoryItem[] StackInventoryItem;
		public int Akkad;

		public int SkillPoint;
		
		public Exp		Exp;
		public Level	Level;
		
		public long RoyalRankExp; // 로얄 랭킹 보상
		
		public bool IsSuccess
		{
			get { return (this.Result == ResultType.SUCCESS); }
		}
		
		public int MessageIndex
		{
			get { return (int)Result; }
		}
	} // class MailItemReceiveConfirmPacket : IPacket


	// Arbitary
	class MailItemReceiveRequestPacket: AbstractRequestPacket, IPacket
	{
		public long MailNO;
		
		public PacketID ID { get { return PacketID.MailItemReciveRequest; } }
	} // class MailItemReceiveRequestPacket


	// login
	class NewMailConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public PacketID ID { get { return PacketID.NewMailConfirm; } }
		
		public enum ResultType
		{
			SUCCESS = 0, // success
		}
		
		public ResultType Result;
		
		public MailBoxInfo[] MailBoxInfos;
		/// <summary>
		/// Reuses the AttendInfo type nested in AuthorizeConfirmPacket, so changing that type also
		/// changes what this packet carries.
		/// </summary>
		public AuthorizeConfirmPacket.AttendInfo[] PurchaseAttendInfos;

		public bool IsSuccess
		{
			get { return Result == ResultType.SUCCESS; }
		}

		public int MessageIndex
		{
			get { return (int)Result; }
		}
	} // class NewMailConfirmPacket : IPacket, ISuccessCheckPacket


	// login
	class NewMailRequestPacket: AbstractRequestPacket, IPacket
	{
		public PacketID ID { get { return PacketID.NewMailRequest; } }
	} // class NewMailRequestPacket


	/// <summary>
	/// One mailbox entry as listed in NewMailConfirmPacket.MailBoxInfos. It is plain public fields
	/// with no validation or defaults beyond the language's.
	/// </summary>
	public class MailBoxInfo
	{
		public long MailNO;
		public UserID SenderUserID;
		public string SenderName;
		public RecieveType RecieveType;
		public MailType MailType;
		public int MailTypeValue;
		public int StackCount;
		public int RemainSec;
		public int StringIndex;
		public string Msg;
		public PeriodType PeriodType;
		public long DeleteTime;
		public long RegTime;
	} // public class MailBoxInfo
} // namespace ServerLibrary.Packets
