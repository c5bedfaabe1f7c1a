using System;

namespace ServerLibrary.Packets
{
	public class LoginConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public PacketID ID 
		{ 
			get { return PacketID.LoginConfirm; } 
		}

		/// <summary>
		/// Sent as a byte, so every value must fit 0 to 255; MessageIndex exposes it as a message
		/// number.
		/// </summary>
		public enum ResultType : byte
		{
			Success				= 0,
			VersionMismatch 	= 1,
			Unknown 			= 2,    // before GameStart execution, occur sharable error
			SanctionUser  		= 3,	// block user for black list
			NameDuplicated 		= 4,    // duplicated name
			NameTooShort 		= 5,    // empty (length 0) or too short name string length (different from white rune length)
			unusableName 		= 6,    // unusabel name for using filter word
			ServerIsFull 		= 7,    // connected server is full. so retry to connect another server   
			EmptyAccessToken 	= 8,    // http receive empty access token data from platform (log in state exist)
			PlatformUnauthorized = 9,    // platform Unauthorized
			UnregisteredUser 	= 10,   // user not register
			NameTooLong 		= 11,   // name length is too long (that rune length)
			NameHasInvalidRune 	= 12,   // name string exist invalid rune (== unregister rune)
			GuestNotExist 		= 13,    // guest_key is not exist (may be deleted for another reason)
			Checkout			= 14,
		}

		public ResultType	Result;
		public UserID		UserID;
		public string		UserName;
		public string		GameServerIP;
		public ushort		GameServerPort;
		public long			InstantKey;
		public string		XignCodeSeed;
		public string		PlatformUserID;	// platform의 userID
		public PlatformID[]	PlatformTypeList;	// 유저별 계정연동 정보
		
		/// <summary>
		/// Tells the client which server environment answered the login.
		/// </summary>
		public enum ServerTypeEnum
		{
			Invalid = 0,
			Dev = 1,
			QA = 2,
			Live = 3,
			IosReview = 4,
		}

		public ServerTypeEnum	ServerType;

		/// <summary>
		/// Always true whatever Result says, so callers must check Result themselves.
		/// </summary>
		public bool IsSuccess
		{
			get { return true; }
		}

		public int MessageIndex
		{
			get { return (byte)Result; }
		}
	}
}
