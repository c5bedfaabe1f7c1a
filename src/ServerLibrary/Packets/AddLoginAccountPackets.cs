/*
 * Defines the request and reply packets for adding a login account. The request carries a token
 * string and a platform, the reply carries a result code and a list of platforms, and each reports
 * its own fixed PacketID.
 */
using System;
using System.Runtime.CompilerServices;

namespace ServerLibrary.Packets
{
	class AddLoginAccountConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public AddLoginAccountConfirmPacket()
		{
		}

		public enum ResultType : int
		{
			SUCCESS
		}

		public ResultType Result;

		public PlatformID[] PlatformTypeList;

		public PacketID ID
		{
			get { return PacketID.AddLoginAccountConfirm; }
		}

		public bool IsSuccess
		{
			// Any Result other than SUCCESS makes this false; SUCCESS is 0 because it is the
			// enum's first member.
			get { return Result == ResultType.SUCCESS; }
		}

		public int MessageIndex
		{
			get { return (int)Result; }
		}
	}

	class AddLoginAccountRequestPacket : AbstractRequestPacket, IPacket
	{
		public AddLoginAccountRequestPacket() : base() { }

		public AddLoginAccountRequestPacket(string newPlatformUserID)
		{
			// The argument is stored as NewAccessToken, and Platform_ID keeps its default.
			this.NewAccessToken = newPlatformUserID;
		}

		public string NewAccessToken;
		public PlatformID Platform_ID;

		public PacketID ID
		{
			get { return PacketID.AddLoginAccountRequest; }
		}
	}
}
