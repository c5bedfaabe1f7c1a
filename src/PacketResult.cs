/// <summary>
/// The result code 0, which the ResultType of every confirm gives to success. A constant 0
/// compares with any of those enums, so one name serves them all.
/// </summary>
public static class PacketResult
{
	public const int Success = 0;
	public const int SUCCESS = 0;
}
