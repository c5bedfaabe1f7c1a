/*
 * Holds the guild and agit-shop request, confirm and notify packets. Requests derive
 * AbstractRequestPacket. Confirms implement ISuccessCheckPacket, turning their Result enum into
 * IsSuccess and a numeric MessageIndex. Notifies carry data with no Result. Each class has a
 * public parameterless constructor and public fields, so members keep their default values until
 * assigned.
 */
namespace ServerLibrary.Packets.Guild
{
	/// <summary>
	/// ShopTableID selects the shop; the matching confirm also carries a ShopTableID together with
	/// RemainSec.
	/// </summary>
	public class AgitShopActiveRquestPacket : AbstractRequestPacket, IPacket
	{
		public int ShopTableID;

		public AgitShopActiveRquestPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.AgitShopActiveRquest;
			}
		}
	}

	public class AgitShopActiveConfirmPacket : IPacket, ISuccessCheckPacket
	{
		/// <summary>
		/// Only SUCCESS = 0 is declared, but an enum field can hold any int: a Result of 3 gives
		/// IsSuccess false and MessageIndex 3, so undeclared values act as failure codes.
		/// </summary>
		public enum ResultType
		{
			SUCCESS = 0,
		}
		/// <summary>
		/// Defaults to 0, which is SUCCESS, so a freshly constructed confirm reports IsSuccess true
		/// until Result is assigned.
		/// </summary>
		public ResultType Result;

		/// <summary>
		/// GuildGold is a plain int here, while TotalGem uses the Gem struct; a default TotalGem
		/// holds 0, not Gem.Invalid.
		/// </summary>
		public int GuildGold;
		public Gem TotalGem;
		public int RemainSec;
		public int ShopTableID;

		public AgitShopActiveConfirmPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.AgitShopActiveConfirm;
			}
		}

		public bool IsSuccess
		{
			get
			{
				// Compares with SUCCESS only, so any other stored value counts as failure.
				return Result == ResultType.SUCCESS;
			}
		}

		public int MessageIndex
		{
			get
			{
				// The cast yields the raw enum number, 0 on success, exposed as the message index.
				return (int)Result;
			}
		}
	}

	public class GuildAcceptCancelRequestPacket : AbstractRequestPacket, IPacket
	{
		public UserID UserID;

		public GuildAcceptCancelRequestPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildAcceptCancelRequest;
			}
		}
	}

	public class GuildAcceptCancelConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}
		public ResultType Result;

		public GuildAcceptCancelConfirmPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildAcceptCancelConfirm;
			}
		}

		public bool IsSuccess
		{
			get
			{
				return Result == ResultType.SUCCESS;
			}
		}

		public int MessageIndex
		{
			get
			{
				return (int)Result;
			}
		}
	}

	/// <summary>
	/// A notify, not a confirm: it has no Result or IsSuccess, only the guild name, the GuildID and
	/// the emblem mini info.
	/// </summary>
	public class GuildAcceptNotifyPacket : IPacket
	{
		public string GuildName;
		public GuildID GuildID;
		public GuildEmblemMiniInfo GuildEmblemMiniInfo;

		public GuildAcceptNotifyPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildAcceptNotify;
			}
		}
	}

	public class GuildAcceptRequestPacket : AbstractRequestPacket, IPacket
	{
		public UserID UserID;

		public GuildAcceptRequestPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildAcceptRequest;
			}
		}
	}

	public class GuildAcceptConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}
		public ResultType Result;

		/// <summary>
		/// Null until assigned; readers must tell a null array apart from an empty one.
		/// </summary>
		public GuildMemberInfo[] GuildMemberInfos;

		public GuildAcceptConfirmPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildAcceptConfirm;
			}
		}

		public bool IsSuccess
		{
			get
			{
				return Result == ResultType.SUCCESS;
			}
		}

		public int MessageIndex
		{
			get
			{
				return (int)Result;
			}
		}
	}

	/// <summary>
	/// Declares no fields of its own; the request body is whatever AbstractRequestPacket carries.
	/// </summary>
	public class GuildAttendRequestPacket : AbstractRequestPacket, IPacket
	{
		public GuildAttendRequestPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildAttendRequest;
			}
		}
	}

	public class GuildAttendConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}
		public ResultType Result;

		/// <summary>
		/// Both ticket values are plain ints and read 0 if the confirm is sent without assigning
		/// them.
		/// </summary>
		public int TicketCount;
		public int TicketRemainTime;

		public GuildAttendConfirmPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildAttendConfirm;
			}
		}

		public bool IsSuccess
		{
			get
			{
				return Result == ResultType.SUCCESS;
			}
		}

		public int MessageIndex
		{
			get
			{
				return (int)Result;
			}
		}
	}

	public class GuildAttendRewardRequestPacket : AbstractRequestPacket, IPacket
	{
		public GuildAttendRewardRequestPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildAttendRewardRequest;
			}
		}
	}

	public class GuildAttendRewardConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}
		public ResultType Result;

		/// <summary>
		/// Mailbox entries returned with the attendance reward; null by default.
		/// </summary>
		public MailBoxInfo[] MailBoxInfos;

		public GuildAttendRewardConfirmPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildAttendRewardConfirm;
			}
		}

		public bool IsSuccess
		{
			get
			{
				return Result == ResultType.SUCCESS;
			}
		}

		public int MessageIndex
		{
			get
			{
				return (int)Result;
			}
		}
	}

	/// <summary>
	/// Notify carrying one chat line with sender identity and display fields; the string fields
	/// default to null and ChatTitleID to 0.
	/// </summary>
	public class GuildChattingNotifyPacket : IPacket
	{
		public UserID UserID;
		public ClassID ClassID;
		public string UserName;
		public string CreatureName;
		public int ChatTitleID;
		public string Msg;

		public GuildChattingNotifyPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildChattingNotify;
			}
		}
	}

	public class GuildContributionRewardRequestPacket : AbstractRequestPacket, IPacket
	{
		public GuildContributionRewardRequestPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildContributionRewardRequest;
			}
		}
	}

	public class GuildContributionRewardConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}
		public ResultType Result;

		/// <summary>
		/// RewardID comes back together with the mailbox entries; the defaults are 0 and null.
		/// </summary>
		public int RewardID;
		public MailBoxInfo[] MailBoxInfos;

		public GuildContributionRewardConfirmPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildContributionRewardConfirm;
			}
		}

		public bool IsSuccess
		{
			get
			{
				return Result == ResultType.SUCCESS;
			}
		}

		public int MessageIndex
		{
			get
			{
				return (int)Result;
			}
		}
	}

	public class GuildCreateRequestPacket : AbstractRequestPacket, IPacket
	{
		public string GuildName;
		/// <summary>
		/// The prove method is set at creation and can later be changed through
		/// GuildProveMethodChangeRequestPacket.
		/// </summary>
		public GuildProveMethod GuildProveMethod;

		public GuildCreateRequestPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildCreateRequest;
			}
		}
	}

	public class GuildCreateConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}
		public ResultType Result;

		public GuildInfo GuildInfo;
		public GuildMemberInfo[] GuildMemberInfos;
		/// <summary>
		/// Uses the Gold struct, so an unassigned value equals Gold.Zero, not Gold.Invalid.
		/// </summary>
		public Gold Gold;

		public GuildCreateConfirmPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildCreateConfirm;
			}
		}

		public bool IsSuccess
		{
			get
			{
				return Result == ResultType.SUCCESS;
			}
		}

		public int MessageIndex
		{
			get
			{
				return (int)Result;
			}
		}
	}

	public class GuildEmblemChangeRequestPacket : AbstractRequestPacket, IPacket
	{
		public UserID UserID;
		/// <summary>
		/// Sends the full GuildEmblemInfo, whereas GuildAcceptNotifyPacket only carries
		/// GuildEmblemMiniInfo.
		/// </summary>
		public GuildEmblemInfo GuildEmblemInfo;

		public GuildEmblemChangeRequestPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildEmblemChangeRequest;
			}
		}
	}

	public class GuildEmblemChangeConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}
		public ResultType Result;

		/// <summary>
		/// Guild gold as a plain int, unlike the Gold struct field in GuildCreateConfirmPacket.
		/// </summary>
		public int GuildGold;

		public GuildEmblemChangeConfirmPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildEmblemChangeConfirm;
			}
		}

		public bool IsSuccess
		{
			get
			{
				return Result == ResultType.SUCCESS;
			}
		}

		public int MessageIndex
		{
			get
			{
				return (int)Result;
			}
		}
	}

	public class GuildForceLeaveRequestPacket : AbstractRequestPacket, IPacket
	{
		public UserID UserID;

		public GuildForceLeaveRequestPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildForceLeaveRequest;
			}
		}
	}

	public class GuildForceLeaveConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}
		public ResultType Result;

		public GuildForceLeaveConfirmPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildForceLeaveConfirm;
			}
		}

		public bool IsSuccess
		{
			get
			{
				return Result == ResultType.SUCCESS;
			}
		}

		public int MessageIndex
		{
			get
			{
				return (int)Result;
			}
		}
	}

	/// <summary>
	/// Has no fields: the arrival of this packet type is the whole message.
	/// </summary>
	public class GuildForceLeaveNotifyPacket : IPacket
	{
		public GuildForceLeaveNotifyPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildForceLeaveNotify;
			}
		}
	}

	public class GuildGetOnlinePartyInviteMemberInfoRequestPacket : AbstractRequestPacket, IPacket
	{
		public GuildGetOnlinePartyInviteMemberInfoRequestPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildGetOnlinePartyInviteMemberInfoRequest;
			}
		}
	}

	public class GuildGetOnlinePartyInviteMemberInfoConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}
		public ResultType Result;

		/// <summary>
		/// Array of UserInfo entries; null until assigned.
		/// </summary>
		public UserInfo[] UserInfos;

		public GuildGetOnlinePartyInviteMemberInfoConfirmPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildGetOnlinePartyInviteMemberInfoConfirm;
			}
		}

		public bool IsSuccess
		{
			get
			{
				return Result == ResultType.SUCCESS;
			}
		}

		public int MessageIndex
		{
			get
			{
				return (int)Result;
			}
		}
	}

	public class GuildGradeChangeRequestPacket : AbstractRequestPacket, IPacket
	{
		public UserID UserID;
		/// <summary>
		/// Pairs the target UserID with the GuildMemberGrade to apply.
		/// </summary>
		public GuildMemberGrade GuildMemberGrade;

		public GuildGradeChangeRequestPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildGradeChangeRequest;
			}
		}
	}

	public class GuildGradeChangeConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}
		public ResultType Result;

		public GuildGradeChangeConfirmPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildGradeChangeConfirm;
			}
		}

		public bool IsSuccess
		{
			get
			{
				return Result == ResultType.SUCCESS;
			}
		}

		public int MessageIndex
		{
			get
			{
				return (int)Result;
			}
		}
	}

	public class GuildInfoRequestPacket : AbstractRequestPacket, IPacket
	{
		public GuildID GuildID;
		/// <summary>
		/// IsAttend travels in the request and appears again as a field of GuildInfoConfirmPacket.
		/// </summary>
		public bool IsAttend;

		public GuildInfoRequestPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildInfoRequest;
			}
		}
	}

	public class GuildInfoConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}
		public ResultType Result;

		public GuildInfo GuildInfo;
		public GuildMemberInfo[] GuildMemberInfos;
		/// <summary>
		/// Carries three separate payloads: the guild summary, the member list and the acceptance
		/// entries; each array stays null until assigned.
		/// </summary>
		public GuildAcceptInfo[] GuildAcceptInfos;

		public bool IsAttend;

		public GuildInfoConfirmPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildInfoConfirm;
			}
		}

		public bool IsSuccess
		{
			get
			{
				return Result == ResultType.SUCCESS;
			}
		}

		public int MessageIndex
		{
			get
			{
				return (int)Result;
			}
		}
	}

	/// <summary>
	/// Notify bundling the guild gold, level and experience with the same RemainSec and ShopTableID
	/// pair found in AgitShopActiveConfirmPacket.
	/// </summary>
	public class GuildInfoUpdateNotifyPacket : IPacket
	{
		public UserID UserID;
		public GuildID GuildID;
		public int GuildGold;
		public GuildLevel GuildLevel;
		public GuildExp GuildExp;

		public int RemainSec;
		public int ShopTableID;

		public GuildInfoUpdateNotifyPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildInfoUpdateNotify;
			}
		}
	}

	public class GuildInsertNoticeBoardRequestPacket : AbstractRequestPacket, IPacket
	{
		public string Message;

		public GuildInsertNoticeBoardRequestPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildInsertNoticeBoardRequest;
			}
		}
	}

	public class GuildInsertNoticeBoardConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}
		public ResultType Result;

		/// <summary>
		/// Returns the notice-board list, the same element type GuildNoticeBoardConfirmPacket
		/// carries.
		/// </summary>
		public GuildNoticeBoardInfo[] GuildNoticeBoardInfos;

		public GuildInsertNoticeBoardConfirmPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildInsertNoticeBoardConfirm;
			}
		}

		public bool IsSuccess
		{
			get
			{
				return Result == ResultType.SUCCESS;
			}
		}

		public int MessageIndex
		{
			get
			{
				return (int)Result;
			}
		}
	}

	public class GuildJoinCancelRequestPacket : AbstractRequestPacket, IPacket
	{
		/// <summary>
		/// Names the guild whose pending join is cancelled; GuildJoinRequestPacket uses the same
		/// single GuildID field.
		/// </summary>
		public GuildID GuildID;

		public GuildJoinCancelRequestPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildJoinCancelRequest;
			}
		}
	}

	public class GuildJoinCancelConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}
		public ResultType Result;

		public GuildJoinCancelConfirmPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildJoinCancelConfirm;
			}
		}

		public bool IsSuccess
		{
			get
			{
				return Result == ResultType.SUCCESS;
			}
		}

		public int MessageIndex
		{
			get
			{
				return (int)Result;
			}
		}
	}

	public class GuildJoinInfoRequestPacket : AbstractRequestPacket, IPacket
	{
		public GuildJoinInfoRequestPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildJoinInfoRequest;
			}
		}
	}

	public class GuildJoinInfoConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}
		public ResultType Result;

		public GuildJoinInfo[] GuildJoinInfos;

		public GuildJoinInfoConfirmPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildJoinInfoConfirm;
			}
		}

		public bool IsSuccess
		{
			get
			{
				return Result == ResultType.SUCCESS;
			}
		}

		public int MessageIndex
		{
			get
			{
				return (int)Result;
			}
		}
	}

	public class GuildJoinRequestPacket : AbstractRequestPacket, IPacket
	{
		public GuildID GuildID;

		public GuildJoinRequestPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildJoinRequest;
			}
		}
	}

	public class GuildJoinConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}
		public ResultType Result;

		public GuildProveMethod GuildProveMethod;
		public GuildInfo GuildInfo;
		public GuildMemberInfo[] GuildMemberInfos;
		/// <summary>
		/// The field GuildJoinInfo is an array of GuildJoinInfo entries, the element type
		/// GuildJoinInfoConfirmPacket returns as GuildJoinInfos.
		/// </summary>
		public GuildJoinInfo[] GuildJoinInfo;

		public GuildJoinConfirmPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildJoinConfirm;
			}
		}

		public bool IsSuccess
		{
			get
			{
				return Result == ResultType.SUCCESS;
			}
		}

		public int MessageIndex
		{
			get
			{
				return (int)Result;
			}
		}
	}

	public class GuildLeaderChangeRequestPacket : AbstractRequestPacket, IPacket
	{
		public UserID UserID;

		public GuildLeaderChangeRequestPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildLeaderChangeRequest;
			}
		}
	}

	public class GuildLeaderChangeConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}
		public ResultType Result;

		public GuildLeaderChangeConfirmPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildLeaderChangeConfirm;
			}
		}

		public bool IsSuccess
		{
			get
			{
				return Result == ResultType.SUCCESS;
			}
		}

		public int MessageIndex
		{
			get
			{
				return (int)Result;
			}
		}
	}

	public class GuildLeaveRequestPacket : AbstractRequestPacket, IPacket
	{
		public GuildLeaveRequestPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildLeaveRequest;
			}
		}
	}

	public class GuildLeaveConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}
		public ResultType Result;

		public GuildLeaveConfirmPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildLeaveConfirm;
			}
		}

		public bool IsSuccess
		{
			get
			{
				return Result == ResultType.SUCCESS;
			}
		}

		public int MessageIndex
		{
			get
			{
				return (int)Result;
			}
		}
	}

	public class GuildNameChangeRequestPacket : AbstractRequestPacket, IPacket
	{
		/// <summary>
		/// The new name travels as a plain string, the same way GuildCreateRequestPacket and
		/// GuildSearchRequestPacket send theirs.
		/// </summary>
		public string GuildName;

		public GuildNameChangeRequestPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildNameChangeRequest;
			}
		}
	}

	public class GuildNameChangeConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}
		public ResultType Result;

		/// <summary>
		/// A Gem value returned alongside Result; an unassigned struct holds 0.
		/// </summary>
		public Gem Gem;

		public GuildNameChangeConfirmPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildNameChangeConfirm;
			}
		}

		public bool IsSuccess
		{
			get
			{
				return Result == ResultType.SUCCESS;
			}
		}

		public int MessageIndex
		{
			get
			{
				return (int)Result;
			}
		}
	}

	public class GuildNoticeBoardRequestPacket : AbstractRequestPacket, IPacket
	{
		public GuildNoticeBoardRequestPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildNoticeBoardRequest;
			}
		}
	}

	public class GuildNoticeBoardConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}
		public ResultType Result;

		/// <summary>
		/// The lower-case field name is part of the packet's shape, so code reading the list must
		/// use guildNoticeBoardInfos exactly.
		/// </summary>
		public GuildNoticeBoardInfo[] guildNoticeBoardInfos;

		public GuildNoticeBoardConfirmPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildNoticeBoardConfirm;
			}
		}

		public bool IsSuccess
		{
			get
			{
				return Result == ResultType.SUCCESS;
			}
		}

		public int MessageIndex
		{
			get
			{
				return (int)Result;
			}
		}
	}

	public class GuildNotifyChangeRequestPacket : AbstractRequestPacket, IPacket
	{
		/// <summary>
		/// The new text travels as one string; the confirm returns only Result, not the stored
		/// text.
		/// </summary>
		public string Notify;

		public GuildNotifyChangeRequestPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildNotifyChangeRequest;
			}
		}
	}

	public class GuildNotifyChangeConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}
		public ResultType Result;

		public GuildNotifyChangeConfirmPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildNotifyChangeConfirm;
			}
		}

		public bool IsSuccess
		{
			get
			{
				return Result == ResultType.SUCCESS;
			}
		}

		public int MessageIndex
		{
			get
			{
				return (int)Result;
			}
		}
	}

	/// <summary>
	/// Internal and field-free; it carries nothing but its PacketID.
	/// </summary>
	class GuildNotifyUpdateGuildInfoPacket : IPacket
	{
		public GuildNotifyUpdateGuildInfoPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildNotifyUpdateGuildInfo;
			}
		}
	}

	public class GuildProveMethodChangeRequestPacket : AbstractRequestPacket, IPacket
	{
		public GuildProveMethod GuildProveMethod;

		public GuildProveMethodChangeRequestPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildProveMethodChangeRequest;
			}
		}
	}

	public class GuildProveMethodChangeConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}
		public ResultType Result;

		public GuildProveMethodChangeConfirmPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildProveMethodChangeConfirm;
			}
		}

		public bool IsSuccess
		{
			get
			{
				return Result == ResultType.SUCCESS;
			}
		}

		public int MessageIndex
		{
			get
			{
				return (int)Result;
			}
		}
	}

	public class GuildRandomRequestPacket : AbstractRequestPacket, IPacket
	{
		public GuildRandomRequestPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildRandomRequest;
			}
		}
	}

	public class GuildRandomConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}
		public ResultType Result;

		/// <summary>
		/// An array of GuildRandomInfo, while GuildSearchConfirmPacket returns a single
		/// GuildRandomInfo for the searched name.
		/// </summary>
		public GuildRandomInfo[] GuildRandomInfos;

		public GuildRandomConfirmPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildRandomConfirm;
			}
		}

		public bool IsSuccess
		{
			get
			{
				return Result == ResultType.SUCCESS;
			}
		}

		public int MessageIndex
		{
			get
			{
				return (int)Result;
			}
		}
	}

	public class GuildSearchRequestPacket : AbstractRequestPacket, IPacket
	{
		public string GuildName;

		public GuildSearchRequestPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildSearchRequest;
			}
		}
	}

	public class GuildSearchConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}
		public ResultType Result;

		public GuildRandomInfo GuildRandomInfo;

		public GuildSearchConfirmPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildSearchConfirm;
			}
		}

		public bool IsSuccess
		{
			get
			{
				return Result == ResultType.SUCCESS;
			}
		}

		public int MessageIndex
		{
			get
			{
				return (int)Result;
			}
		}
	}

	public class GuildShopOpenNotifyPacket : IPacket
	{
		/// <summary>
		/// Carries only GuildShopInfo; the confirm for an open request carries the same info plus
		/// guild gold and total gems.
		/// </summary>
		public GuildShopInfo GuildShopInfo;

		public GuildShopOpenNotifyPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildShopOpenNotify;
			}
		}
	}

	public class GuildShopOpenRequestPacket : AbstractRequestPacket, IPacket
	{
		/// <summary>
		/// The step is sent as a plain int, 0 if left unassigned.
		/// </summary>
		public int GuildShopOpenStep;

		public GuildShopOpenRequestPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildShopOpenRequest;
			}
		}
	}

	public class GuildShopOpenConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}
		public ResultType Result;

		public GuildShopInfo GuildShopInfo;
		public int GuildGold;
		/// <summary>
		/// TotalGem uses the Gem struct while GuildGold stays an int, matching
		/// AgitShopActiveConfirmPacket.
		/// </summary>
		public Gem TotalGem;

		public GuildShopOpenConfirmPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuildShopOpenConfirm;
			}
		}

		public bool IsSuccess
		{
			get
			{
				return Result == ResultType.SUCCESS;
			}
		}

		public int MessageIndex
		{
			get
			{
				return (int)Result;
			}
		}
	}

}
