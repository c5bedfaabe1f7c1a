/*
 * Defines the party packets exchanged with the server: requests, confirm replies carrying a result
 * code, and notices from the server. Each class reports a fixed PacketID, and the reader uses that
 * ID to pick which class to build. All confirm packets follow one pattern. IsSuccess is true only
 * when Result equals SUCCESS, which is 0 as the enum's first member. MessageIndex passes the raw
 * Result number on, so any nonzero code reads as a failure and still reaches the caller.
 */
using System.Runtime.CompilerServices;


namespace ServerLibrary.Packets
{
	/// <summary>
	/// Carries the name and options for a new party; PartyUpdateRequestPacket carries the same two
	/// fields under its own ID.
	/// </summary>
	class PartyCreateRequestPacket : AbstractRequestPacket, IPacket
	{
		public PartyCreateRequestPacket() : base()
		{
		}

		public string PartyName;
		public PartyOption PartyOption;

		public PacketID ID
		{
			get { return PacketID.PartyCreateRequest; }
		}
	}

	class PartyCreateConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public PartyCreateConfirmPacket()
		{
		}

		public enum ResultType : int
		{
			SUCCESS
		}

		public ResultType Result;
		/// <summary>
		/// A 64-bit party number, the same type the join and public join requests send as PartyID.
		/// </summary>
		public long PartyID;

		public PacketID ID
		{
			get { return PacketID.PartyCreateConfirm; }
		}

		public bool IsSuccess
		{
			get { return this.Result == ResultType.SUCCESS; }
		}

		public int MessageIndex
		{
			get { return (int)Result; }
		}
	}

	/// <summary>
	/// Carries no fields beyond its ID and whatever its base class holds.
	/// </summary>
	class PartyDelRequestPacket : AbstractRequestPacket, IPacket
	{
		public PartyDelRequestPacket() : base()
		{
		}

		public PacketID ID
		{
			get { return PacketID.PartyDelRequest; }
		}
	}

	class PartyDelConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public PartyDelConfirmPacket()
		{
		}

		public enum ResultType : int
		{
			SUCCESS
		}

		public ResultType Result;

		public PacketID ID
		{
			get { return PacketID.PartyDelConfirm; }
		}

		public bool IsSuccess
		{
			get { return this.Result == ResultType.SUCCESS; }
		}

		public int MessageIndex
		{
			get { return (int)Result; }
		}
	}

	/// <summary>
	/// A notice with no fields, so its ID alone carries the message.
	/// </summary>
	class PartyDelFromServerNotifyPacket : IPacket
	{
		public PartyDelFromServerNotifyPacket()
		{
		}

		public PacketID ID
		{
			get { return PacketID.PartyDelFromServerNotify; }
		}
	}

	class PartyInviteRequestPacket : AbstractRequestPacket, IPacket
	{
		public PartyInviteRequestPacket() : base()
		{
		}

		/// <summary>
		/// Names the user to invite by UserID.
		/// </summary>
		public UserID Invitee;

		public PacketID ID
		{
			get { return PacketID.PartyInviteRequest; }
		}
	}

	class PartyInviteConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public PartyInviteConfirmPacket()
		{
		}

		public enum ResultType : int
		{
			SUCCESS
		}

		public ResultType Result;

		public PacketID ID
		{
			get { return PacketID.PartyInviteConfirm; }
		}

		public bool IsSuccess
		{
			get { return this.Result == ResultType.SUCCESS; }
		}

		public int MessageIndex
		{
			get { return (int)Result; }
		}
	}

	class PartyInviteFromServerNotifyPacket : IPacket
	{
		public PartyInviteFromServerNotifyPacket()
		{
		}

		/// <summary>
		/// Carries a whole PartyInfo rather than just a party number.
		/// </summary>
		public PartyInfo PartyInfo;

		public PacketID ID
		{
			get { return PacketID.PartyInviteFromServerNotify; }
		}
	}

	class PartyJoinRequestPacket : AbstractRequestPacket, IPacket
	{
		public PartyJoinRequestPacket() : base()
		{
		}

		/// <summary>
		/// OwnerID and PartyID together name the party, and IsAccept carries a yes or no answer.
		/// </summary>
		public UserID OwnerID;
		public long PartyID;
		public bool IsAccept;

		public PacketID ID
		{
			get { return PacketID.PartyJoinRequest; }
		}
	}

	class PartyJoinConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public PartyJoinConfirmPacket()
		{
		}

		public enum ResultType : int
		{
			SUCCESS
		}

		public ResultType Result;

		public PacketID ID
		{
			get { return PacketID.PartyJoinConfirm; }
		}

		public bool IsSuccess
		{
			get { return this.Result == ResultType.SUCCESS; }
		}

		public int MessageIndex
		{
			get { return (int)Result; }
		}
	}

	class PartyJoinFromServerNotifyPacket : IPacket
	{
		public PartyJoinFromServerNotifyPacket()
		{
		}

		public bool IsAccept;
		/// <summary>
		/// Carries the invitee's full CreatureInfo alongside the answer.
		/// </summary>
		public CreatureInfo InviteeCreatureInfo;		

		public PacketID ID
		{
			get { return PacketID.PartyJoinFromServerNotify; }
		}
	}

	class PartyListRequestPacket : AbstractRequestPacket, IPacket
	{
		public PartyListRequestPacket() : base()
		{
		}

		public PacketID ID
		{
			get { return PacketID.PartyListRequest; }
		}
	}

	class PartyListConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public PartyListConfirmPacket()
		{
		}

		public enum ResultType : int
		{
			SUCCESS
		}

		public ResultType Result;

		/// <summary>
		/// Each entry pairs party info with a member count.
		/// </summary>
		public PartyInfoWithMemberCount[] PartyList;

		public PacketID ID
		{
			get { return PacketID.PartyListConfirm; }
		}

		public bool IsSuccess
		{
			get { return this.Result == ResultType.SUCCESS; }
		}

		public int MessageIndex
		{
			get { return (int)Result; }
		}
	}

	class PartyMemberAddFromServerNotifyPacket : IPacket
	{
		public PartyMemberAddFromServerNotifyPacket()
		{
		}

		/// <summary>
		/// Member adds and updates carry a full CreatureInfo, while a removal carries only the
		/// UserID.
		/// </summary>
		public CreatureInfo Member;

		public PacketID ID
		{
			get { return PacketID.PartyMemberAddFromServerNotify; }
		}
	}

	class PartyMemberDelFromServerNotifyPacket : IPacket
	{
		public PartyMemberDelFromServerNotifyPacket()
		{
		}

		public UserID UserID;

		public PacketID ID
		{
			get { return PacketID.PartyMemberDelFromServerNotify; }
		}
	}

	class PartyMemberUpdateFromServerNotifyPacket : IPacket
	{
		public PartyMemberUpdateFromServerNotifyPacket()
		{
		}

		public CreatureInfo Member;
		/// <summary>
		/// Tells which kind of change the update reports.
		/// </summary>
		public PartyMemberUpdateReason Reason;

		public PacketID ID
		{
			get { return PacketID.PartyMemberUpdateFromServerNotify; }
		}
	}

	class PartyMemberBanishRequestPacket : AbstractRequestPacket, IPacket
	{
		public PartyMemberBanishRequestPacket() : base()
		{
		}

		/// <summary>
		/// Names the member to remove by UserID.
		/// </summary>
		public UserID UserID;

		public PacketID ID
		{
			get { return PacketID.PartyMemberBanishRequest; }
		}
	}

	class PartyMemberBanishConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public PartyMemberBanishConfirmPacket()
		{
		}

		public enum ResultType : int
		{
			SUCCESS
		}

		public ResultType Result;

		public PacketID ID
		{
			get { return PacketID.PartyMemberBanishConfirm; }
		}

		public bool IsSuccess
		{
			get { return this.Result == ResultType.SUCCESS; }
		}

		public int MessageIndex
		{
			get { return (int)Result; }
		}
	}

	/// <summary>
	/// Carries no fields, because leaving needs no target.
	/// </summary>
	class PartyMemberLeaveRequestPacket : AbstractRequestPacket, IPacket
	{
		public PartyMemberLeaveRequestPacket() : base()
		{
		}

		public PacketID ID
		{
			get { return PacketID.PartyMemberLeaveRequest; }
		}
	}

	class PartyMemberLeaveConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public PartyMemberLeaveConfirmPacket()
		{
		}

		public enum ResultType : int
		{
			SUCCESS
		}

		public ResultType Result;

		public PacketID ID
		{
			get { return PacketID.PartyMemberLeaveConfirm; }
		}

		public bool IsSuccess
		{
			get { return this.Result == ResultType.SUCCESS; }
		}

		public int MessageIndex
		{
			get { return (int)Result; }
		}
	}

	class PartyPublicJoinAcceptRequestPacket : AbstractRequestPacket, IPacket
	{
		public PartyPublicJoinAcceptRequestPacket() : base()
		{
		}

		/// <summary>
		/// Names the requester by both user and class ID, with IsAccept as the answer.
		/// </summary>
		public UserID JoinRequesterUserID;
		public ClassID JoinRequesterClassID;
		public bool IsAccept;

		public PacketID ID
		{
			get { return PacketID.PartyPublicJoinAcceptRequest; }
		}
	}

	class PartyPublicJoinAcceptConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public PartyPublicJoinAcceptConfirmPacket()
		{
		}

		public enum ResultType : int
		{
			SUCCESS
		}

		public ResultType Result;

		/// <summary>
		/// Carries the accepted member's CreatureInfo along with the result.
		/// </summary>
		public CreatureInfo Member;

		public PacketID ID
		{
			get { return PacketID.PartyPublicJoinAcceptConfirm; }
		}

		public bool IsSuccess
		{
			get { return this.Result == ResultType.SUCCESS; }
		}

		public int MessageIndex
		{
			get { return (int)Result; }
		}
	}

	class PartyPublicJoinAcceptFromServerNotifyPacket : IPacket
	{
		public PartyPublicJoinAcceptFromServerNotifyPacket()
		{
		}

		/// <summary>
		/// Pairs the party's info with the IsAccept answer.
		/// </summary>
		public PartyInfo PartyInfo;
		public bool IsAccept;

		public PacketID ID
		{
			get { return PacketID.PartyPublicJoinAcceptFromServerNotify; }
		}
	}

	/// <summary>
	/// Unlike PartyJoinRequestPacket, this has no IsAccept field; it only names the party by owner
	/// and ID.
	/// </summary>
	class PartyPublicJoinRequestPacket : AbstractRequestPacket, IPacket
	{
		public PartyPublicJoinRequestPacket() : base()
		{
		}

		public UserID OwnerID;
		public long PartyID;

		public PacketID ID
		{
			get { return PacketID.PartyPublicJoinRequest; }
		}
	}

	class PartyPublicJoinConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public PartyPublicJoinConfirmPacket()
		{
		}

		public enum ResultType : int
		{
			SUCCESS
		}

		public ResultType Result;

		public PacketID ID
		{
			get { return PacketID.PartyPublicJoinConfirm; }
		}

		public bool IsSuccess
		{
			get { return this.Result == ResultType.SUCCESS; }
		}

		public int MessageIndex
		{
			get { return (int)Result; }
		}
	}

	class PartyPublicJoinFromServerNotifyPacket : IPacket
	{
		public PartyPublicJoinFromServerNotifyPacket()
		{
		}

		/// <summary>
		/// Carries the requester's full CreatureInfo.
		/// </summary>
		public CreatureInfo RequesterCreatureInfo;

		public PacketID ID
		{
			get { return PacketID.PartyPublicJoinFromServerNotify; }
		}
	}

	class PartyUpdateRequestPacket : AbstractRequestPacket, IPacket
	{
		public PartyUpdateRequestPacket() : base()
		{
		}

		public string PartyName;
		public PartyOption PartyOption;

		public PacketID ID
		{
			get { return PacketID.PartyUpdateRequest; }
		}
	}

	class PartyUpdateConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public PartyUpdateConfirmPacket()
		{
		}

		public enum ResultType : int
		{
			SUCCESS
		}

		public ResultType Result;

		public PacketID ID
		{
			get { return PacketID.PartyUpdateConfirm; }
		}

		public bool IsSuccess
		{
			get { return this.Result == ResultType.SUCCESS; }
		}

		public int MessageIndex
		{
			get { return (int)Result; }
		}
	}

	class PartyUpdateFromServerNotifyPacket : IPacket
	{
		public PartyUpdateFromServerNotifyPacket()
		{
		}

		/// <summary>
		/// Carries the same name and option fields as PartyUpdateRequestPacket.
		/// </summary>
		public string PartyName;
		public PartyOption PartyOption;

		public PacketID ID
		{
			get { return PacketID.PartyUpdateFromServerNotify; }
		}
	}
}
