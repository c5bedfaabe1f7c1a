/*
 * Sparse byte codes for account kinds; 2, 4 and 8 name no member.
 */
namespace ServerLibrary.Packets
{
	public enum AccountType : byte
	{
		User_Experience	= 1,
		User_Normal = 3,
		User_QA = 5,
		User_GM = 6,
		User_Admin = 7,
		User_Bot = 9,
		User_None = 99,
	}
}
