/// <summary>
/// The result code 0, which the ResultType of every confirm gives to success. A constant 0
/// compares with any of those enums, so one name serves them all.
/// </summary>
public static class PacketReturnCode
{
	public const int Success = 0;
}
