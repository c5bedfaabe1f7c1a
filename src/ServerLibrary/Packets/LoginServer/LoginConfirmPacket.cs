/*
 * Login-server packets: a login request carrying name, access token, account info and version; a
 * new-name check request carrying a name; and the name check confirm, whose only declared success
 * code is 0. A field-less LogoutPacket sits in the base Packets namespace. Both request packets
 * offer a constructor that fills their fields and an empty one.
 */
using UnityEngine;

namespace ServerLibrary.Packets.LoginServer
{
	public class LoginRequestPacket : IPacket
	{
		public PacketID ID { get { return PacketID.LoginRequest; } }

		public string Name;		// CLIENT_FILL
		public string AccessToken;	// CLIENT_FILL
		public AccountInfo AccountInfo;	// CLIENT_FILL

		public Version Version;	// CLIENT_FILL

		/// <summary>
		/// Stores the arguments as given without checks; the parameterless constructor leaves every
		/// field at its default.
		/// </summary>
		public LoginRequestPacket(string name, string accessToken, AccountInfo accountInfo,Version version)
		{
			this.Name = name;
			this.AccessToken = accessToken;
			this.AccountInfo = accountInfo;
			this.Version = version;
		}

		public LoginRequestPacket()
		{
		}
	} // public class LoginRequestPacket


	public class NewUserNameCheckConfirmPacket : IPacket
	{
		public PacketID ID { get { return PacketID.NewUserNameCheckConfirm; } }

		public enum ResultType
		{
			Success = 0,
		}

		public ResultType Result;

		public bool IsSuccess
		{
			get { return (this.Result == ResultType.Success); }
		}

		public int MessageIndex
		{
			// Returns the raw result code, so undeclared codes pass through unchanged.
			get { return (int)Result; }
		}
	} // public class NewUserNameCheckConfirm


	public class NewUserNameCheckRequestPacket : IPacket
	{
		public PacketID ID { get { return PacketID.NewUserNameCheckRequest; } }

		public string Name;	// CLIENT_FILL

		public NewUserNameCheckRequestPacket(string name)
		{
			this.Name = name;
		}

		public NewUserNameCheckRequestPacket()
		{
		}
	} // public class NewUserNameCheckRequest
} // namespace ServerLibrary.Packets.LoginServer

// LegacyBinary packets.
namespace ServerLibrary.Packets
{
	public class LogoutPacket : IPacket
	{
		public PacketID ID { get { return PacketID.Logout; } }
	}
} // namespace ServerLibrary.Packets
